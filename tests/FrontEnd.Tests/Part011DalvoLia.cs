using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BellaLix.SmartProductManager;
using DalvoLia;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("VideoOS host")]
    public class Part011DalvoLia
    {
        private static ProductInfo P(string name, string version)
        {
            return new ProductInfo { Name = name, Version = version, RVersion = "R00", Url = "http://localhost/" + name + ".exe" };
        }

        [Fact]
        public void ClientAsksForLatestVersionsAndOffersTheNewerOnes()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            // The messages' endpoint is a Smart Client's, whichever test starts it first.
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                if (!EnvironmentManager.Instance.AllPluginDefinitions.Any(d => d is SmartProductManagerDefinition))
                    EnvironmentManager.Instance.AllPluginDefinitions.Add(new SmartProductManagerDefinition());
            var installed = new List<ProductInfo> { P("SELRANO Smart Snapshot Viewer", "1.2.0.0"), P("SELRANO Smart RDP Client", "2.0.0.0"), P("SELRANO Smart Aeroscout", "1.0") };
            var latest = new List<ProductInfo> { P("SELRANO Smart Snapshot Viewer", "1.10.0.0"), P("SELRANO Smart RDP Client", "2.0"), ProductInfo.ProductNotFound };

            // The download service's side: answer each request with the latest versions.
            List<ProductInfo> asked = null;
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            var mc = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            object service = mc.RegisterCommunicationFilter((m, d, source) =>
            {
                asked = SimpleXmlSerializer.Deserialize((string)m.Data);
                ProductInfoMessage.sendGetLatestProductVersionResponse(latest, source);
                return null;
            }, new CommunicationIdFilter(ProductInfoMessage.ProductVersionGetLatestRequest));
            var shown = new ManualResetEventSlim();
            SmartClientMessageData notice = null;
            object client = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { notice = (SmartClientMessageData)m.Data; shown.Set(); return null; },
                new MessageIdFilter("SmartClient.SmartClientMessageCommand"));

            ProductInfoMessage pim = ProductInfoMessage.CreateInstance(false, installed, true, 0);
            try
            {
                Assert.True(shown.Wait(5000));
                Assert.Equal(installed.Select(p => p.Name), asked.Select(p => p.Name));
                var update = Assert.Single(pim.AvailableUpdatesProductList);
                Assert.Equal("1.10.0.0", update[1].Version);
                Assert.Equal(2, pim.AllProductsVersionList.Count);
                Assert.Equal("Update for 1 BrateVik Products available on the Download Server ,SELRANO Smart Snapshot Viewer", notice.Message);
            }
            finally
            {
                pim.Close();
                mc.UnRegisterCommunicationFilter(service);
                EnvironmentManager.Instance.UnRegisterReceiver(client);
            }
        }

        [Fact]
        public void VersionsCompareByNumberAndMissingPartsCountAsZero()
        {
            Assert.True(P("a", "1.10").CompareTo(P("a", "1.9.9")) > 0);
            Assert.Equal(0, P("a", "2").CompareTo(P("a", "2.0.0.0")));
            Assert.True(P("a", "x.1").CompareTo(P("a", "0.0")) > 0);
            Assert.True(P("a", null).CompareTo(P("a", "0.0.0.1")) < 0);
        }

        [Fact]
        public void ProductManagerKnowsItsOwnProduct()
        {
            var own = new ProductInfo { Name = ProductInfo.WellKnownProductNames["Smart Product Manager"] };
            Assert.True(own.HasProductManager);
            Assert.True(own.HasUninstallsymeRel);
            Assert.False(new ProductInfo { Name = "XProtect Smart Client" }.HasUninstallsymeRel);
        }

        [Fact]
        public void OnlyLocalUrlsGetTheServerHost()
        {
            Assert.Equal("http://server/a.exe", SimpleXmlSerializer.UrlHelper.FixLocalhostUrl("http://127.0.0.1/a.exe", "server"));
            Assert.Equal("http://server:8080/a.exe", SimpleXmlSerializer.UrlHelper.FixLocalhostUrl("http://LOCALHOST:8080/a.exe", "server"));
            Assert.Equal("http://other/a.exe", SimpleXmlSerializer.UrlHelper.FixLocalhostUrl("http://other/a.exe", "server"));
            Assert.Equal("C:\\Plugins\\uninst.exe", SimpleXmlSerializer.UrlHelper.FixLocalhostUrl("C:\\Plugins\\uninst.exe", "server"));
        }
    }
}
