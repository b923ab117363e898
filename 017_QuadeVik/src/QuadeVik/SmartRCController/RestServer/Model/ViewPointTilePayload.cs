/*
 * One view point cell in JSON: its index, a type string defaulting to "Camera", camera and preset
 * Guids, preset name, playback loop time, live flag, URL and carousel items. Absent Guids stay
 * Guid.Empty and the carousel list starts empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class ViewPointTilePayload
    {
        [JsonProperty("cellIndex")]
        public int CellIndex { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; } = "Camera";

        [JsonProperty("cameraId")]
        public Guid CameraId { get; set; } = Guid.Empty;

        [JsonProperty("presetId")]
        public Guid PresetId { get; set; } = Guid.Empty;

        [JsonProperty("presetName")]
        public string PresetName { get; set; }

        [JsonProperty("playbackLoopTime")]
        public int PlaybackLoopTime { get; set; }

        [JsonProperty("isLiveView")]
        public bool IsLiveView { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("carouselItems")]
        public List<CarouselItemPayload> CarouselItems { get; set; } = new List<CarouselItemPayload>();
    }
}
