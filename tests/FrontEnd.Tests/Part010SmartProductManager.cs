using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using BellaLix.SmartProductManager;
using BellaLix.SmartProductManager.Background;
using DalvoLia;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The Smart Client side of 010 as the host runs it. The definition's Init cannot run under Mono
    /// (its settings panel holds a WPF control), so the background plug-in is made as Init makes it.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part010SmartProductManager : IDisposable
    {
        private readonly SmartProductManagerConfigUpdate _update = new SmartProductManagerConfigUpdate();
        private readonly SmartProductManagerBackgroundPlugin _plugin;
        private readonly MessageCommunication _mc;

        public Part010SmartProductManager()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                if (!EnvironmentManager.Instance.AllPluginDefinitions.Any(d => d is SmartProductManagerDefinition))
                    EnvironmentManager.Instance.AllPluginDefinitions.Add(new SmartProductManagerDefinition());
            _plugin = new SmartProductManagerBackgroundPlugin(_update);
            _plugin.Init();
            _mc = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
        }

        public void Dispose()
        {
            _plugin.Close();
        }

        /// <summary>Asks like the Management Client does: who is online, then each endpoint for its client info.</summary>
        private ClientInfoMessageData AskClientInfo(Func<FQID, FQID> address)
        {
            Collection<EndPointIdentityData> online = null;
            ClientInfoMessageData answer = null;
            var got = new ManualResetEventSlim();
            var gotOnline = new ManualResetEventSlim();
            object f1 = _mc.RegisterCommunicationFilter((m, d, s) => { online = (Collection<EndPointIdentityData>)m.Data; gotOnline.Set(); return null; },
                new CommunicationIdFilter(MessageCommunication.WhoAreOnlineResponse));
            object f2 = _mc.RegisterCommunicationFilter((m, d, s) => { answer = (ClientInfoMessageData)m.Data; got.Set(); return null; },
                new CommunicationIdFilter(ProductInfoMessage.ClientInfoResponse));
            try
            {
                _mc.TransmitMessage(new Message(MessageCommunication.WhoAreOnlineRequest), null, null, null);
                Assert.True(gotOnline.Wait(5000));
                foreach (var identity in online)
                {
                    var request = new EndPointIdentityData { EndPointFQID = address(identity.EndPointFQID) };
                    _mc.TransmitMessage(new Message(ProductInfoMessage.ClientInfoRequest) { Data = request }, identity.EndPointFQID, null, null);
                }
                got.Wait(3000);
                return answer;
            }
            finally
            {
                _mc.UnRegisterCommunicationFilter(f1);
                _mc.UnRegisterCommunicationFilter(f2);
            }
        }

        [Fact]
        public void ClientInfoRequestIsAnsweredWithTheInstalledProducts()
        {
            ClientInfoMessageData answer = AskClientInfo(e => e);

            Assert.NotNull(answer);
            Assert.Equal("operator", answer.UserName);
            Assert.Equal(System.Net.Dns.GetHostName(), answer.Name);
            var products = SimpleXmlSerializer.Deserialize(answer.ProductInfoList);
            var self = products.Single(p => p.Name == "SELRANO Smart Product Manager");
            Assert.Equal(typeof(SmartProductManagerDefinition).Assembly.GetName().Version.ToString(), self.Version);
        }

        [Fact]
        public void ClientInfoRequestForAnotherComputerIsNotAnswered()
        {
            var other = new FQID(new ServerId("SmartClient", "other-host", 0, Guid.NewGuid()), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
            Assert.Null(AskClientInfo(e => other));
        }

        [Fact]
        public void SavedSettingReachesTheLibrary()
        {
            // TrySaveChanges sends the checkbox state through the shared object.
            _update.SendUpdateEvent(new SmartProductManagerConfigUpdateEventArgs(false));
            Assert.False(ProductInfoMessage.Instance().DoAutoUpdate);
            _update.SendUpdateEvent(new SmartProductManagerConfigUpdateEventArgs(true));
            Assert.True(ProductInfoMessage.Instance().DoAutoUpdate);
        }
    }
}
