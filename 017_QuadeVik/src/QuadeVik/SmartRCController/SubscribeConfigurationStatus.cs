#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeConfigurationStatusRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeConfigurationStatus", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeConfigurationStatusRequestBody Body;
        
        public SubscribeConfigurationStatusRequest() {
        }
        
        public SubscribeConfigurationStatusRequest(QuadeVik.SmartRCController.SubscribeConfigurationStatusRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SubscribeConfigurationStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeConfigurationStatusResponse", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.SubscribeConfigurationStatusResponseBody Body;
        
        public SubscribeConfigurationStatusResponse() {
        }
        
        public SubscribeConfigurationStatusResponse(QuadeVik.SmartRCController.SubscribeConfigurationStatusResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SubscribeConfigurationStatusResponseBody {

        public SubscribeConfigurationStatusResponseBody() {
        }
    }

#pragma warning restore 1591
}
