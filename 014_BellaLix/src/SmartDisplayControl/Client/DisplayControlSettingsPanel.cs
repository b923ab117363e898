/*
 * Shows a display-control settings control, fills it from one of two stores and writes the edited
 * values back to the same store on save. LocalSettings.MachineDependent picks the store: when
 * false, the values are the "Enable", "scale" and "HideUnauthorized" properties of the background
 * plugin; when true, they are fields on LocalSettings.Instance. The control is only created in
 * GenerateUserControl, and LoadPropertiesNow does nothing until it exists. Init puts the
 * background plugin into settings mode and Close takes it out again. After the save logic finishes
 * without error, a config-update event is sent through the communication object.
 */
using System;
using BellaLix.MIPPlugin.SmartDisplayControl;
using BellaLix.MIPPlugin.SmartDisplayControl.Background;
using BellaLix.MIPPlugin.SmartDisplayControl.Configuration;
using System.Globalization;
using System.Windows;
using VideoOS.Platform.Client;

namespace SmartDisplayControl.Client
{
    public class DisplayControlSettingsPanel : SettingsPanelPlugin
    {
        private DisplayControlSettingsControl _ctrl;
        private DisplayControllerConfigUpdate _communicationObject;
        private DisplayControlBackgroundPlugin _BgPlugin;
        private bool isInitialConfigurationAvailable = false;

        public override void Close()
        {
            if (_ctrl != null)
                _ctrl.Close();

            // This pairs with the InSettingsMode call in Init; CloseUserControl closes only the
            // control and leaves the plugin in settings mode.
            _BgPlugin.LeaveSettingsMode();
        }

        public override void CloseUserControl()
        {
            if (_ctrl != null)
                _ctrl.Close();

        }

        public override System.Windows.Controls.UserControl GenerateUserControl()
        {
            // The control is built once and reused, so later calls keep the same instance and its
            // state.
            if (_ctrl == null)
                _ctrl = new DisplayControlSettingsControl(_communicationObject,this,_BgPlugin);

            _ctrl.Loading = true;
            // Scale is reset to 1.0 before loading, so if the shared properties fail to load, the
            // control shows 1.0 rather than an earlier value.
            _ctrl.DisplayScale = 1.0f;
            LoadPropertiesNow();
            _ctrl.Loading = false;
            return _ctrl;
        }
        public DisplayControlSettingsPanel(DisplayControllerConfigUpdate CommunicationObject, DisplayControlBackgroundPlugin bgPlugin)
            : base()
        { 
            _communicationObject = CommunicationObject;
            _BgPlugin = bgPlugin;
            // _ctrl is still null at this point, so this call returns without reading any
            // settings.
            LoadPropertiesNow();
        }

        public override Guid Id
        {
            get { return DisplayControlDefinition.DisplayControlSettingsPlugin; }
        }
        public override string Title
        {
            get { return "Smart RC Display Control "; }
        }

        private void LoadPropertiesNow()
        {
            // Locking the panel means two calls of this method on the same panel cannot interleave
            // their reads and writes on the control.
            lock(this)
            { 
                if (_ctrl != null)
                {
                    // Settings are reloaded from storage on every call, so the machine-dependent
                    // flag reflects the last save.
                    LocalSettings.Instance.LoadLocalSettings();
                    LocalSettings ls = LocalSettings.Instance;
                    bool machineOverride = false;
                    if (ls != null) 
                        machineOverride = ls.MachineDependent;
                    
                    _ctrl.IsLocalMachineConfig = machineOverride;

                    if (!machineOverride)
                    {
                        // When LoadProperties returns false, the control's enabled and hide values
                        // stay as they were.
                        if (_BgPlugin.LoadProperties(true))
                        {
                            bool enabled = true;
                            // bool.TryParse writes false when parsing fails, so a missing or
                            // unparsable "Enable" value gives disabled, not the initial true.
                            bool.TryParse(_BgPlugin.GetProperty("Enable"), out enabled);
                            _ctrl.DisplayControllerEnabled = enabled;

                            float scale = 1.0f;
                            try
                            {
                                // Parsing with the invariant culture matches the invariant
                                // ToString on save, so "1.5" round-trips on any locale. On any
                                // parse failure, scale stays 1.0.
                                scale = float.Parse(_BgPlugin.GetProperty("scale"), CultureInfo.InvariantCulture);
                            }
                            catch (Exception) { }
                            _ctrl.DisplayScale = scale;

                            bool hideUnauthorized = true;
                            try
                            {
                                // bool.Parse throws on null or unrecognised text, and the
                                // exception is swallowed, so such a value leaves hideUnauthorized
                                // at true.
                                hideUnauthorized = bool.Parse(_BgPlugin.GetProperty("HideUnauthorized"));
                            }
                            catch (Exception) { }
                            _ctrl.HideUnauthorizedDisplays = hideUnauthorized;
                        }
                    }
                    else
                    {
                        _ctrl.DisplayControllerEnabled = ls.Enable;
                        _ctrl.DisplayScale = ls.Scale;
                        _ctrl.HideUnauthorizedDisplays = ls.HideUnauthorized;
                    }
                }
            }
        }

        public override void Init()
        {
            _BgPlugin.InSettingsMode();
            LoadPropertiesNow();
        }

        public override bool TrySaveChanges(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if(_ctrl != null)
                {
                    try
                    {
                        // The control's Save runs before IsLocalMachineConfig and the change flags
                        // are read below.
                        _ctrl.Save();

                        bool machineOverride = _ctrl.IsLocalMachineConfig;

                        // With unsaved control settings the user is asked first. Yes writes the
                        // values to the store chosen by machineOverride, clears IsHavingChanges
                        // and saves the control again. No clears the flag and reloads the control,
                        // discarding the edits.
                        if (_ctrl.IsDirtyConfiguration)
                         {
                            //display dialog to do the save
                            MessageBoxResult result = MessageBox.Show("Settings in Display Controller not saved. Do you want to save them now?", "Settings not saved!", MessageBoxButton.YesNo);
                            if(result == MessageBoxResult.Yes)
                            {
                                if (!machineOverride)
                                {
                                    _BgPlugin.SetProperty("Enable", _ctrl.DisplayControllerEnabled.ToString());
                                    _BgPlugin.SetProperty("scale", _ctrl.DisplayScale.ToString(CultureInfo.InvariantCulture));
                                    _BgPlugin.SetProperty("HideUnauthorized", _ctrl.HideUnauthorizedDisplays.ToString());

                                    // Saving to the shared properties also records
                                    // MachineDependent = false locally, so the next load reads the
                                    // shared properties instead of the local fields.
                                    _BgPlugin.SaveProperties(true);

                                    LocalSettings.Instance.MachineDependent = false;
                                    LocalSettings.Instance.SaveLocalSettings();
                                }
                                else
                                {
                                    LocalSettings.Instance.Enable = _ctrl.DisplayControllerEnabled;
                                    LocalSettings.Instance.Scale = _ctrl.DisplayScale;
                                    LocalSettings.Instance.HideUnauthorized = _ctrl.HideUnauthorizedDisplays;

                                    // Setting MachineDependent to true routes later loads to the
                                    // LocalSettings fields.
                                    LocalSettings.Instance.MachineDependent = true;
                                    LocalSettings.Instance.SaveLocalSettings();
                                }

                                _ctrl.IsHavingChanges = false;
                                _ctrl.Save();
                            }
                            else if(result == MessageBoxResult.No)
                            {
                                _ctrl.IsHavingChanges = false;
                                _ctrl.Reload();
                            }

                        }
                        else if (_ctrl.IsHavingChanges)
                        {
                            if (!machineOverride)
                            {
                                _BgPlugin.SetProperty("Enable", _ctrl.DisplayControllerEnabled.ToString());
                                _BgPlugin.SetProperty("scale", _ctrl.DisplayScale.ToString(CultureInfo.InvariantCulture));
                                _BgPlugin.SetProperty("HideUnauthorized", _ctrl.HideUnauthorizedDisplays.ToString());
                                _BgPlugin.SaveProperties(true);
                                LocalSettings.Instance.MachineDependent = false;
                                LocalSettings.Instance.SaveLocalSettings();
                                _ctrl.IsHavingChanges = false;
                            }
                            else
                            {
                                LocalSettings.Instance.Enable = _ctrl.DisplayControllerEnabled;
                                LocalSettings.Instance.Scale = _ctrl.DisplayScale;
                                LocalSettings.Instance.HideUnauthorized = _ctrl.HideUnauthorizedDisplays;
                                LocalSettings.Instance.MachineDependent = true;
                                LocalSettings.Instance.SaveLocalSettings();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure inside the control or either store returns false with its
                        // message and skips the update event.
                        errorMessage = ex.Message;
                        return false;
                    }
                }

                //send message that the settings have changed!
                _communicationObject.SendUpdateEvent(new DisplayControllerConfigUpdateEventArgs());
            }
            catch (Exception)
            {
                // Reached only when sending the update fails; errorMessage stays empty in this case.
                return false;
            }

            // True is returned only after the update event has been sent.
            return true;
        }
    }
}
