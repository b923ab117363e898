// Stands in for the host SDK (the Configuration API's data contract); written from the calls the plug-ins make.
using System.Runtime.Serialization;

namespace VideoOS.ConfigurationAPI
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VideoOS.ConfigurationAPI")]
    public class ErrorResult
    {
        [DataMember]
        public string ErrorProperty { get; set; }

        [DataMember]
        public string ErrorText { get; set; }

        public override string ToString()
        {
            return ErrorProperty + ": " + ErrorText;
        }
    }
}
