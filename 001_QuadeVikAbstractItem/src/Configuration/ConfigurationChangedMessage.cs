/*
 * Wraps the VideoOS Platform message communication for the master site in one lazily created
 * instance. It sends and receives three notification ids and turns received messages into .NET
 * events. The constructor starts communication: it starts the manager for the master site server,
 * gets its connection, subscribes to connection-state changes and registers one filter per id.
 * When the connection drops, the filters and state handler are removed and registered again. A
 * configuration notice sent while disconnected is held in a flag and transmitted once the
 * connection reports connected. Close tears this down and clears the instance, so the next
 * Instance access builds a new one.
 */
using QuadeVik.AbstractItem.Logging;
using System;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace QuadeVik.AbstractItem.Configuration
{
    public class ConfigurationChangedMessage
    {
        /// <summary>
        /// Created on first access, and creating it connects at once, so EnvironmentManager must
        /// already expose a MasterSite by then.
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

        #region Actions

        private MessageCommunication _messageCommunication;

        /// <summary>
        /// Tokens returned by RegisterCommunicationFilter, kept so cleanUpMessageCommunication can
        /// unregister each filter before a rebuild or Close.
        /// </summary>
        private object _iconConfigurationChangedReceiver;
        private object _configurationChangedReceiver;
        private object _stateChangedReceiver;

        /// <summary>
        /// Each id is both the Message id that is transmitted and the CommunicationIdFilter key
        /// that is listened for, so senders and receivers must use identical strings.
        /// </summary>
        public static string IconConfigurationChagedNotifyMessage = "SELRANO.AbstractItem.IconConfigurationChangedNotify";
        public static string ConfigurationChagedNotifyMessage = "SELRANO.AbstractItem.ConfigurationChangedNotify";
        public static string AbstractItemChangeStatusMessage = "SELRANO.AbstractItem.ChangeStatus";

        #endregion

        #region Events

        /// <summary>
        /// For the icon and configuration events the sender argument is message.Data, but
        /// AbstractItemStatusChanged passes the whole Message.
        /// </summary>
        public event EventHandler IconConfigurationChangedReceived;

        public event EventHandler ConfigurationChangedReceived;

        public event EventHandler AbstractItemStatusChanged;

        #endregion

        private ConfigurationChangedMessage()
        {
            startMessagingCommunication();
        }

        public void Initialize()
        {
        }

        public void sendIconConfigurationChangedMessage()
        {
            try
            {
                // The message is transmitted only while connected; otherwise it is dropped without
                // setting refreshSendNeeded, and any exception is swallowed.
                Message notifyMessage = new Message(IconConfigurationChagedNotifyMessage);
                if (_messageCommunication.IsConnected)
                {
                    _messageCommunication.TransmitMessage(notifyMessage, null, null, null);
                }
            }
            catch (Exception)
            {
            }
        }

        public void sendConfigurationChangedMessage()
        {
            try
            {
                Message notifyMessage = new Message(ConfigurationChagedNotifyMessage);
                if (_messageCommunication.IsConnected)
                {
                    _messageCommunication.TransmitMessage(notifyMessage, null, null, null);
                }
                else
                {
                    // The flag is set before the rebuild so that the connection-state handler can
                    // transmit the pending configuration notice once a connected state is
                    // reported.
                    refreshSendNeeded = true;
                    cleanUpMessageCommunication();
                    startMessagingCommunication();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void sendMessageToSmartClient()
        {
            Message message = new Message("SmartClient.SmartClientMessageCommand");
            SmartClientMessageData data = new SmartClientMessageData();
            data.Message =
                "There was an update on the MAP Icon Library for your abstract devices. " +
                "You need to Restart the Event Server in order to use the new Icons.";
            // The banner carries a fixed restart text and can be closed by the user.
            data.MessageType = SmartClientMessageDataType.Banner;
            data.IsClosable = true;
            message.Data = data;
            EnvironmentManager.Instance.PostMessage(message, null, null);
        }

        public static void removeMessageFromSmartClient()
        {
            // The same command id is posted with no data attached.
            Message message = new Message("SmartClient.SmartClientMessageCommand");
            EnvironmentManager.Instance.PostMessage(message, null, null);
        }

        /// <summary>
        /// instantiate the messaging communication
        /// </summary>
        private void startMessagingCommunication()
        {
            // Start must run before Get so that Get returns the connection for this server id.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            // cleanUpMessageCommunication removes this subscription, so each rebuild leaves
            // exactly one handler attached.
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;

            _iconConfigurationChangedReceiver = _messageCommunication.RegisterCommunicationFilter(IconConfigurationChangedReceivedHandler, new CommunicationIdFilter(IconConfigurationChagedNotifyMessage));
            _configurationChangedReceiver = _messageCommunication.RegisterCommunicationFilter(ConfigurationChangedReceivedHandler, new CommunicationIdFilter(ConfigurationChagedNotifyMessage));
            _stateChangedReceiver = _messageCommunication.RegisterCommunicationFilter(AbstractItemStateChangedHanlder, new CommunicationIdFilter(AbstractItemChangeStatusMessage)); //change-status listener
        }

        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // On disconnect the filters and handler are dropped and registered again on a freshly
            // fetched connection.
            if (!_messageCommunication.IsConnected)
            {
                // The warning is written only outside the Smart Client environment.
                if (EnvironmentManager.Instance.EnvironmentType != EnvironmentType.SmartClient)
                {
                    Logging.Logging.getLoggingInstance().printOut("WARNING: Message Communication to EventServer and other Services disconnected!", false);
                }
                cleanUpMessageCommunication();
                startMessagingCommunication();
            }
            else
            {
                if (EnvironmentManager.Instance.EnvironmentType != EnvironmentType.SmartClient)
                {
                    Logging.Logging.getLoggingInstance().printOut("NOTIFICATION: Message Communication to EventServer and other Services connected!", false);
                }
                // A notice held back by sendConfigurationChangedMessage is sent once here and the
                // flag is cleared, so later reconnects do not repeat it.
                if (refreshSendNeeded)
                {
                    Message notifyMessage = new Message(ConfigurationChagedNotifyMessage);
                    _messageCommunication.TransmitMessage(notifyMessage, null, null, null);
                    refreshSendNeeded = false;
                }
            }
        }

        /// <summary>
        /// Filter handlers return null; they only relay the message to subscribers, and nothing
        /// happens if no one is subscribed.
        /// </summary>
        private object AbstractItemStateChangedHanlder(Message message, FQID destination, FQID sender)
        {
            if (AbstractItemStatusChanged != null)
            {
                AbstractItemStatusChanged(message, new EventArgs());
            }
            return null;
        }

        /// <summary>
        /// called when the Icon Configuration has changed
        /// </summary>
        private object IconConfigurationChangedReceivedHandler(Message message, FQID destination, FQID sender)
        {
            if (IconConfigurationChangedReceived != null)
            {
                IconConfigurationChangedReceived(message.Data, new EventArgs());
            }
            return null;
        }

        /// <summary>
        /// called when a Configuration-Message was received. on every Event-Server
        /// </summary>
        private object ConfigurationChangedReceivedHandler(Message message, FQID destination, FQID sender)
        {
            if (ConfigurationChangedReceived != null)
            {
                ConfigurationChangedReceived(message.Data, new EventArgs());
            }
            return null;
        }

        public void Close()
        {
            cleanUpMessageCommunication();
            // Clearing the static field makes Instance build a new object and register fresh
            // filters on its next access.
            statusInstance = null;
        }

        /// <summary>
        /// Relies on _messageCommunication having been set by startMessagingCommunication.
        /// </summary>
        private void cleanUpMessageCommunication()
        {
            _messageCommunication.UnRegisterCommunicationFilter(_iconConfigurationChangedReceiver);
            _messageCommunication.UnRegisterCommunicationFilter(_configurationChangedReceiver);
            _messageCommunication.UnRegisterCommunicationFilter(_stateChangedReceiver);
            _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;

            // The tokens are nulled after unregistering, so a rebuild replaces them.
            _iconConfigurationChangedReceiver = null;
            _configurationChangedReceiver = null;
            _stateChangedReceiver = null;
        }

        private static ConfigurationChangedMessage statusInstance;

        /// <summary>
        /// The flag belongs to the instance, so Close discards any configuration notice still
        /// pending.
        /// </summary>
        private bool refreshSendNeeded = false;
    }
}
