// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of MessageId.SmartClient.SetSelectedViewItemCommand (sent to a window); -1 deselects.</summary>
    public class SetSelectedViewItemData
    {
        public int LayoutIndex { get; set; }
    }
}
