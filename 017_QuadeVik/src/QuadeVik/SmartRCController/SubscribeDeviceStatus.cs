#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeDeviceStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeDeviceStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeDeviceStatusRequestBody Body;
        
        public SubscribeDeviceStatusRequest() {
        }
        
        public SubscribeDeviceStatusRequest(QuadeVik.SmartRCController.SubscribeDeviceStatusRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeDeviceStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeDeviceStatusResponse", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeDeviceStatusResponseBody Body;
        
        public SubscribeDeviceStatusResponse() {
        }
        
        public SubscribeDeviceStatusResponse(QuadeVik.SmartRCController.SubscribeDeviceStatusResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SubscribeDeviceStatusResponseBody {

        public SubscribeDeviceStatusResponseBody() {
        }
    }

#pragma warning restore 1591
}
