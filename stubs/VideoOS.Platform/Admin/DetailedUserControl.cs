// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    public class DetailedUserControl : UserControl
    {
    }
}
