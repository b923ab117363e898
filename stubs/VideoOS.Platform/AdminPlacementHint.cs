// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    /// <summary>Where the Management Client places the plug-in's top node.</summary>
    public enum AdminPlacementHint
    {
        TopLeft,
        SingleDevicePlacement
    }
}
