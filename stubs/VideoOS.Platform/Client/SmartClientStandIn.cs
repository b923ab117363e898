// Stands in for the host: the Smart Client's own side of the command messages that plug-ins send it
// (views into windows, cameras into view items, playback, PTZ, recording, triggers). Having no
// windows to change here, it records each command as a line: printed, and kept in Commands so that
// what a plug-in asked of the client can be read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform.Client
{
    public static class SmartClientStandIn
    {
        private static readonly List<string> _commands = new List<string>();
        private static object _registration;

        /// <summary>Starts taking the command messages (once).</summary>
        public static void Start()
        {
            lock (_commands)
                if (_registration == null)
                    _registration = EnvironmentManager.Instance.RegisterReceiver(Receive, null);
        }

        /// <summary>The commands taken so far, oldest first.</summary>
        public static List<string> Commands
        {
            get { lock (_commands) return new List<string>(_commands); }
        }

        private static object Receive(Message message, FQID destination, FQID sender)
        {
            if (!message.MessageId.EndsWith("Command"))
                return null;
            string line = message.MessageId + Describe(message.Data) + (destination != null ? " -> " + NameOf(destination) : "");
            lock (_commands)
                _commands.Add(line);
            Console.WriteLine("  Smart Client: " + line);
            return null;
        }

        private static string Describe(object data)
        {
            if (data == null)
                return "";
            if (data is FQID || data is string || data.GetType().IsPrimitive || data.GetType().IsEnum)
                return " " + Text(data);
            return string.Concat(data.GetType().GetProperties()
                .Select(p => new { p.Name, Value = p.GetValue(data, null) })
                .Where(p => p.Value != null && !p.Value.Equals(DateTime.MinValue))
                .Select(p => " " + p.Name + "=" + Text(p.Value)));
        }

        private static string Text(object value)
        {
            FQID fqid = value as FQID;
            return fqid != null ? NameOf(fqid) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string NameOf(FQID fqid)
        {
            Item item = Configuration.Instance.GetItem(fqid);
            return item != null ? "'" + item.Name + "'" : fqid.ObjectId.ToString();
        }
    }
}
