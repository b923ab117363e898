using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.ServiceModel;
using BellaLix.MIPPlugin.ServerCommandServiceWrapper;
using BellaLix.MIPPlugin.SmartRC;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using SELRANO.MIPPlugin.ServerCommandWrapper.Ntlm;
using ServerCommandService;
using VideoOS.Platform;
using VideoOS.Platform.Login;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 007, the management server's ServerCommandService client, as part 015 connects it,
    /// against the host's stand-in service (stubs/ManagementServer) on a free loopback port.
    /// </summary>
    public class Part007ServerCommandService : IDisposable
    {
        private readonly string _data = Path.Combine(Path.GetTempPath(), "frontend-tests-007-" + Guid.NewGuid());
        private readonly Process _server;
        private readonly NtlmConnection _connection;
        private readonly int _port;

        public Part007ServerCommandService()
        {
            string script = "stubs/ManagementServer/servercommand.py";
            DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, script)))
                root = root.Parent;
            _server = Process.Start(new ProcessStartInfo("python3", Path.Combine(root.FullName, script) + " 0 " + _data) { UseShellExecute = false, RedirectStandardOutput = true });
            _port = int.Parse(_server.StandardOutput.ReadLine());
            LoginSettings login = new LoginSettings { UserName = "operator", NetworkCredential = new NetworkCredential("operator", "operator") };
            _connection = new NtlmConnection(login, new ServerId("XPCO", "127.0.0.1", _port, Guid.NewGuid()));
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        [Fact]
        public void Custom_settings_are_written_and_read_back()
        {
            string token = _connection.Login(false).Token;
            _connection.GetConfiguration(token);
            Guid id = Guid.NewGuid();
            Assert.Null(_connection.Server.GetCustomSettingDataGlobal(token, id).CustomSettingData.CustomSettingDataXml);
            string licences = "<licenses product=\"rclic\"><client host=\"PC1:4040\" /></licenses>";
            Assert.Equal(SetCustomSettingResultType.Success, _connection.Server.SetCustomSettingDataGlobal(token, id, new CustomSettingInternalData { CustomSettingDataXml = licences }, true));
            Assert.Equal(licences, _connection.Server.GetCustomSettingDataGlobal(token, id).CustomSettingData.CustomSettingDataXml);
            Assert.Equal(licences, File.ReadAllText(Path.Combine(_data, "CustomSettings", id + ".xml")));
        }

        [Fact]
        public void Login_is_renewed_and_a_foreign_token_is_refused()
        {
            SELRANO.MIPPlugin.ServerCommandWrapper.LoginInfo first = _connection.Login(false);
            Assert.Equal(TimeSpan.FromHours(4), first.TimeToLive);
            Assert.True(first.RegistrationTimeField.ToUniversalTime() > DateTime.UtcNow.AddMinutes(-5));
            Assert.NotEqual(first.Token, _connection.Login(true).Token);
            Assert.Throws<FaultException>(() => _connection.Server.GetCustomSettingDataGlobal("TOKEN#made-up", Guid.NewGuid()));
        }

        [Fact]
        public void Licence_record_is_read_with_the_site_login_and_a_made_up_one_is_refused()
        {
            // Part 015's licence read, logged in as the site's user, against the site's management server here.
            ServerId site = EnvironmentManager.Instance.MasterSite.ServerId;
            site.ServerHostname = "127.0.0.1";
            site.Serverport = _port;
            try
            {
                string record = "<smartlic version=\"1.0\"><licinfo plc=\"ABCD1234\" enc=\"bWFkZS11cA==\" /></smartlic>";
                Directory.CreateDirectory(Path.Combine(_data, "CustomSettings"));
                File.WriteAllText(Path.Combine(_data, "CustomSettings", SmartRCDefinition.SmartRCLicensePluginId + ".xml"), record);
                Assert.Equal(record, CustomServerCommandService.ReadCustomSettingsData(SmartRCDefinition.SmartRCLicensePluginId).OuterXml);
                Assert.False(new SmartRCLicense().hasLicenseInfo());
            }
            finally
            {
                site.ServerHostname = "localhost";
                site.Serverport = 80;
            }
        }
    }
}
