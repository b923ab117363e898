using System;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    /// <summary>
    /// Plugin for the display control ViewItem
    /// </summary>
    public class DisplayControlViewItemPlugin : ViewItemPlugin
    {
        /// <summary>
        /// Gets the Guid of the ViewItemPlugin
        /// </summary>
        public override Guid Id
        {
            // Fixed identifier; changing it would make the client treat this as a different view
            // item plugin.
            get
            {
                return new Guid("1a1a1a1a-1fa3-421a-ad92-a86ab3de923d");
            }
        }

        /// <summary>
        /// Gets a bitmap associated with the ViewItemPlugin
        /// </summary>
        public override Image Icon
        {
            get
            {
                return DisplayControlDefinition._treeNodeImage;
            }
        }

        /// <summary>
        /// Gets the display name of the ViewItemPlugin
        /// </summary>
        public override string Name
        {
            get
            {
                return "Smart Display Control";
            }
        }

        /// <summary>
        /// Generates the ViewItemManager object 
        /// </summary>
        /// <returns>ViewItemManager object</returns>
        public override ViewItemManager GenerateViewItemManager()
        {
            return new DisplayControlItemManager();
        }

        /// <summary>
        /// Initialize the plugin
        /// </summary>
        public override void Init()
        {		
        }

        /// <summary>
        /// Close any resources allocated by the plugin
        /// </summary>
        public override void Close()
        {
        }
    }
}
