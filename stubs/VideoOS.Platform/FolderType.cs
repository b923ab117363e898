// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    public enum FolderType
    {
        No,
        SystemDefined,
        UserDefined
    }
}
