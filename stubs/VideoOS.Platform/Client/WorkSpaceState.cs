// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    public enum WorkSpaceState
    {
        Normal,
        Setup
    }
}
