/*
 * Provides the options page that edits three stored settings: ReverseMode,
 * UseMilestoneCameraShortCuts and the EventMapping string. GenerateUserControl loads the stored
 * properties into a new SmartKBDOptionsDialogUserControl. SaveChanges writes the control's values
 * back and also pushes them to the shared SmartKBDConfigUpdate as an update event. SaveChanges
 * only copies values when GenerateUserControl has already run.
 */
using System;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    public class SmartKBDOptionsDialogPlugin : OptionsDialogPlugin
    {
        private SmartKBDConfigUpdate _communicationObject;
        /// <summary>
        /// Stays null until GenerateUserControl runs, and SaveChanges checks for this before
        /// reading it.
        /// </summary>
        private SmartKBDOptionsDialogUserControl _ctrl;

        public override Guid Id
        {
            get
            {
                return SmartKBDDefinition.SmartKBDOptionsDialog;
            }
        }

        public override string Name
        {
            get
            {
                return "Bosch KBD Options";
            }
        }

        public SmartKBDOptionsDialogPlugin(SmartKBDConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
        }

        public override void Close()
        {
        }

        public override OptionsDialogUserControl GenerateUserControl()
        {
            _ctrl = new SmartKBDOptionsDialogUserControl(_communicationObject, this);


            // Loading is true only while stored values are copied into the new control, and is
            // reset to false before returning.
            _ctrl.Loading = true;
            
            if (LoadProperties(true))
			{
                bool revMod = false;
				// A missing or unparseable value leaves revMod false.
				bool.TryParse(GetProperty("ReverseMode"), out revMod);
				
				_ctrl.ReverseMode = revMod;

                bool uMCSC = false;
                bool.TryParse(GetProperty("UseMilestoneCameraShortCuts"), out uMCSC);
				
				_ctrl.UseMilestoneCameraShortCuts = uMCSC;
                
                // If no mapping is stored, the control keeps whatever mapping string it starts
                // with.
                if(_properties.ContainsKey("EventMapping"))
                {
                    _ctrl.EventBindingDefinitionsAsString = GetProperty("EventMapping");
                }
                
			}


            _ctrl.Loading = false;
			
			return _ctrl;
        }

        public override string GetLastSaveError()
        {
            return "";
        }

        public override void Init()
        {
        }

        public override bool SaveChanges()
        {
            if (_ctrl != null)
            {
                bool reverseMode = _ctrl.ReverseMode;
                // bool.ToString writes "True" or "False", which bool.TryParse in
                // GenerateUserControl reads back.
                SetProperty("ReverseMode", reverseMode.ToString());

                bool useMilestoneCameraShortCuts = _ctrl.UseMilestoneCameraShortCuts;
                SetProperty("UseMilestoneCameraShortCuts", useMilestoneCameraShortCuts.ToString());
                
                // An exception while storing the mapping is swallowed, so the update event and the
                // save below still run.
                try
                {
                    SetProperty("EventMapping", _ctrl.EventBindingDefinitionsAsString);
                }
                catch (Exception)
                { }
                

                // Sends the same three values to the update object that SmartKBDDefinition.Init
                // also gave to the background plugin.
                _communicationObject.SendUpdateEvent(new SmartKBDConfigUpdateEventArgs(reverseMode,useMilestoneCameraShortCuts, _ctrl.EventBindingDefinitionsAsString));  
            }

            // Runs even when no control was generated, and the method always reports success.
            SaveProperties(true);
            return true;
        }
    }
}
