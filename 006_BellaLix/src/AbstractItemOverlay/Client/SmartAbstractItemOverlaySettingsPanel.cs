/*
 * Settings panel that shows two overlay options, an enable flag and a label position, in a
 * settings control and stores them as plugin properties. The control is built in the constructor
 * and filled from stored properties by Init. TrySaveChanges reads the values back from the
 * control, stores them, sends them as an update event through the shared communication object and
 * then saves.
 */
using BellaLix.SmartAbstractItemOverlay;
using System;
using System.Windows.Controls;
using VideoOS.Platform.Client;

namespace BellaLix.AbstractItemOverlay.Client
{
    public class SmartAbstractItemOverlaySettingsPanel : SettingsPanelPlugin
    {
        /// <summary>
        /// TrySaveChanges sends the saved enable flag and label position through this object as an
        /// update event.
        /// </summary>
        private SmartAbstractItemOverlayConfigUpdate _communicationObject;
        private SmartAbstractItemOverlaySettingsControl _userControl;

        public SmartAbstractItemOverlaySettingsPanel(SmartAbstractItemOverlayConfigUpdate CommunicationObject)
        {
            this._communicationObject = CommunicationObject;
            // Built here so that Init, which runs LoadPropertiesNow, finds a control, because
            // LoadPropertiesNow uses _userControl without a null check.
            this._userControl = new SmartAbstractItemOverlaySettingsControl(_communicationObject, this);
        }

        public override Guid Id
        {
            get { return SmartAbstractItemOverlayDefinition.AbstractItemOverlayOptionsDialog; }
        }

        public override string Title
        {
            get { return "Abstract Item Ovlerlay"; }
        }

        public override void Close()
        {
            if (this._userControl != null)
            {
                this._userControl.Close();
            }

        }

        public override void CloseUserControl()
        {
            if (this._userControl != null)
            {
                this._userControl.Close();
            }
        }

        /// <summary>
        /// Close and CloseUserControl only call Close on the control and keep the reference, so
        /// this returns the same instance with its loaded values; a new one is built only while the
        /// field is null.
        /// </summary>
        public override UserControl GenerateUserControl()
        {
            if (this._userControl == null)
            {
                this._userControl = new SmartAbstractItemOverlaySettingsControl(_communicationObject, this);
            }

            return this._userControl;
        }

        public override void Init()
        {
            this.LoadPropertiesNow(false);
        }

        /// <summary>
        /// Loading is true while the stored values are assigned and is set back to false
        /// afterwards, also when LoadProperties returns false.
        /// </summary>
        private void LoadPropertiesNow(bool forceInitial)
        {
            this._userControl.Loading = true;

            if (base.LoadProperties(SmartAbstractItemOverlayDefinition.UsePrivateSettings))
            {
                bool enable = false;
                try
                {
                    // A missing or unparsable value leaves enable false.
                    bool.TryParse(GetProperty("Enable"), out enable);
                }
                catch (Exception ex)
                {

                }
                _userControl.EnableAbstractItemOverlay = enable;


                LabelPosition position = LabelPosition.TOP_LEFT;
                try
                {
                    // On failure Enum.TryParse sets position to default(LabelPosition), the
                    // zero-valued member, which replaces the initial TOP_LEFT.
                    Enum.TryParse(GetProperty("LabelPosition"), out position);
                }
                catch (Exception ex)
                {

                }
                _userControl.LabelPosition_Name = position;



            }
            this._userControl.Loading = false;
        }



        /// <summary>
        /// Properties are set only when a control exists, but SaveProperties runs either way. Any
        /// exception makes the method return false, and errorMessage stays empty.
        /// </summary>
        public override bool TrySaveChanges(out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                if (this._userControl != null)
                {
                    bool enabled = this._userControl.EnableAbstractItemOverlay;
                    base.SetProperty("Enable", enabled.ToString());


                    base.SetProperty("LabelPosition", this._userControl.LabelPosition_Name.ToString());
                    // The event goes out before SaveProperties, so listeners get the new flag and
                    // position even if saving then throws.
                    _communicationObject.SendUpdateEvent(new SmartAbstractItemOverlayConfigUpdateEventArgs(enabled, this._userControl.LabelPosition_Name));

                }
                base.SaveProperties(SmartAbstractItemOverlayDefinition.UsePrivateSettings);

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
    }
}
