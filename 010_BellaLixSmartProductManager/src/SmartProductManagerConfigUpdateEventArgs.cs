/*
 * Carries the auto-update flag from the options dialog to the background plugin's Update handler;
 * the constructor sets it, and the setter can still change it.
 */
using System;

namespace BellaLix.SmartProductManager
{
    public class SmartProductManagerConfigUpdateEventArgs : EventArgs
    {
        private bool _doAutoUpdate;

        public SmartProductManagerConfigUpdateEventArgs(bool doAutoUpdate)
        {
            _doAutoUpdate = doAutoUpdate;
        }

        public bool DoAutoUpdate
        {
            get
            {
                return _doAutoUpdate;
            }
            set
            {
                _doAutoUpdate = value;
            }
        }
    }
}
