using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.RestAPIServer;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        #region Client Handling

        /// <summary>
        /// Serves one accepted TLS connection: handshake, request line, headers, auth, then
        /// dispatch to a single route handler. The callback releases the caller's connection
        /// limiter slot, so it is invoked only before routes that hold the socket open indefinitely
        /// (tunnel, MJPEG, live/item/alarm/master streams, provider sync).
        /// </summary>
        private async Task HandleClientAsync(TcpClient client, Action releaseLimiterForLongLivedStream = null)
        {
            using (client)
            using (SslStream sslStream = new SslStream(client.GetStream(), false))
            {
                try
                {
                    // Perform the TLS handshake
                    await ServerSideHandshakeAsync(sslStream);

                    // Read the HTTP request line from the decrypted SSL stream with an explicit timeout (10s) to avoid read deadlocks
                    string requestLine = await WithTimeoutAsync(ReadLineFromStreamAsync(sslStream), 10000, "HTTP Request Line");

                    // Validate request
                    if (requestLine == null || (!requestLine.StartsWith("POST") && !requestLine.StartsWith("GET") && !requestLine.StartsWith("HEAD") && !requestLine.StartsWith("DELETE")))
                    {
                        // Treat non-HTTP or invalid request lines as silently disconnected connections
                        return;
                    }

                    string[] requestParts = requestLine.Split(' ');
                    if (requestParts.Length < 2)
                    {
                        return;
                    }

                    // Internally parse headers first to defend against Slowloris/TarPit attacks
                    var headers = await ParseHeadersAsync(sslStream);

                    // Use async StreamReader and StreamWriter to ensure full concurrency safety
                    using (var reader = new StreamReader(sslStream))
                    using (var writer = new StreamWriter(sslStream))
                    {
                        try
                        {
                            string method = requestParts[0];
                            string rawUrl = requestParts[1];
                            // Routes match on the path with the query removed, but the pluginasset
                            // routes below test rawUrl, so the query string still counts there.
                            string path = rawUrl.Split('?')[0];

                            // Decouple static UI files from the API: allow static files without auth
                            if (!path.StartsWith("/api/"))
                            {
                                if (method == "GET")
                                {
                                    await HandleGetStaticFile(path, writer);
                                }
                                else
                                {
                                    await WriteResponse(writer, "405 Method Not Allowed", "text/plain", "Only GET is supported for UI files.");
                                }
                                return;
                            }

                            string authHeaderRaw = string.Empty;
                            var key = "Authorization";
                            if (headers.ContainsKey(key))
                            {
                                authHeaderRaw = headers[key];
                            }
                            // Fallback: Allow token via query string for media/direct src links (e.g. <img src="/api/livestream?token=..." />)
                            else if (path == "/api/livestream" || path == "/api/masterstream" ||
                                     path.StartsWith("/api/smartrc/stream", StringComparison.OrdinalIgnoreCase) ||
                                     path.StartsWith("/api/smartrc/screenshot", StringComparison.OrdinalIgnoreCase))
                            {
                                if (rawUrl.Contains("token="))
                                {
                                    // rawUrl contains "token=", and only the part after the first
                                    // '?' is parsed; a URL without '?' throws
                                    // IndexOutOfRangeException, which becomes a 500 response.
                                    var query = System.Web.HttpUtility.ParseQueryString(rawUrl.Split('?')[1]);
                                    var tokenValue = query["token"];
                                    if (!string.IsNullOrEmpty(tokenValue))
                                    {
                                        // A bare token gets the "Basic " prefix so ValidateAuth
                                        // sees the same form as a header value.
                                        authHeaderRaw = tokenValue.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) ? tokenValue : "Basic " + tokenValue;
                                    }
                                }
                            }

                            // Authenticate and cache user configuration
                            SmartRCControllerSecurityManager.CachedUser authenticatedUser = ValidateAuth(authHeaderRaw, client.Client.RemoteEndPoint.ToString());
                            if (authenticatedUser == null)
                            {
                                var responseJson = JsonConvert.SerializeObject(new { status = "error", message = "Unauthorized access", code = 401 }, Formatting.Indented);
                                // Fetch callers get no WWW-Authenticate header, so the browser
                                // shows no built-in login prompt and the page can handle the 401
                                // itself.
                                bool isFetchRequest = headers.ContainsKey("X-Requested-With") && headers["X-Requested-With"] == "Fetch";
                                var customHeaders = new Dictionary<string, string>();
                                if (!isFetchRequest)
                                {
                                    customHeaders.Add("WWW-Authenticate", "Basic realm=\"SecureAPI\"");
                                }
                                await WriteResponse(writer, "401 Unauthorized", "application/json", responseJson, customHeaders);
                                return;
                            }

                            // Securely route based on clean HTTP Verbs and preserve turnkey bindings
                            if (method == "POST" && path.Equals("/api/smartrc/tunnel", StringComparison.OrdinalIgnoreCase))
                            {
                                // The limiter slot is released before the upgrade because the
                                // tunnel session keeps this connection for its whole lifetime;
                                // holding the slot would starve new clients.
                                releaseLimiterForLongLivedStream?.Invoke();
                                // The tunnel takes over the raw SslStream, so nothing may be
                                // written through the StreamWriter after the handshake reply.
                                await HandleTunnelHandshakeAsync(client, writer, sslStream);
                                return; // Connection permanently hijacked
                            }

                            if (method == "POST" && path.Equals("/api/xmlcommand", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandlePostXmlCommandProxyAsync(headers, rawUrl, reader, writer, authenticatedUser);
                                return;
                            }

                            if (method == "GET" && path.Equals("/api/smartrc/screenshot", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandleGetSmartRCScreenshotAsync(rawUrl, writer);
                                return;
                            }

                            if (method == "GET" && path.StartsWith("/api/smartrc/stream", StringComparison.OrdinalIgnoreCase))
                            {
                                // The stream subscription returns at once, but the socket stays in
                                // use by the broadcaster afterwards, so the limiter slot is
                                // released up front.
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandleGetSmartRCMjpegStreamAsync(client, rawUrl, writer);
                                return; // Connection permanently hijacked/closed by stream terminator
                            }

                            // Metadata Provider API
                            if (method == "POST" && path.Equals("/api/metadata/provider-sync", StringComparison.OrdinalIgnoreCase))
                            {
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandlePostMetadataProviderSync(headers, reader, writer, authenticatedUser);
                            }
                            else if (method == "POST" && path.Equals("/api/metadata/subscribe", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandlePostMetadataSubscribe(headers, reader, writer, authenticatedUser);
                            }
                            else if (method == "POST" && path.Equals("/api/metadata", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandlePostMetadata(headers, reader, writer, authenticatedUser);
                            }
                            else if (method == "POST" && path.Equals("/api/itemstatus/subscribe", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandlePostItemStatusSubscribe(headers, reader, writer);
                            }
                            // SCMF Command List
                            // Send Cameras
                            else if (method == "POST" && path.StartsWith("/api/sendcameras")) // e.g. sendcameras?id=1
                            {
                                await HandlePostSendCameras(headers, reader, writer);
                            }
                            // Send View or Rearrange
                            else if (method == "POST" && path.StartsWith("/api/sendview")) // e.g sendview?id=1
                            {
                                await HandlePostSendView(headers, reader, writer);
                            }
                            // Insert Cameras
                            else if (method == "POST" && path.StartsWith("/api/insertcameras")) // insertcameras?id=1&viewitem=1
                            {
                                await HandlePostInsertCameras(headers, reader, writer);
                            }
                            // Go To Preset
                            else if (method == "POST" && path.StartsWith("/api/gotopreset")) // gotopreset?id=1&viewitem=1&cameraof..
                            {
                                await HandlePostGoToPreset(headers, reader, writer);
                            }
                            // Select ViewItem
                            else if (method == "POST" && path.StartsWith("/api/selectviewitem")) // selectviewitem?viewitem=1&cameraof...
                            {
                                await HandlePostSelectViewItem(headers, reader, writer);
                            }
                            // Set ItemFullscreen
                            else if (method == "POST" && path.StartsWith("/api/setitemfullscreen")) // setitemfullscreen?viewitem=1&fullscreen=true
                            {
                                await HandlePostSetItemFullscreen(headers, reader, writer);
                            }
                            // Playback Command
                            else if (method == "POST" && path.StartsWith("/api/playbackcommand")) // playbackcommand?command=stoplive
                            {
                                await HandlePostSetPlaybackCommand(headers, reader, writer);
                            }
                            // Reset Monitor
                            else if (method == "POST" && path.StartsWith("/api/resetmonitor")) // resetmonitor?viewitem=1
                            {
                                await HandlePostResetMonitor(headers, reader, writer);
                            }
                            // Restore Monitor State
                            else if (method == "POST" && path.StartsWith("/api/restoremonitorstate")) // restoremonitorstate?viewitem=1&state=jsondata
                            {
                                await HandlePostRestoreMonitorState(headers, reader, writer);
                            }
                            // Monitor History - Back (Previous Live Stream)
                            else if (method == "POST" && path.StartsWith("/api/monitorhistoryback")) // monitorhistoryback?viewitem=1
                            {
                                await HandlePostMonitorHistoryNavigation(headers, reader, writer, isBack: true);
                            }
                            // Monitor History - Forward (Next Live Stream)
                            else if (method == "POST" && path.StartsWith("/api/monitorhistoryforward")) // monitorhistoryforward?viewitem=1
                            {
                                await HandlePostMonitorHistoryNavigation(headers, reader, writer, isBack: false);
                            }
                            // Execute scenario
                            else if (method == "POST" && path.StartsWith("/api/executescenario")) // executescenario
                            {
                                await HandlePostExecuteScenario(headers, reader, writer, authenticatedUser);
                            }
                            // Live Status Check
                            else if (method == "GET" && path == "/api/livestatus")
                            {
                                await HandleGetLiveStatus(headers, writer);
                            }
                            // Stream Snapshot from a single camera
                            else if (method == "GET" && String.Equals(path, "/api/camerasnapshot", StringComparison.OrdinalIgnoreCase))
                            {
                                await HandleGetCameraSnapshot(client, headers, rawUrl, writer);
                            }
                            // ScmfManager Instance Status Commands
                            // Get List of ScmfManager Instances
                            else if (method == "GET" && path == "/api/smartrcinstances")
                            {
                                await HandleGetSmartRCInstances(headers, writer);
                            }
                            // Get ViewItem List from ScmfManager Instance
                            else if (method == "GET" && path == "/api/viewsofclient") // view of client
                            {
                                await HandleGetViewsOfSmartRCInstances(headers, rawUrl, writer);
                            }
                            // Get Cameras from ScmfManager Instance
                            else if (method == "GET" && String.Equals(path, "/api/cameras", StringComparison.OrdinalIgnoreCase)) // cameras
                            {
                                await HandleGetCameras(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get Scenarios from ScmfManager Instance
                            else if (method == "GET" && path == "/api/scenarios")
                            {
                                await HandleGetScenarios(headers, writer);
                            }
                            // Get Outputs from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/outputs"))
                            {
                                await HandleGetOutputs(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get Inputs from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/inputs"))
                            {
                                await HandleGetInputs(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get DeviceIO Outputs from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/deviceio-outputs"))
                            {
                                await HandleGetDeviceIOOutputs(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get DeviceIO Inputs from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/deviceio-inputs"))
                            {
                                await HandleGetDeviceIOInputs(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get Events from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/events"))
                            {
                                await HandleGetEvents(headers, rawUrl, writer, authenticatedUser);
                            }
                            // Get AbstractItems from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/abstractitems"))
                            {
                                await HandleGetAbstractItems(headers, rawUrl, writer, authenticatedUser);
                            }

                            // Get Alarm Descriptions from ScmfManager Instance
                            else if (method == "GET" && path.StartsWith("/api/alarmdefinitions"))
                            {
                                await HandleGetAlarmDefinitions(headers, rawUrl, writer);
                            }

                            // Send the Command to set the Output State
                            else if (method == "POST" && path == "/api/outputcommand")
                            {
                                await HandlePostItemCommand(headers, reader, writer, "Output", authenticatedUser);
                            }
                            // Send the Command to set the DeviceIO Output State
                            else if (method == "POST" && path == "/api/deviceiocommand")
                            {
                                await HandlePostItemCommand(headers, reader, writer, "DeviceIO", authenticatedUser);
                            }
                            // Send the Command to set the AbstractItem State
                            else if (method == "POST" && path == "/api/abstractitemcommand")
                            {
                                await HandlePostItemCommand(headers, reader, writer, "AbstractItem", authenticatedUser);
                            }
                            // Send the Command to trigger an Event
                            else if (method == "POST" && path == "/api/triggerevent")
                            {
                                await HandlePostItemCommand(headers, reader, writer, "Event", authenticatedUser);
                            }
                            // Get Current user
                            else if (method == "GET" && path == "/api/me")
                            {
                                await HandleGetMe(headers, writer, authenticatedUser);
                            }
                            // Plugin Management API
                            else if (method == "GET" && path == "/api/plugins")
                            {
                                await HandleGetPlugins(headers, writer, authenticatedUser);
                            }
                            else if (method == "GET" && path.StartsWith("/api/pluginconfig"))
                            {
                                await HandleGetPluginConfig(headers, rawUrl, writer, authenticatedUser);
                            }
                            else if (method == "POST" && path.StartsWith("/api/pluginconfig"))
                            {
                                await HandlePostPluginConfig(headers, rawUrl, reader, writer, authenticatedUser);
                            }
                            // Custom Assets API (GET, HEAD, POST, DELETE) - check before other /api/plugin routes
                            else if ((method == "GET" || method == "HEAD") && rawUrl.StartsWith("/api/pluginasset"))
                            {
                                await HandleGetPluginAsset(method, rawUrl, writer);
                            }
                            else if (method == "POST" && rawUrl.StartsWith("/api/pluginasset"))
                            {
                                await HandlePostPluginAsset(headers, rawUrl, reader, writer, authenticatedUser);
                            }
                            else if (method == "DELETE" && rawUrl.StartsWith("/api/pluginasset"))
                            {
                                await HandleDeletePluginAsset(rawUrl, writer, authenticatedUser);
                            }
                            // Get View Layouts from Configuration (loaded from SMC)
                            else if (method == "GET" && path == "/api/viewlayouts")
                            {
                                await HandleGetViewLayouts(headers, writer);
                            }
                            // List saved ViewPoints from ScmfManager Config Directory
                            else if (method == "GET" && path == "/api/viewpoints")
                            {
                                await HandleGetViewPoints(headers, writer);
                            }
                            // Save Viewpoint to ScmfManager Config Directory
                            else if (method == "POST" && path == "/api/saveviewpoint")
                            {
                                // Admin-only routes check IsAdmin here before the handler runs;
                                // handlers that take authenticatedUser may do their own checks.
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can save ViewPoints.\"}");
                                    return;
                                }
                                await HandlePostSaveViewPoint(headers, reader, writer);
                            }
                            // Save Scenario to ScmfManager Config Directory
                            else if (method == "POST" && path == "/api/savescenario")
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can save Scenarios.\"}");
                                    return;
                                }
                                await HandlePostSaveScenario(headers, reader, writer);
                            }
                            // Delete Scenario from ScmfManager Config Directory
                            else if (method == "POST" && path == "/api/deletescenario")
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can delete Scenarios.\"}");
                                    return;
                                }
                                await HandlePostDeleteScenario(headers, reader, writer);
                            }
                            // Delete Viewpoint from ScmfManager Config Directory
                            else if (method == "POST" && path == "/api/deleteviewpoint")
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can delete ViewPoints.\"}");
                                    return;
                                }
                                await HandlePostDeleteViewPoint(headers, reader, writer);
                            }
                            // Get Detailed Scenario Steps
                            else if (method == "GET" && path.StartsWith("/api/scenariodetails"))
                            {
                                await HandleGetScenarioDetails(headers, rawUrl, writer);
                            }
                            // Get ViewPoint Composition Details
                            else if (method == "GET" && path.StartsWith("/api/viewpointdetails"))
                            {
                                await HandleGetViewPointDetails(headers, rawUrl, writer);
                            }
                            // Get list of VMS Users (requires Management SDK)
                            else if (method == "GET" && path.StartsWith("/api/users"))
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can get users.\"}");
                                    return;
                                }
                                await HandleGetUsers(writer);
                            }
                            // Get list of VMS Roles (requires Management SDK)
                            else if (method == "GET" && path.StartsWith("/api/roles"))
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can get roles.\"}");
                                    return;
                                }
                                await HandleGetRoles(writer);
                            }

                            // List saved Panels and Shortcuts from ScmfManager Config Directory
                            else if (method == "GET" && path == "/api/panels")
                            {
                                await HandleGetPanelsList(headers, writer, authenticatedUser);
                            }
                            else if (method == "GET" && path == "/api/panelconfig")
                            {
                                await HandleGetPanelConfig(rawUrl, writer, authenticatedUser);
                            }
                            // Save/Delete Custom Panels or Quick-Access Shortcuts (Strictly Admin)
                            else if (method == "POST" && path == "/api/panelconfig")
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can save panel configurations.\"}");
                                    return;
                                }
                                await HandlePostPanelConfig(headers, rawUrl, reader, writer);
                            }
                            else if (method == "POST" && path == "/api/deletepanel")
                            {
                                if (!authenticatedUser.IsAdmin)
                                {
                                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can save panel configurations.\"}");
                                    return;
                                }
                                await HandleDeletePanelConfig(headers, rawUrl, writer);
                            }

                            // Image Stream
                            else if (method == "GET" && path == "/api/livestream")
                            {
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandleGetLiveStream(client, headers, writer);
                            }
                            // Permanent Item Status Push Stream
                            else if (method == "GET" && path == "/api/itemstatus")
                            {
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandleGetItemStatusStream(client, headers, writer);
                            }
                            // Snapshot of all current SmartRC states at once
                            else if (method == "GET" && path == "/api/getallstates")
                            {
                                await HandleGetAllStates(writer);
                            }
                            // Permanent Alarm Stream
                            else if (method == "GET" && path == "/api/alarmstream")
                            {
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandleGetAlarmStream(client, headers, writer);
                            }
                            // Master Unified Parallel Stream (Items + Rich Alarms)
                            else if (method == "GET" && path == "/api/masterstream")
                            {
                                releaseLimiterForLongLivedStream?.Invoke();
                                await HandleGetMasterStream(client, headers, rawUrl, writer);
                            }
                            // Get Active Alarms Snapshot
                            else if (method == "GET" && path == "/api/alarms")
                            {
                                await HandleGetActiveAlarms(writer);
                            }

                            // Get Alarm List with Pagination, Filters and Sorting
                            else if (method == "GET" && path == "/api/alarmlist")
                            {
                                await HandleGetAlarmList(headers, rawUrl, writer);
                            }

                            // Update Alarm State
                            else if (method == "POST" && path == "/api/updatealarmstate")
                            {
                                await HandleUpdateAlarmState(client, headers, writer, reader);
                            }

                            // Add Alarm Comment
                            else if (method == "POST" && path == "/api/alarmcomment")
                            {
                                await HandleAlarmComment(client, headers, writer, reader);
                            }

                            // Serve Alarm Asset/Media Item (Full Size or Cached Thumbnail)
                            else if (method == "GET" && path.StartsWith("/api/alarmimage"))
                            {
                                await HandleGetAlarmImage(rawUrl, writer, client);
                            }
                            // Unknown route
                            else
                            {
                                var responseJson_import = JsonConvert.SerializeObject(new { status = "error", message = "Not Found", code = 404 }, Formatting.Indented);

                                await WriteResponse(writer, "404 Not found", "application/json", responseJson_import);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception message is sent to the client; if a handler has
                            // already started a response, this text is appended after it.
                            var responseJson = JsonConvert.SerializeObject(new { status = "error", message = ex.Message, code = 500 }, Formatting.Indented);

                            // Send the error response to the client
                            await WriteResponse(writer, "500 Internal error", "application/json", responseJson);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"SSL Error: {ex.Message}");
                    Logging.Logging.getLoggingInstance().printOut($"REST API - SSL Error: {ex.Message}");
                }
            }
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Reads header lines until the first blank line or end of stream. Lines without ':' are
        /// skipped, and a repeated name keeps its last value. Keys are case-sensitive, so
        /// "authorization" does not match the "Authorization" lookup in HandleClientAsync.
        /// </summary>
        private Dictionary<string, string> ParseHeaders(StreamReader reader)
        {
            var headers = new Dictionary<string, string>();
            string line;
            int headerCount = 0;
            while (!string.IsNullOrWhiteSpace(line = reader.ReadLine()))
            {
                // Capping at 100 lines stops a client from growing the dictionary without limit.
                if (++headerCount > 100) throw new InvalidDataException("Too many HTTP headers.");
                int separatorIndex = line.IndexOf(':');
                if (separatorIndex > -1)
                {
                    string key = line.Substring(0, separatorIndex).Trim();
                    string value = line.Substring(separatorIndex + 1).Trim();
                    headers[key] = value;
                }
            }
            return headers;
        }

        /// <summary>
        /// Joins a client-supplied relative path onto basePath and returns the full path. It throws
        /// UnauthorizedAccessException if the result falls outside basePath.
        /// </summary>
        private string ResolveAndValidatePath(string basePath, string userProvidedPath)
        {
            // Resolve user path and combine with base
            string fullPath = Path.GetFullPath(Path.Combine(basePath, userProvidedPath.TrimStart('/', '\\')));

            // Resolve basePath to ensure it is absolute and production-sane
            string fullBasePath = Path.GetFullPath(basePath);
            // The trailing separator keeps a sibling such as "C:\\base2" from passing a prefix
            // check against "C:\\base".
            if (!fullBasePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBasePath += Path.DirectorySeparatorChar;
            }

            // The comparison ignores case to match Windows file-system semantics.
            if (!fullPath.StartsWith(fullBasePath, StringComparison.OrdinalIgnoreCase))
            {
                Logging.Logging.getLoggingInstance().printOut($"SECURITY ALERT: Path Traversal blocked. Attempted to access: {fullPath}", true);
                throw new UnauthorizedAccessException("Path Traversal attempt blocked.");
            }

            return fullPath;
        }

        #endregion

        // A reverse-session design whose session class and registration exist nowhere; the
        // tunnel route serves HandleTunnelHandshakeAsync (SecureRestServer.TunnelAndOldEventStream.cs),
        // which the tunnel client speaks.
#if SMARTRC_REVERSE_TUNNEL_SESSION
        private async Task HandleSmartRCTunnelUpgradeAsync(TcpClient client, Stream rawStream, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser authenticatedUser)
        {
            try
            {
                // The 101 response is written as raw bytes instead of through the StreamWriter so
                // no buffered text can trail it into the tunnel protocol.
                var response =
                    "HTTP/1.1 101 Switching Protocols\r\n" +
                    "Connection: Upgrade\r\n" +
                    "Upgrade: smartrc-vsv/1\r\n" +
                    "X-SmartRC-Tunnel-Version: 8.3.1\r\n" +
                    "\r\n";

                var bytes = Encoding.ASCII.GetBytes(response);
                var stream = rawStream;
                await stream.WriteAsync(bytes, 0, bytes.Length);
                await stream.FlushAsync();

                // The cast assumes the caller always passes the SslStream created in
                // HandleClientAsync; any other Stream type throws InvalidCastException and lands
                // in the catch below.
                var session = new QuadeVik.SmartRCController.Event.SmartRCControllerReverseTunnelSession((SslStream)rawStream, client);
                // Not awaited: registration runs alongside the visibility loop, which must start
                // at once to service the tunnel.
                _SmartRCControllerBackground.RegisterTunnelSessionAsync(session);

                // Blocks for the life of the tunnel session; when it returns, the using blocks in
                // HandleClientAsync dispose the stream and close the client.
                await session.VisibilityLoopAsync();
            }
            catch (Exception ex)
            {
                QuadeVik.SmartRCController.Logging.Logging.getLoggingInstance().printOut("Tunnel Upgrade failed: " + ex.Message, false);
            }
        }
#endif

        /// <summary>
        /// Relays an XML command unchanged to one SmartRC instance over its tunnel and returns the
        /// instance's XML reply unchanged. Every error is also answered as videowallcommand XML.
        /// </summary>
        private async Task HandlePostXmlCommandProxyAsync(Dictionary<string, string> headers, string rawUrl, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                // 1. Read the XML payload body
                string contentLengthKey = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                // The body is read by declared length, so a missing, non-numeric, zero or negative
                // Content-Length is rejected before reading.
                if (contentLengthKey == null || !int.TryParse(headers[contentLengthKey], out int len) || len <= 0)
                {
                    await WriteResponse(writer, "411 Length Required", "text/xml", "<videowallcommand><response success=\"False\">Missing Content-Length</response></videowallcommand>");
                    return;
                }
                string xmlCommand = await ReadJsonBodyAsync(reader, len);

                // 2. Determine target instance from URL, Header, or XML target parameter
                string targetInstance = null;
                if (rawUrl.Contains("?"))
                {
                    var query = System.Web.HttpUtility.ParseQueryString(rawUrl.Split('?')[1]);
                    // The target is looked up in this order: query (instance, then id, then
                    // smartrc), then the X-SmartRC-Instance header, then attributes on the XML
                    // root.
                    targetInstance = query["instance"] ?? query["id"] ?? query["smartrc"];
                }

                if (string.IsNullOrEmpty(targetInstance) && headers.TryGetValue("X-SmartRC-Instance", out string headerInstance))
                {
                    targetInstance = headerInstance;
                }

                if (string.IsNullOrEmpty(targetInstance))
                {
                    try
                    {
                        // Setting XmlResolver to null stops external entities from being resolved
                        // while the command is inspected.
                        var doc = new System.Xml.XmlDocument { XmlResolver = null };
                        doc.LoadXml(xmlCommand);
                        var root = doc.SelectSingleNode("videowallcommand");
                        targetInstance = root?.Attributes["instance"]?.InnerText ?? root?.Attributes["target"]?.InnerText;
                    }
                    catch { }
                }

                if (string.IsNullOrWhiteSpace(targetInstance))
                {
                    await WriteResponse(writer, "400 Bad Request", "text/xml", "<videowallcommand><response success=\"False\">Missing target SmartRC instance identifier (?instance=NameOrGuid).</response></videowallcommand>");
                    return;
                }

                // 3. Find matching instance
                var targetRcInstance = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.FirstOrDefault(i =>
                    (Guid.TryParse(targetInstance, out Guid targetGuid) && i.rcControllerInstanceId == targetGuid));

                if (targetRcInstance == null)
                {
                    targetRcInstance = _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(targetInstance);
                }

                if (targetRcInstance == null)
                {
                    // The caller's value is escaped before it is placed in the XML reply, so it
                    // cannot inject markup.
                    await WriteResponse(writer, "404 Not Found", "text/xml", "<videowallcommand><response success=\"False\">SmartRC instance '" + SecurityElement.Escape(targetInstance) + "' not found.</response></videowallcommand>");
                    return;
                }

                // 4. Forward the command verbatim over the instance's tunnel
                string responseXml = await targetRcInstance.SendRawXmlCommandAsync(xmlCommand, 15000);

                // 5. Echo the XML response back verbatim (perfect VideoSoftware compatibility preservation)
                await WriteResponse(writer, "200 OK", "text/xml; charset=utf-8", responseXml);
            }
            catch (Exception ex)
            {
                string err = "<videowallcommand><response success=\"False\">" + SecurityElement.Escape(ex.Message) + "</response></videowallcommand>";
                await WriteResponse(writer, "500 Internal Server Error", "text/xml; charset=utf-8", err);
            }
        }

        /// <summary>
        /// Fetches one JPEG from a remote station over its tunnel. It needs an active tunnel, while
        /// the MJPEG route only needs the instance to exist.
        /// </summary>
        private async Task HandleGetSmartRCScreenshotAsync(string rawUrl, StreamWriter writer)
        {
            try
            {
                var query = System.Web.HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
                string instanceName = query["instance"] ?? query["id"] ?? query["smartrc"];
                if (string.IsNullOrWhiteSpace(instanceName))
                {
                    await WriteResponse(writer, "400 Bad Request", "text/plain", "Missing instance parameter");
                    return;
                }

                // Find matching SmartRC instance (by GUID/Name)
                var rcInstance = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.FirstOrDefault(i =>
                    (Guid.TryParse(instanceName, out Guid targetGuid) && i.rcControllerInstanceId == targetGuid));

                if (rcInstance == null)
                {
                    rcInstance = _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(instanceName);
                }

                // A known instance with no active tunnel gets the same 404 as an unknown one.
                if (rcInstance == null || !rcInstance.HasActiveTunnel)
                {
                    await WriteResponse(writer, "404 Not Found", "text/plain", "SmartRC instance not found or tunnel offline");
                    return;
                }

                // Unlike the MJPEG path, width, height and screen index are not checked to be
                // positive here; any parsed int is passed through.
                int width = int.TryParse(query["width"], out var w) ? w : 800;
                int height = int.TryParse(query["height"], out var h) ? h : 450;
                // Cursor is on unless the query holds a parsable "false"; a missing or malformed
                // value counts as true.
                bool cursor = !bool.TryParse(query["cursor"], out var c) || c;
                int screenIndex = int.TryParse(query["screenindex"], out var s) ? s : 0;

                // Waits at most 5000 ms for the remote station to return the JPEG.
                byte[] jpegBytes = await rcInstance.ActiveTunnelSession.RequestScreenshotAsync(width, height, cursor, screenIndex, 5000);
                if (jpegBytes == null || jpegBytes.Length == 0)
                {
                    await WriteResponse(writer, "500 Internal Error", "text/plain", "Empty screenshot");
                    return;
                }

                // Write JPEG response over sslStream
                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: image/jpeg");
                await writer.WriteLineAsync($"Content-Length: {jpegBytes.Length}");
                await writer.WriteLineAsync("Cache-Control: no-store");
                await writer.WriteLineAsync();
                // Without this flush the buffered header text would still sit in the writer while
                // the JPEG bytes went out first.
                await writer.FlushAsync();
                await writer.BaseStream.WriteAsync(jpegBytes, 0, jpegBytes.Length);
                await writer.BaseStream.FlushAsync();
            }
            catch (Exception ex)
            {
                // No error response is sent here; a failure after the headers were written would
                // otherwise corrupt the response.
                Logging.Logging.getLoggingInstance().printOut($"Screenshot proxy error: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the multipart header, then hands the connection to the screen-stream broadcaster,
        /// which writes the frames.
        /// </summary>
        private async Task HandleGetSmartRCMjpegStreamAsync(TcpClient client, string rawUrl, StreamWriter writer)
        {
            try
            {
                var query = System.Web.HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
                string instanceName = query["instance"] ?? query["id"] ?? query["smartrc"];
                if (string.IsNullOrWhiteSpace(instanceName))
                {
                    await WriteResponse(writer, "400 Bad Request", "text/plain", "Missing instance parameter");
                    return;
                }

                var rcInstance = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.FirstOrDefault(i =>
                    (Guid.TryParse(instanceName, out Guid targetGuid) && i.rcControllerInstanceId == targetGuid));

                if (rcInstance == null)
                {
                    rcInstance = _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(instanceName);
                }

                if (rcInstance == null)
                {
                    await WriteResponse(writer, "404 Not Found", "text/plain", "SmartRC instance not found");
                    return;
                }

                // Non-positive or unparsable sizes fall back to 640x360; a negative screen index
                // falls back to 0.
                int width = int.TryParse(query["width"], out var w) && w > 0 ? w : 640;
                int height = int.TryParse(query["height"], out var h) && h > 0 ? h : 360;
                // Frame rate is clamped to 1..15 and defaults to 5; e.g. framerate=30 gives 15,
                // framerate=0 or text gives 5.
                int framerate = int.TryParse(query["framerate"], out var f) && f > 0 ? Math.Min(f, 15) : 5;
                int screenIndex = int.TryParse(query["screenindex"], out var s) && s >= 0 ? s : 0;
                bool cursor = !bool.TryParse(query["cursor"], out var c) || c;

                // Disable idle drop timeout and enable non-blocking seamless write socket loops
                client.ReceiveTimeout = 0;
                client.SendTimeout = 10000;

                var stream = writer.BaseStream;
                // The header has no Content-Length and says Connection: close, so the body is the
                // frame sequence until the socket closes.
                string header = "HTTP/1.1 200 OK\r\n" +
                                "Cache-Control: no-cache, no-store, must-revalidate\r\n" +
                                "Pragma: no-cache\r\n" +
                                "Connection: close\r\n" +
                                "Content-Type: multipart/x-mixed-replace; boundary=--boundary\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(header);
                await stream.WriteAsync(headBytes, 0, headBytes.Length);
                await stream.FlushAsync();

                // Enlist viewer into the master stream's broadcast group; this writes the frames itself and
                // returns only when the viewer disconnects or the instance's tunnel is lost
                await SecureRestServer.SmartRCScreenStreamBroadcaster.SubscribeViewerAsync(rcInstance, screenIndex, width, height, framerate, cursor, client, stream);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut($"MJPEG stream proxy error: {ex.Message}");
            }
        }
    }
}
