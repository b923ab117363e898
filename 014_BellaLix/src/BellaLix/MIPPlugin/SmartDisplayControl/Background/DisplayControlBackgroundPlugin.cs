/*
 * Keeps a topmost MonitorControlWindow in the Smart Client in step with the stored display
 * settings. Init reads the settings, builds the window, loads the monitor configuration, fills the
 * window's monitor table and shows the window when enabled. Settings come from roaming plugin
 * properties unless local settings mark the machine as dependent. Each Update event from the
 * communication object reads the settings again and refreshes the window if it exists, and
 * settings mode keeps the window hidden until LeaveSettingsMode applies isEnabled again.
 */
using BellaLix.MIPPlugin.SmartDisplayControl.Background;
using BellaLix.MIPPlugin.SmartDisplayControl.Configuration;
using BellaLix.MIPPlugin.SmartDisplayControl.Display.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Background
{
    public class DisplayControlBackgroundPlugin : BackgroundPlugin
    {
        // DisplayControllerConfigUpdate object for commuication with hosting window
        private DisplayControllerConfigUpdate _communicationObject;

        // Variables for the background display
        private MonitorControlWindow mcWindow = null;
        /// <summary>
        /// A missing or unparsable "scale" or "HideUnauthorized" value leaves these fields as they
        /// were, because their parse errors are swallowed.
        /// </summary>
        private bool isEnabled = false;
        private float sizeFactor = 1f;
        private bool hideUnauthorized = true;


        /// <summary>
        /// Shared configuration obtained through Instance(this); Load fills MonitorInstances from
        /// the roaming or machine-dependent source.
        /// </summary>
        private DisplayControllerConfiguration configuration;


        // Variables for standalone control display
        public bool UseController { get; set; } = false;

        public string ControllerIp { get; set; } = "127.0.0.1";

        public int ControllerPort { get; set; } = 7911;

        public string ControllerUser { get; set; } = "";

        public string ControllerPass { get; set; } = "";

        // Variables for local (non-roaming) settings
        private bool _machineDependingSettings = false;

        // Variables to check the state of the settings window
        private bool _IsInSettingMode = false;


        /// <summary>
        /// The subscription is made before Init, so an Update that arrives before Init only
        /// refreshes the fields, because mcWindow is still null.
        /// </summary>
        public DisplayControlBackgroundPlugin(DisplayControllerConfigUpdate communicationObject)
        {
            _communicationObject = communicationObject;
            _communicationObject.Update += _communicationObject_Update;
            configuration = DisplayControllerConfiguration.Instance(this);
        }

        /// <summary>
        /// Closes the open configuration windows, reads the settings again and, when the window
        /// exists, rebuilds its monitor table and applies the new visibility.
        /// </summary>
        private void _communicationObject_Update(object sender, DisplayControllerConfigUpdateEventArgs e)
        {
            // Close the existing windows
            DisplayControllerConfiguration.Close();
            // Load local settings
            LocalSettings.Instance.LoadLocalSettings();
            LocalSettings localSettings = LocalSettings.Instance;
            if (localSettings != null)
            {
                _machineDependingSettings = localSettings.MachineDependent;
            }

            // Check wether roaming settings shall be used
            if (!_machineDependingSettings)
            {
                if (LoadProperties(true))
                {
                    // TryParse writes false when the value is missing or unparsable, so a lost
                    // "Enable" setting hides the window.
                    bool.TryParse(GetProperty("Enable"), out isEnabled);
                    ControllerIp = GetProperty("controllerIp") ?? "127.0.0.1";
                    // For example "8000" gives 8000, while null or "abc" falls back to 7911.
                    ControllerPort = int.TryParse(GetProperty("controllerPort"), out int s) ? s : 7911;
                    ControllerUser = GetProperty("controllerUser") ?? "";
                    ControllerPass = GetProperty("controllerPass") ?? "";
                    bool.TryParse(GetProperty("useController"), out bool u);
                    UseController = u;
                    // The invariant culture reads "1.5" as 1.5 whatever the OS locale is; a null
                    // or malformed value throws and keeps the previous factor.
                    try { sizeFactor = float.Parse(GetProperty("scale"), CultureInfo.InvariantCulture); } catch { }
                    try { hideUnauthorized = bool.Parse(GetProperty("HideUnauthorized")); } catch { };
                }
            }
            // Otherwise, use machine depending settings
            else
            {
                isEnabled = localSettings.Enable;
                sizeFactor = localSettings.Scale;
                hideUnauthorized = localSettings.HideUnauthorized;

            }

            // Refresh monitor window control with updated settings
            if (mcWindow != null)
            {
                // Reloads from the same source that was chosen above, so the monitors match the
                // settings just read.
                configuration.Load(_machineDependingSettings);

                var moninstances = configuration.MonitorInstances;
                Monitor hostmonitor = null;
                // Every instance gets InitializeObserver(true); after the loop hostmonitor is the
                // last instance, or null if the list is empty.
                foreach (var mon in moninstances)
                {
                    // Get Hostmonitor
                    mon.InitializeObserver(true);
                    hostmonitor = mon;
                }

                mcWindow.updateMonitorTable(moninstances, hostmonitor, sizeFactor, hideUnauthorized);
                // In settings mode the window stays hidden, and LeaveSettingsMode applies
                // isEnabled later.
                if (!_IsInSettingMode)
                {
                    mcWindow.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }


        /// <summary>
        /// Hides the window while the settings window is open, and the flag stops Update from
        /// showing it again.
        /// </summary>
        internal void InSettingsMode()
        {
            _IsInSettingMode = true;
            if (mcWindow != null)
            {
                mcWindow.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Ends settings mode and restores visibility from the current isEnabled value.
        /// </summary>
        internal void LeaveSettingsMode()
        {
            _IsInSettingMode = false;
            if (mcWindow != null)
            {
                mcWindow.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
            }
        }


        public override Guid Id
        {
            get { return DisplayControlDefinition.DisplayControlBackgroundPluginId; }
        }

        public override string Name
        {
            get { return "Smart RC Display Control BackgroundPlugin"; }
        }

        public override void Init()
        {
            // Apply roaming settings
            LocalSettings.Instance.LoadLocalSettings();
            LocalSettings localSettings = LocalSettings.Instance;
            if (localSettings != null)
            {
                _machineDependingSettings = localSettings.MachineDependent;
            }
            // Unlike the Update handler, a failed LoadProperties here falls through to the local
            // settings when they exist.
            if (!_machineDependingSettings && LoadProperties(true))
            {
                bool.TryParse(GetProperty("Enable"), out isEnabled);
                ControllerIp = GetProperty("controllerIp") ?? "127.0.0.1";
                ControllerPort = int.TryParse(GetProperty("controllerPort"), out int s) ? s : 7911;
                ControllerUser = GetProperty("controllerUser") ?? "";
                ControllerPass = GetProperty("controllerPass") ?? "";
                bool.TryParse(GetProperty("useController"), out bool u);
                UseController = u;
                try { sizeFactor = float.Parse(GetProperty("scale"), CultureInfo.InvariantCulture); } catch { }
                try { hideUnauthorized = bool.Parse(GetProperty("HideUnauthorized")); } catch { };
            }
            // Otherwise, apped machine depending settings
            else if (localSettings != null)
            {
                isEnabled = localSettings.Enable;
                sizeFactor = localSettings.Scale;
                hideUnauthorized = localSettings.HideUnauthorized;
            }


            // Initiialize and show background display
            mcWindow = new MonitorControlWindow(false, hideUnauthorized, true, Guid.Empty.ToString());
            // Keeps the control window above the Smart Client windows.
            mcWindow.Topmost = true;

            // Setup monitor list for next monitor switch command
            configuration.Load(_machineDependingSettings);
            var moninstances = configuration.MonitorInstances;
            Monitor hostmonitor = null;
            foreach (var mon in moninstances)
            {
                // Get Hostmonitor
                mon.InitializeObserver(true);
                hostmonitor = mon;
            }

            // Apply visible monitors settings
            mcWindow.updateMonitorTable(moninstances, hostmonitor, sizeFactor, hideUnauthorized);

            // Place monitor control window on previous saved location
            Point savedLocation = mcWindow.getSavedLocation();

            // The window is placed at its saved position before it is shown.
            mcWindow.Left = savedLocation.X;
            mcWindow.Top = savedLocation.Y;


            // Show monitor control window if background display is enabled
            if (isEnabled)
            {
                mcWindow.Show();
            }
        }

        public override void Close()
        {
            // Unsubscribing first keeps a late Update from touching a window that is being closed.
            _communicationObject.Update -= _communicationObject_Update;
            try
            {

                // Errors from closing the window are swallowed, so the shared configuration below
                // is still closed.
                if (mcWindow != null)
                {
                    mcWindow.Close();
                    mcWindow = null;
                }
            }
            catch { }

            DisplayControllerConfiguration.Close();
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // A new list is returned on each read, limiting the plugin to the Smart Client
            // environment.
            get { return new List<EnvironmentType> { EnvironmentType.SmartClient }; }
        }
    }

}
