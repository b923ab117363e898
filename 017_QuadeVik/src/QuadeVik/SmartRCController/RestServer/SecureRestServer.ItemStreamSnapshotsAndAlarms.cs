/*
 * Serves several HTTP endpoints over a raw TcpClient by writing status lines, headers and bodies
 * straight to a StreamWriter: two Server-Sent Events streams, camera and alarm image downloads,
 * and JSON endpoints for listing and updating alarms. Both streaming handlers work the same way:
 * lambdas subscribed to singleton event sources serialize each event into a per-connection
 * ConcurrentQueue, the request's own task drains that queue to the socket every 10 ms until the
 * peer disconnects, and a finally block unsubscribes. Image endpoints write headers through the
 * writer, flush, then write raw bytes to its BaseStream. Alarm reads and changes are delegated to
 * AlarmListUpdateWatcher, and results are reported through WriteResponse.
 */
using QuadeVik.SmartRCController.Background.AlarmDispatcherBackround;
using QuadeVik.SmartRCController.Background.AlarmScenarioBackground;
using QuadeVik.SmartRCController.StatusAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.IO;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.SDK.Proxy.RecorderServices;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Login;
using StatusEventHandler = QuadeVik.SmartRCController.StatusAPI.StatusEventHandler;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        /// <summary>
        /// Streams item and camera status changes to one client as Server-Sent Events until the
        /// client disconnects or a write fails. Each event becomes a small JSON object carrying at
        /// least deviceType, id and isActivated.
        /// </summary>
        private async Task HandleGetItemStatusStream(System.Net.Sockets.TcpClient client, Dictionary<string, string> headers, StreamWriter writer)
        {
            // The handlers are declared outside the try so the finally block can reach them. One
            // that is still null when an exception occurs was never subscribed, and the finally
            // block's null checks skip it.
            StatusEventHandler.OutputStatusChangedHandler outputHandler = null;
            StatusEventHandler.OutputStatusChangedHandler inputHandler = null;
            StatusEventHandler.RecordingStatusOnCameraChangedHandler camRecHandler = null;
            StatusEventHandler.ErrorStatusOnCameraChangedHandler camErrHandler = null;
            StatusEventHandler.LiveRequestOnCameraChangedHandler camLiveHandler = null;
            StatusEventHandler.MotionStatusOnCameraChangedHandler camMotHandler = null;
            StatusEventHandler.PTZSessionOnCameraChangedHandler camPtzHandler = null;
            StatusEventHandler.StartedStatusOnCameraChangedHandler camStartedHandler = null;
            EventHandler abstractItemHandler = null;
            EventHandler deviceIoOutHandler = null;
            EventHandler deviceIoInHandler = null;

            try
            {
                // 1. Native SSE Headers
                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                // No Content-Length is sent, so the body stays open-ended and events can be
                // appended for as long as the connection lives.
                await writer.WriteLineAsync("Content-Type: text/event-stream");
                await writer.WriteLineAsync("Cache-Control: no-cache");
                await writer.WriteLineAsync("Connection: keep-alive");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                // The blank line ends the header block. The flush that follows lets the client see
                // the stream open before any event arrives.
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                // SDK events arrive on other threads, so the handlers only enqueue here. Only the
                // loop below writes to the writer, which keeps the StreamWriter on this single
                // task.
                ConcurrentQueue<string> messageQueue = new ConcurrentQueue<string>();

                // 2. Thread-Safe Queue for incoming SDK events
                //Output
                outputHandler = (sender, e) =>
                {
                    // Boolean state is sent as 1 or 0. For example, an activated output serializes
                    // as {"deviceType":"Output","id":...,"isActivated":1}.
                    var data = new { deviceType = "Output", id = e.OutputId, isActivated = e.IsActivated ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                //Input
                inputHandler = (sender, e) =>
                {
                    // Inputs reuse the output delegate type, so the id is read from the OutputId
                    // field of the event args.
                    var data = new { deviceType = "Input", id = e.OutputId, isActivated = e.IsActivated ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Camera Recording
                camRecHandler = (sender, e) =>
                {
                    // The id field takes the camera id from the event args, as do all the camera
                    // handlers below.
                    var data = new { deviceType = "Camera_Recording", id = e.CameraId, isActivated = e.RecordingStatus ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Camera Error
                camErrHandler = (sender, e) =>
                {
                    // An error is sent as -1, otherwise 1
                    var data = new { deviceType = "Camera_Error", id = e.CameraId, isActivated = e.HasError ? -1 : 1 };
                    // Unlike the other camera flags, the absence of an error is sent as 1, not 0.
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Camera Live Request
                camLiveHandler = (sender, e) =>
                {
                    var data = new { deviceType = "Camera_Live", id = e.CameraId, isActivated = e.LiveRequested ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Camera Motion
                camMotHandler = (sender, e) =>
                {
                    var data = new { deviceType = "Camera_Motion", id = e.CameraId, isActivated = e.MotionStarted ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Camera PTZ Session
                camPtzHandler = (sender, e) =>
                {
                    var data = new { deviceType = "Camera_PTZ", id = e.CameraId, isActivated = e.PTZSessionStarted ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };

                // Abstract Item (IO allocation)
                abstractItemHandler = (sender, e) =>
                {
                    // The item id arrives as the sender string. A sender that is not a string, or
                    // not a parsable Guid, drops the event with nothing enqueued.
                    string strId = sender as string;
                    if (strId != null && Guid.TryParse(strId, out Guid guidId))
                    {
                        // The lookup is limited to the abstract item kind. An id of another kind
                        // or an unknown id yields null, and nothing is sent.
                        var item = VideoOS.Platform.Configuration.Instance.GetItem(guidId, SmartRCControllerDefinition.SmartAbstractItemKind);
                        if (item != null)
                        {
                            var icon = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                            // ConvertImageToBase64 returns null for a missing icon, so the JSON
                            // then carries "icon":null.
                            string base64Icon = ConvertImageToBase64(icon);
                            int activationStatus = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(item);

                            // The context menu is flattened to its entries' Text values. A null
                            // menu gives an empty array, not a missing field.
                            var contextMenu = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.GetContextMenuOf(item);
                            List<string> menuActions = new List<string>();
                            if (contextMenu != null)
                            {
                                foreach (var menuItem in contextMenu)
                                {
                                    menuActions.Add(menuItem.Text);
                                }
                            }

                            // This payload adds the encoded icon and the menu texts to the three
                            // fields that every event carries.
                            var data = new
                            {
                                deviceType = "AbstractItem",
                                id = strId,
                                isActivated = activationStatus,
                                icon = base64Icon,
                                contextMenu = menuActions
                            };
                            messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                        }
                    }
                };

                // Device IO Output
                deviceIoOutHandler = (sender, e) =>
                {
                    string strId = sender as string;
                    if (strId != null && Guid.TryParse(strId, out Guid guidId))
                    {
                        // Same flow as the abstract item handler, but the lookup uses the IO
                        // output kind and the deviceType is "DeviceIOOutput".
                        var item = VideoOS.Platform.Configuration.Instance.GetItem(guidId, SmartRCControllerDefinition.SmartIODeviceOutputKind);
                        if (item != null)
                        {
                            var icon = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                            string base64Icon = ConvertImageToBase64(icon);
                            int activationStatus = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(item);

                            var contextMenu = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.GetContextMenuOf(item);
                            List<string> menuActions = new List<string>();
                            if (contextMenu != null)
                            {
                                foreach (var menuItem in contextMenu)
                                {
                                    menuActions.Add(menuItem.Text);
                                }
                            }

                            var data = new
                            {
                                deviceType = "DeviceIOOutput",
                                id = strId,
                                isActivated = activationStatus,
                                icon = base64Icon,
                                contextMenu = menuActions
                            };
                            messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                        }
                    }
                };

                // Device IO Input
                deviceIoInHandler = (sender, e) =>
                {
                    string strId = sender as string;
                    if (strId != null && Guid.TryParse(strId, out Guid guidId))
                    {
                        // Unlike the two handlers above, this one still enqueues an event when the
                        // item is not found, with icon left null.
                        var item = VideoOS.Platform.Configuration.Instance.GetItem(guidId, SmartRCControllerDefinition.SmartIODeviceInputKind);
                        string base64Icon = null;
                        if (item != null)
                        {
                            var icon = QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                            base64Icon = ConvertImageToBase64(icon);
                        }

                        // An input event always reports isActivated as 1. No activation status or
                        // context menu is looked up.
                        var data = new
                        {
                            deviceType = "DeviceIOInput",
                            id = strId,
                            isActivated = 1, // Input Activations - we just play the 'flash' animation
                            icon = base64Icon
                        };
                        messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                    }
                };

                // Subscriptions start only after the headers have been flushed, so changes raised
                // earlier are never sent on this connection.
                var watcher = SystemStatusRequest.getInstance();
                watcher.outputStatusChanged += outputHandler;
                watcher.inputStatusChanged += inputHandler;

                watcher.recordingStatusOnCameraChanged += camRecHandler;
                watcher.errorStatusOnCameraChanged += camErrHandler;
                watcher.liveRequestOnCameraChanged += camLiveHandler;
                watcher.motionOnCameraChanged += camMotHandler;
                watcher.ptzSessionOnCameraChanged += camPtzHandler;

                // Abstract items and IO devices come from the map service singleton, not from the
                // status watcher.
                var mapServiceWatcher = EventServerMapServiceMultiServer.Instance;
                mapServiceWatcher.AbstractItemChanged += abstractItemHandler;
                mapServiceWatcher.DeviceIOOutputChanged += deviceIoOutHandler;
                mapServiceWatcher.DeviceIOInputChanged += deviceIoInHandler;

                // The camera-started handler is built and subscribed last. It is still released in
                // finally, because its variable is null-checked there like the rest.
                camStartedHandler = (sender, e) =>
                {
                    var data = new { deviceType = "Camera_Started", id = e.CameraId, isActivated = e.Started ? 1 : 0 };
                    messageQueue.Enqueue(JsonConvert.SerializeObject(data));
                };
                watcher.startedStatusOnCameraChanged += camStartedHandler;

                // 4. Main Polling & Keep-Alive Loop
                while (client.Connected)
                {
                    // Check for disconnect (Client.Poll)
                    if (client.Client.Poll(0, System.Net.Sockets.SelectMode.SelectRead) && (client.Client.Available == 0))
                    {
                        break; // Client closed connection
                    }

                    bool dataSent = false;

                    // Process queued messages
                    while (messageQueue.TryDequeue(out string payload))
                    {
                        await writer.WriteAsync($"data: {payload}\n\n");
                        dataSent = true;
                    }

                    // The flush happens once per batch, not once per message, so a burst of events
                    // goes out together.
                    if (dataSent)
                    {
                        await writer.FlushAsync();
                    }

                    // Wait before checking again
                    await Task.Delay(10);
                }
            }
            catch (System.IO.IOException)
            { 
                // Client disconnected normally
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut($"ItemStatus SSE Error: {ex.Message}", false);
            }
            finally
            {
                // Critical: Always clean up event subscriptions when client disconnects!
                var cleanWatcher = SystemStatusRequest.getInstance();
                if (outputHandler != null) cleanWatcher.outputStatusChanged -= outputHandler;
                if (inputHandler != null) cleanWatcher.inputStatusChanged -= inputHandler;
                if (camRecHandler != null) cleanWatcher.recordingStatusOnCameraChanged -= camRecHandler;
                if (camErrHandler != null) cleanWatcher.errorStatusOnCameraChanged -= camErrHandler;
                if (camLiveHandler != null) cleanWatcher.liveRequestOnCameraChanged -= camLiveHandler;
                if (camMotHandler != null) cleanWatcher.motionOnCameraChanged -= camMotHandler;
                if (camPtzHandler != null) cleanWatcher.ptzSessionOnCameraChanged -= camPtzHandler;
                if (camStartedHandler != null) cleanWatcher.startedStatusOnCameraChanged -= camStartedHandler;

                var cleanMapWatcher = EventServerMapServiceMultiServer.Instance;
                if (abstractItemHandler != null) cleanMapWatcher.AbstractItemChanged -= abstractItemHandler;
                if (deviceIoOutHandler != null) cleanMapWatcher.DeviceIOOutputChanged -= deviceIoOutHandler;
                if (deviceIoInHandler != null) cleanMapWatcher.DeviceIOInputChanged -= deviceIoInHandler;
            }
        }

        /// <summary>
        /// Encodes an image as PNG and returns it as Base64, or returns null for a null image. The
        /// lock serializes encodings of the same Image instance, since handlers for several
        /// connections can call this at the same time.
        /// </summary>
        private string ConvertImageToBase64(Image image)
        {
            if (image == null)
            {
                return null; // Image not found, frontend will use fallback icon
            }

            lock (image)
            {
                using (var ms = new System.IO.MemoryStream())
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Fetches a live JPEG for the camera given by the id query parameter and sends it as a
        /// binary response. Requested width and height are optional.
        /// </summary>
        private async Task HandleGetCameraSnapshot(System.Net.Sockets.TcpClient client, Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            try
            {
                // Only the text between the first and second '?' is parsed as the query string.
                var uri = rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty;
                var queryParams = System.Web.HttpUtility.ParseQueryString(uri);

                string idStr = queryParams["id"];
                // A missing or non-Guid id is answered with 400 before any call to the recording
                // server.
                if (string.IsNullOrEmpty(idStr) || !Guid.TryParse(idStr, out Guid cameraId))
                {
                    await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\",\"message\":\"Missing or invalid camera ID.\"}");
                    return;
                }

                // Missing, non-numeric or non-positive sizes keep the 1280x720 default. For
                // example, width=0 stays 1280, while width=640 gives 640.
                int width = 1280;
                if (int.TryParse(queryParams["width"], out int reqWidth) && reqWidth > 0)
                {
                    width = reqWidth;
                }

                int height = 720;
                if (int.TryParse(queryParams["height"], out int reqHeight) && reqHeight > 0)
                {
                    height = reqHeight;
                }

                // Call the recording server for a live image

                byte[] imageBytes = getImageFromRecordingServer(cameraId, width, height);

                // A fetch that fails, times out or returns no bytes is reported to the client as
                // 404.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    await WriteResponse(writer, "404 Not Found", "application/json", "{\"status\":\"error\",\"message\":\"Could not retrieve live snapshot from Recording Server.\"}");
                    return;
                }

                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: image/jpeg");
                // Content-Length is the exact byte count of the image, because the body is written
                // raw and not through the text writer.
                await writer.WriteLineAsync($"Content-Length: {imageBytes.Length}");
                await writer.WriteLineAsync("Cache-Control: max-age=3600"); // Allow frontend to cache resolutions for 1 hour
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                await writer.WriteLineAsync();
                // The writer must be flushed before the image bytes go to BaseStream. Otherwise
                // the buffered header text could reach the socket after the binary data.
                await writer.FlushAsync();

                await writer.BaseStream.WriteAsync(imageBytes, 0, imageBytes.Length);
                await writer.BaseStream.FlushAsync();
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in HandleGetCameraSnapshot: " + ex.Message, false);
                // Writing the 500 response can itself fail, for example on a closed connection or
                // with headers already sent, so that failure is swallowed.
                try
                {
                    await WriteResponse(writer, "500 Internal Error", "application/json", "{\"status\":\"error\"}");
                }
                catch { }
            }
        }

        /// <summary>
        /// Asks the camera's recording server over its SOAP command service for a live JPEG at the
        /// given size. Returns null if the camera is unknown, the reply is empty, or any exception
        /// occurs; exceptions are logged.
        /// </summary>
        private byte[] getImageFromRecordingServer(Guid cameraId, int width, int height)
        {
            try
            {
                Item cameraItem = VideoOS.Platform.Configuration.Instance.GetItem(cameraId, Kind.Camera);
                if (cameraItem != null)
                {
                    // The request is authorized with the token from the master site's cached login
                    // settings.
                    LoginSettings loginSettings = VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(VideoOS.Platform.EnvironmentManager.Instance.MasterSite);

                    using (VideoOS.Platform.SDK.Proxy.RecorderServices.RecorderCommandService rc = new VideoOS.Platform.SDK.Proxy.RecorderServices.RecorderCommandService())
                    {
                        // The endpoint is built by appending the service path to the recording
                        // server's Uri string, so the result depends on how that Uri ends.
                        rc.Url = cameraItem.FQID.ServerId.Uri.ToString() + "recordercommandservice/recordercommandservice.asmx";
                        // The 2500 ms timeout caps how long the snapshot request blocks, since
                        // this call is synchronous.
                        rc.Timeout = 2500;

                        JPEGData imageData = null;
                        imageData = rc.JPEGGetLive(loginSettings.Token, cameraId, width, height);

                        if (imageData != null && imageData.Data != null && imageData.Data.Length > 0)
                        {
                            return imageData.Data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in ASMX Image Fetch: " + ex.Message, false);
            }

            return null;
        }

        /// <summary>
        /// Changes an alarm's state from a JSON body with "id" and "state". If Content-Length is
        /// absent or not an integer, the method returns without writing any response.
        /// </summary>
        private async Task HandleUpdateAlarmState(System.Net.Sockets.TcpClient client, Dictionary<string, string> headers, StreamWriter writer, StreamReader reader)
        {
            try
            {
                // The header is looked up case-insensitively, whatever the casing of the
                // dictionary's keys.
                var contentLengthKey = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (contentLengthKey == null || !int.TryParse(headers[contentLengthKey], out int contentLength)) return;

                string jsonPayload = await ReadJsonBodyAsync(reader, contentLength);
                var json = JObject.Parse(jsonPayload);

                // A missing "id", a non-Guid id or a non-numeric "state" throws here and ends in
                // the catch below, which sends a 500.
                Guid alarmId = Guid.Parse(json["id"].ToString());
                int stateVal = (int)json["state"];

                // A false result, meaning the alarm was not found or not changed, is reported as
                // 400, not 500.
                bool success = AlarmListUpdateWatcher.Instance().UpdateAlarmState(alarmId, stateVal);
                if (success)
                    await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
                else
                    await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\", \"message\":\"Alarm not found or state could not be changed.\"}");
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Error updating alarm state: " + ex.Message, true);
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Adds a comment to an alarm from a JSON body with "id" and "comment". It reads the body
        /// the same way as the state update, including returning without a response when
        /// Content-Length is unusable.
        /// </summary>
        private async Task HandleAlarmComment(System.Net.Sockets.TcpClient client,Dictionary<string, string> headers, StreamWriter writer, StreamReader reader)
        {
            try
            {
                var contentLengthKey = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (contentLengthKey == null || !int.TryParse(headers[contentLengthKey], out int contentLength)) return;

                string jsonPayload = await ReadJsonBodyAsync(reader, contentLength);
                var json = JObject.Parse(jsonPayload);

                Guid alarmId = Guid.Parse(json["id"].ToString());
                // If the "comment" field is absent, the explicit string conversion gives null, and
                // that null is passed on as is.
                string comment = (string)json["comment"];

                bool success = AlarmListUpdateWatcher.Instance().AddAlarmComment(alarmId, comment);
                if (success) await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
                else
                    await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\"}");
            }
            catch (Exception)
            {
                // Exceptions here are not logged; only the 500 response is written.
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Sends an alarm's image as JPEG. The id must follow "?id=" directly, which means it has
        /// to be the first query parameter. Without it, the method returns without writing a
        /// response.
        /// </summary>
        private async Task HandleGetAlarmImage(string rawUrl, StreamWriter writer, System.Net.Sockets.TcpClient client)    {
            try
            {

                int idIndex = rawUrl.IndexOf("?id=", StringComparison.OrdinalIgnoreCase);
                if (idIndex < 0) return;

                // The id runs from after "?id=" up to the next '&'. For example,
                // "?id=<guid>&full=true" yields the Guid part only.
                Guid alarmId = Guid.Parse(rawUrl.Substring(idIndex + 4).Split('&')[0]);
                int dimension = 800; // default
                // Only the exact text "&full=true" switches the dimension from 800 to 0;
                // "?full=true" or other casings keep 800.
                if (rawUrl.Contains("&full=true"))
                {
                    dimension = 0; // need for quality
                }

                byte[] imageBytes = AlarmListUpdateWatcher.Instance().GetAlarmImageBytes(alarmId,dimension);
                // Only a null result gives 404. An empty array would be sent as a 200 with
                // Content-Length 0.
                if (imageBytes == null) { await WriteResponse(writer, "404 Not Found", "application/json", "{\"status\":\"error\"}"); return; }

                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: image/jpeg");
                await writer.WriteLineAsync($"Content-Length: {imageBytes.Length}");
                await writer.WriteLineAsync("Cache-Control: max-age=3600");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                // The same flush-then-raw-bytes order as the camera snapshot keeps the headers
                // ahead of the image data.
                await writer.BaseStream.WriteAsync(imageBytes, 0, imageBytes.Length);
                await writer.BaseStream.FlushAsync();
            }
            catch (Exception ex)
            {
                // Failures are only logged and no response is written, so the client sees the
                // connection end without a status line.
                Logging.Logging.getLoggingInstance().printOut("EX in AlarmImage Endpoint: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Returns a page of alarm history as indented JSON, with a meta block that echoes the
        /// parameters in effect. By default the page starts at offset 0, holds 50 alarms, uses
        /// state filter 1, and sorts by time, descending.
        /// </summary>
        private async Task HandleGetAlarmList(Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            try
            {
                int offset = 0;
                int limit = 50;
                int filterState = 1; // Default to Unacknowledged
                string sortField = "time";
                string sortDir = "desc";

                if (rawUrl.Contains("?"))
                {
                    var uri = rawUrl.Split('?')[1];
                    var queryParams = System.Web.HttpUtility.ParseQueryString(uri);

                    // Values that fail to parse keep their defaults. Sort field and direction are
                    // passed through as given, with no check here.
                    if (int.TryParse(queryParams["offset"], out int reqOffset)) offset = reqOffset;
                    if (int.TryParse(queryParams["limit"], out int reqLimit)) limit = reqLimit;
                    if (int.TryParse(queryParams["state"], out int reqState)) filterState = reqState;
                    if (!string.IsNullOrEmpty(queryParams["sort"])) sortField = queryParams["sort"];
                    if (!string.IsNullOrEmpty(queryParams["dir"])) sortDir = queryParams["dir"];
                }

                // Only an upper bound is applied: limit=1000 becomes 500, and meta.limit reports
                // 500.
                if (limit > 500) limit = 500; // safety limit

                // Fetch from AlarmListUpdateWatcher
                var alarms = AlarmListUpdateWatcher.Instance().GetAlarmHistory(offset, limit, filterState, sortField, sortDir);

                // Build the response payload
                var responsePayload = new
                {
                    status = "success",
                    data = alarms,
                    meta = new
                    {
                        offset = offset,
                        limit = limit,
                        count = alarms.Count,
                        sort = sortField,
                        dir = sortDir
                    }
                };

                string json = JsonConvert.SerializeObject(responsePayload, Formatting.Indented);
                await WriteResponse(writer, "200 OK", "application/json", json);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Error getting alarm list: " + ex.Message, false);
                // The exception message is copied into the error body.
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\", \"errors\":\"" + ex.Message + "\"}");
            }
        }

        /// <summary>
        /// Returns the watcher's new alarms as compact JSON. It writes its own headers instead of
        /// using WriteResponse.
        /// </summary>
        private async Task HandleGetActiveAlarms(StreamWriter writer)
        {
            try
            {
                var alarms = AlarmListUpdateWatcher.Instance().GetNewAlarms();

                var responseObj = new { status = "success", data = alarms };
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(responseObj);

                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: application/json");
                // Content-Length is counted in UTF-8 bytes, not characters, so it matches the body
                // only when the writer encodes UTF-8.
                await writer.WriteLineAsync($"Content-Length: {System.Text.Encoding.UTF8.GetByteCount(json)}");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                await writer.WriteLineAsync();
                await writer.WriteAsync(json);
                await writer.FlushAsync();
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut($"REST API - Error getting active alarms: {ex.Message}", false);
                // The error reply is a bare status line and a blank line, with no headers or body.
                await writer.WriteLineAsync("HTTP/1.1 500 Internal Server Error\r\n\r\n");
                await writer.FlushAsync();
            }
        }
        /// <summary>
        /// Streams alarm events as Server-Sent Events, using the same queue-and-poll loop as the
        /// item status stream. Each message has a type of "new", "updated" or "closed" and a data
        /// object describing the alarm.
        /// </summary>
        private async Task HandleGetAlarmStream(System.Net.Sockets.TcpClient client, Dictionary<string, string> headers, StreamWriter writer)
        {
            Action<Alarm> newAlarmHandler = null;
            Action<ChangedAlarmData> changedAlarmHandler = null;

            try
            {
                // Setup SSE Headers natively
                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: text/event-stream");
                await writer.WriteLineAsync("Cache-Control: no-cache");
                await writer.WriteLineAsync("Connection: keep-alive");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                ConcurrentQueue<string> messageQueue = new ConcurrentQueue<string>();

                // Hook into the static events
                newAlarmHandler = (Alarm alarm) =>
                {
                    // New alarms are handled on a pooled task that waits 100 ms before reading the
                    // queue position and related cameras. The raising thread returns at once, but
                    // a "new" message can then be enqueued after a change event raised in the
                    // meantime.
                    var task = System.Threading.Tasks.Task.Run(async () =>
                    {
                        await System.Threading.Tasks.Task.Delay(100); // small extra delay for fetching all data needed
                        // A queue position of 0 or more sets liveRequested to true. The position
                        // is sent unchanged, including negative values when the alarm is not
                        // queued.
                        int queuePos = ScenarioAlarmManager.Instance.GetQueuePosition(alarm.EventHeader.ID);
                        bool isInC = queuePos >= 0;
                        var data = new
                        {
                            type = "new",
                            data = new
                            {
                                id = alarm.EventHeader.ID.ToString(),
                                sourceId = alarm.EventHeader.Source.FQID.ObjectId.ToString(),
                                title = alarm.EventHeader.Name,
                                message = alarm.EventHeader.Message,
                                sourceName = alarm.EventHeader.Source.Name,
                                timestamp = alarm.EventHeader.Timestamp.ToLocalTime().ToString("o"),
                                priorityName = alarm.EventHeader.PriorityName,
                                cameraIds = AlarmListUpdateWatcher.Instance().ExtractRelatedCameraIds(alarm),
                                state = alarm.State,
                                liveRequested = isInC,
                                liveRequestPosition = queuePos,
                            }
                        };
                        messageQueue.Enqueue(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                    });
                };

                // State changes are handled synchronously on the raising thread, and the full
                // alarm is re-read from the watcher's cache rather than from the event data.
                changedAlarmHandler = (ChangedAlarmData changedData) =>
                {
                    var cachedAlarmData = AlarmListUpdateWatcher.Instance().getAlarm(changedData.AlarmId);

                    if (cachedAlarmData != null)
                    {
                        int queuePos = ScenarioAlarmManager.Instance.GetQueuePosition(cachedAlarmData.EventHeader.ID);
                        bool isInC = queuePos >= 0;

                        // Map it straight to a stripped down Alarm object for the client side table update
                        var data = new
                        {
                            type = cachedAlarmData.State == 11 ? "closed" : "updated",
                            data = new
                            {
                                id = cachedAlarmData.EventHeader.ID.ToString(),
                                sourceId = cachedAlarmData.EventHeader.Source.FQID.ObjectId.ToString(),
                                title = cachedAlarmData.EventHeader.Name,
                                message = cachedAlarmData.EventHeader.Message,
                                sourceName = cachedAlarmData.EventHeader.Source.Name,
                                timestamp = cachedAlarmData.EventHeader.Timestamp.ToLocalTime().ToString("o"),
                                priorityName = cachedAlarmData.EventHeader.PriorityName,
                                cameraIds = AlarmListUpdateWatcher.Instance().ExtractRelatedCameraIds(cachedAlarmData),
                                state = cachedAlarmData.State,
                                liveRequested = isInC,
                                liveRequestPosition = queuePos,
                            }
                        };
                        messageQueue.Enqueue(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                    }
                    else
                    {
                        // An alarm that is no longer in the cache is reported as "closed",
                        // carrying only its id.
                        var data = new
                        {
                            type = "closed",
                            data = new
                            {
                                id = changedData.AlarmId.ToString()
                            }
                        };
                        messageQueue.Enqueue(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                    }
                };


                // Subscribing after the headers are sent means only alarms raised from this point
                // on reach this client.
                AlarmReceiverService.Instance().OnAlarmTriggered += newAlarmHandler;
                AlarmReceiverService.Instance().OnAlarmStateChanged += changedAlarmHandler;

                while (client.Connected)
                {
                    // Check for client disconnect
                    if (client.Client.Poll(0, System.Net.Sockets.SelectMode.SelectRead) && (client.Client.Available == 0))
                    {
                        break;
                    }

                    bool dataSent = false;
                    while (messageQueue.TryDequeue(out string payload))
                    {
                        await writer.WriteAsync($"data: {payload}\n\n");
                        dataSent = true;
                    }

                    if (dataSent)
                    {
                        await writer.FlushAsync();
                    }

                    // Sleep to keep loop tight but responsive
                    await Task.Delay(10);
                }
            }
            catch (System.IO.IOException)
            {
                // Expected exception when client closes the network stream (e.g. closing tab)
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Alarm SSE Error: " + ex.Message, false);
            }
            finally
            {
                // Cleanup
                if (newAlarmHandler != null)
                    AlarmReceiverService.Instance().OnAlarmTriggered -= newAlarmHandler;
                if (changedAlarmHandler != null)
                    AlarmReceiverService.Instance().OnAlarmStateChanged -= changedAlarmHandler;
            }
        }        
    }
}
