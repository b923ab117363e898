using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using QuadeVik.ProductManager;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("registry")]
    public class Part003DownloadManagerButton
    {
        private static bool ButtonEnabled()
        {
            var definition = new LicenseManagerDefinition();
            definition.Init();
            ItemManager manager = definition.ItemNodes.Single().ItemManager;
            try
            {
                return Part003ProductManager.Find<Button>(manager.GenerateOverviewUserControl(), "_BtnOpenDownloadManagerApp").Enabled;
            }
            finally
            {
                manager.Close();
            }
        }

        [Fact]
        public void ManageDownloadManagerIsEnabledOnlyWhenTheEngineIsFound()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            Part012Engine.Register();
            Assert.True(ButtonEnabled());

            using (var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                rk.DeleteSubKeyTree("SOFTWARE\\VideoOS\\SSCM", false);
            Assert.False(ButtonEnabled());
        }
    }
}
