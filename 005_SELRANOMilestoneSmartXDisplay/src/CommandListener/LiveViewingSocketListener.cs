using System.Net.Sockets;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.UI;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
using System.Xml.Serialization;
using System.Windows.Forms;


namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    public enum HostCredentials
    {
        fullAccess,
        rpcAccess,
        videoAccess,
        blocked
    }

    public delegate void LiveViewingCommandHandler(object sender, LiveViewingCommandEvent e);
    public delegate void RemoteProcedureCommandHandler(object sender, RemoteProcedureCommandEvent e);
}
