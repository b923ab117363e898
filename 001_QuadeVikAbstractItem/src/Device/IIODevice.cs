/*
 * Declares the contract for an I/O device that is reached through an MQTT broker. The contract
 * holds connection settings, a cycle time, a list of output registers, items for disconnect and
 * reconnect events, and a link to the AbstractDeviceManager. Its methods cover output control
 * (trigger, timed trigger, counter reset, each taking the acting user), cloning, and a start,
 * restart and stop lifecycle, plus raising the connected and disconnected events. Implementations
 * are not shown, so the meaning of each value comes only from the signatures.
 */
using QuadeVik.AbstractItem.Admin.EventServerService;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Timers;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using QuadeVik.AbstractItem.Admin;

namespace QuadeVik.AbstractItem.Device
{
    public interface IIODevice
    {
        #region Properties

        /// <summary>
        /// Browsable(false) hides these members from a PropertyGrid; DeviceName and ChannelCount
        /// stay visible.
        /// </summary>
        [Browsable(false)]
        int CycleTime { get; set; }

        [Browsable(false)]
        string MQTTBrokerAddress { get; set; }

        [Browsable(false)]
        int MQTTBrokerPort { get; set; }

        string DeviceName { get; set; }

        int ChannelCount { get; }

        [Browsable(false)]        
        List<AbstractItemRegister> OutputRegisterList { get; set; }

        [Browsable(false)]
        Item DisconnectEvent { get; set; }

        [Browsable(false)]
        Item ReconnectEvent { get; set; }

        [Browsable(false)]
        Guid AbstractItemId { get; set; }

        /// <summary>
        /// Read-only here; implementations decide how it is kept current.
        /// </summary>
        [Browsable(false)]
        bool ConnectionStatus { get; }

        [Browsable(false)]
        AbstractDeviceManager DeviceManager { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Resets counter value in specified output channel to 0.
        /// </summary>
        void ResetCounter(AbstractItemRegister output, Item outputItem, string user);

        /// <summary>
        /// Sets output state.
        /// </summary>
        /// <param name="active">true (On), or false (Off).</param>
        void TriggerOutput(AbstractItemRegister output, Item outputItem, bool active, string user);

        void TriggerOutputForSpecifiedTime(AbstractItemRegister output, Item item, string user);

        #endregion
        IIODevice Clone();

        /// <summary>
        /// Receives the device manager to use and returns a bool to the caller.
        /// </summary>
        bool start(AbstractDeviceManager deviceManager);

        void restart();

        /// <summary>
        /// The flag tells the implementation whether this stop is part of a restart.
        /// </summary>
        void stop(bool isRestart);

        void TriggerConnectedEvent();
        void TriggerDisconnectedEvent();
    }

}
