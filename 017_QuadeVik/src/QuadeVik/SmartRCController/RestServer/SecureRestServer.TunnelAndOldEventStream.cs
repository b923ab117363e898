using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.StatusAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using SELRANO.BrateVik.Common;
using SELRANO.BrateVik.Common.Tunnel;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Background.AlarmDispatcherBackround;
using QuadeVik.SmartRCController.Background.AlarmScenarioBackground;
using FQID = VideoOS.Platform.FQID;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        private async Task HandleTunnelHandshakeAsync(TcpClient client, StreamWriter writer, Stream rawStream)
        {
            try
            {
                client.ReceiveTimeout = 0; // Permanent tunnel stream, disable socket IO timeout
                client.SendTimeout = 15000;

                await writer.WriteLineAsync("HTTP/1.1 200 OK");
                await writer.WriteLineAsync("Upgrade: SmartRCTunnel/1.0");
                await writer.WriteLineAsync("Connection: Upgrade");
                await writer.WriteLineAsync();
                await writer.FlushAsync();

                // Read the initial register frame
                using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    TunnelFrame regFrame = await SELRANO.BrateVik.Common.Tunnel.SmartRCTunnelProtocol.ReadFrameAsync(rawStream, cts.Token);
                    
                    if (regFrame != null && regFrame.FrameType == TunnelFrameType.RegisterRequest)
                    {
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument { XmlResolver = null };
                        doc.LoadXml(regFrame.GetPayloadAsString());
                        System.Xml.XmlNode regNode = doc.SelectSingleNode("smartrcregister");

                        if (regNode != null)
                        {
                            Guid clientReportedId;
                            Guid.TryParse(regNode.Attributes["instanceid"]?.InnerText, out clientReportedId);
                            string clientHostName = (regNode.Attributes["hostname"]?.InnerText ?? "").Trim();
                            string clientIps = regNode.Attributes["ips"]?.InnerText ?? ""; // Multiple comma-separated candidate IPs from client
                            int clientLegacyPort;
                            int.TryParse(regNode.Attributes["legacyport"]?.InnerText, out clientLegacyPort);
                            int clientMonitors;
                            int.TryParse(regNode.Attributes["monitors"]?.InnerText, out clientMonitors);
                            if (clientMonitors <= 0) clientMonitors = 1;
                            
                            if (clientLegacyPort <= 0) clientLegacyPort = 4040;
                            string[] clientIpList = clientIps.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); // Split client IPs into a list
                            
                            // Try to match existing profile or create a new one automatically
                            SmartRCControllerInstance matchedProfile = null;
                            bool configModified = false;
                            
                            lock (_migrationLock)
                            {
                                var profiles = _SmartRCControllerBackground.Config.SmartRCControllerDefinitionList;
                                
                                // 1. Match by reported ID
                                if (clientReportedId != Guid.Empty)
                                {
                                    matchedProfile = profiles.FirstOrDefault(p => p.rcControllerInstanceId == clientReportedId);
                                }
                                
                                // 2. Determine if this is a local localhost loopback connection or matches our hostname
                                string localHostName = System.Net.Dns.GetHostName();
                                System.Net.IPAddress remoteAddr = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
                                if (remoteAddr.IsIPv4MappedToIPv6)
                                {
                                    remoteAddr = remoteAddr.MapToIPv4();
                                }
                                
                                bool isLocalMachineConnection = System.Net.IPAddress.IsLoopback(remoteAddr) ||
                                                                string.Equals(clientHostName, localHostName, StringComparison.OrdinalIgnoreCase);

                                // 3. Match by hostname or loopback in IPs
                                if (matchedProfile == null)
                                {
                                    matchedProfile = profiles.FirstOrDefault(p =>
                                        (!string.IsNullOrEmpty(p.SmartRCAddress) &&
                                         ((isLocalMachineConnection &&
                                           (string.Equals(p.SmartRCAddress, "localhost", StringComparison.OrdinalIgnoreCase) ||
                                            string.Equals(p.SmartRCAddress, "127.0.0.1", StringComparison.OrdinalIgnoreCase))) ||
                                          string.Equals(p.SmartRCAddress, clientHostName, StringComparison.OrdinalIgnoreCase))));
                                    
                                    if (matchedProfile != null && !string.IsNullOrEmpty(clientHostName))
                                    {
                                        if (string.Equals(matchedProfile.SmartRCAddress, "localhost", StringComparison.OrdinalIgnoreCase) ||
                                            string.Equals(matchedProfile.SmartRCAddress, "127.0.0.1", StringComparison.OrdinalIgnoreCase))
                                        {
                                            matchedProfile.SmartRCAddress = clientHostName;
                                            configModified = true;
                                        }
                                    }
                                }
                                
                                // 4. If no match, automatically create the Host Controller definition
                                if (matchedProfile == null)
                                {
                                    Guid newId = (clientReportedId != Guid.Empty) ? clientReportedId : Guid.NewGuid();
                                    string registrationName = string.IsNullOrEmpty(clientHostName) ? (clientIpList.FirstOrDefault() ?? "0.0.0.0") : clientHostName;
                                    string registrationIp = registrationName;
                                    string profileName = !string.IsNullOrEmpty(clientHostName) ? $"SmartRC ({clientHostName})" : $"SmartRC ({registrationIp})";
                                    
                                    bool isEnabled = true;
                                    bool isLocalController = false;
                                    string userName = "";
                                    string password = "";

                                    matchedProfile = new SmartRCControllerInstance(
                                        newId,
                                        profileName,
                                        registrationIp,
                                        clientLegacyPort,
                                        isEnabled,
                                        clientMonitors,
                                        isLocalController,
                                        userName,
                                        password);
                                        
                                    profiles.Add(matchedProfile);
                                    configModified = true;
                                    Logging.Logging.getLoggingInstance().printOut($"REST API - Auto-registered new SmartRC instance '{profileName}' (ID: {newId}, Monitors: {clientMonitors})");
                                }
                                else if (clientMonitors > 0 && matchedProfile.MonitorAmount != clientMonitors)
                                {
                                    // Update the profile's monitor count in the background if the plugin scaled its monitors
                                    matchedProfile.MonitorAmount = clientMonitors;
                                    configModified = true;
                                }
                                
                                // Save configuration changes natively
                                if (configModified)
                                {
                                    try
                                    {
                                        var backgroundConfig = _SmartRCControllerBackground.Config;
                                        backgroundConfig.updateCurrentRDDisplayList();
                                        backgroundConfig.updateDeviceItemConfig();
                                        backgroundConfig.Save();
                                    }
                                    catch (Exception configEx)
                                    {
                                        Logging.Logging.getLoggingInstance().printOut($"Warning saving auto-registered SmartRC config: {configEx.Message}");
                                    }
                                }
                            }
                            
                            // Processed Acceptance Response with the actual assigned profile ID
                            string respPayload = $"<smartrcregisterresponse status=\"accepted\" assignedid=\"{matchedProfile.rcControllerInstanceId}\" />";

                            SemaphoreSlim streamLock = new SemaphoreSlim(1, 1);
                            using (var respCts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                            {
                                await SELRANO.BrateVik.Common.Tunnel.SmartRCTunnelProtocol.WriteFrameAsync(
                                    rawStream,
                                    TunnelFrame.FromString(TunnelFrameType.RegisterResponse, regFrame.CorrelationId, respPayload),
                                    streamLock, respCts.Token
                                );
                            }

                            // Update ActiveTunnelSession directly on the profile object
                            var previousSession = matchedProfile.ActiveTunnelSession;
                            var activeSession = new SmartRCTunnelSession(matchedProfile, client, rawStream);
                            matchedProfile.ActiveTunnelSession = activeSession;
                            previousSession?.Dispose();

                            // Run the outbound session loops directly in this accept task
                            await activeSession.RunSessionLoopAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("SmartRC Tunnel Handshake Error: " + ex.Message);
            }
        }

        // The rest of this file is an older stream design that calls members existing nowhere;
        // it stays out of the build (README). The handshake above is what the tunnel route serves.
#if SMARTRC_OLDER_STREAM_DESIGN

        // EventStreaming
        private void SaveStreamMessage(string streamName, object payloadData, ConcurrentQueue<string> messageQueue)
        {
            var message = new
            {
                type = streamName,
                data = payloadData
            };

            string jsonMessage = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.None);

            messageQueue.Enqueue(jsonMessage);
        }
        private void SaveMetadataStreamMessage(string jsonPayload, ConcurrentQueue<string> messageQueue)
        {
            SaveStreamMessage("metadatastream", JsonConvert.DeserializeObject(jsonPayload), messageQueue);
        }
        private void OnStatusOutputIO_OutputStatusChangedEvent(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.OutputStatusChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.OutputId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Output", id = e.OutputId, value = e.IsActivated ? 1 : 0 }, messageQueue);
        }
        private void OnStatusIOInput_OutputStatusChangedEvent(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.OutputStatusChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.OutputId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Input", id = e.OutputId, value = e.IsActivated ? 1 : 0 }, messageQueue);
        }

        private void OnStatusCamera_OnCurrentRecordingStatus(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.RecordingStatusOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_Recording", id = e.CameraId, value = e.RecordingStatus ? 1 : 0 }, messageQueue);
        }

        private void OnStatusCamera_OnCurrentErrorStatus(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.ErrorStatusOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_Error", id = e.CameraId, value = e.HasError ? -1 : 1 }, messageQueue);
        }

        private void OnStatusCamera_OnCurrentLiveStatus(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.LiveRequestOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_Live", id = e.CameraId, value = e.LiveRequested ? 1 : 0 }, messageQueue);
        }
        private void OnStatusCamera_OnCurrentMotion(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.MotionStatusOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_Motion", id = e.CameraId, value = e.MotionStarted ? 1 : 0 }, messageQueue);
        }
        private void OnStatusCamera_OnCurrentPTZSession(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.PTZSessionOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_PTZ", id = e.CameraId, value = e.PTZSessionStarted ? 1 : 0 }, messageQueue);
        }
        private void OnStatusCamera_OnCurrentStartedEvent(object s, QuadeVik.SmartRCController.StatusAPI.StatusEventHandler.StartedStatusOnCameraChangedEvent e, ConcurrentQueue<string> messageQueue)
        {
            if (!ItemStatusSubscriptionBroker.IsItemSubscribed(e.CameraId))
                return;
            SaveStreamMessage("itemstatus", new { type = "Camera_Started", id = e.CameraId, value = e.Started ? 1 : 0 }, messageQueue);
        }
        private void OnStatusAbstractItemStateChanged(object sender, EventArgs e, ConcurrentQueue<string> messageQueue)
        {
            string idStr = sender as string;
            Guid id;
            if (idStr != null && ItemStatusSubscriptionBroker.IsItemSubscribed(idStr) && Guid.TryParse(idStr, out id))
            {
                VideoOS.Platform.Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, SmartRCControllerDefinition.SmartAbstractItemKind);
                if (item != null)
                {
                    System.Drawing.Image iconImage = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                    string iconBase64 = ConvertImageToBase64(iconImage);
                    int stateVal = EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(item);
                    var menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(item);
                    List<string> menuTexts = new List<string>();
                    if (menuItems != null)
                    {
                        foreach (var m in menuItems)
                        {
                            menuTexts.Add(m.Text);
                        }
                    }
                    SaveStreamMessage("itemstatus", new { type = "AbstractItem", id = idStr, value = stateVal, iconbase64 = iconBase64, contextMenu = menuTexts }, messageQueue);
                }
            }
        }
        private void OnStatusDeviceIOOutput_OutputStatusChangedEvent(object sender, EventArgs e, ConcurrentQueue<string> messageQueue)
        {
            string idStr = sender as string;
            Guid id;
            if (idStr != null && ItemStatusSubscriptionBroker.IsItemSubscribed(idStr) && Guid.TryParse(idStr, out id))
            {
                VideoOS.Platform.Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, SmartRCControllerDefinition.SmartIODeviceOutputKind);
                if (item != null)
                {
                    System.Drawing.Image iconImage = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                    string iconBase64 = ConvertImageToBase64(iconImage);
                    int stateVal = EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(item);
                    var menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(item);
                    List<string> menuTexts = new List<string>();
                    if (menuItems != null)
                    {
                        foreach (var m in menuItems)
                        {
                            menuTexts.Add(m.Text);
                        }
                    }
                    SaveStreamMessage("itemstatus", new { type = "DeviceIOOutput", id = idStr, value = stateVal, iconbase64 = iconBase64, contextMenu = menuTexts }, messageQueue);
                }
            }
        }
        private void OnStatusDeviceIOInput_OutputStatusChangedEvent(object sender, EventArgs e, ConcurrentQueue<string> messageQueue)
        {
            string idStr = sender as string;
            Guid id;
            if (idStr != null && ItemStatusSubscriptionBroker.IsItemSubscribed(idStr) && Guid.TryParse(idStr, out id))
            {
                VideoOS.Platform.Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, SmartRCControllerDefinition.SmartIODeviceInputKind);
                string base64 = null;
                if (item != null)
                {
                    System.Drawing.Image iconImage = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                    base64 = ConvertImageToBase64(iconImage);
                }
                SaveStreamMessage("itemstatus", new { type = "DeviceIOInput", id = idStr, value = 1, iconbase64 = base64 }, messageQueue);
            }
        }
        private void OnAlarmArrived(VideoOS.Platform.Data.Alarm alarm, ConcurrentQueue<string> messageQueue)
        {
            Task.Run(async () =>
            {
                await Task.Delay(100);
                int queuePos = ScenarioAlarmManager.Instance.GetQueuePosition(alarm.EventHeader.ID);
                bool isActive = queuePos >= 0;
                // type: new/updated/closed
                SaveStreamMessage("alarmupdate", new
                {
                    type = "new",
                    alarm = new
                    {
                        ID = alarm.EventHeader.ID.ToString(),
                        sourceID = alarm.EventHeader.Source.FQID.ObjectId.ToString(),
                        EventHeader_Name = alarm.EventHeader.Name,
                        EventHeader_Message = alarm.EventHeader.Message,
                        sourceName = alarm.EventHeader.Source.Name,
                        EventHeader_Timestamp = alarm.EventHeader.Timestamp.ToLocalTime().ToString("o"),
                        EventHeader_PriorityName = alarm.EventHeader.PriorityName,
                        relatedCameraIds = AlarmListUpdateWatcher.Instance().ExtractRelatedCameraIds(alarm),
                        State = alarm.State,
                        isActiveScenario = isActive,
                        queuePosition = queuePos
                    }
                }, messageQueue);
            });
        }
        
        private void OnAlarmChanged(ChangedAlarmData changedData, ConcurrentQueue<string> messageQueue)
        {
            VideoOS.Platform.Data.Alarm updatedAlarm = AlarmListUpdateWatcher.Instance().getAlarm(changedData.AlarmId);
            if (updatedAlarm != null)
            {
                int queuePos = ScenarioAlarmManager.Instance.GetQueuePosition(updatedAlarm.EventHeader.ID);
                bool isActive = queuePos >= 0;
                var statusStr = updatedAlarm.State == 11 ? "closed" : "updated"; // 11 = Closed since Enum AlarmStateEnum is not public
                SaveStreamMessage("alarmupdate", new
                {
                    type = statusStr,
                    alarm = new
                    {
                        ID = updatedAlarm.EventHeader.ID.ToString(),
                        sourceID = updatedAlarm.EventHeader.Source.FQID.ObjectId.ToString(),
                        EventHeader_Name = updatedAlarm.EventHeader.Name,
                        EventHeader_Message = updatedAlarm.EventHeader.Message,
                        sourceName = updatedAlarm.EventHeader.Source.Name,
                        EventHeader_Timestamp = updatedAlarm.EventHeader.Timestamp.ToLocalTime().ToString("o"),
                        EventHeader_PriorityName = updatedAlarm.EventHeader.PriorityName,
                        relatedCameraIds = AlarmListUpdateWatcher.Instance().ExtractRelatedCameraIds(updatedAlarm),
                        State = updatedAlarm.State,
                        isActiveScenario = isActive,
                        queuePosition = queuePos
                    }
                }, messageQueue);
            }
            else
            {
                SaveStreamMessage("alarmupdate", new
                {
                    type = "closed",
                    alarm = new
                    {
                        ID = changedData.AlarmId.ToString()
                    }
                }, messageQueue);
            }
        }

        private void RegisterStatusEventHandler(ConcurrentQueue<String> messageQueue)
        {
            StatusExtension pluginInstance =
                SmartRCControllerDefinition.getSmartRCControllerDefinition().PluginInstanceOrNull as StatusExtension;

            if (pluginInstance == null)
            {
                throw new Exception("Internal Component in different Version");
            }

            EventServerClientService eventServerClient = pluginInstance.EventServerClientService;

            // --------  SDK with Single-Server with Event ------- //
            pluginInstance.Status.OutputStatusChangedEvent += (s, e) => OnStatusOutputIO_OutputStatusChangedEvent(s, e, messageQueue);
            pluginInstance.Status.IOInputEventStatusChangedEvent += (s, e) => OnStatusIOInput_OutputStatusChangedEvent(s, e, messageQueue);
            pluginInstance.Status.OnCurrentRecordingStatus += (s, e) => OnStatusCamera_OnCurrentRecordingStatus(s, e, messageQueue);
            pluginInstance.Status.OnCurrentErrorStatus += (s, e) => OnStatusCamera_OnCurrentErrorStatus(s, e, messageQueue);
            pluginInstance.Status.OnCurrentLiveStatus += (s, e) => OnStatusCamera_OnCurrentLiveStatus(s, e, messageQueue);
            pluginInstance.Status.OnCurrentMotion += (s, e) => OnStatusCamera_OnCurrentMotion(s, e, messageQueue);
            pluginInstance.Status.OnCurrentPTZSession += (s, e) => OnStatusCamera_OnCurrentPTZSession(s, e, messageQueue);
            pluginInstance.Status.OnCurrentStartedEvent += (s, e) => OnStatusCamera_OnCurrentStartedEvent(s, e, messageQueue);

            eventServerClient.MetadataStreamingMessageReceived += (s, p) => SaveMetadataStreamMessage(p, messageQueue);
            // -------- End SDK with Single-Server with Event ------- //

            // --------  SDK with Multi-Server (FailOver or Not) with Event ------- //
            EventServerMapServiceMultiServer.Instance.registerStatusAbstractItemStateChangedMultiServer((s, e) => OnStatusAbstractItemStateChanged(s, e, messageQueue));
            EventServerMapServiceMultiServer.Instance.registerStatusDeviceIOOutput_OutputStatusChangedEventMultiServer((s, e) => OnStatusDeviceIOOutput_OutputStatusChangedEvent(s, e, messageQueue));
            EventServerMapServiceMultiServer.Instance.registerStatusDeviceIO_InputStatusChangedEventMultiServer((s, e) => OnStatusDeviceIOInput_OutputStatusChangedEvent(s, e, messageQueue));
            EventServerMapServiceMultiServer.Instance.registerStatusIOInput_OutputStatusChangedEventMultiServer((s, e) => OnStatusIOInput_OutputStatusChangedEvent(s, e, messageQueue));
            // ------- End  SDK with Multi-Server (FailOver or Not) with Event ------- //

            // --------  SDK Alarm with Event ------- //
            AlarmListUpdateWatcher.Instance().registerAlarmNewListener(alarm => OnAlarmArrived(alarm, messageQueue));
            AlarmListUpdateWatcher.Instance().registerAlarmChanged(arg => OnAlarmChanged(arg, messageQueue));
            // --------  End of SDK Alarm with Event ------- //
        }
#endif
    }
}
