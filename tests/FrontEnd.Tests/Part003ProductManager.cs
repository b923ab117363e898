using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BellaLix.SmartProductManager;
using BellaLix.SmartProductManager.Background;
using DalvoLia;
using QuadeVik.ProductManager;
using QuadeVik.ProductManager.Admin;
using SELRANO.Generic.Util.DomainHelp;
using SELRANO.Generic.Util.Licensing;
using SELRANO.LicenseManager.Admin;
using SELRANO.Util.ServerService;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The Management Client side of 003: the "Product Manager" node as the host opens it.</summary>
    [Collection("VideoOS host")]
    public class Part003ProductManager : IDisposable
    {
        internal static readonly ProductDefinition SmartRC = ProductDefinition.defintions.Single(p => p.ReadableProductName == "Smart RC");

        // Version blocks as 012 writes them into default-<language>.htm.
        const string Page = "<html><body><h2 id=\"group_0\">BrateVik - Smart RC</h2>"
            + "<div id=\"version_0_0\" style=\"position:relative; visibility:visible\">\n<h3>BrateVik - Smart RC 2.1.0</h3>\n<a href=\"BrateVik - Smart RC/2.1.0/Smart RC/en-US/SmartRC.msi\">Smart RC</a><br/>\n</div>"
            + "<div id=\"version_0_1\" style=\"position:relative; visibility:visible\">\n<h3>BrateVik - Smart RC 2.0.5</h3>\n<a href=\"BrateVik - Smart RC/2.0.5/Smart RC/en-US/SmartRC-old.msi\">Smart RC</a><br/>\n</div>"
            + "<h2 id=\"group_1\">Other Tools</h2><div id=\"version_1_0\" style=\"position:relative; visibility:visible\">\n<h3>Other Tools 1.0</h3>\n<a href=\"Other Tools/1.0/Tool/en-US/tool.exe\">Tool</a><br/>\n</div></body></html>";

        private readonly List<ItemManager> _opened = new List<ItemManager>();

        public Part003ProductManager()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            ClearStore();
        }

        /// <summary>Empties the server's custom settings (the stand-in's store).</summary>
        internal static void ClearStore()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            string settings = Path.Combine(Path.GetTempPath(), "frontend-tests-videoos", "CustomSettings");
            if (Directory.Exists(settings)) Directory.Delete(settings, true);
        }

        public void Dispose()
        {
            foreach (ItemManager m in _opened) m.Close();
        }

        /// <summary>The admin control of the definition's node, as the Management Client makes it.</summary>
        internal ConfigruationItemNodeUserControl Open()
        {
            var definition = new LicenseManagerDefinition();
            definition.Init();
            ItemManager manager = definition.ItemNodes.Single().ItemManager;
            manager.Init();
            _opened.Add(manager);
            return (ConfigruationItemNodeUserControl)manager.GenerateOverviewUserControl();
        }

        internal static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        internal static void Handle(Control control, string handler, EventArgs e) =>
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, e });

        internal static bool WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        internal static string Stored(ProductDefinition p) => CustomServerCommandService.ReadCustomSettingsData(p.SmartLicensePluginId).OuterXml;

        /// <summary>
        /// Puts on the server a licence issued for another site (so its PLC fails here), as the
        /// licence list finds it after the site's licence code changed.
        /// </summary>
        internal static void StoreForeignLicence(ProductDefinition p, string plc, string licence)
        {
            string slc = EnvironmentManager.Instance.SystemLicense.SLC.Replace("-", "");
            string enc = CryptorEngine.Encrypt(licence, plc + "_" + slc.Substring(slc.Length - 8, 4) + p.SmartPluginName);
            var doc = new XmlDocument();
            doc.LoadXml("<smartlic version='1.0'><licinfo plc='" + plc + "' enc='" + enc + "'/></smartlic>");
            CustomServerCommandService.WriteCustomSettingsData(p.SmartLicensePluginId, doc.DocumentElement);
        }

        const string RcLicence = "<license lictype='Time' comment='' company='Example AG' name='Ops' expiration='2031-01-31'><rclic amount='5'><client id='WS01'/></rclic></license>";

        [Fact]
        public void NodeHandsTheHostTheTwoTabControl()
        {
            var definition = new LicenseManagerDefinition();
            definition.Init();
            ItemNode node = definition.ItemNodes.Single();
            Assert.Equal("BrateVik Product Manager", node.Name);
            Assert.Equal(ItemsAllowed.None, node.ItemsAllowed);

            var control = Open();
            Assert.Equal(new[] { " Licenses: ", "Product Installation Manager:" }, Find<TabControl>(control, "_TabBrateVik").TabPages.Cast<TabPage>().Select(t => t.Text));
        }

        [Fact]
        public void StoredLicenceIsShownAsARowAndItsFailingPlcIsNotRewritten()
        {
            StoreForeignLicence(SmartRC, "12345678", RcLicence);
            string before = Stored(SmartRC);

            var rows = (BindingList<LicenseInfo>)Find<DataGridView>(Open(), "dataGridLicenses").DataSource;

            LicenseInfo row = Assert.Single(rows);
            Assert.Equal(("Smart RC", "5", "NOK", "1234 - 5678", "Time"), (row.Product, row.Amount, row.Status, row.PLC, row.Type));
            Assert.Equal(EnvironmentManager.Instance.SystemLicense.SLC, row.SLC);
            Assert.StartsWith("License Upgrade needed", row.Expiration);
            // The grace period is written only through the PLC check, which refuses.
            Assert.Equal(before, Stored(SmartRC));
        }

        [Fact]
        public void LicenceFileWithAnInvalidKeyIsRefused()
        {
            var control = Open();
            string file = Path.Combine(Path.GetTempPath(), "frontend-tests-invalid.lic");
            File.WriteAllText(file, "smartrc=AAAAAAAAAAAAAAAA\nplc_smartrc=12345678\nsmartmap=AAAA\nplc_smartmap=1234\n");

            Handle(control, "dataGridLicenses_DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            string log = Find<RichTextBox>(control, "_TxtLogOutput").Text;
            Assert.Contains("Smart RC Invalid License File or wrong Product Key!", log);
            // A check value shorter than eight characters ends in the catch.
            Assert.Contains("Smart CR Map - License not updated:", log);
            // Products the file does not name get no line.
            Assert.DoesNotContain("Smart Toolbox", log);
            Assert.False(new SmartProductLicense(SmartRC).hasLicenseInfo());
            Assert.Empty((BindingList<LicenseInfo>)Find<DataGridView>(control, "dataGridLicenses").DataSource);
        }

        [Fact]
        public void DeleteLicencesClearsWhatIsStoredForEveryProduct()
        {
            StoreForeignLicence(SmartRC, "12345678", RcLicence);
            var control = Open();
            Assert.Single((BindingList<LicenseInfo>)Find<DataGridView>(control, "dataGridLicenses").DataSource);

            Handle(control, "_BtnDeleteLicenses_Click", EventArgs.Empty);

            foreach (ProductDefinition p in ProductDefinition.defintions)
                Assert.Equal("<smartlic version=\"1.0\"></smartlic>", Stored(p));
            Assert.Empty((BindingList<LicenseInfo>)Find<DataGridView>(control, "dataGridLicenses").DataSource);
        }

        [Fact]
        public void RefreshShowsTheNewestVersionOfEachProductFromTheSitesPage()
        {
            // The fetch resumes on the control's thread, as in the Management Client.
            SynchronizationContext before = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var control = Open();
            using (var server = new PageServer(Page))
            {
                Handle(control, "_BtnGetPluginVersions_Click", EventArgs.Empty);
                var grid = Find<DataGridView>(control, "_DataGridVersions");
                bool shown = WaitFor(() => grid.DataSource is BindingList<ProductInfo>);
                SynchronizationContext.SetSynchronizationContext(before);
                Assert.True(shown);

                ProductInfo smartRc = Assert.Single((BindingList<ProductInfo>)grid.DataSource);
                Assert.Equal(("Smart RC", "2.1.0.0"), (smartRc.Name, smartRc.Version));
                Assert.Equal("http://127.0.0.1:" + server.Port + "/Installation/BrateVik - Smart RC/2.1.0/Smart RC/en-US/SmartRC.msi", smartRc.Url);
            }
        }

        [Fact]
        public void OnlineSmartClientIsCountedAndGetsThePushedUpdate()
        {
            var client = new SmartProductManagerBackgroundPlugin(new SmartProductManagerConfigUpdate());
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                if (!EnvironmentManager.Instance.AllPluginDefinitions.Any(d => d is SmartProductManagerDefinition))
                    EnvironmentManager.Instance.AllPluginDefinitions.Add(new SmartProductManagerDefinition());
            client.Init();
            var shown = new ManualResetEventSlim();
            SmartClientMessageData notice = null;
            object receiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { notice = (SmartClientMessageData)m.Data; shown.Set(); return null; },
                new MessageIdFilter("SmartClient.SmartClientMessageCommand"));
            try
            {
                var control = Open();
                Assert.True(WaitFor(() => Find<Label>(control, "_LblClientsOnlineCount").Text == "1"));

                // What the push dialog's OK sends to the chosen client.
                var product = new ProductInfo { Name = "SELRANO Smart RC", Version = "2.1.0.0", Url = "http://127.0.0.1/SmartRC.msi", InstallerFunction = InstallerFunctionality.Update };
                var push = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ProductVersionForceUpdateRequest) { Data = SimpleXmlSerializer.SerializeProduct(product) };
                MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).TransmitMessage(push, control.ClientInfoMessageDataList.Values.Single().Endpoint, null, null);

                Assert.True(shown.Wait(5000));
                Assert.Equal("Update for 1 BrateVik Products requested by Administrator ,SELRANO Smart RC", notice.Message);
            }
            finally
            {
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
                client.Close();
            }
        }

        [Fact]
        public void VersionServiceAnswersGetLatestWithTheNewestEntryPerProduct()
        {
            ProductInfoMessage.Instance()?.Close();
            var definition = new LicenseManagerDefinition();
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                EnvironmentManager.Instance.AllPluginDefinitions.Add(definition);
            definition.Init();
            var service = definition.BackgroundPlugins.Single();
            using (var server = new PageServer(Page))
            {
                service.Init();
                var sender = new FQID { ObjectId = Guid.NewGuid() };
                List<ProductInfo> answer = null;
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                var mc = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                object filter = mc.RegisterCommunicationFilter((m, d, s) => { if (d.EqualGuids(sender)) answer = SimpleXmlSerializer.Deserialize((string)m.Data); return null; },
                    new CommunicationIdFilter(ProductInfoMessage.ProductVersionGetLatestResponse));
                try
                {
                    // As a Smart Client asks; the first answers may come before the first poll.
                    var asked = new List<ProductInfo> { new ProductInfo { Name = "smart rc", Version = "2.0" }, new ProductInfo { Name = "Smart Alarm", Version = "1.0" } };
                    Assert.True(WaitFor(() =>
                    {
                        if (answer != null && answer[0].Name == "Smart RC") return true;
                        ProductInfoMessage.sendGetLatestProductVersionRequest(asked, sender);
                        Thread.Sleep(200);
                        return false;
                    }));
                    Assert.Equal("2.1.0.0", answer[0].Version);
                    Assert.Equal(ProductInfo.ProductNotFound.Name, answer[1].Name);
                }
                finally
                {
                    mc.UnRegisterCommunicationFilter(filter);
                    service.Close();
                    lock (EnvironmentManager.Instance.AllPluginDefinitions)
                        EnvironmentManager.Instance.AllPluginDefinitions.Remove(definition);
                }
            }
        }
    }

    /// <summary>Serves the installation page on 127.0.0.1 and points the site's server at it.</summary>
    internal sealed class PageServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public PageServer(string page)
        {
            Port = Part001DeviceRuntime.FreePort();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = _listener.GetContext();
                        bool found = context.Request.Url.AbsolutePath == "/Installation/default-en-US.htm";
                        byte[] body = Encoding.UTF8.GetBytes(found ? page : "");
                        context.Response.StatusCode = found ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { return; }
                }
            });
            ServerId site = EnvironmentManager.Instance.CurrentSite.ServerId;
            site.ServerHostname = "127.0.0.1";
            site.Serverport = Port;
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            ServerId site = EnvironmentManager.Instance.CurrentSite.ServerId;
            site.ServerHostname = "localhost";
            site.Serverport = 80;
            _listener.Close();
        }
    }
}
