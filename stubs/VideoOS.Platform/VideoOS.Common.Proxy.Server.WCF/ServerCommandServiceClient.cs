// Stands in for the host SDK (VideoOS.Common.Proxy.Server.WCF); written from the calls the plug-ins make.
// The client of the management server's ServerCommandService. The stand-in has no SOAP server:
// its calls go to the stand-in's own store of the server's custom settings (SiteStore).
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VideoOS.Platform;

namespace VideoOS.Common.Proxy.Server.WCF
{
    public class ServerCommandServiceClient
    {
        private string _token;

        public ServerCommandServiceClient(Binding binding, EndpointAddress remoteAddress)
        {
            ClientCredentials = new ServerCommandServiceClientCredentials();
        }

        public ServerCommandServiceClientCredentials ClientCredentials { get; private set; }

        public CommunicationState State { get; private set; } = CommunicationState.Created;

        public LoginInfo Login(Guid instanceId, string currentToken)
        {
            if (State == CommunicationState.Closed)
                throw new CommunicationObjectAbortedException("The client is closed.");
            State = CommunicationState.Opened;
            _token = Guid.NewGuid().ToString();
            return new LoginInfo { Token = _token };
        }

        /// <summary>The setting stored under the id; its XML is null when none was stored.</summary>
        public CustomSettingInternal GetCustomSettingDataGlobal(string token, Guid customSettingId)
        {
            CheckToken(token);
            return new CustomSettingInternal { CustomSettingData = new CustomSettingInternalData { CustomSettingDataXml = SiteStore.ReadCustomSetting(customSettingId) } };
        }

        public void SetCustomSettingDataGlobal(string token, Guid customSettingId, CustomSettingInternalData customSettingData, bool forceOverride)
        {
            CheckToken(token);
            SiteStore.WriteCustomSetting(customSettingId, customSettingData.CustomSettingDataXml);
        }

        public void Close()
        {
            State = CommunicationState.Closed;
        }

        public void Abort()
        {
            State = CommunicationState.Closed;
        }

        private void CheckToken(string token)
        {
            if (State != CommunicationState.Opened || token == null || token != _token)
                throw new FaultException("Not logged in.");
        }
    }
}
