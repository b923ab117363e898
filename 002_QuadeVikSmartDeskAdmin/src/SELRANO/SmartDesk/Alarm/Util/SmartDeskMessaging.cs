using System;

namespace SELRANO.SmartDesk.Alarm.Util
{
    /// <summary>
    /// Messages between the Smart Alarm Desk clients and the admin plugin. Every client answers with
    /// a RegistrationResponseMessage carrying its RegistrationData, and repeats it at least every
    /// 40 seconds (the overview tells the user to wait that long).
    /// </summary>
    public class SmartDeskMessaging
    {
        public static string RegistrationResponseMessage = "SELRANO.SmartDesk.Alarm.Registration.Response";

        /// <summary>
        /// A client that has not registered again for two rounds (80 seconds) is gone.
        /// </summary>
        public static TimeSpan RegistrationTimeout = TimeSpan.FromSeconds(80);

        /// <summary>
        /// True when the entry was not renewed within RegistrationTimeout.
        /// </summary>
        public static bool RemoveRequired(RegistrationData data)
        {
            return DateTime.Now - data.RegDate > RegistrationTimeout;
        }

        /// <summary>
        /// One registered client. The overview grid binds to these property names.
        /// </summary>
        [Serializable]
        public class RegistrationData
        {
            public int ProcessId { get; set; }
            public string User { get; set; }
            public string IPAddress { get; set; }
            public DateTime RegDate { get; set; }
            public bool IsRegistred { get; set; }
            public string Reason { get; set; }
        }
    }
}
