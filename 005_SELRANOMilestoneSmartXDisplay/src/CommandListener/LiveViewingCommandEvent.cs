using System;

namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// A live-viewing command received by the CommandServer: the wall to show.
    /// </summary>
    public class LiveViewingCommandEvent : EventArgs
    {
        public LiveViewingCommandEvent(LiveViewingCommandItem commandItem)
        {
            CommandItem = commandItem;
        }

        public LiveViewingCommandItem CommandItem { get; private set; }
    }
}
