/*
 * Serves the REST endpoints for object metadata and item status, plus helpers for playback
 * fingerprints and layout index mapping. The POST handlers follow one pattern. Each finds
 * Content-Length case-insensitively and returns silently when it is missing or not an integer.
 * Bodies over a per-endpoint cap get a 413; otherwise the JSON body is read, the handler acts
 * through a static broker and replies with compact JSON, and any exception is logged and answered
 * with 500. Posted metadata is checked against MetadataSubscriptionBroker's current camera
 * subscriptions before it is raised on the static OnMetadataReceived event.
 * ItemStatusSubscriptionBroker decides which items the item-status subscribe and
 * HandleGetAllStates paths report.
 */
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using QuadeVik.SmartRCController.Logging;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        /// <summary>
        /// Decides whether the stored playback fingerprint for a remote-control name and monitor
        /// still matches the monitor's items. Every camera in the fingerprint needs a matching
        /// "playloop" item; if all match, the entry is marked established and returned. Otherwise
        /// an established entry is dropped, while a newer one survives a 5-second grace period.
        /// Returns null when no entry exists or it was dropped; an empty CameraFingerprints set
        /// matches trivially.
        /// </summary>
        private PlaybackFingerprint CheckPlaybackFingerprint(string currentRcName, int currentMonIdx, List<ViewItem> currentItems)
        {
            // A null list is treated as empty, so any fingerprint with at least one camera fails
            // to match instead of throwing.
            if (currentItems == null) currentItems = new List<ViewItem>();
            // The key joins name and monitor index with an underscore, e.g. "RC1" and 3 give
            // "RC1_3"; it has to equal the key the fingerprint was stored under.
            string key = string.Format("{0}_{1}", currentRcName, currentMonIdx);
            if (_playbackFingerprints.TryGetValue(key, out PlaybackFingerprint pending))
            {
                bool allMatchingPlayloops = true;

                // Each stored camera needs its own match; the first camera without one ends the
                // scan as a failure.
                foreach (var kvp in pending.CameraFingerprints)
                {
                    bool foundMatch = false;
                    foreach (var item in currentItems)
                    {
                        // Only playloop items count; an item of another type with the same Id is
                        // ignored.
                        if (item.Type == "playloop" && item.Id == kvp.Key)
                        {
                            // A stored time of DateTime.MinValue or an item with no playback time
                            // leaves nothing to compare, so the camera's presence alone counts as
                            // a match.
                            if (kvp.Value == DateTime.MinValue || item.PlaybackTime == null)
                            {
                                foundMatch = true;
                                break;
                            }

                            DateTime currentLocalTime = item.PlaybackTime.Value;
                            // Both times are converted to UTC before subtracting, so a Local and a
                            // Utc value describing the same instant give a zero difference.
                            TimeSpan diff = currentLocalTime.ToUniversalTime() - kvp.Value.ToUniversalTime();
                            double diffSecs = Math.Abs(diff.TotalSeconds);

                            // Accepts a gap within 10 seconds, or within 10 seconds of any whole
                            // number of hours. Example: 3605 s gives 3605 % 3600 = 5, a match;
                            // 7195 s gives 3595, which is at least 3590, a match; 1800 s gives
                            // 1800, no match.
                            if (diffSecs <= 10.0 || (diffSecs % 3600.0) <= 10.0 || (diffSecs % 3600.0) >= 3590.0)
                            {
                                foundMatch = true;
                                break;
                            }
                        }
                    }
                    if (!foundMatch)
                    {
                        allMatchingPlayloops = false;
                        break;
                    }
                }

                // Once an entry is marked established, a later mismatch removes it at once instead
                // of granting the grace period.
                if (allMatchingPlayloops)
                {
                    pending.IsEstablished = true;
                    return pending;
                }
                else
                {
                    if (pending.IsEstablished)
                    {
                        _playbackFingerprints.TryRemove(key, out _);
                        return null;
                    }
                    
                    // A mismatch within 5 seconds of CreatedAt still returns the entry; after that
                    // it is discarded. The age is measured against UtcNow, so CreatedAt has to
                    // hold a UTC time or the age is off by the local offset.
                    if ((DateTime.UtcNow - pending.CreatedAt).TotalSeconds < 5.0)
                    {
                        return pending;
                    }
                    _playbackFingerprints.TryRemove(key, out _);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Translates a frontend-compatible index (which ignores EmptyItem placeholders)
        /// back to the actual index in the native Milestone LayoutInfo array.
        /// </summary>
        private int TranslateToMilestoneIndex(SmartRCControllerInstance rcInstance, int monitorId, int frontendIndex)
        {
            // A null rcInstance or monitor, or a monitor without LayoutInfo, falls back to
            // returning the frontend index unchanged.
            var monitor = rcInstance?.GetRawMonitorStatus(monitorId);
            if (monitor?.LayoutInfo == null) return frontendIndex;

            int currentFrontendValidItem = 0;
            for (int ins = 0; ins < monitor.LayoutInfo.Count; ins++)
            {
                var r = monitor.LayoutInfo[ins];
                // A rectangle at (-1,-1) with size 1x1 marks an empty placeholder slot; only the
                // other slots are counted as frontend positions.
                bool isEmptyItem = r.X == -1 && r.Y == -1 && r.W == 1 && r.H == 1;
                if (!isEmptyItem)
                {
                    // Example: slots [A, empty, B, C] with frontendIndex 1 skip the placeholder
                    // and return 2, and frontendIndex 2 returns 3.
                    if (currentFrontendValidItem == frontendIndex)
                    {
                        return ins;
                    }
                    currentFrontendValidItem++;
                }
            }
            // An index past the last real slot is returned unchanged rather than clamped.
            return frontendIndex;
        }

        /// <summary>
        /// Raised with a JSON string: either the caller's original body for a single object or a
        /// compact re-serialized array of the subscribed entries. Being static, its handlers are
        /// shared by every server instance.
        /// </summary>
        public static event Action<string> OnMetadataReceived;

        
        private async Task HandlePostMetadata(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                // Non-admin callers get 403 before any of the body is read.
                if (!user.IsAdmin)
                {
                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Admins only\"}");
                    return;
                }
                var contentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                // A missing or non-integer Content-Length ends the request with no response
                // written at all.
                if (contentLengthHeader == null || !int.TryParse(headers[contentLengthHeader], out int length)) return;
                // Payload size cap: reject oversized metadata payloads (max 5MB)
                if (length > 5 * 1024 * 1024)
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Payload exceeds limit\"}");
                    return;
                }
                string body = await ReadJsonBodyAsync(reader, length);
                JToken parsedToken;
                // Malformed JSON gets a 400 here rather than the generic 500 from the outer catch.
                try { parsedToken = JToken.Parse(body); }
                catch { await WriteResponse(writer, "400 Bad Request", "application/json", "{\"error\":\"Invalid JSON format.\"}"); return; }

                if (parsedToken is JArray jArray)
                {
                    // Bulk array - filter per-object
                    JArray filtered = new JArray();
                    foreach (var obj in jArray)
                    {
                        // PascalCase CameraId is tried first and camelCase only when it is absent;
                        // entries with neither are dropped.
                        var camId = (obj["CameraId"] ?? obj["cameraId"])?.ToString();
                        if (camId != null && MetadataSubscriptionBroker.IsCameraCurrentlySubscribed(camId))
                            filtered.Add(obj);
                    }
                    // Listeners are notified only when at least one entry survived filtering, but
                    // the caller gets success either way.
                    if (filtered.Count > 0)
                    {
                        OnMetadataReceived?.Invoke(filtered.ToString(Newtonsoft.Json.Formatting.None));
                    }
                    await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
                }
                else
                {
                    var camId = (parsedToken["CameraId"] ?? parsedToken["cameraId"])?.ToString();
                    // An unsubscribed camera still gets a 200, with a distinct
                    // "ignored_unsubscribed" status instead of "success".
                    if (!MetadataSubscriptionBroker.IsCameraCurrentlySubscribed(camId))
                    {
                        await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"ignored_unsubscribed\"}");
                        return;
                    }
                    // The single object is forwarded as the original text, not re-serialized, so
                    // its formatting reaches listeners unchanged.
                    OnMetadataReceived?.Invoke(body);
                    await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"success\"}");
                }
            }
            catch (Exception ex)
            {
               // Only the exception message is logged; the client always sees the same fixed error
               // body.
               Logging.Logging.getLoggingInstance().printOut($"REST API - Error receiving metadata: {ex.Message}", true);
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Admin-only endpoint with a 2 MB cap. A provider reports the camera ids it can serve and
        /// gets back the broker's subscription version, subscribed camera ids and playback
        /// sessions.
        /// </summary>
        private async Task HandlePostMetadataProviderSync(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                if (!user.IsAdmin)
                {
                    await WriteResponse(writer, "403 Forbidden", "application/json", "{\"error\":\"Admins only\"}");
                    return;
                }
                var contentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (contentLengthHeader == null || !int.TryParse(headers[contentLengthHeader], out int length)) return;
                if (length > 2 * 1024 * 1024)
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Payload exceeds limit\"}");
                    return;
                }

                string body = await ReadJsonBodyAsync(reader, length);
                // Unlike HandlePostMetadata, a parse failure here is not caught locally, so bad
                // JSON falls to the outer catch and returns 500.
                var obj = Newtonsoft.Json.Linq.JObject.Parse(body);
                var providerId = (obj["ProviderId"] ?? obj["providerId"])?.ToString();
                // A missing KnownSubscriptionVersion defaults to -1 and a missing WaitTimeoutMs to
                // 15000; both reach the broker with no range check here.
                long knownVersion = (obj["KnownSubscriptionVersion"] ?? obj["knownSubscriptionVersion"])?.Value<long>() ?? -1;
                int waitTimeout = (obj["WaitTimeoutMs"] ?? obj["waitTimeoutMs"])?.Value<int>() ?? 15000;

                var availableCameraIds = new List<string>();
                var jArrAvailable = (obj["AvailableCameraIds"] ?? obj["availableCameraIds"]) as Newtonsoft.Json.Linq.JArray;
                if (jArrAvailable != null)
                {
                    foreach (var t in jArrAvailable)
                    {
                        var s = t?.ToString();
                        // Null, empty and whitespace-only ids are skipped, so the list handed on
                        // may be empty.
                        if (!string.IsNullOrWhiteSpace(s)) availableCameraIds.Add(s);
                    }
                }

                // The broker call is awaited, so no response is written until
                // HandleProviderSyncAsync completes.
                var (version, cameraIds, playbackSessions) = await MetadataSubscriptionBroker.HandleProviderSyncAsync(providerId, availableCameraIds, knownVersion, waitTimeout);

                // JArray.FromObject serializes the session objects with Newtonsoft's default
                // settings.
                var response = new Newtonsoft.Json.Linq.JObject
                {
                    ["SubscriptionVersion"] = version,
                    ["SubscribedCameraIds"] = new Newtonsoft.Json.Linq.JArray(cameraIds),
                    ["PlaybackSessions"] = Newtonsoft.Json.Linq.JArray.FromObject(playbackSessions)
                };

                await WriteResponse(writer, "200 OK", "application/json", response.ToString(Newtonsoft.Json.Formatting.None));
            }
            catch (Exception ex)
            {
               Logging.Logging.getLoggingInstance().printOut($"REST API - Error in provider-sync: {ex.Message}", true);
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Passes a frontend client's metadata subscription to the broker: cameras, playback
        /// controls, search cameras and class and color filters. Replies with the broker's mode
        /// flag and available cameras. Unlike the two handlers above, it takes no user and does no
        /// admin check.
        /// </summary>
        private async Task HandlePostMetadataSubscribe(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            try
            {
                var subscribeContentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (subscribeContentLengthHeader == null || !int.TryParse(headers[subscribeContentLengthHeader], out int length)) return;
                // Payload size cap: reject oversized subscribe requests (max ~500KB JSON)
                if (length > 512 * 1024)
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Payload exceeds limit\"}");
                    return;
                }
                string body = await ReadJsonBodyAsync(reader, length);
                var obj = Newtonsoft.Json.Linq.JObject.Parse(body);
                string clientId = (obj["ClientId"] ?? obj["clientId"])?.ToString();
                // Defaults when absent: not playback, action "play", speed 1.0, sequence 0 and a
                // 120-minute timeline span. SeekTimeUtc stays a raw string or null here.
                bool isPlayback = (obj["IsPlayback"] ?? obj["isPlayback"])?.Value<bool>() ?? false;
                string playbackAction = (obj["PlaybackAction"] ?? obj["playbackAction"])?.ToString() ?? "play";
                double playbackSpeed = (obj["PlaybackSpeed"] ?? obj["playbackSpeed"])?.Value<double>() ?? 1.0;
                string seekTime = (obj["SeekTimeUtc"] ?? obj["seekTimeUtc"])?.ToString();
                long commandSeq = (obj["CommandSeq"] ?? obj["commandSeq"])?.Value<long>() ?? 0;
                int timelineSpanMinutes = (obj["TimelineSpanMinutes"] ?? obj["timelineSpanMinutes"])?.Value<int>() ?? 120;

                // Captures obj and reads an array under either name, keeping non-blank entries. A
                // value that is not an array is treated as missing and yields an empty list.
                List<string> ParseStringList(string key, string altKey)
                {
                    var list = new List<string>();
                    var jArr = (obj[key] ?? obj[altKey]) as Newtonsoft.Json.Linq.JArray;
                    if (jArr != null) foreach (var t in jArr) { var s = t?.ToString(); if (!string.IsNullOrWhiteSpace(s)) list.Add(s); }
                    return list;
                }

                var cameraIds = ParseStringList("CameraIds", "cameraIds");
                var searchCameraIds = ParseStringList("SearchCameraIds", "searchCameraIds");
                var allowedClasses = ParseStringList("AllowedClasses", "allowedClasses");
                var allowedColors = ParseStringList("AllowedColors", "allowedColors");

                // clientId is null when the body omits it; it is passed on without a check here.
                MetadataSubscriptionBroker.UpdateFrontendSubscription(clientId, cameraIds, isPlayback, playbackAction, playbackSpeed, seekTime, commandSeq,
                    searchCameraIds, allowedClasses, allowedColors, timelineSpanMinutes);

                // The reply is built after the update, so metadataModeOn and availableCameraIds
                // are read after this subscription was applied.
                var resp = new Newtonsoft.Json.Linq.JObject
                {
                    ["status"] = "ok",
                    ["metadataModeOn"] = MetadataSubscriptionBroker.IsMetadataModeOn,
                    ["availableCameraIds"] = new Newtonsoft.Json.Linq.JArray(MetadataSubscriptionBroker.GetAllAvailableCameraIds())
                };

                await WriteResponse(writer, "200 OK", "application/json", resp.ToString(Newtonsoft.Json.Formatting.None));
            }
            catch (Exception ex)
            {
               Logging.Logging.getLoggingInstance().printOut($"REST API - Error in metadata subscribe: {ex.Message}", true);
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Hands a client's list of item ids to ItemStatusSubscriptionBroker, with a 1 MB cap. It
        /// takes no user and does no admin check.
        /// </summary>
        private async Task HandlePostItemStatusSubscribe(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            try
            {
                var statuscontentLengthHeader = headers.Keys.FirstOrDefault(k => k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase));
                if (statuscontentLengthHeader == null || !int.TryParse(headers[statuscontentLengthHeader], out int length)) return;
                // Payload size cap: reject oversized subscribe requests (max ~1MB JSON)
                if (length > 1024 * 1024)
                {
                    await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"error\":\"Payload exceeds limit\"}");
                    return;
                }
                string body = await ReadJsonBodyAsync(reader, length);
                var obj = Newtonsoft.Json.Linq.JObject.Parse(body);
                string clientId = (obj["ClientId"] ?? obj["clientId"])?.ToString();
                var itemIds = new List<string>();
                var jArr = (obj["ItemIds"] ?? obj["itemIds"]) as Newtonsoft.Json.Linq.JArray;
                // Ids are kept as strings; blank entries are dropped.
                if (jArr != null) foreach (var t in jArr) { var s = t?.ToString(); if (!string.IsNullOrWhiteSpace(s)) itemIds.Add(s); }

                ItemStatusSubscriptionBroker.UpdateClientSubscription(clientId, itemIds);

                // Trigger a refresh so newly subscribed items report their state
                QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance.RefreshDirtySubscribedItemsAsync();

                // The refresh call above is not awaited, so this 200 can be written before the
                // refresh finishes.
                await WriteResponse(writer, "200 OK", "application/json", "{\"status\":\"ok\"}");
            }
            catch (Exception ex)
            {
               Logging.Logging.getLoggingInstance().printOut($"REST API - Error in itemstatus subscribe: {ex.Message}", true);
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\"}");
            }
        }

        /// <summary>
        /// Builds a flat JSON array of {Type, Id, Status} objects from the status caches and the
        /// plugin's configured abstract and IO items. Items that ItemStatusSubscriptionBroker does
        /// not report as subscribed are left out.
        /// </summary>
        private async Task HandleGetAllStates(StreamWriter writer)
        {
            var req = QuadeVik.SmartRCController.StatusAPI.SystemStatusRequest.getInstance();

            var results = new List<object>();

            // Each subscribed camera contributes six entries, one per state flag.
            foreach (var kvp in req.CameraStatesCache)
            {
                var camId = kvp.Key;
                if (!ItemStatusSubscriptionBroker.IsItemSubscribed(camId))
                    continue;

                var state = kvp.Value;
                results.Add(new { Type = "Camera_Recording", Id = camId, Status = state.IsRecording ? 1 : 0 });
                // Camera_Error uses -1 for an error and 1 for none, unlike the other flags, which
                // use 1 and 0.
                results.Add(new { Type = "Camera_Error", Id = camId, Status = state.HasError ? -1 : 1 });
                results.Add(new { Type = "Camera_Started", Id = camId, Status = state.IsStarted ? 1 : 0 });
                results.Add(new { Type = "Camera_Live", Id = camId, Status = state.IsLiveRequested ? 1 : 0 });
                
                results.Add(new { Type = "Camera_Motion", Id = camId, Status = state.IsMotion ? 1 : 0 });
                results.Add(new { Type = "Camera_PTZ", Id = camId, Status = state.IsPtz ? 1 : 0 });
                }

            foreach (var kvp in req.OutputStatesCache)
                {
                var id = kvp.Key;
                if (!ItemStatusSubscriptionBroker.IsItemSubscribed(id))
                    continue;
                // Output and input caches hold booleans, mapped to 1 or 0.
                results.Add(new { Type = "Output", Id = id, Status = kvp.Value ? 1 : 0 });
                }

            foreach (var kvp in req.InputStatesCache)
            {
                var id = kvp.Key;
                if (!ItemStatusSubscriptionBroker.IsItemSubscribed(id))
                    continue;
                results.Add(new { Type = "Input", Id = id, Status = kvp.Value ? 1 : 0 });
                }

            // Abstract Items
            foreach (var deviceItem in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartAbstractItemPluginID, null, SmartRCControllerDefinition.SmartAbstractDeviceKind))
            {
                // Abstract items are found by walking each configured device of the plugin and
                // then that device's items of the item kind; Id is the item's ObjectId as a
                // string.
                foreach (var abItem in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartAbstractItemPluginID, deviceItem, SmartRCControllerDefinition.SmartAbstractItemKind))
                {
                    if (!ItemStatusSubscriptionBroker.IsItemSubscribed(abItem.FQID.ObjectId))
                        continue;
                    // Status is whatever getItemActivationStatusOf returns; no 0/1 mapping is
                    // applied here.
                    var curStatus = StatusAPI.EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(abItem);
                    results.Add(new { Type = "AbstractItem", Id = abItem.FQID.ObjectId.ToString(), Status = curStatus });
                }
            }

            // IO Device outputs/inputs
            foreach (var deviceItem10010 in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, null, SmartRCControllerDefinition.SmartIODeviceKind))
            {
                // The same two-level walk over IO devices yields DeviceIOOutput and DeviceIOInput
                // entries.
                foreach (var outputIO in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, deviceItem10010, SmartRCControllerDefinition.SmartIODeviceOutputKind))
                {
                    if (!ItemStatusSubscriptionBroker.IsItemSubscribed(outputIO.FQID.ObjectId))
                        continue;
                    var curStatus = StatusAPI.EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(outputIO);
                    results.Add(new { Type = "DeviceIOOutput", Id = outputIO.FQID.ObjectId.ToString(), Status = curStatus });
                }
                foreach (var ins in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, deviceItem10010, SmartRCControllerDefinition.SmartIODeviceInputKind))
                {
                    if (!ItemStatusSubscriptionBroker.IsItemSubscribed(ins.FQID.ObjectId))
                        continue;
                    var curStatus = StatusAPI.EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(ins);
                    results.Add(new { Type = "DeviceIOInput", Id = ins.FQID.ObjectId.ToString(), Status = curStatus });
                }
            }

            // Unlike the other handlers, this writes the status line and headers directly,
            // including Access-Control-Allow-Origin: *.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(results);
            await writer.WriteLineAsync("HTTP/1.1 200 OK");
            await writer.WriteLineAsync("Content-Type: application/json");
            // Content-Length counts UTF-8 bytes, not characters: an id containing "é" adds 2 bytes
            // for 1 character. The header matches the body only if the writer also encodes as
            // UTF-8.
            await writer.WriteLineAsync($"Content-Length: {Encoding.UTF8.GetByteCount(json)}");
            await writer.WriteLineAsync("Access-Control-Allow-Origin: *");
            // The blank line ends the headers; the body follows with no trailing newline, so its
            // size equals Content-Length.
            await writer.WriteLineAsync();
            await writer.WriteAsync(json);
            // Flushing pushes the buffered response out; without it the client could wait on data
            // still held in the writer.
            await writer.FlushAsync();
        }
    }
}
