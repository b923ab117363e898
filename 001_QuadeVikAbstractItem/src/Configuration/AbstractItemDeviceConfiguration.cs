/*
 * Holds the plugin's configuration in memory as a single shared object: IO devices with their
 * output registers, SmartRC instances and SmartRC layouts, all rebuilt from one XML node read from
 * the recording server's custom settings store. LoadConfiguration reads that node and
 * createDriverPluginFromXml parses it. Save and getConfigurationBackup go the other way through
 * getConfigurationXml and writeConfigurationData, using the same element and attribute names.
 * searchForOutputToTrigger matches incoming events against each register's trigger items and
 * routes them to TriggerOutput, TriggerOutputForSpecifiedTime or ResetCounter, which find the
 * owning device by the output item's object id and hand the work to it. A background thread
 * started on load preloads rules and alarm definitions through the configuration API client, and
 * static helpers walk the platform item tree.
 */
using QuadeVik.AbstractItem.ConfigApi;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.SmartRC;
using QuadeVik.AbstractItem.Logging;
using SELRANO.Util.ServerService;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using QuadeVik.AbstractItem.Device.MQTT;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using System;
using QuadeVik.AbstractItem.Admin;
using QuadeVik.AbstractItem.Configuration;
using System.Threading;

namespace QuadeVik.AbstractItem.Configuration {
 /// <summary>
 /// Only one object is created, through Instance(), and all callers share its lists; the setters
 /// below replace a list reference outright instead of copying the contents.
 /// </summary>
 public class AbstractItemDeviceConfiguration {
  /// <summary>
  /// Created on the first call to Instance(); nothing in this class resets it afterwards.
  /// </summary>
  private static AbstractItemDeviceConfiguration instance;
  /// <summary>
  /// Set only through IsService; this class itself never reads it.
  /// </summary>
  private bool _IsService;
  /// <summary>
  /// Non-null while the preload thread runs. preLoadConfigApi sets it back to null when done, which
  /// lets a later LoadConfiguration(true) start another preload.
  /// </summary>
  private Thread confAPIThread;

  /// <summary>
  /// List of IO Devices configured in xml
  /// </summary>
  private List<IIODevice> _Devices = new List<IIODevice>();

  /// <summary>
  /// Merged by UpdateActualSmartRCInstancesConfiguration on each load, so an existing instance
  /// object stays in the list across a reload while its id is still configured.
  /// </summary>
  private List<SmartRCInstance> _SmartRCInstances = new List<SmartRCInstance>();

  /// <summary>
  /// Cleared and refilled on every load; searched by RCLayoutID in getSmartRCLayoutById.
  /// </summary>
  private List<SmartRCLayout> _SmartRCLayouts = new List<SmartRCLayout>();


  /// <summary>
  /// Exposed only through UserToSID_Dictionary; nothing in this class fills or reads it.
  /// </summary>
  private Dictionary<string, string> userToSID_Dictionary = new Dictionary<string, string>();
  /// <summary>
  /// Cache of camera items for GetItemByName, fetched once while empty and not refreshed after
  /// that.
  /// </summary>
  private List<Item> cameraItemList = new List<Item>();
  /// <summary>
  /// Flattened camera leaves built once from cameraItemList by FindAllItemsOfKind while this list
  /// is empty.
  /// </summary>
  private List<Item> cameraList = new List<Item>();

  /// <summary>
  /// Private so that Instance() is the only way to get the configuration object.
  /// </summary>
  private AbstractItemDeviceConfiguration() {

  }

  /// <summary>
  /// Builds the object on first use and loads the stored XML with reset true, which also starts the
  /// thread that preloads rules and alarm definitions.
  /// </summary>
  public static AbstractItemDeviceConfiguration Instance() {
   if (instance == null) {
    instance = new AbstractItemDeviceConfiguration();
    instance.LoadConfiguration(true);
   }
   return instance;
  }

  public List<IIODevice> Devices {
   get { return _Devices; }
   set { _Devices = value; }
  }

  public List<SmartRCInstance> SmartRCInstances {
   get { return _SmartRCInstances; }
   set { _SmartRCInstances = value; }
  }

  /// <summary>
  /// Computed on every read by summing ChannelCount over all devices, e.g. two devices with 4 and 8
  /// channels give 12; with no devices the result is 0.
  /// </summary>
  public int AmountOfChannelsUsed {
   get {
    int output = 0;
    foreach (IIODevice device in _Devices) {
     output += device.ChannelCount;
    }
    return output;
   }
  }

  /// <summary>
  /// Linear search that returns the first instance with a matching id, or null when none matches.
  /// </summary>
  internal SmartRCInstance getSmartRCInstanceById(Guid smartRCInstanceId) {
   foreach (SmartRCInstance sri in _SmartRCInstances) {
    if (sri.SmartRCInstanceId.Equals(smartRCInstanceId)) {
     return sri;
    }
   }
   return null;
  }

  /// <summary>
  /// Linear search over the layouts by RCLayoutID; returns the first match or null.
  /// </summary>
  internal SmartRCLayout getSmartRCLayoutById(Guid smartRCLayoutId) {
   foreach (SmartRCLayout srl in _SmartRCLayouts) {
    if (srl.RCLayoutID.Equals(smartRCLayoutId)) {
     return srl;
    }
   }
   return null;
  }

  public List<SmartRCLayout> SmartRCLayouts {
   get { return _SmartRCLayouts; }
   set { _SmartRCLayouts = value; }
  }

  public Dictionary<string, string> UserToSID_Dictionary {
   get { return userToSID_Dictionary; }
   set { userToSID_Dictionary = value; }
  }


  public bool IsService {
   get { return _IsService; }
   set { _IsService = value; }
  }

  /// <summary>
  /// Scans devices in list order and returns the first register whose OutputItemId equals the
  /// item's object id, or null when no loaded device owns that output.
  /// </summary>
  internal AbstractItemRegister getOutputRegisterOfItem(Item outputItem) {
   foreach (IIODevice device in _Devices) {
    foreach (AbstractItemRegister output in device.OutputRegisterList) {
     if (output.OutputItemId.Equals(outputItem.FQID.ObjectId)) {
      return output;
     }
    }
   }
   return null;
  }


  /// <summary>
  /// Matches a device by its AbstractItemId against the item's object id; returns null when the
  /// item belongs to no loaded device.
  /// </summary>
  internal IIODevice getIODeviceOfItem(Item ioDevice) {
   foreach (IIODevice output in _Devices) {
    if (output.AbstractItemId.Equals(ioDevice.FQID.ObjectId)) {
     return output;
    }
   }
   return null;
  }

  /// <summary>
  /// Sucht in der Liste der Events ob das eingegangene Event ein Trigger Event für einen der Outputs ist
  /// </summary>
  /// <param name="eventSource">Event welches empfangen wurde</param>
  public void searchForOutputToTrigger(Item eventSource, AbstractDeviceItemManager ioDeviceOutputManager) {
   // Every register of every device is checked, and the loop does not stop at a match, so one
   // event can drive several outputs.
   foreach (IIODevice device in _Devices) {
    foreach (AbstractItemRegister output in device.OutputRegisterList) {
     // The three trigger checks form an else-if chain. If the same event is set as more than one
     // trigger on a register, only the first match runs, in the order active, inactive,
     // active-for-time.
     if (output.TriggerActive != null && output.TriggerActive.FQID.EqualGuids(eventSource.FQID)) {
      // The platform lookup supplies only the FQID. The manager's own item for that FQID is what
      // gets passed on, always with the user name controller.
      Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(output.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
      Item currentFresh = ioDeviceOutputManager.GetItem(outputItem.FQID);
      TriggerOutput(currentFresh, true, "controller");
     }
     else if (output.TriggerInactive != null && output.TriggerInactive.FQID.EqualGuids(eventSource.FQID)) {
      Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(output.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
      Item currentFresh = ioDeviceOutputManager.GetItem(outputItem.FQID);
      TriggerOutput(currentFresh, false, "controller");
     }
     else if (output.TriggerActiveForTime != null && output.TriggerActiveForTime.FQID.EqualGuids(eventSource.FQID)) {
      Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(output.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
      Item currentFresh = ioDeviceOutputManager.GetItem(outputItem.FQID);
      TriggerOutputForSpecifiedTime(currentFresh, "controller");
     }
     // The counter reset is checked separately from the trigger chain, so the same event can both
     // switch a register and reset its counter.
     if (output.IsCounter && output.CounterRuleObject != null) {
      // Compared by object id alone, while the trigger checks compare whole FQIDs with EqualGuids.
      if (output.CounterRuleObject.ResetEventId.Equals(eventSource.FQID.ObjectId)) {
       Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(output.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
       Item currentFresh = ioDeviceOutputManager.GetItem(outputItem.FQID);
       ResetCounter(currentFresh, "controller");
      }
     }     
    }
   }
  }

  /// <summary>
  /// Hands the work to the device that owns the register whose OutputItemId equals the item's
  /// object id. Only the first match is used, and an item with no register does nothing.
  /// </summary>
  internal void ResetCounter(Item outputItem, string user) {
   foreach (IIODevice device in _Devices) {
    foreach (AbstractItemRegister registerItem in device.OutputRegisterList) {
     if (registerItem.OutputItemId.Equals(outputItem.FQID.ObjectId)) {
      device.ResetCounter(registerItem, outputItem, user);
      return;
     }
    }
   }
  }

  /// <summary>
  /// Uses the same first-match lookup as ResetCounter; the active flag and the user are passed to
  /// the owning device unchanged.
  /// </summary>
  internal void TriggerOutput(Item outputItem, bool active, string user) {
   foreach (IIODevice device in _Devices) {
    foreach (AbstractItemRegister registerItem in device.OutputRegisterList) {
     if (registerItem.OutputItemId.Equals(outputItem.FQID.ObjectId)) {
      device.TriggerOutput(registerItem, outputItem, active, user);
      return;
     }
    }
   }
  }

  /// <summary>
  /// Uses the same first-match lookup as TriggerOutput. No duration argument is passed, so any
  /// timing comes from the device and the register it receives.
  /// </summary>
  internal void TriggerOutputForSpecifiedTime(Item outputItem, string user) {
   foreach (IIODevice device in _Devices) {
    foreach (AbstractItemRegister registerItem in device.OutputRegisterList) {
     if (registerItem.OutputItemId.Equals(outputItem.FQID.ObjectId)) {
      device.TriggerOutputForSpecifiedTime(registerItem, outputItem, user);
      return;
     }
    }
   }
  }

  #region XML READ/WRITE

  /// <summary>
  /// Liest die Konfiguration aus dem Recording Server
  /// </summary>
  internal void LoadConfiguration(bool reset) {
   // A null node, which is what a failed read yields, leaves every list as it was.
   XmlNode driverNode = readConfigurationDataNode();
   createDriverPluginFromXml(driverNode);

   // Only a reset load starts the preload, and never while a previous preload thread is still set.
   if (reset && confAPIThread == null) {
    //all rules and alarmdefinitions are loaded initally in a thread - config API request are executed synchrpnous for 1 Minute cach timeout and can stop the whole process for initial start...
    ThreadStart start = new ThreadStart(preLoadConfigApi);
    confAPIThread = new Thread(start);
    confAPIThread.Start();
   }
  }

  /// <summary>
  /// Passwords are written as empty strings in this copy, so restoring it brings back the settings
  /// without their stored secrets.
  /// </summary>
  internal XmlDocument getConfigurationBackup() {
   return getConfigurationXml(false);
  }

  /// <summary>
  /// Writes the document as given. The in-memory lists are not reloaded here and stay as they were
  /// until LoadConfiguration runs.
  /// </summary>
  internal bool restoreConfigurationBackup(XmlDocument doc) {
   return writeConfigurationData(doc);
  }

  /// <summary>
  /// Changes the Ids of all items (devices, outputs)
  /// Can be used after restore settings so default driver output can be set automatically
  ///  --> can there only exist after initally starting the recording server with an empty driver configuration
  /// </summary>
  /// <param name="originalDoc"></param>
  public void ChangeIdsOfAllItems(XmlDocument originalDoc) {
   // Changes the passed document in place. Every device gets a new deviceitemguid and every
   // register a new outputitemid, so no id from the original survives. The root element and both
   // attributes must exist, because a missing attribute comes back as null and setting its Value
   // then throws.
   foreach (XmlNode deviceNode in originalDoc.SelectSingleNode("AbstractDeviceConfiguration").SelectNodes("device")) {
    XmlAttribute idAttribute = deviceNode.Attributes["deviceitemguid"];
    Guid id = Guid.NewGuid();
    idAttribute.Value = id.ToString();
    foreach (XmlNode registerItem in deviceNode.SelectNodes("outputregister")) {
     XmlAttribute registerAttributeID = registerItem.Attributes["outputitemid"];
     id = Guid.NewGuid();
     registerAttributeID.Value = id.ToString();
    }
   }
  }

  /// <summary>
  /// Runs on confAPIThread. Each preload has its own try, so a failure loading rules still lets
  /// alarm definitions load; errors are only logged with their message.
  /// </summary>
  private void preLoadConfigApi() {
   //preload all rules
   try {
    List<RuleBaseConfigItem> output = ConfigurationApiClient_Safe.Instance.getAllRules(true);
    Logging.Logging.getLoggingInstance().printOut("All rules preloaded: " + output.Count.ToString(), false);
   }
   catch (Exception ex) {
    Logging.Logging.getLoggingInstance().printOut("EX in getting all rules: " + ex.Message, false);
   }

   //preload all alarmdefinitions
   try {
    List<AlarmDefintionBaseConfigItem> alarmDefinitions = ConfigurationApiClient_Safe.Instance.getAllAlarmDefinitions(true);
    Logging.Logging.getLoggingInstance().printOut("All Alarmdefinitions preloaded: " + alarmDefinitions.Count.ToString(), false);
   }
   catch (Exception ex) {
    Logging.Logging.getLoggingInstance().printOut("EX in getting all Alarmdefinitions: " + ex.Message, false);
   }
   // Cleared last, after both preloads, so LoadConfiguration does not start a second preload while
   // this one is still working.
   confAPIThread = null;
  }

  /// <summary>
  /// Braucht konfig von root Node -> driverNode
  /// </summary>
  /// <param name="driverNode"></param>
  private void createDriverPluginFromXml(XmlNode driverNode) {
   // Nothing changes when there is no node, so a failed read keeps the configuration loaded
   // before.
   if (driverNode != null) {

    /* as of version 2.6.4.x -> SmartRC should no longer be used (replaced by playbackControlleRC, smartWallRC) -> but support is still available for now 
      SmartRC Instances can still be configured even though no longer will be used
     */
    #region RC Instances
    List<SmartRCInstance> newSmartRCInstanceList = new List<SmartRCInstance>();
    // Each SmartRCInstance element becomes one instance. The outer try drops the whole element
    // when a required value fails, while optional values fall back to defaults in their own try
    // blocks.
    foreach (XmlNode deviceNode in driverNode.SelectNodes("SmartRCInstance")) {
     try {
      // A missing or invalid rcinstanceid gives a fresh random id. Such an instance gets a
      // different id on every load, so the merge treats it as new each time.
      Guid instanceId = Guid.NewGuid();
      try {
       instanceId = Guid.Parse(deviceNode.Attributes["rcinstanceid"].InnerText);
      }
      catch (Exception) {
      }
      string instanceName = "";
      try {
       instanceName = deviceNode.Attributes["name"].InnerText;
      }
      catch (Exception) {
      }
      // address, port, connectionlostevent and reconnectedevent have no fallback: a missing
      // attribute or a bad number or GUID skips this instance.
      string smartRCAddress = deviceNode.Attributes["address"].InnerText;
      int smartRCPort = int.Parse(deviceNode.Attributes["port"].InnerText);
      bool isSsl = false;
      try {
       isSsl = bool.Parse(deviceNode.Attributes["isssl"].InnerText);
      }
      catch (Exception) {
      }

      bool useAuth = false;
      try {
       useAuth = bool.Parse(deviceNode.Attributes["auth"].InnerText);
      }
      catch (Exception) {
      }
      string user = string.Empty;
      try {
       user = deviceNode.Attributes["user"].InnerText;
      }
      catch (Exception) {
      }
      string pass = string.Empty;
      try {
       pass = deviceNode.Attributes["pass"].InnerText;
      }
      catch (Exception) {
      }

      Item connectionLostTrigger = null;
      Guid connectionLostEventId = Guid.Parse(deviceNode.Attributes["connectionlostevent"].InnerText);
      connectionLostTrigger = VideoOS.Platform.Configuration.Instance.GetItem(connectionLostEventId, Kind.TriggerEvent);
      Item reconnectEventTrigger = null;
      Guid reconnectEventId = Guid.Parse(deviceNode.Attributes["reconnectedevent"].InnerText);
      reconnectEventTrigger = VideoOS.Platform.Configuration.Instance.GetItem(reconnectEventId, Kind.TriggerEvent);

      SmartRCInstance newInstance = new SmartRCInstance(instanceId, instanceName, smartRCAddress, smartRCPort, isSsl, useAuth, user, pass, connectionLostTrigger, reconnectEventTrigger);
      newSmartRCInstanceList.Add(newInstance);
     }
     catch (Exception) {
      //Something wrong with the rceint, just ignore
     }
    }

    // Merged rather than replaced, so instances whose id is still present are updated in place
    // instead of being recreated.
    UpdateActualSmartRCInstancesConfiguration(newSmartRCInstanceList);

    // Layouts, unlike instances, are rebuilt from scratch on every load.
    _SmartRCLayouts.Clear();
    foreach (XmlNode layoutNode in driverNode.SelectNodes("SmartRCLayout")) {
     try {
      string layoutName = layoutNode.Attributes["rcLayoutName"].InnerText;
      // The rcLayoutId attribute is read into emergencyLayoutId and layoutId into rcLayoutId, and
      // both are passed to the constructor in that order. getConfigurationXml writes RCLayoutID to
      // rcLayoutId and LayoutId to layoutId.
      Guid emergencyLayoutId = Guid.Parse(layoutNode.Attributes["rcLayoutId"].InnerText);
      Guid rcLayoutId = Guid.Parse(layoutNode.Attributes["layoutId"].InnerText);
      bool isDefault = bool.Parse(layoutNode.Attributes["isDefault"].InnerText);
      List<Rectangle> rectangles = new List<Rectangle>();
      // Every rect and viewItemRepType child needs all of its attributes as integers. One bad
      // value drops the whole layout through the outer catch.
      foreach (XmlNode rectNode in layoutNode.SelectNodes("rect")) {
       int rectX = int.Parse(rectNode.Attributes["x"].InnerText);
       int rectY = int.Parse(rectNode.Attributes["y"].InnerText);
       int rectWidth = int.Parse(rectNode.Attributes["width"].InnerText);
       int rectHeigth = int.Parse(rectNode.Attributes["height"].InnerText);
       rectangles.Add(new Rectangle(rectX, rectY, rectWidth, rectHeigth));
      }

      List<ViewItemRepType> viewItems = new List<ViewItemRepType>();
      foreach (XmlNode repTypeNode in layoutNode.SelectNodes("viewItemRepType")) {
       int camIndex = int.Parse(repTypeNode.Attributes["cameraIndex"].InnerText);
       // The integer is cast to RepTypeMode without a range check, mirroring the (int) cast used
       // when writing.
       RepTypeMode mode = (RepTypeMode)int.Parse(repTypeNode.Attributes["repTypeMode"].InnerText);
       int preEventSeconds = int.Parse(repTypeNode.Attributes["preEventSeconds"].InnerText);
       int afterEvent = int.Parse(repTypeNode.Attributes["afterEvent"].InnerText);
       viewItems.Add(new ViewItemRepType(camIndex, mode, preEventSeconds, afterEvent));
      }

      SmartRCLayout newLayout = new SmartRCLayout(layoutName, emergencyLayoutId, rcLayoutId, rectangles.ToArray(), viewItems.ToArray(), isDefault);
      _SmartRCLayouts.Add(newLayout);
     }
     catch (Exception) {
      //Something wrong with the layout, just ignore it
     }
    }
    #endregion

    #region Devices
    // Devices are cleared before parsing, so an exception that escapes this loop leaves only the
    // devices parsed so far.
    _Devices.Clear();
    foreach (XmlNode deviceNode in driverNode.SelectNodes("device")) {
     // A missing or invalid deviceitemguid leaves Guid.Empty as the device id.
     Guid deviceItemGuid = Guid.Empty;
     try {
      if (deviceNode.Attributes["deviceitemguid"] != null) {
       deviceItemGuid = Guid.Parse(deviceNode.Attributes["deviceitemguid"].InnerText);
      }
     }
     catch (Exception) {
     }

     // -1 marks a missing devicetype. This parse has no try, so a non-numeric value throws out of
     // LoadConfiguration.
     int deviceType = -1;
     if (deviceNode.Attributes["devicetype"] != null) {
      deviceType = int.Parse(deviceNode.Attributes["devicetype"].InnerText);
     }
     bool specialInputRule = false;
     try {
      if (deviceNode.Attributes["specialinputrule"] != null) {
       specialInputRule = bool.Parse(deviceNode.Attributes["specialinputrule"].InnerText);
      }
     }
     catch (Exception) {
     }
     // Used when devicename is absent. The name is also copied to every register of this device as
     // ModuleName.
     string deviceName = "IO_Device";
     try {
      deviceName = deviceNode.Attributes["devicename"].InnerText;
     }
     catch (Exception) {
     }


     string userName = string.Empty;
     try {
      userName = deviceNode.Attributes["username"].InnerText;
     }
     catch (Exception) {
     }

     string passWord = string.Empty;
     try {
      passWord = deviceNode.Attributes["password"].InnerText;
     }
     catch (Exception) {
     }

     // Each event stays null when its attribute is missing, invalid or Guid.Empty.
     // getConfigurationXml writes Guid.Empty for a null event, and that reads back as null here.
     Item disconnectEvent = null;
     Item reconnectEvent = null;

     try {
      if (deviceNode.Attributes["disconnectevent"] != null) {
       Guid disconnectId = Guid.Parse(deviceNode.Attributes["disconnectevent"].InnerText);
       if (!disconnectId.Equals(Guid.Empty)) {
        disconnectEvent = VideoOS.Platform.Configuration.Instance.GetItem(disconnectId, Kind.TriggerEvent);
       }
      }
     }
     catch (Exception) {
     }

     try {
      if (deviceNode.Attributes["reconnectevent"] != null) {
       Guid reconnectId = Guid.Parse(deviceNode.Attributes["reconnectevent"].InnerText);
       if (!reconnectId.Equals(Guid.Empty)) {
        reconnectEvent = VideoOS.Platform.Configuration.Instance.GetItem(reconnectId, Kind.TriggerEvent);
       }
      }
     }
     catch (Exception) {
     }

     #region registers
     // Built for every device, but attached to a device only when the device type is 5.
     List<AbstractItemRegister> newOutputRegisterList = new List<AbstractItemRegister>();

     //defintion der outputs
     foreach (XmlNode registerNode in deviceNode.SelectNodes("outputregister")) {
      try {

       // Without outputitemid, the register gets a new random id on every load. A present but
       // invalid value also keeps the random id, because the parse error is swallowed.
       Guid registerOutputItemId = Guid.NewGuid();
       try {
        if (registerNode.Attributes["outputitemid"] != null) {
         registerOutputItemId = Guid.Parse(registerNode.Attributes["outputitemid"].InnerText);
        }
       }
       catch (Exception) {
       }
       // regadd, name and descr are required: a missing attribute or a non-numeric address skips
       // the register through the outer catch.
       int registerAddress = int.Parse(registerNode.Attributes["regadd"].InnerText);

       string outputName = registerNode.Attributes["name"].InnerText;
       string registerDescription = registerNode.Attributes["descr"].InnerText;

       // Each of the three trigger events is optional. Guid.Empty, a bad GUID or a missing
       // attribute all leave it null, and searchForOutputToTrigger skips null triggers.
       Item triggerActive = null;
       try {
        if (registerNode.Attributes["triggerevent"] != null) {
         Guid triggerActiveId = Guid.Parse(registerNode.Attributes["triggerevent"].InnerText);
         if (!triggerActiveId.Equals(Guid.Empty)) {
          triggerActive = VideoOS.Platform.Configuration.Instance.GetItem(triggerActiveId, Kind.TriggerEvent);
         }
        }
       }
       catch (Exception) {
       }

       Item triggerInactive = null;
       try {
        if (registerNode.Attributes["triggerinactiveevent"] != null) {
         Guid triggerInactiveId = Guid.Parse(registerNode.Attributes["triggerinactiveevent"].InnerText);
         if (!triggerInactiveId.Equals(Guid.Empty)) {
          triggerInactive = VideoOS.Platform.Configuration.Instance.GetItem(triggerInactiveId, Kind.TriggerEvent);
         }
        }
       }
       catch (Exception) {
       }

       Item triggerActiveForTimeState = null;
       try {
        if (registerNode.Attributes["triggeractivefortimeevent"] != null) {
         Guid triggerActiveForTimeId = Guid.Parse(registerNode.Attributes["triggeractivefortimeevent"].InnerText);
         if (!triggerActiveForTimeId.Equals(Guid.Empty)) {
          triggerActiveForTimeState = VideoOS.Platform.Configuration.Instance.GetItem(triggerActiveForTimeId, Kind.TriggerEvent);
         }
        }
       }
       catch (Exception) {

       }
       // 2000 ms is used when triggertimems is missing or invalid.
       int triggerForTimeMs = 2000;
       try {
        if (registerNode.Attributes["triggertimems"] != null) {
         triggerForTimeMs = int.Parse(registerNode.Attributes["triggertimems"].InnerText);
        }
       }
       catch (Exception) {
       }


       // Both icons default to Guid.Empty. They share one try, so a bad iconnormal also stops
       // iconactivated from being read.
       Guid imageIdNormal = Guid.Empty;
       Guid imageIdActivated = Guid.Empty;
       try {
        if (registerNode.Attributes["iconnormal"] != null) {
         imageIdNormal = Guid.Parse(registerNode.Attributes["iconnormal"].InnerText);
        }
        if (registerNode.Attributes["iconactivated"] != null) {
         imageIdActivated = Guid.Parse(registerNode.Attributes["iconactivated"].InnerText);
        }
       }
       catch (Exception) {
       }

       bool inverted = false;
       try {
        if (registerNode.Attributes["isinverted"] != null) {
         inverted = bool.Parse(registerNode.Attributes["isinverted"].InnerText);
        }
       }
       catch (Exception) {
       }

       // The stored number maps as 0 ALL, 1 NOTHING, 2 TRIGGER and 3 ACTIVATE. Any other value, a
       // missing attribute or a parse error keeps NOTHING.
       CONTEXT_MENU contextMenu = AbstractItemRegister.NOTHING;
       try {
        if (registerNode.Attributes["contextmenu"] != null) {
         int value = int.Parse(registerNode.Attributes["contextmenu"].InnerText);
         if (value == 0) {
          contextMenu = AbstractItemRegister.ALL;
         }
         else if (value == 1) {
          contextMenu = AbstractItemRegister.NOTHING;
         }
         else if (value == 2) {
          contextMenu = AbstractItemRegister.TRIGGER;
         }
         else if (value == 3) {
          contextMenu = AbstractItemRegister.ACTIVATE;
         }
        }
       }
       catch (Exception) {
       }

       String outputCounterRule = string.Empty;
       try {
        if (registerNode.Attributes["counterrule"] != null) {
         outputCounterRule = registerNode.Attributes["counterrule"].InnerText;
        }
       }
       catch (Exception) {
       }


       // -1 is kept when the attribute is missing or invalid; evidencelockretentiondays below
       // follows the same rule.
       int autoCloseTimeSeconds = -1;
       try {
        if (registerNode.Attributes["autoclosetime"] != null) {
         autoCloseTimeSeconds = int.Parse(registerNode.Attributes["autoclosetime"].InnerText);
        }
       }
       catch (Exception) {
       }

       bool setEvidenceLockWhenActivated = false;
       try {
        if (registerNode.Attributes["setevicencelock"] != null) {
         setEvidenceLockWhenActivated = bool.Parse(registerNode.Attributes["setevicencelock"].InnerText);
        }
       }
       catch (Exception) {
       }

       int evidenceLockRetentionDays = -1;
       try {
        if (registerNode.Attributes["evidencelockretentiondays"] != null) {
         evidenceLockRetentionDays = int.Parse(registerNode.Attributes["evidencelockretentiondays"].InnerText);
        }
       }
       catch (Exception) {
       }

       // Cameras not found in the platform configuration, or with bad ids, are dropped one by one,
       // so a later save writes only the cameras that resolved.
       List<Item> cameraItems = new List<Item>();
       foreach (XmlNode camNode in registerNode.SelectNodes("camera")) {
        try {
         Guid cameraId = Guid.Parse(camNode.Attributes["id"].InnerText);
         Item cameraItem = VideoOS.Platform.Configuration.Instance.GetItem(cameraId, Kind.Camera);
         if (cameraItem != null) {
          cameraItems.Add(cameraItem);
         }
        }
        catch (Exception) {
        }
       }

       // Without mqttsettings, the subscribe settings are built from the register address as text,
       // e.g. regadd 12 gives settings created from "12". The deserialization calls have no try of
       // their own, so anything they throw drops the whole register through the outer catch.
       MQTTPacketSettings settingsMQTT = new MQTTPacketSettings(registerAddress.ToString());
       // Publish settings stay null unless mqttsettingspub is present; getConfigurationXml writes
       // that attribute only when they are non-null.
       MQTTPacketSettings settingsMQTT_pub = null;
       if (registerNode.Attributes["mqttsettings"] != null) {
        string transportedSettings = registerNode.Attributes["mqttsettings"].InnerText;
        settingsMQTT = MQTTPropertiesSerializer.XmlDeserialize<MQTTPacketSettings>(transportedSettings);
       }
       if (registerNode.Attributes["mqttsettingspub"] != null) {
        string transportedSettings = registerNode.Attributes["mqttsettingspub"].InnerText;
        settingsMQTT_pub = MQTTPropertiesSerializer.XmlDeserialize<MQTTPacketSettings>(transportedSettings);
       }


       // Rules and alarm definitions are created from their ids alone, and an element with a bad
       // id is skipped on its own.
       List<RuleBaseConfigItem> rules = new List<RuleBaseConfigItem>();
       foreach (XmlNode ruleNode in registerNode.SelectNodes("relatedRule")) {
        try {
         Guid ruleId = Guid.Parse(ruleNode.Attributes["id"].InnerText);
         RuleBaseConfigItem rule = new RuleBaseConfigItem(ruleId);
         if (rule != null) {
          rules.Add(rule);
         }
        }
        catch (Exception) {
        }
       }

       List<AlarmDefintionBaseConfigItem> alarmDefinitions = new List<AlarmDefintionBaseConfigItem>();
       foreach (XmlNode alarmDefNode in registerNode.SelectNodes("relatedAlarmDefinition")) {
        try {
         Guid alarmDefinitionId = Guid.Parse(alarmDefNode.Attributes["id"].InnerText);
         AlarmDefintionBaseConfigItem alarmDef = new AlarmDefintionBaseConfigItem(alarmDefinitionId);
         if (alarmDef != null) {
          alarmDefinitions.Add(alarmDef);
         }
        }
        catch (Exception) {
        }
       }

       // The warning flag is read only when at least one alarm definition was loaded. An
       // unparsable value then drops the register.
       bool warningWhenAlarmDefinitionActive = false;
       if (alarmDefinitions.Count > 0 && registerNode.Attributes["show_warning_alarmdefinition_active"] != null) {
        warningWhenAlarmDefinitionActive = bool.Parse(registerNode.Attributes["show_warning_alarmdefinition_active"].InnerText);
       }

       // Each command needs all four attributes. An incomplete command is dropped on its own and
       // the register is kept.
       List<SmartRCCommands> smartRCCommands = new List<SmartRCCommands>();
       foreach (XmlNode commandNode in registerNode.SelectNodes("smartRCCommands")) {
        try {
         Guid rcInstanceId = Guid.Parse(commandNode.Attributes["rcinstanceid"].InnerText);
         int monitorIndex = int.Parse(commandNode.Attributes["screenIndex"].InnerText);
         Guid rcLayoutId = Guid.Parse(commandNode.Attributes["rclayoutid"].InnerText);
         bool restoreOnItemDeactivated = bool.Parse(commandNode.Attributes["restoreOnItemDeactivated"].InnerText);
         smartRCCommands.Add(new SmartRCCommands(rcInstanceId, monitorIndex, rcLayoutId, restoreOnItemDeactivated));
        }
        catch (Exception) {
        }
       }

       AbstractItemRegister output = new AbstractItemRegister(registerOutputItemId, registerAddress, outputName, registerDescription, triggerForTimeMs, triggerActiveForTimeState, inverted, triggerActive, triggerInactive, imageIdNormal, imageIdActivated, contextMenu, outputCounterRule, autoCloseTimeSeconds, setEvidenceLockWhenActivated, evidenceLockRetentionDays, cameraItems, settingsMQTT, settingsMQTT_pub, rules, alarmDefinitions, warningWhenAlarmDefinitionActive, smartRCCommands);
       output.ModuleName = deviceName;
       newOutputRegisterList.Add(output);

      }
      catch (Exception) {
      }
     }
     #endregion

     // Only device type 5 creates a device; registers parsed for any other or missing type are
     // discarded. getConfigurationXml writes 5 only for objects whose runtime type is exactly
     // AbstractDevice.
     if (deviceType == 5) {
      #region WebServerSettings
      try {
       bool.Parse(deviceNode.Attributes["webserverenabled"].InnerText);
      }
      catch (Exception) {
      }
      // Web server defaults are disabled, port 8585 and an empty certificate path and password,
      // each used when its attribute is missing or invalid.
      bool webServerEnabled = false;
      try {
       webServerEnabled = bool.Parse(deviceNode.Attributes["webserverenabled"].InnerText);
      }
      catch (Exception) {
      }
      int webServerPort = 8585;
      try {
       webServerPort = int.Parse(deviceNode.Attributes["webserverport"].InnerText);
      }
      catch (Exception) {
      }
      string webServerCertificatePath = string.Empty;
      try {
       webServerCertificatePath = deviceNode.Attributes["webservercertpath"].InnerText;
      }
      catch (Exception) {
      }
      string webServerCertificatePass = string.Empty;
      try {
       webServerCertificatePass = deviceNode.Attributes["webservercertpass"].InnerText;
      }
      catch (Exception) {
      }

      #endregion WebServerSettings

      #region MQTTSettings
      // Defaults to false on any read error.
      bool mqttEnabled = false;
      try {
       mqttEnabled = bool.Parse(deviceNode.Attributes["mqttenabled"].InnerText);
      }
      catch (Exception) {
      }
      string mqttBrokerAddress = "127.0.0.1";
      int mqttBrokerPort = 1883;

      if (deviceNode.Attributes["mqttbrokeraddress"] != null) {
       mqttBrokerAddress = deviceNode.Attributes["mqttbrokeraddress"].InnerText;
      }
      if (deviceNode.Attributes["mqttbrokerport"] != null) {
       mqttBrokerPort = int.Parse(deviceNode.Attributes["mqttbrokerport"].InnerText);
      }
      bool mqttUseTls = false;
      if (deviceNode.Attributes["mqttusetls"] != null) {
       mqttUseTls = bool.Parse(deviceNode.Attributes["mqttusetls"].InnerText);
      }
      bool mqttValidateCertificate = false;
      if (deviceNode.Attributes["mqttvalidatecertificate"] != null) {
       mqttValidateCertificate = bool.Parse(deviceNode.Attributes["mqttvalidatecertificate"].InnerText);
      }
      string mqttCertPath = string.Empty;
      if (deviceNode.Attributes["mqttcertpath"] != null) {
       mqttCertPath = deviceNode.Attributes["mqttcertpath"].InnerText;
      }
      string mqttCertPass = string.Empty;
      if (deviceNode.Attributes["mqttcertpass"] != null) {
       mqttCertPass = deviceNode.Attributes["mqttcertpass"].InnerText;
      }
      string mqttCaCertPath = string.Empty;
      if (deviceNode.Attributes["mqttcacertpath"] != null) {
       mqttCaCertPath = deviceNode.Attributes["mqttcacertpath"].InnerText;
      }
      string mqttCaCertPass = string.Empty;
      if (deviceNode.Attributes["mqttcacertpass"] != null) {
       mqttCaCertPass = deviceNode.Attributes["mqttcacertpass"].InnerText;
      }
      bool mqttUseCredentials = false;
      if (deviceNode.Attributes["mqttusecredentials"] != null) {
       mqttUseCredentials = bool.Parse(deviceNode.Attributes["mqttusecredentials"].InnerText);
      }
      string mqttUserName = string.Empty;
      if (deviceNode.Attributes["mqttusername"] != null) {
       mqttUserName = deviceNode.Attributes["mqttusername"].InnerText;
      }
      string mqttPassword = string.Empty;
      if (deviceNode.Attributes["mqttpassword"] != null) {
       mqttPassword = deviceNode.Attributes["mqttpassword"].InnerText;
      }
      string mqttClientId = string.Empty;
      if (deviceNode.Attributes["mqtt_clientid"] != null) {
       mqttClientId = deviceNode.Attributes["mqtt_clientid"].InnerText;
      }
      // Defaults when absent are retain true, QoS 2, will QoS 2, will retain true and keep-alive
      // 30, with the strings empty and the meta topic off.
      bool mqttRetain = true;
      if (deviceNode.Attributes["mqtt_retain"] != null) {
       mqttRetain = bool.Parse(deviceNode.Attributes["mqtt_retain"].InnerText);
      }
      int mqttQoS = 2;
      if (deviceNode.Attributes["mqtt_qos"] != null) {
       mqttQoS = int.Parse(deviceNode.Attributes["mqtt_qos"].InnerText);
      }
      string mqttWillTopic = string.Empty;
      if (deviceNode.Attributes["mqtt_will_topic"] != null) {
       mqttWillTopic = deviceNode.Attributes["mqtt_will_topic"].InnerText;
      }
      int mqttWillQos = 2;
      if (deviceNode.Attributes["mqtt_will_qos"] != null) {
       mqttWillQos = int.Parse(deviceNode.Attributes["mqtt_will_qos"].InnerText);
      }
      bool mqttWillRetain = true;
      if (deviceNode.Attributes["mqtt_will_retain"] != null) {
       mqttWillRetain = bool.Parse(deviceNode.Attributes["mqtt_will_retain"].InnerText);
      }
      int mqttWillKeepAlive = 30;
      if (deviceNode.Attributes["mqtt_will_keepalive"] != null) {
       mqttWillKeepAlive = int.Parse(deviceNode.Attributes["mqtt_will_keepalive"].InnerText);
      }
      string mqttWillPayload = string.Empty;
      if (deviceNode.Attributes["mqtt_will_payload"] != null) {
       mqttWillPayload = deviceNode.Attributes["mqtt_will_payload"].InnerText;
      }
      string mqttWillConnectPayload = string.Empty;
      if (deviceNode.Attributes["mqtt_will_connectpayload"] != null) {
       mqttWillConnectPayload = deviceNode.Attributes["mqtt_will_connectpayload"].InnerText;
      }
      bool mqtt_sendMetaTopic = false;
      if (deviceNode.Attributes["mqtt_will_sendmetatopic"] != null) {
       mqtt_sendMetaTopic = bool.Parse(deviceNode.Attributes["mqtt_will_sendmetatopic"].InnerText);
      }
      #endregion MQTTSettings


      AbstractDevice newIODevice = new AbstractDevice(deviceItemGuid, mqttBrokerAddress, mqttBrokerPort, mqttUseCredentials, mqttUserName, mqttPassword, mqttUseTls, mqttValidateCertificate, mqttCertPath, mqttCertPass, mqttCaCertPath, mqttCaCertPass, deviceName, disconnectEvent, reconnectEvent, newOutputRegisterList, webServerEnabled, webServerPort, webServerCertificatePath, webServerCertificatePass, mqttEnabled, mqttClientId, mqttRetain, mqttQoS, mqttWillTopic, mqttWillQos, mqttWillRetain, mqttWillKeepAlive, mqttWillPayload, mqttWillConnectPayload, mqtt_sendMetaTopic);

      _Devices.Add(newIODevice);
     }
    }
    #endregion
   }
  }
  /// <summary>
  /// Merges by id, compared as strings. Ids missing from the new list are stopped and removed.
  /// Matching ids get address, port, SSL flag, name and both triggers copied onto the existing
  /// object. Unseen ids are appended. Example: current A, B and new B2, C, where B2 has B's id, end
  /// as B updated from B2, then C.
  /// </summary>
  private void UpdateActualSmartRCInstancesConfiguration(List<SmartRCInstance> newEventDefinitionList) {

   lock (_SmartRCInstances) {

    // On the first load, the new list object itself becomes the field.
    if (_SmartRCInstances.Count == 0) {
     _SmartRCInstances = newEventDefinitionList;
     return;
    }

    List<SmartRCInstance> instanceToRemove = new List<SmartRCInstance>();
    foreach (SmartRCInstance instance in _SmartRCInstances) {
     // Stays true when no new entry has this id, which marks the instance for removal.
     bool exists = true;

     foreach (SmartRCInstance xmlInstance in newEventDefinitionList) {

      if (instance.SmartRCInstanceId.ToString().Equals(xmlInstance.SmartRCInstanceId.ToString())) {
       exists = false;
       break;
      }
     }
     if (exists) {
      instanceToRemove.Add(instance);
     }
    }
    // Removal waits until after the scan because a List cannot be changed while it is being
    // enumerated.
    foreach (SmartRCInstance instance in instanceToRemove) {
     instance.stopObserver();
     this._SmartRCInstances.Remove(instance);
    }

    List<SmartRCInstance> instanceToAdd = new List<SmartRCInstance>();
    foreach (SmartRCInstance instance in newEventDefinitionList) {
     // Stays true when no kept instance has this id, so the new entry is appended.
     bool nameExists = true;
     foreach (SmartRCInstance localInstance in _SmartRCInstances) {
      if (localInstance.SmartRCInstanceId.ToString().Equals(instance.SmartRCInstanceId.ToString())) {
       localInstance.SmartRCAddress = instance.SmartRCAddress;
       localInstance.SmartRCPort = instance.SmartRCPort;
       localInstance.IsSSL = instance.IsSSL;
       localInstance.Name = instance.Name;
       localInstance.ReconnectEventTrigger = instance.ReconnectEventTrigger;
       localInstance.ConnectionLostTrigger = instance.ConnectionLostTrigger;

       nameExists = false;
       break;
      }
     }
     if (nameExists) {
      instanceToAdd.Add(instance);
     }
    }
    this._SmartRCInstances.AddRange(instanceToAdd);
   }
  }

  /// <summary>
  /// Any exception from the custom settings read gives null, which createDriverPluginFromXml treats
  /// as no configuration.
  /// </summary>
  private XmlNode readConfigurationDataNode() {
   try {
    XmlNode driverNode = CustomServerCommandService.ReadCustomSettingsData(AbstractItemDeviceDefinition.SmartAbstractItemConfigID);
    return driverNode;
   }
   catch (Exception) {
   }
   return null;
  }

  /* Saves the configuration XML to the recording server using the Custom Server Command Services */
  internal bool Save() {
   /* create new Configuration document*/
   XmlDocument settingsDoc = getConfigurationXml(true);

   // Returns false when the write throws; the in-memory lists are left unchanged either way.
   bool result = writeConfigurationData(settingsDoc);
   return result;
  }

  /// <summary>
  /// Uses the element and attribute names that createDriverPluginFromXml reads, so a saved document
  /// can be loaded back. With includePasswords false, the SmartRC, web server certificate and MQTT
  /// password attributes are written empty.
  /// </summary>
  private XmlDocument getConfigurationXml(bool includePasswords) {

   /* create new Configuration document*/
   XmlDocument settingsDoc = new XmlDocument();
   // The root is added to the document only at the end, after all of its children are built.
   XmlElement rootNode = settingsDoc.CreateElement("AbstractDeviceConfiguration");
   /*
     SmartRC Instances can still be configured even though no longer will be used
   */
   #region SmartRCInstaces
   foreach (SmartRCInstance instance in _SmartRCInstances) {
    XmlElement e_Instance = settingsDoc.CreateElement("SmartRCInstance");
    e_Instance.SetAttribute("rcinstanceid", instance.SmartRCInstanceId.ToString());
    e_Instance.SetAttribute("address", instance.SmartRCAddress.ToString());
    e_Instance.SetAttribute("port", instance.SmartRCPort.ToString());
    e_Instance.SetAttribute("isssl", instance.IsSSL.ToString());
    e_Instance.SetAttribute("auth", instance.UseAuthentication.ToString());
    e_Instance.SetAttribute("user", instance.Username);
    if (includePasswords) {
     e_Instance.SetAttribute("pass", instance.Password);
    }
    else {
     e_Instance.SetAttribute("pass", string.Empty);
    }

    e_Instance.SetAttribute("name", instance.Name.ToString());
    // A missing trigger is written as Guid.Empty; the reader parses it and looks it up like any
    // other id.
    if (instance.ConnectionLostTrigger != null) {
     e_Instance.SetAttribute("connectionlostevent", instance.ConnectionLostTrigger.FQID.ObjectId.ToString());
    }
    else {
     e_Instance.SetAttribute("connectionlostevent", Guid.Empty.ToString());
    }
    if (instance.ReconnectEventTrigger != null) {
     e_Instance.SetAttribute("reconnectedevent", instance.ReconnectEventTrigger.FQID.ObjectId.ToString());
    }
    else {
     e_Instance.SetAttribute("reconnectedevent", Guid.Empty.ToString());
    }
    rootNode.AppendChild(e_Instance);
   }

   foreach (SmartRCLayout layout in this.SmartRCLayouts) {
    XmlElement layoutElement = settingsDoc.CreateElement("SmartRCLayout");
    layoutElement.SetAttribute("rcLayoutName", layout.RCLayoutName.ToString());
    layoutElement.SetAttribute("rcLayoutId", layout.RCLayoutID.ToString());
    layoutElement.SetAttribute("layoutId", layout.LayoutId.ToString());
    layoutElement.SetAttribute("isDefault", layout.IsDefault.ToString());
    foreach (Rectangle rect in layout.LayoutRectangles) {
     XmlElement rectNode = settingsDoc.CreateElement("rect");
     rectNode.SetAttribute("x", rect.X.ToString());
     rectNode.SetAttribute("y", rect.Y.ToString());
     rectNode.SetAttribute("width", rect.Width.ToString());
     rectNode.SetAttribute("height", rect.Height.ToString());
     layoutElement.AppendChild(rectNode);
    }
    foreach (ViewItemRepType viewItemRep in layout.ViewItemsDefintion) {
     XmlElement viewItemRepTypeNode = settingsDoc.CreateElement("viewItemRepType");
     viewItemRepTypeNode.SetAttribute("cameraIndex", viewItemRep.CameraIndex.ToString());
     viewItemRepTypeNode.SetAttribute("repTypeMode", ((int)viewItemRep.Mode).ToString());
     viewItemRepTypeNode.SetAttribute("preEventSeconds", viewItemRep.PreEventSeconds.ToString());
     viewItemRepTypeNode.SetAttribute("afterEvent", viewItemRep.AfterEventSeconds.ToString());
     layoutElement.AppendChild(viewItemRepTypeNode);
    }
    rootNode.AppendChild(layoutElement);
   }
   #endregion SmartRCInstaces

   #region Devices
   foreach (IIODevice device in _Devices) {
    XmlElement e_driverDevices = settingsDoc.CreateElement("device");
    // Exact type check: a subclass of AbstractDevice would be written as type 0, which the reader
    // discards.
    int deviceType = 0;
    if (device.GetType() == typeof(AbstractDevice)) {
     deviceType = 5;
    }
    e_driverDevices.SetAttribute("devicetype", deviceType.ToString());
    e_driverDevices.SetAttribute("deviceitemguid", device.AbstractItemId.ToString());
    e_driverDevices.SetAttribute("username", string.Empty);
    if (includePasswords) {
     e_driverDevices.SetAttribute("password", string.Empty);
    }
    else {
     e_driverDevices.SetAttribute("password", string.Empty);
    }
    if (device.GetType() == typeof(AbstractDevice)) {
     e_driverDevices.SetAttribute("webserverenabled", (device as AbstractDevice).WebServerEnabled.ToString());
     e_driverDevices.SetAttribute("webserverport", (device as AbstractDevice).WebServerPort.ToString());
     e_driverDevices.SetAttribute("webservercertpath", (device as AbstractDevice).WebServerCertificationPath.ToString());
     if (includePasswords) {
      e_driverDevices.SetAttribute("webservercertpass", (device as AbstractDevice).WebServerCertificationPass.ToString());
     }
     else {
      e_driverDevices.SetAttribute("webservercertpass", string.Empty);
     }

     e_driverDevices.SetAttribute("mqttenabled", (device as AbstractDevice).MQTTEnabled.ToString());
     e_driverDevices.SetAttribute("mqttbrokeraddress", device.MQTTBrokerAddress);
     e_driverDevices.SetAttribute("mqttbrokerport", device.MQTTBrokerPort.ToString());
     e_driverDevices.SetAttribute("mqttusetls", (device as AbstractDevice).MQTTBrokerUseTLS.ToString());
     e_driverDevices.SetAttribute("mqttcertpath", (device as AbstractDevice).MqttClientCertPath);
     e_driverDevices.SetAttribute("mqttvalidatecertificate", (device as AbstractDevice).MQTT_ValidateCertificate.ToString());
     if (includePasswords) {
      e_driverDevices.SetAttribute("mqttcertpass", (device as AbstractDevice).MqttClientCertPass);
     }
     else {
      e_driverDevices.SetAttribute("mqttcertpass", string.Empty);
     }

     e_driverDevices.SetAttribute("mqttcacertpath", (device as AbstractDevice).MqttCACertPath);
     if (includePasswords) {
      e_driverDevices.SetAttribute("mqttcacertpass", (device as AbstractDevice).MqttCACertPass);
     }
     else {
      e_driverDevices.SetAttribute("mqttcacertpass", string.Empty);
     }
     e_driverDevices.SetAttribute("mqttusecredentials", (device as AbstractDevice).MqttUseCredentials.ToString());
     e_driverDevices.SetAttribute("mqttusername", (device as AbstractDevice).MqttUserName);
     if (includePasswords) {
      e_driverDevices.SetAttribute("mqttpassword", (device as AbstractDevice).MqttPassword);
     }
     else {
      e_driverDevices.SetAttribute("mqttpassword", string.Empty);
     }
     e_driverDevices.SetAttribute("mqtt_clientid", (device as AbstractDevice).Mqtt_ClientId);
     e_driverDevices.SetAttribute("mqtt_retain", (device as AbstractDevice).MQTT_Retain.ToString());
     e_driverDevices.SetAttribute("mqtt_qos", (device as AbstractDevice).MQTT_QoS.ToString());
     e_driverDevices.SetAttribute("mqtt_will_topic", (device as AbstractDevice).Mqtt_LWT_Topic);
     e_driverDevices.SetAttribute("mqtt_will_qos", (device as AbstractDevice).Mqtt_LWT_QOS.ToString());
     e_driverDevices.SetAttribute("mqtt_will_retain", (device as AbstractDevice).Mqtt_LWT_Retain.ToString());
     e_driverDevices.SetAttribute("mqtt_will_keepalive", (device as AbstractDevice).Mqtt_LWT_KeepAlive.ToString());
     e_driverDevices.SetAttribute("mqtt_will_payload", (device as AbstractDevice).Mqtt_LWT_Payload);
     e_driverDevices.SetAttribute("mqtt_will_connectpayload", (device as AbstractDevice).Mqtt_LWT_ConnnectPayload);
     e_driverDevices.SetAttribute("mqtt_will_sendmetatopic", (device as AbstractDevice).MQTT_LWT_SendMetaTopic.ToString());
    }
    e_driverDevices.SetAttribute("devicename", device.DeviceName);
    e_driverDevices.SetAttribute("cycletime", device.CycleTime.ToString());
    // An exception while reading the event's FQID is handled like a missing event and written as
    // Guid.Empty.
    try {
     if (device.DisconnectEvent != null) {
      e_driverDevices.SetAttribute("disconnectevent", device.DisconnectEvent.FQID.ObjectId.ToString());
     }
     else {
      e_driverDevices.SetAttribute("disconnectevent", Guid.Empty.ToString());
     }
    }
    catch (Exception) {
     e_driverDevices.SetAttribute("disconnectevent", Guid.Empty.ToString());
    }
    try {
     if (device.ReconnectEvent != null) {
      e_driverDevices.SetAttribute("reconnectevent", device.ReconnectEvent.FQID.ObjectId.ToString());
     }
     else {
      e_driverDevices.SetAttribute("reconnectevent", Guid.Empty.ToString());
     }
    }
    catch (Exception) {
     e_driverDevices.SetAttribute("reconnectevent", Guid.Empty.ToString());
    }

    foreach (AbstractItemRegister outputRegister in device.OutputRegisterList) {
     XmlElement e_driverOutputRegister = settingsDoc.CreateElement("outputregister");
     e_driverOutputRegister.SetAttribute("outputitemid", outputRegister.OutputItemId.ToString());
     e_driverOutputRegister.SetAttribute("regadd", outputRegister.OutputAddress.ToString());
     e_driverOutputRegister.SetAttribute("name", outputRegister.OutputName.ToString());
     e_driverOutputRegister.SetAttribute("descr", outputRegister.Description.ToString());
     // Trigger events are written only when set; the reader treats a missing attribute as no
     // trigger.
     if (outputRegister.TriggerActive != null) {
      e_driverOutputRegister.SetAttribute("triggerevent", outputRegister.TriggerActive.FQID.ObjectId.ToString());
     }
     if (outputRegister.TriggerInactive != null) {
      e_driverOutputRegister.SetAttribute("triggerinactiveevent", outputRegister.TriggerInactive.FQID.ObjectId.ToString());
     }
     if (outputRegister.TriggerActiveForTime != null) {
      e_driverOutputRegister.SetAttribute("triggeractivefortimeevent", outputRegister.TriggerActiveForTime.FQID.ObjectId.ToString());
     }
     e_driverOutputRegister.SetAttribute("triggertimems", outputRegister.TriggerTimeMs.ToString());

     e_driverOutputRegister.SetAttribute("isinverted", outputRegister.IsInverted.ToString());

     e_driverOutputRegister.SetAttribute("iconnormal", outputRegister.IconIdNormal.ToString());
     e_driverOutputRegister.SetAttribute("iconactivated", outputRegister.IconIdActivated.ToString());

     // The numeric id written here is the value the reader maps back through 0 to 3.
     e_driverOutputRegister.SetAttribute("contextmenu", outputRegister.ContextMenuIndex.Id.ToString());

     e_driverOutputRegister.SetAttribute("counterrule", outputRegister.OutputCounterRule);
     e_driverOutputRegister.SetAttribute("autoclosetime", outputRegister.AutoCloseTimeSeconds.ToString());

     e_driverOutputRegister.SetAttribute("setevicencelock", outputRegister.SetEvidenceLockWhenActivated.ToString());
     e_driverOutputRegister.SetAttribute("evidencelockretentiondays", outputRegister.EvidenceLockRetentionDays.ToString());

     foreach (Item camItem in outputRegister.CameraItems) {
      XmlElement e_camElement = settingsDoc.CreateElement("camera");
      e_camElement.SetAttribute("id", camItem.FQID.ObjectId.ToString());
      e_driverOutputRegister.AppendChild(e_camElement);
     }
     // Subscribe settings are always serialized, and publish settings only when present, matching
     // the reader's null default.
     string xmlMQTT = MQTTPropertiesSerializer.XmlSerialize<MQTTPacketSettings>(outputRegister.MqttPacketSettingsSubscribe);
     e_driverOutputRegister.SetAttribute("mqttsettings", xmlMQTT);
     if (outputRegister.MqttPacketSettingsPublish != null) {
      string xmlMQTT_pub = MQTTPropertiesSerializer.XmlSerialize<MQTTPacketSettings>(outputRegister.MqttPacketSettingsPublish);
      e_driverOutputRegister.SetAttribute("mqttsettingspub", xmlMQTT_pub);
     }
     foreach (RuleBaseConfigItem ruleBaseconfigItem in outputRegister.RuleBaseConfigItems) {
      XmlElement e_ruleElement = settingsDoc.CreateElement("relatedRule");
      e_ruleElement.SetAttribute("id", ruleBaseconfigItem.RuleId.ToString());
      e_driverOutputRegister.AppendChild(e_ruleElement);
     }

     foreach (AlarmDefintionBaseConfigItem alarmDefinitionBaseConfigItem in outputRegister.AlarmDefinitionBaseConfigItems) {
      XmlElement e_alarmDefinitionElement = settingsDoc.CreateElement("relatedAlarmDefinition");
      e_alarmDefinitionElement.SetAttribute("id", alarmDefinitionBaseConfigItem.AlarmDefinitionId.ToString());
      e_driverOutputRegister.AppendChild(e_alarmDefinitionElement);
     }

     e_driverOutputRegister.SetAttribute("show_warning_alarmdefinition_active", outputRegister.ShowWarningWhenAlarmdefintionActive.ToString());

     // A null command list writes no command elements.
     if (outputRegister.SmartRCCommands != null) {
      foreach (SmartRCCommands smartRcCommand in outputRegister.SmartRCCommands) {
       XmlElement e_command = settingsDoc.CreateElement("smartRCCommands");
       e_command.SetAttribute("rcinstanceid", smartRcCommand.SmartRCInstanceId.ToString());
       e_command.SetAttribute("screenIndex", smartRcCommand.MonitorIndex.ToString());
       e_command.SetAttribute("rclayoutid", smartRcCommand.SmartRCLayoutId.ToString());
       e_command.SetAttribute("restoreOnItemDeactivated", smartRcCommand.RestoreOnItemDeactivated.ToString());
       e_driverOutputRegister.AppendChild(e_command);
      }
     }
     e_driverDevices.AppendChild(e_driverOutputRegister);
    }
    rootNode.AppendChild(e_driverDevices);
   }
   #endregion Devices

   settingsDoc.AppendChild(rootNode);
   return settingsDoc;
  }

  /* Save changes to the Recording Server */
  private bool writeConfigurationData(XmlDocument settingsDoc) {
   // Only the AbstractDeviceConfiguration root is written; a document with another root passes
   // null to WriteCustomSettingsData. Any exception becomes false.
   try {
    CustomServerCommandService.WriteCustomSettingsData(AbstractItemDeviceDefinition.SmartAbstractItemConfigID, settingsDoc.SelectSingleNode("AbstractDeviceConfiguration"));
    return true;
   }
   catch (Exception) {
    return false;
   }
  }
  #endregion XML READ/WRITE

  #region utility methods
  /// <summary>
  /// Die ausgeschriebene Methode zum Zugriff auf ein Item(Kamera, Input, Output), bzw. ein Event. Ausgeschrieben heißt hier, dass entweder die fqid(objectId als Guid) gewählt wird, oder der anzeigename.
  /// </summary>
  /// <param name="itemname">Die Id, bzw. der Name des Items</param>
  /// <param name="kind">Die Kind des Items, z.B. für Event Server die Servicekind</param>
  /// <returns>Gefunden Item aus der Config</returns>
  public Item GetItemByName(string itemname, Guid kind) {
   // A parsable GUID is looked up directly for any kind. Otherwise only cameras can be found by
   // name: the camera tree is flattened once into cameraList and searched case-insensitively, e.g.
   // "Gate 1" matches "GATE 1". Any other kind given by name returns null.
   Guid itemId;
   bool isGuidValid = Guid.TryParse(itemname, out itemId);
   if (isGuidValid) {
    return VideoOS.Platform.Configuration.Instance.GetItem(itemId, kind);
   }
   else if (kind == Kind.Camera) {
    if (cameraItemList.Count == 0) {
     cameraItemList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(kind);
    }
    if (cameraList.Count == 0) {
     cameraList = FindAllItemsOfKind(cameraItemList, kind);
    }
    foreach (Item actItem in cameraList) {
     string name = actItem.Name;
     // Both sides are lowered with the current culture, and the first match in tree order wins.
     if (itemname.ToLower().Equals(name.ToLower())) {
      return actItem;
     }
    }
   }
   return null;
  }

  /// <summary>
  /// es wird rekursiv ueber objektbaum gelaufen und alle gefunden Objekte werden dieser Liste hinzugefuegt
  /// </summary>
  /// <param name="folders"></param>
  /// <param name="kind"></param>
  /// <returns></returns>
  public static List<Item> FindAllItemsOfKind(List<Item> folders, Guid kind) {
   // Non-folder items are kept only when their kind matches. Folder items of kind Server, Folder
   // or the requested kind are opened through GetChildren, and any other folder is skipped with
   // its whole subtree. The result keeps tree order, and an item reached through several folders
   // appears once for each; RemoveDuplicates can filter such repeats.
   List<Item> cameras = new List<Item>();
   foreach (Item item in folders) {
    if (item.FQID.FolderType == FolderType.No) {
     if (item.FQID.Kind == kind) {
      cameras.Add(item);
     }
    }
    else if (item.FQID.Kind == Kind.Server || item.FQID.Kind == kind || item.FQID.Kind == Kind.Folder) {
     cameras.AddRange(FindAllItemsOfKind(item.GetChildren(), kind));
    }
   }
   return cameras;
  }

  /// <summary>
  /// es wird rekursiv ueber objektbaum gelaufen und alle gefunden Objekte werden dieser Liste hinzugefuegt
  /// </summary>
  /// <param name="folders"></param>
  /// <returns></returns>
  public static List<Item> FindAllCameras(List<Item> folders) {
   // Same walk as FindAllItemsOfKind with the kind fixed to Kind.Camera.
   List<Item> cameras = new List<Item>();
   foreach (Item item in folders) {
    if (item.FQID.FolderType == FolderType.No) {
     if (item.FQID.Kind == Kind.Camera) {
      cameras.Add(item);
     }
    }
    else if (item.FQID.Kind == Kind.Server || item.FQID.Kind == Kind.Camera || item.FQID.Kind == Kind.Folder) {
     cameras.AddRange(FindAllCameras(item.GetChildren()));
    }
   }
   return cameras;
  }

  /// <summary>
  /// Keeps the first item for each ObjectId and preserves order, e.g. items with ids 1, 2, 1 give
  /// the first two. The stored string only marks the key as seen.
  /// </summary>
  public static List<Item> RemoveDuplicates(List<Item> list) {
   Hashtable hash = new Hashtable();
   List<Item> output = new List<Item>();

   foreach (Item item in list) {
    if (hash[item.FQID.ObjectId] == null) {
     hash[item.FQID.ObjectId] = "AllReadyAdded";
     output.Add(item);
    }
   }

   return output;
  }

  #endregion

 }
}
