/*
 * Alarm ID and integer state; the lower-case property names serve as the JSON keys.
 */
namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class UpdateAlarmStatePayload
    {
        public string id { get; set; }
        public int state { get; set; }
    }
}
