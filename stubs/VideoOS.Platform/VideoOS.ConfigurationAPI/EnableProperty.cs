// Stands in for the host SDK (the Configuration API's data contract); written from the calls the plug-ins make.
using System.Runtime.Serialization;

namespace VideoOS.ConfigurationAPI
{
    /// <summary>Whether a configuration item (rule, alarm definition) is enabled.</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VideoOS.ConfigurationAPI")]
    public class EnableProperty
    {
        [DataMember]
        public bool Enabled { get; set; }
    }
}
