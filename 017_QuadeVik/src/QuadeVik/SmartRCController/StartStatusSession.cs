#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StartStatusSessionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StartStatusSession", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.StartStatusSessionRequestBody Body;
        
        public StartStatusSessionRequest() {
        }
        
        public StartStatusSessionRequest(QuadeVik.SmartRCController.StartStatusSessionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    public class StartStatusSessionRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string token;
        
        public StartStatusSessionRequestBody() {
        }
        
        public StartStatusSessionRequestBody(string token) {
            this.token = token;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StartStatusSessionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="StartStatusSessionResponse", Namespace="http://videoos.net/2/XProtectCSRecorderStatus", Order=0)]
        public QuadeVik.SmartRCController.StartStatusSessionResponseBody Body;
        
        public StartStatusSessionResponse() {
        }
        
        public StartStatusSessionResponse(QuadeVik.SmartRCController.StartStatusSessionResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    public class StartStatusSessionResponseBody {

        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid StartStatusSessionResult;

        public StartStatusSessionResponseBody() {
        }

        public StartStatusSessionResponseBody(System.Guid StartStatusSessionResult) {
            this.StartStatusSessionResult = StartStatusSessionResult;
        }
    }

#pragma warning restore 1591
}
