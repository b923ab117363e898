// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    public class OptionsDialogUserControl : System.Windows.Forms.UserControl
    {
        public virtual void Init() { }
        public virtual void Close() { }
    }
}
