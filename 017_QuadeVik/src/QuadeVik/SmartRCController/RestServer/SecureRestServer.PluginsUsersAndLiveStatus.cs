/*
 * Serves the plugin, user/role and live-status endpoints of the REST server as request handlers
 * that each answer one request, mostly through the shared WriteResponse helper and, for assets and
 * the event stream, by writing straight onto the writer. Plugin manifests are read from a plugins
 * folder beside the running assembly, while per-plugin configuration JSON and uploaded assets live
 * under PLUGIN_CONFIG_DIR, and asset reads fall back to a plugins folder under the application
 * base directory. The config-save, asset-upload and asset-delete handlers check user.IsAdmin
 * before touching disk, and asset paths go through ResolveAndValidatePath, whose
 * UnauthorizedAccessException becomes a 403. Controller state is sent once as JSON or pushed
 * repeatedly as server-sent events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using QuadeVik.SmartRCController.RestAPIServer;
using System.Text;
using Newtonsoft.Json;
using static QuadeVik.SmartRCController.RestAPIServer.SmartRCControllerSecurityManager;
using QuadeVik.SmartRCController.Background;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Web;
using System.Security.Principal;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        /// <summary>
        /// Lists the manifest.json contents of every plugin subfolder and returns them as an
        /// indented JSON array under "data"; when the plugins folder is absent the array is simply
        /// empty.
        /// </summary>
        private async Task HandleGetPlugins(Dictionary<string, string> headers, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                // Dynamically finds all installed plugins

                List<object> pluginManifests = new List<object>();
                // The folder is resolved from the executing assembly's location, not the working
                // directory, so it is found however the process was started.
                string pluginFolder = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "WebControllerPanel", "plugins");

                if (Directory.Exists(pluginFolder))
                {
                    // Only direct subfolders are scanned; a manifest nested deeper, or a
                    // manifest.json placed in the plugins folder itself, is not picked up.
                    string[] dirs = Directory.GetDirectories(pluginFolder);
                    foreach (string dir in dirs)
                    {
                        string manifestPath = Path.Combine(dir, "manifest.json");
                        if (File.Exists(manifestPath))
                        {
                            try
                            {
                                // Per-manifest failures are caught here so one unreadable or
                                // malformed manifest is skipped with a console warning instead of
                                // failing the whole listing with a 500.
                                string json = File.ReadAllText(manifestPath);
                                // Deserializing to object keeps the manifest as a generic JSON
                                // token, so whatever fields it has are passed through unchanged
                                // when the list is serialized again.
                                var manifest = JsonConvert.DeserializeObject<object>(json);
                                // A file whose content is the JSON literal null deserializes to
                                // null and is left out.
                                if (manifest != null)
                                    pluginManifests.Add(manifest);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"[Warning] Failed to read plugin manifest in {dir}: {ex.Message}");
                            }
                        }
                    }
                }

                string jsonResponse = JsonConvert.SerializeObject(new { status = "success", data = pluginManifests }, Formatting.Indented);

                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception)
            {
                // Any failure outside the per-manifest catch, such as the directory listing
                // throwing, yields a fixed error body with no detail.
                await WriteResponse(writer, "500 Internal Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        #region Plugin
        /// <summary>
        /// Returns the stored configuration JSON for one plugin, taken from the id query value; an
        /// unknown plugin gets "{}" with 200 rather than a 404.
        /// </summary>
        private async Task HandleGetPluginConfig(Dictionary<string, string> headers, string path, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                string pluginId = string.Empty;
                if (path.Contains("id="))
                {
                    // The value runs from just after the first "id=" up to the next "&", for
                    // example "/config?id=weather&v=2" gives "weather".
                    pluginId = path.Substring(path.IndexOf("id=") + 3);
                    if (pluginId.Contains("&")) pluginId = pluginId.Substring(0, pluginId.IndexOf("&"));
                }
                if (string.IsNullOrEmpty(pluginId))
                {
                    await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Missing plugin id in URL\"}"); return;
                }

                // Path.GetFileName keeps only the last segment, so an id like "../../x" becomes
                // "x" and the lookup stays inside PLUGIN_CONFIG_DIR.
                pluginId = Path.GetFileName(pluginId);
                string filePath = Path.Combine(PLUGIN_CONFIG_DIR, $"{pluginId}.json");
                string jsonResponse = "{}";
                // The file text is returned as stored, without parsing; the save handler is what
                // checks it is valid JSON.
                if (File.Exists(filePath)) { jsonResponse = File.ReadAllText(filePath); }

                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("REST API - Error GetPluginConfig: " + ex.Message, false); await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"Server error\"}"); }
        }

        /// <summary>
        /// Saves a request body as the plugin's configuration file, overwriting any earlier one;
        /// the checks run in order admin, id, Content-Length, size limit, JSON validity, and the
        /// first failure ends the request.
        /// </summary>
        private async Task HandlePostPluginConfig(Dictionary<string, string> headers, string path, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                if (!user.IsAdmin) { await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Only administrators can save plugin configurations.\"}"); return; }

                string pluginId = string.Empty;
                if (path.Contains("id="))
                {
                    pluginId = path.Substring(path.IndexOf("id=") + 3);
                    if (pluginId.Contains("&")) pluginId = pluginId.Substring(0, pluginId.IndexOf("&"));
                }
                if (string.IsNullOrEmpty(pluginId)) { await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Missing plugin id in URL\"}"); return; }

                // Strip path traversal characters (prevents ../../malware.exe)
                pluginId = Path.GetFileName(pluginId);

                // Header names are matched case-insensitively here because the headers dictionary
                // lookup itself may not be.
                string contentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                // A missing header and a non-numeric one both produce 411; a negative value parses
                // and passes this check.
                if (contentLengthHeader == null || !int.TryParse(headers[contentLengthHeader], out int contentLength))
                {
                    await WriteResponse(writer, "411 Length Required", "application/json", "{\"error\":\"Missing Content-Length\"}"); return;
                }

                // The limit is 5 * 1024 * 1024 = 5,242,880 bytes, checked before anything is read
                // from the stream.
                if (contentLength > 5 * 1024 * 1024)
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Config exceeds limit\"}"); return;
                }

                // The body is read using the declared length, so the Content-Length value decides
                // how much of the stream belongs to this request.
                string body = await ReadJsonBodyAsync(reader, contentLength);

                // Validate JSON before saving
                try { JToken.Parse(body); }
                catch { await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Invalid JSON format.\"}"); return; }

                // Creating the directory on first save means a fresh install needs no setup step
                // before configs can be stored.
                if (!Directory.Exists(PLUGIN_CONFIG_DIR)) Directory.CreateDirectory(PLUGIN_CONFIG_DIR);
                // The original body text is written, not a re-serialized token, so formatting and
                // key order from the client are kept.
                File.WriteAllText(Path.Combine(PLUGIN_CONFIG_DIR, $"{pluginId}.json"), body, Encoding.UTF8);

                var response = new { status = "success" };
                string jsonResponse = JsonConvert.SerializeObject(response);
                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("REST API - Error PostPluginConfig: " + ex.Message, false); try { await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"" + ex.Message + "\"}"); } catch { } }
        }

        /// <summary>
        /// Serves one plugin asset for GET or, for any other method, sends only the headers; the id
        /// and file query values choose the plugin folder and the file within it.
        /// </summary>
        private async Task HandleGetPluginAsset(string method, string rawUrl, StreamWriter writer)
        {
            try
            {
                // HttpUtility.ParseQueryString URL-decodes the values, so a file value like
                // "img%2Flogo.png" arrives as "img/logo.png".
                var query = HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
                string pluginId = query["id"];
                string filePath = query["file"];

                if (string.IsNullOrEmpty(pluginId) || string.IsNullOrEmpty(filePath)) { await WriteResponse(writer, "400 Bad Request", "text/plain", "Missing id or file parameter"); return; }

                // Strip path traversal from the first path segment
                pluginId = Path.GetFileName(pluginId);

                // Hierarchy 1: Dynamic Storage (Config Folder)
                string configPluginDir = Path.Combine(PLUGIN_CONFIG_DIR, pluginId);
                // Hierarchy 2: Static Storage (Application Install Folder)
                string staticPluginDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins", pluginId);

                // Evaluate both directories safely
                string dynamicPath = string.Empty;
                string staticPath = string.Empty;
                try
                {
                    // Both candidate paths are validated before either is used, so a file value
                    // rejected for either root gives 403 even if the other would accept it.
                    dynamicPath = ResolveAndValidatePath(configPluginDir, filePath);
                    staticPath = ResolveAndValidatePath(staticPluginDir, filePath);
                }
                catch (UnauthorizedAccessException)
                {
                    await WriteResponse(writer, "403 Forbidden", "text/plain", "Invalid path."); return;
                }

                // The config-folder copy wins over the install-folder copy, which lets an uploaded
                // file replace a shipped asset of the same name without touching the install
                // directory.
                string fileToServe = File.Exists(dynamicPath) ? dynamicPath : (File.Exists(staticPath) ? staticPath : string.Empty);

                if (string.IsNullOrEmpty(fileToServe))
                {
                    await WriteResponse(writer, "404 Not Found", "text/plain", "Asset not found."); return;
                }

                // Lower-casing makes "Logo.PNG" map to image/png; any extension not listed is sent
                // as application/octet-stream.
                string ext = Path.GetExtension(fileToServe).ToLower();
                string mimeType = "application/octet-stream";
                if (ext == ".png") mimeType = "image/png";
                else if (ext == ".jpg" || ext == ".jpeg") mimeType = "image/jpeg";
                else if (ext == ".svg") mimeType = "image/svg+xml";
                else if (ext == ".gif") mimeType = "image/gif";
                else if (ext == ".css") mimeType = "text/css";
                else if (ext == ".js") mimeType = "application/javascript";

                FileInfo fileInfo = new FileInfo(fileToServe);
                long fileLength = fileInfo.Length;
                // The header block is built by hand because the body is streamed afterwards;
                // Content-Length comes from the file size on disk, and Cache-Control lets the
                // browser reuse the asset for 3600 seconds.
                string headerResponse = $"HTTP/1.1 200 OK\r\nContent-Type: {mimeType}\r\n" + $"Content-Length: {fileLength}\r\n" + "Cache-Control: max-age=3600\r\nConnection: close\r\n\r\n";

                // Streams the file; it is not loaded into memory as a whole
                await writer.WriteAsync(headerResponse);
                // The text writer must be flushed before copying raw bytes to its BaseStream,
                // otherwise buffered header text could end up after the file bytes.
                await writer.FlushAsync();

                // For HEAD and other non-GET methods only the headers are sent, with the same
                // Content-Length a GET would report.
                if (method == "GET")
                {
                    using (FileStream fs = new FileStream(fileToServe, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: false))
                    {
                        // Copying stream to stream sends the file in chunks without reading it
                        // whole into memory.
                        await fs.CopyToAsync(writer.BaseStream);
                        await writer.BaseStream.FlushAsync();
                    }
                }
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("REST API - Error GetPluginAsset: " + ex.Message, false); }
        }

        /// <summary>
        /// Stores an uploaded binary asset under the plugin's folder in PLUGIN_CONFIG_DIR, which is
        /// the folder HandleGetPluginAsset checks first.
        /// </summary>
        private async Task HandlePostPluginAsset(Dictionary<string, string> headers, string rawUrl, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                if (!user.IsAdmin) { await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Admins only\"}"); return; }

                var query = HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
                // GetFileName is applied before the empty check, so an absent id yields an empty
                // or null value that the check below rejects with 400.
                string pluginId = Path.GetFileName(query["id"]); // Sanitize
                string filePath = query["file"];

                if (string.IsNullOrEmpty(pluginId) || string.IsNullOrEmpty(filePath)) { await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Missing id or file\"}"); return; }

                string contentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (contentLengthHeader == null || !int.TryParse(headers[contentLengthHeader], out int contentLength))
                {
                    await WriteResponse(writer, "411 Length Required", "application/json", "{\"error\":\"Missing Content-Length\"}"); return;
                }

                // 15 * 1024 * 1024 = 15,728,640 bytes is the upper bound accepted for a single
                // asset.
                if (contentLength > 15 * 1024 * 1024) // Max size 15MB to allow high res images
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"File exceeds 15MB limit\"}"); return;
                }

                string pluginDir = Path.Combine(PLUGIN_CONFIG_DIR, pluginId);
                string dynamicPath = string.Empty;

                // Validate path against dynamic folder traversal
                try
                {
                    dynamicPath = ResolveAndValidatePath(pluginDir, filePath);
                }
                catch (UnauthorizedAccessException)
                {
                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Invalid path\"}"); return;
                }

                // Creating the parent directory lets file values with subfolders, such as
                // "img/icons/a.png", be stored without creating the folders beforehand.
                Directory.CreateDirectory(Path.GetDirectoryName(dynamicPath));

                byte[] buffer = new byte[8192];
                // The copy loop runs inside WithTimeoutAsync with the value 30000 and the label
                // "Binary Asset Upload", so a stalled upload is bounded by that helper rather than
                // blocking indefinitely.
                await WithTimeoutAsync(Task.Run(async () =>
                {
                    // FileMode.Create truncates an existing file, so re-uploading replaces the
                    // asset instead of appending to it.
                    using (FileStream fs = new FileStream(dynamicPath, FileMode.Create, FileAccess.Write))
                    {
                        int totalBytesRead = 0;
                        while (totalBytesRead < contentLength)
                        {
                            // Each read asks for at most the remaining byte count, so no bytes
                            // past the body are consumed; for a 20,000-byte body the reads are
                            // 8192, 8192 and 3616.
                            int bytesToRead = Math.Min(buffer.Length, contentLength - totalBytesRead);
                            int bytesRead = await reader.BaseStream.ReadAsync(buffer, 0, bytesToRead);
                            // A zero-byte read means the stream ended; the loop then stops with
                            // however many bytes were already written.
                            if (bytesRead == 0) break;
                            await fs.WriteAsync(buffer, 0, bytesRead);
                            totalBytesRead += bytesRead;
                        }
                    }
                }), 30000, "Binary Asset Upload");

                await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("REST API - Error PostPluginAsset: " + ex.Message, false); await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"" + ex.Message + "\"}"); }
        }

        /// <summary>
        /// Removes an uploaded asset from the config folder only; files in the install-folder
        /// plugins directory are never touched by this handler.
        /// </summary>
        private async Task HandleDeletePluginAsset(string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                if (!user.IsAdmin) { await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Admins only\"}"); return; }

                var query = HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty);
                string pluginId = Path.GetFileName(query["id"]); // Sanitize
                string filePath = query["file"];

                if (string.IsNullOrEmpty(pluginId) || string.IsNullOrEmpty(filePath)) { await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Missing id or file\"}"); return; }

                string pluginDir = Path.Combine(PLUGIN_CONFIG_DIR, pluginId);
                string dynamicPath = string.Empty;

                // Block path traversal on delete
                try
                {
                    // The same resolver used for upload and download confines the target to the
                    // plugin's folder, and its UnauthorizedAccessException is turned into 403
                    // below.
                    dynamicPath = ResolveAndValidatePath(pluginDir, filePath);
                }
                catch (UnauthorizedAccessException)
                {
                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Invalid path\"}"); return;
                }

                // DELETE LOGIC: Only delete if it exists in the dynamic folder.

                if (File.Exists(dynamicPath))
                {
                    File.Delete(dynamicPath);
                    await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
                }
                else
                {
                    // A file that exists only in the install folder also returns 404, since only
                    // the dynamic path is checked.
                    await WriteResponse(writer, "404 Not Found", "application/json", "{\"error\":\"Asset not found in dynamic storage\"}");
                }
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("REST API - Error DeletePluginAsset: " + ex.Message, false); await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"" + ex.Message + "\"}"); }
        }
        #endregion Plugin

        #region principalIdentity

        /// <summary>
        /// Returns all users from the security manager, copying each into a UserResponse so only
        /// Name, Sid, IsAdmin and Roles are serialized.
        /// </summary>
        private async Task HandleGetUsers(StreamWriter writer)
        {
            try
            {
                var responseList = _SmartRCControllerBackground.SecurityManager.GetAllUsers().Select(u => new QuadeVik.SmartRCController.RestServer.Model.UserResponse { Name = u.Name, Sid = u.Sid, IsAdmin = u.IsAdmin, Roles = u.Roles }).ToList();
                string jsonResponse = JsonConvert.SerializeObject(new QuadeVik.SmartRCController.RestServer.Model.ApiJsonResponse<List<QuadeVik.SmartRCController.RestServer.Model.UserResponse>> { Status = "success", ServerData = responseList }, Formatting.Indented);
                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Error getting users: " + ex.Message, false);
                // Errors are wrapped in the same ApiJsonResponse envelope as success, with Status
                // "error" and the exception message in Errors.
                var errorResponse = new QuadeVik.SmartRCController.RestServer.Model.ApiJsonResponse<object> { Status = "error", Errors = ex.Message };
                await WriteResponse(writer, "500 Internal Server Error", "application/json", JsonConvert.SerializeObject(errorResponse));
            }
        }

        /// <summary>
        /// Returns all roles projected to RoleResponse with Id, Name and IsAdmin, using the same
        /// success and error envelope as the user listing.
        /// </summary>
        private async Task HandleGetRoles(StreamWriter writer)
        {
            try
            {
                var responseList = _SmartRCControllerBackground.SecurityManager.GetAllRoles().Select(r => new QuadeVik.SmartRCController.RestServer.Model.RoleResponse { Id = r.Id, Name = r.Name, IsAdmin = r.IsAdmin }).ToList();
                string jsonResponse = JsonConvert.SerializeObject(new QuadeVik.SmartRCController.RestServer.Model.ApiJsonResponse<List<QuadeVik.SmartRCController.RestServer.Model.RoleResponse>> { Status = "success", ServerData = responseList }, Formatting.Indented);
                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - Error getting roles: " + ex.Message, false);
                var errorResponse = new QuadeVik.SmartRCController.RestServer.Model.ApiJsonResponse<object> { Status = "error", Errors = ex.Message };
                await WriteResponse(writer, "500 Internal Server Error", "application/json", JsonConvert.SerializeObject(errorResponse));
            }
        }
        #endregion principalIdentity

        #region NEW LIVE ENDPOINTS
        /// <summary>
        /// Builds a one-time snapshot of every configured controller with its monitors and returns
        /// it as compact JSON; the same projection is rebuilt on each tick of HandleGetLiveStream.
        /// </summary>
        private async Task HandleGetLiveStatus(Dictionary<string, string> headers, StreamWriter writer)
        {
            try
            {
                var rcData = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.Select(rc => new
                {
                    Id = rc.rcControllerInstanceId,
                    Name = rc.Name,
                    ConnectionOK = rc.ConnectionOK,
                    MonitorAmount = rc.MonitorAmount,
                    CurrentDisplayStatus = rc.CurrentDisplayStatus == null ? null : new
                    {
                        Monitors = rc.CurrentDisplayStatus.Monitors.Select(m =>
                        {
                            // CheckPlaybackFingerprint is called per monitor with the controller
                            // name, monitor id and items; when it returns null, AlarmId and
                            // PreviousState serialize as null.
                            var fp = CheckPlaybackFingerprint(rc.Name, m.Id, m.Items); return new { m.Id, m.ViewId, m.ViewName, m.Items, m.LayoutInfo, m.CanGoBack, m.CanGoForward, AlarmId = fp?.AlarmId, PreviousState = fp?.PreviousState };
                        }).ToList()
                    }
                }).ToList();
                string jsonResponse = JsonConvert.SerializeObject(new { status = "success", data = rcData }, Formatting.None);
                await WriteResponse(writer, "200 OK", "application/json", jsonResponse);
            }
            catch (Exception ex) { await WriteResponse(writer, "500 Internal Error", "application/json", "{\"error\":\"" + ex.Message + "\"}"); }
        }

        /// <summary>
        /// Keeps the connection open as a server-sent event stream, sending the controller snapshot
        /// once per second but only when it differs from the last one sent.
        /// </summary>
        private async Task HandleGetLiveStream(TcpClient client, Dictionary<string, string> headers, StreamWriter writer)
        {
            try
            {
                // The SSE headers are written line by line and flushed at once so the browser
                // starts treating the response as an event stream before the first data arrives.
                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Content-Type: text/event-stream");
                await writer.WriteLineAsync("Cache-Control: no-cache");
                await writer.WriteLineAsync("Connection: keep-alive");
                await writer.WriteLineAsync("Access-Control-Allow-Origin: *"); // CORS for loopback 
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                // Starting from an empty string guarantees the first snapshot is always sent.
                string lastSentJson = "";

                // TcpClient.Connected only reflects the last socket operation, so the poll check
                // below is what actually detects a closed browser.
                while (client.Connected)
                {
                    // This prevents dead SSE connections from stranding Ultimate Clients when they navigate away.

                    if (client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0)
                    {
                        // Poll reporting readable with zero bytes available is the standard socket
                        // sign that the peer has closed its side.
                        break; // The browser closed the connection.
                    }

                    // The projection is rebuilt on every pass so changes in connection state,
                    // displays or fingerprints show up within about one interval.
                    var rcData = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList.Select(rc => new
                    {
                        Id = rc.rcControllerInstanceId,
                        Name = rc.Name,
                        ConnectionOK = rc.ConnectionOK,
                        MonitorAmount = rc.MonitorAmount,
                        CurrentDisplayStatus = rc.CurrentDisplayStatus == null ? null : new
                        {
                            Monitors = rc.CurrentDisplayStatus.Monitors.Select(m =>
                            {
                                var fp = CheckPlaybackFingerprint(rc.Name, m.Id, m.Items);
                                return new { m.Id, m.ViewId, m.ViewName, m.Items, m.LayoutInfo, m.CanGoBack, m.CanGoForward, AlarmId = fp?.AlarmId, PreviousState = fp?.PreviousState };
                            }).ToList()
                        }
                    }).ToList();
                    var responseObj = new { status = "success", data = rcData };

                    string finalJsonResponse = JsonConvert.SerializeObject(responseObj, Formatting.None);
                    // Comparing serialized strings suppresses duplicate events; an unchanged state
                    // sends nothing, and each event is framed as "data: " plus the JSON and a
                    // blank line.
                    if (finalJsonResponse != lastSentJson)
                    {
                        await writer.WriteAsync("data: " + finalJsonResponse + "\n\n");
                        await writer.FlushAsync();
                        lastSentJson = finalJsonResponse;
                    }

                    // Polling interval to avoid flooding the server.
                    await Task.Delay(1000);
                }
            }
            catch (IOException)
            {
                // The client disconnected (closed browser/clicked stop); this is not an error for the stream.
            }
            catch (Exception ex) { Logging.Logging.getLoggingInstance().printOut("SSE Stream Error: " + ex.Message, false); }
        }
        #endregion NEW LIVE ENDPOINTS
    }
}
