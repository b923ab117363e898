/*
 * Holds the settings of one alert view item, converts them to and from an XML string, and tells
 * the map plugin through AlertMessages.sendAlertConfig which alerts it should show. The
 * constructor fills defaults, marks the map plugin as detected and enabled, and then, if a config
 * string is given, loads it so saved values replace those defaults. Setting IsEventServerVersion
 * to true, assigning CustomAlerts or disabling MapPluginEnabled sends a new configuration: a list
 * holding only Guid.Empty when the map plugin is enabled and detected, otherwise null.
 * SerializeViewItemConfig and DeserializeViewItemConfig lock on the instance and share the same
 * attribute names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using VideoOS.Platform;

using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using BellaLix.MIPPlugin.SmartControlRoom.MapAction;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    public class AlertViewItem
    {
        protected ControlRoomAlertViewItemUserControl alertContentHolderForm;

        protected int pullInterval;
        protected int archivedDaysBefor;
        protected int maxArchivedBefor;

        protected int alertScreenIndex;

        /// <summary>
        /// Not null after construction, but the CustomAlerts setter can replace it with any list,
        /// including null; SerializeViewItemConfig checks for null, while DeserializeViewItemConfig
        /// appends to it directly.
        /// </summary>
        protected List<CustomAlert> customAlerts;

        /// <summary>
        /// Assigned only by checkForMapPlugin, which sets it to true.
        /// </summary>
        protected bool mapPluginDetected;
        protected bool mapPluginEnabled;

        private ControlRoomAlertViewItemManager _viewItemManager;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewItemManager"></param>
        /// <param name="config"></param>
        public AlertViewItem(ControlRoomAlertViewItemManager viewItemManager, string config)
        {
            _viewItemManager = viewItemManager;
            customAlerts = new List<CustomAlert>();
            pullInterval = 2000;
            archivedDaysBefor = 1;
            maxArchivedBefor = 100;
            allowSuspendMode = false;
            mapPluginEnabled = false;
            // mapPluginDetected is true after this call, so mapPluginEnabled starts true;
            // DeserializeViewItemConfig only ever sets it to true, so it can be turned off only
            // through MapPluginEnabled.
            checkForMapPlugin();
            if (mapPluginDetected)
            {
                mapPluginEnabled = true;
            }
            alertScreenIndex = 0;

            // Loading runs after all defaults are set, so attributes that are missing or fail
            // inside their own try blocks keep these defaults.
            if (config != null)
            {
                DeserializeViewItemConfig(config);
            }
        }

        //used to start pull alarm from event server
        public event EventHandler updateForm;

        /// <summary>
        /// Event server connection setting
        /// </summary>
        public bool IsEventServerVersion
        {
            get
            {
                return isEventServerVersion;
            }
            set
            {
                isEventServerVersion = value;
                // Only a change to true sends anything; setting false stores the value silently.
                // During DeserializeViewItemConfig this runs before the mapplugin attribute is
                // read, so it uses the mapPluginEnabled value in effect before loading.
                if (isEventServerVersion)
                {
                    if (mapPluginEnabled && MapPluginDetected) //send alert to plugin if enabled
                    {
                        List<Guid> fromCameraGuids = new List<Guid>();
                        fromCameraGuids.Add(Guid.Empty);
                        AlertMessages.sendAlertConfig(fromCameraGuids);
                    }
                    else
                    {
                        if (mapPluginDetected)
                            AlertMessages.sendAlertConfig(null); //send no alerts - fore to not enabled
                    }
                }
            }
        }

        /// <summary>
        /// List of custom alerts to monitor
        /// </summary>
        public List<CustomAlert> CustomAlerts
        {
            get
            {
                return customAlerts;
            }
            set
            {
                // The list is stored by reference, so later changes the caller makes through it
                // are seen here and by SerializeViewItemConfig without any new message to the map
                // plugin.
                customAlerts = value;
                FirePropertyChangedEvent();

                //notify to map plugin if displayed
                if (mapPluginEnabled && MapPluginDetected) //send alert to plugin if enabled
                {
                    List<Guid> fromCameraGuids = new List<Guid>();
                    fromCameraGuids.Add(Guid.Empty);
                    AlertMessages.sendAlertConfig(fromCameraGuids);
                }
                else
                {
                    // With mapPluginDetected always true, this branch is reached only when
                    // mapPluginEnabled is false, and it then sends null.
                    if (mapPluginDetected)
                        AlertMessages.sendAlertConfig(null); //send no alerts - fore to not enabled
                }
            }
        }

        /// <summary>
        /// Can this view item be suspended
        /// </summary>
        public bool AllowSuspendMode
        {
            get
            {
                return allowSuspendMode;
            }
            set
            {
                allowSuspendMode = value;
            }
        }

        /// <summary>
        /// Alert pull interval in ms
        /// </summary>
        public int PullInterval
        {
            get
            {
                return pullInterval;
            }
            set
            {
                pullInterval = value;
                FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Number of days in the past to pull archived alerts
        /// </summary>
        public int ArchivedDaysBefor
        {
            get
            {
                return archivedDaysBefor;
            }
            set
            {
                archivedDaysBefor = value;
                FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Maximum number of archived alerts to pull
        /// </summary>
        public int MaxArchivedEntries
        {
            get
            {
                return maxArchivedBefor;
            }
            set
            {
                maxArchivedBefor = value;
                FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Indicates if camera alarms should be included in alert
        /// </summary>
        public bool IncludeCameraAlarms
        {
            get
            {
                return includeCameraAlarm;
            }
            set
            {
                includeCameraAlarm = value;
            }
        }

        /// <summary>
        /// Index of alert screen to use - -1 is same as coming view item
        /// </summary>
        public int AlertScreenIndex
        {
            get
            {
                return alertScreenIndex;
            }
            set
            {
                alertScreenIndex = value;
                FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Reference to active user control
        /// </summary>
        public ControlRoomAlertViewItemUserControl AlertContentHolderForm
        {
            get
            {
                return alertContentHolderForm;
            }
            set
            {
                alertContentHolderForm = value;
            }
        }

        /// <summary>
        /// Indicates that the live content thread should be stopped (view group is changed) in some way
        /// </summary>
        public bool IsLiveContentInit
        {
            get
            {
                return false;
            }
            set
            {
                isLiveContentInit = value;
            }
        }

        /// <summary>
        /// Serializes an XML string with stored info
        /// </summary>
        /// <returns></returns>
        public string SerializeViewItemConfig()
        {
            // The XmlWriter is disposed before sw.ToString(), which flushes the closing elements
            // into the StringWriter; reading sw inside the inner using could return incomplete
            // XML.
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw))
                {
                    // Shares the lock with DeserializeViewItemConfig, so a save and a load on the
                    // same instance do not interleave.
                    lock (this)
                    {
                        writer.WriteStartElement("iteminfo");
                        // Booleans are written by bool.ToString as True or False, which
                        // Boolean.Parse reads back regardless of case; mapplugin and allowsuspend
                        // are written as 1 or 0 instead.
                        writer.WriteAttributeString("eventserverconnection", isEventServerVersion.ToString());
                        writer.WriteAttributeString("pullinterval", pullInterval.ToString());

                        int showMap = 0;
                        if (mapPluginEnabled)
                        {
                            showMap = 1;
                        }

                        writer.WriteAttributeString("includecameraalarms", includeCameraAlarm.ToString());
                        writer.WriteAttributeString("mapplugin", showMap.ToString());
                        writer.WriteAttributeString("alertscreenindex", alertScreenIndex.ToString());
                        writer.WriteAttributeString("maxarchivedbefor", maxArchivedBefor.ToString());
                        writer.WriteAttributeString("archiveddaysbefor", archivedDaysBefor.ToString());

                        int suspend = 0;
                        if (allowSuspendMode)
                        {
                            suspend = 1;
                        }
                        writer.WriteAttributeString("allowsuspend", suspend.ToString());

                        // Attribute names here must match those read in DeserializeViewItemConfig;
                        // alertpriority is read back with Int32.Parse, and a value that fails to
                        // parse aborts that entry and every later one.
                        if (customAlerts != null)
                        {
                            foreach (CustomAlert custom in customAlerts)
                            {
                                writer.WriteStartElement("alertinfo");
                                writer.WriteAttributeString("alertguid", custom.AlertGuid.ToString());
                                writer.WriteAttributeString("alertgroupguid", custom.AlertGroupGuid.ToString());
                                writer.WriteAttributeString("alertcameraguid", custom.AlertCameraGuid.ToString());
                                writer.WriteAttributeString("alertgroup", custom.AlertGroup.ToString());
                                writer.WriteAttributeString("alertname", custom.AlertName.ToString());
                                writer.WriteAttributeString("alertpriority", custom.AlertPriority.ToString());
                                writer.WriteAttributeString("showpopmessage", custom.ShowPopUpMessage.ToString());
                                writer.WriteAttributeString("showpopcamera", custom.ShowPopCamera.ToString());
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// Loads the views high execution list when a saved view is loaded
        /// </summary>
        /// <param name="config"></param>
        public void DeserializeViewItemConfig(string config)
        {
            // Entries are appended to customAlerts rather than replacing it, so loading twice into
            // the same instance adds every alert twice.
            lock (this)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(config);
                    // If the root element is not iteminfo, node is null; the eventserverconnection
                    // read swallows that in its own catch, and the pullinterval read then throws
                    // into the outer catch.
                    XmlNode node = doc.SelectSingleNode("iteminfo");

                    try
                    {
                        // Goes through the property, not the field, so a true value also sends the
                        // alert configuration to the map plugin.
                        IsEventServerVersion = Boolean.Parse(node.Attributes["eventserverconnection"].InnerText);
                    }
                    catch (Exception e) { }

                    // pullinterval, mapplugin and alertscreenindex have no try of their own: a
                    // missing or non-numeric value jumps to the outer catch, skipping every later
                    // attribute and all alert entries, while values already assigned stay.
                    pullInterval = Int32.Parse(node.Attributes["pullinterval"].InnerText);

                    int showMap = Int32.Parse(node.Attributes["mapplugin"].InnerText);
                    if (showMap == 1)
                    {
                        mapPluginEnabled = true;
                    }

                    alertScreenIndex = Int32.Parse(node.Attributes["alertscreenindex"].InnerText);

                    try
                    {
                        // Both share one try, so if maxarchivedbefor fails, archiveddaysbefor is
                        // not read; a missing maxarchivedbefor leaves archivedDaysBefor at its
                        // default of 1.
                        maxArchivedBefor = Int32.Parse(node.Attributes["maxarchivedbefor"].InnerText);
                        archivedDaysBefor = Int32.Parse(node.Attributes["archiveddaysbefor"].InnerText);
                    }
                    catch (Exception e) { }

                    try
                    {
                        if (node.Attributes["includecameraalarms"] != null)
                        {
                            includeCameraAlarm = Boolean.Parse(node.Attributes["includecameraalarms"].InnerText);
                        }
                    }
                    catch (Exception e) { }

                    try
                    {
                        // Only 1 sets allowSuspendMode; 0, any other number or a missing attribute
                        // leaves the current value.
                        int val = Int32.Parse(node.Attributes["allowsuspend"].InnerText);
                        if (val == 1)
                        {
                            allowSuspendMode = true;
                        }
                    }
                    catch (Exception e) { }

                    XmlNodeList alarmNodes;
                    alarmNodes = node.SelectNodes("alertinfo");
                    if (alarmNodes != null)
                    {
                        foreach (XmlNode custOld in alarmNodes)
                        {
                            // The pop-up flags default to true when their attributes are missing;
                            // otherwise only the text true in any case gives true, so "True" gives
                            // true and "yes" gives false.
                            bool showPopMessage = true;
                            bool showPopCamera = true;

                            try
                            {
                                showPopMessage = custOld.Attributes["showpopmessage"].InnerText.ToLower().Equals("true");
                            }
                            catch (Exception e) { }

                            try
                            {
                                showPopCamera = custOld.Attributes["showpopcamera"].InnerText.ToLower().Equals("true");
                            }
                            catch (Exception e) { }

                            // The GUIDs, group, name and priority are required: a failure in any
                            // of them abandons this entry and every following one, while entries
                            // added before it remain in customAlerts.
                            Guid newGUID = new Guid(custOld.Attributes["alertguid"].InnerText);


                            customAlerts.Add(new CustomAlert(newGUID, new Guid(custOld.Attributes["alertgroupguid"].InnerText), new Guid(custOld.Attributes["alertcameraguid"].InnerText), custOld.Attributes["alertgroup"].InnerText, custOld.Attributes["alertname"].InnerText, Int32.Parse(custOld.Attributes["alertpriority"].InnerText), showPopMessage, showPopCamera));
                        }
                    }

                }
                catch (Exception e)
                {
                    //configure file may be of special type - currently only open for all
                }
            }
        }

        /// <summary>
        /// Checks if map plugin has been found
        /// </summary>
        private void checkForMapPlugin()
        {
            mapPluginDetected = true; //no check needed
        }

        /// <summary>
        /// If map plugin shold be used as content or not
        /// </summary>
        public bool MapPluginEnabled
        {
            get
            {
                return mapPluginEnabled;
            }
            set
            {
                mapPluginEnabled = value;
                if (!mapPluginEnabled)
                {
                    // Only disabling sends anything; enabling stores the value and sends nothing
                    // until IsEventServerVersion is set true or CustomAlerts is assigned.
                    if (mapPluginDetected)
                        AlertMessages.sendAlertConfig(null); //send no alerts - fore to not enabled
                }
                FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Indicates if the map plugin should be available or not - not implemented
        /// </summary>
        public bool MapPluginDetected
        {
            get
            {
                checkForMapPlugin();
                return mapPluginDetected;
            }
        }

        protected bool isLiveContentInit = false;

        private void FirePropertyChangedEvent()
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Notify forms about settings changes
        /// </summary>
        public void FireUpdateForms()
        {
            // Raises updateForm synchronously on the calling thread; with no subscribers nothing
            // happens.
            if (updateForm != null)
            {
                updateForm(this, new EventArgs());
            }
        }

        /// <summary>
        /// Test if alarm puller is running
        /// </summary>
        public bool AlarmPullerRunning
        {
            get
            {
                return alarmPullerRunning;
            }
            set
            {
                alarmPullerRunning = value;
            }
        }

        /// <summary>
        /// Save and transmit properties to plugin
        /// </summary>
        public void SaveAndTransmitProperties()
        {
            FirePropertyChangedEvent();
        }

        bool allowSuspendMode = false;
        /// <summary>
        /// Defaults to true and the constructor leaves it alone, so a config without
        /// includecameraalarms keeps camera alarms included.
        /// </summary>
        protected bool includeCameraAlarm = true;

        bool mustBeEventServerConnection = false;
        /// <summary>
        /// Pull alerts from C2 definition directly
        /// </summary>
        public bool MustBeEventServerConnection
        {
            get
            {
                return mustBeEventServerConnection;
            }
            set
            {
                mustBeEventServerConnection = value;
            }
        }

        protected bool alarmPullerRunning = true;
        /// <summary>
        /// Starts true, but the setter's messages go out only when the property is assigned, so a
        /// new instance whose config lacks eventserverconnection sends nothing from here.
        /// </summary>
        bool isEventServerVersion = true;
    }
}
