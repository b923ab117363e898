/*
 * Sends and receives a configuration-changed notification over the platform's message
 * communication for the master site. The static send method posts a message with the notify id and
 * swallows any failure. The lazily created singleton registers a filter for that same id and
 * raises ConfigurationChangedReceived with the message data as sender. On a disconnect it removes
 * its registrations and sets them up again, and Close clears the singleton so the next Instance
 * call builds a fresh one.
 */
using QuadeVik.ProductManager.Logging;
using System;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
#pragma warning disable CS1591

namespace QuadeVik.ProductManager.Configuration
{
    public class ConfigurationChangedMessage
    {
        public event EventHandler ConfigurationChangedReceived;
        /// <summary>
        /// The same id is used both to post and to filter, so changing it changes both sides.
        /// </summary>
        public static string ConfigurationChagedNotifyMessage = "QuadeVik.EventSenderConfigurationChangedNotify";

        MessageCommunication _messageCommunication;
        object _configurationChangedReceiver;

        public static void sendConfigurationChangedMessage()
        {
            try
            {
                Message notifyMessageResult = new Message(ConfigurationChagedNotifyMessage);
                EnvironmentManager.Instance.PostMessage(notifyMessageResult, null, null);
            }
            catch (Exception)
            {
            }
        }


        private static ConfigurationChangedMessage statusInstance = null;
        private ConfigurationChangedMessage()
        {
            startMessagingCommunication();
        }

        /// <summary>
        /// The first call creates the instance, which starts communication. Later calls return the
        /// same object until Close.
        /// </summary>
        public static ConfigurationChangedMessage Instance()
        {
            if (statusInstance == null)
            {
                statusInstance = new ConfigurationChangedMessage();
            }

            return statusInstance;
        }

        private void startMessagingCommunication()
        {
            // Start must run before Get, because Get returns the communication object for that
            // server.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;
            _configurationChangedReceiver = _messageCommunication.RegisterCommunicationFilter(ConfigurationChangedReceivedHandler, new CommunicationIdFilter(ConfigurationChagedNotifyMessage));
        }

        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // On disconnect the filter and the state-change subscription are dropped and
            // registered again against a freshly fetched communication object.
            if (!_messageCommunication.IsConnected)
            {
                Logging.Logging.getLoggingInstance().printOut("WARNING: Message Communication to EventServer and other Services disconnected!", false);
                cleanUpMessageCommunication();
                startMessagingCommunication();
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("NOTIFICATION: Message Communication to EventServer and other Services connected!", false);
            }
        }

        private object ConfigurationChangedReceivedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            if (ConfigurationChangedReceived != null)
            {
                // Handlers receive message.Data as their sender argument and must cast it
                // themselves.
                ConfigurationChangedReceived(message.Data, new EventArgs());
            }
            // The handler always returns null as its reply.
            return null;
        }

        public void Close()
        {
            cleanUpMessageCommunication();
            statusInstance = null;
        }

        private void cleanUpMessageCommunication()
        {
            // The filter is unregistered before the event handler is detached, and the stored
            // handle is then cleared.
            _messageCommunication.UnRegisterCommunicationFilter(_configurationChangedReceiver);
            _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;
            _configurationChangedReceiver = null;
        }
    }
}
#pragma warning restore CS1591
