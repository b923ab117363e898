#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StopStatusSessionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StopStatusSession", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.StopStatusSessionRequestBody Body;
        
        public StopStatusSessionRequest() {
        }
        
        public StopStatusSessionRequest(QuadeVik.SmartRCController.StopStatusSessionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StopStatusSessionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StopStatusSessionResponse", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.StopStatusSessionResponseBody Body;
        
        public StopStatusSessionResponse() {
        }
        
        public StopStatusSessionResponse(QuadeVik.SmartRCController.StopStatusSessionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class StopStatusSessionResponseBody {

        public StopStatusSessionResponseBody() {
        }
    }

#pragma warning restore 1591
}
