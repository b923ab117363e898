// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Status.Client
{
    /// <summary>The answer to StatusClient.BeginGetStatusDetails: the request id and the item's status details XML.</summary>
    public delegate void GetStatusDetailsEventHandler(int requestId, string details);
}
