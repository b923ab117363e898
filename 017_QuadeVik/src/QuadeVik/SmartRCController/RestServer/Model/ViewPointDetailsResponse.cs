/*
 * View point details sent back, with the same JSON keys and shape as SaveViewPointPayload. Tiles
 * starts empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class ViewPointDetailsResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("layoutId")]
        public string LayoutId { get; set; }

        [JsonProperty("tiles")]
        public List<ViewPointTilePayload> Tiles { get; set; } = new List<ViewPointTilePayload>();
    }
}
