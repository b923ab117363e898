/*
 * Bodies and replies for editing scenarios and for listing event, item and device IO choices. A
 * client posts SaveScenarioPayload with monitors, actions and presets, deletes by id with
 * DeleteItemPayload, and reads a scenario back as ScenarioDetailsResponse, whose monitors are
 * ScenarioMonitorUIDetail records with an attached custom layout. The save body uses nullable
 * fields and no fixed JSON keys, while the details reply is non-nullable, with explicit camelCase
 * keys and display defaults.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    // --- 1. SaveScenarioPayload (POST) ---
    public class SaveScenarioPayload
    {
        public string Id { get; set; } // Null if new
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable so a missing value can be told apart from false or zero; the same holds for the
        /// other nullable settings below.
        /// </summary>
        public bool? IsManual { get; set; }
        public string AlarmGuid { get; set; }
        // Alarm definition ID (GUID)
        public string AlarmDefinitionId { get; set; }
        // Visibility filter text defined inside the alarm definition
        public string AlarmFilterText { get; set; }

        // Scenario settings
        public bool? IsAlarmPopupEnabled { get; set; }
        public bool? ShowBorder { get; set; }
        public bool? ShowLabel { get; set; }
        /// <summary>
        /// Colours and alignment are free strings; nothing here checks their format.
        /// </summary>
        public string BorderColor { get; set; }
        public int? BorderSize { get; set; }
        public string LabelBackground { get; set; }
        public string LabelTextColor { get; set; }
        public string LabelAlignement { get; set; }
        public int? LabelFontSize { get; set; }

        /// <summary>
        /// These start empty, so a body without these arrays yields empty lists rather than null.
        /// </summary>
        public List<ScenarioMonitorPayload> Monitors { get; set; } = new List<ScenarioMonitorPayload>();
        public List<ScenarioActionPayload> Actions { get; set; } = new List<ScenarioActionPayload>();
        public List<ScenarioPresetPayload> Presets { get; set; } = new List<ScenarioPresetPayload>();
    }
    public class DeleteItemPayload
    {
        public string Id { get; set; }
    }


    /// <summary>
    /// One monitor assignment in a saved scenario. ViewId and the preset ids are strings here, not
    /// Guids, so any text passes deserialization.
    /// </summary>
    public class ScenarioMonitorPayload
    {
        public string SmartRCName { get; set; }
        public int MonitorIndex { get; set; }
        public string ViewId { get; set; }
        public bool IsViewPoint { get; set; }
        public string PresetCameraId { get; set; }
        public string PresetId { get; set; }
        public string PresetName { get; set; }
    }

    /// <summary>
    /// Ids are Guids, so Newtonsoft rejects a body whose cameraId or presetId is not a valid GUID
    /// string.
    /// </summary>
    public class ScenarioPresetPayload
    {
        [JsonProperty("cameraId")]
        public Guid CameraId { get; set; }

        [JsonProperty("cameraName")]
        public string CameraName { get; set; }

        [JsonProperty("presetId")]
        public Guid PresetId { get; set; }

        [JsonProperty("presetName")]
        public string PresetName { get; set; }
    }

    // --- 2. UserDefinedEventResponse ---
    public class UserDefinedEventResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Id, name, Base64 icon text and context menu options for a listed item; ContextMenuOptions
    /// has no initializer and can be null.
    /// </summary>
    public class AbstractItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconBase64 { get; set; }
        public List<string> ContextMenuOptions { get; set; }
    }

    public class DeviceIOOutputResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconBase64 { get; set; }
        public List<string> ContextMenuOptions { get; set; }
    }

    /// <summary>
    /// Same shape as the output response, but without context menu options.
    /// </summary>
    public class DeviceIOInputResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconBase64 { get; set; }
    }

    // --- 3. ScenarioDetailsResponse ---
    public class ScenarioDetailsResponse
    {
        /// <summary>
        /// Explicit camelCase keys fix the JSON names regardless of serializer settings.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isManual")]
        public bool IsManual { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("alarmGuid")]
        public string AlarmGuid { get; set; }

        [JsonProperty("alarmDefinitionId")]
        public string AlarmDefinitionId { get; set; }

        [JsonProperty("alarmFilterText")]
        public string AlarmFilterText { get; set; }

        [JsonProperty("isAlarmPopupEnabled")]
        public bool IsAlarmPopupEnabled { get; set; }

        [JsonProperty("showBorder")]
        public bool ShowBorder { get; set; }

        [JsonProperty("showLabel")]
        public bool ShowLabel { get; set; }

        [JsonProperty("borderColor")]
        public string BorderColor { get; set; }

        [JsonProperty("borderSize")]
        public int BorderSize { get; set; }

        [JsonProperty("labelBackground")]
        public string LabelBackground { get; set; }

        [JsonProperty("labelTextColor")]
        public string LabelTextColor { get; set; }

        /// <summary>
        /// Defaults of top_center and font size 20 apply when the reply is built without setting
        /// these.
        /// </summary>
        [JsonProperty("labelAlignement")]
        public string LabelAlignement { get; set; } = "top_center";

        [JsonProperty("labelFontSize")]
        public int LabelFontSize { get; set; } = 20;
        /// <summary>
        /// Monitors here are the richer UI detail records, while Actions and Presets reuse the
        /// save-payload types, so those two come back in the same shape they were saved in.
        /// </summary>
        [JsonProperty("monitors")]
        public List<ScenarioMonitorUIDetail> Monitors { get; set; } = new List<ScenarioMonitorUIDetail>();
        [JsonProperty("actions")]
        public List<ScenarioActionPayload> Actions { get; set; } = new List<ScenarioActionPayload>();

        [JsonProperty("presets")]
        public List<ScenarioPresetPayload> Presets { get; set; } = new List<ScenarioPresetPayload>();
    }

    public class ScenarioMonitorUIDetail
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Keys rcName and monIndex differ from the SmartRCName and MonitorIndex names used in
        /// ScenarioMonitorPayload.
        /// </summary>
        [JsonProperty("rcName")]
        public string RcName { get; set; }

        [JsonProperty("monIndex")]
        public int MonIndex { get; set; }

        [JsonProperty("viewId")]
        public string ViewId { get; set; }

        [JsonProperty("viewName")]
        public string ViewName { get; set; }

        [JsonProperty("isViewPoint")]
        public bool IsViewPoint { get; set; }

        [JsonProperty("presetCameraId")]
        public string PresetCameraId { get; set; }

        [JsonProperty("presetId")]
        public string PresetId { get; set; }

        [JsonProperty("presetName")]
        public string PresetName { get; set; }

        /// <summary>
        /// Never null on a new instance: it starts as an empty layout with an empty LayoutId and no
        /// tiles.
        /// </summary>
        [JsonProperty("customLayout")]
        public CustomLayoutUIDetail CustomLayout { get; set; } = new CustomLayoutUIDetail();
    }
    // --- 4. CarouselItemPayload (POST) ---
    public class CarouselItemPayload
    {
        [JsonProperty("cameraId")]
        public Guid CameraId { get; set; }

        /// <summary>
        /// Defaults to 5000 when the JSON omits timeMsSeconds.
        /// </summary>
        [JsonProperty("timeMsSeconds")]
        public int TimeMsSeconds { get; set; } = 5000;
    }

    public class CustomLayoutUIDetail
    {
        [JsonProperty("layoutId")]
        public string LayoutId { get; set; } = string.Empty;
        
        /// <summary>
        /// Tiles are untyped, so Newtonsoft reads each one as a JSON token object instead of a
        /// fixed class.
        /// </summary>
        [JsonProperty("tiles")]
        public List<object> Tiles { get; set; } = new List<object>();
    }
}
