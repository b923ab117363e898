using System;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    /// <summary>
    /// One action a scenario runs after its views are sent: the kind, the target item (event,
    /// output, abstract item, device IO output) or, for HTTP and TCP, the URL or host:port in
    /// Command with the Payload to send.
    /// </summary>
    public class ScenarioAction
    {
        public ScenarioActionType Type { get; set; }
        public Guid TargetId { get; set; }
        public string TargetName { get; set; }
        public string Command { get; set; }
        public string Payload { get; set; }
        public bool UseAuth { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
