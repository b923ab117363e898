using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using QuadeVik.SmartRCController.StatusAPI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Formatting = Newtonsoft.Json.Formatting;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        #region Request helpers

        /// <summary>
        /// Reads and deserializes the JSON body. Answers 411, 413 or 400 itself and then returns
        /// null, so the caller only has to stop.
        /// </summary>
        private async Task<T> ReadPayloadAsync<T>(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer) where T : class
        {
            if (!headers.TryGetValue("Content-Length", out string lenStr) || !int.TryParse(lenStr, out int len) || len <= 0)
            {
                await WriteResponse(writer, "411 Length Required", "application/json", "{\"status\":\"error\",\"message\":\"Missing or invalid Content-Length header\"}");
                return null;
            }
            if (len > 5242880)
            {
                await WriteResponse(writer, "413 Payload Too Large", "application/json", "{\"status\":\"error\",\"message\":\"Payload exceeds limit\"}");
                return null;
            }

            T payload = null;
            string error = "Empty payload";
            try
            {
                payload = JsonConvert.DeserializeObject<T>(await ReadJsonBodyAsync(reader, len));
            }
            catch (JsonException jsonEx)
            {
                error = jsonEx.Message;
            }
            if (payload == null)
            {
                await WriteResponse(writer, "400 Bad Request", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "Invalid payload.", details = error }));
            }
            return payload;
        }

        /// <summary>The SmartRC instance by name; answers 404 (as playbackcommand does) and returns null when there is none.</summary>
        private async Task<SmartRCControllerInstance> FindSmartRCOrReplyAsync(string smartRCName, StreamWriter writer)
        {
            var targetSmartRC = string.IsNullOrEmpty(smartRCName) ? null : _SmartRCControllerBackground.Config.GetSmartRCInstanceFromName(smartRCName);
            if (targetSmartRC == null)
            {
                var errObj = JsonConvert.SerializeObject(new { status = "received", message = "SmartRC " + smartRCName + " not found!", data = new { status = "error", message = "Target missing", details = "The requested SmartRC instance is offline or does not exist." } }, Formatting.Indented);
                await WriteResponse(writer, "404 Not Found", "application/json", errObj);
            }
            return targetSmartRC;
        }

        /// <summary>
        /// Answers with the SmartRC's videowallcommand reply read as success or failure; like
        /// playbackcommand the reply is 200 either way and the outcome is in data.status.
        /// </summary>
        private async Task WriteSmartRCResultAsync(StreamWriter writer, string vwResponse, string extraErrors = "")
        {
            bool isSuccess = false;
            string text = "SmartRC returned an empty response.";
            try
            {
                if (!String.IsNullOrWhiteSpace(vwResponse))
                {
                    XmlDocument doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(vwResponse);
                    XmlNode responseNode = doc.SelectSingleNode("//videowallcommand/response");
                    text = responseNode == null ? "Invalid XML format: Missing <response success='...'> node." : responseNode.InnerText.Trim();
                    if (responseNode?.Attributes["success"] != null)
                        bool.TryParse(responseNode.Attributes["success"].InnerText, out isSuccess);
                }
            }
            catch (Exception xmlEx)
            {
                text = "Failed to parse SmartRC response: " + xmlEx.Message;
            }

            var innerData = isSuccess
                ? (object)new { status = "success", message = "", details = "The command was successful.", content = text }
                : new { status = "error", message = text, details = "Command failed!" };
            string replyPayload = JsonConvert.SerializeObject(new { status = "received", message = extraErrors, data = innerData }, Formatting.Indented);
            await WriteResponse(writer, "200 OK", "application/json", replyPayload);
        }

        /// <summary>A camera by id, by exact name or by its shortcut number; null when none matches.</summary>
        private Item ResolveCamera(CameraIdentifierType type, string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            if (type == CameraIdentifierType.ID)
                return Guid.TryParse(value, out Guid id) ? VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.Camera) : null;
            if (type == CameraIdentifierType.ShortCutNumber)
                return int.TryParse(value, out int shortcut) ? _SmartRCControllerBackground.Config.GetAllCameras().FirstOrDefault(c => new TaggedShortCutItem(c).ShortCut == shortcut) : null;
            Guid cameraId = _SmartRCControllerBackground.Config.GetCameraByName(value);
            return cameraId == Guid.Empty ? null : VideoOS.Platform.Configuration.Instance.GetItem(cameraId, Kind.Camera);
        }

        /// <summary>
        /// The requested cameras as view items (preset, live or playback loop, cell index); cameras
        /// that cannot be found are named in errors and left out.
        /// </summary>
        private List<Object> BuildCameraViewItems(List<Camera> cameras, List<string> errors, Func<int, int> cellIndex)
        {
            List<Object> items = new List<Object>();
            foreach (Camera camera in cameras ?? new List<Camera>())
            {
                Item camItem = ResolveCamera(camera.IdentifierType, camera.IdentifierValue);
                if (camItem == null)
                {
                    errors.Add("Camera " + camera.IdentifierValue + " not found!");
                    continue;
                }
                MapPresetCam presetCam = camera.PresetIdentifier == PresetIdentifierType.ID && Guid.TryParse(camera.PresetIdentifierValue, out Guid presetId)
                    ? new MapPresetCam(camItem.FQID.ObjectId, presetId)
                    : new MapPresetCam(camItem.FQID.ObjectId, camera.PresetIdentifierValue);
                presetCam.IsLiveView = !camera.IsPlayback;
                presetCam.PlaybackTime = camera.PlaybackTime ?? DateTime.MinValue;
                presetCam.PlaybackLoopTime = camera.LoopTime;
                presetCam.ViewIntemIndex = cellIndex(camera.ViewItemIndex ?? items.Count);
                items.Add(presetCam);
            }
            return items;
        }

        /// <summary>
        /// Shows a recorded monitor state again: its items become a view point in the server layout
        /// with the same visible cells, or in the automatic layout when no layout matches.
        /// </summary>
        private async Task<string> SendMonitorStateAsync(SmartRCControllerInstance rcInstance, int monitorIndex, Guid viewId, string viewName, List<ViewItem> items, List<RectangleInfo> layoutInfo)
        {
            items = items ?? new List<ViewItem>();
            List<RectangleInfo> cells = (layoutInfo ?? new List<RectangleInfo>()).Where(r => !(r.X == -1 && r.Y == -1 && r.W == 1 && r.H == 1)).ToList();
            CustomViewLayout layout = ViewLayoutsConfiguration.Instance.AllLayouts.FirstOrDefault(l => l.Rectangles.Length == cells.Count && cells.Count > 0
                    && l.Rectangles.Select((r, i) => r.X == cells[i].X && r.Y == cells[i].Y && r.Width == cells[i].W && r.Height == cells[i].H).All(same => same))
                ?? ViewLayoutsConfiguration.getAutoCalculatedLayout(Math.Max(items.Count, 1));

            List<Object> viewItems = items.Select(item =>
            {
                switch ((item.Type ?? "").ToLowerInvariant())
                {
                    case "camera":
                        return (Object)new MapPresetCam(item.Id, Guid.Empty);
                    case "playloop":
                        return new MapPresetCam(item.Id, Guid.Empty) { IsLiveView = false, PlaybackTime = item.PlaybackTime ?? DateTime.MinValue, PlaybackLoopTime = item.LoopTimeMs };
                    case "carroussel":
                        return new CarrousselViewItem(item.CarouselItems.Select(c => new CarrousselItem(c.CamId, c.TimeMs)).ToList());
                    case "html":
                        return new SpecialViewItem(item.Name ?? "") { WebSiteUrl = item.Url };
                    default:
                        // Written as an empty cell by the live view command.
                        return null;
                }
            }).ToList();

            return await rcInstance.sendViewPointREST(monitorIndex, new MapViewPoint(viewId, viewName ?? "", viewItems, layout, -1));
        }

        #endregion Request helpers

        #region Monitor and wall control

        private async Task HandlePostSendCameras(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SendCamerasPayload payload = await ReadPayloadAsync<SendCamerasPayload>(headers, reader, writer);
            if (payload == null) return;
            Logging.Logging.getLoggingInstance().printOut($"REST API - Received SendCameras ({payload.Cameras?.Count ?? 0} cameras) for {payload.SmartRCName}, Monitor {payload.MonitorIndex}", false);
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;

            List<string> errors = new List<string>();
            List<Object> items = BuildCameraViewItems(payload.Cameras, errors, index => index);
            if (items.Count == 0)
            {
                await WriteResponse(writer, "400 Bad Request", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "No camera to send.", details = string.Join(" ", errors) }));
                return;
            }

            // A playback linked to an alarm is remembered with the monitor's state before it, so the
            // live status can offer that state to restore once the playback ends.
            if (!string.IsNullOrEmpty(payload.PlaybackAlarmId))
            {
                MonitorStatus before = rcInstance.GetRawMonitorStatus(payload.MonitorIndex);
                PlaybackFingerprint fingerprint = new PlaybackFingerprint
                {
                    AlarmId = payload.PlaybackAlarmId,
                    SmartRCName = rcInstance.Name,
                    MonitorIndex = payload.MonitorIndex,
                    CreatedAt = DateTime.UtcNow,
                    PreviousState = before == null ? null : new RestoreMonitorStatePayload { smartRCName = rcInstance.Name, monitorIndex = before.Id, viewId = before.ViewId, viewName = before.ViewName, items = before.Items, LayoutInfo = before.LayoutInfo }
                };
                foreach (MapPresetCam playback in items.OfType<MapPresetCam>().Where(c => !c.IsLiveView))
                    fingerprint.CameraFingerprints[playback.CameraGuid] = playback.PlaybackTime;
                _playbackFingerprints[string.Format("{0}_{1}", rcInstance.Name, payload.MonitorIndex)] = fingerprint;
            }

            string viewName = string.Join(", ", items.OfType<MapPresetCam>().Select(c => VideoOS.Platform.Configuration.Instance.GetItem(c.CameraGuid, Kind.Camera)?.Name));
            MapViewPoint viewPoint = new MapViewPoint(Guid.Empty, viewName, items, ViewLayoutsConfiguration.getAutoCalculatedLayout(items.Count), -1);
            await WriteSmartRCResultAsync(writer, await rcInstance.sendViewPointREST(payload.MonitorIndex, viewPoint), string.Join(" ", errors));
        }

        private async Task HandlePostInsertCameras(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SendCamerasPayload payload = await ReadPayloadAsync<SendCamerasPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;

            List<string> errors = new List<string>();
            // The cell index the frontend counts skips hidden cells; the SmartRC counts all of them.
            List<Object> items = BuildCameraViewItems(payload.Cameras, errors, index => TranslateToMilestoneIndex(rcInstance, payload.MonitorIndex, index));
            MapViewPoint viewPoint = new MapViewPoint(Guid.Empty, string.Empty, items, ViewLayoutsConfiguration.getAutoCalculatedLayout(Math.Max(items.Count, 1)), -1);
            await WriteSmartRCResultAsync(writer, await rcInstance.SendInsertCamerasInViewREST(payload.MonitorIndex, viewPoint), string.Join(" ", errors));
        }

        private async Task HandlePostSendView(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SendViewPayload payload = await ReadPayloadAsync<SendViewPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;

            if (payload.IsViewPoint)
            {
                string viewPointId = string.IsNullOrEmpty(payload.ViewPointId) ? payload.IdentifierValue : payload.ViewPointId;
                MapViewPoint viewPoint = Guid.TryParse(viewPointId, out Guid id) ? _SmartRCControllerBackground.Config.getViewPointById(id) : default(MapViewPoint);
                if (viewPoint.ViewPointId == Guid.Empty)
                {
                    await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "ViewPoint " + viewPointId + " not found!" }));
                    return;
                }
                await WriteSmartRCResultAsync(writer, await rcInstance.sendViewPointREST(payload.MonitorIndex, viewPoint));
                return;
            }

            // A view id is sent as such; a name is sent for the SmartRC to select the view by name.
            if (payload.IdentifierType == ViewIdentifierType.ID)
            {
                if (!Guid.TryParse(payload.IdentifierValue, out Guid viewId))
                {
                    await WriteResponse(writer, "400 Bad Request", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "Invalid view id " + payload.IdentifierValue }));
                    return;
                }
                await WriteSmartRCResultAsync(writer, await rcInstance.sendViewREST(payload.MonitorIndex, string.Empty, viewId));
            }
            else
            {
                await WriteSmartRCResultAsync(writer, await rcInstance.sendViewREST(payload.MonitorIndex, payload.IdentifierValue, Guid.Empty));
            }
        }

        private async Task HandlePostGoToPreset(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            GotoPresetPayload payload = await ReadPayloadAsync<GotoPresetPayload>(headers, reader, writer);
            if (payload == null) return;

            Item camItem = ResolveCamera(payload.IdentifierType, payload.IdentifierValue);
            FQID presetFQID = camItem == null ? null : _SmartRCControllerBackground.Config.ResolvePresetFQID(camItem, payload.PresetIdentifier, payload.PresetIdentifierValue);
            if (presetFQID == null)
            {
                string what = camItem == null ? "Camera " + payload.IdentifierValue : "Preset " + payload.PresetIdentifierValue;
                await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = what + " not found!" }));
                return;
            }

            // Moves the camera the same way a scenario preset does.
            EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand), presetFQID);
            Logging.Logging.getLoggingInstance().printOut($"REST API - Triggered PTZ Preset '{presetFQID.ObjectIdString}' for Camera {camItem.Name}", false);
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Preset triggered", data = new { cameraId = camItem.FQID.ObjectId, presetId = presetFQID.ObjectIdString } }, Formatting.Indented));
        }

        private async Task HandlePostSelectViewItem(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SelectViewItemPayload payload = await ReadPayloadAsync<SelectViewItemPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;
            int cell = TranslateToMilestoneIndex(rcInstance, payload.MonitorIndex, payload.ViewItemIndex);
            await WriteSmartRCResultAsync(writer, await rcInstance.sendSelectViewItem(payload.MonitorIndex, cell));
        }

        private async Task HandlePostSetItemFullscreen(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SetItemFullscreenPayload payload = await ReadPayloadAsync<SetItemFullscreenPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;
            int cell = TranslateToMilestoneIndex(rcInstance, payload.MonitorIndex, payload.ViewItemIndex);
            await WriteSmartRCResultAsync(writer, await rcInstance.sendSetViewItemFullscreen(payload.MonitorIndex, cell, payload.Fullscreen));
        }

        private async Task HandlePostResetMonitor(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            ResetMonitorPayload payload = await ReadPayloadAsync<ResetMonitorPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.SmartRCName, writer);
            if (rcInstance == null) return;
            await WriteSmartRCResultAsync(writer, await rcInstance.sendNormalizeREST(payload.MonitorIndex));
        }

        private async Task HandlePostRestoreMonitorState(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            RestoreMonitorStatePayload payload = await ReadPayloadAsync<RestoreMonitorStatePayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.smartRCName, writer);
            if (rcInstance == null) return;
            _playbackFingerprints.TryRemove(string.Format("{0}_{1}", rcInstance.Name, payload.monitorIndex), out _);
            await WriteSmartRCResultAsync(writer, await SendMonitorStateAsync(rcInstance, payload.monitorIndex, payload.viewId, payload.viewName, payload.items, payload.LayoutInfo));
        }

        private async Task HandlePostMonitorHistoryNavigation(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, bool isBack)
        {
            HistoryNavigationPayload payload = await ReadPayloadAsync<HistoryNavigationPayload>(headers, reader, writer);
            if (payload == null) return;
            SmartRCControllerInstance rcInstance = await FindSmartRCOrReplyAsync(payload.smartRCName, writer);
            if (rcInstance == null) return;

            MonitorHistoryState state = isBack ? rcInstance.NavigateHistoryBack(payload.monitorIndex) : rcInstance.NavigateHistoryForward(payload.monitorIndex);
            if (state == null)
            {
                await WriteResponse(writer, "409 Conflict", "application/json", JsonConvert.SerializeObject(new { status = "error", message = isBack ? "No earlier state on this monitor." : "No later state on this monitor." }));
                return;
            }
            await WriteSmartRCResultAsync(writer, await SendMonitorStateAsync(rcInstance, state.monitorIndex, state.viewId, state.viewName, state.items, state.LayoutInfo));
        }

        #endregion Monitor and wall control

        #region Item lists and commands

        /// <summary>The site's items of the kind that the user may read (administrators see all).</summary>
        private async Task<List<Item>> GetReadableItemsAsync(IEnumerable<Item> items, SmartRCControllerSecurityManager.CachedUser user)
        {
            List<Item> readable = new List<Item>();
            foreach (Item item in items)
            {
                if (await HasReadPermissionAsync(item, user.IsAdmin, user.SID))
                    readable.Add(item);
            }
            return readable;
        }

        private static List<Item> GetSiteItemsOfKind(Guid kind)
        {
            return Configuration.SmartRCControllerConfiguration.RemoveDuplicates(
                Configuration.SmartRCControllerConfiguration.FindAllItemsOfKind(VideoOS.Platform.Configuration.Instance.GetItemsByKind(kind), kind));
        }

        private async Task WriteListResponse<T>(StreamWriter writer, List<T> list)
        {
            var response = new ApiJsonResponse<List<T>> { ServerData = list, Status = list.Count > 0 ? "success" : "received", Errors = list.Count > 0 ? string.Empty : "No items found!" };
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(response, Formatting.Indented));
        }

        private async Task HandleGetScenarios(Dictionary<string, string> headers, StreamWriter writer)
        {
            var scenarios = _SmartRCControllerBackground.Config.ScenarioViews.Select(s => new ScenarioResponse
            {
                ScenarioName = s.ScenarioName,
                ScenarioDescription = s.ScenarioDescription,
                IsManual = s.IsManualScenario,
                ScenarioId = s.ScenarioViewId
            }).ToList();
            await WriteListResponse(writer, scenarios);
        }

        private async Task HandleGetOutputs(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var outputs = (await GetReadableItemsAsync(GetSiteItemsOfKind(Kind.Output), user)).Select(i => new { Id = i.FQID.ObjectId.ToString(), Name = i.Name }).ToList();
            await WriteListResponse(writer, outputs);
        }

        private async Task HandleGetInputs(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var inputs = (await GetReadableItemsAsync(GetSiteItemsOfKind(Kind.InputEvent), user)).Select(i => new { Id = i.FQID.ObjectId.ToString(), Name = i.Name }).ToList();
            await WriteListResponse(writer, inputs);
        }

        private async Task HandleGetEvents(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var events = (await GetReadableItemsAsync(GetSiteItemsOfKind(Kind.TriggerEvent), user)).Select(i => new UserDefinedEventResponse { Id = i.FQID.ObjectId.ToString(), Name = i.Name }).ToList();
            await WriteListResponse(writer, events);
        }

        private List<string> MapContextMenuTexts(Item item)
        {
            return (EventServerMapServiceMultiServer.Instance.GetContextMenuOf(item) ?? new VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[0]).Select(m => m.Text).ToList();
        }

        private async Task HandleGetDeviceIOOutputs(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var outputs = (await GetReadableItemsAsync(_SmartRCControllerBackground.Config.GetAllDeviceIOOutputs(), user)).Select(i => new DeviceIOOutputResponse
            {
                Id = i.FQID.ObjectId.ToString(),
                Name = i.Name,
                IconBase64 = ConvertImageToBase64(EventServerMapServiceMultiServer.Instance.GetIconOf(i)),
                ContextMenuOptions = MapContextMenuTexts(i)
            }).ToList();
            await WriteListResponse(writer, outputs);
        }

        private async Task HandleGetDeviceIOInputs(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var inputs = (await GetReadableItemsAsync(_SmartRCControllerBackground.Config.GetAllDeviceIOInputs(), user)).Select(i => new DeviceIOInputResponse
            {
                Id = i.FQID.ObjectId.ToString(),
                Name = i.Name,
                IconBase64 = ConvertImageToBase64(EventServerMapServiceMultiServer.Instance.GetIconOf(i))
            }).ToList();
            await WriteListResponse(writer, inputs);
        }

        private async Task HandleGetAbstractItems(Dictionary<string, string> headers, string rawUrl, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            var items = (await GetReadableItemsAsync(_SmartRCControllerBackground.Config.GetAbstractItems(), user)).Select(i => new AbstractItemResponse
            {
                Id = i.FQID.ObjectId.ToString(),
                Name = i.Name,
                IconBase64 = ConvertImageToBase64(EventServerMapServiceMultiServer.Instance.GetIconOf(i)),
                ContextMenuOptions = MapContextMenuTexts(i)
            }).ToList();
            await WriteListResponse(writer, items);
        }

        private async Task HandleGetAlarmDefinitions(Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            await WriteListResponse(writer, _SmartRCControllerBackground.Config.GetAlarmDefinitions());
        }

        /// <summary>
        /// Runs one command on an output, device IO output, abstract item or user-defined event the
        /// way a scenario action does; the body names the item (TargetId) and the Command
        /// (Activate, Deactivate or Trigger).
        /// </summary>
        private async Task HandlePostItemCommand(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer, string kind, SmartRCControllerSecurityManager.CachedUser user)
        {
            ScenarioActionPayload payload = await ReadPayloadAsync<ScenarioActionPayload>(headers, reader, writer);
            if (payload == null) return;

            ScenarioActionType actionType = kind == "Output" ? ScenarioActionType.HardwareOutput
                : kind == "DeviceIO" ? ScenarioActionType.DeviceIOOutput
                : kind == "AbstractItem" ? ScenarioActionType.AbstractItem
                : ScenarioActionType.TriggerEvent;
            Guid itemKind = kind == "Output" ? Kind.Output
                : kind == "DeviceIO" ? SmartRCControllerDefinition.SmartIODeviceOutputKind
                : kind == "AbstractItem" ? SmartRCControllerDefinition.SmartAbstractItemKind
                : Kind.TriggerEvent;

            Item item = Guid.TryParse(payload.TargetId, out Guid targetId) ? VideoOS.Platform.Configuration.Instance.GetItem(targetId, itemKind) : null;
            if (item == null || !await HasReadPermissionAsync(item, user.IsAdmin, user.SID))
            {
                await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = kind + " " + payload.TargetId + " not found!" }));
                return;
            }

            ScenarioAction action = new ScenarioAction { Type = actionType, TargetId = targetId, TargetName = item.Name, Command = payload.Command ?? string.Empty, Payload = payload.Payload };
            Logging.Logging.getLoggingInstance().printOut($"REST API - {kind} command {action.Command} on {item.Name} by {user.UserName}", false);
            await _SmartRCControllerBackground.Config.ExecuteScenarioAction(action, user.SID);
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Command sent", data = new { id = item.FQID.ObjectId, name = item.Name, command = action.Command } }, Formatting.Indented));
        }

        #endregion Item lists and commands
    }
}
