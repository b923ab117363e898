// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    public class CommunicationIdFilter
    {
        public CommunicationIdFilter(string communicationId)
        {
            CommunicationId = communicationId;
        }

        public string CommunicationId { get; set; }
    }
}
