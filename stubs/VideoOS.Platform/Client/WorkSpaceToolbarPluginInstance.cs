// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    /// <summary>A toolbar button in one Smart Client window.</summary>
    public abstract class WorkSpaceToolbarPluginInstance
    {
        public string Title { get; set; }
        public abstract void Init(Item window);
        public abstract void Activate();
        public abstract void Close();
    }
}
