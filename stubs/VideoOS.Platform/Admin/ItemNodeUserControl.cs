// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    public class ItemNodeUserControl : UserControl
    {
        public virtual void Init(Item item)
        {
        }

        public virtual void Close()
        {
        }
    }
}
