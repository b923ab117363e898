// Stands in for the host SDK (the Configuration API's data contract); written from the calls the plug-ins make.
using System.Runtime.Serialization;

namespace VideoOS.ConfigurationAPI
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VideoOS.ConfigurationAPI")]
    public class Property
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
