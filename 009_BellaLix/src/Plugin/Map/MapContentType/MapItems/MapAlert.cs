/*
 * Represents an alert placed on the map as a map object. It holds the alert's id, a numeric state,
 * an activation flag and up to six platform items linked to the alert. Each of those items starts
 * null, and callers fill them through the properties after construction. The two parent-item
 * properties use the linked item's parent id to look up the configuration item of the parent I/O
 * device or abstract device. They do this through the platform configuration on every read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform;
using BellaLix.MIPPlugin.SmartControlRoom;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
	/// <summary>
	/// Summary description for MapAlert.
	/// </summary>
	public class MapAlert : MapObjectItem
	{
        /// <summary>
        /// Set from the same guid that is passed to the base constructor; the AlertGuid setter
        /// updates only this field.
        /// </summary>
        private Guid _AlertGuid;
        /// <summary>
        /// Stored and returned exactly as given; nothing here checks or interprets its value.
        /// </summary>
        private int _AlertState;
	    private bool isActivated;

        private VideoOS.Platform.Item _alertEventTypeObject;
        private VideoOS.Platform.Item _inputTypeObject;
        private VideoOS.Platform.Item _cameraTypeObject;
        private VideoOS.Platform.Item _deviceInputObject;
        private VideoOS.Platform.Item _deviceOutputObject;
        private VideoOS.Platform.Item _abstractItemObject;

        /// <summary>
        /// Parameters take position before size, but the base call receives size before position,
        /// so argument order differs between the two constructors.
        /// </summary>
        public MapAlert(Guid alertGuid, float posX, float posY, Size size, int alertState, string iconImagePath, string iconImagePath_inactive) : 
            base(alertGuid, size, posX, posY, iconImagePath, iconImagePath_inactive)
		{
			_AlertGuid = alertGuid;
            _AlertState = alertState;
		}

        public Guid AlertGuid
        {
            get { return _AlertGuid; }
            set { _AlertGuid = value; }
        }

        public int AlertState
        {
            get { return _AlertState; }
            set { _AlertState = value; }
        }

        public VideoOS.Platform.Item AlertEventTypeObject
        {
            get { return _alertEventTypeObject; }
            set { _alertEventTypeObject = value; }
        }

        public VideoOS.Platform.Item InputTypeObject
        {
            get { return _inputTypeObject; }
            set { _inputTypeObject = value; }
        }

        public VideoOS.Platform.Item CameraTypeObject
        {
            get { return _cameraTypeObject; }
            set { _cameraTypeObject = value; }
        }
    

        public VideoOS.Platform.Item DeviceIOInputObject
        {
            get { return _deviceInputObject; }
            set { _deviceInputObject = value; }
        }

        public VideoOS.Platform.Item DeviceIOOutputObject
        {
            get { return _deviceOutputObject; }
            set { _deviceOutputObject = value; }
        }

        public VideoOS.Platform.Item AbstractItemObject
        {
            get { return _abstractItemObject; }
            set { _abstractItemObject = value; }
        }

        public VideoOS.Platform.Item IODeviceParentItem
        {
            // The output link wins: when both output and input items are set, the parent comes
            // from the output item's parent id. With neither set, it returns null without calling
            // the configuration.
            get 
            {
                VideoOS.Platform.Item result = null;

                if (DeviceIOOutputObject != null)
                {
                    // Each read performs a fresh configuration lookup under the I/O device plugin
                    // id and kind; nothing is cached between reads.
                    result = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(
                            SmartControlRoomDefinition.SmartIODevicePluginID, 
                            SmartControlRoomDefinition.SmartIODeviceKind, 
                            DeviceIOOutputObject.FQID.ParentId);
                }
                else if (DeviceIOInputObject != null)
                {
                    result = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(
                            SmartControlRoomDefinition.SmartIODevicePluginID, 
                            SmartControlRoomDefinition.SmartIODeviceKind, 
                            DeviceIOInputObject.FQID.ParentId);
                }

                return result;
            }
        }

        public VideoOS.Platform.Item AbstractItemParentItem
        {
            get
            {
                VideoOS.Platform.Item result = null;

                // With no abstract item linked this stays null; otherwise the lookup uses the
                // abstract-item plugin id and abstract device kind instead of the I/O ones.
                if (AbstractItemObject != null)
                {
                    result = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(
                            SmartControlRoomDefinition.SmartAbstractItemPluginID,
                            SmartControlRoomDefinition.SmartAbstractDeviceKind,
                            AbstractItemObject.FQID.ParentId);
                }

                return result;
            }
        }

        /// <summary>
        /// Starts false, since the constructor never sets it; only this setter changes it.
        /// </summary>
        public bool IsActivated
        {
            get { return isActivated; }
            set { isActivated = value; }
        }
    }
}
