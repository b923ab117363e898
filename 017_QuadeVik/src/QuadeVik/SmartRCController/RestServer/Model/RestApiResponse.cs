/*
 * Response shapes the REST API returns when listing SmartRC instances, views, cameras with their
 * presets, scenarios and view points. Cameras come either as a flat list or as a tree of
 * CameraNodeResponse nodes whose Children nest further nodes, with each node carrying a Type
 * string. Collections start empty, so an item nobody fills serializes with empty arrays.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    using System;
    using System.Collections.Generic;
    using VideoOS.Platform;
    using Newtonsoft.Json;

    public class SmartRCInstanceResponse
    {
        public string SmartRCName { get; set; }
        public int ScreenCount { get; set; }
    }

    public class ViewsResponse
    {
        public string ViewName { get; set; }
        public Guid ViewId { get; set; }
    }

    public class PresetResponse
    {
        /// <summary>
        /// Lower-case JSON keys id and name, unlike the other responses here, which keep their
        /// property names.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class CamerasResponse
    {
        public string CameraName { get; set; }
        public Guid CameraId { get; set; }
        /// <summary>
        /// Presets holds plain strings, while PresetDetails holds id and name pairs.
        /// </summary>
        public List<string> Presets { get; set; } = new List<string>();
        public List<PresetResponse> PresetDetails { get; set; } = new List<PresetResponse>();
    }

    public class CameraNodeResponse
    {
        public string CameraName { get; set; }
        public Guid CameraId { get; set; }
        public string Type { get; set; }
        public List<string> Presets { get; set; } = new List<string>();
        public List<PresetResponse> PresetDetails { get; set; } = new List<PresetResponse>();
        public List<CameraNodeResponse> Children { get; set; } = new List<CameraNodeResponse>();
    }

    public class ScenarioResponse
    {
        public string ScenarioName { get; set; }
        public string ScenarioDescription { get; set; }

        /// <summary>
        /// Defaults to true when left unset.
        /// </summary>
        public bool IsManual { get; set; } = true;
        public Guid ScenarioId { get; set; } 
        public bool IsFrontendScenario { get; set; }
    }

    public class ViewPointResponse
    {
        public Guid ViewId { get; set; }

        public string ViewName { get; set; }

        public bool IsFrontendViewPoint { get; set; }

        public bool IsDynamic { get; set; }
    }
}
