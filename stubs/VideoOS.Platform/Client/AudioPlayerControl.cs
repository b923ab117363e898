// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>Plays a microphone of the site; no sound is played here.</summary>
    public class AudioPlayerControl : UserControl
    {
        public FQID MicrophoneFQID { get; set; }

        public void Initialize()
        {
        }

        public void Connect()
        {
        }

        public void StartLive()
        {
        }

        public void Close()
        {
        }
    }
}
