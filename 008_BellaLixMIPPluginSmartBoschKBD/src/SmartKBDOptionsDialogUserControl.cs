using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaLix.MIPPlugin.BoschKBD.Background;
using BellaLix.MIPPlugin.SmartBoschKBD.Background;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    /// <summary>
    /// Options page: reverse mode, camera shortcuts and the table that binds keyboard numbers to
    /// outputs and user-defined events. The plugin reads and stores the values.
    /// </summary>
    public partial class SmartKBDOptionsDialogUserControl : OptionsDialogUserControl
    {
        private SmartKBDConfigUpdate _communicationObject;
        private SmartKBDOptionsDialogPlugin _plugin;

        /// <summary>
        /// The outputs and user-defined events to pick from: object id and the text the table shows.
        /// </summary>
        private List<KeyValuePair<Guid, string>> _triggerItems;

        public SmartKBDOptionsDialogUserControl(SmartKBDConfigUpdate cu, SmartKBDOptionsDialogPlugin plugin)
        {
            _communicationObject = cu;
            _plugin = plugin;
            InitializeComponent();

            _triggerItems = Configuration.Instance.GetItemsByKind(Kind.Output)
                .Concat(Configuration.Instance.GetItemsByKind(Kind.TriggerEvent))
                .Select(i => new KeyValuePair<Guid, string>(i.FQID.ObjectId, new TaggedItem(i).ToString())).ToList();
            _triggerColumn.Items.AddRange(_triggerItems.Select(t => t.Value).ToArray());
        }

        /// <summary>
        /// True while the plugin copies the stored values in.
        /// </summary>
        public bool Loading { get; set; }

        public bool ReverseMode
        {
            get { return _reverseModeCheckBox.Checked; }
            set { _reverseModeCheckBox.Checked = value; }
        }

        public bool UseMilestoneCameraShortCuts
        {
            get { return _useShortCutsCheckBox.Checked; }
            set { _useShortCutsCheckBox.Checked = value; }
        }

        /// <summary>
        /// The table as EventBindingDefinition XML; rows without a number or without an output or
        /// event are left out.
        /// </summary>
        public string EventBindingDefinitionsAsString
        {
            get
            {
                List<EventBindingDefinition> list = new List<EventBindingDefinition>();
                foreach (DataGridViewRow row in _eventMappingGrid.Rows)
                {
                    int number;
                    int trigger = _triggerItems.FindIndex(t => t.Value.Equals(row.Cells[1].Value));
                    if (!row.IsNewRow && row.Cells[0].Value != null && int.TryParse(row.Cells[0].Value.ToString(), out number) && trigger >= 0)
                    {
                        list.Add(new EventBindingDefinition { KeyBoardNumber = number, TriggerEvent = _triggerItems[trigger].Key });
                    }
                }
                return EventBindingDefinition.CreateXmlStringFromList(list);
            }
            set
            {
                _eventMappingGrid.Rows.Clear();
                foreach (EventBindingDefinition binding in EventBindingDefinition.CreateListFromXmlString(value))
                {
                    // A binding to an item the site no longer has stays, shown by its id.
                    if (!_triggerItems.Any(t => t.Key == binding.TriggerEvent))
                    {
                        _triggerItems.Add(new KeyValuePair<Guid, string>(binding.TriggerEvent, binding.TriggerEvent.ToString()));
                        _triggerColumn.Items.Add(binding.TriggerEvent.ToString());
                    }
                    _eventMappingGrid.Rows.Add(binding.KeyBoardNumber.ToString(), _triggerItems.First(t => t.Key == binding.TriggerEvent).Value);
                }
            }
        }
    }
}
