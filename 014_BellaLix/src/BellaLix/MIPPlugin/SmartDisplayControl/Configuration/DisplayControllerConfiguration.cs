/*
 * Holds the plugin's process-wide list of monitors and the controller connection settings they
 * share, and persists them as one XML document. Save builds the XML with createXmlFromConfig and
 * stores it Base64-encoded: encrypted into LocalSettings for the machine, or as a property of the
 * background plugin for a profile. Load shuts down the existing X_Display objects, empties the
 * list, reads the stored XML back through the matching path and rebuilds the monitors from it.
 * Close shuts the X_Displays down and drops the singleton, so the next Instance call builds a
 * fresh object.
 */
using BellaLix.MIPPlugin.SmartDisplayControl.Background;
using BellaLix.MIPPlugin.SmartDisplayControl.Display;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{
    public class DisplayControllerConfiguration
    {
        #region --- PRIVATE VARIABLES --- 

        private static DisplayControllerConfiguration _instance;

        /// <summary>
        /// Used only on the profile path, where machineDependingSettings is false, to load, set and
        /// save the stored property.
        /// </summary>
        private DisplayControlBackgroundPlugin _BackGroundPlugin;

        // HAuptliste der Monitor Instances
        private List<Monitor> monitorInstances = new List<Monitor>();

        /// <summary>Controller server IP (shared across all X_Displays when using proxy)</summary>
        public string ControllerIp { get; set; } = "";

        /// <summary>Controller server port (default 7911)</summary>
        public int ControllerPort { get; set; } = 7911;

        /// <summary>Controller username (shared across all X_Displays when using proxy)</summary>
        public string ControllerUser { get; set; } = "";

        /// <summary>Controller password (shared across all X_Displays when using proxy)</summary>
        public string ControllerPass { get; set; } = "";

        #endregion --- PRIVATE VARIABLES --- 

        #region --- CONSTRUCTOR ---
        /// <summary>
        /// Constructor.
        /// </summary>
        private DisplayControllerConfiguration(DisplayControlBackgroundPlugin backGroundPlugin)
        {
            _BackGroundPlugin = backGroundPlugin;
        }
        #endregion

        #region --- INSTANCE ---

        /// <summary>
        /// Sets the singleton instance of the configuration.
        /// </summary>
        public static DisplayControllerConfiguration Instance(DisplayControlBackgroundPlugin backGroundPlugin)
        {
            // Later calls return the existing object and ignore their argument, so the background
            // plugin from the first call is kept until Close resets the instance.
            if (_instance == null)
            {
                _instance = new DisplayControllerConfiguration(backGroundPlugin);
            }
            return _instance;
        }
        #endregion --- SINGLETON ---

        #region --- PROPERTIES ---

        /// <summary>
        /// Gets the instances of monitor which will be controlled by in this plugins context.
        /// </summary>
        /// <value>The monitors.</value>
        public List<Monitor> MonitorInstances
        {
            // The getter returns the live list, so callers that add or remove monitors change what
            // Save writes. The setter replaces the list outright, and Load and Close then work on
            // the replacement.
            get { return monitorInstances; }
            set { 
                monitorInstances = value; }
        }

        #endregion

        #region Save / Load Configuration

        /// <summary>
        /// Configuration storing including information about the connection to the display controller.
        /// </summary>
        /// <param name="machineDependingSettings">If true it means that current instance is for the machine (SmartClient), otherwise it is for a client profile (Administration).</param>
        internal void Save(bool machineDependingSettings)
        {                        
            // The XML is rebuilt from the in-memory state on every save, so a monitor removed from
            // the list is also gone from the stored copy.
            XmlDocument config = createXmlFromConfig();
            WriteConfigurationData(config, machineDependingSettings);
        }

        /// <summary>
        /// Configuration storing including information about the connection to the display controller.
        /// </summary>
        /// <param name="settings">The settings.</param>
        private void WriteConfigurationData(XmlDocument settings, bool machineDependingSettings)
        {
            if (machineDependingSettings)
            {
                // On the machine path the XML text is Base64-encoded, wrapped in a SecureString,
                // DPAPI-encrypted by SecureThings and Base64-encoded again.
                // readConfigurationDataNode undoes these steps in reverse order.
                String encryptedConfiguration = SecureThings.EncryptString(SecureThings.ToSecureString(Base64Encode( settings.OuterXml)));
                // MachineDependent is set true first because SaveLocalSettings deletes the
                // settings file instead of writing it when that flag is false.
                LocalSettings.Instance.MachineDependent = true;
                LocalSettings.Instance.DisplayInstancesConfiguration = encryptedConfiguration;
                LocalSettings.Instance.SaveLocalSettings();
            }
            else
            {
                // Save DisplayInstancesConfiguration.
                _BackGroundPlugin.LoadProperties(true);
                // The profile copy is only Base64-encoded, with none of the encryption used on the
                // machine path.
                _BackGroundPlugin.SetProperty("DisplayInstancesConfiguration", Base64Encode( settings.OuterXml));
                _BackGroundPlugin.SaveProperties(true);
            }
        }

        /// <summary>
        /// XML settings for the display configuration.
        /// </summary>
        /// <returns>XmlDocument with all display settings.</returns>
        private XmlDocument createXmlFromConfig()
        {
            // The root element DisplayControllerConfiguration carries the controller attributes
            // and one DisplayDefinition child per monitor, in list order.
            XmlDocument driver = new XmlDocument();
            XmlElement driverNode = driver.CreateElement("DisplayControllerConfiguration");

            // Controller-level settings (shared across all X_Displays when using proxy)
            driverNode.SetAttribute("controllerIp", ControllerIp ?? "");
            // A zero or negative port is written as 7911, the same fallback that
            // createConfigurationFromXml applies to a missing or unparsable value.
            driverNode.SetAttribute("controllerPort", (ControllerPort > 0 ? ControllerPort : 7911).ToString());
            driverNode.SetAttribute("controllerUser", ControllerUser ?? "");
            driverNode.SetAttribute("controllerPass", ControllerPass ?? "");

            foreach (Monitor monitor in monitorInstances)
            {
                XmlElement displayNode = driver.CreateElement("DisplayDefinition");
                // The type is stored as the enum's integer value, which the loader casts back, so
                // the saved numbers depend on the DisplayType values staying fixed.
                displayNode.SetAttribute("type", ((int)monitor.Type).ToString());
                displayNode.SetAttribute("displayid", monitor.Id.ToString());
                displayNode.SetAttribute("name", monitor.Name ?? "");
                displayNode.SetAttribute("screenindex", monitor.SystemScreenIndex.ToString());
                displayNode.SetAttribute("columnindex", monitor.MonitorIndexColumn.ToString());
                displayNode.SetAttribute("rowindex", monitor.MonitorIndexRow.ToString());
                // bool.ToString writes True or False, which bool.Parse and bool.TryParse read
                // back.
                displayNode.SetAttribute("visible", monitor.MonitorVisible.ToString());

                // Only Smart_X_Display entries get connection and permission attributes; other
                // types keep just identity, position and visibility.
                if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                {
                    X_Display xDisplay = (X_Display)monitor;
                    // When proxy is enabled, the Controller settings are stored instead of the
                    // per-display address/port/user/pass.
                    string effectiveAddress = xDisplay.UseControllerProxy && !string.IsNullOrWhiteSpace(ControllerIp)
                        ? ControllerIp
                        : (xDisplay.MonitorIp ?? "");
                    // With the proxy flag set, the port always comes from the controller, or 7911
                    // if that port is not positive. Without it, the display's own port is used, or
                    // 4040 if not positive. Unlike the address, the port does not fall back to the
                    // display's value when the controller setting is empty. Examples: proxy with
                    // ControllerPort 0 writes 7911, and no proxy with MonitorPort 0 writes 4040.
                    int effectivePort = xDisplay.UseControllerProxy
                        ? (ControllerPort > 0 ? ControllerPort : 7911)
                        : (xDisplay.MonitorPort > 0 ? xDisplay.MonitorPort : 4040);
                    // User and password follow the same proxy choice, and null is written as
                    // empty.
                    string effectiveUser = xDisplay.UseControllerProxy ? (ControllerUser ?? "") : (xDisplay.User ?? "");
                    string effectivePass = xDisplay.UseControllerProxy ? (ControllerPass ?? "") : (xDisplay.Password ?? "");

                    displayNode.SetAttribute("address", effectiveAddress);
                    displayNode.SetAttribute("port", effectivePort.ToString());
                    // With the proxy flag set, isssl and useauth are written as True whatever the
                    // display's own flags are; the loader forces the same two values when isrc is
                    // also true.
                    displayNode.SetAttribute("isssl", (xDisplay.UseControllerProxy || xDisplay.IsSSL).ToString());
                    displayNode.SetAttribute("isrc", xDisplay.IsSmartRC.ToString());
                    displayNode.SetAttribute("useauth", (xDisplay.UseControllerProxy || xDisplay.UseAuthentication).ToString());
                    displayNode.SetAttribute("user", effectiveUser);
                    displayNode.SetAttribute("pass", effectivePass);
                    // The framerate, indicator and keep-aspect flags are written as well, so Load
                    // restores each of them as saved.
                    displayNode.SetAttribute("showHeader", xDisplay.AllowShowHeader.ToString());
                    displayNode.SetAttribute("showCameraName", xDisplay.AllowShowCameraName.ToString());
                    displayNode.SetAttribute("showFPS", xDisplay.AllowShowFramerate.ToString());
                    displayNode.SetAttribute("showIndicator", xDisplay.AllowShowIndcator.ToString());
                    displayNode.SetAttribute("switchFullscreen", xDisplay.AllowSwitchFullScreen.ToString());
                    displayNode.SetAttribute("keepAspect", xDisplay.AllowSwitchKeepAspect.ToString());
                    displayNode.SetAttribute("switchBorder", xDisplay.AllowSwitchBorder.ToString());
                    displayNode.SetAttribute("audioOnOff", xDisplay.AllowAudioOnOff.ToString());
                    displayNode.SetAttribute("changeViews", xDisplay.AllowChangeViews.ToString());
                    displayNode.SetAttribute("sendEmptyView", xDisplay.AllowSendEmptyView.ToString());
                    // playbackShift is written as an integer; the loader uses 20 when the
                    // attribute is absent.
                    displayNode.SetAttribute("playbackShift", xDisplay.PlaybackShiftDefault.ToString());
                    displayNode.SetAttribute("allowRemoteControl", xDisplay.AllowRemoteControl.ToString());
                    displayNode.SetAttribute("useProxy", xDisplay.UseControllerProxy.ToString());
                    displayNode.SetAttribute("targetInstance", xDisplay.TargetControllerInstance ?? "");
                }

                driverNode.AppendChild(displayNode);
            }

            // With an empty monitor list, the document holds only the root element and its
            // controller attributes.
            driver.AppendChild(driverNode);
            return driver;
        }

        /// <summary>
        /// Loads the config.
        /// </summary>
        internal void Load(bool machineDependingSettings)
        {
            // Shut down all existing X_Displays and flag them for recreation
            // so that they can be recreated with the new settings.
            for (int i = 0; i < monitorInstances.Count; i++)
            {
                Monitor mon = monitorInstances[i];
                if (mon.Type == Monitor.DisplayType.Smart_X_Display)
                {
                    mon.Initialized = false; // always flag for recreation
                    ((X_Display)mon).shutDown();
                }
            }
            // The list is emptied before anything is read, so a missing or unreadable stored
            // configuration leaves no monitors at all rather than the previous ones.
            monitorInstances.Clear();

            // A null result, from an empty profile property or from any exception while reading,
            // skips the rebuild, and the controller properties keep their current values.
            XmlNode configNode = readConfigurationDataNode(machineDependingSettings);

            if (configNode != null)
                createConfigurationFromXml(configNode);
        }

        private void createConfigurationFromXml(XmlNode driverNode)
        {
            monitorInstances.Clear();

            if (driverNode == null) return;

            // The node passed in is the whole XmlDocument, so the root element is found as its
            // direct child by name; a document with a different root yields no monitors.
            XmlNode configRoot = driverNode.SelectSingleNode("DisplayControllerConfiguration");
            if (configRoot == null) return;

            // Load controller-level settings
            ControllerIp = configRoot.Attributes["controllerIp"]?.InnerText ?? "";
            int parsedCtrlPort;
            // Need this due to setting errors in properties fields
            if (!int.TryParse(configRoot.Attributes["controllerPort"]?.InnerText, out parsedCtrlPort) || parsedCtrlPort <= 0)
                parsedCtrlPort = 7911;
            // Examples: "abc", "0" or "-5" all become 7911, while "8000" stays 8000. After this,
            // ControllerPort is always positive.
            ControllerPort = parsedCtrlPort;
            ControllerUser = configRoot.Attributes["controllerUser"]?.InnerText ?? "";
            ControllerPass = configRoot.Attributes["controllerPass"]?.InnerText ?? "";

            // The controller settings are already applied before the display definitions are read.
            XmlNodeList displayNodes = configRoot.SelectNodes("DisplayDefinition");
            if (displayNodes == null) return;

            foreach (XmlNode displayNode in displayNodes)
            {
                // These base attributes are parsed strictly. If type, displayid, screenindex,
                // columnindex, rowindex or visible is missing or badly formed, an exception is
                // thrown out of Load, and the monitors parsed before that entry stay in the list.
                // Only name may be missing.
                Monitor.DisplayType monitorType = (Monitor.DisplayType)int.Parse(displayNode.Attributes["type"].InnerText);
                Guid monitorId = Guid.Parse(displayNode.Attributes["displayid"].InnerText);
                string name = displayNode.Attributes["name"]?.InnerText ?? "";
                int screenIndex = int.Parse(displayNode.Attributes["screenindex"].InnerText);
                int columnIndex = int.Parse(displayNode.Attributes["columnindex"].InnerText);
                int rowIndex = int.Parse(displayNode.Attributes["rowindex"].InnerText);
                bool visible = bool.Parse(displayNode.Attributes["visible"].InnerText);

                if (monitorType == Monitor.DisplayType.Smart_X_Display)
                {
                    bool xDisplayUseProxy = false;
                    // TryParse sets its out value to false when parsing fails, so unreadable
                    // useProxy text ends as false, the same as a missing attribute.
                    if (displayNode.Attributes["useProxy"] != null) bool.TryParse(displayNode.Attributes["useProxy"].InnerText, out xDisplayUseProxy);
                    string xDisplayTargetInstance = displayNode.Attributes["targetInstance"]?.InnerText ?? "";

                    // Default for isRC used in port fallback below; SmartRC defaults to true
                    bool isRC = true;
                    // The true default holds only when the attribute is absent: present but
                    // unparsable text makes TryParse write false. The same applies to isssl below.
                    if (displayNode.Attributes["isrc"] != null) bool.TryParse(displayNode.Attributes["isrc"].InnerText, out isRC);

                    bool isSSL = true;
                    if (displayNode.Attributes["isssl"] != null) bool.TryParse(displayNode.Attributes["isssl"].InnerText, out isSSL);

                    bool useAuth = false;
                    if (displayNode.Attributes["useauth"] != null) bool.TryParse(displayNode.Attributes["useauth"].InnerText, out useAuth);

                    string address = displayNode.Attributes["address"]?.InnerText ?? "";

                    int port = 4040;
                    int parsedPort;
                    if (displayNode.Attributes["port"] != null && int.TryParse(displayNode.Attributes["port"].InnerText, out parsedPort) && parsedPort > 0)
                    {
                        port = parsedPort;
                    }
                    else
                    {
                        // Fallback when port is missing, unparsable or not positive: useProxy true
                        // takes ControllerPort, otherwise isrc true gives 4040 and isrc false
                        // gives 19770.
                        port = xDisplayUseProxy ? ControllerPort : (isRC ? 4040 : 19770);
                    }

                    string user = displayNode.Attributes["user"]?.InnerText ?? "";
                    string pass = displayNode.Attributes["pass"]?.InnerText ?? "";

                    // When proxy is used, override with Controller settings for authentication
                    if (xDisplayUseProxy && isRC)
                    {
                        // The override needs both proxy and isrc. A blank controller address, user
                        // or password keeps the display's own value, while the port, SSL and
                        // authentication are always replaced.
                        if (!string.IsNullOrWhiteSpace(ControllerIp)) address = ControllerIp;
                        port = ControllerPort > 0 ? ControllerPort : 7911;
                        isSSL = true;
                        useAuth = true;
                        if (!string.IsNullOrWhiteSpace(ControllerUser)) user = ControllerUser;
                        if (!string.IsNullOrWhiteSpace(ControllerPass)) pass = ControllerPass;
                    }

                    // GetBoolAttr turns a missing or unreadable permission attribute into true, so
                    // such a display gets each feature allowed.
                    bool showHeader = GetBoolAttr(displayNode, "showHeader", true);
                    bool showCameraName = GetBoolAttr(displayNode, "showCameraName", true);
                    bool showFPS = GetBoolAttr(displayNode, "showFPS", true);
                    bool showIndicator = GetBoolAttr(displayNode, "showIndicator", true);
                    bool switchFullscreen = GetBoolAttr(displayNode, "switchFullscreen", true);
                    bool keepAspect = GetBoolAttr(displayNode, "keepAspect", true);
                    bool switchBorder = GetBoolAttr(displayNode, "switchBorder", true);
                    bool audioOnOff = GetBoolAttr(displayNode, "audioOnOff", true);
                    bool changeViews = GetBoolAttr(displayNode, "changeViews", true);
                    bool sendEmptyView = GetBoolAttr(displayNode, "sendEmptyView", true);
                    bool allowRemoteControl = GetBoolAttr(displayNode, "allowRemoteControl", true);
                    int playbackShift = 20;
                    // Present but non-integer playbackShift text becomes 0, not 20, because
                    // TryParse writes 0 to its out value when it fails.
                    if (displayNode.Attributes["playbackShift"] != null)
                        int.TryParse(displayNode.Attributes["playbackShift"].InnerText, out playbackShift);

                    // The constructor receives the resolved connection values; the proxy flag, the
                    // target and the permissions are set afterward as properties.
                    X_Display xDisplay = new X_Display(monitorType, name, monitorId, screenIndex, columnIndex, rowIndex, visible, address, port, isRC, isSSL, useAuth, user, pass);
                    xDisplay.UseControllerProxy = xDisplayUseProxy;
                    xDisplay.TargetControllerInstance = xDisplayTargetInstance;
                    // For a proxied display, the status shows the controller address and port on
                    // one line and the target instance and screen index on the next.
                    if (xDisplayUseProxy && isRC)
                        xDisplay.StatusMessage = string.Format("Connecting via Controller ({0}:{1})\nTarget: {2} / M: {3}",
                            address, port, xDisplayTargetInstance, screenIndex);
                    xDisplay.AllowShowHeader = showHeader;
                    xDisplay.AllowShowCameraName = showCameraName;
                    xDisplay.AllowShowFramerate = showFPS;
                    xDisplay.AllowShowIndcator = showIndicator;
                    xDisplay.AllowSwitchFullScreen = switchFullscreen;
                    xDisplay.AllowSwitchKeepAspect = keepAspect;
                    xDisplay.AllowSwitchBorder = switchBorder;
                    xDisplay.AllowAudioOnOff = audioOnOff;
                    xDisplay.AllowChangeViews = changeViews;
                    xDisplay.AllowSendEmptyView = sendEmptyView;
                    xDisplay.PlaybackShiftDefault = playbackShift;
                    xDisplay.AllowRemoteControl = allowRemoteControl;
                    monitorInstances.Add(xDisplay);
                }
                else
                {
                    // Non-X types are rebuilt from identity, position and visibility only.
                    monitorInstances.Add(new Monitor(monitorType, name, monitorId, screenIndex, columnIndex, rowIndex, visible));
                }
            }
        }

        /// <summary>
        /// Unlike the inline TryParse calls, this returns the default for unreadable text as well
        /// as for a missing attribute; "yes", for example, gives defaultVal.
        /// </summary>
        private static bool GetBoolAttr(XmlNode node, string attrName, bool defaultVal)
        {
            bool result;
            if (node.Attributes[attrName] != null && bool.TryParse(node.Attributes[attrName].InnerText, out result))
                return result;
            return defaultVal;
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <returns>The config data as XML.</returns>        
        private XmlNode readConfigurationDataNode(bool machineDependingSettings)
        {
            try
            {
                if (machineDependingSettings)
                {                    
                    // The settings file is reloaded so the value read is the one on disk. If
                    // decryption fails, DecryptString gives an empty SecureString, which decodes
                    // to empty text that LoadXml rejects, and the catch turns that into null.
                    LocalSettings.Instance.LoadLocalSettings();
                    var tmpStrData = Base64Decode(SecureThings.ToInsecureString(SecureThings.DecryptString( LocalSettings.Instance.DisplayInstancesConfiguration)));
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(tmpStrData);
                    return xmlDocument;
                }
                else
                {
                    _BackGroundPlugin.LoadProperties(true);
                    var encodedData = ((PropertyClass)_BackGroundPlugin).GetProperty("DisplayInstancesConfiguration");
                    // An empty or missing property gives null without any parsing.
                    if (String.IsNullOrEmpty(encodedData))
                        return null;
                    var decodedData = Base64Decode(encodedData);
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(decodedData);
                    return xmlDocument;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as bad Base64 or malformed XML, makes Load treat the
                // configuration as absent.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Closes this instance.
        /// Get's called when the MIP sdktool closes. The global configuration instance that allover access need will 
        /// be resetted for the next usage.
        /// </summary>
        public static void Close()
        {
            if (_instance != null)
            {
                // Each X_Display is shut down before the list is emptied; when no instance exists,
                // Close does nothing.
                for (int i = 0; i < _instance.monitorInstances.Count; i++)
                {
                    if (_instance.monitorInstances[i] is X_Display xDisplay)
                    {
                        xDisplay.shutDown();
                    }
                }

                _instance.monitorInstances.Clear();
                // The next Instance call creates a new object with the background plugin passed to
                // it.
                _instance = null;
            }
        }


        /// <summary>
        /// Encodes the text as UTF-8 bytes in Base64, and Base64Decode reverses it. A null argument
        /// throws here.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            // Text that is not valid Base64 throws FormatException; when called from
            // readConfigurationDataNode, that exception is caught there.
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
