// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>The client side of the SDK for a stand-alone program: makes its viewers and audio players.</summary>
    public class ClientControl
    {
        private static readonly ClientControl _instance = new ClientControl();

        public static ClientControl Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
        }

        public ImageViewerControl GenerateImageViewerControl()
        {
            return new ImageViewerControl();
        }

        public AudioPlayerControl GenerateAudioPlayerControl()
        {
            return new AudioPlayerControl();
        }
    }
}
