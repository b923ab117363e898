// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Admin
{
    /// <summary>Where the Management Client puts a plug-in's nodes.</summary>
    public enum AdminPlacementHint
    {
        Default,
        ServerPluginGroup,
        ClientPluginGroup
    }
}
