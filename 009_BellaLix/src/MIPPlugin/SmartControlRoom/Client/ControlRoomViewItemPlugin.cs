using System;
using System.Collections.Generic;
using System.Drawing;

using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// This class is used to initialize this plugin and create ControlRoomViewItemManager instances, one for each view item instance that this plugin is used as view item content.
    /// </summary>
    public class ControlRoomViewItemPlugin : ViewItemPlugin
    {
        /// <summary>
        /// Every manager this plugin creates is kept here until CheckIfExists removes it.
        /// </summary>
        private List<ControlRoomViewItemManager> _managerList = new List<ControlRoomViewItemManager>();

        /// <summary>
        /// This is the unique ID of the plugin.
        /// This value must not change after the plugin has been deployed to clients in the XProtect VMS
        /// </summary>
        public override System.Guid Id
        {
            get { return SmartControlRoomDefinition.SmartControlRoom_ClientViewItemId; }
        }

        /// <summary>
        /// See base class documentation
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return SmartControlRoomDefinition._treeNodeImage; }
        }

        /// <summary>
        /// See base class documentation
        /// </summary>
        public override System.String Name
        {
            get { return "ER Smart Control Room"; }
        }

        /// <summary>
        /// See base class documentation - GenerateViewItemManager
        /// </summary>
        /// <returns></returns>
        public override VideoOS.Platform.Client.ViewItemManager GenerateViewItemManager()
        {
            // The manager gets a reference back to this plugin, so it can call CheckIfExists.
            var ret = new ControlRoomViewItemManager(this);
            _managerList.Add(ret);

            return ret;
        }

        /// <summary>
        /// See base class documentation - Init
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// See base class documentation - Close
        /// </summary>
        public override void Close()
        {
            foreach (var ret in _managerList)
            {
                if (ret != null)
                {
                }
            }
        }

        /// <summary>
        /// Looks for another manager whose settings XML equals configXml exactly. If one is found,
        /// its map view item and user control are handed to the given manager, and the old manager
        /// is removed and closed down. The method returns the shared map view item, or null if
        /// there is no match. A listed manager whose settings were never loaded (a view item with
        /// none stored yet) has a null ControlRoomSettingsXmlString and matches nothing.
        /// </summary>
        internal MapViewItem CheckIfExists(ControlRoomViewItemManager manager, string configXml)
        {
            MapViewItem msg = null;

            ControlRoomViewItemManager matchingManager = null;
            foreach (var ret in _managerList)
            {
                if (configXml.Equals(ret.ControlRoomSettingsXmlString))
                {
                    manager.MapViewItem = ret.MapViewItem;
                    manager.ViewItemUserControl = ret.ViewItemUserControl;

                    matchingManager = ret;
                    msg = ret.MapViewItem;
                    // Only the first match is taken over; any later match stays in the list.
                    break;
                }
            }
            if (matchingManager != null && msg != null)
            {
                _managerList.Remove(matchingManager);
                matchingManager.CloseDown();
                matchingManager = null;
            }
            return msg;
        }
    }
}
