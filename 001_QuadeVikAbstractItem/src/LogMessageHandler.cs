using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;

namespace QuadeVik.AbstractItem
{
    /// <summary>
    /// Audit entries for the rules and alarm definitions an abstract item switches: who, what, the
    /// new state and whether it was granted, written to the plug-in log and the host's log.
    /// </summary>
    public static class LogMessageHandler
    {
        public static void LogAuditRule(Item abstractItem, Dictionary<string, string> auditData, string permission)
        {
            LogAudit("Rule", abstractItem, auditData, permission);
        }

        public static void LogAuditAlarmDefintion(Item abstractItem, Dictionary<string, string> auditData, string permission)
        {
            LogAudit("Alarm Definition", abstractItem, auditData, permission);
        }

        private static void LogAudit(string what, Item abstractItem, Dictionary<string, string> auditData, string permission)
        {
            string text = "AUDIT " + what + " changed by Abstract Item '" + (abstractItem != null ? abstractItem.Name : "") + "' (" + permission + "): "
                + string.Join(", ", auditData.Select(kv => kv.Key + "=" + kv.Value));
            Logging.Logging.getLoggingInstance().printOut(text, false);
            EnvironmentManager.Instance.Log(false, "Abstract Item Device", text);
        }
    }
}
