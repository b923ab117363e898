/*
 * Holds one Smart RC setting: an instance id, a monitor index, a layout preset id and a
 * RestoreOnItemDeactivated flag. The raw ids and looked-up objects are hidden from property grids.
 * The display properties look the instance and layout up through AbstractItemDeviceConfiguration
 * on every read and return fixed text when a lookup fails.
 */
using QuadeVik.AbstractItem.Configuration;
using System;
using System.ComponentModel;

namespace QuadeVik.AbstractItem.SmartRC
{
    public class SmartRCCommands
    {
        /// <summary>
        /// Shown as the preset name whenever the layout id is Guid.Empty.
        /// </summary>
        public static string LIVE_AUTO_CALCULATED = "Live to auto calculated layout";
        private Guid _SmartRCInstanceId = Guid.Empty;
        private int _MonitorIndex;
        private Guid _SmartRCLayoutId = Guid.Empty;
        private bool _RestoreOnItemDeactivated;

        public SmartRCCommands(Guid smartRCInstanceId, int monitor, Guid smartRCLayoutId, bool restoreOnItemDeactivated)
        {
            _SmartRCInstanceId = smartRCInstanceId;
            _MonitorIndex = monitor;
            _SmartRCLayoutId = smartRCLayoutId;
            _RestoreOnItemDeactivated = restoreOnItemDeactivated;
        }

        /// <summary>
        /// Browsable(false) hides this from a PropertyGrid; the DisplayName properties show
        /// readable text in its place.
        /// </summary>
        [Browsable(false)]
        public Guid SmartRCInstanceId
        {
            get { return _SmartRCInstanceId; }
            set { _SmartRCInstanceId = value; }
        }
        [Browsable(false)]
        public SmartRCInstance SmartRCInstance
        {
            // Nothing is cached: every read calls getSmartRCInstanceById, so a renamed or removed
            // instance is reflected at once.
            get { return AbstractItemDeviceConfiguration.Instance().getSmartRCInstanceById(_SmartRCInstanceId); }
        }

        [DisplayName("Smart RC Name")]
        public string SmartRCInstanceName
        {
            get
            {
                SmartRCInstance inst = this.SmartRCInstance;
                if (inst != null)
                {
                    return inst.Name;
                }
                // Returned whenever the lookup gives null.
                return "Deleted RC Instance";
            }
        }

        [DisplayName("Monitor Index")]
        public int MonitorIndex
        {
            get { return _MonitorIndex; }
            set { _MonitorIndex = value; }
        }
        /// <summary>
        /// It has no attributes, so a PropertyGrid lists it under its own property name.
        /// </summary>
        public bool RestoreOnItemDeactivated
        {
            get { return _RestoreOnItemDeactivated; }
            set { _RestoreOnItemDeactivated = value; }
        }

        [Browsable(false)]
        public Guid SmartRCLayoutId
        {
            get { return _SmartRCLayoutId; }
            set { _SmartRCLayoutId = value; }
        }
        [Browsable(false)]
        public SmartRCLayout SmartRCLayout
        {
            get { return AbstractItemDeviceConfiguration.Instance().getSmartRCLayoutById(_SmartRCLayoutId); }
        }

        [DisplayName("Smart RC Layout Preset")]
        public string SmartRCLayoutPreset
        {
            get
            {
                SmartRCLayout layout = this.SmartRCLayout;
                // Guid.Empty is checked before the lookup result, so an empty id always reads as
                // LIVE_AUTO_CALCULATED; a non-empty id with no matching layout reads as "Deleted
                // Layout Preset".
                if (_SmartRCLayoutId.Equals(Guid.Empty))
                {
                    return LIVE_AUTO_CALCULATED;
                }
                else
                {
                    if (layout != null)
                    {
                        // This reads the SmartRCLayout property again, so this path performs a
                        // second lookup.
                        return SmartRCLayout.RCLayoutName;
                    }
                }
                return "Deleted Layout Preset";
            }
        }
    }
}
