/*
 * Generic JSON envelope with the keys serverdata, status and errors. Status defaults to "success"
 * and errors to empty, so only failures need to set them.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class ApiJsonResponse<T>
    {
        [Newtonsoft.Json.JsonProperty("serverdata")]
        public T ServerData { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; } = "success";

        [Newtonsoft.Json.JsonProperty("errors")]
        public string Errors { get; set; } = string.Empty;
    }
}
