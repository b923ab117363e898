#pragma warning disable 1591

namespace QuadeVik.SmartRCController {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderStatus")]
    public class GetStatusResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public videoos.net._2.XProtectCSRecorderStatus.StatusBase[] GetStatusResult;
        
        public GetStatusResponseBody() {
        }
        
        public GetStatusResponseBody(videoos.net._2.XProtectCSRecorderStatus.StatusBase[] GetStatusResult) {
            this.GetStatusResult = GetStatusResult;
        }
    }

#pragma warning restore 1591
}
