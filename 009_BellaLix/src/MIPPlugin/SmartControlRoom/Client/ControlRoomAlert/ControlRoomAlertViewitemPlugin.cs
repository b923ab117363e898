/*
 * Registers the alarm view item with the client under a fixed id, icon and name. The plugin
 * creates one ControlRoomAlertViewItemManager on first request, hands out that same instance after
 * that, and closes it when the plugin closes.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    class ControlRoomAlertViewitemPlugin : ViewItemPlugin
    {
        private ViewItemManager _alertViewItemPlugin;

        public ControlRoomAlertViewitemPlugin()
        {
        }

        public override Guid Id
        {
            get { return SmartControlRoomDefinition.SmartControlRoomAlarm_ClientViewitemId; }
        }

        public override System.Drawing.Image Icon
        {
            get { return SmartControlRoomDefinition._treeNodeImageAlarm; }
        }

        public override string Name
        {
            get { return "SELRANO Smart Control Room Alarm"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            // Lazy creation: every call after the first returns the same manager, so all views of
            // this item share it.
            if (_alertViewItemPlugin == null)
            {
                _alertViewItemPlugin = new ControlRoomAlertViewItemManager();
            }
            return _alertViewItemPlugin;
        }

        public override void Init()
        {
        }

        public override void Close()
        {
            // Nothing to close if no manager was ever requested.
            if (_alertViewItemPlugin != null)
            {
                (_alertViewItemPlugin as ControlRoomAlertViewItemManager).Close();
            }
        }
        
    }
}
