/*
 * Lazily created singleton that broadcasts and listens for a custom configuration-changed message
 * on the master site's message communication, and also relays the platform's system
 * configuration-changed indication. Creating the instance registers both receivers, and callers
 * subscribe to the two events, which fire with the message Data as sender. When the connection
 * drops, the registrations are torn down and rebuilt on the same instance, so event subscribers
 * stay attached. Close unregisters everything and clears the singleton, so the next Instance
 * access starts a fresh registration.
 */
using System;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace QuadeVik.SmartRCController.Configuration
{
    /// <summary>
    /// ConfigurationChangedMessage senden/empfangen.
    /// 
    /// </summary>
    public class ConfigurationChangedMessage
    {
        /// <summary>
        /// The same string is used for sending and for the receive filter; the filter captures its
        /// value at registration, so changing it later splits senders from receivers.
        /// </summary>
        public static string ConfigurationChagedNotifyMessage = "QuadeVik.SmartRCControllerAndDispatcher.ConfigurationChangedNotify";

        private MessageCommunication _messageCommunication;

        private object _configurationChangedReceiver;
        private object _vmsConfigChangedReceiver;

        public event EventHandler ConfigurationChangedReceived;
        public event EventHandler VMSConfigurationChangedReceived;

        private static ConfigurationChangedMessage statusInstance;

        private ConfigurationChangedMessage()
        {
            startMessagingCommunication();

        }

        /// <summary>
        /// The first access constructs the instance, which starts communication; after Close, the
        /// next access builds and registers a new one.
        /// </summary>
        public static ConfigurationChangedMessage Instance
        {
            get
            {
                if (statusInstance == null)
                {
                    statusInstance = new ConfigurationChangedMessage();
                }
                return statusInstance;
            }
        }

        /// <summary>
        /// Startet die Kommunikation für ConfigurationChanged Messages.
        /// </summary>
        private void startMessagingCommunication()
        {
            // Start must run before Get so that a communication object exists for the master site
            // server.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);

            _messageCommunication.ConnectionStateChangedEvent +=
                new EventHandler(_messageCommunication_ConnectionStateChangedEvent);

            // The returned registration object is kept so cleanUpMessageCommunication can
            // unregister exactly this filter.
            _configurationChangedReceiver = _messageCommunication.RegisterCommunicationFilter(
                new MessageReceiver(ConfigurationChangedReceivedHandler),
                new CommunicationIdFilter(ConfigurationChagedNotifyMessage));

            _vmsConfigChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(
                new MessageReceiver(OnVmsConfigurationChanged),
                new MessageIdFilter(MessageId.System.SystemConfigurationChangedIndication));
        }

        /// <summary>
        /// Senden der ConfigurationChangedMessage.
        /// </summary>
        public void sendConfigurationChangedMessage()
        {
            try
            {
                Message message = new Message(ConfigurationChagedNotifyMessage);
                // When disconnected, the message is silently dropped, and any exception from
                // building or sending it is swallowed, so callers get no failure signal.
                if (_messageCommunication.IsConnected)
                {
                    _messageCommunication.TransmitMessage(message, null, null, null);
                }
            }
            catch (Exception)
            {
            }
        }

        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // A reconnect is attempted only on loss of connection; cleanup runs first so the
            // restart does not stack duplicate filters or handlers.
            if (!_messageCommunication.IsConnected)
            {
                cleanUpMessageCommunication();
                startMessagingCommunication();
            }
        }

        private object ConfigurationChangedReceivedHandler(Message message, VideoOS.Platform.FQID destination, VideoOS.Platform.FQID sender)
        {
            if (ConfigurationChangedReceived != null)
            {
                // Subscribers receive the message payload as the sender argument, not this object.
                ConfigurationChangedReceived(message.Data, new EventArgs());
            }
            return null;
        }

        private object OnVmsConfigurationChanged(Message message, FQID destination, FQID sender)
        {
            if (VMSConfigurationChangedReceived != null) {
                VMSConfigurationChangedReceived(message.Data, new EventArgs());
            }
            return null;
        }



        private void cleanUpMessageCommunication()
        {
            _messageCommunication.UnRegisterCommunicationFilter(_configurationChangedReceiver);
            EnvironmentManager.Instance.UnRegisterReceiver(_vmsConfigChangedReceiver);
            // Removal with a new delegate works because delegate equality compares target and
            // method, and it keeps the restart from adding a second handler.
            _messageCommunication.ConnectionStateChangedEvent -=
                new EventHandler(_messageCommunication_ConnectionStateChangedEvent);
            _configurationChangedReceiver = null;
        }

        public void Close()
        {
            cleanUpMessageCommunication();
            // Clearing the static reference makes Instance create and register a new object on
            // next use.
            statusInstance = null;
        }
    }
}
