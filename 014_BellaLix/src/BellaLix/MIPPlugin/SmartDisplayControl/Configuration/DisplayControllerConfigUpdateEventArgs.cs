using System;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{

    /// <summary>
    /// The configuration update event args.
    /// </summary>
    public class DisplayControllerConfigUpdateEventArgs : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayControllerConfigUpdateEventArgs"/> class.
        /// </summary>
        public DisplayControllerConfigUpdateEventArgs()
        {

        }

    }
}
