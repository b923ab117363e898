using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuadeVik.SmartDesk;
using QuadeVik.SmartDesk.Admin;
using SELRANO.SmartDesk.Alarm.Util;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using Xunit;
using static FrontEnd.Tests.Part003ProductManager;

namespace FrontEnd.Tests
{
    /// <summary>Part 002: the Smart Alarm Desk nodes as the Management Client opens them.</summary>
    [Collection("VideoOS host")]
    public class Part002SmartAlarmDesk : IDisposable
    {
        private readonly SmartDeskDefinition _definition = new SmartDeskDefinition();

        public Part002SmartAlarmDesk()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            ClearStore();
            _definition.Init();
        }

        public void Dispose()
        {
            foreach (ItemNode node in _definition.ItemNodes) node.ItemManager.Close();
            _definition.Close();
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private ItemNodeUserControl Open(string node)
        {
            ItemManager manager = _definition.ItemNodes.Single(n => n.Name == node).ItemManager;
            manager.Init();
            ItemNodeUserControl control = manager.GenerateOverviewUserControl();
            control.Init(null);
            control.CreateControl();
            return control;
        }

        private static void Register(int pid, string user, DateTime regDate, string reason = "")
        {
            var data = new SmartDeskMessaging.RegistrationData { ProcessId = pid, User = user, IPAddress = "127.0.0.1", RegDate = regDate, IsRegistred = reason == "", Reason = reason };
            MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).TransmitMessage(new VideoOS.Platform.Messaging.Message(SmartDeskMessaging.RegistrationResponseMessage, data), null, null, null);
        }

        [Fact]
        public void RegistrationsFillTheClientGridUpdateInPlaceAndStaleOnesDrop()
        {
            var rows = (BindingList<SmartDeskMessaging.RegistrationData>)Find<DataGridView>(Open("Smart Alarm Desk Clients"), "dataGridViewRegistred").DataSource;
            string Users() => string.Join(",", rows.Select(r => r.User + ":" + r.Reason));

            Register(1, "old", DateTime.Now.AddMinutes(-5));
            Assert.True(WaitFor(() => Users() == "old:"));
            // Any registration drops the entries not renewed in time.
            Register(2, "op2", DateTime.Now);
            Assert.True(WaitFor(() => Users() == "op2:"));
            Register(3, "op3", DateTime.Now, "No free license");
            Assert.True(WaitFor(() => Users() == "op2:,op3:No free license"));
            Register(2, "op2", DateTime.Now, "Expired");
            Assert.True(WaitFor(() => Users() == "op2:Expired,op3:No free license"), Users());
        }

        [Fact]
        public void HelpPageShowsTheUnlicensedStateWhenNothingIsStored()
        {
            var page = Open("Smart Alarm Desk Help");

            Assert.Equal(EnvironmentManager.Instance.SystemLicense.SLC, Find<Label>(page, "_LblLicenseSLC").Text);
            Assert.Equal("Unknown", Find<Label>(page, "_LblLicensePLC").Text);
            Assert.Equal("Unlicensed", Find<Label>(page, "_LblLicType").Text);
            Assert.Equal("(Total of 0 )", Find<Label>(page, "_LblLicenseAmount").Text);
            Assert.StartsWith("Version: ", Find<Label>(page, "_LblVersion").Text);
        }

        [Fact]
        public void LicenceForAnotherSiteNeedsAnUpgradeAndDeleteClearsIt()
        {
            StoreForeignLicence(SmartDeskDefinition.AlarmDeskProductDefinition, "12345678",
                "<license lictype='Time' comment='' company='Example AG' name='Ops' expiration='2031-01-31'><smartdesklic amount='3'/></license>");
            string before = Stored(SmartDeskDefinition.AlarmDeskProductDefinition);
            var page = Open("Smart Alarm Desk Help");

            Assert.Equal("1234 - 5678", Find<Label>(page, "_LblLicensePLC").Text);
            Assert.Equal("(Total of 3 )", Find<Label>(page, "_LblLicenseAmount").Text);
            Assert.StartsWith("License Upgrade needed", Find<Label>(page, "_LblExpiration").Text);
            // The grace period is written only through the PLC check, which refuses.
            Assert.Equal(before, Stored(SmartDeskDefinition.AlarmDeskProductDefinition));

            Handle(page, "_BtnDeleteLicenses_Click", EventArgs.Empty);

            Assert.Equal("<smartlic version=\"1.0\"></smartlic>", Stored(SmartDeskDefinition.AlarmDeskProductDefinition));
            Assert.Equal(("Unknown", "Unlicensed"), (Find<Label>(page, "_LblLicensePLC").Text, Find<Label>(page, "_LblLicType").Text));
        }
    }
}
