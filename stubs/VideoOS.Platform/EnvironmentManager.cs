// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The host's environment: which client runs, the site, the log and the in-process message passing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public class EnvironmentManager
    {
        private static readonly EnvironmentManager _instance = new EnvironmentManager();
        private readonly List<KeyValuePair<MessageIdFilter, MessageReceiver>> _receivers = new List<KeyValuePair<MessageIdFilter, MessageReceiver>>();

        public static EnvironmentManager Instance
        {
            get { return _instance; }
        }

        /// <summary>Set by the host before it loads the plug-ins.</summary>
        public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.Standalone;

        public Mode Mode { get; set; } = Mode.ClientLive;

        public bool TraceFunctionCalls { get; set; }

        /// <summary>Set by a plug-in that wants the Management Client's configuration-changed messages.</summary>
        public bool EnableConfigurationChangedService { get; set; }

        public Dictionary<string, string> EnvironmentOptions { get; } = new Dictionary<string, string>();

        public event EventHandler EnvironmentOptionsChangedEvent;

        /// <summary>Tells the viewers and plug-ins that EnvironmentOptions changed.</summary>
        public void FireEnvironmentOptionsChangedEvent()
        {
            EnvironmentOptionsChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The plug-in definitions the host loaded.</summary>
        public List<PluginDefinition> AllPluginDefinitions { get; } = new List<PluginDefinition>();

        public FQID MasterSite
        {
            get { return SiteStore.MasterItem.FQID; }
        }

        public FQID CurrentSite
        {
            get { return SiteStore.MasterItem.FQID; }
        }

        /// <summary>The Smart Client's own controllers (not SDK: plug-ins reach them by reflection).</summary>
        internal SmartClientInternals.ControllerManager ControllerManager
        {
            get { return SmartClientInternals.ControllerManager.Instance; }
        }

        public SystemLicense SystemLicense
        {
            get { return new SystemLicense { SLC = (string)SiteStore.Site.Attribute("slc") }; }
        }

        public void Log(bool error, string source, string text, List<Exception> exceptions = null)
        {
            Console.Error.WriteLine("{0:HH:mm:ss} {1} {2}: {3}", DateTime.Now, error ? "ERROR" : "Info", source, text);
            if (exceptions != null)
                foreach (Exception ex in exceptions)
                    Console.Error.WriteLine("    " + ex);
        }

        #region Messages

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            var entry = new KeyValuePair<MessageIdFilter, MessageReceiver>(filter, receiver);
            lock (_receivers) _receivers.Add(entry);
            return entry;
        }

        public void UnRegisterReceiver(object registration)
        {
            lock (_receivers) _receivers.RemoveAll(r => registration != null && r.Equals(registration));
        }

        public Collection<object> SendMessage(Message message)
        {
            return SendMessage(message, null, null);
        }

        public Collection<object> SendMessage(Message message, FQID destination)
        {
            return SendMessage(message, destination, null);
        }

        /// <summary>Calls the receivers for the message's id (and those without filter) now and returns their answers.</summary>
        public Collection<object> SendMessage(Message message, FQID destination, FQID sender)
        {
            List<MessageReceiver> receivers;
            lock (_receivers)
                receivers = _receivers.Where(r => r.Key == null || r.Key.MessageId == message.MessageId).Select(r => r.Value).ToList();
            Collection<object> answers = new Collection<object>();
            foreach (MessageReceiver r in receivers)
            {
                object answer = r(message, destination, sender);
                if (answer != null)
                    answers.Add(answer);
            }
            return answers;
        }

        /// <summary>
        /// Hands the message to the receivers later. A message whose id a loaded plug-in lists in
        /// PluginDefinedMessageIds also goes to the other environments through the message communication.
        /// </summary>
        public void PostMessage(Message message, FQID destination, FQID sender)
        {
            Task.Run(() =>
            {
                try { SendMessage(message, destination, sender); }
                catch (Exception ex) { Log(true, "PostMessage", message.MessageId + ": " + ex.Message); }
            });
            List<PluginDefinition> definitions;
            lock (AllPluginDefinitions) definitions = new List<PluginDefinition>(AllPluginDefinitions);
            if (definitions.Any(d => d.PluginDefinedMessageIds != null && d.PluginDefinedMessageIds.Contains(message.MessageId)))
                foreach (MessageCommunication mc in MessageCommunicationManager.All)
                    Task.Run(() => mc.Deliver(message, null, destination, sender));
        }

        #endregion
    }
}
