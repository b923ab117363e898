/*
 * Options dialog plugin that edits the overlay's stored properties: enable flag, context menu
 * text, label position, label background and foreground colors, and label font.
 * GenerateUserControl builds a new control on each call and fills it from the stored properties,
 * with a fallback for each value. SaveChanges writes all six back, sends an update event that
 * carries only the enable flag and label position, and saves. It reports the same Id as the
 * settings panel and uses the same Enable and LabelPosition keys.
 */
using BellaLix.AbstractItemOverlay.Client;
using System;
using VideoOS.Platform.Client;
using System.Drawing;

namespace BellaLix.SmartAbstractItemOverlay
{
    public class SmartAbstractItemOverlayOptionsDialogPlugin : OptionsDialogPlugin
    {
        private SmartAbstractItemOverlayConfigUpdate _communicationObject;
        /// <summary>
        /// Set by GenerateUserControl. SaveChanges reads from the most recent control and skips the
        /// property writes while this is null.
        /// </summary>
        private AbstractItemOverlayOptionsDialogUserControl _ctrl;

        public override Guid Id
        {
            get { return SmartAbstractItemOverlayDefinition.AbstractItemOverlayOptionsDialog; }
        }

        public override string Name
        {
            get { return "AbstractItem Overlay"; }
        }
        public SmartAbstractItemOverlayOptionsDialogPlugin(SmartAbstractItemOverlayConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
        }

        public override void Close()
        {
        }

        public override OptionsDialogUserControl GenerateUserControl()
        {
            // A new control is built on every call; Loading is true only while the stored values
            // are assigned.
            _ctrl = new AbstractItemOverlayOptionsDialogUserControl(_communicationObject, this);
            _ctrl.Loading = true;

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
                _ctrl.EnableTriggerOverlay = enable;


                string contextText = "Actions";
                try
                {
                    // The "Actions" default is kept only if GetProperty throws; any value it
                    // returns, null included, goes to the control.
                    contextText = GetProperty("ContextMenuText");
                }
                catch (Exception ex)
                {

                }
                _ctrl.ContextText = contextText;




                BellaLix.AbstractItemOverlay.Client.LabelPosition position = BellaLix.AbstractItemOverlay.Client.LabelPosition.TOP_LEFT;
                try
                {
                    // On failure Enum.TryParse sets position to the zero-valued member of the
                    // enum, which replaces TOP_LEFT.
                    Enum.TryParse(GetProperty("LabelPosition"), out position);
                }
                catch (Exception ex)
                {

                }
                _ctrl.LabelPosition_Name = position;




                try
                {
                    // Colors are passed on as strings; a null value or an exception selects the
                    // fixed default string.
                    string bgColor = GetProperty("bgcolor");
                    if (bgColor != null)
                    {
                        _ctrl.LabelBackgroundColor_Name = bgColor;
                    }
                    else
                    {
                        _ctrl.LabelBackgroundColor_Name = "150|0|0|0";
                    }

                }
                catch (Exception ex)
                {
                    _ctrl.LabelBackgroundColor_Name = "150|0|0|0";
                }


                try
                {
                    string foreColor = GetProperty("forcolor");
                    if (foreColor != null)
                    {
                        _ctrl.LabelForegroundColor_Name = foreColor;
                    }
                    else
                    {
                        _ctrl.LabelForegroundColor_Name = "150|255|255|255";
                    }

                }
                catch (Exception ex)
                {
                    _ctrl.LabelForegroundColor_Name = "150|255|255|255";
                }


                try
                {
                    // The fallback font is turned into text with FontConverter because
                    // LabelFont_Name takes a string. The same fallback applies when the property
                    // is null and when reading it throws.
                    if (GetProperty("fontname") != null)
                    {
                        _ctrl.LabelFont_Name = GetProperty("fontname");
                    }
                    else
                    {
                        Font font = new Font("Arial", 22, FontStyle.Bold);
                        FontConverter converter1 = new FontConverter();
                        _ctrl.LabelFont_Name = converter1.ConvertToString(font);

                    }

                }
                catch (Exception ex)
                {
                    Font font = new Font("Arial", 22, FontStyle.Bold);
                    FontConverter converter1 = new FontConverter();
                    _ctrl.LabelFont_Name = converter1.ConvertToString(font);
                }


            }
            _ctrl.Loading = false;

            return _ctrl;
        }

        /// <summary>
        /// SaveChanges always returns true, so there is no error text to report.
        /// </summary>
        public override string GetLastSaveError()
        {
            return "";
        }
        public override void Init()
        {

        }

        /// <summary>
        /// Writes the six properties only when a control has been generated, then saves; the update
        /// event is sent before SaveProperties.
        /// </summary>
        public override bool SaveChanges()
        {

            if (_ctrl != null)
            {
                bool enabled = _ctrl.EnableTriggerOverlay;

                base.SetProperty("Enable", enabled.ToString());

                base.SetProperty("ContextMenuText", this._ctrl.ContextText);

                base.SetProperty("fontname", this._ctrl.LabelFont_Name);
                base.SetProperty("forcolor", this._ctrl.LabelForegroundColor_Name);
                base.SetProperty("bgcolor", this._ctrl.LabelBackgroundColor_Name);
                base.SetProperty("LabelPosition", this._ctrl.LabelPosition_Name.ToString());
                _communicationObject.SendUpdateEvent(new SmartAbstractItemOverlayConfigUpdateEventArgs(enabled, _ctrl.LabelPosition_Name));

            }

            base.SaveProperties(SmartAbstractItemOverlayDefinition.UsePrivateSettings);


            return true;
        }
    }
}
