namespace QuadeVik.SmartRCController.RestServer.Model
{
    /// <summary>
    /// A scenario action as the REST API sends and receives it; the type is the
    /// ScenarioActionType name and the target id a Guid string.
    /// </summary>
    public class ScenarioActionPayload
    {
        public string Type { get; set; }
        public string TargetId { get; set; }
        public string TargetName { get; set; }
        public string Command { get; set; }
        public string Payload { get; set; }
        public bool UseAuth { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
