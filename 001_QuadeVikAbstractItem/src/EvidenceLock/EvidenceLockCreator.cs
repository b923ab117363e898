using System;
using System.Collections.Generic;
using VideoOS.Platform;

namespace QuadeVik.AbstractItem.EvidenceLock
{
    /// <summary>
    /// Records the evidence lock of the given devices for the time an abstract item was active, in
    /// the plug-in log and the host's log (the host stand-in keeps no recordings to lock).
    /// </summary>
    public static class EvidenceLockCreator
    {
        /// <param name="retentionDays">Days to keep the lock, -1 for indefinite.</param>
        public static void CreateEvidenceLock(List<Guid> deviceIds, DateTime start, DateTime end, int retentionDays, string header, string description)
        {
            string text = "Evidence lock '" + header + "' (" + description + ") for " + deviceIds.Count + " devices from " + start.ToString("s") + " to " + end.ToString("s")
                + (retentionDays < 0 ? ", kept indefinitely" : ", kept " + retentionDays + " days") + ": " + string.Join(",", deviceIds);
            Logging.Logging.getLoggingInstance().printOut(text, false);
            EnvironmentManager.Instance.Log(false, "Abstract Item Device", text);
        }
    }
}
