// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    public enum SmartClientMessageDataPriority
    {
        Normal,
        High
    }
}
