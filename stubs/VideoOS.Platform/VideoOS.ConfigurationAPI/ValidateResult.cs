// Stands in for the host SDK (the Configuration API's data contract); written from the calls the plug-ins make.
using System.Runtime.Serialization;

namespace VideoOS.ConfigurationAPI
{
    /// <summary>The answer to SetItem: ErrorResults is null when the item was saved.</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VideoOS.ConfigurationAPI")]
    public class ValidateResult
    {
        [DataMember]
        public bool ValidatedOk { get; set; }

        [DataMember]
        public ErrorResult[] ErrorResults { get; set; }
    }
}
