using QuadeVik.SmartRCController.AlarmDispatcher;
using QuadeVik.SmartRCController.AlarmScenarioController;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer.Model;
using QuadeVik.SmartRCController.SystemItems;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;
using VideoOS.Platform.Messaging;

namespace QuadeVik.SmartRCController.Configuration
{
    using Logging = QuadeVik.SmartRCController.Logging.Logging;
    using Configuration = VideoOS.Platform.Configuration;

    /// <summary>
    /// The constructor is private, so the only way to get an object is the static Instance method,
    /// which keeps one shared object for the process. Every list, cache and REST setting below
    /// lives on that object, so all callers see the same state.
    /// </summary>
    public class SmartRCControllerConfiguration
	{      
        /// <summary>
        /// Fixed public sentinel GUIDs for "any item of this sort" choices (type, camera, input,
        /// output, event, device IO, abstract item). Comparisons against them are by value, so
        /// changing a literal changes what it matches.
        /// </summary>
        public readonly static Guid AnyTypeWildcard = new Guid("11111111-0000-1111-1111-111111111111");
        public readonly static Guid AnyCameraWildcard = new Guid("11111111-1111-1111-1111-111111111111");
        public readonly static Guid AnyInputWildcard = new Guid("11111111-2222-1111-1111-111111111111");
        public readonly static Guid AnyOutputWildcard = new Guid("11111111-3333-1111-1111-111111111111");
        public readonly static Guid AnyEventWildcard = new Guid("11111111-4444-1111-1111-111111111111");
        public readonly static Guid AnyDeviceIOWildcard = new Guid("11111111-5555-1111-1111-111111111111");
        public readonly static Guid AnyAbstractWildcard = new Guid("11111111-6666-1111-1111-111111111111");

        /// <summary>
        /// Placeholder camera GUIDs stored in view points and presets. CloneAndSwapViewItem
        /// replaces DynamicAlarmCam1 with position 0 of the activation's dynamicCameras list and
        /// DynamicRelatedCam1 to 3 with positions 1 to 3.
        /// </summary>
        public readonly static Guid DynamicAlarmCam1 = new Guid("22222222-2222-2222-2222-222222222222");
        public readonly static Guid DynamicRelatedCam1 = new Guid("33333333-3333-3333-3333-333333333333");
        public readonly static Guid DynamicRelatedCam2 = new Guid("44444444-4444-4444-4444-444444444444");
        public readonly static Guid DynamicRelatedCam3 = new Guid("55555555-5555-5555-5555-555555555555");
        /// <summary>
        /// Records why a scenario was started. CloneAndSwapViewItem injects the scenario's border
        /// and label into live alarm-camera presets only for Alarm and Rule. The explicit numbers
        /// keep each member's integer value fixed if members are reordered.
        /// </summary>
        public enum ScenarioActivator { Manual = 0, Alarm = 1, Rule = 2, Map = 3 }

        /// <summary>
        /// The shared object, created on the first Instance call and never cleared.
        /// </summary>
        private static SmartRCControllerConfiguration instance;

        /// <summary>
        /// Overwritten by every Instance call. It supplies the security manager for resolving users
        /// and admin SIDs, is passed into new dispatcher groups, and provides the property fallback
        /// when the main item has no stored configuration.
        /// </summary>
        private SmartRCControllerBackgroundPlugin _BackGroundPlugin;

        /// <summary>
        /// Must be assigned through SmartRCMainManager before LoadConfiguration, Save or
        /// updateDeviceItemConfig run, because they call GetItems, CreateItem and UpdateItem on it.
        /// </summary>
        private SmartRCMainController_Manager _SmartRCMainManager;

        /// <summary>
        /// Set to ImmediateOverride at the start of every load, then replaced by the
        /// Scenario_Alarm_Behavior attribute when it parses. Save writes it back by name through
        /// ToString.
        /// </summary>
        public ScenarioQueueBehavior GlobalScenarioBehavior { get; set; }

        /// <summary>
        /// Master list of view points (layouts), keyed by ViewPointId. After loading, scenario
        /// monitors hold references to these same objects, which is why AddOrUpdateViewPoint also
        /// walks the scenarios.
        /// </summary>
        private BindingList<MapViewPoint> _MapViewPointsList = new BindingList<MapViewPoint>();

        /// <summary>
        /// Scenarios keyed by ScenarioViewId. Each one also gets a child item under the main
        /// controller item through updateDeviceItemConfig.
        /// </summary>
        private BindingList<ScenarioView> _ScenarioViewsList = new BindingList<ScenarioView>();

        /// <summary>
        /// One entry per monitor of every instance, rebuilt by updateCurrentRDDisplayList. Scenario
        /// loading appends an extra display when a saved monitor number has no match in the rebuilt
        /// list.
        /// </summary>
        private BindingList<SmartRC_Display> _RCDisplayList = new BindingList<SmartRC_Display>();

        /// <summary>
        /// The configured SmartRC instances. UpdateActualConfiguration adopts the parsed list
        /// outright when this one is empty; otherwise it merges into it in place, so surviving
        /// instance objects are kept.
        /// </summary>
        private List<SmartRCControllerInstance> smartRCControllerDefinitionList = new List<SmartRCControllerInstance>();

        /// <summary>
        /// Serializes loading, saving and the scenario and view point edits. C# monitor locks are
        /// re-entrant, so AddOrUpdateScenario and createDriverPluginFromXml can call Save, which
        /// takes the same lock again, on the same thread without deadlocking.
        /// </summary>
        private readonly object _configLock = new object();

        /// <summary>
        /// REST server defaults, used until a configuration with a ServerAPI_Enabled attribute is
        /// loaded; Save always writes all of them.
        /// </summary>
        private int _ServerAPI_Port = 7911;
        private string _ServerAPI_CertPath = string.Empty;
        private string _ServerAPI_CertPass = string.Empty;
        private string _ServerAPI_Username = string.Empty;
        private string _ServerAPI_Password = string.Empty;
        /// <summary>
        /// When a loaded configuration has no ServerAPI_AdminUsername attribute, the admin pair is
        /// copied from the standard username and password.
        /// </summary>
        private string _ServerAPI_AdminUsername = string.Empty;
        private string _ServerAPI_AdminPassword = string.Empty;

        /// <summary>
        /// Rebuilt from empty by generateDispatcherGroups on every configuration merge. The list
        /// object itself serves as the lock for that rebuild, and SmartRCAlarmDispatcherGroups
        /// returns this same object.
        /// </summary>
        private List<SmartRCAlarmDispatcherGroup> _dispatcherGroups = new List<SmartRCAlarmDispatcherGroup>();

        /// <summary>
        /// Alarm categories, restored from AlarmCategory elements and written back unchanged by
        /// Save.
        /// </summary>
        private List<CategoryItem> _lastCategoryItems = new List<CategoryItem>();

        /// <summary>
        /// Sorted alarm definitions and the UTC time they were fetched, both guarded by
        /// _alarmDefCacheLock. A null list means nothing has been fetched yet.
        /// </summary>
        private List<AlarmDefinitionItem> _alarmDefinitionsCache;
        private DateTime _alarmDefinitionsCacheTimestamp = DateTime.MinValue;
        private readonly object _alarmDefCacheLock = new object();
        /// <summary>
        /// Alarm definitions are re-read from the management server at most once per 15 minutes
        /// unless the process restarts.
        /// </summary>
        private readonly TimeSpan _alarmDefCacheDuration = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Set by LoadConfiguration to whether a configuration document was actually read; the
        /// public setter lets other code reset it.
        /// </summary>
        private bool _IsNewConfigurationAvailable;

        /// <summary>
        /// The VMS item whose properties hold the encrypted configuration. It is looked up lazily
        /// from the main manager and cached, or created by createMainControllerItem.
        /// </summary>
        private Item mainControllerItem;

        /// <summary>
        /// A random GUID until a loaded configuration supplies mainControllerId.
        /// createMainControllerItem uses it as the new item's ObjectId.
        /// </summary>
        private Guid mainControllerId = Guid.NewGuid();

        private long lastConfigurationTick;

        private bool _ServerAPI_Enabled;

        private bool _ServerAPI_IsIndividualUser;

        /// <summary>
        /// Two-element array from GetAllCamerasTree: index 0 is the recorder and folder tree, index
        /// 1 the camera-group tree pruned to cameras that appear in index 0.
        /// </summary>
        private List<CameraNodeResponse>[] _cachedTrees;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first GetAllCamerasTree call always builds the
        /// trees.
        /// </summary>
        private DateTime _lastCacheUpdate = DateTime.MinValue;
        private readonly object _treeCacheLock = new object();
        private readonly TimeSpan _cacheDuration = TimeSpan.FromMinutes(15);

        // ==========================================================
        // GLOBAL VIEW CACHE (Database Optimization)
        // ==========================================================
        private readonly ConcurrentDictionary<string, (DateTime Timestamp, List<ViewsResponse> Views)> _viewCache
            = new ConcurrentDictionary<string, (DateTime, List<ViewsResponse>)>();

        /// <summary>
        /// Entries in _viewCache are keyed by the SmartRC instance Name and count as valid for this
        /// long after they are stored. Two instances with the same name therefore share one entry.
        /// </summary>
        private readonly TimeSpan _viewCacheDuration = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Empty; all fields get their values from initializers or from later Instance, load and
        /// setter calls.
        /// </summary>
        private SmartRCControllerConfiguration()
        {
        }

        /// <summary>
        /// Returns the shared object, creating it on the first call. Both branches assign the
        /// background plugin, so whichever caller comes last decides which plugin the object uses.
        /// </summary>
        public static SmartRCControllerConfiguration Instance(SmartRCControllerBackgroundPlugin backgroundPlugin)
        {
            if (instance == null)
            {
                instance = new SmartRCControllerConfiguration();
                instance._BackGroundPlugin = backgroundPlugin;
            }
            else
            {
                instance._BackGroundPlugin = backgroundPlugin;
            }
            return instance;
        }

        /// <summary>
        /// Retrieves a cached List of Alarm Definitions. 
        /// Protects the VMS Management Server from high-frequency REST polling.
        /// </summary>
        public List<AlarmDefinitionItem> GetAlarmDefinitions()
        {
            // Only the freshness check and the store below take the lock; the management server
            // query runs outside it. Two callers that find an expired cache at the same time each
            // query, and the later store wins.
            lock (_alarmDefCacheLock)
            {
                // Example: definitions fetched at time t are returned unchanged for a call at t+14
                // minutes. At t+15 minutes the difference equals the duration, is not smaller, and
                // a refetch follows.
                if (_alarmDefinitionsCache != null && (DateTime.UtcNow - _alarmDefinitionsCacheTimestamp) < _alarmDefCacheDuration)
                {
                    return _alarmDefinitionsCache;
                }
            }

            Logging.getLoggingInstance().printOut("Config Engine - Fetching Alarm Definitions from VMS Configuration...");

            // Reads the alarm definition folder of the master site's management server
            // configuration. Nothing here catches an exception from this query, so it reaches the
            // caller.
            var rawDefinitions = new VideoOS.Platform.ConfigurationItems.ManagementServer(EnvironmentManager.Instance.MasterSite).AlarmDefinitionFolder.AlarmDefinitions;

            // Each definition's Id string becomes a Guid through new Guid, which throws on a
            // malformed id. The list is ordered by Name using the default string comparer.
            var parsedList = rawDefinitions
                .Select(a => new AlarmDefinitionItem
                {
                    Id = new Guid(a.Id),
                    Name = a.Name
                })
                .OrderBy(a => a.Name)
                .ToList();

            // The new list replaces the old one as a whole, so callers already holding the old
            // list are unaffected.
            lock (_alarmDefCacheLock)
            {
                _alarmDefinitionsCache = parsedList;
                _alarmDefinitionsCacheTimestamp = DateTime.UtcNow;
            }

            return _alarmDefinitionsCache;
        }

        /// <summary>
        /// Retrieves the live list of valid views from the VMS, filtering out temporary 
        /// views and guaranteeing natural alphabetical sorting.
        /// </summary>
        public async Task<List<ViewsResponse>> GetValidSystemViewsAsync(SmartRCControllerInstance rcInstance, bool forceRefresh = false)
        {
            // Without a name there is no cache key, so an empty list is returned and nothing is
            // cached.
            if (rcInstance == null || string.IsNullOrEmpty(rcInstance.Name))
                return new List<ViewsResponse>();

            string smartRCName = rcInstance.Name;

            // Return instantly from cache if valid
            if (!forceRefresh && _viewCache.TryGetValue(smartRCName, out var cachedData))
            {
                // An expired entry falls through to a live fetch. forceRefresh skips this check,
                // but a successful fetch still overwrites the entry.
                if ((DateTime.UtcNow - cachedData.Timestamp) < _viewCacheDuration)
                {
                    Logging.getLoggingInstance().printOut($"[View Cache] Returning cached views for {smartRCName}");
                    return cachedData.Views;
                }
            }

            var viewsList = new List<ViewsResponse>();
            try
            {                
                Logging.getLoggingInstance().printOut($"[View Cache] Fetching live views from {smartRCName}...");
                
                // The instance answers with XML text. An empty answer returns an empty list
                // without touching the cache, so an older entry stays in place.
                string response = await rcInstance.sendGetViewsOfClientREST();
                if (string.IsNullOrEmpty(response)) return viewsList;

                // Removes any XML declaration before parsing. The non-greedy pattern stops at the
                // first "?>" after each "<?xml".
                response = System.Text.RegularExpressions.Regex.Replace(response, "<\\?xml.*?\\?>", string.Empty);

                // With XmlResolver set to null, LoadXml does not fetch external entities or DTDs
                // named in the response.
                XmlDocument xmlDocViews = new XmlDocument { XmlResolver = null };
                xmlDocViews.LoadXml(response);
                // The expected shape is a videowallcommand root with a viewlist child holding view
                // elements that carry name and id attributes. Any other shape leaves the list
                // empty and stores nothing in the cache.
                XmlNode viewListNode = xmlDocViews.SelectSingleNode("videowallcommand/viewlist");

                if (viewListNode != null)
                {
                    foreach (XmlNode viewNode in viewListNode.SelectNodes("view"))
                    {
                        try
                        {
                            // Names starting with "Temporary Views." are dropped. A view missing
                            // its name or id attribute, or with an id that Guid.Parse rejects,
                            // throws and is skipped by the empty catch below, so one bad entry
                            // does not lose the rest.
                            if (!viewNode.Attributes["name"].InnerText.StartsWith("Temporary Views."))
                            {
                                viewsList.Add(new ViewsResponse
                                {
                                    ViewName = viewNode.Attributes["name"].InnerText,
                                    ViewId = Guid.Parse(viewNode.Attributes["id"].InnerText)
                                });
                            }
                        }
                        catch { }
                    }

                    // Sort the list alphabetically
                    viewsList.Sort((x, y) => string.Compare(x.ViewName, y.ViewName, StringComparison.OrdinalIgnoreCase));

                    // Store in cache
                    _viewCache[smartRCName] = (DateTime.UtcNow, viewsList);
                }
            }
            catch (Exception ex)
            {
                // After a REST or parse failure, the last cached list for this instance is
                // returned whatever its age; without one, the empty local list is returned.
                Logging.getLoggingInstance().printOut($"[View Cache] Error fetching views for {smartRCName}: {ex.Message}", true);
                if (_viewCache.TryGetValue(smartRCName, out var oldData)) return oldData.Views;
            }
            return viewsList;
        }

        /// <summary>
        /// The setter replaces the list reference that lookups, Save, display building and
        /// dispatcher grouping all read.
        /// </summary>
        public List<SmartRCControllerInstance> SmartRCControllerDefinitionList
        {
            get
            {
                return smartRCControllerDefinitionList;
            }
            set
            {
                smartRCControllerDefinitionList = value;
            }
        }
        /// <summary>
        /// These four accessors hand out and replace the live collections themselves. Changes made
        /// through them take effect at once but reach storage only on the next Save.
        /// </summary>
        public BindingList<SmartRC_Display> SmartRCDisplays
        {
            get
            {
                return _RCDisplayList;
            }
            set
            {
                _RCDisplayList = value;
            }
        }
        public BindingList<ScenarioView> ScenarioViews
        {
            get
            {
                return _ScenarioViewsList;
            }
            set
            {
                _ScenarioViewsList = value;
            }
        }
        public BindingList<MapViewPoint> ViewPoints
        {
            get
            {
                return _MapViewPointsList;
            }
            set
            {
                _MapViewPointsList = value;
            }
        }

        /// <summary>
        /// Replaces the first scenario with the same ScenarioViewId, or appends it when none
        /// matches; for example, with [A, B] a new B' gives [A, B'] and a new C gives [A, B, C]. It
        /// then saves and syncs VMS items and returns Save's result, since updateDeviceItemConfig
        /// always returns true.
        /// </summary>
        public bool AddOrUpdateScenario(ScenarioView newScenario)
        {
            lock (_configLock)
            {
                bool isNew = true;
                for (int i = 0; i < _ScenarioViewsList.Count; i++)
                {
                    if (_ScenarioViewsList[i].ScenarioViewId == newScenario.ScenarioViewId)
                    {
                        _ScenarioViewsList[i] = newScenario;
                        isNew = false;
                        break;
                    }
                }

                if (isNew)
                {
                    _ScenarioViewsList.Add(newScenario);
                }

                // The XML is written before the item tree is synced, and the sync runs even when
                // Save returns false.
                bool success = Save();
                updateDeviceItemConfig();

                return success;
            }
        }


        /// <summary>
        /// Returns false without saving when no scenario has this id. Otherwise the result is
        /// Save's.
        /// </summary>
        public bool DeleteScenario(Guid scenarioId)
        {
            lock (_configLock)
            {
                // Only the first scenario with this id is removed; further entries with the same
                // id would stay.
                var existing = _ScenarioViewsList.FirstOrDefault(s => s.ScenarioViewId == scenarioId);
                if (existing != null)
                {
                    _ScenarioViewsList.Remove(existing);
                    bool success = Save(); // <--- This persists the deletion to the Management Server!
                    updateDeviceItemConfig(); // <--- This removes the Scenario from the VMS Configuration Tree

                    return success;
                }
                return false;
            }
        }

        /// <summary>
        /// Upserts like AddOrUpdateScenario, then points every scenario monitor that uses this id
        /// at the new object so running scenarios use the new layout without a reload. View points
        /// have no VMS items, so only Save follows.
        /// </summary>
        public bool AddOrUpdateViewPoint(MapViewPoint newViewPoint)
        {
            lock (_configLock)
            {
                bool isNew = true;
                for (int i = 0; i < _MapViewPointsList.Count; i++)
                {
                    if (_MapViewPointsList[i].ViewPointId == newViewPoint.ViewPointId)
                    {
                        _MapViewPointsList[i] = newViewPoint;
                        isNew = false;
                        break;
                    }
                }
                if (isNew)
                {
                    _MapViewPointsList.Add(newViewPoint);
                }

                // PROPAGATE the new model to active scenarios so live execution reflects changes immediately
                foreach (var s in _ScenarioViewsList)
                {
                    foreach (var mon in s.ScenarioViewMonitors)
                    {
                        // Dereferences ScenarioViewPoint for every monitor, so each monitor needs
                        // one. Loading always sets one, using an empty MapViewPoint when the id is
                        // unknown.
                        if (mon.ScenarioViewPoint.ViewPointId == newViewPoint.ViewPointId)
                        {
                            mon.ScenarioViewPoint = newViewPoint;
                        }
                    }
                }
                return Save();
            }
        }

        /// <summary>
        /// Throws InvalidOperationException while any scenario monitor references the view point,
        /// so scenarios never keep a layout that has left the master list. Returns false when the
        /// id is absent, and Save's result otherwise.
        /// </summary>
        public bool DeleteViewPoint(Guid viewPointId)
        {
            lock (_configLock)
            {     
                if (_ScenarioViewsList.Any(s => s.ScenarioViewMonitors.Any(m => m.ScenarioViewPoint.ViewPointId == viewPointId)))
                {
                    throw new InvalidOperationException("Cannot delete ViewPoint because it is actively used in a Scenario.");
                }
                for (int i = 0; i < _MapViewPointsList.Count; i++)
                {
                    if (_MapViewPointsList[i].ViewPointId == viewPointId)
                    {
                        _MapViewPointsList.RemoveAt(i);
                        return Save();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Two-level walk over the IO device plugin: every device of SmartIODeviceKind is read
        /// first, then each device's input children, concatenated in device order. Every call
        /// queries the configuration again.
        /// </summary>
        internal List<Item> GetAllDeviceIOInputs()
        {
            var inputList = new List<Item>();

            var ioDeviceList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, null, SmartRCControllerDefinition.SmartIODeviceKind);

            foreach (var ioDevice in ioDeviceList)
            {
                var ioDeviceInputList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, ioDevice, SmartRCControllerDefinition.SmartIODeviceInputKind);


                foreach (var ioDeviceInput in ioDeviceInputList)
                {
                    inputList.Add(ioDeviceInput);
                }

            }
            return inputList;
        }

        /// <summary>
        /// Same walk as GetAllDeviceIOInputs, collecting each IO device's output children instead.
        /// </summary>
        internal List<Item> GetAllDeviceIOOutputs()
        {
            var outputList = new List<Item>();

            var ioDeviceList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, null, SmartRCControllerDefinition.SmartIODeviceKind);

            foreach (var ioDevice in ioDeviceList)
            {
                var ioDeviceOutputList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartIODevicePluginID, ioDevice, SmartRCControllerDefinition.SmartIODeviceOutputKind);


                foreach (var ioDeviceOutput in ioDeviceOutputList)
                {
                    outputList.Add(ioDeviceOutput);
                }

            }
            return outputList;
        }

        /// <summary>
        /// Same two-level walk for the abstract item plugin: abstract devices first, then each
        /// one's abstract items.
        /// </summary>
        internal List<Item> GetAbstractItems()
        {
            var itemList = new List<Item>();

            var abstractDeviceList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartAbstractItemPluginID, null, SmartRCControllerDefinition.SmartAbstractDeviceKind);

            foreach (var abstractDevice in abstractDeviceList)
            {
                var abstractItemList = Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartAbstractItemPluginID, abstractDevice, SmartRCControllerDefinition.SmartAbstractItemKind);
                foreach (var abstractItem in abstractItemList)
                {
                    itemList.Add(abstractItem);
                }

            }
            return itemList;
        }

        public bool IsNewConfigurationAvailable
        {
            get
            {
                return _IsNewConfigurationAvailable;
            }
            set
            {
                _IsNewConfigurationAvailable = value;
            }
        }


        /// <summary>
        /// Read by createMainControllerItem; replaced with the stored value when a configuration is
        /// loaded.
        /// </summary>
        public Guid MainControllerId
        {
            get
            {

                return mainControllerId;
            }
            set
            {
                mainControllerId = value;
            }
        }
        /// <summary>
        /// Linear search returning the first instance whose id matches, or null. It behaves the
        /// same as getSmartRCInstance.
        /// </summary>
        internal SmartRCControllerInstance SmartControllerInstanceById(Guid smartRCId)
        {
            foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
            {
                if (smartRCInstance.rcControllerInstanceId.Equals(smartRCId))
                {
                    return smartRCInstance;
                }
            }
            return null;
        }

        /// <summary>
        /// Plain accessors for the REST server settings. New values reach storage only on the next
        /// Save, which writes every ServerAPI_* attribute.
        /// </summary>
        public bool ServerAPI_Enabled
        {
            get { return _ServerAPI_Enabled; }
            set { _ServerAPI_Enabled = value; }
        }

        public int ServerAPI_Port
        {
            get { return _ServerAPI_Port; }
            set { _ServerAPI_Port = value; }
        }

        public string ServerAPI_CertPath
        {
            get { return _ServerAPI_CertPath; }
            set { _ServerAPI_CertPath = value; }
        }

        public string ServerAPI_CertPass
        {
            get { return _ServerAPI_CertPass; }
            set { _ServerAPI_CertPass = value; }
        }

        public bool ServerAPI_IsIndividualUser
        {
            get { return _ServerAPI_IsIndividualUser; }
            set { _ServerAPI_IsIndividualUser = value; }
        }

        public string ServerAPI_Username
        {
            get { return _ServerAPI_Username; }
            set { _ServerAPI_Username = value; }
        }

        public string ServerAPI_Password
        {
            get { return _ServerAPI_Password; }
            set { _ServerAPI_Password = value; }
        }

        public string ServerAPI_AdminUsername
        {
            get { return _ServerAPI_AdminUsername; }
            set { _ServerAPI_AdminUsername = value; }
        }

        public string ServerAPI_AdminPassword
        {
            get { return _ServerAPI_AdminPassword; }
            set { _ServerAPI_AdminPassword = value; }
        }

        /// <summary>
        /// Returns the live list that generateDispatcherGroups clears and refills while holding a
        /// lock on this same object.
        /// </summary>
        public List<SmartRCAlarmDispatcherGroup> SmartRCAlarmDispatcherGroups
        {
            get
            {
                return _dispatcherGroups;
            }
        }

        /// <summary>
        /// Loading clears and refills whatever list object this field holds at the time, so a list
        /// assigned through the setter is the one that gets refilled.
        /// </summary>
        public List<CategoryItem> LastCategoryItems
        {
            get
            {
                return _lastCategoryItems;
            }
            set
            {
                _lastCategoryItems = value;
            }
        }


        /// <summary>
        /// Needs to be set before any load, save or item sync, because those call it directly.
        /// </summary>
        public SmartRCMainController_Manager SmartRCMainManager
        {
            get
            {
                return _SmartRCMainManager;
            }
            set
            {
                _SmartRCMainManager = value;
            }

        }



        /// <summary>
        /// Rebuilds every group from empty out of the rules of all current instances. Only rules
        /// with DispatchTypeBehavior ShareWithMonitors or ShareWithMonitorsFixedSequence join
        /// groups; other rules are left out.
        /// </summary>
        private void generateDispatcherGroups()
        {
            lock (_dispatcherGroups)
            {
                _dispatcherGroups.Clear();
                List<SmartRCAlarmDispatcherRule> dispatcherrules = getAllDispatcherRules();
                foreach (SmartRCAlarmDispatcherRule rule in dispatcherrules)
                {
                    if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors || rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
                    {
                        setRuleInDispatcherGroup(rule, _dispatcherGroups);
                    }
                }
            }

        }

        /// <summary>
        /// A rule joins an existing group when it lists one of the group's rules in SharedMonitors,
        /// or a group rule lists it; otherwise it starts a new group. The break only leaves the
        /// inner loop, so when several groups match, the last one checked wins. Example: A lists B
        /// and C lists A; A starts group 1, B joins because A lists it, and C joins because it
        /// lists A.
        /// </summary>
        private void setRuleInDispatcherGroup(SmartRCAlarmDispatcherRule rule, List<SmartRCAlarmDispatcherGroup> dispatcherGroups)
        {
            SmartRCAlarmDispatcherGroup dispatcher = null;
            foreach (SmartRCAlarmDispatcherGroup smartRCAlarmDispatcherGroup in dispatcherGroups)
            {
                foreach (SmartRCAlarmDispatcherRule rule2 in smartRCAlarmDispatcherGroup.AlarmDispatcherRulesInGroup)
                {
                    // SharedMonitors holds rule ids, since it is compared with
                    // AlarmDispatcherRuleId in both directions.
                    if (rule.SharedMonitors.Contains(rule2.AlarmDispatcherRuleId))
                    {
                        dispatcher = smartRCAlarmDispatcherGroup;
                        break;
                    }
                    if (rule2.SharedMonitors.Contains(rule.AlarmDispatcherRuleId))
                    {
                        dispatcher = smartRCAlarmDispatcherGroup;
                        break;
                    }
                }
            }
            // Groups are not merged afterwards: a rule that links two existing groups is added to
            // only one of them.
            if (dispatcher == null)
            {
                SmartRCAlarmDispatcherGroup newGroup = new SmartRCAlarmDispatcherGroup(_BackGroundPlugin);
                newGroup.insertRule(rule);
                dispatcherGroups.Add(newGroup);
            }
            else
            {
                dispatcher.insertRule(rule);
            }
        }

        /// <summary>
        /// Flattens the rules of every instance into one list, in instance order and then rule
        /// order.
        /// </summary>
        private List<SmartRCAlarmDispatcherRule> getAllDispatcherRules()
        {
            List<SmartRCAlarmDispatcherRule> dispatcherrules = new List<SmartRCAlarmDispatcherRule>();
            foreach (SmartRCControllerInstance smartRCInstance in SmartRCControllerDefinitionList)
            {
                foreach (SmartRCAlarmDispatcherRule rule in smartRCInstance.AlarmDispatcherRules)
                {
                    dispatcherrules.Add(rule);
                }
            }
            return dispatcherrules;
        }

        /// <summary>
        /// Looks up the scenario by the item's ObjectId and sends normalize to each of its monitors
        /// in turn. The item must match a stored scenario, since the lookup result is used
        /// directly.
        /// </summary>
        internal void ResetScenario(Item item, String userName)
        {
            ScenarioView currentScenario = GetScenarioViewFromItem(item);

            foreach (ScenarioViewMonitor scenarioMonitor in currentScenario.ScenarioViewMonitors)
            {
                Logging.getLoggingInstance().printOut("Preparing to send normalize cmd to " + scenarioMonitor.ScenarioMonitor.ToString() + "... ");
                int monitorNum = scenarioMonitor.ScenarioMonitor.MonitorNumber;

                // The monitor number comes from the display the scenario monitor points to.
                scenarioMonitor.ScenarioMonitor.SmartRCInstance.sendNormalize(monitorNum);
            }
        }

        /// <summary>
        /// With no dynamic cameras the stored template itself is returned, not a copy. Otherwise it
        /// builds a scenario with the template's settings and new monitors whose layout items and
        /// preset cameras have had placeholder GUIDs replaced, leaving the stored template
        /// unchanged.
        /// </summary>
        private ScenarioView CloneAndTranslateScenario(ScenarioView template, List<Guid> dynamicCameras,
                                               DateTime playbackTime, ScenarioActivator scenarioActivator, string labelText)
        {
            if (dynamicCameras == null || dynamicCameras.Count == 0) return template;

            // List positions map to roles: 0 is the alarm source and 1 to 3 are related cameras;
            // missing positions become Guid.Empty. Example: {S, R1} gives sourceGuid S and
            // related1 R1, so DynamicRelatedCam2 and DynamicRelatedCam3 placeholders become
            // Guid.Empty.
            Guid sourceGuid = dynamicCameras.Count > 0 ? dynamicCameras[0] : Guid.Empty;
            Guid related1 = dynamicCameras.Count > 1 ? dynamicCameras[1] : Guid.Empty;
            Guid related2 = dynamicCameras.Count > 2 ? dynamicCameras[2] : Guid.Empty;
            Guid related3 = dynamicCameras.Count > 3 ? dynamicCameras[3] : Guid.Empty;

            // Every template setting passes straight through; only the monitor list starts empty
            // and is filled by the loop below.
            ScenarioView clone = new ScenarioView(
                template.ScenarioViewId,
                template.ScenarioName,
                template.IsManualScenario,
                template.AlarmGuid,
                template.AlarmDefinitionId,
                template.AlarmFilterText,
                template.IsAlarmPopupEnabled,
                template.ScenarioDescription,
                new List<ScenarioViewMonitor>(), // WE REBUILD MONITORS
                template.MapId,
                template.ScenarioActions,
                template.ScenarioPresets,
                template.ShowBorder, // Inherited from Template
                template.ShowLabel,  // Inherited from Template
                template.BorderColor,
                template.BorderSize,
                template.LabelFontSize,
                template.LabelBackground,
                template.LabelTextColor,
                template.LabelAlignement
            );

            foreach (var mon in template.ScenarioViewMonitors)
            {
                // The template's own view point and preset are kept when the monitor has no view
                // point id or no preset camera.
                MapViewPoint cloneVp = mon.ScenarioViewPoint;
                MapPresetCam clonePreset = mon.MapPresetCamera;

                // Process Layout ViewPoint
                if (mon.ScenarioViewPoint.ViewPointId != Guid.Empty)
                {
                    // The layout is re-read from the master list by id rather than taken from the
                    // monitor's reference, so it reflects the latest AddOrUpdateViewPoint.
                    MapViewPoint templateVp = getViewPointById(mon.ScenarioViewPoint.ViewPointId);

                    if (templateVp.ViewPointId != Guid.Empty && templateVp.ViewPointItems != null)
                    {
                        // A new MapViewPoint with the same id, name, layout and duration but its
                        // own item list, so swapping cameras below never touches the stored
                        // layout.
                        cloneVp = new MapViewPoint(templateVp.ViewPointId, templateVp.ViewPointName, new List<object>(),
                                                   templateVp.CustomViewLayout, templateVp.SecondsToShow);

                        foreach (var item in templateVp.ViewPointItems)
                        {
                            cloneVp.ViewPointItems.Add(CloneAndSwapViewItem(item, sourceGuid, related1, related2, related3, playbackTime, scenarioActivator, labelText, template.ShowBorder, template.ShowLabel, template.BorderSize, template.BorderColor, template.LabelFontSize, template.LabelTextColor, template.LabelBackground, template.LabelAlignement));
                        }
                    }
                }

                // Process Preset Camera
                if (mon.MapPresetCamera != null && mon.MapPresetCamera.CameraGuid != Guid.Empty)
                {
                    // CloneAndSwapViewItem returns a MapPresetCam copy for a MapPresetCam input,
                    // so this cast holds.
                    clonePreset = (MapPresetCam)CloneAndSwapViewItem(mon.MapPresetCamera, sourceGuid, related1, related2, related3, playbackTime, scenarioActivator, labelText, template.ShowBorder, template.ShowLabel, template.BorderSize, template.BorderColor, template.LabelFontSize, template.LabelTextColor, template.LabelBackground, template.LabelAlignement);
                }

                // The display (monitor) object and system view id are reused from the template;
                // only the view point and preset may be new.
                clone.ScenarioViewMonitors.Add(new ScenarioViewMonitor(mon.ScenarioMonitor, cloneVp, clonePreset, mon.SystemViewId));
            }

            return clone;
        }

        /// <summary>
        /// MapPresetCam and CarrousselViewItem are deep-copied and have their placeholder GUIDs
        /// replaced; any other item type is returned as the same object. A null item returns null.
        /// </summary>
        private object CloneAndSwapViewItem(object viewItem, Guid sourceGuid, Guid related1, Guid related2, Guid related3,
                                    DateTime playbackTime, ScenarioActivator scenarioActivator, string labelText,
                                    bool showBorder, bool showLabel, int borderSize, Color borderColor,
                                    int labelFontSize, Color labelTextColor, Color labelBackground, string labelAlignement)
        {
            if (viewItem == null) return null;

            // 1. Handle Preset Camera
            if (viewItem is MapPresetCam preset)
            {
                // A Json.NET serialize and deserialize round trip produces an independent copy, so
                // the edits below never reach the stored view point. Only members that Json.NET
                // serializes survive the copy.
                string jsonSafeCopy = JsonConvert.SerializeObject(preset);
                MapPresetCam safeCopy = JsonConvert.DeserializeObject<MapPresetCam>(jsonSafeCopy);

                // At most one replacement applies per preset. Only the alarm-camera placeholder
                // can also receive the scenario's border and label settings.
                if (safeCopy.CameraGuid == DynamicAlarmCam1)
                {
                    safeCopy.CameraGuid = sourceGuid;

                    // ONLY inject the label into LIVE cameras, leave Playbacks untouched!
                    if (safeCopy.IsLiveView && (scenarioActivator == ScenarioActivator.Alarm || scenarioActivator == ScenarioActivator.Rule))
                    {
                        safeCopy.ShowBorder = showBorder;
                        safeCopy.BorderColor = borderColor;
                        safeCopy.BorderSize = borderSize;
                        safeCopy.ShowLabel = showLabel;
                        safeCopy.LabelText = labelText;
                        safeCopy.LabelFontSize = labelFontSize;
                        safeCopy.LabelTextColor = labelTextColor;
                        safeCopy.LabelBackground = labelBackground;
                        safeCopy.LabelAlignement = labelAlignement;
                    }
                }
                else if (safeCopy.CameraGuid == DynamicRelatedCam1) safeCopy.CameraGuid = related1;
                else if (safeCopy.CameraGuid == DynamicRelatedCam2) safeCopy.CameraGuid = related2;
                else if (safeCopy.CameraGuid == DynamicRelatedCam3) safeCopy.CameraGuid = related3;

                // Runs only for playback presets when a time was passed. default(DateTime) equals
                // DateTime.MinValue, so activations without a timestamp keep the preset's own
                // PlaybackTime.
                if (!safeCopy.IsLiveView && playbackTime != DateTime.MinValue)
                {
                    safeCopy.PlaybackTime = playbackTime;
                }
                return safeCopy;
            }

            // 2. Handle Carroussel
            if (viewItem is CarrousselViewItem carrousel)
            {
                // Same deep copy for carrousels, then each entry's CamId is swapped the same way
                // as a preset's CameraGuid.
                string jsonSafeCopy = JsonConvert.SerializeObject(carrousel);
                CarrousselViewItem safeCopy = JsonConvert.DeserializeObject<CarrousselViewItem>(jsonSafeCopy);
                if (safeCopy.CarrousselItems != null)
                {
                    foreach (var item in safeCopy.CarrousselItems)
                    {
                        // Example: items [DynamicAlarmCam1, X, DynamicRelatedCam1] with source S
                        // and related1 R become [S, X, R]; X is not a placeholder and stays.
                        if (item.CamId == DynamicAlarmCam1) item.CamId = sourceGuid;
                        else if (item.CamId == DynamicRelatedCam1) item.CamId = related1;
                        else if (item.CamId == DynamicRelatedCam2) item.CamId = related2;
                        else if (item.CamId == DynamicRelatedCam3) item.CamId = related3;
                    }
                }
                return safeCopy;
            }

            // Return SpecialViewItems and PauseViewItems unchanged
            return viewItem;
        }

        /// <summary>
        /// Resolves the scenario from the item's ObjectId and the user by name from the security
        /// manager cache, then starts the async overload without awaiting it. This call returns
        /// before any command is sent, and the overload's result string is discarded.
        /// </summary>
        internal void ActivateScenario(Item item, ScenarioActivator scenarioActivator, String user, string labelText, DateTime timestamp = default(DateTime), List<Guid> dynamicCameras = null)
        {
            ScenarioView scenarioView = this.GetScenarioViewFromItem(item);
            // Resolve the user from the security manager's cache.
            this.ActivateScenario(scenarioView, scenarioActivator, _BackGroundPlugin.SecurityManager.GetCachedUserByName(user), labelText, timestamp, dynamicCameras);
        }
        /// <summary>
        /// Returns the failure messages joined by newlines, or an empty string when every monitor
        /// succeeded. Preset and action outcomes are not part of the result, because those run
        /// later on the thread pool.
        /// </summary>
        internal async Task<string> ActivateScenario(ScenarioView scenarioView, ScenarioActivator scenarioActivator, SmartRCControllerSecurityManager.CachedUser user, string labelText, DateTime timestamp = default(DateTime), List<Guid> dynamicCameras = null)
        {
            ScenarioView scenario = CloneAndTranslateScenario(scenarioView, dynamicCameras, timestamp, scenarioActivator, labelText);
            // Stays empty when no user was resolved. ExecuteScenarioAction then substitutes an
            // admin SID for abstract item and device IO actions.
            string effectiveUserSID = string.Empty;
            if (user != null)
            {
                effectiveUserSID = user.SID;
            }
            StringBuilder finalResponse = new StringBuilder();

            // Defer presets: collect unique preset commands per camera (last wins) and execute AFTER views
            System.Collections.Concurrent.ConcurrentDictionary<Guid, Guid> presetsToExecute
                = new System.Collections.Concurrent.ConcurrentDictionary<Guid, Guid>();

            // 1. Fire and Await ALL monitors IN PARALLEL
            var monitorTasks = scenario.ScenarioViewMonitors.Select(async scenarioMonitor =>
            {
                // Each lambda runs concurrently with the others once it reaches its first await,
                // which is why presetsToExecute is a ConcurrentDictionary.
                Logging.getLoggingInstance().printOut("Preparing to send cmd to " + scenarioMonitor.ScenarioMonitor.ToString() + "... ");
                int monitorNum = scenarioMonitor.ScenarioMonitor.MonitorNumber;
                var rcInstance = scenarioMonitor.ScenarioMonitor.SmartRCInstance;
                // A display without an instance produces a failure message instead of an
                // exception, so the other monitors still run.
                if (rcInstance == null) return $"Failed to send to {scenarioMonitor.ScenarioMonitor.Name}: SmartRC Instance is null.";

                try
                {
                    string currentResponse = string.Empty;
                    string actionDescription = string.Empty; // To know what the SmartRC tried to do

                    // Only one kind of content is sent per monitor, in this order of priority:
                    // system view first, then layout view point, then single preset camera. A
                    // monitor with none of them sends nothing and counts as a success.
                    if (scenarioMonitor.SystemViewId != Guid.Empty)
                    {
                        actionDescription = $"System View";
                        currentResponse = await rcInstance.sendViewREST(monitorNum, "System View", scenarioMonitor.SystemViewId);
                    }
                    else if (scenarioMonitor.ScenarioViewPoint.ViewPointId != Guid.Empty)
                    {
                        MapViewPoint viewPoint = scenarioMonitor.ScenarioViewPoint;
                        // A view point with no items, such as the empty MapViewPoint placed when
                        // loading could not resolve an id, is looked up again in the master list
                        // by id.
                        if (viewPoint.ViewPointItems == null || viewPoint.ViewPointItems.Count == 0)
                            viewPoint = this.getViewPointById(scenarioMonitor.ScenarioViewPoint.ViewPointId);

                        if (viewPoint.ViewPointId != Guid.Empty)
                        {
                            actionDescription = viewPoint.ViewPointName;

                            if (viewPoint.ViewPointItems != null)
                            {
                                foreach (var viewPointItem in viewPoint.ViewPointItems)
                                {
                                    // Presets inside the layout are queued per camera. When two
                                    // monitors use the same camera, the entry written last wins,
                                    // and with parallel monitors which one that is depends on
                                    // timing.
                                    if (viewPointItem is MapPresetCam preset && preset.CameraGuid != Guid.Empty)
                                    {
                                        presetsToExecute[preset.CameraGuid] = preset.PresetGuid;
                                    }
                                }
                            }

                            currentResponse = await rcInstance.sendViewPointREST(monitorNum, viewPoint, true);
                        }
                    }
                    else if (scenarioMonitor.MapPresetCamera != null && scenarioMonitor.MapPresetCamera.CameraGuid != Guid.Empty)
                    {
                        actionDescription = $"Camera {scenarioMonitor.MapPresetCamera.CameraGuid}";

                        if (scenarioMonitor.MapPresetCamera.PresetGuid != Guid.Empty)
                        {
                            presetsToExecute[scenarioMonitor.MapPresetCamera.CameraGuid] = scenarioMonitor.MapPresetCamera.PresetGuid;
                        }

                        currentResponse = await rcInstance.sendPresetCamREST(monitorNum, scenarioMonitor.MapPresetCamera, true);
                    }

                    // Check the SmartRC XML response for a rejected command
                    if (!string.IsNullOrEmpty(currentResponse) && currentResponse.Contains("success=\"False\""))
                    {
                        // A rejection is detected by a plain substring test for success="False";
                        // any other non-empty response counts as success.
                        return $"Failed to send {actionDescription} to {scenarioMonitor.ScenarioMonitor.Name}: SmartRC rejected the command.";
                    }

                    return null; // Success
                }
                catch (Exception ex)
                {
                    return $"Exception sending to {scenarioMonitor.ScenarioMonitor.Name}: {ex.Message}";
                }
            });

            // WhenAll returns results in monitor order, so messages appear in the scenario's
            // monitor order whichever monitor finished first.
            var results = await Task.WhenAll(monitorTasks);
            foreach (var res in results)
            {
                if (!string.IsNullOrEmpty(res)) finalResponse.AppendLine(res);
            }

            // 2. PTZ presets are executed after the views.
            if (scenarioView.ScenarioPresets != null)
            {
                // Scenario-level presets are applied after the monitor presets, so for the same
                // camera they replace any preset queued by a monitor.
                foreach (var preset in scenarioView.ScenarioPresets)
                {
                    if (preset.CameraGuid != Guid.Empty && preset.PresetGuid != Guid.Empty)
                    {
                        presetsToExecute[preset.CameraGuid] = preset.PresetGuid;
                    }
                }
            }

            foreach (var kvp in presetsToExecute)
            {
                // Each distinct camera gets one preset task on the thread pool that is not
                // awaited, so the method can return before any PTZ move has been sent.
                if (kvp.Value != Guid.Empty)
                {
                    Task.Run(() => ExecutePTZPreset(kvp.Key, kvp.Value));
                }
            }

            // 3. Scenario actions
            if (scenarioView.ScenarioActions != null && scenarioView.ScenarioActions.Count > 0)
            {
                // Each action gets its own thread-pool task that is not awaited, so actions may
                // run in any order and may overlap.
                foreach (var action in scenarioView.ScenarioActions)
                {
                    // Pass the SID into Task.Run
                    Task.Run(async () => await ExecuteScenarioAction(action, effectiveUserSID));
                }
            }

            // The string contains monitor failures only.
            return finalResponse.ToString();
        }    

        /// <summary>
        /// Resolves a PtzPreset FQID safely using the Configuration API based on either its UUID or its Name.
        /// </summary>
        public VideoOS.Platform.FQID ResolvePresetFQID(VideoOS.Platform.Item cameraItem, RestServer.Model.PresetIdentifierType type, string value)
        {
            // Returns null for a null camera or empty value. Every failure inside is logged and
            // also returns null.
            if (cameraItem == null || string.IsNullOrEmpty(value)) return null;
            try
            {
                var camConfig = new VideoOS.Platform.ConfigurationItems.Camera(cameraItem.FQID);
                if (camConfig.PtzPresetFolder != null)
                {
                    Guid presetId;
                    VideoOS.Platform.ConfigurationItems.PtzPreset targetPreset = null;

                    // In ID mode the preset's Id string is compared case-insensitively with the
                    // GUID's default hyphenated form. If type is ID but the value is not a GUID,
                    // the else branch runs and matches by name instead, so ("ID", "Home") searches
                    // for a preset named Home.
                    if (type == RestServer.Model.PresetIdentifierType.ID && Guid.TryParse(value, out presetId))
                    {
                        targetPreset = camConfig.PtzPresetFolder.PtzPresets
                            .FirstOrDefault(p => p.Id.Equals(presetId.ToString(), StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        // Defaults to Name
                        targetPreset = camConfig.PtzPresetFolder.PtzPresets
                            .FirstOrDefault(p => p.Name.Equals(value, StringComparison.OrdinalIgnoreCase));
                    }

                    if (targetPreset != null)
                    {
                        // Builds the preset's FQID under the camera: same server, the camera's
                        // ObjectId as parent, the preset's id string, the camera's folder type,
                        // and Kind.Preset.
                        return new VideoOS.Platform.FQID(
                            cameraItem.FQID.ServerId,
                            cameraItem.FQID.ObjectId,
                            targetPreset.Id, 
                            cameraItem.FQID.FolderType,
                            VideoOS.Platform.Kind.Preset
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Camera configuration or preset folder errors are logged with the camera name,
                // and the method falls through to return null.
                Logging.getLoggingInstance().printOut($"Config API Preset Lookup Failed for {cameraItem.Name}: {ex.Message}", true);
            }
            return null;
        }
        /// <summary>
        /// Looks up the camera, resolves the preset in ID mode through ResolvePresetFQID, and sends
        /// a TriggerCommand message to the preset FQID. It runs on the thread pool from
        /// ActivateScenario, so every failure only reaches the log.
        /// </summary>
        private void ExecutePTZPreset(Guid cameraId, Guid presetGuid)
        {
            try
            {
                // A camera id that matches no camera item gives null and is logged below instead
                // of throwing.
                var camItem = VideoOS.Platform.Configuration.Instance.GetItem(cameraId, VideoOS.Platform.Kind.Camera);
                if (camItem != null)
                {
                    // Use the resolver to safely find the physical Preset FQID from the configuration tree
                    var presetFQID = ResolvePresetFQID(camItem, RestServer.Model.PresetIdentifierType.ID, presetGuid.ToString());
                    
                    if (presetFQID != null)
                    {
                        VideoOS.Platform.EnvironmentManager.Instance.SendMessage(
                            new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand),
                            presetFQID
                        );
                        Logging.getLoggingInstance().printOut($"Triggered PTZ Preset '{presetFQID.ObjectIdString}' for Camera {camItem.Name}");
                    }
                    else
                    {
                        Logging.getLoggingInstance().printOut($"PTZ Preset  not found for Camera {camItem.Name}.");
                    }
                }
                else
                {
                    Logging.getLoggingInstance().printOut($"PTZ Preset failed - Camera not found for ID: {cameraId}.");
                }
            }
            catch (Exception ex)
            {
                Logging.getLoggingInstance().printOut($"Exception triggering PTZ: {ex.Message}");
            }
        }
        /// <summary>
        /// Dispatches on action type. The item-based types need a non-empty TargetId, and HTTP and
        /// TCP need a non-empty Command; an action that fits no branch does nothing. Every
        /// exception is caught and logged, so callers never see a failure.
        /// </summary>
        internal async Task ExecuteScenarioAction(RestServer.Model.ScenarioAction action, string effectiveSid)
        {
            try
            {
                Logging.getLoggingInstance().printOut($"Executing Scenario Action: {action.Type} -> {action.Command ?? action.TargetName}");

                // A user-defined event is triggered by sending TriggerCommand to its FQID. An
                // unknown id is logged instead of sent.
                if (action.Type == RestServer.Model.ScenarioActionType.TriggerEvent && action.TargetId != Guid.Empty)
                {
                    var mipItem = VideoOS.Platform.Configuration.Instance.GetItem(action.TargetId, VideoOS.Platform.Kind.TriggerEvent);
                    if (mipItem == null)
                    {
                        Logging.getLoggingInstance().printOut($"Executing Scenario Action failed: {action.Type} -> {action.Command ?? action.TargetName} -> Could not find User defined Event!");
                    }
                    else
                    {
                        EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand), mipItem.FQID);
                    }

                }
                else if (action.Type == RestServer.Model.ScenarioActionType.HardwareOutput && action.TargetId != Guid.Empty)
                {
                    // Command "Activate" or "Deactivate", in any case, selects the output activate
                    // or deactivate message id; any other command sends the generic
                    // TriggerCommand.
                    var outputItem = VideoOS.Platform.Configuration.Instance.GetItem(action.TargetId, VideoOS.Platform.Kind.Output);
                    string cmd = VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand;
                    if (action.Command.Equals("Activate", StringComparison.OrdinalIgnoreCase)) cmd = "Control.OutputActivate";
                    else if (action.Command.Equals("Deactivate", StringComparison.OrdinalIgnoreCase)) cmd = "Control.OutputDeactivate";

                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(cmd), outputItem.FQID);
                }
                else if (action.Type == RestServer.Model.ScenarioActionType.AbstractItem && action.TargetId != Guid.Empty)
                {
                    // The command word goes into the message Data with the item as RelatedFQID:
                    // Trigger gives ACTIVATEDEFAULTITEM, Deactivate gives DEACTIVATEITEM, and
                    // Activate or anything else gives ACTIVATEITEM.
                    var abstractItem = VideoOS.Platform.Configuration.Instance.GetItem(action.TargetId, SmartRCControllerDefinition.SmartAbstractItemKind);

                    if (abstractItem == null)
                    {
                        Logging.getLoggingInstance().printOut($"Executing AbstractItem Action Failed: {action.Type} -> {action.Command ?? action.TargetName} -> Could not find Abstract Item!");
                    }
                    else
                    {
                        string cmd = "ACTIVATEITEM";
                        if (action.Command.Equals("Trigger", StringComparison.OrdinalIgnoreCase)) cmd = "ACTIVATEDEFAULTITEM";
                        else if (action.Command.Equals("Activate", StringComparison.OrdinalIgnoreCase)) cmd = "ACTIVATEITEM";
                        else if (action.Command.Equals("Deactivate", StringComparison.OrdinalIgnoreCase)) cmd = "DEACTIVATEITEM";

                        VideoOS.Platform.Messaging.Message msg = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand)
                        {
                            Data = cmd,
                            RelatedFQID = abstractItem.FQID
                        };

                        // An empty SID and the two internal placeholder SIDs are replaced by
                        // whatever GetFirstAvailableAdminSID returns, so the message carries that
                        // SID as its sender.
                        if (string.IsNullOrEmpty(effectiveSid) || effectiveSid == "INTERNAL_ADMIN_SID" || effectiveSid == "INTERNAL_STD_SID")
                        {
                            effectiveSid = _BackGroundPlugin.SecurityManager.GetFirstAvailableAdminSID();
                        }

                        // The sender is described as a User-kind FQID on the item's server, with
                        // the SID in ObjectIdString and an empty ObjectId.
                        FQID senderFqid = new FQID();
                        senderFqid.ServerId = abstractItem.FQID.ServerId;
                        senderFqid.ObjectId = Guid.Empty;
                        senderFqid.ObjectIdString = effectiveSid;
                        senderFqid.Kind = VideoOS.Platform.Kind.User;
                        senderFqid.FolderType = 0;

                        // The three-argument SendMessage passes the destination item and the
                        // sender FQID along with the message.
                        EnvironmentManager.Instance.SendMessage(msg, abstractItem.FQID, senderFqid);
                    }
                }
                else if (action.Type == RestServer.Model.ScenarioActionType.DeviceIOOutput && action.TargetId != Guid.Empty)
                {
                    // Same pattern as abstract items, using the device IO output kind and the
                    // ACTIVATEDEFAULTOUTPUT, ACTIVATEOUTPUT and DEACTIVATEOUTPUT words.
                    var deviceOutput = VideoOS.Platform.Configuration.Instance.GetItem(action.TargetId, SmartRCControllerDefinition.SmartIODeviceOutputKind);

                    if (deviceOutput == null)
                    {
                        Logging.getLoggingInstance().printOut($"Executing DeviceIO Output Action Failed: {action.Type} -> {action.Command ?? action.TargetName} -> Could not find Device IO Output!");
                    }
                    else
                    {
                        string cmd = "ACTIVATEOUTPUT";
                        if (action.Command.Equals("Trigger", StringComparison.OrdinalIgnoreCase)) cmd = "ACTIVATEDEFAULTOUTPUT";
                        else if (action.Command.Equals("Activate", StringComparison.OrdinalIgnoreCase)) cmd = "ACTIVATEOUTPUT";
                        else if (action.Command.Equals("Deactivate", StringComparison.OrdinalIgnoreCase)) cmd = "DEACTIVATEOUTPUT";

                        VideoOS.Platform.Messaging.Message msg = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.Control.TriggerCommand)
                        {
                            Data = cmd,
                            RelatedFQID = deviceOutput.FQID
                        };

                        if (string.IsNullOrEmpty(effectiveSid) || effectiveSid == "INTERNAL_ADMIN_SID" || effectiveSid == "INTERNAL_STD_SID")
                        {
                            effectiveSid = _BackGroundPlugin.SecurityManager.GetFirstAvailableAdminSID();
                        }

                        FQID senderFqid = new FQID();
                        senderFqid.ServerId = deviceOutput.FQID.ServerId;
                        senderFqid.ObjectId = Guid.Empty;
                        senderFqid.ObjectIdString = effectiveSid;
                        senderFqid.Kind = VideoOS.Platform.Kind.User;
                        senderFqid.FolderType = 0;

                        EnvironmentManager.Instance.SendMessage(msg, deviceOutput.FQID, senderFqid);
                    }
                }
                else if (action.Type == RestServer.Model.ScenarioActionType.HTTP && !string.IsNullOrEmpty(action.Command))
                {
                    // For HTTP and TCP actions, Command holds the URL or the host:port text.
                    await ExecuteHttpAction(action);
                }
                else if (action.Type == RestServer.Model.ScenarioActionType.TCP && !string.IsNullOrEmpty(action.Command))
                {
                    await ExecuteTcpAction(action);
                }
            }
            catch (Exception ex)
            {
                // Only the action type is logged, so the target has to be found from the earlier
                // "Executing Scenario Action" line.
                Logging.getLoggingInstance().printOut($"Exception executing Scenario Action {action.Type}: {ex.Message}");
            }
        }

        /// <summary>
        /// Command is the URL. A non-blank Payload is sent as a UTF-8 JSON POST; otherwise a GET is
        /// sent. Errors and non-success status codes are logged, never thrown.
        /// </summary>
        private async Task ExecuteHttpAction(ScenarioAction action)
        {
            // A new handler per call. Credentials are attached only when UseAuth is set and
            // Username is non-empty; the password may be empty.
            var handler = new HttpClientHandler();
            if (action.UseAuth && !string.IsNullOrEmpty(action.Username))
            {
                handler.Credentials = new System.Net.NetworkCredential(action.Username, action.Password);
            }

            using (HttpClient client = new HttpClient(handler))
            {
                // Each request waits at most five seconds; a timeout ends up in the catch below
                // and is logged.
                client.Timeout = TimeSpan.FromSeconds(5);
                try
                {
                    HttpResponseMessage resp;
                    if (!string.IsNullOrWhiteSpace(action.Payload))
                    {
                        var content = new StringContent(action.Payload, Encoding.UTF8, "application/json");
                        resp = await client.PostAsync(action.Command, content);
                    }
                    else
                    {
                        resp = await client.GetAsync(action.Command);
                    }

                    // The response body is not read; only the status code is checked.
                    if (!resp.IsSuccessStatusCode)
                    {
                        Logging.getLoggingInstance().printOut($"HTTP Action to {action.TargetName} returned: {resp.StatusCode}");
                    }
                }
                catch (Exception ex)
                {
                    Logging.getLoggingInstance().printOut($"HTTP Execution Error ({action.TargetName}): {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Command must be host:port. Anything that does not split into exactly two parts with an
        /// integer port is skipped without a log entry. Example: "name:4001" connects to host
        /// "name" on port 4001, while an IPv6 literal containing colons splits into more parts and
        /// is skipped.
        /// </summary>
        private async Task ExecuteTcpAction(ScenarioAction action)
        {
            var parts = action.Command.Split(':');
            if (parts.Length == 2 && int.TryParse(parts[1], out int port))
            {
                try
                {
                    using (var client = new System.Net.Sockets.TcpClient())
                    {
                        var connectTask = client.ConnectAsync(parts[0], port);
                        // Races the connect against a 3000 ms delay. On timeout the using block
                        // disposes the client instead of waiting for the connect to finish.
                        if (await Task.WhenAny(connectTask, Task.Delay(3000)) == connectTask)
                        {
                            await connectTask;
                            using (var stream = client.GetStream())
                            {
                                // The payload is sent once, followed by CRLF. A null Payload
                                // concatenates as an empty string, so only CRLF is sent. Nothing
                                // is read back.
                                byte[] data = Encoding.UTF8.GetBytes(action.Payload + "\r\n");
                                await stream.WriteAsync(data, 0, data.Length);
                                await stream.FlushAsync();
                            }
                        }
                        else
                        {
                            Logging.getLoggingInstance().printOut($"TCP Connection Timeout: {action.Command}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.getLoggingInstance().printOut($"TCP Error ({action.Command}): {ex.Message}");
                }
            }
        }


        /// <summary>
        /// Returns the first view point with this id, or the type's default value when none
        /// matches.
        /// </summary>
        public MapViewPoint getViewPointById(Guid viewPointId)
        {
            foreach (MapViewPoint mapViewPoint in ViewPoints)
            {
                Guid id = mapViewPoint.ViewPointId;
                if (id.Equals(viewPointId))
                {
                    return mapViewPoint;
                }
            }
            return default(MapViewPoint);
        }

        /// <summary>
        /// needUpdate forces a fresh lookup of the main item. createDriverPluginFromXml ignores
        /// null, so when nothing can be read the current lists stay unchanged.
        /// </summary>
        internal void LoadConfiguration(bool needUpdate)
        {
            XmlNode driverNode = readConfigurationDataNode(needUpdate);
            // A reload takes the loaded instances over only when a configuration was read.
            _IsNewConfigurationAvailable = driverNode != null;
            this.createDriverPluginFromXml(driverNode);
        }

        /// <summary>
        /// Exact, case-sensitive name match over all cameras in GetAllCameras order, which queries
        /// the configuration on each call. Returns Guid.Empty when no camera has this name.
        /// </summary>
        internal Guid GetCameraByName(string name)
        {
            var cameras = GetAllCameras();
            foreach (var item in cameras)
            {
                if (item.Name.Equals(name))
                {
                    return item.FQID.ObjectId;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Parses the whole configuration under _configLock in a fixed order: root attributes,
        /// categories, instances with rules, then view points, then scenarios. Scenarios resolve
        /// their view points and displays from what was parsed just before them. Any exception not
        /// caught by an inner handler abandons the rest of the load silently.
        /// </summary>
        private void createDriverPluginFromXml(XmlNode driverNode)
        {
            if (driverNode != null)
            {
                lock (_configLock)
                {
                    try
                    {
                        // The argument is the XmlDocument from readConfigurationDataNode, so this
                        // selects its root element.
                        driverNode = driverNode.SelectSingleNode("SmartRCControllerPluginConfiguration");
                        List<SmartRCControllerInstance> instanceList = new List<SmartRCControllerInstance>();
                        Guid ruleid = Guid.NewGuid();
                        // A missing or malformed id keeps a new random GUID. Unlike instance ids,
                        // this does not set saveGuid.
                        try { ruleid = Guid.Parse(driverNode.Attributes["mainControllerId"].InnerText); }
                        catch (Exception) { }
                        mainControllerId = ruleid;

                        // The ServerAPI_Enabled attribute gates the whole REST block. When it is
                        // present, the port, certificate and user attributes must be present and
                        // parse too, otherwise the outer catch abandons everything after this
                        // point.
                        if (driverNode.Attributes["ServerAPI_Enabled"] != null)
                        {
                            _ServerAPI_Enabled = bool.Parse(driverNode.Attributes["ServerAPI_Enabled"].InnerText);
                            _ServerAPI_Port = int.Parse(driverNode.Attributes["ServerAPI_Port"].InnerText);
                            _ServerAPI_CertPath = driverNode.Attributes["ServerAPI_CertPath"].InnerText;
                            _ServerAPI_CertPass = driverNode.Attributes["ServerAPI_CertPass"].InnerText;
                            _ServerAPI_IsIndividualUser = bool.Parse(driverNode.Attributes["ServerAPI_IsIndividualUser"].InnerText);
                            _ServerAPI_Username = driverNode.Attributes["ServerAPI_Username"].InnerText;
                            _ServerAPI_Password = driverNode.Attributes["ServerAPI_Password"].InnerText;

                            // Default to the standard user credentials if the attributes don't exist yet (backwards compatibility)
                            _ServerAPI_AdminUsername = _ServerAPI_Username;
                            _ServerAPI_AdminPassword = _ServerAPI_Password;

                            // If they DO exist, overwrite the defaults!
                            if (driverNode.Attributes["ServerAPI_AdminUsername"] != null)
                            {
                                _ServerAPI_AdminUsername = driverNode.Attributes["ServerAPI_AdminUsername"].InnerText;
                                _ServerAPI_AdminPassword = driverNode.Attributes["ServerAPI_AdminPassword"].InnerText;
                            }
                        }

                        // Load Global Queue Behavior (Default to ImmediateOverride for backward compatibility)
                        GlobalScenarioBehavior = ScenarioQueueBehavior.ImmediateOverride;
                        // Enum.TryParse with ignoreCase true, so "immediateoverride" parses. A
                        // numeric string such as "5" also parses, even when no member has that
                        // value.
                        if (driverNode.Attributes["Scenario_Alarm_Behavior"] != null)
                        {
                            string behaviorStr = driverNode.Attributes["Scenario_Alarm_Behavior"].Value;
                            if (Enum.TryParse<ScenarioQueueBehavior>(behaviorStr, true, out ScenarioQueueBehavior parsedBehavior))
                            {
                                GlobalScenarioBehavior = parsedBehavior;
                            }
                            else
                            {
                                Logging.getLoggingInstance().printOut($"Warning: Invalid ScenarioQueueBehavior '{behaviorStr}' in XML. Using default.");
                            }
                        }

                        // Categories are cleared first. A CatNumber that is not an integer throws
                        // into the outer catch, leaving the instance, view point and scenario
                        // lists unloaded.
                        _lastCategoryItems.Clear();
                        XmlNodeList alarmCategoryNodeList = driverNode.SelectNodes("AlarmCategory");
                        foreach (XmlNode alarmCategoryNode in alarmCategoryNodeList)
                        {
                            string catName = alarmCategoryNode.Attributes["CatName"].Value;
                            int catNumber = int.Parse(alarmCategoryNode.Attributes["CatNumber"].Value);
                            CategoryItem item = new CategoryItem(catName, catNumber);
                            _lastCategoryItems.Add(item);
                        }
                        // Each SmartRCController element becomes one instance. A failure inside
                        // one is logged and drops only that instance.
                        XmlNodeList instanceNodeList = driverNode.SelectNodes("SmartRCController");
                        // Set when an instance had no parsable rcinstanceid. A Save after loading
                        // then writes the generated ids, so the same ids come back on the next
                        // load.
                        bool saveGuid = false;

                        foreach (XmlNode node in instanceNodeList)
                        {
                            try
                            {
                                Guid newId = Guid.NewGuid();
                                // An instance without a usable id gets a random GUID, which Save
                                // stores because saveGuid is set.
                                try { newId = Guid.Parse(node.Attributes["rcinstanceid"].InnerText); }
                                catch (Exception)
                                {
                                    saveGuid = true;
                                }
                                // Optional attributes default to name "RC Instance Name", 2
                                // monitors, no SSL, no authentication and empty credentials.
                                // Address and port are required: if either is missing or the port
                                // is not an integer, the instance is logged and skipped.
                                string name = "RC Instance Name";
                                try { name = node.Attributes["name"].InnerText; }
                                catch (Exception) { }

                                // The address is taken as text, exactly as stored.
                                string addressValue = node.Attributes["address"].InnerText;
                                int portValue = int.Parse(node.Attributes["port"].InnerText);
                                int monitorAmount = 2;
                                try { monitorAmount = int.Parse(node.Attributes["monitorAmount"].InnerText); } catch (Exception) { }

                                bool useSslValue = false;
                                try { useSslValue = bool.Parse(node.Attributes["isssl"].InnerText); } catch (Exception) { }

                                bool useAuthenticationValue = false;
                                try { useAuthenticationValue = bool.Parse(node.Attributes["useAuthentication"].InnerText); } catch (Exception) { }

                                string usernameValue = string.Empty;
                                try { usernameValue = node.Attributes["username"].InnerText; } catch (Exception) { }

                                string passwordValue = string.Empty;
                                try { passwordValue = node.Attributes["password"].InnerText; } catch (Exception) { }
                                SmartRCControllerInstance smartRCInstance = new SmartRCControllerInstance(newId, name, addressValue, portValue, useSslValue, monitorAmount, useAuthenticationValue, usernameValue, passwordValue);
                                // Rules live in rule elements under a DispatcherRules child. An
                                // exception in any rule drops the whole instance, because the
                                // instance's catch is the nearest one.
                                if (node.SelectSingleNode("DispatcherRules") != null)
                                {
                                    foreach (XmlNode dispatcherRuleNode in node.SelectSingleNode("DispatcherRules").SelectNodes("rule"))
                                    {
                                        // A ruleId that is present must parse. Without one the
                                        // rule gets a new random id on every load, and loading
                                        // does not flag it for saving.
                                        Guid rulenewId = Guid.NewGuid();
                                        if (dispatcherRuleNode.Attributes["ruleId"] != null)
                                        {
                                            rulenewId = Guid.Parse(dispatcherRuleNode.Attributes["ruleId"].InnerText);
                                        }
                                        // enabled, monitorindex and behavior are required; the
                                        // behavior integer is cast to QueueBehavior without a
                                        // range check.
                                        bool enabled = bool.Parse(dispatcherRuleNode.Attributes["enabled"].InnerText);
                                        int runOnMonitor = int.Parse(dispatcherRuleNode.Attributes["monitorindex"].InnerText);
                                        QueueBehavior behavior = (QueueBehavior)int.Parse(dispatcherRuleNode.Attributes["behavior"].InnerText);
                                        VideoOS.Platform.Item item = null;
                                        // The clear event is looked up as a TriggerEvent item. A
                                        // bad GUID, or no matching item, leaves it null.
                                        if (dispatcherRuleNode.Attributes["clearmonitoreventid"] != null)
                                        {
                                            try
                                            {
                                                Guid gid = Guid.Parse(dispatcherRuleNode.Attributes["clearmonitoreventid"].InnerText);
                                                item = VideoOS.Platform.Configuration.Instance.GetItem(gid, Kind.TriggerEvent);
                                            }
                                            catch (Exception) { }
                                        }
                                        // dispatchbehavior is read first and queuebehavior is the
                                        // fallback. The integer is cast without a range check, and
                                        // a missing or non-numeric value keeps NONE_SLAVE.
                                        DispatchTypeBehavior dispatchTypeBehavior = DispatchTypeBehavior.NONE_SLAVE;
                                        try
                                        {
                                            if (dispatcherRuleNode.Attributes["dispatchbehavior"] != null)
                                            {
                                                dispatchTypeBehavior = (DispatchTypeBehavior)int.Parse(dispatcherRuleNode.Attributes["dispatchbehavior"].InnerText);
                                            }
                                            else
                                            {
                                                dispatchTypeBehavior = (DispatchTypeBehavior)int.Parse(dispatcherRuleNode.Attributes["queuebehavior"].InnerText);
                                            }
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        // Display defaults when attributes are missing or invalid:
                                        // 1 alarm shown, 1 column, no alarm info, font size 42,
                                        // empty style, Arial family.
                                        int maxstoshow = 1;
                                        try { maxstoshow = int.Parse(dispatcherRuleNode.Attributes["maxalarmstoshow"].InnerText); }
                                        catch (Exception) { }
                                        int viewColumns = 1;
                                        try { viewColumns = int.Parse(dispatcherRuleNode.Attributes["viewcolumns"].InnerText); }
                                        catch (Exception) { }
                                        bool enableAlarmInfo = false;
                                        try { enableAlarmInfo = bool.Parse(dispatcherRuleNode.Attributes["enablealarminfoinview"].InnerText); }
                                        catch (Exception) { }
                                        int fontsize = 42;
                                        try { fontsize = int.Parse(dispatcherRuleNode.Attributes["fontsize"].InnerText); }
                                        catch (Exception) { }
                                        string fontstyle = "";
                                        try { fontstyle = dispatcherRuleNode.Attributes["fontstyle"].InnerText; }
                                        catch (Exception) { }
                                        string fonttype = "Arial";
                                        try { fonttype = dispatcherRuleNode.Attributes["fontfamily"].InnerText; }
                                        catch (Exception) { }
                                        // The stored color is used only when all three channels
                                        // parse and are in range; otherwise the grey default
                                        // stays. Alpha is not stored, so the color is always
                                        // opaque.
                                        Color fontColor = Color.FromArgb(154, 154, 154);
                                        try
                                        {
                                            int colorred = int.Parse(dispatcherRuleNode.Attributes["fontclr_r"].InnerText);
                                            int colorgreen = int.Parse(dispatcherRuleNode.Attributes["fontclr_g"].InnerText);
                                            int colorblue = int.Parse(dispatcherRuleNode.Attributes["fontclr_b"].InnerText);
                                            fontColor = Color.FromArgb(colorred, colorgreen, colorblue);
                                        }
                                        catch (Exception) { }

                                        // A ruleNextMonitorId that is present must parse, or the
                                        // instance is dropped.
                                        Guid nextMonitorId = Guid.Empty;
                                        if (dispatcherRuleNode.Attributes["ruleNextMonitorId"] != null)
                                        {
                                            nextMonitorId = Guid.Parse(dispatcherRuleNode.Attributes["ruleNextMonitorId"].InnerText);
                                        }
                                        List<Guid> sharedMonitors = new List<Guid>();
                                        // Each sharedMonitors child contributes the rule id in its
                                        // ruleid attribute, in document order.
                                        XmlNodeList shareMonitorNodeList = dispatcherRuleNode.SelectNodes("sharedMonitors");
                                        if (shareMonitorNodeList != null)
                                        {
                                            foreach (XmlNode shareMonitorNode in shareMonitorNodeList)
                                            {
                                                Guid shareMonitorId = Guid.Parse(shareMonitorNode.Attributes["ruleid"].InnerText);
                                                sharedMonitors.Add(shareMonitorId);
                                            }
                                        }
                                        // sharedindex defaults to 1 and must parse when present.
                                        int sharedIndex = 1;
                                        if (dispatcherRuleNode.Attributes["sharedindex"] != null)
                                        {
                                            sharedIndex = int.Parse(dispatcherRuleNode.Attributes["sharedindex"].InnerText);
                                        }
                                        // categoryfilter is semicolon-separated integers as
                                        // written by Save. Example: "3;7;" gives [3, 7]; the empty
                                        // piece after the last semicolon is skipped, and a
                                        // non-numeric piece is ignored without losing the others.
                                        List<int> categoryList = new List<int>();
                                        string categoryFilter = string.Empty;
                                        try
                                        {
                                            if (dispatcherRuleNode.Attributes["categoryfilter"] != null)
                                            {
                                                categoryFilter = dispatcherRuleNode.Attributes["categoryfilter"].InnerText;
                                                String[] categoryFilterElements = categoryFilter.Split(';');
                                                foreach (String categoryFilterElement in categoryFilterElements)
                                                {
                                                    if (!categoryFilterElement.Equals(string.Empty))
                                                    {
                                                        try
                                                        {
                                                            categoryList.Add(int.Parse(categoryFilterElement));
                                                        }
                                                        catch (Exception)
                                                        { }


                                                    }

                                                }
                                            }
                                        }
                                        catch (Exception)
                                        { }
                                        // The rule records its owning instance's id and name next
                                        // to the parsed values.
                                        smartRCInstance.AlarmDispatcherRules.Add(new SmartRCAlarmDispatcherRule(rulenewId, smartRCInstance.rcControllerInstanceId, smartRCInstance.Name, runOnMonitor, behavior, dispatchTypeBehavior, nextMonitorId, sharedMonitors, sharedIndex, maxstoshow, viewColumns, enableAlarmInfo, fontsize, fontstyle, fonttype, fontColor, enabled, item, categoryList));
                                    }
                                }                          
                                // Only reached when every required attribute of the instance and
                                // all its rules parsed.
                                instanceList.Add(smartRCInstance);
                            }
                            catch (Exception ex)
                            {
                                // Only the message is logged, without naming the instance that
                                // failed.
                                Logging.getLoggingInstance().printOut(ex.Message);
                            }

                        }
                        // The merge runs before view points and scenarios are parsed, because
                        // scenario monitors resolve instances through the merged list and displays
                        // through the display list it rebuilds.
                        UpdateActualConfiguration(instanceList);
                        XmlNode viewPointNode = driverNode.SelectSingleNode("viewpoints");
                        // View points are rebuilt from scratch; the old objects are dropped, and
                        // the scenarios parsed below reference the new ones.
                        _MapViewPointsList.Clear();
                        if (viewPointNode != null)
                        {
                            try
                            {
                                XmlNodeList viewPointInfoNodeList = viewPointNode.SelectNodes("viewpointinfo");
                                foreach (XmlNode viewPointInfoNode in viewPointInfoNodeList)
                                {
                                    try
                                    {
                                        string viewPointName = viewPointInfoNode.Attributes["viewpointname"].InnerText;
                                        Guid viewPointId = new Guid(viewPointInfoNode.Attributes["viewpointid"].InnerText);
                                        List<Object> viewpointItems = new List<Object>();
                                        // Every viewpointpresetcamera element becomes at most one
                                        // item, tried in order: preset camera when it has a
                                        // cameraguid attribute, carrousel when it has
                                        // carrousselItem children, otherwise a special item.
                                        XmlNodeList presetCamerasNodeList = viewPointInfoNode.SelectNodes("viewpointpresetcamera");
                                        foreach (XmlNode presetCameraNode in presetCamerasNodeList)
                                        {
                                            // success1 means "not a preset camera, try carrousel",
                                            // and success2 means "not a carrousel, try special
                                            // item".
                                            bool success1 = false;
                                            bool success2 = false;
                                            try
                                            {
                                                if (presetCameraNode.Attributes["cameraguid"] != null)
                                                {
                                                    Guid camGuid = new Guid(presetCameraNode.Attributes["cameraguid"].InnerText);
                                                    MapPresetCam presetCam = null;
                                                    // A parsable presetguid builds the preset by GUID;
                                                    // an unparsable one falls back to presetname, or an
                                                    // empty name if that is absent too.
                                                    if (presetCameraNode.Attributes["presetguid"] != null)
                                                    {
                                                        Guid parsedPresetGuid;
                                                        if (Guid.TryParse(presetCameraNode.Attributes["presetguid"].InnerText, out parsedPresetGuid))
                                                        {
                                                            presetCam = new MapPresetCam(camGuid, parsedPresetGuid);
                                                        }
                                                        else
                                                        {
                                                            presetCam = new MapPresetCam(camGuid, presetCameraNode.Attributes["presetname"]?.InnerText ?? "");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Without a presetguid, presetname is required. If
                                                        // it is missing, the exception sets success1, the
                                                        // element has no carrousel children, the
                                                        // special-item attributes are also missing, and
                                                        // nothing is added.
                                                        presetCam = new MapPresetCam(camGuid, presetCameraNode.Attributes["presetname"].InnerText);
                                                    }

                                                    // 2. Load Live/PlaybackTime
                                                    bool isLive = true;
                                                    int playLoop = 0;
                                                    // isLive and playlooptime are applied together. If
                                                    // either is missing or invalid, neither is set and
                                                    // the preset keeps its constructor defaults.
                                                    try
                                                    {
                                                        isLive = bool.Parse(presetCameraNode.Attributes["isLive"].InnerText);
                                                        playLoop = int.Parse(presetCameraNode.Attributes["playlooptime"].InnerText);
                                                        presetCam.IsLiveView = isLive;
                                                        presetCam.PlaybackLoopTime = playLoop;
                                                    }
                                                    catch (Exception)
                                                    { }

                                                    viewpointItems.Add(presetCam);
                                                }
                                                else
                                                {
                                                    success1 = true;
                                                }
                                            }
                                            catch
                                            {
                                                success1 = true;
                                            }

                                            if (success1)
                                            {
                                                try
                                                {
                                                    List<CarrousselItem> carrousselItems = new List<CarrousselItem>();
                                                    XmlNodeList viewPointCarrousselNodeList = presetCameraNode.SelectNodes("carrousselItem");
                                                    // No carrousselItem children means a special item.
                                                    if (viewPointCarrousselNodeList.Count == 0)
                                                    {
                                                        success2 = true;
                                                    }
                                                    else
                                                    {
                                                        foreach (XmlNode viewPointCarrousselNode in viewPointCarrousselNodeList)
                                                        {
                                                            // cameraId and time are required for every entry.
                                                            // One bad entry abandons the whole carrousel, and
                                                            // the element is then tried as a special item.
                                                            Guid camId = new Guid(viewPointCarrousselNode.Attributes["cameraId"].InnerText);
                                                            int time = int.Parse(viewPointCarrousselNode.Attributes["time"].InnerText);
                                                            carrousselItems.Add(new CarrousselItem(camId, time));
                                                        }
                                                        viewpointItems.Add(new CarrousselViewItem(carrousselItems));
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                    success2 = true;
                                                }
                                            }
                                            if (success2)
                                            {
                                                try
                                                {
                                                    // specialname, specialimageuri and specialweburl are
                                                    // all required; the colors are always set to black,
                                                    // not read from storage.
                                                    string spname = presetCameraNode.Attributes["specialname"].InnerText;
                                                    string spimages = presetCameraNode.Attributes["specialimageuri"].InnerText;
                                                    string spweb = presetCameraNode.Attributes["specialweburl"].InnerText;
                                                    SpecialViewItem spItem = new SpecialViewItem(spname);
                                                    spItem.Backcolor = Color.Black;
                                                    spItem.BackImageUrl = spimages;
                                                    spItem.Bordercolor = Color.Black;
                                                    spItem.WebSiteUrl = spweb;
                                                    viewpointItems.Add(spItem);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                        }
                                        // An empty or missing layout id selects an automatic
                                        // layout sized by the number of viewpointpresetcamera
                                        // elements, not by the number of items actually added.
                                        // Example: four elements, one unreadable, still gives a
                                        // layout for four.
                                        Guid viewlayoutId = Guid.Empty;
                                        try { viewlayoutId = Guid.Parse(viewPointInfoNode.Attributes["viewlayoutid"].InnerText); }
                                        catch (Exception) { }
                                        CustomViewLayout layout = null;
                                        if (viewlayoutId.Equals(Guid.Empty))
                                        {
                                            layout = ViewLayoutsConfiguration.getAutoCalculatedLayout(presetCamerasNodeList.Count);
                                        }
                                        else
                                        {
                                            layout = ViewLayoutsConfiguration.Instance.getCustomLayoutById(viewlayoutId);
                                        }
                                        // secondstoshow defaults to -1 when missing or invalid.
                                        int secondsToShow = -1;
                                        try { secondsToShow = int.Parse(viewPointInfoNode.Attributes["secondstoshow"].InnerText); }
                                        catch (Exception) { }

                                        Guid systemviewId = Guid.Empty;
                                        try { if (viewPointInfoNode.Attributes["systemviewid"] != null) Guid.Parse(viewPointInfoNode.Attributes["systemviewid"].InnerText); }
                                        catch (Exception) { }

                                        // Duplicate view point ids keep the first occurrence;
                                        // later ones are skipped. Comparing ToString forms gives
                                        // the same result as comparing the GUIDs.
                                        bool updateItem = false;
                                        foreach (MapViewPoint viewPoint in _MapViewPointsList)
                                        {
                                            if (viewPoint.ViewPointId.ToString().Equals(viewPointId.ToString()))
                                            {
                                                updateItem = true;
                                                break;
                                            }
                                        }
                                        if (!updateItem)
                                            _MapViewPointsList.Add(new MapViewPoint(viewPointId, viewPointName, viewpointItems, layout, secondsToShow));
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                        XmlNode scenarioNode = driverNode.SelectSingleNode("scenarios");

                        // Scenarios are rebuilt from scratch after the view points, so monitors
                        // below link to the freshly loaded view point objects.
                        _ScenarioViewsList.Clear();
                        if (scenarioNode != null)
                        {
                            XmlNodeList scenarioInfoNodeList;
                            scenarioInfoNodeList = scenarioNode.SelectNodes("scenarioinfo");
                            foreach (XmlNode scenarioInfo in scenarioInfoNodeList)
                            {
                                try
                                {
                                    // scenarioname, scenariodesc and scenarioid are required;
                                    // without them the scenario is skipped by its catch.
                                    string scenarioName = scenarioInfo.Attributes["scenarioname"].InnerText;
                                    string scenarioDescription = scenarioInfo.Attributes["scenariodesc"].InnerText;

                                    Guid scenarioViewId = new Guid(scenarioInfo.Attributes["scenarioid"].InnerText);
                                    bool isManualScenario = true; // Default to true
                                    if (scenarioInfo.Attributes["ismanualscenario"] != null)
                                    {
                                        // bool.TryParse sets its out value to false on failure, so
                                        // an unreadable ismanualscenario value gives false, not
                                        // the true default.
                                        try { bool.TryParse(scenarioInfo.Attributes["ismanualscenario"].InnerText, out isManualScenario); } catch (Exception) { }
                                    }

                                    // Border
                                    bool showBorder = false;
                                    if (scenarioInfo.Attributes["showborder"] != null) { try { bool.TryParse(scenarioInfo.Attributes["showborder"].InnerText, out showBorder); } catch (Exception) { } }
                                    int borderSize = 20;
                                    // Same TryParse rule: a present but non-numeric bordersize,
                                    // such as "abc", gives 0, not 20. The same holds for
                                    // labelfontsize below.
                                    if (scenarioInfo.Attributes["bordersize"] != null) { try { int.TryParse(scenarioInfo.Attributes["bordersize"].InnerText, out borderSize); } catch (Exception) { } }
                                    Color borderColor = Color.Red;
                                    if (scenarioInfo.Attributes["bordercolor"] != null)
                                    {
                                        try
                                        {
                                            // Colors are stored as "A,R,G,B". Save appends a
                                            // trailing space, which int.Parse accepts, so
                                            // "255,255,0,0 " gives opaque red. Fewer than four
                                            // parts or a value outside 0 to 255 keeps the default.
                                            string[] bCol = scenarioInfo.Attributes["bordercolor"].InnerText.Split(',');
                                            borderColor = Color.FromArgb(int.Parse(bCol[0]), int.Parse(bCol[1]), int.Parse(bCol[2]), int.Parse(bCol[3]));
                                        }
                                        catch { }
                                    }

                                    // Label
                                    int labelFontSize = 20;
                                    if (scenarioInfo.Attributes["labelfontsize"] != null) { try { int.TryParse(scenarioInfo.Attributes["labelfontsize"].InnerText, out labelFontSize); } catch (Exception) { } }
                                    // Taken as stored, with no check of allowed values.
                                    string labelAlignement = "top_left";
                                    if (scenarioInfo.Attributes["labelalignement"] != null) { labelAlignement = scenarioInfo.Attributes["labelalignement"].InnerText; }
                                    Color labelBackground = Color.LightGray;
                                    if (scenarioInfo.Attributes["labelbackground"] != null) { try { string[] lbg = scenarioInfo.Attributes["labelbackground"].InnerText.Split(','); labelBackground = Color.FromArgb(int.Parse(lbg[0]), int.Parse(lbg[1]), int.Parse(lbg[2]), int.Parse(lbg[3])); } catch { } }
                                    Color labelTextColor = Color.Black;
                                    if (scenarioInfo.Attributes["labeltextcolor"] != null) { try { string[] ltc = scenarioInfo.Attributes["labeltextcolor"].InnerText.Split(','); labelTextColor = Color.FromArgb(int.Parse(ltc[0]), int.Parse(ltc[1]), int.Parse(ltc[2]), int.Parse(ltc[3])); } catch { } }
                                    bool showLabel = false;
                                    if (scenarioInfo.Attributes["showlabel"] != null) { try { bool.TryParse(scenarioInfo.Attributes["showlabel"].InnerText, out showLabel); } catch (Exception) { } }

                                    // An alarm id that is present but malformed keeps Guid.Empty.
                                    Guid AlarmGuid = Guid.Empty;
                                    if (scenarioInfo.Attributes["alarmid"] != null)
                                    {
                                        try { AlarmGuid = new Guid(scenarioInfo.Attributes["alarmid"].InnerText); }
                                        catch (Exception) { }
                                    }
                                    Guid AlarmDefinitionId = Guid.Empty;
                                    if (scenarioInfo.Attributes["alarmdefinitionid"] != null)
                                    {
                                        try { AlarmDefinitionId = new Guid(scenarioInfo.Attributes["alarmdefinitionid"].InnerText); }
                                        catch (Exception) { }
                                    }
                                    string AlarmFilterText = string.Empty;
                                    if (scenarioInfo.Attributes["alarmfiltertext"] != null)
                                    {
                                        AlarmFilterText = scenarioInfo.Attributes["alarmfiltertext"].InnerText;
                                    }
                                    // The popup defaults to on only when an alarm id is set; an
                                    // explicit alarmpopupenabled attribute overrides it, and an
                                    // unreadable value gives false.
                                    bool AlarmPopupEnabled = true;
                                    if (AlarmGuid.Equals(Guid.Empty)) { AlarmPopupEnabled = false; }
                                    if (scenarioInfo.Attributes["alarmpopupenabled"] != null)
                                    {
                                        try { bool.TryParse(scenarioInfo.Attributes["alarmpopupenabled"].InnerText, out AlarmPopupEnabled); }
                                        catch (Exception) { }
                                    }

                                    // Load scenario actions
                                    List<RestServer.Model.ScenarioAction> scenarioActions = new List<RestServer.Model.ScenarioAction>();
                                    // Only scenarioaction elements that have an actiontype
                                    // attribute are read. Each of those also needs actiontargetid,
                                    // targetname, command and payload, or the whole scenario is
                                    // skipped.
                                    XmlNodeList scenarioActionNodeList = scenarioInfo.SelectNodes("scenarioaction");
                                    foreach (XmlNode actionNode in scenarioActionNodeList)
                                    {
                                        RestServer.Model.ScenarioActionType actionType = RestServer.Model.ScenarioActionType.TriggerEvent;
                                        if (actionNode.Attributes["actiontype"] != null)
                                        {
                                            // When parsing fails, TryParse sets actionType to the
                                            // enum's zero value, overwriting the TriggerEvent
                                            // initializer.
                                            Enum.TryParse(actionNode.Attributes["actiontype"]?.InnerText, out actionType);
                                            // A missing or malformed target id throws and drops
                                            // the scenario, even for HTTP and TCP actions that
                                            // ignore it.
                                            Guid targetId = Guid.Parse(actionNode.Attributes["actiontargetid"].InnerText);
                                            string targetName = actionNode.Attributes["targetname"].InnerText;
                                            string cmd = actionNode.Attributes["command"].InnerText;
                                            string pl = actionNode.Attributes["payload"].InnerText;

                                            scenarioActions.Add(new RestServer.Model.ScenarioAction
                                            {
                                                Type = actionType,
                                                TargetId = targetId,
                                                TargetName = targetName,
                                                Command = cmd,
                                                Payload = pl,
                                                UseAuth = actionNode.Attributes["useauth"] != null ? bool.Parse(actionNode.Attributes["useauth"].InnerText) : false,
                                                Username = actionNode.Attributes["username"]?.InnerText ?? "",
                                                Password = actionNode.Attributes["password"]?.InnerText ?? ""
                                            });
                                        }
                                    }

                                    List<MapPresetCam> scenarioPresets = new List<MapPresetCam>();
                                    // cameraguid is required. Save always writes presetguid, so
                                    // presets saved here load by GUID, including Guid.Empty when
                                    // none was set.
                                    foreach (XmlNode presetNode in scenarioInfo.SelectNodes("scenariopreset"))
                                    {
                                        Guid camGuid = new Guid(presetNode.Attributes["cameraguid"].InnerText);
                                        MapPresetCam newPreset = null;
                                        if (presetNode.Attributes["presetguid"] != null)
                                        {
                                            Guid parsedPGuid;
                                            if (Guid.TryParse(presetNode.Attributes["presetguid"].InnerText, out parsedPGuid))
                                            {
                                                newPreset = new MapPresetCam(camGuid, parsedPGuid);
                                            }
                                            else
                                            {
                                                newPreset = new MapPresetCam(camGuid, presetNode.Attributes["presetname"]?.InnerText ?? "");
                                            }
                                        }
                                        else
                                        {
                                            newPreset = new MapPresetCam(camGuid, presetNode.Attributes["presetname"].InnerText);
                                        }
                                        scenarioPresets.Add(newPreset);
                                    }

                                    // Each monitor element is linked to a display, a view point
                                    // and a preset; monitors that cannot be linked to an instance
                                    // are dropped.
                                    XmlNodeList scenarioMonitorNodeList = scenarioInfo.SelectNodes("scenariomonitorinfo");

                                    List<ScenarioViewMonitor> scenarioMonitors = new List<ScenarioViewMonitor>();
                                    MapPresetCam tempPreset = new MapPresetCam();

                                    foreach (XmlNode scenarioMonitorNode in scenarioMonitorNodeList)
                                    {
                                        Guid scenarioMonitorPresetCameraId = Guid.Empty;

                                        try
                                        {
                                            // When the preset GUID parses and is not empty, the
                                            // name is taken from the camera's child item with that
                                            // ObjectId, so it follows renames in the VMS.
                                            scenarioMonitorPresetCameraId = new Guid(scenarioMonitorNode.Attributes["scenariopresetcamid"].InnerText);

                                            // Parse the Preset. Check if the configuration contains the GUID, otherwise revert to Name matching fallback.
                                            if (scenarioMonitorNode.Attributes["scenariopresetguid"] != null)
                                            {
                                                Guid parsedPGuid;
                                                if (Guid.TryParse(scenarioMonitorNode.Attributes["scenariopresetguid"].InnerText, out parsedPGuid))
                                                {
                                                    tempPreset = new MapPresetCam(scenarioMonitorPresetCameraId, parsedPGuid);
                                                    if (!parsedPGuid.Equals(Guid.Empty))
                                                    {
                                                        VideoOS.Platform.Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(scenarioMonitorPresetCameraId, VideoOS.Platform.Kind.Camera);
                                                        if (camItem != null)
                                                        {
                                                            foreach (VideoOS.Platform.Item item in camItem.GetChildren())
                                                            {
                                                                if (item.FQID.ObjectId.Equals(parsedPGuid))
                                                                {
                                                                    tempPreset.PresetName = item.Name;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    tempPreset = new MapPresetCam(scenarioMonitorPresetCameraId, scenarioMonitorNode.Attributes["scenariopresetname"]?.InnerText ?? "");
                                                }
                                            }
                                            else
                                            {
                                                tempPreset = new MapPresetCam(scenarioMonitorPresetCameraId, scenarioMonitorNode.Attributes["scenariopresetname"].InnerText);
                                            }
                                        }
                                        catch (Exception) { }

                                        // scenarioviewpointid is required. A non-empty id is
                                        // matched against the view points just loaded, and an
                                        // unknown id leaves an empty MapViewPoint, which
                                        // ActivateScenario later tries to look up again.
                                        Guid scenarioViewPointId = new Guid(scenarioMonitorNode.Attributes["scenarioviewpointid"].InnerText);
                                        MapViewPoint tempViewPoint = new MapViewPoint();

                                        if (!scenarioViewPointId.ToString().Equals(Guid.Empty.ToString()))
                                        {
                                            foreach (MapViewPoint viewpoint in _MapViewPointsList)
                                            {
                                                if (viewpoint.ViewPointId.ToString().Equals(scenarioViewPointId.ToString()))
                                                {
                                                    tempViewPoint = viewpoint;
                                                    break;
                                                }
                                            }
                                        }

                                        // A malformed system view id leaves Guid.Empty, which
                                        // ActivateScenario treats as "no system view".
                                        Guid systemviewId = Guid.Empty;
                                        if (scenarioMonitorNode.Attributes["scenariosystemviewid"] != null)
                                        {
                                            Guid.TryParse(scenarioMonitorNode.Attributes["scenariosystemviewid"].InnerText, out systemviewId);
                                        }

                                        SmartRC_Display rcDisplay = null;
                                        // The saved monitor is an instance id plus a monitor
                                        // number. A matching display is reused; an instance that
                                        // exists but has no display with that number gets a new
                                        // display appended. Example: an instance with 2 monitors
                                        // has displays 0 and 1, so a saved number 3 adds display
                                        // 3.
                                        Guid scenarioMId = new Guid(scenarioMonitorNode.Attributes["scenariomonitorid"].InnerText);
                                        int scenarioMNumber = int.Parse(scenarioMonitorNode.Attributes["scenariomonitornumber"].InnerText);
                                        bool scenarioSuccess = false;
                                        foreach (SmartRC_Display tempRCDisplay in _RCDisplayList)
                                        {
                                            if (tempRCDisplay.SmartRCInstance != null)
                                            {
                                                // Both sides are GUID strings, so the lowercase
                                                // comparison gives the same result as GUID equality.
                                                if (tempRCDisplay.SmartRCInstance.rcControllerInstanceId.ToString().ToLower().Equals(scenarioMId.ToString().ToLower()))
                                                {
                                                    if (tempRCDisplay.MonitorNumber == scenarioMNumber)
                                                    {
                                                        rcDisplay = tempRCDisplay;
                                                        scenarioSuccess = true;
                                                    }
                                                }
                                            }
                                        }
                                        // With no known instance, as for the empty id and number
                                        // -1 that Save writes for a monitor without a display, no
                                        // monitor is added.
                                        if (!scenarioSuccess)
                                        {
                                            SmartRCControllerInstance instance = getSmartRCInstance(scenarioMId);
                                            if (instance != null)
                                            {
                                                scenarioSuccess = true;
                                                rcDisplay = new SmartRC_Display(scenarioMNumber, instance);
                                                _RCDisplayList.Add(rcDisplay);
                                            }
                                        }
                                        if (scenarioSuccess)
                                        {
                                            scenarioMonitors.Add(new ScenarioViewMonitor(rcDisplay, tempViewPoint, tempPreset, systemviewId));
                                        }
                                    }

                                    // Duplicate scenario ids keep the first occurrence.
                                    bool updateItem = false;
                                    foreach (ScenarioView scenarioView in _ScenarioViewsList)
                                    {
                                        if (scenarioView.ScenarioViewId.ToString().Equals(scenarioViewId.ToString()))
                                        {
                                            updateItem = true;
                                            break;
                                        }
                                    }
                                    // MapId is not stored in the XML, so every loaded scenario
                                    // starts with Guid.Empty as its map.
                                    if (!updateItem)
                                        _ScenarioViewsList.Add(new ScenarioView(scenarioViewId, scenarioName, isManualScenario, AlarmGuid, AlarmDefinitionId, AlarmFilterText, AlarmPopupEnabled, scenarioDescription, scenarioMonitors, Guid.Empty, scenarioActions, scenarioPresets,
                                                showBorder, showLabel, borderColor, borderSize, labelFontSize, labelBackground, labelTextColor, labelAlignement));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // Save takes _configLock again on the same thread, which the re-entrant
                        // lock allows.
                        if (saveGuid)
                        {
                            Save();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Matches the scenario id to the item's ObjectId; returns null when none matches.
        /// updateDeviceItemConfig relies on that null to delete stale scenario items.
        /// </summary>
        internal ScenarioView GetScenarioViewFromItem(Item scenario)
        {
            foreach (ScenarioView scenarioView in ScenarioViews)
            {
                if (scenarioView.ScenarioViewId.Equals(scenario.FQID.ObjectId))
                {
                    return scenarioView;
                }
            }
            return null;
        }

        /// <summary>
        /// Instance lookup by the item's ObjectId, or null; used to find instance items whose
        /// instance is gone.
        /// </summary>
        internal SmartRCControllerInstance GetSmartRCInstanceFromItem(Item smartRCInstanceItem)
        {
            return getSmartRCInstance(smartRCInstanceItem.FQID.ObjectId);
        }
        /// <summary>
        /// Exact, case-sensitive match; the first instance with the name wins.
        /// </summary>
        internal SmartRCControllerInstance GetSmartRCInstanceFromName(string name)
        {
            foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
            {
                if (smartRCInstance.Name.Equals(name))
                {
                    return smartRCInstance;
                }
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive using culture-sensitive ToLower. The stored name is trimmed at both
        /// ends but the argument only at the end. Example: stored " Fire " becomes "fire"; "Fire  "
        /// matches, while " Fire" keeps its leading space and does not.
        /// </summary>
        internal ScenarioView GetScenarioViewByName(string name)
        {
            foreach (ScenarioView scenarioView in ScenarioViews)
            {
                string scenarioname = scenarioView.ScenarioName.ToLower().Trim();

                if (scenarioname.Equals(name.ToLower().TrimEnd()))
                {
                    return scenarioView;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first scenario with this id, or null.
        /// </summary>
        internal ScenarioView GetScenarioViewById(Guid id)
        {
            foreach (ScenarioView scenarioView in ScenarioViews)
            {
                if (scenarioView.ScenarioViewId.Equals(id))
                {
                    return scenarioView;
                }
            }
            return null;
        }

        /// <summary>
        /// First instance whose id matches, or null; used when loading scenarios and when syncing
        /// items.
        /// </summary>
        private SmartRCControllerInstance getSmartRCInstance(Guid monid)
        {

            foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
            {
                if (smartRCInstance.rcControllerInstanceId.Equals(monid))
                {
                    return smartRCInstance;
                }
            }

            return null;
        }

        /// <summary>
        /// Merges a freshly parsed instance list. The first load adopts the new list object; later
        /// loads remove instances whose id is absent, copy settings and rules onto surviving
        /// objects, and append new ones. Example: current {A, B} and new {B', C} give {B updated
        /// from B', C}. Dispatcher groups and displays are then rebuilt.
        /// </summary>
        private void UpdateActualConfiguration(List<SmartRCControllerInstance> newEventDefinitionList)
        {
            lock (smartRCControllerDefinitionList)
            {
                // An empty current list takes the new list object itself, not a copy.
                if (smartRCControllerDefinitionList.Count == 0)
                {
                    smartRCControllerDefinitionList = newEventDefinitionList;
                }
                else
                {
                    // Removals are collected first and applied after the loop, because removing
                    // from a list while enumerating it with foreach throws.
                    List<SmartRCControllerInstance> deleteElementsList = new List<SmartRCControllerInstance>();
                    foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
                    {
                        bool deleteElement = true;
                        foreach (SmartRCControllerInstance newsmartRCInstance in newEventDefinitionList)
                        {
                            if (smartRCInstance.rcControllerInstanceId.ToString().Equals(newsmartRCInstance.rcControllerInstanceId.ToString()))
                            {
                                deleteElement = false;
                                break;
                            }
                        }
                        if (deleteElement)
                        {
                            deleteElementsList.Add(smartRCInstance);
                        }
                    }

                    foreach (SmartRCControllerInstance smartRCInstance in deleteElementsList)
                    {
                        smartRCControllerDefinitionList.Remove(smartRCInstance);
                    }
                    List<SmartRCControllerInstance> newElementsList = new List<SmartRCControllerInstance>();

                    // Surviving instances take over the parsed rule list object, so the rules
                    // parsed from the XML replace the previous rules completely.
                    foreach (SmartRCControllerInstance newsmartRCInstance in newEventDefinitionList)
                    {
                        bool newElement = true;
                        foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
                        {
                            if (smartRCInstance.rcControllerInstanceId.ToString().Equals(newsmartRCInstance.rcControllerInstanceId.ToString()))
                            {
                                smartRCInstance.SmartRCAddress = newsmartRCInstance.SmartRCAddress;
                                smartRCInstance.SmartRCPort = newsmartRCInstance.SmartRCPort;
                                smartRCInstance.IsSSL = newsmartRCInstance.IsSSL;
                                smartRCInstance.MonitorAmount = newsmartRCInstance.MonitorAmount;
                                smartRCInstance.IsSSL = newsmartRCInstance.IsSSL;
                                smartRCInstance.Name = newsmartRCInstance.Name;
                                smartRCInstance.UseAuthentication = newsmartRCInstance.UseAuthentication;
                                smartRCInstance.Username = newsmartRCInstance.Username;
                                smartRCInstance.Password = newsmartRCInstance.Password;
                                smartRCInstance.AlarmDispatcherRules = newsmartRCInstance.AlarmDispatcherRules;
                                newElement = false;
                                break;
                            }

                        }
                        if (newElement)
                        {
                            newElementsList.Add(newsmartRCInstance);
                        }
                    }
                    smartRCControllerDefinitionList.AddRange(newElementsList);

                }
                // Both rebuilds read the merged list, so groups and displays match the instances
                // as they now stand.
                generateDispatcherGroups();

                updateCurrentRDDisplayList();
            }
        }

        /// <summary>
        /// Clears and rebuilds the displays: for each instance, one display per monitor number from
        /// 0 to MonitorAmount-1. Example: instances with 2 and 3 monitors give 5 displays numbered
        /// 0, 1 and 0, 1, 2. Extra displays appended during scenario loading are dropped by this
        /// rebuild.
        /// </summary>
        public void updateCurrentRDDisplayList()
        {
            _RCDisplayList.Clear();
            foreach (SmartRCControllerInstance instance in smartRCControllerDefinitionList)
            {
                for (int i = 0; i < instance.MonitorAmount; i++)
                {
                    SmartRC_Display display = new SmartRC_Display(i, instance);
                    _RCDisplayList.Add(display);
                }
            }
        }

        /// <summary>
        /// When no main item is cached, this call only looks one up, or creates it with all
        /// children if none exists; the scenario and instance sync in the else branch runs only on
        /// later calls, once the item is known. Always returns true.
        /// </summary>
        public bool updateDeviceItemConfig()
        {
            if (mainControllerItem == null)
            {
                mainControllerItem = _SmartRCMainManager.GetItems().FirstOrDefault();
                if (mainControllerItem == null)
                {
                    createMainControllerItem();
                }
            }
            else
            {
                // The main item keeps the fixed display name on every sync.
                _SmartRCMainManager.UpdateItem(mainControllerItem, "Smart RC Controller");
                foreach (ScenarioView scenarioView in ScenarioViews)
                {
                    // Each scenario is matched to an item of the scenario kind with the same id; a
                    // missing item is created under the main item, and an existing one gets the
                    // current name.
                    Item item = Configuration.Instance.GetItem(scenarioView.ScenarioViewId, SmartRCControllerDefinition.SmartRCScenarioKind);
                    if (item == null)
                    {
                        // The child list is re-read, extended and set back for each new item, so
                        // items created earlier in this loop are kept.
                        List<Item> children = mainControllerItem.GetChildren();
                        ServerId serverid = EnvironmentManager.Instance.CurrentSite.ServerId;
                        FQID newScenarioFQID = new FQID(serverid, mainControllerItem.FQID.ObjectId, scenarioView.ScenarioViewId, 0, SmartRCControllerDefinition.SmartRCScenarioKind);
                        Item newScenario = _SmartRCMainManager.ScenarioManger.CreateItem(mainControllerItem, newScenarioFQID, scenarioView.ScenarioName);
                        if (newScenario != null)
                        {
                            children.Add(newScenario);
                        }
                        mainControllerItem.SetChildren(children);
                    }
                    else
                    {
                        _SmartRCMainManager.ScenarioManger.UpdateItem(item, scenarioView.ScenarioName);
                    }
                }
                foreach (SmartRCControllerInstance smartRCInstance in SmartRCControllerDefinitionList)
                {
                    Item rcInstanceItem = Configuration.Instance.GetItem(smartRCInstance.rcControllerInstanceId, SmartRCControllerDefinition.SmartRCInstance_Kind);
                    if (rcInstanceItem == null)
                    {
                        List<Item> children = mainControllerItem.GetChildren();
                        ServerId serverid = EnvironmentManager.Instance.CurrentSite.ServerId;
                        FQID newSmartRCInstanceFQID = new FQID(serverid, mainControllerItem.FQID.ObjectId, smartRCInstance.rcControllerInstanceId, 0, SmartRCControllerDefinition.SmartRCInstance_Kind);
                        Item newSmartRCInstance = _SmartRCMainManager.SmartRCInstanceManager.CreateItem(mainControllerItem, newSmartRCInstanceFQID, smartRCInstance.Name);
                        if (newSmartRCInstance != null)
                        {
                            children.Add(newSmartRCInstance);
                        }
                        mainControllerItem.SetChildren(children);
                    }
                    else
                    {
                        _SmartRCMainManager.SmartRCInstanceManager.UpdateItem(rcInstanceItem, smartRCInstance.Name);
                    }

                }

                //cleanup for scenarios and smartrc instances
                foreach (Item item in mainControllerItem.GetChildren())
                {
                    // Runs after the additions above. Scenario and instance items whose object no
                    // longer exists in the lists are deleted; children of other kinds are left
                    // alone.
                    if (item.FQID.Kind == SmartRCControllerDefinition.SmartRCScenarioKind)
                    {
                        if (GetScenarioViewFromItem(item) == null)
                        {
                            _SmartRCMainManager.ScenarioManger.DeleteItem(item);
                        }
                    }
                    if (item.FQID.Kind == SmartRCControllerDefinition.SmartRCInstance_Kind)
                    {
                        if (GetSmartRCInstanceFromItem(item) == null)
                        {
                            _SmartRCMainManager.SmartRCInstanceManager.DeleteItem(item);
                        }
                    }
                }
            }
            // The result does not depend on what happened above.
            return true;

        }
        /// <summary>
        /// Creates the root item with MainControllerId as its ObjectId, under no parent. Children
        /// for every scenario and instance are attached and the item is saved only when the created
        /// item really carries that id.
        /// </summary>
        private void createMainControllerItem()
        {
            ServerId serverid = EnvironmentManager.Instance.CurrentSite.ServerId;
            FQID newMainContrFQID = new FQID(serverid, Guid.Empty, MainControllerId, 0, SmartRCControllerDefinition.SmartRCMainControllerKind);
            Item newMainContr = _SmartRCMainManager.CreateItem(null, newMainContrFQID, "Smart RC Controller");
            // The comparison is done on string forms, which gives the same result as GUID
            // equality.
            if (newMainContr.FQID.ObjectId.ToString().Equals(MainControllerId.ToString()))
            {
                List<Item> children = new List<Item>();
                foreach (ScenarioView scenarioView in ScenarioViews)
                {
                    FQID newScenarioFQID = new FQID(serverid, newMainContr.FQID.ObjectId, scenarioView.ScenarioViewId, 0, SmartRCControllerDefinition.SmartRCScenarioKind);
                    Item newScenario = _SmartRCMainManager.ScenarioManger.CreateItem(newMainContr, newScenarioFQID, scenarioView.ScenarioName);

                    if (newScenario != null)
                    {
                        children.Add(newScenario);
                    }
                }
                foreach (SmartRCControllerInstance smartRCInstance in SmartRCControllerDefinitionList)
                {
                    FQID newSmartRCInstanceFQID = new FQID(serverid, newMainContr.FQID.ObjectId, smartRCInstance.rcControllerInstanceId, 0, SmartRCControllerDefinition.SmartRCInstance_Kind);
                    Item newSmartRCInstance = _SmartRCMainManager.SmartRCInstanceManager.CreateItem(newMainContr, newSmartRCInstanceFQID, smartRCInstance.Name);
                    if (newSmartRCInstance != null)
                    {
                        children.Add(newSmartRCInstance);
                    }
                }
                newMainContr.SetChildren(children);

                // Persists the new item and its children through the plugin's item configuration.
                Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, newMainContr);
            }
        }

        /// <summary>
        /// Reads the displayControllerDefinition property from the main item if it has one,
        /// otherwise from the background plugin's properties. Empty text returns null. The text is
        /// decrypted and parsed, and is migrated to the main item when it came from the plugin or
        /// the decryptor asks for it. Any error is logged and returns null.
        /// </summary>
        private XmlNode readConfigurationDataNode(bool needUpdate)
        {
            try
            {
                long configurationTick = 0;
                string configXml = string.Empty;
                bool foundMainItem = false;

                // needUpdate, or no cached item, forces a fresh lookup, so a reload sees a main
                // item created elsewhere.
                if (mainControllerItem == null || needUpdate)
                {
                    mainControllerItem = _SmartRCMainManager.GetItems().FirstOrDefault();
                }

                // The main item is used only when it already holds the configuration property; an
                // item without it falls back to the plugin properties.
                if (mainControllerItem != null && mainControllerItem.Properties.ContainsKey("displayControllerDefinition"))
                {
                    long.TryParse(mainControllerItem.Properties["LastConfigTick"], out configurationTick);
                    configXml = mainControllerItem.Properties["displayControllerDefinition"];
                    foundMainItem = true;
                }
                else
                {
                    // Plugin properties are reloaded before reading, so the fallback sees current
                    // values.
                    _BackGroundPlugin.LoadProperties(false);
                    long.TryParse(_BackGroundPlugin.GetProperty("LastConfigTick"), out configurationTick);
                    configXml = _BackGroundPlugin.GetProperty("displayControllerDefinition");
                }

                // No stored configuration is not an error; LoadConfiguration then leaves the lists
                // unchanged.
                if (string.IsNullOrEmpty(configXml))
                {
                    return null;
                }

                bool needsMigration = false;
                // DecryptVault returns the XML text to parse and reports through needsMigration
                // whether the stored form should be rewritten.
                string decryptedXml = ConfigCrypto.DecryptVault(configXml, out needsMigration);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(decryptedXml);

                // MIGRATION HOOK:
                // When the configuration came from the background plugin or still needs migration,
                // save it to the encrypted vault of the main item now.
                if (!foundMainItem || needsMigration)
                {
                    Logging.getLoggingInstance().printOut("Migrating and Encrypting configuration vault...");
                    // Rewrites the configuration encrypted into the main item. When no main item
                    // exists, SaveToMainItem returns false and the configuration stays where it
                    // was read from.
                    SaveToMainItem(doc);
                }

                // Returns the document node, whose root element createDriverPluginFromXml selects.
                return doc;
            }
            catch (Exception ex)
            {
                Logging.getLoggingInstance().printOut($"Error reading configuration data: {ex.Message}");
            }

            return null;
        }


        /// <summary>
        /// Builds the XML from the current lists and writes it; returns false when there is no main
        /// item or writing fails.
        /// </summary>
        internal bool Save()
        {
            lock (_configLock) // <--- Lock here
            {
                return writeConfigurationData(getConfigurationXml());
            }
        }


        /// <summary>
        /// The writing counterpart of createDriverPluginFromXml; element and attribute names here
        /// must match what the reader selects. The root element carries the settings attributes,
        /// followed by AlarmCategory, SmartRCController with its rules, viewpoints and scenarios,
        /// in that order.
        /// </summary>
        private XmlDocument getConfigurationXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootNode = doc.CreateElement("SmartRCControllerPluginConfiguration");            
            
            // Written as the bare GUID string that the reader parses back with Guid.Parse.
            rootNode.SetAttribute("mainControllerId", mainControllerId.ToString());
            rootNode.SetAttribute("ServerAPI_Enabled", _ServerAPI_Enabled.ToString());
            rootNode.SetAttribute("ServerAPI_Port", _ServerAPI_Port.ToString());
            rootNode.SetAttribute("ServerAPI_CertPath", _ServerAPI_CertPath.ToString());
            rootNode.SetAttribute("ServerAPI_CertPass", _ServerAPI_CertPass.ToString());
            rootNode.SetAttribute("ServerAPI_IsIndividualUser", _ServerAPI_IsIndividualUser.ToString());
            rootNode.SetAttribute("ServerAPI_Username", _ServerAPI_Username.ToString());
            rootNode.SetAttribute("ServerAPI_Password", _ServerAPI_Password.ToString());

            // Save Admin Credentials
            rootNode.SetAttribute("ServerAPI_AdminUsername", _ServerAPI_AdminUsername.ToString());
            rootNode.SetAttribute("ServerAPI_AdminPassword", _ServerAPI_AdminPassword.ToString());

            // Save the Global Scenario Alarm Behavior
            rootNode.SetAttribute("Scenario_Alarm_Behavior", GlobalScenarioBehavior.ToString());
            
            //save Alarm Categories 
            foreach (CategoryItem categoryItem in _lastCategoryItems)
            {
                // One element per category with its name and number; the reader requires both.
                XmlElement dispatcherRuleNode = doc.CreateElement("AlarmCategory");
                dispatcherRuleNode.SetAttribute("CatName", categoryItem.Name);
                dispatcherRuleNode.SetAttribute("CatNumber", categoryItem.Number.ToString());

                rootNode.AppendChild(dispatcherRuleNode);
            }

            //save smartrc instances
            foreach (SmartRCControllerInstance smartRCInstance in smartRCControllerDefinitionList)
            {
                // Instance attributes use the same names the reader looks for; booleans are
                // written with ToString as "True" or "False", which bool.Parse accepts.
                XmlElement instanceNode = doc.CreateElement("SmartRCController");
                instanceNode.SetAttribute("rcinstanceid", smartRCInstance.rcControllerInstanceId.ToString());
                instanceNode.SetAttribute("name", smartRCInstance.Name);
                instanceNode.SetAttribute("address", smartRCInstance.SmartRCAddress.ToString());
                instanceNode.SetAttribute("monitorAmount", smartRCInstance.MonitorAmount.ToString());
                instanceNode.SetAttribute("port", smartRCInstance.SmartRCPort.ToString());
                instanceNode.SetAttribute("isssl", smartRCInstance.IsSSL.ToString());
                instanceNode.SetAttribute("useAuthentication", smartRCInstance.UseAuthentication.ToString());
                instanceNode.SetAttribute("username", smartRCInstance.Username);
                instanceNode.SetAttribute("password", smartRCInstance.Password);


                XmlElement dispatcherrulesNode = doc.CreateElement("DispatcherRules");
                foreach (SmartRCAlarmDispatcherRule dispatcherRule in smartRCInstance.AlarmDispatcherRules)
                {
                    XmlElement dispatcherRuleNode = doc.CreateElement("rule");
                    dispatcherRuleNode.SetAttribute("ruleId", dispatcherRule.AlarmDispatcherRuleId.ToString());
                    dispatcherRuleNode.SetAttribute("enabled", dispatcherRule.Enabled.ToString());
                    dispatcherRuleNode.SetAttribute("monitorindex", dispatcherRule.MonitorIndex.ToString());
                    // Enums are stored as integers and cast back on load without range checks.
                    dispatcherRuleNode.SetAttribute("behavior", ((int)dispatcherRule.QueueBehavior).ToString());
                    // Guid.Empty is written when no clear event is set; on load it is looked up as
                    // a TriggerEvent item.
                    Guid clearGuid = Guid.Empty;
                    if (dispatcherRule.ClearMonitorEvent != null)
                    {
                        clearGuid = dispatcherRule.ClearMonitorEvent.FQID.ObjectId;
                    }
                    dispatcherRuleNode.SetAttribute("clearmonitoreventid", clearGuid.ToString());
                    // Written under dispatchbehavior, so files saved here never use the reader's
                    // queuebehavior fallback.
                    dispatcherRuleNode.SetAttribute("dispatchbehavior", ((int)dispatcherRule.DispatchTypeBehavior).ToString());
                    dispatcherRuleNode.SetAttribute("maxalarmstoshow", dispatcherRule.MaxAlarmsToShow.ToString());
                    dispatcherRuleNode.SetAttribute("viewcolumns", dispatcherRule.ViewColumns.ToString());
                    dispatcherRuleNode.SetAttribute("enablealarminfoinview", dispatcherRule.EnableAlarmInfoInView.ToString());
                    dispatcherRuleNode.SetAttribute("fontsize", dispatcherRule.LblFontSize.ToString());
                    dispatcherRuleNode.SetAttribute("fontstyle", dispatcherRule.LblFontStyle);
                    dispatcherRuleNode.SetAttribute("fontfamily", dispatcherRule.LblFontType);
                    // Only the R, G and B channels are written; the reader rebuilds an opaque
                    // color.
                    dispatcherRuleNode.SetAttribute("fontclr_r", dispatcherRule.LblFrontColor.R.ToString());
                    dispatcherRuleNode.SetAttribute("fontclr_g", dispatcherRule.LblFrontColor.G.ToString());
                    dispatcherRuleNode.SetAttribute("fontclr_b", dispatcherRule.LblFrontColor.B.ToString());
                    dispatcherRuleNode.SetAttribute("ruleNextMonitorId", dispatcherRule.NextMonitor.ToString());
                    dispatcherRuleNode.SetAttribute("sharedindex", dispatcherRule.SharedIndex.ToString());
                    if (dispatcherRule.SharedMonitors.Count > 0)
                    {
                        foreach (Guid sharedMonitorId in dispatcherRule.SharedMonitors)
                        {
                            XmlElement dispatcherRuleElement = doc.CreateElement("sharedMonitors");
                            dispatcherRuleElement.SetAttribute("ruleid", sharedMonitorId.ToString());
                            dispatcherRuleNode.AppendChild(dispatcherRuleElement);
                        }
                    }
                    // Produces "3;7;" for categories 3 and 7; the reader skips the empty piece
                    // after the trailing semicolon.
                    string categoryFilter = string.Empty;
                    foreach (int catId in dispatcherRule.CategorieFilterIdList)
                    {
                        categoryFilter = categoryFilter + catId.ToString() + ";";
                    }
                    dispatcherRuleNode.SetAttribute("categoryfilter", categoryFilter);
                    dispatcherrulesNode.AppendChild(dispatcherRuleNode);


                }

                instanceNode.AppendChild(dispatcherrulesNode);
                rootNode.AppendChild(instanceNode);


            }

            // View points are written before scenarios, matching the order the reader needs to
            // resolve scenario monitors.
            XmlElement viewpointsNode = doc.CreateElement("viewpoints");
            foreach (MapViewPoint viewPoint in _MapViewPointsList)
            {
                XmlElement viewpointNode = doc.CreateElement("viewpointinfo");

                viewpointNode.SetAttribute("viewpointname", viewPoint.ViewPointName);
                viewpointNode.SetAttribute("viewpointid", viewPoint.ViewPointId.ToString());
                // Every view point needs a layout object here; the reader turns Guid.Empty back
                // into an automatic layout.
                viewpointNode.SetAttribute("viewlayoutid", viewPoint.CustomViewLayout.Id.ToString());
                viewpointNode.SetAttribute("secondstoshow", viewPoint.SecondsToShow.ToString());

                foreach (object viewPointItem in viewPoint.ViewPointItems)
                {
                    // Exact type checks, so subclasses and any other item types produce no element
                    // and are lost on reload.
                    if (viewPointItem.GetType() == typeof(MapPresetCam))
                    {
                        MapPresetCam PresetNode = viewPointItem as MapPresetCam;
                        XmlElement presetcameraNode = doc.CreateElement("viewpointpresetcamera");
                        presetcameraNode.SetAttribute("cameraguid", PresetNode.CameraGuid.ToString());
                        // A preset is written with either its name, when it has no GUID, or its
                        // GUID only; the reader handles both forms.
                        if (PresetNode.PresetGuid.Equals(Guid.Empty))
                        {
                            presetcameraNode.SetAttribute("presetname", PresetNode.PresetName);
                        }
                        else
                        {
                            presetcameraNode.SetAttribute("presetguid", PresetNode.PresetGuid.ToString());
                        }
                        // Both attributes are always written, which the reader needs because it
                        // applies them only as a pair.
                        presetcameraNode.SetAttribute("isLive", PresetNode.IsLiveView.ToString());
                        presetcameraNode.SetAttribute("playlooptime", PresetNode.PlaybackLoopTime.ToString());
                        viewpointNode.AppendChild(presetcameraNode);
                    }
                    else if (viewPointItem.GetType() == typeof(CarrousselViewItem))
                    {
                        CarrousselViewItem carrusselNode = viewPointItem as CarrousselViewItem;

                        // Uses the same tag with no cameraguid attribute, which is how the reader
                        // tells a carrousel from a preset camera.
                        XmlElement viewpointpresetcameraNode = doc.CreateElement("viewpointpresetcamera");

                        foreach (CarrousselItem carrusselItem in carrusselNode.CarrousselItems)
                        {
                            XmlElement viewpointcarrusselNode = doc.CreateElement("carrousselItem");
                            viewpointcarrusselNode.SetAttribute("cameraId", carrusselItem.CamId.ToString());
                            viewpointcarrusselNode.SetAttribute("time", carrusselItem.TimeMsSeconds.ToString());
                            viewpointpresetcameraNode.AppendChild(viewpointcarrusselNode);
                        }
                        viewpointNode.AppendChild(viewpointpresetcameraNode);

                    }
                    else if (viewPointItem.GetType() == typeof(SpecialViewItem))
                    {
                        // Same tag with neither cameraguid nor carrousel children, so the reader
                        // falls through to a special item.
                        XmlElement viewpointpresetcameraNode = doc.CreateElement("viewpointpresetcamera");
                        viewpointpresetcameraNode.SetAttribute("specialname", ((viewPointItem as SpecialViewItem).Label.LabelText).ToString());
                        viewpointpresetcameraNode.SetAttribute("specialimageuri", (viewPointItem as SpecialViewItem).BackImageUrl);
                        viewpointpresetcameraNode.SetAttribute("specialweburl", (viewPointItem as SpecialViewItem).WebSiteUrl);
                        viewpointNode.AppendChild(viewpointpresetcameraNode);
                    }

                }                
                viewpointsNode.AppendChild(viewpointNode);

            }
            rootNode.AppendChild(viewpointsNode);

            XmlElement scenariosNode = doc.CreateElement("scenarios");
            {
                foreach (ScenarioView scenarioView in _ScenarioViewsList)
                {
                    // Scenario attributes mirror the reader's names; ids are written as GUID
                    // strings and flags with ToString.
                    XmlElement scenarioInfoNode = doc.CreateElement("scenarioinfo");
                    scenarioInfoNode.SetAttribute("scenarioname", scenarioView.ScenarioName);
                    scenarioInfoNode.SetAttribute("scenariodesc", scenarioView.ScenarioDescription);
                    scenarioInfoNode.SetAttribute("scenarioid", scenarioView.ScenarioViewId.ToString());
                    scenarioInfoNode.SetAttribute("ismanualscenario", scenarioView.IsManualScenario.ToString());
                    scenarioInfoNode.SetAttribute("showborder", scenarioView.ShowBorder.ToString());
                    scenarioInfoNode.SetAttribute("showlabel", scenarioView.ShowLabel.ToString());
                    scenarioInfoNode.SetAttribute("bordersize", scenarioView.BorderSize.ToString());
                    // Colors are written as "A,R,G,B" followed by a space, which the reader's
                    // int.Parse tolerates.
                    scenarioInfoNode.SetAttribute("bordercolor", $"{scenarioView.BorderColor.A},{scenarioView.BorderColor.R},{scenarioView.BorderColor.G},{scenarioView.BorderColor.B} ");
                    scenarioInfoNode.SetAttribute("labelfontsize", scenarioView.LabelFontSize.ToString());
                    scenarioInfoNode.SetAttribute("labelalignement", scenarioView.LabelAlignement);
                    scenarioInfoNode.SetAttribute("labelbackground", $"{scenarioView.LabelBackground.A},{scenarioView.LabelBackground.R},{scenarioView.LabelBackground.G},{scenarioView.LabelBackground.B} ");
                    scenarioInfoNode.SetAttribute("labeltextcolor", $"{scenarioView.LabelTextColor.A},{scenarioView.LabelTextColor.R},{scenarioView.LabelTextColor.G},{scenarioView.LabelTextColor.B} ");
                    scenarioInfoNode.SetAttribute("alarmid", scenarioView.AlarmGuid.ToString());
                    scenarioInfoNode.SetAttribute("alarmdefinitionid", scenarioView.AlarmDefinitionId.ToString());
                    scenarioInfoNode.SetAttribute("alarmfiltertext", scenarioView.AlarmFilterText);
                    scenarioInfoNode.SetAttribute("alarmpopupenabled", scenarioView.IsAlarmPopupEnabled.ToString());

                    // Save scenario actions
                    foreach (RestServer.Model.ScenarioAction action in scenarioView.ScenarioActions)
                    {
                        // Action type is written by name and read back with Enum.TryParse; target
                        // id, target name, command and payload are always written because the
                        // reader requires them.
                        XmlElement actionNode = doc.CreateElement("scenarioaction");
                        actionNode.SetAttribute("actiontype", action.Type.ToString());
                        actionNode.SetAttribute("actiontargetid", action.TargetId.ToString());
                        actionNode.SetAttribute("targetname", action.TargetName);
                        actionNode.SetAttribute("command", action.Command);
                        actionNode.SetAttribute("payload", action.Payload);
                        actionNode.SetAttribute("useauth", action.UseAuth.ToString());
                        actionNode.SetAttribute("username", action.Username ?? "");
                        actionNode.SetAttribute("password", action.Password ?? "");
                        scenarioInfoNode.AppendChild(actionNode);
                    }

                    // Only camera and preset GUID are stored; a preset name is not written for
                    // scenario-level presets.
                    foreach (MapPresetCam preset in scenarioView.ScenarioPresets)
                    {
                        XmlElement presetNode = doc.CreateElement("scenariopreset");
                        presetNode.SetAttribute("cameraguid", preset.CameraGuid.ToString());
                        presetNode.SetAttribute("presetguid", preset.PresetGuid.ToString());
                        scenarioInfoNode.AppendChild(presetNode);
                    }

                    foreach (ScenarioViewMonitor scenarioViewMonitor in scenarioView.ScenarioViewMonitors)
                    {
                        XmlElement scenariomonitorinfoNode = doc.CreateElement("scenariomonitorinfo");
                        // A monitor without a display is stored as empty id and number -1, which
                        // the reader cannot resolve and therefore drops.
                        if (scenarioViewMonitor.ScenarioMonitor != null)
                        {
                            scenariomonitorinfoNode.SetAttribute("scenariomonitorid", scenarioViewMonitor.ScenarioMonitor.SmartRCInstance.rcControllerInstanceId.ToString());
                            scenariomonitorinfoNode.SetAttribute("scenariomonitornumber", scenarioViewMonitor.ScenarioMonitor.MonitorNumber.ToString());

                        }
                        else
                        {
                            scenariomonitorinfoNode.SetAttribute("scenariomonitorid", Guid.Empty.ToString());
                            scenariomonitorinfoNode.SetAttribute("scenariomonitornumber", "-1");
                        }

                        // The preset camera id is omitted for monitors without a preset; otherwise
                        // the name or the GUID is written, as for layout presets.
                        if (scenarioViewMonitor.MapPresetCamera != null)
                        {
                            scenariomonitorinfoNode.SetAttribute("scenariopresetcamid", scenarioViewMonitor.MapPresetCamera.CameraGuid.ToString());
                            if (scenarioViewMonitor.MapPresetCamera.PresetGuid.Equals(Guid.Empty))
                            {
                                scenariomonitorinfoNode.SetAttribute("scenariopresetname", scenarioViewMonitor.MapPresetCamera.PresetName);

                            }
                            else
                            {
                                scenariomonitorinfoNode.SetAttribute("scenariopresetguid", scenarioViewMonitor.MapPresetCamera.PresetGuid.ToString());
                            }
                        }
                        scenariomonitorinfoNode.SetAttribute("scenariosystemviewid", scenarioViewMonitor.SystemViewId.ToString());
                        // Always written; an empty MapViewPoint gives Guid.Empty, which the reader
                        // treats as "no view point".
                        scenariomonitorinfoNode.SetAttribute("scenarioviewpointid", scenarioViewMonitor.ScenarioViewPoint.ViewPointId.ToString());
                        scenarioInfoNode.AppendChild(scenariomonitorinfoNode);
                    }
                    scenariosNode.AppendChild(scenarioInfoNode);
                }
                rootNode.AppendChild(scenariosNode);
                // The root element is attached last, after all children are built.
                doc.AppendChild(rootNode);
                return doc;
            }
        }

        /// <summary>
        /// Any exception while saving becomes false.
        /// </summary>
        private bool writeConfigurationData(XmlDocument settingsDoc)
        {
            try
            {
                return SaveToMainItem(settingsDoc);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Encrypts the whole document, stores it in the main item's displayControllerDefinition
        /// property with LastConfigTick set to the current local time in ticks, saves the item and
        /// then announces the change. Returns false when no main item exists or any step throws.
        /// </summary>
        public bool SaveToMainItem(XmlDocument settingsDoc)
        {
            try
            {
                // Looked up lazily, so saving can run before updateDeviceItemConfig has cached the
                // item.
                if (mainControllerItem == null)
                {
                    mainControllerItem = _SmartRCMainManager.GetItems().FirstOrDefault();
                }

                if (mainControllerItem != null)
                {
                    // The document's full OuterXml is encrypted as one string.
                    string encryptedXml = ConfigCrypto.EncryptVault(settingsDoc.OuterXml);

                    mainControllerItem.Properties["displayControllerDefinition"] = encryptedXml;
                    // Ticks of local time, written as a decimal string that
                    // readConfigurationDataNode reads back with long.TryParse.
                    mainControllerItem.Properties["LastConfigTick"] = DateTime.Now.Ticks.ToString();

                    Configuration.Instance.SaveItemConfiguration(
                        SmartRCControllerDefinition.SmartRCControllerPluginID,
                        mainControllerItem
                    );

                    // Announced only after the item is saved.
                    ConfigurationChangedMessage.Instance.sendConfigurationChangedMessage();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logging.getLoggingInstance().printOut($"Failed to save encrypted vault: {ex.Message}");
                return false;
            }
        }

       
    /// <summary>
    /// Takes the recorder tree from the cache, collects only camera nodes and sorts them
    /// case-insensitively by name. The nodes are the cached objects themselves, though sorting this
    /// list leaves the tree's order unchanged.
    /// </summary>
    internal List<CameraNodeResponse> GetAllCamerasFlat()
        {
            // We still build the whole tree to ensure we scan all Servers/Folders for cameras
            List<CameraNodeResponse> treeRoot = GetAllCamerasTree()[0];
            List<CameraNodeResponse> flatList = new List<CameraNodeResponse>();
            
            // Recursion enters a folder only when it has children; camera nodes are collected
            // without looking at their own children.
            FlattenTreeRecursive(treeRoot, flatList);
            
            // Return sorted alphabetically for the map explorer
            flatList.Sort((x, y) => string.Compare(x.CameraName, y.CameraName, StringComparison.OrdinalIgnoreCase));
            return flatList;
        }

        /// <summary>
        /// Appends camera nodes depth-first in tree order; a null list adds nothing.
        /// </summary>
        private void FlattenTreeRecursive(List<CameraNodeResponse> nodes, List<CameraNodeResponse> flatList)
        {
            if (nodes == null) return;

            foreach (var node in nodes)
            {
                // Type is the string "Camera" or "Folder" set when the tree was built.
                if (node.Type == "Camera")
                {
                    flatList.Add(node);
                }
                else if (node.Children != null && node.Children.Count > 0)
                {
                    FlattenTreeRecursive(node.Children, flatList);
                }
            }
        }

        // Retrieves ONLY Camera Items across the entire VMS Master Site,
        internal List<VideoOS.Platform.Item> GetAllCameras()
        {
            // Items are read by camera kind, walked by FindAllCameras down to folder-type-0 camera
            // leaves, and reduced to one per ObjectId. Nothing here is cached.
            var folders = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Camera);
            folders = FindAllCameras(folders);
            folders = RemoveDuplicates(folders);
            return folders;
        }

        /// <summary>
        /// Looks the preset up in the cached recorder tree only. Returns an empty string when the
        /// tree, the camera or the preset is missing, or the preset has a blank name.
        /// </summary>
        internal string GetPresetNameById(Guid cameraId, Guid presetId)
        {
            var treeData = GetAllCamerasTree();
            if (treeData == null || treeData.Length < 1 || treeData[0] == null)
            {
                return string.Empty;
            }

            // Example: a camera node with presets {(P1, "Gate"), (P2, "")} returns "Gate" for P1
            // and an empty string for P2.
            CameraNodeResponse cameraDetails = FindCameraInTree(treeData[0], cameraId);
            if (cameraDetails != null && cameraDetails.PresetDetails != null)
            {
                var preset = cameraDetails.PresetDetails.FirstOrDefault(p => p.Id == presetId);
                if (preset != null && !string.IsNullOrWhiteSpace(preset.Name))
                {
                    return preset.Name; // Found it in the camera tree
                }
            }

            return string.Empty;
        }

        // Helper to recursively drill down the tree to find our target camera
        private CameraNodeResponse FindCameraInTree(List<CameraNodeResponse> nodes, Guid cameraId)
        {
            // Depth-first search returning the first node whose CameraId matches. Folder nodes in
            // the recorder tree also carry their item's ObjectId, so the match is not limited to
            // cameras.
            foreach (var node in nodes)
            {
                if (node.CameraId == cameraId)
                {
                    return node;
                }

                if (node.Children != null && node.Children.Count > 0)
                {
                    var match = FindCameraInTree(node.Children, cameraId);
                    if (match != null)
                    {
                        return match;
                    }
                }
            }
            return null;
        }

        // Retrieves a hierarchical tree of Cameras AND preserves the Site/Server/Folder structure
        internal List<CameraNodeResponse>[] GetAllCamerasTree()
        {
            // The camera and camera group trees are cached for 15 minutes.
            if (DateTime.UtcNow - _lastCacheUpdate > _cacheDuration || _cachedTrees == null)
            {
                // The first check runs without the lock, so fresh-cache calls never wait for it.
                lock (_treeCacheLock)
                {
                    // The check is repeated under the lock, so callers that waited during a
                    // rebuild reuse its result instead of building again.
                    if (DateTime.UtcNow - _lastCacheUpdate > _cacheDuration || _cachedTrees == null)
                    {
                        List<CameraNodeResponse> tree = new List<CameraNodeResponse>();
                        List<CameraNodeResponse> cameraGroups = new List<CameraNodeResponse>();

                        // The tree starts at the master site's item and covers everything below
                        // it.
                        VideoOS.Platform.Item master = VideoOS.Platform.Configuration.Instance.GetItem(VideoOS.Platform.EnvironmentManager.Instance.MasterSite);

                        // Cameras are the items of Kind.Camera; every other item with children
                        // becomes a folder, and is kept only when it contains cameras.
                        tree = BuildTreeRecursive(master.GetChildren(), VideoOS.Platform.Kind.Camera);
                        // Camera groups come from the management server configuration; any error
                        // there is logged and yields an empty group list.
                        cameraGroups = GetCameraGroupTree(VideoOS.Platform.EnvironmentManager.Instance.MasterSite);

                        // Keep only camera groups that contain cameras found in the recorder tree
                        HashSet<Guid> enabledIds = new HashSet<Guid>();
                        ExtractCameraIdsRecursive(tree, enabledIds);
                        // Walking backwards lets RemoveAt drop a group without skipping the one
                        // after it.
                        for (int i = cameraGroups.Count - 1; i >= 0; i--)
                        {
                            if (!KeepEnabledNodesOnly(cameraGroups[i], enabledIds))
                            {
                                cameraGroups.RemoveAt(i);
                            }
                        }

                        // Recursively sort every folder and camera alphabetically
                        SortTreeRecursive(tree);
                        SortTreeRecursive(cameraGroups);

                        // A new array replaces the old one. Every caller receives this same array
                        // until it expires, so changes a caller makes to its lists change the
                        // cache.
                        _cachedTrees = new List<CameraNodeResponse>[] { tree, cameraGroups };
                        _lastCacheUpdate = DateTime.UtcNow;
                    }
                }
            }
            return _cachedTrees;
        }

        // Helper method to alphabetically sort the recursive tree
        private void SortTreeRecursive(List<CameraNodeResponse> nodes)
        {
            // Folders and cameras on each level are sorted together by name, ignoring case.
            if (nodes == null || nodes.Count < 1) return;

            // Sort the current layer alphabetically
            nodes.Sort((x, y) => string.Compare(x.CameraName, y.CameraName, StringComparison.OrdinalIgnoreCase));

            // Drill down into the children and sort those too
            foreach (var node in nodes)
            {
                if (node.Children != null && node.Children.Count > 0)
                {
                    SortTreeRecursive(node.Children);
                }
            }
        }

        /// <summary>
        /// Collects the CameraId of every camera node, skipping Guid.Empty, and recurses into
        /// folders.
        /// </summary>
        private void ExtractCameraIdsRecursive(List<CameraNodeResponse> nodes, HashSet<Guid> ids)
        {
            if (nodes == null) return;

            foreach (var node in nodes)
            {
                if (node.Type == "Camera")
                {
                    if (node.CameraId != Guid.Empty)
                    {
                        ids.Add(node.CameraId);
                    }
                }
                else
                {
                    ExtractCameraIdsRecursive(node.Children, ids);
                }
            }
        }

        /// <summary>
        /// Camera nodes are kept only when their id is in the set. Folders are pruned in place and
        /// kept only when something is left. Example: a group holding camera X (present in the set)
        /// and a subgroup holding only Y (absent) keeps X and loses the subgroup.
        /// </summary>
        private bool KeepEnabledNodesOnly(CameraNodeResponse node, HashSet<Guid> enabledIds)
        {
            if (node.Type == "Camera")
            {
                return enabledIds.Contains(node.CameraId);
            }

            // It's a folder! Loop backwards and delete children without enabled cameras.
            for (int i = node.Children.Count - 1; i >= 0; i--)
            {
                if (!KeepEnabledNodesOnly(node.Children[i], enabledIds))
                {
                    node.Children.RemoveAt(i);
                }
            }

            // Keep the folder ONLY if it still contains cameras after the cleanup
            return node.Children.Count > 0;
        }

        // Helper Method to Build the Recorders/Folders Tree
        private List<CameraNodeResponse> BuildTreeRecursive(List<VideoOS.Platform.Item> items, Guid targetKind)
        {
            // Builds nodes for one level. Camera items become leaves with their PTZ presets, items
            // with children recurse, and everything else is dropped; a null list gives an empty
            // list.
            List<CameraNodeResponse> nodes = new List<CameraNodeResponse>();

            if (items == null) return nodes;

            foreach (var item in items)
            {

                // Items without an FQID are skipped, because every field below reads from it.
                if (item == null || item.FQID == null)
                {
                    // Skip reading this node entirely and move to the next one.
                    continue;
                }

                // Each node starts with empty presets and children, so later code can walk them
                // without null checks.
                var node = new CameraNodeResponse
                {
                    CameraName = item.Name ?? "Unknown Item",
                    CameraId = item.FQID.ObjectId,
                    Type = (item.FQID.Kind == targetKind) ? "Camera" : "Folder",
                    Presets = new List<string>(),
                    PresetDetails = new List<PresetResponse>(),
                    Children = new List<CameraNodeResponse>()
                };

                // 1. If it's a Camera, get its PTZ presets (IDs AND Names)
                if (item.FQID.Kind == targetKind)
                {
                    // Reads one camera configuration per camera on each rebuild, which is part of
                    // why the tree is cached.
                    var camConfig = new VideoOS.Platform.ConfigurationItems.Camera(item.FQID);
                    if (camConfig.PtzPresetFolder != null && camConfig.PtzPresetFolder.PtzPresets != null)
                    {
                        foreach (VideoOS.Platform.ConfigurationItems.PtzPreset eachPreset in camConfig.PtzPresetFolder.PtzPresets)
                        {
                            node.Presets.Add(eachPreset.Name);
                            // A preset id that is not a GUID is stored as Guid.Empty, while its
                            // name still goes into Presets.
                            node.PresetDetails.Add(new PresetResponse { Id = Guid.TryParse(eachPreset.Id, out Guid gId) ? gId : Guid.Empty, Name = eachPreset.Name });
                        }
                    }
                    nodes.Add(node);

                }
                else if (item.HasChildren != VideoOS.Platform.HasChildren.No) // Not a camera
                {               
                    // Folders that end up without cameras are left out, so empty recorders and
                    // folders never show in the tree.
                    node.Children = BuildTreeRecursive(item.GetChildren(), targetKind);
                    if (node.Children.Count > 0) nodes.Add(node);
                }
                
            }
            return nodes;
        }

        /// <summary>
        /// Builds one node per top-level camera group that has content; an exception is logged and
        /// the groups built so far are returned.
        /// </summary>
        private List<CameraNodeResponse> GetCameraGroupTree(VideoOS.Platform.FQID serverFqid)
        {
            List<CameraNodeResponse> cameraGroups = new List<CameraNodeResponse>();
            try
            {
                var ms = new VideoOS.Platform.ConfigurationItems.ManagementServer(serverFqid);

                // Both the group folder and its group list can be null, so both are checked.
                if (ms.CameraGroupFolder != null && ms.CameraGroupFolder.CameraGroups != null)
                {
                    foreach (var group in ms.CameraGroupFolder.CameraGroups)
                    {
                        var groupNode = BuildConfigGroupTreeRecursive(group);

                        // Groups with no subgroups and no enabled cameras are left out.
                        if (groupNode.Children.Count > 0)
                        {
                            cameraGroups.Add(groupNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.getLoggingInstance().printOut("REST API - Error reading Config API Camera Groups: " + ex.Message);
            }
            return cameraGroups;
        }

        /// <summary>
        /// A group node with CameraId Guid.Empty whose children are its non-empty subgroups
        /// followed by its enabled cameras.
        /// </summary>
        private CameraNodeResponse BuildConfigGroupTreeRecursive(VideoOS.Platform.ConfigurationItems.CameraGroup group)
        {
            var groupNode = new CameraNodeResponse
            {
                CameraName = group.Name,
                CameraId = Guid.Empty,
                Type = "Folder",
                Presets = new List<string>(),
                PresetDetails = new List<PresetResponse>(),
                Children = new List<CameraNodeResponse>()
            };

            // 1. Drill down into Camera Sub-Groups
            if (group.CameraGroupFolder != null && group.CameraGroupFolder.CameraGroups != null)
            {
                // Subgroups are built recursively and kept only when they contain something.
                foreach (var subGroup in group.CameraGroupFolder.CameraGroups)
                {
                    var childNode = BuildConfigGroupTreeRecursive(subGroup);
                    if (childNode.Children.Count > 0)
                    {
                        groupNode.Children.Add(childNode);
                    }
                }
            }

            // 2. Add the enabled cameras of the group
            if (group.CameraFolder != null && group.CameraFolder.Cameras != null)
            {
                foreach (var item in group.CameraFolder.Cameras)
                {
                    // Disabled cameras are skipped. GetAllCamerasTree later also drops cameras
                    // that are missing from the recorder tree.
                    if (!item.Enabled)
                        continue;                 

                        // Build the leaf node for available items
                        var itemNode = new CameraNodeResponse
                        {
                            CameraName = item.Name,
                            CameraId = Guid.TryParse(item.Id, out Guid parsedId) ? parsedId : Guid.Empty,
                            Type = "Camera",
                            Presets = new List<string>(),
                            PresetDetails = new List<PresetResponse>(),
                            Children = new List<CameraNodeResponse>()
                        };

                        // 3. Attach Camera PTZ Presets (IDs AND Names)
                        if (item.PtzPresetFolder != null && item.PtzPresetFolder.PtzPresets != null)
                        {
                            foreach (var eachPreset in item.PtzPresetFolder.PtzPresets)
                            {
                                itemNode.Presets.Add(eachPreset.Name);
                                itemNode.PresetDetails.Add(new PresetResponse { Id = Guid.TryParse(eachPreset.Id, out Guid gId) ? gId : Guid.Empty, Name = eachPreset.Name });
                            }
                        }
                        groupNode.Children.Add(itemNode);
                   
                }
            }

            return groupNode;
        }


        /// <summary>
        /// Recursively traverses an array of VMS Items to find ALL items matching a specific Kind (GUID),
        /// bypassing the strict boundaries of the Server object.
        /// </summary>
        public static List<VideoOS.Platform.Item> FindAllItemsOfKind(List<VideoOS.Platform.Item> folders, Guid kind)
        {
            // Collects every leaf of the given kind, in traversal order; duplicates are kept.
            List<VideoOS.Platform.Item> cameras = new List<VideoOS.Platform.Item>();

            foreach (var folder in folders)
            {
                // FolderType 0 marks a leaf: it is collected when its kind matches. Folder-type
                // items are entered only when they are servers, generic folders or of the wanted
                // kind; any other folder is not entered.
                if (folder.FQID.FolderType == 0)
                {
                    // Standard Leaf Node
                    if (folder.FQID.Kind == kind)
                    {
                        cameras.Add(folder);
                    }
                }
                else
                {
                    // Dive through Server branches (CameraFolder), Physical Cameras (HardwareFolder), 
                    // and Logical Revisions (Folder)
                    if (folder.FQID.Kind == VideoOS.Platform.Kind.Server ||
                        folder.FQID.Kind == kind ||
                        folder.FQID.Kind == VideoOS.Platform.Kind.Folder)
                    {
                        cameras.AddRange(FindAllItemsOfKind(folder.GetChildren(), kind));
                    }
                }
            }
            return cameras;
        }
        /// <summary>
        /// The same walk as FindAllItemsOfKind, fixed to Kind.Camera.
        /// </summary>
        public static List<VideoOS.Platform.Item> FindAllCameras(List<VideoOS.Platform.Item> folders)
        {
            List<VideoOS.Platform.Item> cameras = new List<VideoOS.Platform.Item>();

            foreach (var folder in folders)
            {
                // Leaves of any other kind are ignored, and folders of other kinds are not
                // entered.
                if (folder.FQID.FolderType == 0)
                {
                    if (folder.FQID.Kind == VideoOS.Platform.Kind.Camera)
                    {
                        cameras.Add(folder);
                    }
                }
                else
                {
                    // Jump boundaries: Dive through Servers, Named Cameras, and Physical Cameras!
                    if (folder.FQID.Kind == VideoOS.Platform.Kind.Server ||
                        folder.FQID.Kind == VideoOS.Platform.Kind.Camera ||
                        folder.FQID.Kind == VideoOS.Platform.Kind.Folder)
                    {
                        cameras.AddRange(FindAllCameras(folder.GetChildren()));
                    }
                }
            }
            return cameras;
        }
        /// <summary>
        /// Keeps the first item for each ObjectId and preserves the input order. Example: [A, B,
        /// A'] where A' shares A's ObjectId gives [A, B].
        /// </summary>
        public static List<VideoOS.Platform.Item> RemoveDuplicates(List<VideoOS.Platform.Item> list)
        {
            var hashTable = new Hashtable();
            List<VideoOS.Platform.Item> newList = new List<VideoOS.Platform.Item>();
            foreach (var item in list)
            {
                // The Hashtable only records which ids were seen; the stored string is just a
                // marker value.
                if (hashTable[item.FQID.ObjectId] == null)
                {
                    hashTable[item.FQID.ObjectId] = "AllReadyAdded";
                    newList.Add(item);
                }
            }
            return newList;
        }
    }
}
