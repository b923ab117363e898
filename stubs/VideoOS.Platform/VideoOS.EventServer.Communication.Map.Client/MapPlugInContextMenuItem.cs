// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Map.Client
{
    public class MapPlugInContextMenuItem
    {
        public string ID { get; set; }
        public string Text { get; set; }

        /// <summary>The name other versions give the command's id.</summary>
        public string ContextMenuID
        {
            get { return ID; }
            set { ID = value; }
        }

        /// <summary>Whether the command can run now (the stand-in's commands always can).</summary>
        public bool Enabled { get; set; } = true;
    }
}
