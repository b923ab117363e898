// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.SDK.UI
{
    public static class Environment
    {
        public static void Initialize()
        {
        }
    }
}
