/*
 * Request bodies that REST callers post to drive the SmartRC monitors: sending cameras or views to
 * a monitor, resetting it, stepping through history, selecting or fullscreening a cell, moving a
 * camera to a preset, running a scenario and controlling playback. Cameras, views, scenarios and
 * presets are addressed by an identifier value plus an enum saying how to read that value.
 * PlaybackFingerprint instead holds state about a playback session: its monitor, the alarm it
 * belongs to and the time expected for each camera.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    using System;
    using System.Collections.Generic;
    using VideoOS.Platform;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class Camera
    {
        public string IdentifierValue { get; set; } = string.Empty;
        public CameraIdentifierType IdentifierType { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when the JSON omits it, but an explicit JSON null still
        /// sets it to null, so readers must handle both.
        /// </summary>
        public DateTime? PlaybackTime { get; set; } = DateTime.MinValue;
        public bool IsPlayback { get; set; }
        public int LoopTime { get; set; }
        public PresetIdentifierType PresetIdentifier { get; set; }
        public string PresetIdentifierValue { get; set; } = string.Empty;
        /// <summary>
        /// Alias for PresetIdentifierValue: assigning it also forces PresetIdentifier to Name.
        /// Newtonsoft assigns properties in JSON order, so when a body carries both keys the type
        /// ends up as Name unless PresetIdentifier comes after PresetName.
        /// </summary>
        [JsonProperty("PresetName")]
        public string PresetName
        {
            get => PresetIdentifierValue;
            set
            {
                PresetIdentifierValue = value;
                PresetIdentifier = PresetIdentifierType.Name;
            }
        }
        /// <summary>
        /// Null when the caller gives no cell index.
        /// </summary>
        public int? ViewItemIndex { get; set; }
    }

    public class SendCamerasPayload
    {
        public string SmartRCName { get; set; }
        public int MonitorIndex { get; set; }
        /// <summary>
        /// No initializer, so this stays null when the body omits Cameras.
        /// </summary>
        public List<Camera> Cameras { get; set; }

        // Optional: links this playback to a specific alarm/event.
        public string PlaybackAlarmId { get; set; }
    }

    public class PlaybackFingerprint
    {
        // ---- Alarm linkage ----
        // GUID of the alarm/event that triggered this playback session.
        public string AlarmId { get; set; }
        

        // ---- Session identity ----
        public string SmartRCName { get; set; }
        public int MonitorIndex { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool IsEstablished { get; set; }

        public Dictionary<Guid, DateTime> CameraFingerprints { get; set; } = new Dictionary<Guid, DateTime>();
        // cameraId → expected playback time per camera

        public object PreviousState { get; set; }                                              
    }
    public class ResetMonitorPayload
    {
        public string SmartRCName { get; set; }   // which SmartRC instance
        public int MonitorIndex { get; set; }   // which monitor/player
    }

    public class ExecuteScenarioPayload
    {
        public string IdentifierValue { get; set; } = string.Empty;

        public ScenarioIdentifierType IdentifierType { get; set; }
    }

    public class SendViewPayload
    {
        public string SmartRCName { get; set; }

        public int MonitorIndex { get; set; }

        public string IdentifierValue { get; set; } = string.Empty;

        public ViewIdentifierType IdentifierType { get; set; }

        public bool IsViewPoint { get; set; }

        public string ViewPointId { get; set; } = string.Empty;
    }

    public class HistoryNavigationPayload
    {
        /// <summary>
        /// Lower-case names are what Newtonsoft writes out; on reading, its default
        /// case-insensitive matching also binds SmartRCName and MonitorIndex.
        /// </summary>
        public string smartRCName { get; set; }
        public int monitorIndex { get; set; }
    }

    public class GotoPresetPayload
    {
        public CameraIdentifierType IdentifierType { get; set; }

        public string IdentifierValue { get; set; }

        public PresetIdentifierType PresetIdentifier { get; set; }

        public string PresetIdentifierValue { get; set; } = string.Empty;
        /// <summary>
        /// Same alias as Camera.PresetName: setting it stores the value and switches
        /// PresetIdentifier to Name.
        /// </summary>
        public string PresetName
        {
            get => PresetIdentifierValue;
            set
            {
                PresetIdentifierValue = value;
                PresetIdentifier = PresetIdentifierType.Name;
            }
        }
    }

    public class SelectViewItemPayload
    {
        public string SmartRCName { get; set; }

        public int MonitorIndex { get; set; }

        public int ViewItemIndex { get; set; }
    }

    public class SetItemFullscreenPayload
    {
        public string SmartRCName { get; set; }
        public int MonitorIndex { get; set; }
        public int ViewItemIndex { get; set; }     // cell index within the current view layout
        public int Fullscreen { get; set; }        // 1 = enter fullscreen, 0 = restore from fullscreen
    }

    public class SetPlaybackCommandPayload
    {
        public string SmartRCName { get; set; }

        public int MonitorIndex { get; set; }

        /// <summary>
        /// Read and written as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PlaybackCommandType Command { get; set; }

        private DateTime _playTime = DateTime.MinValue;
        /// <summary>
        /// Any value in year 1 collapses to DateTime.MinValue, which marks that no time was given.
        /// For example 0001-01-01T08:30:00 becomes MinValue and loses its time of day, while a
        /// value in any later year is kept as sent.
        /// </summary>
        public DateTime PlayTime
        {
            get => _playTime;
            set
            {
                // Treat Year=1 (default when not present in JSON) as "use server default"
                if (value.Year <= 1)
                    _playTime = DateTime.MinValue;
                else
                    _playTime = value;
            }
        }

        /// <summary>
        /// Defaults to 1 when the body omits Speed.
        /// </summary>
        public double Speed { get; set; } = 1;
    }
}
