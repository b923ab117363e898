using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using BellaLix.MIPPlugin.SmartRC.HostSecurity;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Serves one connection of the remote-control server: TLS when the server uses it, the host
    /// filter, then either an HTTP request (pages, the command list and the GET commands, Basic
    /// authorization) or an XML videowallcommand (authorization attribute), answered on the same
    /// connection, which is then closed.
    /// </summary>
    public class HTTPServerProcessor
    {
        private const int MaxRequestSize = 1024 * 1024;

        private readonly Socket _socket;
        private readonly HTTPServer _server;
        private readonly X509Certificate2 _certificate;
        private Stream _stream;

        public HTTPServerProcessor(Socket socket, HTTPServer server, X509Certificate2 certificate)
        {
            _socket = socket;
            _server = server;
            _certificate = certificate;
        }

        private SmartRCController Controller
        {
            get { return _server.SmartRCController; }
        }

        public void process()
        {
            try
            {
                _socket.ReceiveTimeout = 10000;
                IPAddress remoteAddress = ((IPEndPoint)_socket.RemoteEndPoint).Address;
                Stream stream = new NetworkStream(_socket, true);
                if (_server.UseSSL)
                {
                    // A client speaking plain text to the TLS port is told so in plain text, after
                    // its request has been read (closing on unread data would reset the connection).
                    byte[] first = new byte[1];
                    if (_socket.Receive(first, 0, 1, SocketFlags.Peek) == 1 && first[0] != 0x16)
                    {
                        _stream = stream;
                        readRequest();
                        writeText(stream, "NOK PROTOCOL ERROR: this SmartRC uses SSL/TLS.");
                        return;
                    }
                    if (_certificate == null)
                        return;
                    SslStream sslStream = new SslStream(stream, false);
                    sslStream.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                    stream = sslStream;
                }
                _stream = stream;

                string request = readRequest();
                if (string.IsNullOrWhiteSpace(request))
                    return;
                bool isXml = request.TrimStart().StartsWith("<");

                if (!_server.AllowAllHosts && AllowedHostRange.CheckCredentialsOfIP(remoteAddress, _server.AllowedHostList ?? string.Empty) == HostCredentials.blocked)
                {
                    Logging.Logging.getLoggingInstance().printOut("Blocked request from " + remoteAddress);
                    if (isXml)
                        writeText(_stream, "BLOCKED");
                    else
                        writeHttp(403, "Forbidden", "text/plain", Encoding.UTF8.GetBytes("BLOCKED"));
                    return;
                }

                if (isXml)
                    processXml(request.Trim());
                else
                    processHttp(request);
            }
            catch (Exception ex)
            {
                if (HTTPServer.verbose)
                    Logging.Logging.getLoggingInstance().printOut("Request failed: " + ex.Message);
            }
            finally
            {
                try
                {
                    if (_stream != null)
                        _stream.Close();
                    _socket.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Executes an XML videowallcommand that came another way (the controller tunnel) and
        /// returns the answer. checkAuthorization asks for the authorization attribute when the
        /// server requires it; a subscription returns the current status once.
        /// </summary>
        public static string ExecuteXmlCommandDirect(HTTPServer server, string commandXml, bool checkAuthorization)
        {
            HTTPServerProcessor processor = new HTTPServerProcessor(null, server, null);
            return processor.executeXml(commandXml, checkAuthorization);
        }

        #region reading

        /// <summary>
        /// Reads one request: an HTTP head with its body (Content-Length), or an XML document that
        /// is complete once it parses.
        /// </summary>
        private string readRequest()
        {
            MemoryStream received = new MemoryStream();
            byte[] buffer = new byte[8192];
            while (received.Length < MaxRequestSize)
            {
                int read;
                try
                {
                    read = _stream.Read(buffer, 0, buffer.Length);
                }
                catch (IOException)
                {
                    break;
                }
                if (read <= 0)
                    break;
                received.Write(buffer, 0, read);
                string text = Encoding.UTF8.GetString(received.ToArray());
                if (isCompleteRequest(text))
                    return text;
            }
            return received.Length > 0 ? Encoding.UTF8.GetString(received.ToArray()) : null;
        }

        private static bool isCompleteRequest(string text)
        {
            string trimmed = text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (trimmed.StartsWith("<"))
            {
                try
                {
                    new XmlDocument { XmlResolver = null }.LoadXml(trimmed.Trim());
                    return true;
                }
                catch (XmlException)
                {
                    return false;
                }
            }
            int headEnd = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headEnd < 0)
                return false;
            int contentLength = 0;
            foreach (string line in text.Substring(0, headEnd).Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    int.TryParse(line.Substring(15).Trim(), out contentLength);
            }
            return Encoding.UTF8.GetByteCount(text.Substring(headEnd + 4)) >= contentLength;
        }

        #endregion

        #region XML

        private void processXml(string xml)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                writeText(_stream, "NOK PROTOCOL ERROR: " + ex.Message);
                return;
            }
            XmlNode systeminit = doc.SelectSingleNode("videowallcommand/systeminit");
            string request = attribute(systeminit, "request", "").ToLower();
            bool subscribe = attribute(systeminit, "subscribe", "").Equals("yes", StringComparison.OrdinalIgnoreCase);
            if (subscribe && (request.Equals("displaystatus") || request.Equals("systeminfo")) && _server.XMLEnabled && isXmlAuthorized(doc))
            {
                subscribeStatus(systeminit);
                return;
            }
            writeText(_stream, executeXml(doc, true));
        }

        private string executeXml(string xml, bool checkAuthorization)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                return "NOK PROTOCOL ERROR: " + ex.Message;
            }
            return executeXml(doc, checkAuthorization);
        }

        private bool isXmlAuthorized(XmlDocument doc)
        {
            if (!_server.UseXMLAuthorization)
                return true;
            string expected = Convert.ToBase64String(Encoding.UTF8.GetBytes((_server.UserName ?? "").Trim() + ":" + (_server.PassWord ?? "").Trim()));
            return attribute(doc.SelectSingleNode("videowallcommand"), "authorization", "").Equals(expected);
        }

        /// <summary>
        /// Dispatches the systeminit request to the controller and returns the answer: OK, NOK with
        /// a reason, or the XML the request asks for.
        /// </summary>
        private string executeXml(XmlDocument doc, bool checkAuthorization)
        {
            XmlNode root = doc.SelectSingleNode("videowallcommand");
            if (root == null)
                return "NOK PROTOCOL ERROR: no videowallcommand";
            if (!_server.XMLEnabled)
                return "NOK XML interface is disabled";
            if (checkAuthorization && !isXmlAuthorized(doc))
                return "NOK Authentication failed!";

            XmlNode systeminit = root.SelectSingleNode("systeminit");
            XmlNode matrix = root.SelectSingleNode("matrixcommand");
            string request = attribute(systeminit, "request", "").ToLower();
            bool hasMonitor = attribute(systeminit, "monitorid", null) != null;
            int monitor = intAttribute(systeminit, "monitorid", 0);
            string sourceReason = attribute(systeminit, "sourcereason", "");
            bool playSound = boolAttribute(systeminit, "playsound");
            string storeActualView = attribute(matrix, "storeactualview", attribute(systeminit, "storeactualview", "0"));
            bool storeView = !storeActualView.Equals("0");
            bool onlyConfiguration = storeActualView.Equals("2");

            try
            {
                switch (request)
                {
                    case "live":
                        return executeLive(matrix, monitor, storeView, onlyConfiguration, sourceReason, playSound);
                    case "setlayout":
                        {
                            int columns = intAttribute(systeminit, "layout", 0);
                            if (columns < 1)
                                return "NOK Layout not found";
                            CustomViewLayout layout = CustomViewLayout.getGridLayout(columns * columns);
                            return okOrNok(Controller.sendMatrix(new List<object>(), monitor, storeView, onlyConfiguration, layout, -1, sourceReason, playSound));
                        }
                    case "normalize":
                        return okOrNok(Controller.sendNormalize(parseViewers(root.SelectSingleNode("normalizecommand")), monitor, sourceReason));
                    case "resetview":
                        return okOrNok(Controller.executeResetView(monitor, intAttribute(systeminit, "getdefaultview", 0)));
                    case "saveview":
                        return okOrNok(Controller.executeSaveView(monitor, intAttribute(systeminit, "setdefaultview", 0)));
                    case "close":
                        return okOrNok(Controller.closeWindowOnScreen(monitor));
                    case "displayinfo":
                        return hasMonitor ? Controller.getCurrentDisplayed(monitor) : Controller.getCurrentDisplayed();
                    case "displaystatus":
                    case "systeminfo":
                        return hasMonitor ? Controller.getSystemInfo(monitor) : Controller.getSystemInfo();
                    case "layout":
                    case "screenparam":
                        return hasMonitor ? Controller.getCurrentScreenParam(monitor) : Controller.getCurrentScreenParam();
                    case "setitemcmd":
                        if (attribute(systeminit, "index", null) != null)
                            Controller.setSelectedViewItemByIndex(intAttribute(systeminit, "index", -1), monitor);
                        return okOrNok(Controller.executeSetItemCmd(attribute(systeminit, "fullscreen", "0").Equals("1") ? "fullscreen" : "restore"));
                    case "rpc":
                        switch (attribute(systeminit, "cmd", "").ToLower())
                        {
                            case "live": return okOrNok(Controller.executeAppCmd("live", null));
                            case "playback": return okOrNok(Controller.executeAppCmd("playback", null));
                            case "fullscreen": return okOrNok(Controller.executeAppCmd("togglefullscreen", null));
                            default: return "NOK rpc " + attribute(systeminit, "cmd", "") + " is not supported";
                        }
                    default:
                        return "NOK Unknown request " + request;
                }
            }
            catch (Exception ex)
            {
                return "NOK " + ex.Message;
            }
        }

        /// <summary>
        /// A live request: a known view (viewitemid) is selected; viewers with replace="1" go into
        /// the view shown; otherwise a dynamic view is built with a grid for videolayout tiles or
        /// for the viewers.
        /// </summary>
        private string executeLive(XmlNode matrix, int monitor, bool storeView, bool onlyConfiguration, string sourceReason, bool playSound)
        {
            if (matrix == null)
                return "NOK PROTOCOL ERROR: no matrixcommand";
            int timeToShow = intAttribute(matrix, "timetoshow", -1);
            if (timeToShow > 0)
                timeToShow *= 1000;
            Guid viewId;
            if (Guid.TryParse(attribute(matrix, "viewitemid", ""), out viewId))
            {
                Item view = Controller.getViewItemById(viewId);
                if (view != null)
                    return okOrNok(Controller.switchToView(view, monitor, storeView, false, onlyConfiguration, timeToShow, sourceReason, playSound));
            }
            List<object> viewers = parseViewers(matrix);
            if (attribute(matrix, "replace", "0").Equals("1"))
            {
                object[] result = Controller.changeMatrix(viewers, monitor, storeView, onlyConfiguration, sourceReason, playSound);
                return (bool)result[0] ? "OK" : "NOK " + result[1];
            }
            int videoLayout = intAttribute(matrix, "videolayout", -1);
            CustomViewLayout layout = CustomViewLayout.getGridLayout(videoLayout > 0 ? videoLayout : viewers.Count);
            return okOrNok(Controller.sendMatrix(viewers, monitor, storeView, onlyConfiguration, layout, timeToShow, sourceReason, playSound));
        }

        /// <summary>
        /// The viewItem elements as viewers (camera, carroussel, label, html); each takes its
        /// index attribute as place, else the next place.
        /// </summary>
        private List<object> parseViewers(XmlNode container)
        {
            List<object> viewers = new List<object>();
            if (container == null)
                return viewers;
            int nextIndex = 0;
            foreach (XmlNode node in container.SelectNodes("viewItem"))
            {
                int index = intAttribute(node, "index", nextIndex);
                nextIndex = index + 1;
                switch (attribute(node, "type", "").ToLower())
                {
                    case "camera":
                        {
                            int[] loopSeconds = new int[] { 10, 10 };
                            string[] loop = attribute(node, "loopsec", "").Split(',');
                            if (loop.Length == 2)
                            {
                                int.TryParse(loop[0], out loopSeconds[0]);
                                int.TryParse(loop[1], out loopSeconds[1]);
                            }
                            DateTime playTime = DateTime.Now;
                            if (attribute(node, "playtime", null) != null)
                                DateTime.TryParseExact(attribute(node, "playtime", ""), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out playTime);
                            string id = attribute(node, "id", "");
                            Guid guid;
                            CameraViewer viewer = new CameraViewer(attribute(node, "name", ""), Guid.TryParse(id, out guid) ? id : "", boolAttribute(node, "audio"),
                                attribute(node, "streamid", "0"), attribute(node, "ptzposition", ""), false, boolAttribute(node, "playback"),
                                attribute(node, "text", ""), playTime, loopSeconds, 1, attribute(node, "alarmid", ""), attribute(node, "keepaspect", "true") != "false");
                            if (viewer.Name.Equals(string.Empty) && !Guid.TryParse(id, out guid))
                                viewer.Name = id;
                            if (!attribute(node, "labeltext", "").Equals(string.Empty))
                                viewer.Label = parseLabel(node);
                            viewer.DisplayIndex = index;
                            viewers.Add(viewer);
                            break;
                        }
                    case "carroussel":
                        {
                            List<object[]> items = new List<object[]>();
                            foreach (XmlNode item in node.SelectNodes("carrousselItem"))
                                items.Add(new object[] { attribute(item, "id", ""), intAttribute(item, "time", 10000), attribute(item, "name", "") });
                            CarrousselViewer viewer = new CarrousselViewer(items);
                            viewer.DisplayIndex = index;
                            viewers.Add(viewer);
                            break;
                        }
                    case "label":
                        {
                            LabelViewer viewer = new LabelViewer(attribute(node, "backimage", ""), attribute(node, "backimagelayout", ""), parseLabel(node));
                            viewer.DisplayIndex = index;
                            viewers.Add(viewer);
                            break;
                        }
                    case "html":
                        {
                            HtmlViewer viewer = new HtmlViewer(attribute(node, "websiteurl", ""));
                            viewer.DisplayIndex = index;
                            viewers.Add(viewer);
                            break;
                        }
                }
            }
            return viewers;
        }

        private CameraLabel parseLabel(XmlNode node)
        {
            CameraLabel label = new CameraLabel(attribute(node, "labeltext", ""));
            float fontSize;
            if (float.TryParse(attribute(node, "labelfsize", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize))
                label.FontSize = fontSize;
            label.FontType = attribute(node, "labelftype", label.FontType);
            label.FontStyleString = attribute(node, "labelfstyle", label.FontStyleString);
            label.LabelPosition = new Point(intAttribute(node, "labelposx", label.LabelPosition.X), intAttribute(node, "labelposy", label.LabelPosition.Y));
            label.LabelColor = colorAttribute(node, "labelfg", label.LabelColor);
            label.LabelBackColor = colorAttribute(node, "labelbg", label.LabelBackColor);
            label.IsFDSLabel = boolAttribute(node, "labelisfds");
            LabelPosition alignment;
            if (Enum.TryParse(attribute(node, "labelalignment", ""), true, out alignment))
            {
                label.Alignment = alignment;
                label.IsRelative = true;
            }
            return label;
        }

        /// <summary>
        /// Pushes the status of the screen (or of all screens) whenever it changes, until the peer
        /// goes away.
        /// </summary>
        private void subscribeStatus(XmlNode systeminit)
        {
            bool hasMonitor = attribute(systeminit, "monitorid", null) != null;
            int monitor = intAttribute(systeminit, "monitorid", 0);
            string lastStatus = null;
            int unchanged = 0;
            while (_server.IsRunning)
            {
                string status = hasMonitor ? Controller.getSystemInfo(monitor) : Controller.getSystemInfo();
                if (!status.Equals(lastStatus) || ++unchanged >= 30)
                {
                    writeText(_stream, status);
                    lastStatus = status;
                    unchanged = 0;
                }
                Thread.Sleep(500);
            }
        }

        #endregion

        #region HTTP

        private void processHttp(string request)
        {
            int headEnd = request.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            string head = headEnd >= 0 ? request.Substring(0, headEnd) : request;
            string body = headEnd >= 0 ? request.Substring(headEnd + 4) : string.Empty;
            string[] lines = head.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length < 2)
            {
                writeHttp(400, "Bad Request", "text/plain", Encoding.UTF8.GetBytes("NOK"));
                return;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                    headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }

            if (_server.UseHTTPAuthorization && !isBasicAuthorized(headers))
            {
                writeHttp(401, "Unauthorized", "text/plain", Encoding.UTF8.GetBytes("NOK Authentication failed!"), "WWW-Authenticate: Basic realm=\"SmartRC\"\r\n");
                return;
            }

            // An XML command may also be posted.
            if (requestLine[0].Equals("POST", StringComparison.OrdinalIgnoreCase) && body.TrimStart().StartsWith("<"))
            {
                writeHttp(200, "OK", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(executeXml(body.Trim(), !_server.UseHTTPAuthorization)));
                return;
            }
            if (!_server.HttpEnabled)
            {
                writeHttp(403, "Forbidden", "text/plain", Encoding.UTF8.GetBytes("NOK HTTP interface is disabled"));
                return;
            }

            string target = requestLine[1];
            int questionMark = target.IndexOf('?');
            string path = Uri.UnescapeDataString(questionMark >= 0 ? target.Substring(0, questionMark) : target).TrimStart('/');
            string query = questionMark >= 0 ? target.Substring(questionMark + 1) : string.Empty;
            executeHttp(path, query);
        }

        private bool isBasicAuthorized(Dictionary<string, string> headers)
        {
            string authorization;
            if (!headers.TryGetValue("Authorization", out authorization) || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                return credentials.Equals((_server.UserName ?? "") + ":" + (_server.PassWord ?? ""));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private void executeHttp(string path, string query)
        {
            List<string> flags = new List<string>();
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in query.Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int equals = part.IndexOf('=');
                if (equals > 0)
                    values[decode(part.Substring(0, equals))] = decode(part.Substring(equals + 1));
                else
                    flags.Add(decode(part));
            }
            string first = flags.Count > 0 ? flags[0].ToLower() : string.Empty;

            switch (path.ToLower())
            {
                case "":
                    writeHttp(200, "OK", "text/html; charset=utf-8", Encoding.UTF8.GetBytes(_server.getDefaultPage()));
                    return;
                case "groupedinfo.xml":
                    writeHttp(200, "OK", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(methodListXml()));
                    return;
                case "info.html":
                    writeHttp(200, "OK", "text/html; charset=utf-8", Encoding.UTF8.GetBytes(methodInformationPage()));
                    return;
                case "appcmd":
                    writeResult(Controller.executeAppCmd(first, flags.Count > 1 ? flags[1] : string.Empty));
                    return;
                case "selectview":
                    writeResult(Controller.switchToView(value(values, "name"), 0, false, false, false, -1, string.Empty, value(values, "playsound").Equals("true", StringComparison.OrdinalIgnoreCase)));
                    return;
                case "sendviewto":
                    writeResult(Controller.sendViewTo(value(values, "name"), value(values, "screen"), value(values, "playsound").Equals("true", StringComparison.OrdinalIgnoreCase)));
                    return;
                case "showlastview":
                    writeResult(Controller.sendShowLastView(intValue(values, "screen", 0)));
                    return;
                case "closescreenwindow":
                    writeResult(Controller.closeWindowOnScreen(value(values, "screen")));
                    return;
                case "selectitem":
                    writeResult(values.ContainsKey("cameraname") ? Controller.selectViewItemOfCamera(value(values, "cameraname")) : Controller.setSelectedViewItemByIndex(intValue(values, "index", -1), 0));
                    return;
                case "setitemcmd":
                    writeResult(Controller.executeSetItemCmd(first));
                    return;
                case "screenshot":
                    writeHttp(200, "OK", "image/jpeg", SELRANO.BrateVik.Common.Tunnel.Screen.CaptureJpegBytes(intValue(values, "width", 1600), intValue(values, "height", 900), value(values, "cursor") != "false", intValue(values, "screen", 0), 80L));
                    return;
                case "stream":
                    writeStream(intValue(values, "width", 800), intValue(values, "height", 450), intValue(values, "screen", 0));
                    return;
                case "playbackcmd":
                    {
                        DateTime dateTime = DateTime.Now;
                        if (values.ContainsKey("datetime"))
                            dateTime = DateTimeUtil.ConvertStringToDateTime(values["datetime"]);
                        double speed;
                        if (!double.TryParse(value(values, "speed"), NumberStyles.Float, CultureInfo.InvariantCulture, out speed))
                            speed = 1.0;
                        object[] result = Controller.preparePlaybackCmd(-1, first, dateTime, speed).GetAwaiter().GetResult();
                        writeHttp(200, "OK", "text/plain", Encoding.UTF8.GetBytes((bool)result[0] ? "OK " + DateTimeUtil.ConvertDateTimeToString((DateTime)result[1]) : "NOK"));
                        return;
                    }
                case "ptzcmd":
                    if (first.Equals("pres"))
                        writeResult(Controller.preparePresetCmd(value(values, "camera"), value(values, "preset")));
                    else
                        writeResult(Controller.preparePTZCmd(value(values, "direction")));
                    return;
                case "export":
                    executeExport(values);
                    return;
                case "sendmsg":
                    writeResult(Controller.sendMessage(value(values, "msg"), intValue(values, "priority", 1)));
                    return;
                case "rcproxy":
                    {
                        string answer = HttpProxyInterface.CallProxyHTTPClient(query, _server.UserName, _server.PassWord, _server.UseHTTPAuthorization).GetAwaiter().GetResult();
                        writeHttp(200, "OK", "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(answer));
                        return;
                    }
                default:
                    writeFile(path);
                    return;
            }
        }

        /// <summary>
        /// The export keeps the connection: the queued job writes its status lines to it until it
        /// has finished.
        /// </summary>
        private void executeExport(Dictionary<string, string> values)
        {
            writeHead(200, "OK", "text/plain; charset=utf-8", -1, string.Empty);
            ResponseWriter writer = new ResponseWriter(_stream);
            string type = value(values, "type").ToUpper();
            bool queued = Controller.executeExport(writer, value(values, "cameras").Split(';'), value(values, "starttime"), value(values, "endtime"),
                value(values, "path"), value(values, "filename"), type.Equals("AVI"), type.Equals("MKV"),
                value(values, "encryption").Equals("yes", StringComparison.OrdinalIgnoreCase), value(values, "password"));
            if (!queued)
            {
                writeText(_stream, "NOK export was not queued");
                return;
            }
            writer.WaitFinished(TimeSpan.FromHours(2));
        }

        /// <summary>
        /// MJPEG: one JPEG part after the other until the peer goes away.
        /// </summary>
        private void writeStream(int width, int height, int screen)
        {
            writeHead(200, "OK", "multipart/x-mixed-replace; boundary=smartrcframe", -1, "Cache-Control: no-cache\r\n");
            while (_server.IsRunning)
            {
                byte[] jpeg = SELRANO.BrateVik.Common.Tunnel.Screen.CaptureJpegBytes(width, height, true, screen, 60L);
                byte[] partHead = Encoding.ASCII.GetBytes("--smartrcframe\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                try
                {
                    _stream.Write(partHead, 0, partHead.Length);
                    _stream.Write(jpeg, 0, jpeg.Length);
                    _stream.Write(new byte[] { 13, 10 }, 0, 2);
                    _stream.Flush();
                }
                catch (IOException)
                {
                    return;
                }
                Thread.Sleep(200);
            }
        }

        private void writeFile(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            string contentType;
            switch (extension)
            {
                case ".html": case ".htm": contentType = "text/html; charset=utf-8"; break;
                case ".css": contentType = "text/css"; break;
                case ".js": contentType = "application/javascript"; break;
                case ".xml": contentType = "text/xml"; break;
                case ".txt": contentType = "text/plain"; break;
                case ".png": contentType = "image/png"; break;
                case ".jpg": case ".jpeg": contentType = "image/jpeg"; break;
                case ".gif": contentType = "image/gif"; break;
                case ".ico": contentType = "image/x-icon"; break;
                case ".svg": contentType = "image/svg+xml"; break;
                default: contentType = "application/octet-stream"; break;
            }
            if (contentType.StartsWith("text/"))
            {
                string[] page = _server.getPage(path);
                writeHttp(page[0].Equals("200") ? 200 : 404, page[0].Equals("200") ? "OK" : "Not Found", contentType, Encoding.UTF8.GetBytes(page[1]));
                return;
            }
            byte[] data = _server.getVideoDat(path);
            if (data == null)
                writeHttp(404, "Not Found", "text/plain", Encoding.UTF8.GetBytes("NOK not found"));
            else
                writeHttp(200, "OK", contentType, data);
        }

        /// <summary>
        /// The command list as served at /groupedinfo.xml: headers are entries of cmdtype "group".
        /// </summary>
        private string methodListXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("smartrc");
            doc.AppendChild(root);
            foreach (RCMethod method in Controller.getMethodList())
            {
                XmlElement rccmd = doc.CreateElement("rccmd");
                rccmd.SetAttribute("name", method.Name);
                rccmd.SetAttribute("description", method.Description);
                rccmd.SetAttribute("cmd", method.Cmd);
                rccmd.SetAttribute("cmdtype", method.CmdType);
                root.AppendChild(rccmd);
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + doc.OuterXml;
        }

        private string methodInformationPage()
        {
            if (!_server.ShowMethodInformationPage)
                return _server.HtmlLayoutString.Replace("<CONTENT>", "<br/><span class=\"content\"><h3>Accessing Method Information Page is disabled on this Smart RC Instance.<br/><br/>You can enable it in the SmartRC Settings.</h3></span>");
            StringBuilder sb = new StringBuilder("<h2>Method Information</h2><table>");
            foreach (RCMethod method in Controller.getMethodList())
            {
                if (!method.IsExecutable)
                    sb.Append("<tr><th colspan='2'>" + WebUtility.HtmlEncode(method.Name) + " - " + WebUtility.HtmlEncode(method.Description) + "</th></tr>");
                else
                    sb.Append("<tr><td><a href='" + WebUtility.HtmlEncode(method.Cmd) + "'>" + WebUtility.HtmlEncode(method.Name) + "</a></td><td>" + WebUtility.HtmlEncode(method.Description) + "</td></tr>");
            }
            sb.Append("</table>");
            return _server.HtmlLayoutString.Replace("<CONTENT>", sb.ToString());
        }

        #endregion

        #region writing and helpers

        private void writeResult(bool ok)
        {
            writeHttp(200, "OK", "text/plain", Encoding.UTF8.GetBytes(ok ? "OK" : "NOK"));
        }

        private void writeHttp(int status, string reason, string contentType, byte[] body, string extraHeaders = "")
        {
            writeHead(status, reason, contentType, body.Length, extraHeaders);
            _stream.Write(body, 0, body.Length);
            _stream.Flush();
        }

        private void writeHead(int status, string reason, string contentType, int length, string extraHeaders)
        {
            string head = "HTTP/1.1 " + status + " " + reason + "\r\n"
                + "Server: SmartRC\r\n"
                + "Content-Type: " + contentType + "\r\n"
                + (length >= 0 ? "Content-Length: " + length + "\r\n" : "")
                + extraHeaders
                + "Connection: close\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head);
            _stream.Write(bytes, 0, bytes.Length);
            _stream.Flush();
        }

        private static void writeText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static string okOrNok(bool ok)
        {
            return ok ? "OK" : "NOK";
        }

        private static string decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static string value(Dictionary<string, string> values, string key)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : string.Empty;
        }

        private static int intValue(Dictionary<string, string> values, string key, int defaultValue)
        {
            int v;
            return int.TryParse(value(values, key), out v) ? v : defaultValue;
        }

        private static string attribute(XmlNode node, string name, string defaultValue)
        {
            if (node == null || node.Attributes == null || node.Attributes[name] == null)
                return defaultValue;
            return node.Attributes[name].Value;
        }

        private static int intAttribute(XmlNode node, string name, int defaultValue)
        {
            int v;
            return int.TryParse(attribute(node, name, ""), out v) ? v : defaultValue;
        }

        private static bool boolAttribute(XmlNode node, string name)
        {
            string v = attribute(node, name, "").ToLower();
            return v.Equals("1") || v.Equals("true") || v.Equals("yes");
        }

        private static Color colorAttribute(XmlNode node, string prefix, Color defaultValue)
        {
            int a, r, g, b;
            if (int.TryParse(attribute(node, prefix + "ca", ""), out a) && int.TryParse(attribute(node, prefix + "cr", ""), out r)
                && int.TryParse(attribute(node, prefix + "cg", ""), out g) && int.TryParse(attribute(node, prefix + "cb", ""), out b))
                return Color.FromArgb(a, r, g, b);
            return defaultValue;
        }

        #endregion
    }
}
