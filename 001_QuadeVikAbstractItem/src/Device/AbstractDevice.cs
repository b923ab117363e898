/*
 * Holds the settings of one device and runs its background work. These settings cover the MQTT
 * broker, TLS and credentials, last will, the web server and the list of output registers. start
 * creates the connector and a thread that runs readCycle. readCycle keeps trying to connect, and
 * on each change to connected it fires the reconnect event and starts a fresh web server and MQTT
 * connector where enabled; otherwise it reads the outputs every CycleTime milliseconds. Incoming
 * MQTT messages go through EvaluateMQTTPackage, which finds registers by topic and turns the
 * payload into a 1, a 0 or a timed trigger, while sendMQTT builds outgoing payloads from a
 * register's state. Timed triggers each run on their own thread, kept one per output item in a
 * dictionary shared under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using QuadeVik.AbstractItem.Admin;
using VideoOS.Platform;
using QuadeVik.AbstractItem.Logging;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using QuadeVik.AbstractItem.Device.VirtualDeviceServer;

namespace QuadeVik.AbstractItem.Device
{
    /// <summary>
    /// The connector, the MQTT connector and the web server are created only by start and
    /// readCycle, and stop releases them. So the output and counter methods below may be called
    /// only while the device is started.
    /// </summary>
    public class AbstractDevice : IIODevice
    {
        /// <summary>
        /// The web server settings are filled by the constructor, exposed through properties and
        /// copied one for one by Clone.
        /// </summary>
        private int _WebServerPort;
        private string _WebServerCertificationPath;
        private string _WebServerCertificationPass;

        /// <summary>
        /// Created in start and set back to null in stop. Every trigger and reset method goes
        /// through this field, so calling one of them before start or after stop throws a
        /// NullReferenceException.
        /// </summary>
        AbstractDeviceConnector virtualDeviceConnector = null;
        private int DEFAULT_WEBSERVER_PORT = 8580;
        /// <summary>
        /// Die ItemId des Abstract TNE Controllers auf der XProtect Seite
        /// </summary>
        private Guid _virtualDeviceItemId = System.Guid.Empty;

        /// <summary>
        /// Systemwartezeit in Millisekunden in dem Zyklus 
        /// in dem der Abstract TNE Controller abgefragt bzw. geschrieben wird
        /// </summary>
        private int cycleTime = 50;

        /// <summary>
        /// Runs readCycle. stop waits for it for up to two seconds and then aborts it.
        /// </summary>
        Thread _thread = null;
        /// <summary>
        /// The loop condition of readCycle. stop clears it so the loop ends at its next check,
        /// which may be up to one sleep (3000 ms or CycleTime) later.
        /// </summary>
        private bool isReading = false;

        /// <summary>
        /// The broker defaults below are overwritten by the constructor, so they only matter to
        /// code that reads the fields before construction finishes.
        /// </summary>
        private bool _MQTTBrokerUseTls = true;
        private string _MQTTBrokerAddress = "0.0.0.1";
        private int _MQTTBrokerPort = 1883;

        /// <summary>
        /// The credential and certificate settings are only stored and exposed here; their meaning
        /// depends on the MQTT connector, which reads them through the properties.
        /// </summary>
        private bool _MqttUseCredentials = false;
        private string _MqttClientCertPath = string.Empty;
        private string _MqttClientCertPass = string.Empty;
        private string _MqttCACertPath = string.Empty;
        private string _MqttCACertPass = string.Empty;
        private string _MqttUserName = string.Empty;
        private string _MqttPassword = string.Empty;

        private string _Mqtt_ClientId = string.Empty;

        /// <summary>
        /// The last-will settings are passed through the same way; the values given to the
        /// constructor replace these initial ones.
        /// </summary>
        private string _Mqtt_LWT_Topic = string.Empty;
        private int _Mqtt_LWT_QOS = 2;
        private bool _Mqtt_LWT_Retain = true;
        private int _Mqtt_LWT_KeepAlive = 10;
        private string _Mqtt_LWT_Payload = string.Empty;
        private string _Mqtt_LWT_ConnnectPayload = string.Empty;
        private bool _MQTT_LWT_SendMetaTopic = false;
        private bool _MQTT_Validate_Certificate = true;

        /// <summary>
        /// The number of milliseconds readCycle sleeps after every pass. It also scales the cleanup
        /// interval: at 50 ms, 600 passes come to at least 30 seconds.
        /// </summary>
        public int CycleTime
        {
            get { return cycleTime; }
            set { cycleTime = value; }
        }

        public bool MQTTBrokerUseTLS
        {
            get { return _MQTTBrokerUseTls; }
            set { _MQTTBrokerUseTls = value; }
        }

        public string MQTTBrokerAddress
        {
            get { return _MQTTBrokerAddress; }
            set { _MQTTBrokerAddress = value; }
        }

        public int MQTTBrokerPort
        {
            get { return _MQTTBrokerPort; }
            set { _MQTTBrokerPort = value; }
        }
        /// <summary>
        /// Used only in log lines and in the TriggerCommand messages' log text. The constructor
        /// replaces this default.
        /// </summary>
        string deviceName = "Abstract_Item_Device";

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        /// <summary>
        /// Counts list entries, so two registers with the same OutputAddress count as two channels.
        /// </summary>
        public int ChannelCount
        {
            get { return OutputRegisterList.Count; }
        }
        /// <summary>
        /// Starts as true. While it is true, the guards in TriggerConnectedEvent and
        /// TriggerDisconnectedEvent pass whatever isConnected holds.
        /// </summary>
        bool isInitial = true;

        /// <summary>
        /// The constructor stores the caller's list itself, so later changes made through that
        /// reference are seen by this device, and the reverse is also true.
        /// </summary>
        List<AbstractItemRegister> outputRegisterList = new List<AbstractItemRegister>();
        [System.ComponentModel.Browsable(false)]
        public List<AbstractItemRegister> OutputRegisterList
        {
            get { return outputRegisterList; }
            set { outputRegisterList = value; }
        }
        /// <summary>
        /// When set, its FQID receives a TriggerCommand once the connection is lost after it had
        /// been established.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VideoOS.Platform.Item DisconnectEvent
        {
            get { return disconnectEvent; }
            set { disconnectEvent = value; }
        }

        /// <summary>
        /// When set, its FQID receives a TriggerCommand on every change from disconnected to
        /// connected.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VideoOS.Platform.Item ReconnectEvent
        {
            get { return reconnectEvent; }
            set { reconnectEvent = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public Guid AbstractItemId
        {
            get { return _virtualDeviceItemId; }
            set { _virtualDeviceItemId = value; }
        }
        /// <summary>
        /// Replaced by start. restart reuses the stored value, so restart needs an earlier start.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public QuadeVik.AbstractItem.Admin.AbstractDeviceManager DeviceManager
        {
            get { return _VirtualDeviceManager; }
            set { _VirtualDeviceManager = value; }
        }

        VideoOS.Platform.Item disconnectEvent = null;
        VideoOS.Platform.Item reconnectEvent = null;
        AbstractDeviceManager _VirtualDeviceManager = null;

        /// <summary>
        /// Maps an OutputItemId to the thread that will later reset that output to 0. Every read or
        /// write goes through lock on this dictionary, so at most one pending reset thread exists
        /// per output item.
        /// </summary>
        Dictionary<System.Guid, Thread> _DictionaryTriggerItemGuidThreads = new Dictionary<Guid, Thread>();

        /// <summary>
        /// Each value is an object array whose element [1] must be a boxed long of DateTime ticks.
        /// readCycle removes entries older than one minute and does so under lock on this
        /// dictionary, so other writers should take the same lock.
        /// </summary>
        Dictionary<int, Object[]> _OutputRegisterDictionaries = new Dictionary<int, Object[]>();
        public Dictionary<int, Object[]> OutputRegisterDictionaries
        {
            get { return _OutputRegisterDictionaries; }
            set { _OutputRegisterDictionaries = value; }
        }
        bool _WebServerEnabled = false;
        HTTPRequestServer hTTPRequestServer = null;

        /// <summary>
        /// Created in readCycle on each change to connected when MQTTEnabled is true. sendMQTT
        /// needs it to be non-null.
        /// </summary>
        MQTTConnector mQTTConnector = null;
        bool _MQTTEnabled = false;
        /// <summary>
        /// Changes only in readCycle, where it marks whether the last connection attempt or read
        /// had succeeded. It decides when the connect and disconnect transitions happen.
        /// </summary>
        bool isConnected = false;

        /// <summary>
        /// The QoS and retain settings for ordinary publishes, stored and exposed for the MQTT
        /// connector.
        /// </summary>
        int _Mqtt_QoS;
        bool _MQTT_Retain = false;
        /// <summary>
        /// Set to false whenever the connector reports disconnected, and to true after each
        /// successful readOutputs call.
        /// </summary>
        bool _IsInitialized = false;
        public bool WebServerEnabled
        {
            get
            {
                return _WebServerEnabled;
            }
            set
            {
                _WebServerEnabled = value;
            }
        }

        public bool MQTTEnabled
        {
            get
            {
                return _MQTTEnabled;
            }
            set
            {
                _MQTTEnabled = value;
            }
        }
        public int WebServerPort
        {
            get
            {
                return _WebServerPort;
            }
            set
            {
                _WebServerPort = value;
            }
        }
        public string WebServerCertificationPath
        {
            get
            {
                return _WebServerCertificationPath;
            }
            set
            {
                _WebServerCertificationPath = value;
            }
        }
        public string WebServerCertificationPass
        {
            get
            {
                return _WebServerCertificationPass;
            }
            set
            {
                _WebServerCertificationPass = value;
            }
        }

        /// <summary>
        /// Only copies the arguments into fields and starts nothing; start has to be called before
        /// any output can be switched. The argument order must stay the same as in the call in
        /// Clone, because a swapped pair of same-typed arguments would compile and silently mix up
        /// settings.
        /// </summary>
        public AbstractDevice(System.Guid deviceItemId, string mqttBrokerAddress, int mqttBrokerPort, bool useCredentials, string userName, string password,
            bool mqttTls, bool mqttValidateCertificate, string mqttClientCertPath, string mqttClientCertPass, string mqttCACertPath, string mqttCaCertPass, string deviceName,
            Item disconnectEvent, Item reconnectEvent, List<AbstractItemRegister> outputReg,
            bool webServerEnabled,int webserverPort, string webserverCertPath, string webserverCertPass,
            bool mqttEnabled, string mqtt_ClientId,bool mQTT_Retain,int mqtt_QoS, string mqtt_LWT_Topic,
            int mqtt_LWT_QOS, bool mqtt_LWT_Retain, int mqtt_LWT_KeepAlive, string mqtt_LWT_Payload, string mqtt_LWT_ConnnectPayload,
            bool mqtt_LWT_SendMetaTopic
            )
        {
            _virtualDeviceItemId = deviceItemId;
            _MQTTEnabled = mqttEnabled;
            _MQTTBrokerAddress = mqttBrokerAddress;
            _MQTTBrokerPort = mqttBrokerPort;
            _MqttUseCredentials = useCredentials;
            _MqttUserName = userName;
            _MqttPassword = password;
            _MQTTBrokerUseTls = mqttTls;
            _MqttClientCertPath = mqttClientCertPath;
            _MqttClientCertPass = mqttClientCertPass;
            _MQTT_Validate_Certificate = mqttValidateCertificate;
            _MqttCACertPath = mqttCACertPath;
            _MqttCACertPass = mqttCaCertPass;
            this.deviceName = deviceName;
            this.disconnectEvent = disconnectEvent;
            this.reconnectEvent = reconnectEvent;
            outputRegisterList = outputReg;
            _WebServerEnabled = webServerEnabled;
            _WebServerPort = webserverPort;
            _WebServerCertificationPath = webserverCertPath;
            _WebServerCertificationPass = webserverCertPass;
            _Mqtt_ClientId = mqtt_ClientId;
            _Mqtt_QoS = mqtt_QoS;
            _MQTT_Retain = mQTT_Retain;
            _Mqtt_LWT_Topic = mqtt_LWT_Topic;
            _Mqtt_LWT_QOS = mqtt_LWT_QOS;
            _Mqtt_LWT_Retain = mqtt_LWT_Retain;
            _Mqtt_LWT_KeepAlive = mqtt_LWT_KeepAlive;
            _Mqtt_LWT_Payload = mqtt_LWT_Payload;
            _Mqtt_LWT_ConnnectPayload = mqtt_LWT_ConnnectPayload;
            _MQTT_LWT_SendMetaTopic = mqtt_LWT_SendMetaTopic;
        }

        /// <summary>
        /// Setzt den Zähler eines Kanals auf 0
        /// </summary>
        /// <param name="output">Der zu setzende Zähler</param>
        public void ResetCounter(QuadeVik.AbstractItem.Device.Event.AbstractItemRegister output, VideoOS.Platform.Item outputItem, string user)
        {
            // Passes the register and the user straight to the connector; the outputItem argument
            // plays no part in the result.
            virtualDeviceConnector.ResetCounter(output, user);
        }
        /// <summary>
        /// Setzt den Ausgang eines Kanals auf 1 oder 0
        /// </summary>
        /// <param name="output"></param>
        /// <param name="active"></param>
        public void TriggerOutput(QuadeVik.AbstractItem.Device.Event.AbstractItemRegister output, VideoOS.Platform.Item outputItem, bool active, string user)
        {
            // The connector expects 1 for active and 0 for inactive, so the flag is turned into
            // that number here.
            if (active)
                virtualDeviceConnector.TriggerOutput(output, 1, user);
            else
                virtualDeviceConnector.TriggerOutput(output, 0, user);
        }
        /// <summary>
        /// Finds the register by OutputAddress with a linear search and keeps the first match, so
        /// with duplicate addresses only the earliest list entry is switched. If nothing matches,
        /// the call does nothing and reports nothing.
        /// </summary>
        public void TriggerOutput(int nr, bool active, string user)
        {
            AbstractItemRegister output = null;
            foreach (AbstractItemRegister ar in outputRegisterList)
            {
                if (ar.OutputAddress == nr)
                {
                    output = ar;
                    break;
                }
            }
            if (output != null)
            {
                if (active)
                    virtualDeviceConnector.TriggerOutput(output, 1, user);
                else
                    virtualDeviceConnector.TriggerOutput(output, 0, user);
            }
        }
        /// <summary>
        /// Uses the same first-match search on OutputAddress as TriggerOutput(int, ...); an address
        /// with no register is ignored.
        /// </summary>
        public void ResetCounter(int nr, string user)
        {
            AbstractItemRegister output = null;
            foreach (AbstractItemRegister ar in outputRegisterList)
            {
                if (ar.OutputAddress == nr)
                {
                    output = ar;
                    break;
                }
            }
            if (output != null)
            {
                virtualDeviceConnector.ResetCounter(output, user);
            }
        }
        /// <summary>
        /// Looks the register up by address and hands it to the timed trigger with a null item. The
        /// MQTT handlers take this path, so the address lookup decides which register is pulsed.
        /// </summary>
        public void TriggerOutputForSpecifiedTime(int nr, string user)
        {
            AbstractItemRegister output = null;
            foreach (AbstractItemRegister ar in outputRegisterList)
            {
                if (ar.OutputAddress == nr)
                {
                    output = ar;
                    break;
                }
            }
            if (output != null)
            {
                TriggerOutputForSpecifiedTime(output, null, user);
            }
        }
        /// <summary>
        /// Returns the first register whose OutputAddress equals nr, or null when there is none.
        /// Callers must check for null.
        /// </summary>
        public AbstractItemRegister GetOutputByNumber(int nr)
        {
            AbstractItemRegister output = null;
            foreach (AbstractItemRegister ar in outputRegisterList)
            {
                if (ar.OutputAddress == nr)
                {
                    output = ar;
                    break;
                }
            }
            return output;
        }

        /// <summary>
        /// Switches the output to 1 at once, outside the lock, and then schedules the reset. A
        /// retrigger replaces the pending thread, so the pulse is measured from the last trigger:
        /// with TriggerTimeMs 5000 and triggers at 0 s and 3 s, the first thread is aborted and the
        /// output drops to 0 at about 8 s.
        /// </summary>
        public void TriggerOutputForSpecifiedTime(AbstractItemRegister output, VideoOS.Platform.Item item, string user)
        {
            virtualDeviceConnector.TriggerOutput(output, 1, user);
            lock (_DictionaryTriggerItemGuidThreads)
            {
                // Any exception from aborting the old thread is swallowed, and the entry is
                // removed either way so the new thread can be added under the same key.
                if (_DictionaryTriggerItemGuidThreads.ContainsKey(output.OutputItemId))
                {
                    Thread oldThread = _DictionaryTriggerItemGuidThreads[output.OutputItemId];
                    try
                    {
                        oldThread.Abort();
                        oldThread = null;
                    }
                    catch (Exception e)
                    {
                    }
                    _DictionaryTriggerItemGuidThreads.Remove(output.OutputItemId);
                }
                // The thread gets an object array holding the register and then the user.
                // TriggerOutputForTimeThreadProc reads it by position, so the two must stay in
                // this order.
                Thread t = new Thread(new ParameterizedThreadStart(TriggerOutputForTimeThreadProc));
                _DictionaryTriggerItemGuidThreads.Add(output.OutputItemId, t);
                t.Start(new object[] { output, user });
            }
        }

        /// <summary>
        /// Builds a fresh list on every read, taking topics only from registers whose subscribe
        /// settings have DoSubscribe. The duplicate check is case-sensitive, so "Door/1" and
        /// "door/1" both appear, although getOutputsByTopic later treats them as the same topic.
        /// </summary>
        public List<string> MQTTSubscriptionList
        {
            get
            {
                List<string> values = new List<string>();
                foreach (AbstractItemRegister output in outputRegisterList)
                {
                    if (!values.Contains(output.MqttPacketSettingsSubscribe.Topic))
                        if (output.MqttPacketSettingsSubscribe.DoSubscribe)
                            values.Add(output.MqttPacketSettingsSubscribe.Topic);
                }
                return values;
            }
        }
        /// <summary>
        /// Decodes the payload as UTF-8 and trims NUL, CR, LF and space characters from both ends.
        /// When msgType is Unknown or JSON, the text is parsed: an object or array root keeps the
        /// JSON path, while a scalar root or a parse failure switches to the raw path. For example,
        /// '{"state":true}' goes the JSON way, but 'true' or '42' parse as JSON scalars and are
        /// handled as raw payloads.
        /// </summary>
        internal void EvaluateMQTTPackage(string topic, byte[] payloadData, MessageType msgType)
        {
            string msg = Encoding.UTF8.GetString(payloadData).Trim('\0', '\r', '\n',' ');
            System.Text.Json.JsonDocument jsonDoc = null;
            if (msgType == MessageType.Unknown || msgType == MessageType.JSON)
            {
                try
                {
                    jsonDoc = System.Text.Json.JsonDocument.Parse(msg);

                    var root = jsonDoc.RootElement;
                    if (root.ValueKind == System.Text.Json.JsonValueKind.Object ||
                        root.ValueKind == System.Text.Json.JsonValueKind.Array)
                    {
                        msgType = MessageType.JSON;
                    }
                    else
                    {
                        msgType = MessageType.PayloadMsg;
                        // Dropping the document makes a scalar JSON value fall through to the raw
                        // branch, which works on the trimmed text instead.
                        jsonDoc = null;
                    }
                    Logging.Logging.getLoggingInstance().printOut("Application message received: " + msgType.ToString(), false);
                }
                catch
                {
                    msgType = MessageType.PayloadMsg;
                    Logging.Logging.getLoggingInstance().printOut("Application message received: " + msgType.ToString(), false);
                }
            }
            // jsonDoc is non-null here, because this branch is reached either from a successful
            // object or array parse or from a caller passing JSON. A JSON message that fails to
            // parse has already been changed to PayloadMsg.
            if (msgType == MessageType.JSON)
            {
                System.Text.Json.JsonElement root = jsonDoc.RootElement;
                // Every register whose subscribe topic equals the incoming topic, ignoring case,
                // is checked against the same document independently.
                var outputs = getOutputsByTopic(topic);
                Logging.Logging.getLoggingInstance().printOut("Topic:" + topic + " JsonData: " + msg, false);
                foreach (AbstractItemRegister aOutput in outputs)
                {
                    // The try sits around each register, so a type mismatch such as GetInt32 on a
                    // string, or an IdentifierValue that int.Parse rejects, only logs. It skips
                    // that register and the loop moves on to the next one.
                    try
                    {
                        bool identifierMatch = true;
                        System.Text.Json.JsonElement rootData;
                        bool hasObjectName = false;
                        // An empty JsonObjectName means the identifier and attribute are read from
                        // the root. Otherwise they are read from that property of the root, one
                        // level deep. If the root is an array and a name is configured,
                        // TryGetProperty throws and the register is skipped by the catch below.
                        if (aOutput.MqttPacketSettingsSubscribe.JsonObjectName.Equals(string.Empty))
                        {
                            hasObjectName = true;
                            rootData = root;
                        }
                        else
                        {
                            hasObjectName = root.TryGetProperty(aOutput.MqttPacketSettingsSubscribe.JsonObjectName, out rootData);
                        }
                        if (hasObjectName)
                        {
                            //check for identifier
                            if (!aOutput.MqttPacketSettingsSubscribe.IdentifierType.Equals(AttributeType.None))
                            {
                                if (rootData.TryGetProperty(aOutput.MqttPacketSettingsSubscribe.IdentifierName, out System.Text.Json.JsonElement dataValue))
                                {
                                    if (aOutput.MqttPacketSettingsSubscribe.IdentifierType.Equals(AttributeType.Dezimal))
                                    {
                                        if (dataValue.GetInt32() != int.Parse(aOutput.MqttPacketSettingsSubscribe.IdentifierValue))
                                        {
                                            identifierMatch = false;
                                        }
                                    }
                                    else if (aOutput.MqttPacketSettingsSubscribe.IdentifierType.Equals(AttributeType.String))
                                    {
                                        // String identifiers are compared after lowering both
                                        // sides, so "Gate" matches a configured "gate".
                                        if (!dataValue.GetString().ToLower().Equals(aOutput.MqttPacketSettingsSubscribe.IdentifierValue.ToLower()))
                                        {
                                            identifierMatch = false;
                                        }
                                    }
                                }
                                else
                                {
                                    identifierMatch = false;
                                }
                            }
                            if (identifierMatch)
                            {
                                // A missing attribute property leaves the register unchanged and
                                // writes no log line.
                                if (rootData.TryGetProperty(aOutput.MqttPacketSettingsSubscribe.AttributeName, out System.Text.Json.JsonElement data))
                                {
                                    bool activate = false;
                                    bool hasMatched = false;
                                    // GetBoolean accepts only JSON true or false. Any other value
                                    // throws and is logged by the per-register catch.
                                    if (aOutput.MqttPacketSettingsSubscribe.AttributeType == AttributeType.Boolean)
                                    {
                                        activate = data.GetBoolean();
                                        hasMatched = true;
                                        
                                    }
                                    else if (aOutput.MqttPacketSettingsSubscribe.AttributeType == AttributeType.Dezimal)
                                    {
                                        // int.MinValue marks a value that could not be read, so a
                                        // real value of int.MinValue is ignored in the same way as
                                        // a non-integer.
                                        int dataVal = int.MinValue;
                                        try
                                        {
                                            dataVal = data.GetInt32();
                                        }
                                        catch
                                        {
                                            Logging.Logging.getLoggingInstance().printOut("MQTT Message Value could not been parsed. Configured Dezimal expected...", false);
                                        }
                                        if (dataVal != int.MinValue)
                                        {
                                            bool inactiveMatch = false;
                                            // The active condition groups are tested first, and
                                            // the inactive ones only when no active group matches,
                                            // so an overlap is decided for active. For example,
                                            // with active ">= 10" and inactive "<= 20", the value
                                            // 15 activates the output.
                                            bool activeMatch = aOutput.MqttPacketSettingsSubscribe.GetActiveNumericConditionGroups().Any(g => g.Matches(dataVal));
                                            if (!activeMatch)
                                            {
                                                inactiveMatch = aOutput.MqttPacketSettingsSubscribe.GetInactiveNumericConditionGroups().Any(g => g.Matches(dataVal));
                                            }
                                            if (activeMatch)
                                            {
                                                activate = true;
                                                hasMatched = true;
                                            }
                                            else if (inactiveMatch)
                                            {
                                                activate = false;
                                                hasMatched = true;
                                            }
                                            else
                                            {
                                                hasMatched = false;
                                            }
                                        }


                                    }
                                    else if (aOutput.MqttPacketSettingsSubscribe.AttributeType == AttributeType.String)
                                    {
                                        // GetString throws for non-string JSON values, which sends
                                        // the register to the catch. The active list is checked
                                        // before the inactive list, so a value in both activates
                                        // the output.
                                        var dataString = data.GetString();
                                        var activeVals = aOutput.MqttPacketSettingsSubscribe.GetActiveStringValueList();
                                        var inactiveVals = aOutput.MqttPacketSettingsSubscribe.GetInactiveStringValueList();

                                        if (activeVals.Contains(dataString))
                                        {
                                            activate = true;
                                            hasMatched = true;
                                        }
                                        else if (inactiveVals.Contains(dataString))
                                        {
                                            activate = false;
                                            hasMatched = true;
                                        }
                                        else
                                        {
                                            hasMatched = false;
                                        }
                                    }
                                    // A value matching neither side leaves the output as it is.
                                    if (hasMatched)
                                    {
                                        if (activate)
                                        {
                                            // Trigger registers are pulsed through the address
                                            // lookup, so with duplicate addresses the first
                                            // register with this OutputAddress is pulsed, which
                                            // may not be aOutput.
                                            if (aOutput.MqttPacketSettingsSubscribe.IsTrigger)
                                            {
                                                TriggerOutputForSpecifiedTime(aOutput.OutputAddress, "mqtt");
                                            }
                                            else
                                                virtualDeviceConnector.TriggerOutput(aOutput, 1, "mqtt");
                                        }
                                        else
                                        {
                                            // A deactivating value always writes 0 directly, even
                                            // for trigger registers, which also leaves any pending
                                            // reset thread running.
                                            virtualDeviceConnector.TriggerOutput(aOutput, 0, "mqtt");
                                        }

                                        Logging.Logging.getLoggingInstance().printOut("MQTT Message received for channel=" + aOutput.OutputAddress.ToString() + " Activate item: " + activate.ToString(), false);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Logging.getLoggingInstance().printOut("EX Parsing Json: " + ex.Message, false);
                    }
                }
            }
            else
            {
                // Unlike the JSON branch, a single try covers the whole loop, so an exception
                // while handling one register stops the handling of the rest of this message.
                try
                {
                    Logging.Logging.getLoggingInstance().printOut($"MQTT Raw Payload received | Topic: '{topic}' | Payload: '{msg}'", false);
                    var outputs = getOutputsByTopic(topic);
                    if (outputs.Count > 0)
                    {
                        foreach (AbstractItemRegister aOutput in outputs)
                        {
                            // Boolean registers accept whatever bool.TryParse accepts, such as
                            // "true" or "False" in any case, and also the exact strings "1" and
                            // "0". Text such as "on" is logged and only this register is skipped.
                            if (aOutput.MqttPacketSettingsSubscribe.AttributeType == AttributeType.Boolean)
                            {
                                bool activate = false;

                                // Versuch Boolean zu parsen
                                if (bool.TryParse(msg, out bool parsedBool))
                                {
                                    activate = parsedBool;
                                }
                                else if (msg == "1" || msg == "0")
                                {
                                    activate = msg == "1";
                                }
                                else
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Failed to parse " + msg + " as boolean.", false);
                                    continue;
                                }

                                if (activate)
                                {
                                    if (aOutput.MqttPacketSettingsSubscribe.IsTrigger)
                                    {
                                        TriggerOutputForSpecifiedTime(aOutput.OutputAddress, "mqtt");
                                        Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Trigger item with value true", false);
                                    }
                                    else
                                    {
                                        virtualDeviceConnector.TriggerOutput(aOutput, 1, "mqtt");
                                        Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Activate item with value true", false);
                                    }
                                }
                                else
                                {
                                    virtualDeviceConnector.TriggerOutput(aOutput, 0, "mqtt");
                                    Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Deactivate item with value false", false);

                                }
                            }
                            else if (aOutput.MqttPacketSettingsSubscribe.AttributeType == AttributeType.Dezimal)
                            {
                                // int.Parse uses the current culture, and an unparsable payload
                                // stays at the int.MinValue sentinel and is ignored.
                                int payloadValue = int.MinValue;
                                try
                                {
                                    payloadValue = int.Parse(msg);
                                }
                                catch
                                {
                                    Logging.Logging.getLoggingInstance().printOut("MQTT Message Payload could not been parsed. Configured is Dezimal...", false);
                                }
                                if (payloadValue != int.MinValue)
                                {
                                    bool inactiveMatch = false;
                                    // Active groups win over inactive ones in the same way as in
                                    // the JSON branch. A value matching neither leaves the output
                                    // unchanged and writes no log line.
                                    bool activeMatch = aOutput.MqttPacketSettingsSubscribe.GetActiveNumericConditionGroups().Any(g => g.Matches(payloadValue));
                                    if (!activeMatch)
                                    {
                                        inactiveMatch = aOutput.MqttPacketSettingsSubscribe.GetInactiveNumericConditionGroups().Any(g => g.Matches(payloadValue));
                                    }
                                    if (activeMatch)
                                    {
                                        if (aOutput.MqttPacketSettingsSubscribe.IsTrigger)
                                        {
                                            TriggerOutputForSpecifiedTime(aOutput.OutputAddress, "mqtt");
                                            Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Trigger item with value {payloadValue}", false);
                                        }
                                        else
                                        {
                                            virtualDeviceConnector.TriggerOutput(aOutput, 1, "mqtt");
                                            Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Activate item with value {payloadValue}", false);
                                        }
                                    }
                                    else if (inactiveMatch)
                                    {
                                        virtualDeviceConnector.TriggerOutput(aOutput, 0, "mqtt");
                                        Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Deactivate item with value {payloadValue}", false);
                                    }
                                }

                            }
                            else
                            {
                                // Every attribute type other than Boolean and Dezimal, including
                                // None, is handled by comparing the trimmed payload with the
                                // configured active and inactive value lists.
                                var activeLst = aOutput.MqttPacketSettingsSubscribe.GetActiveStringValueList();
                                var inactiveLst = aOutput.MqttPacketSettingsSubscribe.GetInactiveStringValueList();

                                if (activeLst.Contains(msg))
                                {
                                    if (aOutput.MqttPacketSettingsSubscribe.IsTrigger)
                                    {
                                        TriggerOutputForSpecifiedTime(aOutput.OutputAddress, "mqtt");
                                        Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Trigger item with value {msg}", false);
                                    }
                                    else
                                    {
                                        virtualDeviceConnector.TriggerOutput(aOutput, 1, "mqtt");
                                        Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Activate item with value {msg}", false);
                                    }
                                }
                                else if (inactiveLst.Contains(msg))
                                {
                                    virtualDeviceConnector.TriggerOutput(aOutput, 0, "mqtt");
                                    Logging.Logging.getLoggingInstance().printOut($"MQTT Message received for channel={aOutput.OutputAddress} Deactivate item with value {msg}", false);
                                }

                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("EXCEPTION in PayloadMsg Processing!\nTopic: " + topic + "\nPayload: " + msg + "\nError: " + ex.Message + "\nTrace: " + ex.StackTrace, false);
                }
            }
        }

        /// <summary>
        /// Compares the whole topic after lowering both sides, so "Sensors/Door" matches
        /// "sensors/door". The comparison is literal, so a configured topic containing MQTT
        /// wildcard characters only matches an incoming topic that has the same characters. With no
        /// match, the result is an empty list.
        /// </summary>
        private List<AbstractItemRegister> getOutputsByTopic(string topic)
        {
            List<AbstractItemRegister> retOutputs = new List<AbstractItemRegister>();
            foreach (AbstractItemRegister output in outputRegisterList)
            {
                if (output.MqttPacketSettingsSubscribe.Topic.ToLower().Equals(topic.ToLower()))
                {
                    retOutputs.Add(output);
                }
            }
            return retOutputs;
        }
        /// <summary>
        /// Unpacks the register and the user from the array built in TriggerOutputForSpecifiedTime.
        /// It then sleeps for the register's TriggerTimeMs and writes 0.
        /// </summary>
        private void TriggerOutputForTimeThreadProc(object data)
        {
            Object[] trigger = data as Object[];
            AbstractItemRegister output = trigger[0] as AbstractItemRegister;
            string user = string.Empty;
            try
            {
                user = trigger[1] as string;
            }
            catch (Exception)
            {
            }
            // An abort during this sleep ends the thread before it writes 0, and the replacement
            // thread then takes over the reset.
            System.Threading.Thread.Sleep(output.TriggerTimeMs);

            virtualDeviceConnector.TriggerOutput(output, 0, user);

            // The thread removes its dictionary entry only if it still points to this thread. This
            // keeps a finishing old thread from removing the entry of a newer thread for the same
            // output.
            try
            {
                lock (_DictionaryTriggerItemGuidThreads)
                {
                    if (_DictionaryTriggerItemGuidThreads.TryGetValue(output.OutputItemId, out Thread current) && current == Thread.CurrentThread)
                        _DictionaryTriggerItemGuidThreads.Remove(output.OutputItemId);
                }
            }
            catch (Exception)
            {
            }
        }
        public bool MQTT_ValidateCertificate
        {
            get { return _MQTT_Validate_Certificate; }
            set { _MQTT_Validate_Certificate = value; }
        }
        /// <summary>
        /// Creates the connector and sets isReading before the thread starts, so the loop does not
        /// end on its first check. It returns true as soon as the thread is running and does not
        /// wait for a connection, and false only when creating the connector or starting the thread
        /// throws.
        /// </summary>
        public bool start(AbstractDeviceManager deviceManager)
        {
            _VirtualDeviceManager = deviceManager;
            try
            {
                Logging.Logging.getLoggingInstance().printOut("Starting up Abstract Device ID=" + DeviceName + "...", false);
                virtualDeviceConnector = new AbstractDeviceConnector(this);

                isReading = true;
                _thread = new Thread(readCycle);
                _thread.Start();
            }
            catch (Exception error)
            {
                Logging.Logging.getLoggingInstance().printOut("EX connecting to Abstract Device ID=" + DeviceName + " " + error.Message, false);
                return false;
            }
            Logging.Logging.getLoggingInstance().printOut("Abstract Device ID=" + DeviceName + " connection started...", false);
            return true;
        }
        /// <summary>
        /// Fully tears down and rebuilds the connector, the loop thread, the web server and the
        /// MQTT connector, using the manager stored by the last start.
        /// </summary>
        public void restart()
        {
            stop(true);
            start(_VirtualDeviceManager);
        }

        /// <summary>
        /// Reports the state that readCycle last switched to; it can lag the real connection by up
        /// to one cycle or retry sleep.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ConnectionStatus
        {
            get
            {
                return isConnected;
            }
        }

        /// <summary>
        /// Setting false ends readCycle after its current pass without releasing the connector or
        /// the servers the way stop does.
        /// </summary>
        public bool IsReading
        {
            get
            {
                return isReading;
            }
            set
            {
                isReading = value;
            }
        }

        public string MqttClientCertPath
        {
            get
            {
                return _MqttClientCertPath;
            }
            set
            {
                _MqttClientCertPath = value;
            }
        }
        public string MqttClientCertPass
        {
            get
            {
                return _MqttClientCertPass;
            }
            set
            {
                _MqttClientCertPass = value;
            }
        }

        public string MqttCACertPath
        {
            get
            {
                return _MqttCACertPath;
            }
            set
            {
                _MqttCACertPath = value;
            }
        }
        public string MqttCACertPass
        {
            get
            {
                return _MqttCACertPass;
            }
            set
            {
                _MqttCACertPass = value;
            }
        }

        public bool MqttUseCredentials
        {
            get
            {
                return _MqttUseCredentials;
            }
            set
            {
                _MqttUseCredentials = value;
            }
        }
        public string MqttUserName
        {
            get
            {
                return _MqttUserName;
            }
            set
            {
                _MqttUserName = value;
            }
        }
        public string MqttPassword
        {
            get
            {
                return _MqttPassword;
            }
            set
            {
                _MqttPassword = value;
            }
        }
        public string Mqtt_ClientId
        {
            get
            {
                return _Mqtt_ClientId;
            }
            set
            {
                _Mqtt_ClientId = value;
            }
        }
        public int MQTT_QoS
        {
            get { return _Mqtt_QoS; }
            set { _Mqtt_QoS = value; }
        }
        public bool MQTT_Retain
        {
            get { return _MQTT_Retain; }
            set { _MQTT_Retain = value; }
        }
        public string Mqtt_LWT_Topic
        {
            get { return _Mqtt_LWT_Topic; }
            set { _Mqtt_LWT_Topic = value; }
        }
        public int Mqtt_LWT_QOS
        {
            get { return _Mqtt_LWT_QOS; }
            set { _Mqtt_LWT_QOS = value; }
        }
        public bool Mqtt_LWT_Retain
        {
            get { return _Mqtt_LWT_Retain; }
            set { _Mqtt_LWT_Retain = value; }
        }
        public int Mqtt_LWT_KeepAlive
        {
            get { return _Mqtt_LWT_KeepAlive; }
            set { _Mqtt_LWT_KeepAlive = value; }
        }
        public string Mqtt_LWT_Payload
        {
            get { return _Mqtt_LWT_Payload; }
            set { _Mqtt_LWT_Payload = value; }
        }
        public string Mqtt_LWT_ConnnectPayload
        {
            get { return _Mqtt_LWT_ConnnectPayload; }
            set { _Mqtt_LWT_ConnnectPayload = value; }
        }
        public bool MQTT_LWT_SendMetaTopic
        {
            get { return _MQTT_LWT_SendMetaTopic; }
            set { _MQTT_LWT_SendMetaTopic = value; }
        }
        /// <summary>
        /// Each step has its own try, so a failure in one step does not stop the next. When stop
        /// runs before start, the null _thread throws and that error is swallowed.
        /// </summary>
        public void stop(bool isRestart)
        {
            Logging.Logging.getLoggingInstance().printOut("Stopping Abstract Device ID=" + DeviceName + "...", false);
            isReading = false;
            try
            {
                // Two seconds is less than the 3000 ms retry sleep, so a loop that is retrying may
                // still be sleeping when Abort is called.
                _thread.Join(new TimeSpan(0, 0, 0, 2));
                _thread.Abort();
                _thread = null;
            }
            catch (Exception)
            {
            }
            // The connector is released after the loop thread, so the loop does not use a
            // connector that has just been set to null.
            try
            {
                if (virtualDeviceConnector != null)
                {
                    virtualDeviceConnector.Disconnect();
                    virtualDeviceConnector = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (hTTPRequestServer != null)
                {
                    hTTPRequestServer.stopWebRequestServer();
                    hTTPRequestServer = null;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                if (mQTTConnector != null)
                {
                    mQTTConnector.stopMQTTConnector();
                    mQTTConnector = null;
                }
            }
            catch (Exception)
            {
            }

            Logging.Logging.getLoggingInstance().printOut("Abstract Device ID=" + DeviceName + " connection stopped...", false);
        }

        /// <summary>
        /// cnt counts passes for the cleanup of OutputRegisterDictionaries. Each pass either tries
        /// to connect or reads the outputs, and then sleeps for CycleTime.
        /// </summary>
        void readCycle()
        {
            int cnt = 0;
            while (isReading)
            {
                if (!virtualDeviceConnector.Connected)
                {
                        // Every pass that finds the connector disconnected clears _IsInitialized
                        // until the next successful read.
                        _IsInitialized = false;
                        Logging.Logging.getLoggingInstance().printOut("Trying to connect Abstract Device ID=" + DeviceName+" on "+ _MQTTBrokerAddress+":"+_MQTTBrokerPort.ToString(), false);
                        virtualDeviceConnector.Connect();

                        if (!virtualDeviceConnector.Connected)
                        {
                            // This branch runs only on the change from connected to disconnected,
                            // so the disconnect event and the status notification fire once per
                            // loss and not on every retry. TriggerDisconnectedEvent runs while
                            // isConnected is still true, so its guard passes through isInitial.
                            if (isConnected)
                            {
                                TriggerDisconnectedEvent();
                                isConnected = false;
                                //Changed to source this from the current configuration to make sure its the current item state
                                try
                                {
                                    // The item is read again from the current configuration and
                                    // handed to ItemStatusChanged, and any error there is ignored.
                                    VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(VideoOS.Platform.Configuration.Instance.GetItem(_virtualDeviceItemId, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            // With CycleTime 50, a failed attempt is retried about every 3.05
                            // seconds plus however long Connect takes.
                            Thread.Sleep(3000);
                            Logging.Logging.getLoggingInstance().printOut("Retrying to connect to Abstract Device ID=" + DeviceName + " on " + _MQTTBrokerAddress + ":" + _MQTTBrokerPort.ToString(), false);
                        }
                        else
                        {
                            // This branch runs only on the change to connected.
                            // TriggerConnectedEvent is called before isConnected is set, so its
                            // guard also passes through isInitial.
                            if (!isConnected)
                            {
                                Logging.Logging.getLoggingInstance().printOut("Connected to Abstract Device ID=" + DeviceName + " on " + _MQTTBrokerAddress + ":" + _MQTTBrokerPort.ToString(), false);
                                TriggerConnectedEvent();
                                isConnected = true;
                                // Any earlier web server is stopped before a new one is made, so a
                                // reconnect replaces the running instance instead of adding a
                                // second one on the same port.
                                if(hTTPRequestServer != null)
                                {
                                    hTTPRequestServer.stopWebRequestServer();
                                    hTTPRequestServer = null;
                                }
                                if (WebServerEnabled)
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Starting Webserver for " + deviceName + " on Port: " + WebServerPort.ToString(), false);
                                    hTTPRequestServer = new HTTPRequestServer(_WebServerPort, true, false, this);
                                    hTTPRequestServer.startWebServer();
                                }
                                else
                                    Logging.Logging.getLoggingInstance().printOut("Webserver for " + deviceName + " is Disabled!", false);

                                // The MQTT connector is rebuilt on each reconnect in the same way,
                                // so its subscriptions are set up again from the current register
                                // list.
                                if (mQTTConnector != null)
                                {
                                    mQTTConnector.stopMQTTConnector();
                                    mQTTConnector = null;
                                }
                                if (MQTTEnabled)
                                {

                                    Logging.Logging.getLoggingInstance().printOut("Starting MQTT Broker connection for " + deviceName + " on : " + _MQTTBrokerAddress+":"+_MQTTBrokerPort.ToString(), false);
                                    mQTTConnector = new MQTTConnector(this);
                                    mQTTConnector.startMQTTConnector();
                                }
                                else
                                {
                                    Logging.Logging.getLoggingInstance().printOut("MQTT connection for " + deviceName + " is Disabled!", false);
                                }

                                //Changed to source this from the current configuration to make sure its the current item state
                                try
                                {
                                    VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(VideoOS.Platform.Configuration.Instance.GetItem(_virtualDeviceItemId, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
                                }
                                catch (Exception e)
                                {
                                }
                            }
                        }
                }
                else
                {
                    try
                    {
                            // Once the connection is up, every pass reads all registers. Any
                            // exception disconnects the connector, so the next pass takes the
                            // reconnect path.
                            virtualDeviceConnector.readOutputs(outputRegisterList);
                        _IsInitialized = true;
                    }
                    catch (Exception e)
                    {
                            virtualDeviceConnector.Disconnect();
                    }
                }
                Thread.Sleep(cycleTime);
                cnt++;
                // The cleanup runs every 600 passes, at least 30 seconds with CycleTime 50 and
                // longer while retry sleeps happen. Entries whose stored tick count is a minute
                // old or older are removed: one stamped 70 seconds ago goes, while one stamped 45
                // seconds ago stays.
                if (cnt >= 600)
                {
                    lock (_OutputRegisterDictionaries)
                    {
                        List<int> lst = new List<int>();
                        foreach (KeyValuePair<int, Object[]> kv in _OutputRegisterDictionaries)
                        {
                            // An unboxing cast, so element [1] must be a boxed long. It is
                            // compared with DateTime.Now ticks, so the stamp must come from the
                            // same local clock.
                            long time = (long)kv.Value[1];
                            DateTime dt = DateTime.Now;
                            dt = dt.AddMinutes(-1);
                            if (time <= dt.Ticks)
                            {
                                lst.Add(kv.Key);
                            }
                        }
                        foreach (int key in lst)
                        {
                            _OutputRegisterDictionaries.Remove(key);
                        }
                        cnt = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a TriggerCommand to the FQID of the configured reconnect event through
        /// EnvironmentManager. Nothing is sent when no event is configured.
        /// </summary>
        public void TriggerConnectedEvent()
        {
            if (reconnectEvent != null)
            {
                if (isConnected || isInitial)
                {
                    Logging.Logging.getLoggingInstance().printOut("Trigger Connected Event", false);
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(
                        VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand), reconnectEvent.FQID);
                }
            }
        }
        /// <summary>
        /// The disconnect counterpart of TriggerConnectedEvent: it sends a TriggerCommand to the
        /// disconnect event's FQID when one is configured.
        /// </summary>
        public void TriggerDisconnectedEvent()
        {
            if (disconnectEvent != null)
            {
                if (!isConnected || isInitial)
                {
                    Logging.Logging.getLoggingInstance().printOut("Trigger Disconnected Event", false);
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(
                        VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand), disconnectEvent.FQID);
                }
            }
        }

        /// <summary>
        /// Each register is copied through its own Clone, and all settings are passed through the
        /// constructor under the same item id. CycleTime is not a constructor argument, so the copy
        /// starts with the initial 50 ms. The copy has no connector, threads or dictionary entries
        /// and has to be started separately.
        /// </summary>
        public IIODevice Clone()
        {
            List<AbstractItemRegister> tmpReg = new List<AbstractItemRegister>();
            foreach (AbstractItemRegister o in outputRegisterList)
            {
                tmpReg.Add(o.Clone());
            }
            return new AbstractDevice(_virtualDeviceItemId, _MQTTBrokerAddress, _MQTTBrokerPort, _MqttUseCredentials, _MqttUserName, _MqttPassword,
                _MQTTBrokerUseTls, _MQTT_Validate_Certificate, _MqttClientCertPath, _MqttClientCertPass, _MqttCACertPath, _MqttCACertPass, deviceName, disconnectEvent, reconnectEvent, tmpReg,
                _WebServerEnabled, _WebServerPort, _WebServerCertificationPath, _WebServerCertificationPass,
                _MQTTEnabled, _Mqtt_ClientId, _MQTT_Retain, _Mqtt_QoS, _Mqtt_LWT_Topic, _Mqtt_LWT_QOS, _Mqtt_LWT_Retain, _Mqtt_LWT_KeepAlive, _Mqtt_LWT_Payload, _Mqtt_LWT_ConnnectPayload,
                _MQTT_LWT_SendMetaTopic);
        }

        //Changed to new const mqtt publish value struct
        internal void sendMQTT(AbstractItemRegister registerToSet)
        {
            // Only the value 1 counts as active; any other IsActiveState value is published as the
            // inactive state.
            bool activeState = registerToSet.IsActiveState == 1;
            //Changed for new const sending format
            MQTTPacketSettings pkgSetting = registerToSet.MqttPacketSettingsPublish;
            // Registers without their own publish settings publish with their subscribe settings,
            // so they use the same topic and format.
            if (pkgSetting == null)
                pkgSetting = registerToSet.MqttPacketSettingsSubscribe;
            if (pkgSetting.DoPublish)
            {
                string value = activeState.ToString().ToLower();
                // The JSON text is built by plain concatenation, with names and values inserted as
                // they are, so configured names must already be valid JSON string content. For
                // example, object name "dev", a Dezimal identifier id=3 and a Boolean attribute
                // state give '{"dev":{"id":3,"state":true}}' when active. With no object name and
                // no identifier, the result is '{"state":false}' when inactive.
                if (pkgSetting.MsgType == MessageType.JSON)
                {
                    StringBuilder sb = new StringBuilder();
                    if (!pkgSetting.JsonObjectName.Equals(string.Empty))
                    {
                        sb.Append("{\"" + pkgSetting.JsonObjectName + "\":");
                    }
                    if (!pkgSetting.IdentifierType.Equals(AttributeType.None))
                    {
                        if (pkgSetting.IdentifierType.Equals(AttributeType.Dezimal))
                        {
                            // A Dezimal identifier value is written without quotes, so it must be
                            // numeric text for the result to be valid JSON.
                            sb.Append("{\"" + pkgSetting.IdentifierName + "\":" + pkgSetting.IdentifierValue + ",");
                        }
                        else
                        {
                            sb.Append("{\"" + pkgSetting.IdentifierName + "\":\"" + pkgSetting.IdentifierValue + "\",");
                        }
                    }
                    else
                    {
                        sb.Append("{");
                    }
                    if (activeState)
                    {
                        //Changed for new const sending format
                        if (pkgSetting.AttributeType == AttributeType.Boolean)
                        {
                            // Boolean attributes always carry the state itself as "true" or
                            // "false", whatever active and inactive values are configured.
                            sb.Append("\"" + pkgSetting.AttributeName + "\":" + activeState.ToString().ToLower().Trim());
                        }
                        else if (pkgSetting.AttributeType == AttributeType.Dezimal)
                        {
                            sb.Append("\"" + pkgSetting.AttributeName + "\":" + pkgSetting.GetSendActiveDezimalValue().ToString());
                        }
                        else
                        {
                            sb.Append("\"" + pkgSetting.AttributeName + "\":\"" + pkgSetting.GetSendActiveStringValue() + "\"");
                        }
                    }
                    else
                    {
                        //Changed for new const sending format
                        if (pkgSetting.AttributeType == AttributeType.Boolean)
                        {
                            sb.Append("\"" + pkgSetting.AttributeName + "\":" + activeState.ToString().ToLower().Trim());
                        }
                        else if (pkgSetting.AttributeType == AttributeType.Dezimal)
                        {
                            sb.Append("\"" + pkgSetting.AttributeName + "\":" + pkgSetting.GetSendInactiveDezimalValue().ToString());
                        }
                        else
                        {
                            sb.Append("\"" + pkgSetting.AttributeName + "\":\"" + pkgSetting.GetSendInactiveStringValue() + "\"");
                        }
                    }

                    // This closes the attribute object, and the next check closes the wrapping
                    // object, which was opened only when a JsonObjectName is set.
                    sb.Append("}");
                    if (!pkgSetting.JsonObjectName.Equals(string.Empty))
                    {
                        sb.Append("}");
                    }
                    value = sb.ToString();
                }
                else
                {
                    // Outside JSON, the payload is the bare value: "true"/"false", the configured
                    // Dezimal number or the configured string for the current state.
                    if (activeState)
                    {
                        //Changed for new const sending format
                        if (pkgSetting.AttributeType == AttributeType.Boolean)
                        {
                            value = activeState.ToString().ToLower().Trim();
                        }
                        else if (pkgSetting.AttributeType == AttributeType.Dezimal)
                        {
                            value = pkgSetting.GetSendActiveDezimalValue().ToString();
                        }
                        else
                        {
                            value = pkgSetting.GetSendActiveStringValue();
                        }
                    }
                    else
                    {
                        //Changed for new const sending format
                        if (pkgSetting.AttributeType == AttributeType.Boolean)
                        {
                            value = activeState.ToString().ToLower().Trim();
                        }
                        else if (pkgSetting.AttributeType == AttributeType.Dezimal)
                        {
                            value = pkgSetting.GetSendInactiveDezimalValue().ToString();
                        }
                        else
                        {
                            value = pkgSetting.GetSendInactiveStringValue();
                        }
                    }
                }
                Logging.Logging.getLoggingInstance().printOut("Publishing data:\nTopic: " + pkgSetting.Topic + "\n" + value, false);
                // mQTTConnector exists only after a connection made with MQTTEnabled set. The last
                // argument tells the connector whether the payload is JSON.
                mQTTConnector.publishMQTTValue(pkgSetting.Topic, value, pkgSetting.MsgType == MessageType.JSON);
            }
            else
            {
                // With DoPublish off, the state change is only logged, with the register's name
                // and channel.
                Logging.Logging.getLoggingInstance().printOut("No data publishing for: " + registerToSet.OutputName + " CH: " + registerToSet.OutputAddress.ToString(), false);
            }
        }
    }
}
