// Stands in for the host SDK (the Configuration API's data contract); written from the calls the plug-ins make.
using System.Runtime.Serialization;

namespace VideoOS.ConfigurationAPI
{
    /// <summary>An item of the management server's configuration (a rule, an alarm definition, a user ...).</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VideoOS.ConfigurationAPI")]
    public class ConfigurationItem
    {
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string ItemType { get; set; }

        [DataMember]
        public Property[] Properties { get; set; } = new Property[0];

        [DataMember]
        public EnableProperty EnableProperty { get; set; }
    }
}
