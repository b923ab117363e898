/*
 * Registers the view item type with the Smart Client: a fixed id and icon from SmartRCDefinition,
 * a display name, and a manager for each item. Init and Close do nothing.
 */
using System;
using BellaLix.MIPPlugin.SmartRC;
using VideoOS.Platform.Client;
using System.Drawing;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    public class ActiveImageViewItemPlugin: ViewItemPlugin
    {
        SmartRCConfigUpdate _communicationObject;
        public ActiveImageViewItemPlugin()
        {
        }

        public override Guid Id
        {
            get { 
                return SmartRCDefinition.SmartRCViewItemId; 
            }
        }

        public override System.Drawing.Image Icon
        {
            get { 
                return SmartRCDefinition._treeNodeImage; 
            }
        }

        public override String Name
        {
            get { 
                return "Active Image View - RC";
            }
        }

        /// <summary>
        /// Returns a new manager on every call, so no stored properties are shared between the view
        /// items it creates.
        /// </summary>
        public override ViewItemManager GenerateViewItemManager()
        {
            return new ActiveImageViewItemManager();
        }

        public override void Init()
        {
           
        }

        public override void Close()
        {
          
        }
    }
}
