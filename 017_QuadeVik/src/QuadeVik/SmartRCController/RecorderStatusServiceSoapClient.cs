#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RecorderStatusServiceSoapClient : System.ServiceModel.ClientBase<QuadeVik.SmartRCController.RecorderStatusServiceSoap>, QuadeVik.SmartRCController.RecorderStatusServiceSoap {
        
        public RecorderStatusServiceSoapClient() {
        }
        
        public RecorderStatusServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RecorderStatusServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RecorderStatusServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RecorderStatusServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int GetVersion() {
            return base.Channel.GetVersion();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.StartStatusSessionResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.StartStatusSession(QuadeVik.SmartRCController.StartStatusSessionRequest request) {
            return base.Channel.StartStatusSession(request);
        }
        
        public System.Guid StartStatusSession(string token) {
            QuadeVik.SmartRCController.StartStatusSessionRequest inValue = new QuadeVik.SmartRCController.StartStatusSessionRequest();
            inValue.Body = new QuadeVik.SmartRCController.StartStatusSessionRequestBody();
            inValue.Body.token = token;
            QuadeVik.SmartRCController.StartStatusSessionResponse retVal = ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).StartStatusSession(inValue);
            return retVal.Body.StartStatusSessionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.StopStatusSessionResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.StopStatusSession(QuadeVik.SmartRCController.StopStatusSessionRequest request) {
            return base.Channel.StopStatusSession(request);
        }
        
        public void StopStatusSession(string token, System.Guid statusSessionId) {
            QuadeVik.SmartRCController.StopStatusSessionRequest inValue = new QuadeVik.SmartRCController.StopStatusSessionRequest();
            inValue.Body = new QuadeVik.SmartRCController.StopStatusSessionRequestBody();
            inValue.Body.token = token;
            inValue.Body.statusSessionId = statusSessionId;
            ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).StopStatusSession(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.SubscribeEventStatusResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.SubscribeEventStatus(QuadeVik.SmartRCController.SubscribeEventStatusRequest request) {
            return base.Channel.SubscribeEventStatus(request);
        }
        
        public void SubscribeEventStatus(string token, System.Guid statusSessionId, videoos.net._2.XProtectCSRecorderStatus.ArrayOfGuid eventIds) {
            QuadeVik.SmartRCController.SubscribeEventStatusRequest inValue = new QuadeVik.SmartRCController.SubscribeEventStatusRequest();
            inValue.Body = new QuadeVik.SmartRCController.SubscribeEventStatusRequestBody();
            inValue.Body.token = token;
            inValue.Body.statusSessionId = statusSessionId;
            inValue.Body.eventIds = eventIds;
            ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).SubscribeEventStatus(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.SubscribeDeviceStatusResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.SubscribeDeviceStatus(QuadeVik.SmartRCController.SubscribeDeviceStatusRequest request) {
            return base.Channel.SubscribeDeviceStatus(request);
        }
        
        public void SubscribeDeviceStatus(string token, System.Guid statusSessionId, videoos.net._2.XProtectCSRecorderStatus.ArrayOfGuid deviceIds) {
            QuadeVik.SmartRCController.SubscribeDeviceStatusRequest inValue = new QuadeVik.SmartRCController.SubscribeDeviceStatusRequest();
            inValue.Body = new QuadeVik.SmartRCController.SubscribeDeviceStatusRequestBody();
            inValue.Body.token = token;
            inValue.Body.statusSessionId = statusSessionId;
            inValue.Body.deviceIds = deviceIds;
            ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).SubscribeDeviceStatus(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.SubscribeConfigurationStatusResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.SubscribeConfigurationStatus(QuadeVik.SmartRCController.SubscribeConfigurationStatusRequest request) {
            return base.Channel.SubscribeConfigurationStatus(request);
        }
        
        public void SubscribeConfigurationStatus(string token, System.Guid statusSessionId, bool subscribe) {
            QuadeVik.SmartRCController.SubscribeConfigurationStatusRequest inValue = new QuadeVik.SmartRCController.SubscribeConfigurationStatusRequest();
            inValue.Body = new QuadeVik.SmartRCController.SubscribeConfigurationStatusRequestBody();
            inValue.Body.token = token;
            inValue.Body.statusSessionId = statusSessionId;
            inValue.Body.subscribe = subscribe;
            ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).SubscribeConfigurationStatus(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QuadeVik.SmartRCController.GetStatusResponse QuadeVik.SmartRCController.RecorderStatusServiceSoap.GetStatus(QuadeVik.SmartRCController.GetStatusRequest request) {
            return base.Channel.GetStatus(request);
        }
        
        public videoos.net._2.XProtectCSRecorderStatus.StatusBase[] GetStatus(string token, System.Guid statusSessionId, int millisecondsTimeout) {
            QuadeVik.SmartRCController.GetStatusRequest inValue = new QuadeVik.SmartRCController.GetStatusRequest();
            inValue.Body = new QuadeVik.SmartRCController.GetStatusRequestBody();
            inValue.Body.token = token;
            inValue.Body.statusSessionId = statusSessionId;
            inValue.Body.millisecondsTimeout = millisecondsTimeout;
            QuadeVik.SmartRCController.GetStatusResponse retVal = ((QuadeVik.SmartRCController.RecorderStatusServiceSoap)(this)).GetStatus(inValue);
            return retVal.Body.GetStatusResult;
        }
    }

#pragma warning restore 1591
}
