// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of "SmartClient.SetSelectedViewItemCommand": select a view item by index or by a move.</summary>
    public class SetSelectedViewItemData
    {
        public int LayoutIndex { get; set; }
        public string MoveCommand { get; set; }
    }
}
