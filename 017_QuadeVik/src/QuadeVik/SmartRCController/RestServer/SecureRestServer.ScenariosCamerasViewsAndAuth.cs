/*
 * Serves REST endpoints that activate scenarios and list SmartRC instances, cameras and views, and
 * also handles Basic authentication, request body reading, raw HTTP response writing and fan-out
 * of screen captures to live viewers. Each handler reads what it needs from headers, the raw URL
 * or the body, queries _SmartRCControllerBackground.Config, builds an anonymous object, serializes
 * it with Newtonsoft.Json and hands the text to WriteResponse. Camera lists are filtered per user
 * through HasReadPermissionAsync and cached per user together with a SHA-256 hash, so a client
 * that sends its last hash back gets a short not_modified reply. The screen broadcaster keeps one
 * producer per instance and screen, starts its capture loop once, and streams JPEG frames to each
 * subscriber until the connection or tunnel ends.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using VideoOS.Platform;
using System.Web;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using QuadeVik.SmartRCController.Configuration;
using static VideoOS.Platform.Configuration;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.Background;
using System.Drawing.Imaging;
using System.Linq;




namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        /// <summary>
        /// Failed Basic logins per remote address: the count and an expiry time.
        /// RecordFailedAttempt adds to the entry and a successful ValidateAuth removes it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (int FailCount, DateTime ValidUntil)> _failedLogins = new ConcurrentDictionary<string, (int, DateTime)>();
        private static readonly ConcurrentDictionary<string, PlaybackFingerprint> _playbackFingerprints = new ConcurrentDictionary<string, PlaybackFingerprint>();
        private static readonly object _migrationLock = new object();
        public static bool IsMetadataFeatureEnabled { get; set; } = true;
        /// <summary>
        /// Finished camera responses keyed by "SID_isTreeFormat". Each entry holds the response
        /// hash, the complete JSON text with that hash already embedded, and the UTC time the entry
        /// expires.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (string Hash, string JsonPayload, DateTime ValidUntil)> _userCameraCache = new ConcurrentDictionary<string, (string, string, DateTime)>();
        private static readonly ConcurrentDictionary<string, (bool HasAccess, DateTime ValidUntil)> _permissionCache = new ConcurrentDictionary<string, (bool, DateTime)>();





        /// <summary>
        /// Activates one scenario found by GUID or by name from the JSON body. It replies 404 when
        /// no scenario matches, and 200 whether activation succeeded or failed; the
        /// serverdata.status field tells the two apart.
        /// </summary>
        private async Task HandlePostExecuteScenario(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            // 1. Pre-read validation: Content-Length must be present and at or under the 5 MB limit
            if (!headers.TryGetValue("Content-Length", out var lengthValue) || !int.TryParse(lengthValue, out int contentLength))
            {
                await WriteResponse(writer, "411 Length Required", "application/json", "{\"error\":\"Missing or invalid Content-Length header\"}");
                return;
            }

            // 5242880 is 5 * 1024 * 1024, so a body of exactly 5 MiB is still accepted.
            if (contentLength > 5242880)
            {
                await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Payload exceeds limit\"}");
                return;
            }

            // 2. Read the exact body length required, not the whole stream anyway
            string requestBody = await ReadJsonBodyAsync(reader, contentLength);
            // The body is read by Content-Length only, so a body with malformed JSON or an empty
            // body reaches this call unchecked.
            ExecuteScenarioPayload receivedPayload = JsonConvert.DeserializeObject<ExecuteScenarioPayload>(requestBody);
            Logging.Logging.getLoggingInstance().printOut("REST API - Received " + receivedPayload.ToString());

            StringBuilder errors = new StringBuilder();

            //Variable for the response 
            var response = new
            {
                status = "error",
                data = "Not executed",
                message = "The Server did not communicate with the SmartRC Instance"
            };
            // The scenario stays null when no name matches or when the GUID cannot be parsed. Both
            // cases lead to the same 404 branch, and a parse failure also adds its own error line.
            ScenarioView scenarioToExecute = null;
            if (receivedPayload.IdentifierType == ScenarioIdentifierType.ID)
            {
                try
                {
                    scenarioToExecute =
                        _SmartRCControllerBackground.Config.GetScenarioViewById(Guid.Parse(receivedPayload.IdentifierValue));
                }
                catch (Exception)
                {
                    errors.AppendLine("Could not parse id " + receivedPayload.IdentifierValue);
                }
            }
            else
            {
                scenarioToExecute =
                    _SmartRCControllerBackground.Config.GetScenarioViewByName(receivedPayload.IdentifierValue);
            }

            if (scenarioToExecute == null)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Received returned without execution - Scenario " + receivedPayload.IdentifierValue +
                                                              " not found!");
                errors.AppendLine("Scenario " + receivedPayload.IdentifierValue + " not found!");

                //Return to client that we received the payload
                var returnedResponse = new { status = "received", errors = errors.ToString(), serverdata = response };
                string returnedResponseJson = JsonConvert.SerializeObject(returnedResponse, Formatting.Indented);

                await WriteResponse(writer, "404 Not Found", "application/json", returnedResponseJson);

            }
            else
            {
                // ActivateScenario returns an empty string on success and error text otherwise;
                // the checks below depend on that.
                string scenarioActivationStatus =
                    await _SmartRCControllerBackground.Config.ActivateScenario(scenarioToExecute, SmartRCControllerConfiguration.ScenarioActivator.Manual, user, string.Empty, default(DateTime), null);

                if (scenarioActivationStatus.Equals(string.Empty))
                {
                    // Reassigning response compiles only because this anonymous object has the
                    // same property names, types and order as the first one. Changing one shape
                    // without the others breaks the build.
                    response = new
                    {
                        status = "success",
                        data = "",
                        message = "The Scenario was activated successfully"
                    };
                }
                else
                {
                    response = new
                    {
                        status = "error",
                        data = scenarioActivationStatus,
                        message = "Activating the Scenario failed!"
                    };
                    // The activation error goes both into serverdata.data and into the top-level
                    // errors text.
                    errors.AppendLine(scenarioActivationStatus);
                }
                //Return to client that we received the payload
                var returnedResponseExecuted = new { status = "received", errors = errors.ToString(), serverdata = response };
                string returnedResponseJson = JsonConvert.SerializeObject(returnedResponseExecuted, Formatting.Indented);

                Logging.Logging.getLoggingInstance().printOut("REST API - Received and executed!");
                await WriteResponse(writer, "200 OK", "application/json", returnedResponseJson);
            }
        }


        /// <summary>
        /// Lists every configured SmartRC instance with its name and monitor count. An empty list
        /// still answers 200, with status "received" and an error message in place of "success".
        /// </summary>
        private async Task HandleGetSmartRCInstances(Dictionary<string, string> headers, StreamWriter writer)
        {
            var returnedResponse = new { status = "received", errors = string.Empty, serverdata = (object)"No data" };

            //----------------- serverdata for Dashboard START -----------------
            List<SmartRCInstanceResponse> smartRcList = new List<SmartRCInstanceResponse>();
            foreach (SmartRCControllerInstance rccI in _SmartRCControllerBackground.Config
                .SmartRCControllerDefinitionList)
            {
                SmartRCInstanceResponse response = new SmartRCInstanceResponse();
                response.SmartRCName = rccI.Name;
                response.ScreenCount = rccI.MonitorAmount;
                smartRcList.Add(response);
            }

            // The list is serialized and then parsed back into a JSON token, so serverdata nests
            // as real JSON and not as an escaped string inside the outer object.
            string serverdataJson = JsonConvert.SerializeObject(smartRcList, Formatting.Indented);

            if (smartRcList.Count <= 0)
            {
                returnedResponse = new
                {
                    status = "received",
                    errors = "No instances found!",
                    serverdata = JsonConvert.DeserializeObject(serverdataJson)
                };
            }
            else
            {
                returnedResponse = new
                {
                    status = "success",
                    errors = string.Empty,
                    serverdata = JsonConvert.DeserializeObject(serverdataJson)
                };
            }

            string returnedResponseJson = JsonConvert.SerializeObject(returnedResponse, Formatting.Indented);

            await WriteResponse(writer, "200 OK", "application/json", returnedResponseJson);
        }

        /// <summary>
        /// Returns the cameras the user may read, either as a flat name-sorted list or as two
        /// filtered trees. The result is cached per user and format, and a matching client hash is
        /// answered with a not_modified probe.
        /// </summary>
        private async Task HandleGetCameras(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            bool isTreeFormat = false;
            string clientHash = string.Empty;

            // Query values are split by hand and are not URL-decoded. A pair with no '=' or with
            // more than one '=' is ignored, and "hash=" yields an empty hash that never matches.
            if (rawUrl.Contains("?"))
            {
                var parts = rawUrl.Substring(rawUrl.IndexOf("?") + 1).Split('&');
                foreach (var part in parts)
                {
                    var keyValue = part.Split('=');
                    if (keyValue.Length == 2)
                    {
                        if (keyValue[0].ToLower() == "format" && keyValue[1].ToLower() == "tree") isTreeFormat = true;
                        if (keyValue[0].ToLower() == "hash") clientHash = keyValue[1];
                    }
                }
            }

            bool isAdmin = IsAdmin(headers, user);
            // The cache key holds only the SID and the format. A cached payload is reused until it
            // expires, whatever the admin status is on the later request.
            string cacheKey = $"{user.SID}_{isTreeFormat}";

            // 1. Return perfectly cached Payload instantly if unexpired
            if (_userCameraCache.TryGetValue(cacheKey, out var cached) && DateTime.UtcNow < cached.ValidUntil)
            {
                // The hash stored in the cache is compared as exact text, so a client must send
                // back the hash value it received unchanged.
                if (!string.IsNullOrEmpty(clientHash) && clientHash == cached.Hash)
                {
                    var probe = new { status = "not_modified", hash = cached.Hash };
                    await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(probe));
                    return;
                }
                await WriteResponse(writer, "200 OK", "application/json", cached.JsonPayload);
                return;
            }

            var filteredResponse = new { status = "received", errors = string.Empty, serverdata = (object)null };

            try
            {
                if (isTreeFormat)
                {
                    // GetAllCamerasTree is read as a list whose index 0 is the system-defined tree
                    // and index 1 the user-defined tree.
                    var bothTrees = _SmartRCControllerBackground.Config.GetAllCamerasTree();

                    // The two trees are filtered one after the other, and each camera in them is
                    // checked by its own awaited permission call.
                    var filteredSys = await CloneAndFilterTreeAsync(bothTrees[0], isAdmin, user.SID);
                    var filteredUser = await CloneAndFilterTreeAsync(bothTrees[1], isAdmin, user.SID);

                    var dtoData = new List<object>
                    {
                        new { nodeName = "System Defined", nodeType = "SystemRootNode", cameraData = filteredSys },
                        new { nodeName = "User Defined", nodeType = "UserRootNode", cameraData = filteredUser }
                    };
                    filteredResponse = new { status = "success", errors = "", serverdata = (object)dtoData };
                }
                else
                {
                    var allRoots = _SmartRCControllerBackground.Config.GetAllCamerasTree();
                    List<CameraNodeResponse> cachedCameras = new List<CameraNodeResponse>();
                    // The flat format walks only the system-defined tree at index 0. Cameras found
                    // only in the user-defined tree do not appear in it.
                    CollectCachedCameras(allRoots[0]);

                    // Process permission checks concurrently
                    var permissionTasks = cachedCameras.Select(async (cachedCam) =>
                    {
                        // A camera id that the platform configuration no longer resolves yields no
                        // server item. That camera is then treated as not readable, and no
                        // permission call is made for it.
                        VideoOS.Platform.Item serverItem = VideoOS.Platform.Configuration.Instance.GetItem(cachedCam.CameraId, VideoOS.Platform.Kind.Camera);
                        bool hasAccess = serverItem != null && await HasReadPermissionAsync(serverItem, isAdmin, user.SID);
                        return new { CachedCam = cachedCam, HasAccess = hasAccess };
                    });

                    var permissionResults = await Task.WhenAll(permissionTasks);
                    List<CamerasResponse> flatData = new List<CamerasResponse>();

                    foreach (var result in permissionResults.Where(r => r.HasAccess))
                    {
                        flatData.Add(new CamerasResponse
                        {
                            CameraName = result.CachedCam.CameraName,
                            CameraId = result.CachedCam.CameraId,
                            Presets = result.CachedCam.Presets,
                            PresetDetails = result.CachedCam.PresetDetails
                        });
                    }
                    // Ordinal, case-insensitive order, so "cam2" and "Cam10" sort by character
                    // codes ('1' before '2'), not by the numbers in the names.
                    flatData.Sort((x, y) => string.Compare(x.CameraName, y.CameraName, StringComparison.OrdinalIgnoreCase));
                    filteredResponse = new { status = "success", errors = "", serverdata = (object)flatData };

                    // A local function can be called above its declaration. It recurses only into
                    // non-camera nodes, so the children of a camera node are never visited.
                    void CollectCachedCameras(List<CameraNodeResponse> nodes)
                    {
                        if (nodes == null) return;

                        foreach (var node in nodes)
                        {
                            if (node.Type == "Camera")
                            {
                                cachedCameras.Add(node);
                            }
                            else
                            {
                                CollectCachedCameras(node.Children);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error response still goes through the hashing and caching below. The same
                // error is then served from the cache until the entry expires.
                filteredResponse = new { status = "error", errors = ex.Message, serverdata = (object)null };
                Logging.Logging.getLoggingInstance().printOut("REST API - Exception getting cameras: " + ex.Message);
            }

            string payloadJson = JsonConvert.SerializeObject(filteredResponse, Formatting.Indented);
            // The hash covers the response before the hash field is added, so it changes exactly
            // when status, errors or serverdata change.
            string responseHash = GenerateHash(payloadJson);

            // Re-embed the dynamically computed hash property into the response packet
            string hashedResponseJson = JsonConvert.SerializeObject(new
            {
                status = filteredResponse.status,
                hash = responseHash,
                errors = filteredResponse.errors,
                serverdata = filteredResponse.serverdata
            }, Formatting.Indented);

            // Save payload and expiration timer to cache
            _userCameraCache[cacheKey] = (responseHash, hashedResponseJson, DateTime.UtcNow.Add(_cameraCacheDuration));

            if (!string.IsNullOrEmpty(clientHash) && clientHash == responseHash)
            {
                var probe = new { status = "not_modified", hash = responseHash };
                await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(probe));
                return;
            }

            await WriteResponse(writer, "200 OK", "application/json", hashedResponseJson);
        }

        /// <summary>
        /// Instance-scoped fast memory tree clone accounting for custom nested folders.
        /// </summary>
        private async Task<List<CameraNodeResponse>> CloneAndFilterTreeAsync(List<CameraNodeResponse> masterNodes, bool isAdmin, string sid)
        {
            var filtered = new List<CameraNodeResponse>();
            if (masterNodes == null) return filtered;

            foreach (var node in masterNodes)
            {
                if (node.Type == "Camera")
                {
                    VideoOS.Platform.Item serverItem = VideoOS.Platform.Configuration.Instance.GetItem(node.CameraId, VideoOS.Platform.Kind.Camera);
                    bool hasAccess = serverItem != null && await HasReadPermissionAsync(serverItem, isAdmin, sid);

                    if (hasAccess)
                    {
                        // Kept cameras get a fresh empty Children list, so nothing below a camera
                        // node in the master tree is carried over.
                        filtered.Add(new CameraNodeResponse
                        {
                            CameraName = node.CameraName,
                            CameraId = node.CameraId,
                            Type = node.Type,
                            Presets = node.Presets,
                            PresetDetails = node.PresetDetails,
                            Children = new List<CameraNodeResponse>()
                        });
                    }
                }
                else
                {
                    // Recursion follows the folder depth. A folder whose whole subtree was
                    // filtered out comes back as Count 0 and is dropped.
                    var filteredChildren = await CloneAndFilterTreeAsync(node.Children, isAdmin, sid);
                    if (filteredChildren.Count > 0)
                    {
                        filtered.Add(new CameraNodeResponse
                        {
                            CameraName = node.CameraName,
                            CameraId = node.CameraId,
                            Type = node.Type,
                            Presets = node.Presets,
                            PresetDetails = node.PresetDetails,
                            Children = filteredChildren
                        });
                    }
                }
            }
            return filtered;
        }


        /// <summary>
        /// Computes a cryptographic SHA256 domain hash string to evaluate payload changes.
        /// </summary>
        private string GenerateHash(string input)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
            }
        }

        private static readonly ConcurrentDictionary<string, (DateTime ExpiryTime, List<ViewsResponse> Views)> _viewCache = new ConcurrentDictionary<string, (DateTime, List<ViewsResponse>)>();



        /// <summary>
        /// Returns the valid system views of the SmartRC instance named in the SmartRCName query
        /// parameter. A missing or unknown name becomes an exception and a 500 reply carrying its
        /// message, and an empty view list answers 200 with status "error".
        /// </summary>
        private async Task HandleGetViewsOfSmartRCInstances(Dictionary<string, string> headers, string path, StreamWriter writer)
        {
            Logging.Logging.getLoggingInstance().printOut("REST API - Received " + path);
            string SmartRCName = string.Empty;
            SmartRCControllerInstance rcInstance = null;
            List<ViewsResponse> viewsList = new List<ViewsResponse>();

            try
            {
                // Parses the request parameter string -> the request is e.g. http://localhost:12345/views?SmartRCName=<CLIENTNAME>
                SmartRCName = HttpUtility.ParseQueryString(path.Contains("?") ? path.Split('?')[1] : string.Empty)["SmartRCName"];

                // Check if SmartRCName parameter is missing, else throw an exception
                if (string.IsNullOrEmpty(SmartRCName))
                {
                    throw new Exception("SmartRCName parameter is missing.");
                }

                rcInstance = _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(SmartRCName);
                if (rcInstance == null)
                {
                    throw new Exception($"SmartRC {SmartRCName} not found!");
                }

                viewsList = await _SmartRCControllerBackground.Config.GetValidSystemViewsAsync(rcInstance, false);
                if (viewsList.Any())
                {
                    await SendViewsResponse(writer, "success", "Views retrieved successfully", viewsList, "");
                }
                else
                {
                    await SendViewsResponse(writer, "error", "No views found or client offline", viewsList, "Empty view list");
                }
            }
            catch (Exception ex)
            {
                await SendViewsResponse(writer, "error", "Execution error", viewsList, ex.Message, "500 Internal error");
            }
        }

        /// <summary>
        /// The outer status is always "received". The real outcome and the error are in serverdata,
        /// and the error text is repeated at both levels.
        /// </summary>
        private async Task SendViewsResponse(StreamWriter writer, string status, string message, List<ViewsResponse> data, string error, string httpStatus = "200 OK")
        {
            // Create anonymous object for JSON serialization
            var responseObj = new
            {
                status = "received",
                errors = error,
                serverdata = new
                {
                    status = status,
                    errors = error,
                    message = message,
                    views = data // The list of views
                }
            };

            // Serialize the response object to JSON
            string returnedResponseJson = JsonConvert.SerializeObject(responseObj, Formatting.Indented);

            // Send the HTTP response
            await WriteResponse(writer, httpStatus, "application/json", returnedResponseJson);
        }
        /// <summary>
        /// Decodes a Basic Authorization header and checks the credentials through the security
        /// manager. Returns the cached user on success and null otherwise. Only a rejected username
        /// and password count as a failed attempt; a malformed header returns null without
        /// recording one.
        /// </summary>
        private SmartRCControllerSecurityManager.CachedUser ValidateAuth(string authHeader, string remoteAddress)
        {
            if (string.IsNullOrWhiteSpace(authHeader) || !authHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string credentials;
            try
            {
                // Substring(6) drops the six characters of "Basic ". The prefix match ignores
                // case, so "basic " is accepted as well.
                string base64Credentials = authHeader.Substring(6).Trim();
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(base64Credentials));
            }
            catch
            {
                return null;
            }

            // Splitting into at most two parts lets the password itself contain colons:
            // "user:pa:ss" gives username "user" and password "pa:ss".
            string[] split = credentials.Split(new[] { ':' }, 2);
            if (split.Length < 2)
            {
                return null;
            }

            string username = split[0];
            string password = split[1];

            SmartRCControllerSecurityManager.CachedUser authenticatedUser = _SmartRCControllerBackground.SecurityManager.AuthenticateAndCacheUser(username, password);
            if (authenticatedUser != null)
            {
                // A successful login clears the failure history for this address, so the count
                // starts again from zero.
                _failedLogins.TryRemove(remoteAddress, out _);
                return authenticatedUser;
            }

            RecordFailedAttempt(remoteAddress);
            return null;
        }


        /// <summary>
        /// Tracks a failed login attempt and sets/updates the lockout expiry timer.
        /// </summary>
        private void RecordFailedAttempt(string ipAddress)
        {
            _failedLogins.AddOrUpdate(ipAddress,
                                      (1, DateTime.UtcNow.AddMinutes(LOCKOUT_MINUTES)),
                                      (key, oldValue) => (oldValue.FailCount + 1, DateTime.UtcNow.AddMinutes(LOCKOUT_MINUTES)));
        }

        /// <summary>
        /// Read the specific byte count requested by the HTTP Content-Length header of the http request contains the payload 
        /// </summary>
        private async Task<string> ReadJsonBodyAsync(StreamReader reader, int contentLength)
        {
            // A zero or negative length returns an empty string without touching the stream.
            if (contentLength <= 0) return string.Empty;

            // The read runs inside WithTimeoutAsync with a limit of 20000 and the label "HTTP Body
            // Read", so a client that sends fewer bytes than it declared cannot hold the handler
            // indefinitely.
            return await WithTimeoutAsync(Task.Run(async () =>
            {
                StringBuilder sb = new StringBuilder(contentLength);
                char[] buffer = new char[4096]; // 4KB safe chunking block
                // Despite its name, this holds the UTF-8 byte length of all text read so far,
                // recomputed after each chunk, because Content-Length counts bytes while the
                // reader returns chars.
                int totalBytesRead = 0;

                while (totalBytesRead < contentLength)
                {
                    int bytesRemaining = contentLength - totalBytesRead;

                    // If 4 bytes or less remain, read a single character at a time
                    int chunkSize = bytesRemaining <= 4
                        ? 1
                        : Math.Min(buffer.Length, bytesRemaining / 2);

                    int charsRead = await reader.ReadAsync(buffer, 0, chunkSize);
                    // Zero chars means the stream ended early, and whatever was read so far is
                    // returned.
                    if (charsRead == 0) break;

                    // Surrogate Pair Safeguard
                    if (char.IsHighSurrogate(buffer[charsRead - 1]) && charsRead < buffer.Length)
                    {
                        int extraChar = await reader.ReadAsync(buffer, charsRead, 1);
                        if (extraChar == 1)
                        {
                            charsRead++;
                        }
                    }

                    sb.Append(buffer, 0, charsRead);
                    totalBytesRead = Encoding.UTF8.GetByteCount(sb.ToString());
                }

                return sb.ToString();
            }), 20000, "HTTP Body Read");
        }


        /// <summary>
        /// Builds and pushes the structured HTTP/1.1 response back through the open network stream.
        /// </summary>
        private async Task WriteResponse(StreamWriter writer, string status, string contentType, string content, Dictionary<string, string> extraHeaders = null)
        {
            await writer.WriteLineAsync($"HTTP/1.1 {status}");
            await writer.WriteLineAsync($"Content-Type: {contentType}");
            // The length is the UTF-8 byte count of content, not its char count; for example "é"
            // counts as 2.
            await writer.WriteLineAsync($"Content-Length: {Encoding.UTF8.GetByteCount(content)}");
            // Security Headers
            await writer.WriteLineAsync($"X-Content-Type-Options: nosniff");
            await writer.WriteLineAsync($"Cache-Control: no-store");
            if (extraHeaders != null)
            {
                foreach (var header in extraHeaders)
                {
                    await writer.WriteLineAsync($"{header.Key}: {header.Value}");
                }
            }
            // The empty line ends the header block. Without it the client would read the body as
            // more headers.
            await writer.WriteLineAsync();
            await writer.WriteAsync(content);
            await writer.FlushAsync();
        }


        /// <summary>
        /// Shares one screen capture per instance and screen among all connected viewers.
        /// </summary>
        private static partial class SmartRCScreenStreamBroadcaster
        {
            /// <summary>
            /// Adds one viewer to the shared producer for this instance and screen, then sends it
            /// JPEG frames as multipart parts until the socket closes, the tunnel goes away or a
            /// write fails. The subscription is always removed and its queue disposed on exit.
            /// </summary>
            public static async Task SubscribeViewerAsync(SmartRCControllerInstance rcInstance, int screenIndex, int width, int height, int fps, bool showCursor, TcpClient client, Stream outputStream)
            {
                string key = $"{rcInstance.rcControllerInstanceId}_{screenIndex}";
                // One producer exists per instance id and screen index. GetOrAdd returns the
                // existing producer, so a second viewer of the same screen shares it.
                var producer = _producers.GetOrAdd(key, (k) => new ScreenProducer
                {
                    Key = k,
                    Instance = rcInstance,
                    ScreenIndex = screenIndex
                });

                // Update instance rebind link if previous ID lost
                producer.Instance = rcInstance;

                var sub = new ViewerSubscription
                {
                    RequestedWidth = width,
                    RequestedHeight = height,
                    RequestedFps = fps,
                    ShowCursor = showCursor
                };

                // The viewer is registered under its Id before the loop starts, so the producer
                // can queue frames for it from the first capture on.
                producer.Viewers[sub.Id] = sub;

                // Start the master background worker if this is the first connecting client
                if (Interlocked.CompareExchange(ref producer.IsRunning, 1, 0) == 0)
                {
                    _ = Task.Run(() => RunCaptureLoopAsync(producer));
                }

                try
                {
                    while (client.Connected)
                    {
                        // Poll socket health for dead connection drops (e.g. Browser tab closed)
                        if (client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0)
                        {
                            break;
                        }

                        // Refreshed on every pass, including passes that only wait, so this
                        // records that the viewer is still connected even while no frames arrive.
                        sub.LastActiveTime = DateTime.UtcNow;

                        // Extract frame from queue with timeout, avoiding CPU busy-spinning
                        if (sub.FrameQueue.TryTake(out byte[] jpegBytes, 3000))
                        {
                            if (jpegBytes == null || jpegBytes.Length == 0)
                            {
                                continue;
                            }

                            // Each frame is framed as a multipart part: a CRLF, the "--boundary"
                            // delimiter, its own type and byte length, and a blank line, followed
                            // by the raw JPEG bytes.
                            string partHeader = $"\r\n--boundary\r\nContent-Type: image/jpeg\r\nContent-Length: {jpegBytes.Length}\r\n\r\n";
                            byte[] headerBytes = Encoding.ASCII.GetBytes(partHeader);

                            await outputStream.WriteAsync(headerBytes, 0, headerBytes.Length);
                            await outputStream.WriteAsync(jpegBytes, 0, jpegBytes.Length);
                            await outputStream.FlushAsync();
                        }
                        else
                        {
                            // TryTake timed out. Check if instance still has active tunnel
                            if (!rcInstance.HasActiveTunnel)
                            {
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // Stream connection closed or severed
                }
                finally
                {
                    // Clean up subscription footprint
                    producer.Viewers.TryRemove(sub.Id, out _);
                    // Disposing the queue can throw, for example if it is already disposed; any
                    // such exception is ignored so cleanup always completes.
                    try
                    {
                        sub.FrameQueue.Dispose();
                    }
                    catch { }
                }
            }
        }
    }
}
