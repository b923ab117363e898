// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Drawing;

namespace VideoOS.Platform.Admin
{
    /// <summary>A context-menu entry on a map or alarm item: the text shown and the command sent with the TriggerCommand.</summary>
    public class MapAlarmContextMenu
    {
        public MapAlarmContextMenu(string text, string command, Icon icon)
        {
            Text = text;
            Command = command;
            Icon = icon;
        }

        public string Text { get; set; }
        public string Command { get; set; }
        public Icon Icon { get; set; }
    }
}
