using System;

namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    /// <summary>
    /// Carries the saved options from the options page to the background plugin.
    /// </summary>
    public class SmartKBDConfigUpdateEventArgs : EventArgs
    {
        public SmartKBDConfigUpdateEventArgs(bool reverseMode, bool useMilestoneCameraShortCuts, string eventMappingXml)
        {
            ReverseMode = reverseMode;
            UseMilestoneCameraShortCuts = useMilestoneCameraShortCuts;
            EventMappingXml = eventMappingXml;
        }

        public bool ReverseMode { get; set; }

        public bool UseMilestoneCameraShortCuts { get; set; }

        /// <summary>
        /// The key-to-event bindings as EventBindingDefinition.CreateListFromXmlString reads them.
        /// </summary>
        public string EventMappingXml { get; set; }
    }
}
