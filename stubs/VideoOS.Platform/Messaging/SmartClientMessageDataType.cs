// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    public enum SmartClientMessageDataType
    {
        Information,
        Warning,
        Banner,
        CloseableMessage,
        NotifyOnTaskBar
    }
}
