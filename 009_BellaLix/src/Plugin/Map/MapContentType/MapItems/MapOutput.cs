/*
 * Two map markers for outputs, each keeping the output's Guid as the base MapItemObjectId, a
 * resolved platform item and an activation flag. MapDeviceIOOutput also has ParentItem, which
 * finds the parent configuration item of its output using the SmartControlRoom IO-device plugin ID
 * and kind. MapOutput has no such lookup.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapDeviceIOOutput : MapObjectItem 
    {
        /// <summary>
        /// Null until OutputObject is assigned, because the constructor's Guid goes only to the
        /// base.
        /// </summary>
        private VideoOS.Platform.Item output = null;
        private bool isActivated = false;

        public MapDeviceIOOutput(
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

        public Guid OutputID
        {
            get { return this.MapItemObjectId; }
        }

        public VideoOS.Platform.Item OutputObject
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
        /// Returns null while OutputObject is unassigned. Otherwise it does a fresh configuration
        /// lookup on every read, keyed by the output's server id and FQID ParentId.
        /// </summary>
        public VideoOS.Platform.Item ParentItem
        {
            get
            {
                
                VideoOS.Platform.Item retVal = null;
                if (OutputObject != null)
                {
                    retVal = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(OutputObject.FQID.ServerId, MIPPlugin.SmartControlRoom.SmartControlRoomDefinition.SmartIODevicePluginID, MIPPlugin.SmartControlRoom.SmartControlRoomDefinition.SmartIODeviceKind, OutputObject.FQID.ParentId);
                }
                
                return retVal;
            }
        }

    }

    /// <summary>
    /// Same shape as MapDeviceIOOutput but without ParentItem, so it never queries configuration.
    /// </summary>
    public class MapOutput : MapObjectItem
    {
        VideoOS.Platform.Item output = null;
        private bool isActivated = false;

        public MapOutput(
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

        public Guid OutputID
        {
            get { return this.MapItemObjectId; }
        }

        public VideoOS.Platform.Item OutputObject
        {
            get { return output; }
            set { output = value; }
        }

        public bool IsActivated
        {
            get { return isActivated; }
            set { isActivated = value; }
        }
    }
}
