// Stands in for the host SDK (the management server's Configuration API service contract); written from the calls the plug-ins make.
using System.ServiceModel;

namespace VideoOS.ConfigurationAPI
{
    /// <summary>The management server's configuration service: items by path, their children, and saving an item.</summary>
    [ServiceContract(Namespace = "http://videoos.net/2/XProtectCSServerCommand")]
    public interface IConfigurationService
    {
        [OperationContract]
        ConfigurationItem GetItem(string path);

        [OperationContract]
        ConfigurationItem[] GetChildItems(string path);

        [OperationContract]
        ValidateResult SetItem(ConfigurationItem item);
    }
}
