#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeEventStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeEventStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeEventStatusRequestBody Body;
        
        public SubscribeEventStatusRequest() {
        }
        
        public SubscribeEventStatusRequest(QuadeVik.SmartRCController.SubscribeEventStatusRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeEventStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeEventStatusResponse", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeEventStatusResponseBody Body;
        
        public SubscribeEventStatusResponse() {
        }
        
        public SubscribeEventStatusResponse(QuadeVik.SmartRCController.SubscribeEventStatusResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SubscribeEventStatusResponseBody {

        public SubscribeEventStatusResponseBody() {
        }
    }

#pragma warning restore 1591
}
