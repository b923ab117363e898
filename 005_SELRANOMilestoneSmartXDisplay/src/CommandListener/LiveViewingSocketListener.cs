/*
 * Serves one TCP connection of the command port on its own background thread, reading one line of
 * XML from the remote host. The host's address is looked up in the registry to find its rights,
 * and the request is checked against them. Live and rpc requests are forwarded to the
 * CommandServer. Display-status and layout requests are answered from the current display and the
 * layout file. The answer is written back as UTF-8 text without a trailing newline, and the client
 * is disposed when handling ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.UI;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
using System.Xml.Serialization;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay.CurrentDisplayedControl;
using SELRANO.Milestone.SmartXDisplay.Logging;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;


namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// Rights as processRequest applies them: fullAccess may send everything, rpcAccess everything
    /// but live commands, videoAccess everything but rpc commands, and blocked nothing.
    /// Display-status and layout queries are open to every host that is not blocked.
    /// </summary>
    public enum HostCredentials
    {
        fullAccess,
        rpcAccess,
        videoAccess,
        blocked
    }

    public delegate void LiveViewingCommandHandler(object sender, LiveViewingCommandEvent e);
    public delegate void RemoteProcedureCommandHandler(object sender, RemoteProcedureCommandEvent e);

    /// <summary>
    /// One connection to the command port: reads one videowallcommand (UTF-8 XML up to a newline
    /// or the end of the stream), applies the sending host's access rights, hands the command to
    /// the CommandServer's events and answers the way the senders read it, then closes:
    /// OK, NOK (with the reason on the next line), BLOCKED, NOTCONNECTED, the layouts or the wall on show.
    /// </summary>
    public class LiveViewingSocketListener
    {
        private const string OK = "OK";
        private const string NOK = "NOK";
        private const string BLOCKED = "BLOCKED";
        private const string NOTCONNECTED = "NOTCONNECTED"; // the display has no receiver yet (starting)
        /// <summary>
        /// Requests of an older version get the displayed wall in the legacy format (plain camera
        /// nodes).
        /// </summary>
        private const float VIEWITEM_PROTOCOL_VERSION = 2.0f;

        private CommandServer _CommandServer;
        /// <summary>
        /// Owned by this listener once constructed; handleClient disposes it, so a listener serves
        /// a single request.
        /// </summary>
        private TcpClient _Client;

        public LiveViewingSocketListener(CommandServer commandServer, TcpClient client)
        {
            _CommandServer = commandServer;
            _Client = client;
        }

        /// <summary>
        /// Returns at once. The thread is a background thread, so an open connection does not keep
        /// the process alive.
        /// </summary>
        public void startListen()
        {
            Thread clientThread = new Thread(handleClient);
            clientThread.IsBackground = true;
            clientThread.Start();
        }

        private void handleClient()
        {
            try
            {
                using (_Client)
                {
                    // A sender that stays silent for 60 seconds makes the read throw. The catch
                    // below logs it and the connection closes without an answer.
                    _Client.ReceiveTimeout = 60000;
                    NetworkStream stream = _Client.GetStream();
                    string request = readRequest(stream);
                    IPAddress host = ((IPEndPoint)_Client.Client.RemoteEndPoint).Address;
                    string answer = processRequest(request, getHostCredentials(host));
                    // Long answers are logged as their first 80 characters plus "..."; shorter
                    // ones only up to the first newline, so "NOK\nreason" is logged as "NOK".
                    Log.getLoggingInstance().printOut("Command from " + host + ": " + (answer.Length > 80 ? answer.Substring(0, 80) + "..." : answer.Split('\n')[0]));
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                Log.getLoggingInstance().printOut("Command connection: " + ex.Message);
            }
        }

        private static string readRequest(Stream stream)
        {
            MemoryStream request = new MemoryStream();
            int b;
            // Reads byte by byte so nothing past the newline is consumed. The newline is dropped,
            // and the bytes are decoded only at the end, so multi-byte UTF-8 characters are never
            // split.
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                request.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(request.ToArray());
        }

        /// <summary>
        /// The rights of a host stand in the registry under its address (fullAccess, rpcAccess,
        /// videoAccess or blocked); a host without an entry has full access, one with any other
        /// value none.
        /// </summary>
        internal static HostCredentials getHostCredentials(IPAddress host)
        {
            if (host.IsIPv4MappedToIPv6)
            {
                host = host.MapToIPv4();
            }
            string value = HostCredentials.fullAccess.ToString();
            try
            {
                value = RegistryAccess.GetStringRegistryValue(host.ToString(), value);
            }
            catch (Exception)
            {
                // no settings key yet
            }
            HostCredentials credentials;
            // Enum.TryParse also accepts numbers, so "1" yields rpcAccess while "7" parses but is
            // not defined and falls through to blocked; names match case-sensitively.
            if (Enum.TryParse(value, out credentials) && Enum.IsDefined(typeof(HostCredentials), credentials))
            {
                return credentials;
            }
            return HostCredentials.blocked;
        }

        internal string processRequest(string request, HostCredentials credentials)
        {
            // Checked before parsing, so a blocked host learns nothing about the request's
            // validity.
            if (credentials == HostCredentials.blocked)
            {
                return BLOCKED;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(request);
            }
            catch (XmlException ex)
            {
                return NOK + "\n" + ex.Message;
            }
            XmlNode rootNode = doc.SelectSingleNode("videowallcommand");
            if (rootNode == null)
            {
                return NOK + "\nno videowallcommand";
            }
            XmlNode systemInitNode = rootNode.SelectSingleNode("systeminit");
            // the legacy format has no systeminit, only the matrixcommand
            string requestName = "live";
            if (systemInitNode != null && systemInitNode.Attributes["request"] != null)
            {
                requestName = systemInitNode.Attributes["request"].InnerText;
            }
            try
            {
                if (requestName.Equals("live"))
                {
                    if (credentials == HostCredentials.rpcAccess)
                    {
                        return BLOCKED;
                    }
                    if (rootNode.SelectSingleNode("matrixcommand") == null)
                    {
                        return NOK + "\nno matrixcommand";
                    }
                    return _CommandServer.fireLiveViewingCommand(LiveViewingCommandItem.createCommandItemFromXml(doc)) ? OK : NOTCONNECTED;
                }
                else if (requestName.Equals("rpc"))
                {
                    if (credentials == HostCredentials.videoAccess)
                    {
                        return BLOCKED;
                    }
                    string methodName = systemInitNode.Attributes["cmd"] == null ? "" : systemInitNode.Attributes["cmd"].InnerText;
                    if (methodName.Equals(string.Empty))
                    {
                        return NOK + "\nno cmd";
                    }
                    string arguments = systemInitNode.Attributes["arguments"] == null ? "" : systemInitNode.Attributes["arguments"].InnerText;
                    string commandLine = methodName + ";" + arguments;
                    // Command name and arguments are joined and split on both ';' and space, with
                    // empty parts removed. cmd "Restart" with arguments "a b;c" becomes
                    // ["Restart", "a", "b", "c"], so an argument can contain neither separator.
                    return _CommandServer.fireRemoteProcedureCommand(methodName, commandLine.Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)) ? OK : NOTCONNECTED;
                }
                else if (requestName.Equals("displaystatus"))
                {
                    XmlDocument displayed = CurrentDisplayedCameras.getCommandItemAsXmlDocument();
                    // A missing or unreadable version counts as 0. The invariant culture makes
                    // "1.5" parse the same on every locale, and "2.0" or higher gets the current
                    // format.
                    if (requestVersion(systemInitNode) < VIEWITEM_PROTOCOL_VERSION)
                    {
                        displayed = CurrentDisplayedCameras.convertToOldProtocol(displayed);
                    }
                    return displayed.DocumentElement.OuterXml;
                }
                else if (requestName.Equals("layout"))
                {
                    return LayoutReader.getLayoutXmlFromFile().DocumentElement.OuterXml;
                }
            }
            catch (Exception ex)
            {
                // Only one level is unwrapped, so a handler's exception wrapped once by the event
                // call reports its own message.
                Exception cause = ex.InnerException ?? ex;
                return NOK + "\n" + cause.Message;
            }
            // Reached for any other request name, compared case-sensitively.
            return NOK + "\nunknown request " + requestName;
        }

        private static float requestVersion(XmlNode systemInitNode)
        {
            float version = 0;
            if (systemInitNode != null && systemInitNode.Attributes["version"] != null)
            {
                float.TryParse(systemInitNode.Attributes["version"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out version);
            }
            return version;
        }
    }
}
