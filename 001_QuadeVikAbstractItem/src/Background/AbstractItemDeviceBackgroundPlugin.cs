using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using QuadeVik.AbstractItem.Admin;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.SmartRC;

namespace QuadeVik.AbstractItem.Background
{
    /// <summary>
    /// Runs the abstract item devices in the Event Server: starts each configured device, hands
    /// every incoming event to the configuration so that trigger and reset events switch their
    /// items, and restarts the devices from the stored configuration when it changes.
    /// </summary>
    public class AbstractItemDeviceBackgroundPlugin : BackgroundPlugin
    {
        private AbstractDeviceManager _DeviceManager;
        private object _NewEventReceiver = null;

        public AbstractItemDeviceBackgroundPlugin(AbstractDeviceManager deviceManager)
        {
            _DeviceManager = deviceManager;
        }

        public override Guid Id
        {
            get { return AbstractItemDeviceDefinition.SmartIODeviceBackgroundPlugin; }
        }

        public override string Name
        {
            get { return "Abstract Item Device Background Plugin"; }
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            get { return new List<EnvironmentType> { EnvironmentType.Service }; }
        }

        public override void Init()
        {
            AbstractItemDeviceConfiguration configuration = AbstractItemDeviceConfiguration.Instance();
            configuration.IsService = true;
            startDevices();

            _NewEventReceiver = EnvironmentManager.Instance.RegisterReceiver(NewEventReceiver, new MessageIdFilter(MessageId.Server.NewEventIndication));
            ConfigurationChangedMessage.Instance.ConfigurationChangedReceived += ConfigurationChangedReceived;
            ConfigurationChangedMessage.Instance.IconConfigurationChangedReceived += IconConfigurationChangedReceived;
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_NewEventReceiver);
            _NewEventReceiver = null;
            ConfigurationChangedMessage.Instance.ConfigurationChangedReceived -= ConfigurationChangedReceived;
            ConfigurationChangedMessage.Instance.IconConfigurationChangedReceived -= IconConfigurationChangedReceived;
            stopDevices();
        }

        private void startDevices()
        {
            // The SmartRC displays are watched so that their connection lost / reconnected events fire.
            foreach (SmartRCInstance smartRC in AbstractItemDeviceConfiguration.Instance().SmartRCInstances)
            {
                smartRC.startObserver();
            }
            foreach (IIODevice device in AbstractItemDeviceConfiguration.Instance().Devices)
            {
                device.DeviceManager = _DeviceManager;
                device.start(_DeviceManager);
            }
        }

        private void stopDevices()
        {
            foreach (IIODevice device in AbstractItemDeviceConfiguration.Instance().Devices)
            {
                device.stop(false);
            }
            foreach (SmartRCInstance smartRC in AbstractItemDeviceConfiguration.Instance().SmartRCInstances)
            {
                smartRC.stopObserver();
            }
        }

        /// <summary>
        /// Every event is looked at: the source of an event may be the trigger or reset event of
        /// any item.
        /// </summary>
        private object NewEventReceiver(Message message, FQID destination, FQID sender)
        {
            try
            {
                BaseEvent baseEvent = message.Data as BaseEvent;
                if (baseEvent != null && baseEvent.EventHeader != null && baseEvent.EventHeader.Source != null && baseEvent.EventHeader.Source.FQID != null)
                {
                    FQID source = baseEvent.EventHeader.Source.FQID;
                    Item eventSource = VideoOS.Platform.Configuration.Instance.GetItem(source) ?? new Item(source, baseEvent.EventHeader.Source.Name);
                    AbstractItemDeviceConfiguration.Instance().searchForOutputToTrigger(eventSource, _DeviceManager.OutputManager);
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in handling event for Abstract Items: " + ex.Message, false);
            }
            return null;
        }

        /// <summary>
        /// The devices are stopped, the configuration is read again and the devices of the new
        /// configuration are started.
        /// </summary>
        private void ConfigurationChangedReceived(object sender, EventArgs e)
        {
            Logging.Logging.getLoggingInstance().printOut("Configuration changed, restarting Abstract Devices", false);
            lock (this)
            {
                stopDevices();
                AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
                startDevices();
            }
        }

        /// <summary>
        /// Map icons are handed to the host once, when the plug-in starts, so the clients are told
        /// that the Event Server needs a restart.
        /// </summary>
        private void IconConfigurationChangedReceived(object sender, EventArgs e)
        {
            ConfigurationChangedMessage.sendMessageToSmartClient();
        }
    }
}
