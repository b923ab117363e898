/*
 * Keeps one MQTT 5 client connection open for an AbstractDevice and routes its traffic to and from
 * that device. The constructor only loads TLS certificates from the device settings; if the
 * configured client certificate fails to load, it uses a generated self-signed PFX instead.
 * startMQTTConnector sets the running flag and connects on a background task. The Connected
 * handler announces the device on its last-will topic and subscribes to the device's topic list.
 * Incoming messages go to the device's EvaluateMQTTPackage, and the Disconnected handler
 * reconnects for as long as the running flag is set. stopMQTTConnector clears that flag before it
 * detaches the handlers, unsubscribes and disposes the client, so a later start builds a new
 * client.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using MQTTnet;
using MQTTnet.Client;
using System.Threading;
using System.Threading.Tasks;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Logging;
using System.Security.Cryptography.X509Certificates;
using QuadeVik.AbstractItem.Device.VirtualDeviceServer;
using Org.BouncyCastle.Crypto;
using MQTTnet.Formatter;
using MQTTnet.Protocol;

namespace QuadeVik.AbstractItem.Device.MQTT
{
    public class MQTTConnector
    {
        Thread threadMQTTConnector = null;
        /// <summary>
        /// Created lazily by ConnectMqttServerAsync and kept across reconnects so its event
        /// handlers are attached once; stopMQTTConnector sets it back to null so the next start
        /// builds a fresh client.
        /// </summary>
        MqttClient mqttClient = null;

        AbstractDevice _Device;

        /// <summary>
        /// Written by start/stop on the caller's thread and read by the disconnect handler on the
        /// client's thread; false means no automatic reconnect.
        /// </summary>
        private volatile bool isRunning = false;
        /// <summary>
        /// Folder where the generated self-signed client certificate is stored as cert_mqtt.pfx;
        /// the value already ends in a separator, and Path.Combine appends the file name.
        /// </summary>
        private String SELF_CERT_PATH = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\QuadeVik.AbstractItem\AbstractDevice\";

        /// <summary>
        /// Sent to the broker only when MqttClientCertPath is non-empty (see useCert in
        /// ConnectMqttServerAsync); it stays null if both the configured and the self-signed load
        /// fail.
        /// </summary>
        X509Certificate2 mqttClientCertificate = null;
        // CA certificate
        X509Certificate2 mqttCACertificate = null;

        /// <summary>
        /// Performs no network activity; a connection is only attempted by startMQTTConnector, so
        /// certificate problems are only logged here and never thrown.
        /// </summary>
        public MQTTConnector(AbstractDevice device)
        {
            _Device = device;
            if (_Device.MQTTBrokerUseTLS && mqttClientCertificate == null)
            {
                string certFile = _Device.MqttClientCertPath;
                string certPass = _Device.MqttClientCertPass;

                // Load client certificate
                try
                {
                    // Loads a PFX protected by the configured password; a missing file, an empty
                    // path or a wrong password all fall into the self-signed branch below.
                    mqttClientCertificate = new X509Certificate2(certFile, certPass);
                    Logging.Logging.getLoggingInstance().printOut("Using certificate for MQTT: " + _Device.MqttClientCertPath, false);
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("Using self signed certificate for MQTT because of: " + ex.Message, false);

                    try
                    {
                        // The generated certificate is reused on later runs and created only when
                        // the file is absent. It is exported with the same certPass that the
                        // reload on the next lines uses, so the configured client password also
                        // protects this file.
                        certFile = Path.Combine(SELF_CERT_PATH, "cert_mqtt.pfx");
                        if (!System.IO.File.Exists(certFile))
                        {
                            // Generate a selfsigned certificate
                            AsymmetricKeyParameter keyPairCA = C509CertificationHelper.GenerateCACertificate("CN=" + Dns.GetHostName(), 2048);
                            // Subject and issuer are built from the local host name, so the
                            // certificate identifies this machine rather than a configured
                            // identity.
                            X509Certificate2 sscClient = C509CertificationHelper.GenerateSelfSignedCertificate(
                               "CN=" + Dns.GetHostName(),
                               "CN=Abstract Item Device MQTT", keyPairCA, 2048);
                            System.IO.File.WriteAllBytes(certFile, sscClient.Export(X509ContentType.Pfx, certPass));
                        }
                        mqttClientCertificate = new X509Certificate2(certFile, certPass);
                    }
                    catch (Exception ex2)
                    {
                        // After this failure mqttClientCertificate stays null, yet a TLS
                        // connection is still attempted later.
                        Logging.Logging.getLoggingInstance().printOut("Using self signed certificate for MQTT failed because: " + ex2.Message, false);
                    }
                }
            }
            // Load CA certificate if provided
            if (_Device.MQTTBrokerUseTLS && !_Device.MqttCACertPath.Equals(String.Empty))
            {
                string caCertFile = _Device.MqttCACertPath;
                string caCertPass = _Device.MqttCACertPass;
                try
                {
                    mqttCACertificate = new X509Certificate2(caCertFile, caCertPass);
                    Logging.Logging.getLoggingInstance().printOut("Using CA certificate for MQTT: " + _Device.MqttCACertPath, false);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns at once without awaiting the connection; ConnectMqttServerAsync logs connect
        /// errors itself, so the caller never sees them.
        /// </summary>
        public void startMQTTConnector()
        {
            isRunning = true;
            Task.Run(async () => { await ConnectMqttServerAsync(); });
        }

        /// <summary>
        /// isRunning is cleared first so that a disconnect raised while the client shuts down does
        /// not schedule a reconnect. Unsubscribing waits at most one second, and every exception is
        /// swallowed so shutdown always reaches Dispose.
        /// </summary>
        public void stopMQTTConnector()
        {
            try
            {
                isRunning = false;
                if (mqttClient != null)
                {
                    mqttClient.ApplicationMessageReceivedAsync -= MqttClient_ApplicationMessageReceived;
                    mqttClient.ConnectedAsync -= MqttClient_Connected;
                    mqttClient.DisconnectedAsync -= MqttClient_Disconnected;

                    // Only attempt to unsubscribe if connected
                    try
                    {
                        if (mqttClient.IsConnected)
                        {
                            UnsubscribeMqtt().Wait(TimeSpan.FromSeconds(1));
                        }
                    }
                    catch (Exception)
                    {
                        // suppress
                    }

                    mqttClient.Dispose();
                    mqttClient = null;
                }
            }
            catch (Exception)
            {
                // suppress
            }
        }

        /// <summary>
        /// Builds a single unsubscribe request with one filter for each topic in
        /// MQTTSubscriptionList, the same list MqttClient_Connected subscribes to, and returns the
        /// pending task for the caller to wait on.
        /// </summary>
        private Task UnsubscribeMqtt()
        {
            var factory = new MqttFactory();
            try
            {
                var unsubscribeOptionsBuilder = factory.CreateUnsubscribeOptionsBuilder();
                foreach (string topic in _Device.MQTTSubscriptionList)
                {
                    MQTTnet.Packets.MqttTopicFilter mqttTopicFilter = new MQTTnet.Packets.MqttTopicFilter() { Topic = topic };
                    unsubscribeOptionsBuilder.WithTopicFilter(mqttTopicFilter);
                }
                var unsubscribeOptions = unsubscribeOptionsBuilder.Build();
                return mqttClient.UnsubscribeAsync(unsubscribeOptions, CancellationToken.None);
            }
            catch (Exception)
            {
                // suppress
            }
            return null;
        }

        /// <summary>
        /// Assembles connect options from four cases: TLS or plain, each with or without user
        /// credentials. Clean session is requested only in the TLS cases. A client id and a last
        /// will are then added if configured. Connect failures are logged and not rethrown. On a
        /// reconnect the options are rebuilt, so setting changes made since the last connect take
        /// effect.
        /// </summary>
        private async Task ConnectMqttServerAsync()
        {
            if (mqttClient == null)
            {
                IMqttClient _mqttClient = new MqttFactory().CreateMqttClient();
                // The concrete MqttClient type is kept; handlers are attached only when a new
                // client is created, so reconnects through this method do not add duplicate
                // handlers.
                mqttClient = _mqttClient as MqttClient;
                mqttClient.ApplicationMessageReceivedAsync += MqttClient_ApplicationMessageReceived;
                mqttClient.ConnectedAsync += MqttClient_Connected;
                mqttClient.DisconnectedAsync += MqttClient_Disconnected;
            }

            try
            {
                MqttClientOptions options;
                if (_Device.MQTTBrokerUseTLS)
                {
                    List<X509Certificate> certificates = new List<X509Certificate>();
                    certificates.Add(mqttClientCertificate);

                    MqttClientTlsOptions tlsOptions = new MqttClientTlsOptions();
                    tlsOptions.UseTls = true;
                    // With validation turned off, the handler accepts every server certificate;
                    // otherwise ValidateCertificate decides.
                    if (!_Device.MQTT_ValidateCertificate)
                    {
                        tlsOptions.AllowUntrustedCertificates = true;
                        tlsOptions.IgnoreCertificateChainErrors = true;  // Ignorieren von Zertifikatsketten-Fehlern
                        tlsOptions.IgnoreCertificateRevocationErrors = true;  // Ignorieren von Zertifikatswiderruf-Fehlern
                        tlsOptions.CertificateValidationHandler = (a) => true;
                    }
                    else
                    {
                        tlsOptions.CertificateValidationHandler = ValidateCertificate;
                    }
                    // The TLS version is fixed at 1.2 whatever the broker offers.
                    tlsOptions.SslProtocol = System.Security.Authentication.SslProtocols.Tls12;
                    // useCert depends on whether a path is configured, not on which certificate
                    // loaded. When a configured path fails to load, the generated self-signed
                    // certificate is the one presented.
                    bool useCert = !_Device.MqttClientCertPath.Equals(string.Empty);
                    if (useCert)
                        tlsOptions.ClientCertificatesProvider = new DefaultMqttCertificatesProvider(certificates);
                    // if all used
                    if (_Device.MqttUseCredentials)
                    {
                        options = new MqttClientOptionsBuilder()
                            .WithTcpServer(_Device.MQTTBrokerAddress, _Device.MQTTBrokerPort)
                            .WithProtocolVersion(MqttProtocolVersion.V500)
                            .WithCredentials(_Device.MqttUserName, _Device.MqttPassword)
                            .WithTlsOptions(tlsOptions)
                            .WithCleanSession()
                            .Build();
                        if (useCert)
                            Logging.Logging.getLoggingInstance().printOut("MQTT connect with certification and credentials...", false);
                        else
                            Logging.Logging.getLoggingInstance().printOut("MQTT connect with credentials...", false);
                    }
                    else
                    {
                        options = new MqttClientOptionsBuilder()
                            .WithTcpServer(_Device.MQTTBrokerAddress, _Device.MQTTBrokerPort)
                            .WithProtocolVersion(MqttProtocolVersion.V500)
                            .WithTlsOptions(tlsOptions)
                            .WithCleanSession()
                            .Build();
                        Logging.Logging.getLoggingInstance().printOut("MQTT connect with certification...", false);
                    }
                }
                else
                {
                    if (_Device.MqttUseCredentials)
                    {
                        options = new MqttClientOptionsBuilder()
                            .WithTcpServer(_Device.MQTTBrokerAddress, _Device.MQTTBrokerPort)
                            .WithProtocolVersion(MqttProtocolVersion.V500)
                            .WithCredentials(_Device.MqttUserName, _Device.MqttPassword)
                            .Build();
                        Logging.Logging.getLoggingInstance().printOut("MQTT connect using credentials...", false);
                    }
                    else
                    {
                        options = new MqttClientOptionsBuilder()
                            .WithTcpServer(_Device.MQTTBrokerAddress, _Device.MQTTBrokerPort)
                            .WithProtocolVersion(MqttProtocolVersion.V500)
                            .Build();
                        Logging.Logging.getLoggingInstance().printOut("MQTT connect...", false);
                    }
                }

                // Overrides the client id the library would otherwise use.
                if (!string.IsNullOrEmpty(_Device.Mqtt_ClientId))
                {
                    options.ClientId = _Device.Mqtt_ClientId.ToString();
                }

                // The broker publishes Mqtt_LWT_Payload on this topic if the client drops without
                // a clean disconnect. Mqtt_LWT_KeepAlive becomes the MQTT 5 will delay interval in
                // seconds, and the QoS is cast straight from the device's integer setting.
                if (!string.IsNullOrEmpty(_Device.Mqtt_LWT_Topic))
                {
                    options.WillTopic = _Device.Mqtt_LWT_Topic;
                    options.WillQualityOfServiceLevel = (MqttQualityOfServiceLevel)_Device.Mqtt_LWT_QOS;
                    options.WillRetain = _Device.Mqtt_LWT_Retain;
                    options.WillDelayInterval = (uint)_Device.Mqtt_LWT_KeepAlive;
                    options.WillPayloadFormatIndicator = MqttPayloadFormatIndicator.CharacterData;
                    options.WillPayload = System.Text.Encoding.UTF8.GetBytes(_Device.Mqtt_LWT_Payload);
                }

                MqttClientConnectResult connection = await mqttClient.ConnectAsync(options, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("MQTT Connection Exception: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Rejects a name mismatch or a missing server certificate outright, then rebuilds the
        /// chain with revocation checks off and wrong key usage ignored. If the build fails, any
        /// chain status other than UntrustedRoot rejects. Otherwise the certificate passes only if
        /// an element flagged UntrustedRoot equals the configured CA certificate. Example: a broker
        /// signed by a private CA that is absent from the system store but set as MqttCACertPath
        /// yields only UntrustedRoot, its root matches, and true is returned.
        /// </summary>
        private bool ValidateCertificate(MqttClientCertificateValidationEventArgs context)
        {
            if ((context.SslPolicyErrors & (System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch | System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
            {
                Logging.Logging.getLoggingInstance().printOut("Certificate validation failed: " + context.SslPolicyErrors, false);
                return false;
            }
            // Zertifikatskette validieren
            X509Chain chain = context.Chain;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreWrongUsage;  // Ignorieren von nicht passender Verwendung (Purpose)
            chain.ChainPolicy.VerificationTime = DateTime.Now;

            // Versuch, die Zertifikatskette zu erstellen
            if (!chain.Build(context.Certificate as X509Certificate2))
            {
                // Überprüfen, ob die UntrustedRoot-Fehlermeldung vorhanden ist
                foreach (var chainStatus in context.Chain.ChainStatus)
                {
                    // A single non-UntrustedRoot status rejects the chain, even when UntrustedRoot
                    // is also present.
                    if (chainStatus.Status != X509ChainStatusFlags.UntrustedRoot)
                    {
                        // Wenn nicht UntrustedRoot, dann ist es ein anderer Fehler
                        Logging.Logging.getLoggingInstance().printOut("Certificate validation failed: " + chainStatus.StatusInformation, false);
                        return false;
                    }
                }

                // Suche nach dem CA-Zertifikat in der Kette
                for (var certificateEnumerator = context.Chain.ChainElements.GetEnumerator(); certificateEnumerator.MoveNext();)
                {
                    System.Security.Cryptography.X509Certificates.X509ChainElement chainElement = certificateEnumerator.Current;
                    foreach (System.Security.Cryptography.X509Certificates.X509ChainStatus chainStatus in chainElement.ChainElementStatus)
                    {
                        if (chainStatus.Status == X509ChainStatusFlags.UntrustedRoot)
                        {
                            // X509Certificate.Equals compares issuer name and serial number, so a
                            // certificate is accepted when it matches the configured CA on those
                            // fields.
                            if (chainElement.Certificate.Equals(mqttCACertificate))
                                return true;
                        }
                    }
                }
                return false;
            }
            return true;  // Zertifikatskette ist gültig
        }

        /// <summary>
        /// Rebuilds the chain from its first element and prints each element's subject to the
        /// console if the build fails; any exception yields false.
        /// </summary>
        private bool ValidateCertificateChain(X509Chain chain)
        {
            try
            {
                bool isValid = chain.Build(chain.ChainElements[0].Certificate);
                if (!isValid)
                {
                    foreach (System.Security.Cryptography.X509Certificates.X509ChainElement element in chain.ChainElements)
                    {
                        Console.WriteLine("Zertifikatskettenglied: " + element.Certificate.Subject);
                    }
                }
                return isValid;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler bei der Zertifikatskette: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// While running, this blocks the event thread for 4 seconds and then runs a full connect
        /// again with the same client and freshly built options; once stopped it does nothing.
        /// </summary>
        private Task MqttClient_Disconnected(MqttClientDisconnectedEventArgs arg)
        {
            if (isRunning)
            {
                Logging.Logging.getLoggingInstance().printOut("Disconnected received... ", false);
                Thread.Sleep(4000); // give some time before reconnect
                return ConnectMqttServerAsync();
            }
            return null;
        }

        /// <summary>
        /// Publishes the connect payload on the last-will topic first, so subscribers see the
        /// device online; retain and QoS follow the device settings. Subscriptions are then sent
        /// again on every connect, which re-establishes them for the new session.
        /// </summary>
        private async Task MqttClient_Connected(MqttClientConnectedEventArgs arg)
        {
            Logging.Logging.getLoggingInstance().printOut("Connected received... ", false);
            // first we set the LWT to available
            if (!string.IsNullOrEmpty(_Device.Mqtt_LWT_Topic))
            {
                await publishMQTTValue(_Device.Mqtt_LWT_Topic, _Device.Mqtt_LWT_ConnnectPayload, false);
                if (_Device.MQTT_LWT_SendMetaTopic)
                {
                    // Example: "home/dev1/status" becomes "home/dev1/meta", and the payload is the
                    // last-will topic string itself. A topic without '/' makes LastIndexOf return
                    // -1, and Substring then throws ArgumentOutOfRangeException.
                    string metaTopic = _Device.Mqtt_LWT_Topic.Substring(0, _Device.Mqtt_LWT_Topic.LastIndexOf("/"));
                    metaTopic += "/meta";
                    await publishMQTTValue(metaTopic, _Device.Mqtt_LWT_Topic, false);
                }
            }
            var factory = new MqttFactory();
            var subscribeOptionsBuilder = factory.CreateSubscribeOptionsBuilder();

            foreach (string topic in _Device.MQTTSubscriptionList)
            {
                MQTTnet.Packets.MqttTopicFilter mqttTopicFilter = new MQTTnet.Packets.MqttTopicFilter() { Topic = topic };
                subscribeOptionsBuilder.WithTopicFilter(mqttTopicFilter);
            }
            await mqttClient.SubscribeAsync(subscribeOptionsBuilder.Build(), CancellationToken.None);
        }

        /// <summary>
        /// Passes the topic and raw payload bytes to the device with MessageType.Unknown, leaving
        /// the device to work out the message kind. Errors are logged together with the topic, and
        /// a ping is sent to the broker after every received message.
        /// </summary>
        private Task MqttClient_ApplicationMessageReceived(MqttApplicationMessageReceivedEventArgs arg)
        {
            try
            {
                MessageType msgType = MessageType.Unknown;
                _Device.EvaluateMQTTPackage(arg.ApplicationMessage.Topic, arg.ApplicationMessage.Payload, msgType);
            }
            catch (Exception e)
            {
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Application message received with error: " + e.Message + "\n" + arg.ApplicationMessage.Topic, false);
                }
                catch (Exception) { }
            }
            return mqttClient.PingAsync(CancellationToken.None);
        }

        /// <summary>
        /// Drops the message without notice when the client isn't connected. isJson only chooses
        /// the MQTT 5 content type, and retain and QoS come from the device for every message.
        /// </summary>
        public async Task publishMQTTValue(string topic, string payload, bool isJson)
        {
            if (mqttClient.IsConnected)
            {
                string contentType = "application/json";
                if (!isJson)
                    contentType = "text/plain";
                var applicationMessage = new MqttFactory().CreateApplicationMessageBuilder()
                    .WithTopic(topic)
                    .WithPayload(payload)
                    .WithContentType(contentType)
                    .WithRetainFlag(_Device.MQTT_Retain)
                    .WithQualityOfServiceLevel((MqttQualityOfServiceLevel)_Device.MQTT_QoS)
                    .Build();

                await mqttClient.PublishAsync(applicationMessage, CancellationToken.None);
            }
        }
    }
}
