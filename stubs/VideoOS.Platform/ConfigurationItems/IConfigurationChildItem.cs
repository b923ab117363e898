// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    public interface IConfigurationChildItem
    {
        string DisplayName { get; }
        string Name { get; }
        string GetProperty(string key);
    }
}
