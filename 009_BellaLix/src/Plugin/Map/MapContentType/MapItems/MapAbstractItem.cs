/*
 * Map marker for a platform item whose Guid is stored as the base MapItemObjectId and exposed as
 * AbstractItemID. The resolved item and an activation flag are kept separately. ParentItem finds
 * the parent configuration item of the resolved object through the Configuration singleton, using
 * the SmartControlRoom abstract-item plugin ID and kind.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapAbstractItem : MapObjectItem 
    {
        /// <summary>
        /// Null until a caller assigns AbstractItemObject, because the constructor only passes the
        /// Guid to the base.
        /// </summary>
        private VideoOS.Platform.Item output = null;
        private bool isActivated = false;

        public MapAbstractItem(
            Guid output,
            float posX, 
            float posY, 
            Size size, 
            String iconImagePath, 
            String iconImagePath_inactive)
            : base(
                    output, 
                    size, 
                    posX, 
                    posY, 
                    iconImagePath, 
                    iconImagePath_inactive)
        {
        }

        public Guid AbstractItemID
        {
            get { return this.MapItemObjectId; }
        }

        public VideoOS.Platform.Item AbstractItemObject
        {
            get { return output; }
            set { output = value; }
        }

        public bool IsActivated
        {
            get { return isActivated; }
            set { isActivated = value; }
        }

        /// <summary>
        /// Returns null while AbstractItemObject is unset. Otherwise it does a fresh lookup on
        /// every read, keyed by the object's server id and its FQID ParentId, and nothing is
        /// cached.
        /// </summary>
        public VideoOS.Platform.Item ParentItem
        {
            get
            {
                
                VideoOS.Platform.Item retVal = null;
                if (AbstractItemObject != null)
                {
                    retVal = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(AbstractItemObject.FQID.ServerId, MIPPlugin.SmartControlRoom.SmartControlRoomDefinition.SmartAbstractItemPluginID, MIPPlugin.SmartControlRoom.SmartControlRoomDefinition.SmartAbstractDeviceKind, AbstractItemObject.FQID.ParentId);
                }
                
                return retVal;
            }
        }

    }
}
