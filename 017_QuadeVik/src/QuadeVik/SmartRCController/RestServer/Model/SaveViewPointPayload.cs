/*
 * JSON body for saving a view point: a string ID, a name, a layout ID and a list of tiles. Tiles
 * starts as an empty list, so a body without "tiles" still gives a non-null list.
 */
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class SaveViewPointPayload
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("layoutId")]
        public string LayoutId { get; set; }

        [Newtonsoft.Json.JsonProperty("tiles")]
        public List<ViewPointTilePayload> Tiles { get; set; } = new List<ViewPointTilePayload>();
    }
}
