using System;
using BellaLix.AbstractItemOverlay.Client;

namespace BellaLix.SmartAbstractItemOverlay
{
    /// <summary>
    /// Carries the enable flag and the label position from the options page or settings panel to
    /// the background plugin.
    /// </summary>
    public class SmartAbstractItemOverlayConfigUpdateEventArgs : EventArgs
    {
        public SmartAbstractItemOverlayConfigUpdateEventArgs()
        {
        }

        public SmartAbstractItemOverlayConfigUpdateEventArgs(bool enableEventTriggerOverlay, LabelPosition labelPosition_Name)
        {
            EnableEventTriggerOverlay = enableEventTriggerOverlay;
            LabelPosition_Name = labelPosition_Name;
        }

        public bool EnableEventTriggerOverlay { get; set; }

        public LabelPosition LabelPosition_Name { get; set; }
    }
}
