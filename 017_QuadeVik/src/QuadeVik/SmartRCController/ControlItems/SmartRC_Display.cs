/*
 * Identifies one monitor output by the controller instance it belongs to and a monitor number.
 * Equality and hashing use the instance's rcControllerInstanceId together with the number, so two
 * separate objects for the same output compare equal.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.ConfigurationItems;
using QuadeVik.SmartRCController.Event;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class SmartRC_Display
    {
        private SmartRCControllerInstance _SmartRCInstance;
        private int _MonitorNumber;

        public SmartRC_Display(int monitorNumber, SmartRCControllerInstance controllerInstance)
        {
            _SmartRCInstance = controllerInstance;
            _MonitorNumber = monitorNumber;
        }

        /// <summary>
        /// Combines the instance name with the monitor number, so an instance named Wall with
        /// monitor 3 gives "Wall -&gt; M:3". Without an instance it falls back to a fixed
        /// placeholder.
        /// </summary>
        public string Name
        {
            get
            {
                // Default
                string _name = "Restricted or deleted Monitor";

                if (_SmartRCInstance != null)
                {
                    _name = _SmartRCInstance.Name + " -> M:" + _MonitorNumber.ToString();
                }

                return _name;
            }
        }

        public SmartRCControllerInstance SmartRCInstance
        {
            get
            {
                return _SmartRCInstance;
            }

            set
            {
                _SmartRCInstance = value;
            }
        }

        public int MonitorNumber
        {
            get
            {
                return _MonitorNumber;
            }

            set
            {
                _MonitorNumber = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Equal only when both sides have an instance, the instance ids match and the monitor
        /// numbers match. A display whose instance is null equals nothing, not even itself, so
        /// List.Contains or a dictionary lookup can't find it again.
        /// </summary>
        public override bool Equals(object toCompare)
        {
            SmartRC_Display smartRCMon = toCompare as SmartRC_Display;
            if (this.SmartRCInstance != null && smartRCMon != null && smartRCMon.SmartRCInstance != null)
            {
                if (this.SmartRCInstance.rcControllerInstanceId.Equals(smartRCMon.SmartRCInstance.rcControllerInstanceId)
                   && this.MonitorNumber == smartRCMon.MonitorNumber)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Consistent with Equals: it hashes the id text joined to the monitor number. A Guid's
        /// default text is always 36 characters, so the joined strings differ for monitors 1 and
        /// 12. Without an instance the hash is 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.SmartRCInstance != null)
            {
                return (this.SmartRCInstance.rcControllerInstanceId.ToString() + this.MonitorNumber.ToString()).GetHashCode();
            }
            else
            {
                return 0;
            }
        }

    }
}
