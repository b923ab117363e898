/*
 * Serves four kinds of HTTP request over a raw TcpClient connection, each writing its own response
 * to a StreamWriter. The first is a long-lived Server-Sent Events feed. It subscribes closures to
 * status, map, alarm and metadata events, pushes their JSON into a concurrent queue, and one loop
 * polls live controller state, drains the queue to the socket and sends keep-alives. When the loop
 * ends, a finally block removes every handler that was attached. The other handlers run a playback
 * or live command on a named controller and turn its XML reply into a JSON envelope, report the
 * current user, serve files from a folder beside the assembly, and return panel configuration JSON
 * filtered by the user's SID and role GUIDs.
 */
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using QuadeVik.SmartRCController.StatusAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using System.Reflection;
using QuadeVik.SmartRCController.Logging;
using static QuadeVik.SmartRCController.Background.SmartRCControllerBackgroundPlugin;
using QuadeVik.SmartRCController.StatusAPI.StatusEventHandler;
using static QuadeVik.SmartRCController.RestAPIServer.SmartRCControllerSecurityManager;
using System.ServiceModel.Channels;
using System.Web;
using QuadeVik.SmartRCController.Background;
using System.Threading;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        /// <summary>
        /// Streams events to one client until the socket closes or a write fails. The client picks
        /// feeds with a comma-separated "streams" query value, and the handlers write JSON into a
        /// queue that only this method's loop drains.
        /// </summary>
        private async Task HandleGetMasterStream(TcpClient client, Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            // 1. Parse Query String
            var queryParams = HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
            // The checks below match substrings, so any text that contains a feed name turns that
            // feed on. If "streams=" is present but empty, the value is an empty string rather
            // than null, so no feed is turned on and only metadata (when that feature is enabled)
            // is sent.
            var requestedStreams = queryParams["streams"] ?? "livestream,itemstatus,alarmupdate"; // Default: stream everything
            requestedStreams = requestedStreams.ToLowerInvariant();

            bool enableLiveStream = requestedStreams.Contains("livestream");
            bool enableItemStatus = requestedStreams.Contains("itemstatus");
            // Alarms are turned on by either name, "alarmupdate" or "alarmstream".
            bool enableAlarms = requestedStreams.Contains("alarmupdate") || requestedStreams.Contains("alarmstream");

            // Event Delegates (Must be stored to unsubscribe later)
            OutputStatusChangedHandler outputHandler = null;
            // The input handler uses the same delegate type as the output handler, and it also
            // reads OutputId from the status.
            OutputStatusChangedHandler inputHandler = null;
            RecordingStatusOnCameraChangedHandler camRecHandler = null;
            ErrorStatusOnCameraChangedHandler camErrHandler = null;
            LiveRequestOnCameraChangedHandler camLiveHandler = null;
            MotionStatusOnCameraChangedHandler camMotHandler = null;
            PTZSessionOnCameraChangedHandler camPtzHandler = null;
            StartedStatusOnCameraChangedHandler camStartedHandler = null;
            EventHandler abstractItemHandler = null;
            EventHandler deviceIoOutHandler = null;
            EventHandler deviceIoInHandler = null;

            // These stay null unless their feed is set up, and the finally block uses null to tell
            // which subscriptions to remove.
            Action<VideoOS.Platform.Data.Alarm> newAlarmHandler = null;
            Action<VideoOS.Platform.Data.ChangedAlarmData> changedAlarmHandler = null;
            Action<string> metadataHandler = null;

            // Every subscription happens inside this try, so if setup or streaming throws partway
            // through, the finally still detaches whatever was attached up to that point.
            try
            {
                // 2. SEND SSE HEADERS
                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                // No Content-Length is sent, so the response body stays open for as long as the
                // loop keeps writing to it.
                await writer.WriteLineAsync("Content-Type: text/event-stream");
                await writer.WriteLineAsync("Cache-Control: no-cache");
                await writer.WriteLineAsync("Connection: keep-alive");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                // The blank line ends the header block, and the flush sends the headers before any
                // event is queued.
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                // 3. Create a thread-safe queue to hold messages from Event Server
                var messageQueue = new ConcurrentQueue<string>();

                // Wraps a serialized object as {"type":...,"data":...} plus a newline. The drain
                // loop later adds the "data: " prefix and the blank line that ends the frame.
                void enqueueMessage(string type, object data)
                {
                    messageQueue.Enqueue("{\"type\":\"" + type + "\",\"data\":" + JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.None) + "}\n");
                }

                // --- NEW: METADATA ---
                if (IsMetadataFeatureEnabled)
                {
                    // Metadata strings go into the queue unchanged, and this depends only on
                    // IsMetadataFeatureEnabled, not on the "streams" parameter.
                    metadataHandler = (dataJson) =>
                    {
                        messageQueue.Enqueue(dataJson);
                    };
                    OnMetadataReceived += metadataHandler;
                }

                // 4. Define Event Handlers (They push data into the queue instead of writing directly to the network stream)

                // --- ITEM STATUS ---
                if (enableItemStatus)
                {
                    // Output, Input, Recording, Error and Motion send "val" as a quoted string.
                    // Live, PTZ and Started lowercase the bool so it becomes a JSON literal:
                    // LiveRequested true gives "True", which becomes true.
                    outputHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Output\",\"id\":\"" + status.OutputId + "\",\"val\":\"" + status.IsActivated + "\"}\n");
                    inputHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Input\",\"id\":\"" + status.OutputId + "\",\"val\":\"" + status.IsActivated + "\"}\n");
                    camRecHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Recording\",\"id\":\"" + status.CameraId + "\",\"val\":\"" + status.RecordingStatus + "\"}\n");
                    camErrHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Error\",\"id\":\"" + status.CameraId + "\",\"val\":\"" + status.HasError + "\"}\n");
                    camLiveHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Live\",\"id\":\"" + status.CameraId + "\",\"val\":" + status.LiveRequested.ToString().ToLower() + "}\n");
                    camMotHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Motion\",\"id\":\"" + status.CameraId + "\",\"val\":\"" + status.MotionStarted + "\"}\n");
                    camPtzHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"PTZ\",\"id\":\"" + status.CameraId + "\",\"val\":" + status.PTZSessionStarted.ToString().ToLower() + "}\n");
                    camStartedHandler = (id, status) => messageQueue.Enqueue("{\"type\":\"Started\",\"id\":\"" + status.CameraId + "\",\"val\":" + status.Started.ToString().ToLower() + "}\n");

                    // The map client raises these with the item's id string as sender. The value
                    // is the item's activation state as the map service reports it (-1 when the
                    // item is unknown); a device IO input only flashes, so it is sent as 1.
                    abstractItemHandler = (s, d) => messageQueue.Enqueue("{\"type\":\"AbstractItem\",\"id\":\"" + s + "\",\"val\":" + MapItemActivation(s, SmartRCControllerDefinition.SmartAbstractItemKind) + "}\n");
                    // Output changes from the map service read their current activation through
                    // MapItemActivation, looked up with the output kind.
                    deviceIoOutHandler = (s, d) => messageQueue.Enqueue("{\"type\":\"Output\",\"id\":\"" + s + "\",\"val\":" + MapItemActivation(s, SmartRCControllerDefinition.SmartIODeviceOutputKind) + "}\n");
                    deviceIoInHandler = (s, d) => messageQueue.Enqueue("{\"type\":\"Input\",\"id\":\"" + s + "\",\"val\":1}\n");

                    // The status service and the map service are shared instances. Adding the
                    // local delegates here and removing the same instances in finally keeps one
                    // connection's handlers from outliving it.
                    var statusService = SystemStatusRequest.getInstance();
                    statusService.outputStatusChanged += outputHandler;
                    statusService.inputStatusChanged += inputHandler;
                    statusService.recordingStatusOnCameraChanged += camRecHandler;
                    statusService.errorStatusOnCameraChanged += camErrHandler;
                    statusService.liveRequestOnCameraChanged += camLiveHandler;
                    statusService.motionOnCameraChanged += camMotHandler;
                    statusService.ptzSessionOnCameraChanged += camPtzHandler;
                    statusService.startedStatusOnCameraChanged += camStartedHandler;

                    var esService = EventServerMapServiceMultiServer.Instance;
                    esService.AbstractItemChanged += abstractItemHandler;
                    esService.DeviceIOOutputChanged += deviceIoOutHandler;
                    esService.DeviceIOInputChanged += deviceIoInHandler;
                }

                // --- ALARMS ---
                if (enableAlarms)
                {
                    // Alarm objects are serialized whole, with IsoDateTimeConverter writing their
                    // dates as ISO 8601 strings.
                    newAlarmHandler = (a) => messageQueue.Enqueue("{\"type\":\"NewAlarm\",\"data\":" + JsonConvert.SerializeObject(a, new IsoDateTimeConverter()) + "}\n");
                    changedAlarmHandler = (a) => messageQueue.Enqueue("{\"type\":\"UpdateAlarm\",\"data\":" + JsonConvert.SerializeObject(a, new IsoDateTimeConverter()) + "}\n");

                    Background.AlarmDispatcherBackround.AlarmReceiverService.Instance().OnAlarmTriggered += newAlarmHandler;
                    Background.AlarmDispatcherBackround.AlarmReceiverService.Instance().OnAlarmStateChanged += changedAlarmHandler;
                }

                // Starting with an empty string means the first snapshot always counts as changed,
                // and MinValue makes the first live check run on the first pass. Starting the
                // keep-alive clock now delays the first keep-alive until 15 seconds of silence.
                string lastSentLiveJson = "";
                DateTime lastLiveCheck = DateTime.MinValue;
                DateTime lastKeepAliveSent = DateTime.UtcNow;

                // Each pass does four things in order: check for a closed peer, maybe take a live
                // snapshot, drain up to 200 queued messages, and send a keep-alive when nothing
                // was sent.
                while (client.Connected)
                {
                    // Prevent busy-waiting if client disconnects aggressively
                    if (client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0)
                    {
                        break;
                    }

                    // --- NEW: Throttled Live View Polling ---
                    if (enableLiveStream)
                    {
                        // Only check the underlying data model every 1000 milliseconds
                        if ((DateTime.UtcNow - lastLiveCheck).TotalMilliseconds >= 1000)
                        {
                            lastLiveCheck = DateTime.UtcNow;

                            // Builds one entry per configured controller. displayStatus is null
                            // for a controller that has no CurrentDisplayStatus.
                            var allLiveData = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.Select(rc => new
                            {
                                id = rc.rcControllerInstanceId,
                                name = rc.Name,
                                connectionOk = rc.ConnectionOK,
                                monitorAmount = rc.MonitorAmount,
                                displayStatus = rc.CurrentDisplayStatus == null ? null : new
                                {
                                    monitors = rc.CurrentDisplayStatus.Monitors.Select(m => {
                                        // When CheckPlaybackFingerprint returns null, the
                                        // null-conditionals below leave activeAlarmId and
                                        // alarmStatus as null.
                                        var fingerprint = CheckPlaybackFingerprint(rc.Name, m.Id, m.Items);
                                        return new {
                                            id = m.Id,
                                            viewId = m.ViewId,
                                            viewName = m.ViewName,
                                            items = m.Items,
                                            layoutInfo = m.LayoutInfo,
                                            canGoBack = m.CanGoBack,
                                            canGoForward = m.CanGoForward,
                                            activeAlarmId = fingerprint?.AlarmId,
                                            alarmStatus = fingerprint?.PreviousState
                                        };
                                    }).ToList()
                                }
                            }).ToList();

                            var payload = new { status = "success", data = allLiveData };
                            // This serialized copy is used only to compare against the last
                            // snapshot. enqueueMessage serializes the payload again inside its
                            // envelope.
                            string currentLiveJson = JsonConvert.SerializeObject(payload, Newtonsoft.Json.Formatting.None);

                            // Only enqueue the event if the JSON actually changed since the last time we checked!
                            if (currentLiveJson != lastSentLiveJson)
                            {
                                // Identical snapshots are dropped, so the client gets live data
                                // only when some field has changed.
                                enqueueMessage("livestream", payload);

                                lastSentLiveJson = currentLiveJson;
                            }
                        }
                    }

                    // 5. Drain the internal queue to the external network stream
                    bool hasData = false;
                    int drainedCount = 0;
                    // Draining at most 200 messages per pass lets the loop return to its socket
                    // check and live polling during a large burst. Anything left over waits for
                    // the next pass.
                    while (drainedCount < 200 && messageQueue.TryDequeue(out string message))
                    {
                        // Each message becomes one SSE frame: the "data: " prefix, the message,
                        // and a blank line. Each write goes through WithTimeoutAsync with the
                        // value 10000 and a label.
                        await WithTimeoutAsync(writer.WriteAsync("data: " + message + "\n\n"), 10000, "SSE Write");
                        hasData = true;
                        drainedCount++;
                    }

                    // If no data was sent to Unity via SSE in this loop, but 15 seconds have passed, send a keep-alive comment
                    if (!hasData)
                    {
                        // A line starting with ":" is an SSE comment, so the client's event
                        // handler ignores it, but it still keeps data moving on an idle
                        // connection.
                        if ((DateTime.UtcNow - lastKeepAliveSent).TotalSeconds >= 15)
                        {
                            await WithTimeoutAsync(writer.WriteAsync(": keepalive\n\n"), 10000, "SSE KeepAlive");
                            hasData = true;
                        }
                    }

                    if (hasData)
                    {
                        // One flush per pass sends all the frames written in that pass. Resetting
                        // the keep-alive clock after any send means a keep-alive goes out only
                        // after 15 seconds with no sends at all.
                        await WithTimeoutAsync(writer.FlushAsync(), 10000, "SSE Flush");

                        lastKeepAliveSent = DateTime.UtcNow;
                    }

                    await Task.Delay(25);
                }
            }
            catch (IOException)
            {
                // Client dropped connection ungracefully. Proceed immediately to cleanup.
            }
            catch (Exception ex)
            {
                // An IOException ends the stream without logging. Any other exception is logged by
                // its message, and cleanup runs in both cases.
                Logging.Logging.getLoggingInstance().printOut("Master SSE Error: " + ex.Message, false);
            }
            finally
            {
                // SEE Service Clean up
                var statusService = SystemStatusRequest.getInstance();

                // Each removal is guarded by its null check, so only the feeds that were requested
                // and set up are detached.
                if (outputHandler != null) statusService.outputStatusChanged -= outputHandler;
                if (inputHandler != null) statusService.inputStatusChanged -= inputHandler;
                if (camRecHandler != null) statusService.recordingStatusOnCameraChanged -= camRecHandler;
                if (camErrHandler != null) statusService.errorStatusOnCameraChanged -= camErrHandler;
                if (camLiveHandler != null) statusService.liveRequestOnCameraChanged -= camLiveHandler;
                if (camMotHandler != null) statusService.motionOnCameraChanged -= camMotHandler;
                if (camPtzHandler != null) statusService.ptzSessionOnCameraChanged -= camPtzHandler;
                if (camStartedHandler != null) statusService.startedStatusOnCameraChanged -= camStartedHandler;

                var esService = EventServerMapServiceMultiServer.Instance;
                if (abstractItemHandler != null) esService.AbstractItemChanged -= abstractItemHandler;
                if (deviceIoOutHandler != null) esService.DeviceIOOutputChanged -= deviceIoOutHandler;
                if (deviceIoInHandler != null) esService.DeviceIOInputChanged -= deviceIoInHandler;

                // Unsubscribe the events
                if (newAlarmHandler != null)
                    Background.AlarmDispatcherBackround.AlarmReceiverService.Instance().OnAlarmTriggered -= newAlarmHandler;

                if (changedAlarmHandler != null)
                    Background.AlarmDispatcherBackround.AlarmReceiverService.Instance().OnAlarmStateChanged -= changedAlarmHandler;

                if (metadataHandler != null)
                    OnMetadataReceived -= metadataHandler;
            }
        }

        /// <summary>
        /// Returns the map service's activation status for a sender that is a GUID string. A sender
        /// that is not a string, does not parse, or does not match an item of the given kind gives
        /// -1.
        /// </summary>
        private static int MapItemActivation(object sender, Guid kind)
        {
            VideoOS.Platform.Item item = Guid.TryParse(sender as string, out Guid id) ? VideoOS.Platform.Configuration.Instance.GetItem(id, kind) : null;
            return item == null ? -1 : EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(item);
        }

        /// <summary>
        /// Runs a live or playback command on the controller named in the JSON body and answers
        /// with a JSON envelope built from the controller's XML reply.
        /// </summary>
        private async Task HandlePostSetPlaybackCommand(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            // If Content-Length is missing or not a number, the method returns without writing any
            // response.
            if (!headers.TryGetValue("Content-Length", out string lenStr) || !int.TryParse(lenStr, out int len))
                return;

            // Bodies larger than 1048576 bytes (1024 × 1024) are also refused without a response.
            if (len > 1048576)
                return;

            string json = await ReadJsonBodyAsync(reader, len);

            SetPlaybackCommandPayload payload;
            try
            {
                // A Command value that does not map to PlaybackCommandType raises
                // JsonSerializationException and gets the 400 response below.
                payload = Newtonsoft.Json.JsonConvert.DeserializeObject<SetPlaybackCommandPayload>(json);
            }
            catch (Newtonsoft.Json.JsonSerializationException jsonEx)
            {
                string badReqErr = JsonConvert.SerializeObject(new { status = "error", message = "Invalid Command type provided.", details = jsonEx.Message });
                await WriteResponse(writer, "400 Bad Request", "application/json", badReqErr);
                return;
            }

            Logging.Logging.getLoggingInstance().printOut($"REST API - Received SetPlaybackCommand ({payload.Command}) for {payload.SmartRCName}, Monitor {payload.MonitorIndex}, Speed {payload.Speed}, Playtime {payload.PlayTime}", false);

            // The controller is looked up by the name given in the payload. If none matches, the
            // 404 uses the same outer "received" envelope with an inner error.
            var targetSmartRC = _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(payload.SmartRCName);

            if (targetSmartRC == null)
            {
                var errObj = JsonConvert.SerializeObject(new { status = "received", message = "SmartRC " + payload.SmartRCName + " not found!", data = new { status = "error", message = "Target missing", details = "The requested SmartRC instance is offline or does not exist." } }, Newtonsoft.Json.Formatting.Indented);
                await WriteResponse(writer, "404 Not Found", "application/json", errObj);
                return;
            }

            try
            {
                string vwResponse = String.Empty;

                // --- EXECUTE COMMAND ---
                if (payload.Command == PlaybackCommandType.Live)
                {
                    // The live command sends only the monitor index. Speed and PlayTime are
                    // ignored for it.
                    vwResponse = await targetSmartRC.sendLiveCommandREST(payload.MonitorIndex);
                }
                else
                {
                    // Other commands send the enum member's name in lowercase.
                    string cmdStr = payload.Command.ToString().ToLowerInvariant();
                    // Speed is clamped to the range 0 to 1000: -2 becomes 0, 4000 becomes 1000,
                    // and 1.5 stays 1.5.
                    double speed = Math.Max(0.0, Math.Min(1000.0, payload.Speed));

                    // Enforce specific UTC rules for SmartRC. (DateTime.MinValue skips time-seeking in UnityClient.cs)
                    DateTime normalizedPlayTime = DateTime.MinValue;
                    // MinValue is passed through unchanged so the receiver skips seeking. Any
                    // other time goes through ToLocalTime, which treats an Unspecified or Utc kind
                    // as UTC and leaves a Local time as it is.
                    if (payload.PlayTime != DateTime.MinValue)
                    {
                        normalizedPlayTime = payload.PlayTime.ToLocalTime();
                    }

                    vwResponse = await targetSmartRC.sendPlaybackCommandREST(payload.MonitorIndex, cmdStr, speed, normalizedPlayTime);
                }

                // These defaults are what the reply reports when the controller's answer cannot be
                // read.
                bool isSuccess = false;
                string parsedError = "Unknown error occurred.";
                string newViewName = string.Empty;

                if (!String.IsNullOrWhiteSpace(vwResponse))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(vwResponse);

                        // The XPath finds a response element under videowallcommand at any depth.
                        // The success attribute decides the outcome, and the element's text is
                        // either the error message or the new view name.
                        XmlNode responseNode = doc.SelectSingleNode("//videowallcommand/response");
                        if (responseNode != null && responseNode.Attributes["success"] != null)
                        {
                            // bool.TryParse accepts "True" or "true" in any case. Anything else
                            // leaves isSuccess false, which sends the text down the error branch.
                            bool.TryParse(responseNode.Attributes["success"].InnerText, out isSuccess);
                            string xmlContent = responseNode.InnerText.Trim();

                            if (!isSuccess)
                            {
                                parsedError = String.IsNullOrEmpty(xmlContent) ? "SmartRC returned success='False' without a message." : xmlContent;
                            }
                            else
                            {
                                newViewName = xmlContent;
                            }
                        }
                        else
                        {
                            parsedError = "Invalid XML format: Missing <response success='...'> node.";
                        }
                    }
                    catch (Exception xmlEx)
                    {
                        // Malformed XML counts as a failed command, and the raw reply is logged so
                        // it can be inspected.
                        isSuccess = false;
                        parsedError = "Failed to parse SmartRC response: " + xmlEx.Message;
                        Logging.Logging.getLoggingInstance().printOut("REST API - XML Parse Error: " + xmlEx.Message + " | Raw Response: " + vwResponse, false);
                    }
                }
                else
                {
                    parsedError = "SmartRC returned an empty response.";
                }

                // --- RETURN RESPONSE ---
                var innerData = isSuccess
                    ? (object)new { status = "success", message = "", details = "The command was successful.", content = newViewName }
                    : new { status = "error", message = parsedError, details = "Command failed!" };

                // The HTTP status is 200 whether or not the command succeeded. The outcome is
                // carried in data.status.
                string replyPayload = JsonConvert.SerializeObject(new
                {
                    status = "received",
                    message = "",
                    data = innerData
                }, Newtonsoft.Json.Formatting.Indented);

                Logging.Logging.getLoggingInstance().printOut("REST API - Command executed!", false);

                await WriteResponse(writer, "200 OK", "application/json", replyPayload);
            }
            catch (Exception ex)
            {
                // An exception from sending the command or from building the reply gives a 500
                // with the exception message in the outer envelope.
                Logging.Logging.getLoggingInstance().printOut("REST API - Exception sending command: " + ex.Message, false);
                var errResponse = new { status = "received", message = ex.Message, data = new { status = "error", message = "Exception", details = "Internal server error occurred during execution." } };
                await WriteResponse(writer, "500 Internal Server Error", "application/json", JsonConvert.SerializeObject(errResponse, Newtonsoft.Json.Formatting.Indented));
            }
        }

        /// <summary>
        /// Describes the authenticated user. The role comes from IsAdmin with the request headers
        /// and the user, and metadataModeOn is true only when both the feature flag and the broker
        /// mode are on.
        /// </summary>
        private async Task HandleGetMe(Dictionary<string, string> headers, StreamWriter writer, CachedUser user)
        {
            try
            {
                bool isAdmin = IsAdmin(headers, user);
                string json = JsonConvert.SerializeObject(new
                {
                    status = "success",
                    data = new
                    {
                        userName = user.UserName,
                        sid = user.SID,
                        role = isAdmin ? "admin" : "user",
                        metadataModeOn = IsMetadataFeatureEnabled && MetadataSubscriptionBroker.IsMetadataModeOn
                    }
                }, Newtonsoft.Json.Formatting.Indented);
                await WriteResponse(writer, "200 OK", "application/json", json);
            }
            catch (Exception)
            {
                // Any exception while building or writing the reply gives a fixed error body.
                await WriteResponse(writer, "500 Internal Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Serves files from the WebControllerPanel folder next to the running assembly, mapping
        /// "/" to index.html.
        /// </summary>
        private async Task HandleGetStaticFile(string path, StreamWriter writer)
        {
            try
            {
                // Default to index.html if user hits the root
                if (path == "/") path = "/index.html";

                // Point to the embedded website folder in your project
                string baseDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The folder is found from the executing assembly's location, so the panel files
                // must sit beside the assembly.
                string webFolder = System.IO.Path.Combine(baseDir, "WebControllerPanel");

                // Prevent directory traversal attacks
                // Resolves path hacks, blocks terminal hacks, and allows normal HTML/CSS/JS files and images
                string fullPath = string.Empty;

                try
                {
                    // ResolveAndValidatePath signals a rejected path with
                    // UnauthorizedAccessException, which becomes a 403. Any other exception from
                    // it falls through to the outer catch and gives a 500.
                    fullPath = ResolveAndValidatePath(webFolder, path);
                }
                catch (UnauthorizedAccessException)
                {
                    await WriteResponse(writer, "403 Forbidden", "text/plain", "Access Denied");
                    return;
                }

                if (System.IO.File.Exists(fullPath))
                {
                    // The extension is lowercased, so ".PNG" and ".png" are handled the same way.
                    string ext = System.IO.Path.GetExtension(fullPath).ToLower();

                    // NEW: Handle PNG images using raw bytes to prevent encoding corruption
                    if (ext == ".png")
                    {
                        // A PNG is read as raw bytes because passing it through the text writer
                        // would re-encode it and corrupt the image.
                        byte[] imageBytes = System.IO.File.ReadAllBytes(fullPath);

                        // The headers go through the writer and are flushed first, so they reach
                        // the stream before the image bytes, which are written straight to
                        // BaseStream.
                        writer.Write("HTTP/1.1 200 OK\r\n");
                        writer.Write("Content-Type: image/png\r\n");
                        writer.Write($"Content-Length: {imageBytes.Length}\r\n");
                        writer.Write("\r\n");
                        await writer.FlushAsync();

                        await writer.BaseStream.WriteAsync(imageBytes, 0, imageBytes.Length);
                        await writer.BaseStream.FlushAsync();
                        return;
                    }

                    // Every extension other than .png, .js, .css and .json is read as text and
                    // labelled text/html.
                    string contentType = "text/html";
                    if (ext == ".js") contentType = "application/javascript";
                    else if (ext == ".css") contentType = "text/css";
                    else if (ext == ".json") contentType = "application/json";

                    string content = System.IO.File.ReadAllText(fullPath);
                    await WriteResponse(writer, "200 OK", contentType, content);
                }
                else
                {
                    // A file that does not exist gives a 404 that echoes the requested path.
                    await WriteResponse(writer, "404 Not Found", "text/plain", "File not found: " + path);
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut($"REST API - Failed to serve static file: {ex.Message}", false);
                await WriteResponse(writer, "500 Internal Server Error", "text/plain", "Server Error");
            }
        }

        /// <summary>
        /// Returns a panel's JSON config by id. The master panel is filtered per user, and ground
        /// panels are allowed or refused as a whole.
        /// </summary>
        private async Task HandleGetPanelConfig(string path, StreamWriter writer, CachedUser authenticatedUser)
        {
            try
            {
                // Expects URL format: /api/v1/panel/config?id=GUID
                var queryParams = HttpUtility.ParseQueryString(path.Contains("?") ? path.Split('?')[1] : string.Empty);
                string panelId = queryParams["id"];

                if (!string.IsNullOrEmpty(panelId))
                {
                    // GetFileName strips any directory part, so "../x/abc" becomes "abc" and the
                    // file looked up is abc.json in PANEL_CONFIG_DIR.
                    panelId = System.IO.Path.GetFileName(panelId);
                }

                if (string.IsNullOrEmpty(panelId)) panelId = MASTER_PANEL_ID;

                string filePath = System.IO.Path.Combine(PANEL_CONFIG_DIR, panelId + ".json");

                if (!System.IO.File.Exists(filePath))
                {
                    // SAFELY Bootstrap the master.json if it doesn't exist
                    if (panelId.Equals(MASTER_PANEL_ID, StringComparison.OrdinalIgnoreCase))
                    {
                        string defaultMaster = @"{ ""panelName"": ""Master Scenarios"", ""groundPanels"": [], ""virtualWalls"": [], ""allowedRoles"": [], ""allowedUsers"": [] }";
                        if (!System.IO.Directory.Exists(PANEL_CONFIG_DIR)) System.IO.Directory.CreateDirectory(PANEL_CONFIG_DIR);
                        System.IO.File.WriteAllText(filePath, defaultMaster);
                        await WriteResponse(writer, "200 OK", "application/json", defaultMaster);
                        return;
                    }
                    else
                    {
                        // A missing ground panel gives a 404, not an empty config.
                        await WriteResponse(writer, "404 Not Found", "application/json", "{\"error\":\"Panel not found.\"}");
                        return;
                    }
                }

                string jsonContent = System.IO.File.ReadAllText(filePath);
                // The user's role GUIDs are compared below against the role strings in each panel
                // file.
                List<Guid> userRoleIds = _SmartRCControllerBackground.SecurityManager.GetRolesForUser(authenticatedUser.SID);

                // Admins get the master file unchanged. For other users, virtual walls are cut
                // down to the ones assigned by panels the user may open.
                if (panelId.Equals(MASTER_PANEL_ID, StringComparison.OrdinalIgnoreCase))
                {
                    // THE MASTER SCENARIO Logic
                    if (authenticatedUser.IsAdmin)
                    {
                        await WriteResponse(writer, "200 OK", "application/json", jsonContent);
                        return;
                    }

                    // FILTER the master panel's virtual walls and aggregate allowed panels
                    JObject masterJson = JObject.Parse(jsonContent);
                    HashSet<string> allowedPanelIdsForUser = new HashSet<string>();

                    // 1. Scan all panels to find which ones this user is allowed to jump to
                    string[] panelFiles = System.IO.Directory.GetFiles(PANEL_CONFIG_DIR, "*.json");
                    foreach (var file in panelFiles)
                    {
                        if (System.IO.Path.GetFileNameWithoutExtension(file).Equals(MASTER_PANEL_ID, StringComparison.OrdinalIgnoreCase)) continue;

                        JObject pJson = JObject.Parse(System.IO.File.ReadAllText(file));
                        var allowedUsers = pJson["allowedUsers"]?.ToObject<List<string>>() ?? new List<string>();
                        var allowedRoles = pJson["allowedRoles"]?.ToObject<List<string>>() ?? new List<string>();
                        bool isUserAllowed = allowedUsers.Contains(authenticatedUser.SID);
                        // A role string that is not a GUID never matches, so it grants nothing.
                        bool hasValidRole = allowedRoles.Any(r => Guid.TryParse(r, out Guid parsedRole) && userRoleIds.Contains(parsedRole));

                        if (isUserAllowed || hasValidRole)
                        {
                            // The assignedWallIds of every panel the user may open are merged into
                            // one set.
                            var wallIds = pJson["assignedWallIds"]?.ToObject<List<string>>() ?? new List<string>();
                            foreach (var w in wallIds) { allowedPanelIdsForUser.Add(w); }
                        }
                    }

                    // 2. Delete Virtual Walls whose target panel isn't in the allowed list
                    JArray walls = masterJson["virtualWalls"] as JArray;
                    if (walls != null)
                    {
                        // Removing walls while walking backwards means an index that has not been
                        // visited yet never shifts: removing index 2 of 4 only moves index 3,
                        // which was already checked.
                        for (int i = walls.Count - 1; i >= 0; i--)
                        {
                            string wallPanelId = walls[i]["id"]?.ToString();
                            if (!allowedPanelIdsForUser.Contains(wallPanelId)) walls[i].Remove(); // Hide it!
                        }
                    }

                    // The filtered master is written compactly, while admins receive the file text
                    // as stored.
                    await WriteResponse(writer, "200 OK", "application/json", masterJson.ToString(Newtonsoft.Json.Formatting.None));
                    return;
                }
                else
                {
                    // THE GROUND PANEL Logic
                    if (!authenticatedUser.IsAdmin)
                    {
                        // A non-admin is let in if their SID is in allowedUsers or if any of their
                        // role GUIDs appears in allowedRoles. Admins skip this check.
                        JObject groundJson = JObject.Parse(jsonContent);
                        var allowedUsers = groundJson["allowedUsers"]?.ToObject<List<string>>() ?? new List<string>();
                        var allowedRoles = groundJson["allowedRoles"]?.ToObject<List<string>>() ?? new List<string>();

                        bool isUserAllowed = allowedUsers.Contains(authenticatedUser.SID);
                        bool hasValidRole = allowedRoles.Any(r => Guid.TryParse(r, out Guid parsedRole) && userRoleIds.Contains(parsedRole));

                        if (!isUserAllowed && !hasValidRole)
                        {
                            // The refusal carries the code UNAUTHORIZED_PANEL so a client can tell
                            // it apart from a missing panel.
                            await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Access Denied.\", \"code\":\"UNAUTHORIZED_PANEL\"}");
                            return;
                        }
                    }

                    await WriteResponse(writer, "200 OK", "application/json", jsonContent);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading, parsing or writing return a 500 with the exception
                // message inside the JSON body.
                await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"" + ex.Message + "\"}");
            }
        }
    }
}
