// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    public class ActiveElementsOverlayRenderParameters
    {
        public bool FollowDigitalZoom { get; set; }
        public bool ShowAlways { get; set; }
        public int ZOrder { get; set; }
    }
}
