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
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Wait for the manager window: a loaded machine may take longer to show it.
                var form = Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.Name == "ManagerForm" && f.Visible);
                if (form == null) return;
                timer.Stop();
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
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList()) open.Close();
                }
            };
            // Mono fires a WinForms timer only on a thread that has created a control.
            new Control().CreateControl();
            timer.Start();

            var shown = engine.ShowManager();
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
