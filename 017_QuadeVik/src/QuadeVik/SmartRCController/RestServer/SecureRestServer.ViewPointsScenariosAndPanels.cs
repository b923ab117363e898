using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        #region View layouts and view points

        private async Task HandleGetViewLayouts(Dictionary<string, string> headers, StreamWriter writer)
        {
            var layouts = ViewLayoutsConfiguration.Instance.AllLayouts.Select(l => new
            {
                Id = l.Id,
                Name = l.DisplayName,
                Rectangles = l.Rectangles.Select(r => new RectangleInfo { X = r.X, Y = r.Y, W = r.Width, H = r.Height }).ToList()
            }).ToList();
            await WriteListResponse(writer, layouts);
        }

        /// <summary>A view point is dynamic when one of its cameras is a placeholder that an alarm fills in.</summary>
        private static bool IsDynamicViewPoint(MapViewPoint viewPoint)
        {
            Guid[] placeholders = { Configuration.SmartRCControllerConfiguration.DynamicAlarmCam1, Configuration.SmartRCControllerConfiguration.DynamicRelatedCam1, Configuration.SmartRCControllerConfiguration.DynamicRelatedCam2, Configuration.SmartRCControllerConfiguration.DynamicRelatedCam3 };
            return (viewPoint.ViewPointItems ?? new List<Object>()).OfType<MapPresetCam>().Any(c => placeholders.Contains(c.CameraGuid));
        }

        private async Task HandleGetViewPoints(Dictionary<string, string> headers, StreamWriter writer)
        {
            var viewPoints = _SmartRCControllerBackground.Config.ViewPoints.Select(v => new ViewPointResponse
            {
                ViewId = v.ViewPointId,
                ViewName = v.ViewPointName,
                IsDynamic = IsDynamicViewPoint(v)
            }).ToList();
            await WriteListResponse(writer, viewPoints);
        }

        private static string QueryValue(string rawUrl, string key)
        {
            return HttpUtility.ParseQueryString(rawUrl.Contains("?") ? rawUrl.Split('?')[1] : string.Empty)[key];
        }

        /// <summary>
        /// Tile types: Camera (default), Carousel, Website (a web page in the cell) and Image (a
        /// label cell with a background image); cells left out become empty camera cells.
        /// </summary>
        private async Task HandlePostSaveViewPoint(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SaveViewPointPayload payload = await ReadPayloadAsync<SaveViewPointPayload>(headers, reader, writer);
            if (payload == null) return;
            if (string.IsNullOrWhiteSpace(payload.Name))
            {
                await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\",\"message\":\"A ViewPoint needs a name.\"}");
                return;
            }

            List<ViewPointTilePayload> tiles = (payload.Tiles ?? new List<ViewPointTilePayload>()).OrderBy(t => t.CellIndex).ToList();
            int cellCount = tiles.Count == 0 ? 0 : Math.Max(tiles.Max(t => t.CellIndex) + 1, tiles.Count);
            List<Object> items = new List<Object>();
            for (int cell = 0; cell < cellCount; cell++)
            {
                ViewPointTilePayload tile = tiles.FirstOrDefault(t => t.CellIndex == cell);
                string type = (tile?.Type ?? "Camera").ToLowerInvariant();
                if (tile != null && type == "carousel")
                {
                    items.Add(new CarrousselViewItem((tile.CarouselItems ?? new List<CarouselItemPayload>()).Select(c => new CarrousselItem(c.CameraId, c.TimeMsSeconds)).ToList()));
                }
                else if (tile != null && (type == "website" || type == "image"))
                {
                    SpecialViewItem special = new SpecialViewItem(tile.PresetName ?? string.Empty);
                    if (type == "website") special.WebSiteUrl = tile.Url ?? string.Empty;
                    else { special.WebSiteUrl = string.Empty; special.BackImageUrl = tile.Url ?? string.Empty; }
                    items.Add(special);
                }
                else
                {
                    MapPresetCam camera = tile == null ? new MapPresetCam(Guid.Empty, Guid.Empty)
                        : tile.PresetId != Guid.Empty ? new MapPresetCam(tile.CameraId, tile.PresetId) : new MapPresetCam(tile.CameraId, tile.PresetName);
                    if (tile != null)
                    {
                        camera.IsLiveView = tile.IsLiveView;
                        camera.PlaybackLoopTime = tile.PlaybackLoopTime;
                    }
                    items.Add(camera);
                }
            }

            Guid layoutId = Guid.TryParse(payload.LayoutId, out Guid parsedLayout) ? parsedLayout : Guid.Empty;
            CustomViewLayout layout = (layoutId == Guid.Empty ? null : ViewLayoutsConfiguration.Instance.getCustomLayoutById(layoutId))
                ?? ViewLayoutsConfiguration.getAutoCalculatedLayout(Math.Max(items.Count, 1));
            Guid viewPointId = Guid.TryParse(payload.Id, out Guid parsedId) && parsedId != Guid.Empty ? parsedId : Guid.NewGuid();
            MapViewPoint viewPoint = new MapViewPoint(viewPointId, payload.Name, items, layout, -1);

            if (!_SmartRCControllerBackground.Config.AddOrUpdateViewPoint(viewPoint))
            {
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\",\"message\":\"The configuration could not be saved.\"}");
                return;
            }
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "ViewPoint saved", id = viewPointId }, Formatting.Indented));
        }

        private async Task HandlePostDeleteViewPoint(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            DeleteItemPayload payload = await ReadPayloadAsync<DeleteItemPayload>(headers, reader, writer);
            if (payload == null) return;
            try
            {
                if (!Guid.TryParse(payload.Id, out Guid id) || !_SmartRCControllerBackground.Config.DeleteViewPoint(id))
                {
                    await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "ViewPoint " + payload.Id + " not found!" }));
                    return;
                }
            }
            catch (InvalidOperationException ex)
            {
                await WriteResponse(writer, "409 Conflict", "application/json", JsonConvert.SerializeObject(new { status = "error", message = ex.Message }));
                return;
            }
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "ViewPoint deleted", id = payload.Id }));
        }

        private async Task HandleGetViewPointDetails(Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            string idValue = QueryValue(rawUrl, "id");
            MapViewPoint viewPoint = Guid.TryParse(idValue, out Guid id) ? _SmartRCControllerBackground.Config.getViewPointById(id) : default(MapViewPoint);
            if (viewPoint.ViewPointId == Guid.Empty)
            {
                await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "ViewPoint " + idValue + " not found!" }));
                return;
            }

            ViewPointDetailsResponse details = new ViewPointDetailsResponse { Id = viewPoint.ViewPointId.ToString(), Name = viewPoint.ViewPointName, LayoutId = viewPoint.CustomViewLayout?.Id.ToString() };
            List<Object> items = viewPoint.ViewPointItems ?? new List<Object>();
            for (int cell = 0; cell < items.Count; cell++)
            {
                if (items[cell] is MapPresetCam camera)
                {
                    details.Tiles.Add(new ViewPointTilePayload { CellIndex = cell, CameraId = camera.CameraGuid, PresetId = camera.PresetGuid, PresetName = camera.PresetName, PlaybackLoopTime = camera.PlaybackLoopTime, IsLiveView = camera.IsLiveView });
                }
                else if (items[cell] is CarrousselViewItem carousel)
                {
                    details.Tiles.Add(new ViewPointTilePayload { CellIndex = cell, Type = "Carousel", CarouselItems = carousel.CarrousselItems.Select(c => new CarouselItemPayload { CameraId = c.CamId, TimeMsSeconds = c.TimeMsSeconds }).ToList() });
                }
                else if (items[cell] is SpecialViewItem special)
                {
                    bool isWebsite = !string.IsNullOrEmpty(special.WebSiteUrl);
                    details.Tiles.Add(new ViewPointTilePayload { CellIndex = cell, Type = isWebsite ? "Website" : "Image", Url = isWebsite ? special.WebSiteUrl : special.BackImageUrl, PresetName = special.Label?.LabelText });
                }
            }
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new ApiJsonResponse<ViewPointDetailsResponse> { ServerData = details }, Formatting.Indented));
        }

        #endregion View layouts and view points

        #region Scenarios

        private static Color ParseColor(string value, Color fallback)
        {
            try { return string.IsNullOrWhiteSpace(value) ? fallback : ColorTranslator.FromHtml(value); }
            catch (Exception) { return fallback; }
        }

        private static string GuidText(Guid id)
        {
            return id == Guid.Empty ? string.Empty : id.ToString();
        }

        /// <summary>
        /// Creates a scenario (no Id) or replaces the one with that Id. Settings left out of the body
        /// keep the scenario's current values, or the defaults a stored scenario loads with.
        /// </summary>
        private async Task HandlePostSaveScenario(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            SaveScenarioPayload payload = await ReadPayloadAsync<SaveScenarioPayload>(headers, reader, writer);
            if (payload == null) return;
            if (string.IsNullOrWhiteSpace(payload.Name))
            {
                await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\",\"message\":\"A Scenario needs a name.\"}");
                return;
            }

            var config = _SmartRCControllerBackground.Config;
            Guid scenarioId = Guid.TryParse(payload.Id, out Guid parsedId) && parsedId != Guid.Empty ? parsedId : Guid.NewGuid();
            ScenarioView existing = config.GetScenarioViewById(scenarioId);

            List<ScenarioViewMonitor> monitors = new List<ScenarioViewMonitor>();
            foreach (ScenarioMonitorPayload monitor in payload.Monitors ?? new List<ScenarioMonitorPayload>())
            {
                SmartRCControllerInstance rcInstance = config.GetSmartRCInstanceFromName(monitor.SmartRCName ?? string.Empty);
                if (rcInstance == null)
                {
                    await WriteResponse(writer, "400 Bad Request", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "SmartRC " + monitor.SmartRCName + " not found!" }));
                    return;
                }
                SmartRC_Display display = config.SmartRCDisplays.FirstOrDefault(d => d.SmartRCInstance == rcInstance && d.MonitorNumber == monitor.MonitorIndex);
                if (display == null)
                {
                    display = new SmartRC_Display(monitor.MonitorIndex, rcInstance);
                    config.SmartRCDisplays.Add(display);
                }

                Guid.TryParse(monitor.ViewId, out Guid viewId);
                MapViewPoint viewPoint = monitor.IsViewPoint ? config.getViewPointById(viewId) : new MapViewPoint();
                MapPresetCam presetCam = new MapPresetCam();
                if (Guid.TryParse(monitor.PresetCameraId, out Guid presetCameraId))
                {
                    presetCam = Guid.TryParse(monitor.PresetId, out Guid presetId) ? new MapPresetCam(presetCameraId, presetId) : new MapPresetCam(presetCameraId, monitor.PresetName);
                }
                monitors.Add(new ScenarioViewMonitor(display, viewPoint, presetCam, monitor.IsViewPoint ? Guid.Empty : viewId));
            }

            List<ScenarioAction> actions = new List<ScenarioAction>();
            foreach (ScenarioActionPayload action in payload.Actions ?? new List<ScenarioActionPayload>())
            {
                if (!Enum.TryParse(action.Type, true, out ScenarioActionType actionType))
                {
                    await WriteResponse(writer, "400 Bad Request", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "Unknown action type " + action.Type }));
                    return;
                }
                Guid.TryParse(action.TargetId, out Guid targetId);
                actions.Add(new ScenarioAction { Type = actionType, TargetId = targetId, TargetName = action.TargetName ?? string.Empty, Command = action.Command ?? string.Empty, Payload = action.Payload ?? string.Empty, UseAuth = action.UseAuth, Username = action.Username, Password = action.Password });
            }
            List<MapPresetCam> presets = (payload.Presets ?? new List<ScenarioPresetPayload>()).Select(p => new MapPresetCam(p.CameraId, p.PresetId)).ToList();

            Guid.TryParse(payload.AlarmGuid, out Guid alarmGuid);
            Guid.TryParse(payload.AlarmDefinitionId, out Guid alarmDefinitionId);
            ScenarioView scenario = new ScenarioView(
                scenarioId,
                payload.Name,
                payload.IsManual ?? existing?.IsManualScenario ?? true,
                alarmGuid,
                alarmDefinitionId,
                payload.AlarmFilterText ?? string.Empty,
                payload.IsAlarmPopupEnabled ?? existing?.IsAlarmPopupEnabled ?? alarmGuid != Guid.Empty,
                payload.Description ?? string.Empty,
                monitors,
                Guid.Empty,
                actions,
                presets,
                payload.ShowBorder ?? existing?.ShowBorder ?? false,
                payload.ShowLabel ?? existing?.ShowLabel ?? false,
                ParseColor(payload.BorderColor, existing?.BorderColor ?? Color.Red),
                payload.BorderSize ?? existing?.BorderSize ?? 20,
                payload.LabelFontSize ?? existing?.LabelFontSize ?? 20,
                ParseColor(payload.LabelBackground, existing?.LabelBackground ?? Color.LightGray),
                ParseColor(payload.LabelTextColor, existing?.LabelTextColor ?? Color.Black),
                payload.LabelAlignement ?? existing?.LabelAlignement ?? "top_center");

            if (!config.AddOrUpdateScenario(scenario))
            {
                await WriteResponse(writer, "500 Internal Server Error", "application/json", "{\"status\":\"error\",\"message\":\"The configuration could not be saved.\"}");
                return;
            }
            Logging.Logging.getLoggingInstance().printOut("REST API - Scenario " + scenario.ScenarioName + " saved (" + scenarioId + ")", false);
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Scenario saved", id = scenarioId }, Formatting.Indented));
        }

        private async Task HandlePostDeleteScenario(Dictionary<string, string> headers, StreamReader reader, StreamWriter writer)
        {
            DeleteItemPayload payload = await ReadPayloadAsync<DeleteItemPayload>(headers, reader, writer);
            if (payload == null) return;
            if (!Guid.TryParse(payload.Id, out Guid id) || !_SmartRCControllerBackground.Config.DeleteScenario(id))
            {
                await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "Scenario " + payload.Id + " not found!" }));
                return;
            }
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Scenario deleted", id = payload.Id }));
        }

        private async Task HandleGetScenarioDetails(Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            string idValue = QueryValue(rawUrl, "id");
            ScenarioView scenario = Guid.TryParse(idValue, out Guid id) ? _SmartRCControllerBackground.Config.GetScenarioViewById(id) : null;
            if (scenario == null)
            {
                await WriteResponse(writer, "404 Not Found", "application/json", JsonConvert.SerializeObject(new { status = "error", message = "Scenario " + idValue + " not found!" }));
                return;
            }

            ScenarioDetailsResponse details = new ScenarioDetailsResponse
            {
                Id = scenario.ScenarioViewId.ToString(),
                Name = scenario.ScenarioName,
                IsManual = scenario.IsManualScenario,
                Description = scenario.ScenarioDescription,
                AlarmGuid = GuidText(scenario.AlarmGuid),
                AlarmDefinitionId = GuidText(scenario.AlarmDefinitionId),
                AlarmFilterText = scenario.AlarmFilterText,
                IsAlarmPopupEnabled = scenario.IsAlarmPopupEnabled,
                ShowBorder = scenario.ShowBorder,
                ShowLabel = scenario.ShowLabel,
                BorderColor = ColorTranslator.ToHtml(scenario.BorderColor),
                BorderSize = scenario.BorderSize,
                LabelBackground = ColorTranslator.ToHtml(scenario.LabelBackground),
                LabelTextColor = ColorTranslator.ToHtml(scenario.LabelTextColor),
                LabelAlignement = scenario.LabelAlignement ?? "top_center",
                LabelFontSize = scenario.LabelFontSize,
                Actions = scenario.ScenarioActions.Select(a => new ScenarioActionPayload { Type = a.Type.ToString(), TargetId = a.TargetId.ToString(), TargetName = a.TargetName, Command = a.Command, Payload = a.Payload, UseAuth = a.UseAuth, Username = a.Username, Password = a.Password }).ToList(),
                Presets = scenario.ScenarioPresets.Select(p => new ScenarioPresetPayload { CameraId = p.CameraGuid, CameraName = VideoOS.Platform.Configuration.Instance.GetItem(p.CameraGuid, Kind.Camera)?.Name, PresetId = p.PresetGuid, PresetName = p.PresetName }).ToList()
            };
            foreach (ScenarioViewMonitor monitor in scenario.ScenarioViewMonitors)
            {
                bool isViewPoint = monitor.ScenarioViewPoint.ViewPointId != Guid.Empty;
                MapPresetCam presetCam = monitor.MapPresetCamera;
                bool hasCamera = presetCam != null && presetCam.CameraGuid != Guid.Empty;
                details.Monitors.Add(new ScenarioMonitorUIDetail
                {
                    Id = monitor.ScenarioMonitor.SmartRCInstance?.rcControllerInstanceId.ToString(),
                    RcName = monitor.ScenarioMonitor.SmartRCInstance?.Name,
                    MonIndex = monitor.ScenarioMonitor.MonitorNumber,
                    ViewId = isViewPoint ? monitor.ScenarioViewPoint.ViewPointId.ToString() : GuidText(monitor.SystemViewId),
                    ViewName = isViewPoint ? monitor.ScenarioViewPoint.ViewPointName : string.Empty,
                    IsViewPoint = isViewPoint,
                    PresetCameraId = hasCamera ? presetCam.CameraGuid.ToString() : string.Empty,
                    PresetId = hasCamera ? GuidText(presetCam.PresetGuid) : string.Empty,
                    PresetName = hasCamera ? presetCam.PresetName : string.Empty,
                    CustomLayout = new CustomLayoutUIDetail { LayoutId = isViewPoint && monitor.ScenarioViewPoint.CustomViewLayout != null ? GuidText(monitor.ScenarioViewPoint.CustomViewLayout.Id) : string.Empty }
                });
            }
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new ApiJsonResponse<ScenarioDetailsResponse> { ServerData = details }, Formatting.Indented));
        }

        #endregion Scenarios

        #region Panels

        private const string MASTER_PANEL_ID = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// The ground panels (not the master) the user may open: administrators get all, others the
        /// ones that name them or one of their roles, as GET panelconfig decides.
        /// </summary>
        private async Task HandleGetPanelsList(Dictionary<string, string> headers, StreamWriter writer, SmartRCControllerSecurityManager.CachedUser user)
        {
            List<Guid> userRoleIds = _SmartRCControllerBackground.SecurityManager.GetRolesForUser(user.SID);
            List<object> panels = new List<object>();
            foreach (string file in Directory.GetFiles(PANEL_CONFIG_DIR, "*.json"))
            {
                string panelId = Path.GetFileNameWithoutExtension(file);
                if (panelId.Equals(MASTER_PANEL_ID, StringComparison.OrdinalIgnoreCase)) continue;
                JObject panel;
                try { panel = JObject.Parse(File.ReadAllText(file)); }
                catch (JsonException) { continue; }

                var allowedUsers = panel["allowedUsers"]?.ToObject<List<string>>() ?? new List<string>();
                var allowedRoles = panel["allowedRoles"]?.ToObject<List<string>>() ?? new List<string>();
                bool allowed = user.IsAdmin || allowedUsers.Contains(user.SID) || allowedRoles.Any(r => Guid.TryParse(r, out Guid role) && userRoleIds.Contains(role));
                if (allowed)
                    panels.Add(new { id = panelId, panelName = panel["panelName"]?.ToString() ?? panelId });
            }
            await WriteListResponse(writer, panels);
        }

        private async Task HandlePostPanelConfig(Dictionary<string, string> headers, string rawUrl, StreamReader reader, StreamWriter writer)
        {
            JObject panel = await ReadPayloadAsync<JObject>(headers, reader, writer);
            if (panel == null) return;

            // GetFileName keeps the file inside PANEL_CONFIG_DIR; a new panel gets a new id.
            string panelId = QueryValue(rawUrl, "id");
            panelId = string.IsNullOrEmpty(panelId) ? Guid.NewGuid().ToString() : Path.GetFileName(panelId);
            if (string.IsNullOrEmpty(panelId))
            {
                await WriteResponse(writer, "400 Bad Request", "application/json", "{\"status\":\"error\",\"message\":\"Invalid panel id.\"}");
                return;
            }
            if (!Directory.Exists(PANEL_CONFIG_DIR)) Directory.CreateDirectory(PANEL_CONFIG_DIR);
            File.WriteAllText(Path.Combine(PANEL_CONFIG_DIR, panelId + ".json"), panel.ToString(Formatting.None));
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Panel saved", id = panelId }));
        }

        private async Task HandleDeletePanelConfig(Dictionary<string, string> headers, string rawUrl, StreamWriter writer)
        {
            string panelId = Path.GetFileName(QueryValue(rawUrl, "id") ?? string.Empty);
            string filePath = Path.Combine(PANEL_CONFIG_DIR, panelId + ".json");
            if (string.IsNullOrEmpty(panelId) || !File.Exists(filePath))
            {
                await WriteResponse(writer, "404 Not Found", "application/json", "{\"status\":\"error\",\"message\":\"Panel not found.\"}");
                return;
            }
            File.Delete(filePath);
            await WriteResponse(writer, "200 OK", "application/json", JsonConvert.SerializeObject(new { status = "success", message = "Panel deleted", id = panelId }));
        }

        #endregion Panels
    }
}
