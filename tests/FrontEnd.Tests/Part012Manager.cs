using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SSCM.Interface;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("registry")]
    public class Part012Manager
    {
        [Fact]
        public void ManagerShowsTheCatalogueTurnsOtherCallersAwayAndOkWritesIt()
        {
            var engine = Part012Engine.Install();
            Part012Engine.AddElement(engine, "Tools", "Tool", "tool.exe");
            string path = null;
            ISSCMResult1_0 refused = null;
            Exception failure = null;
            // Drives the modal manager window from another thread, through the window's own thread.
            var driver = new System.Threading.Thread(() =>
            {
                Form form = null;
                for (int i = 0; i < 600 && form == null; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    form = Application.OpenForms.Cast<Form>().ToList().SingleOrDefault(f => f.Name == "ManagerForm" && f.Visible && f.IsHandleCreated);
                }
                if (form == null) return;
                form.Invoke(new Action(() =>
                {
                    try
                    {
                        var element = form.Controls.OfType<TreeView>().Single().Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes[0];
                        path = element.FullPath;
                        refused = Task.Run(() => engine.StartAddSystem(Part012Engine.Pages, "Other")).Result;
                        element.Checked = false;
                        form.Controls.OfType<Button>().Single(b => b.Name == "DialogOkButton").PerformClick();
                    }
                    catch (Exception ex)
                    {
                        // Close the modal window, or the test would wait for it for ever.
                        failure = ex;
                        form.Close();
                    }
                }));
            }) { IsBackground = true };
            driver.Start();

            // A fresh thread: one that ran another program's message loop may carry its quit state.
            ISSCMResult1_0 shown = null;
            var ui = new System.Threading.Thread(() => shown = engine.ShowManager());
            ui.SetApartmentState(System.Threading.ApartmentState.STA);
            ui.Start();
            ui.Join();
            Assert.Null(failure);
            Assert.True(shown.Success, shown.ErrorDescription);
            Assert.Equal(@"Site\Installation\" + new CultureInfo("en-US").DisplayName + @"\Tools\1.0\Tool", path);
            Assert.Equal(1, refused.ErrorCode);
            Assert.StartsWith("The Download Manager is open", refused.ErrorDescription);
            Assert.DoesNotContain("tool.exe", Part012Engine.Page("en-US"));
            Assert.Contains("tool.exe", Part012Engine.Page("de-DE"));
        }
    }
}
