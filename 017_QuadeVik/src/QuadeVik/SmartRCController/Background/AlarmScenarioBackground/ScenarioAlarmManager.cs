/*
 * Turns incoming alarms into queued wall scenarios and puts the monitors back once the alarms are
 * closed. HandleNewAlarm filters the configured scenarios by source, alarm definition and text. It
 * wraps each match in a QueuedScenario and slots it into a shared queue according to the global
 * queue behavior. EvaluateQueueAndPlay then activates the queue head on the wall, first
 * snapshotting the monitors that scenario uses. HandleAlarmChanged drops entries whose alarm was
 * closed and evaluates again; an empty queue replays the snapshots per controller on background
 * tasks. Initialize must run first, because both handlers read configuration through the plug-in
 * it stores.
 */
using QuadeVik.SmartRCController.AlarmScenarioController;
using QuadeVik.SmartRCController.Background.AlarmDispatcherBackround;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.RestServer.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

namespace QuadeVik.SmartRCController.Background.AlarmScenarioBackground
{
    /// <summary>
    /// Process-wide engine reached through Instance; the queue, the playing entry and the snapshot
    /// list are shared by both alarm handlers and are touched under _queueLock.
    /// </summary>
    public class ScenarioAlarmManager
    {
        private static ScenarioAlarmManager _instance;
        /// <summary>
        /// Created lazily on first access, so every caller in the process shares the same queue and
        /// snapshots.
        /// </summary>
        public static ScenarioAlarmManager Instance => _instance ?? (_instance = new ScenarioAlarmManager());

        /// <summary>
        /// Source of all configuration the handlers read (scenarios, alarm definitions, queue
        /// behavior, controllers, view points); it stays null until Initialize runs.
        /// </summary>
        private SmartRCControllerBackgroundPlugin _backgroundPlugin;

        /// <summary>
        /// Held while the queue, CurrentlyPlaying or the snapshot list are read or changed, since
        /// new alarms and state changes arrive through separate events.
        /// </summary>
        private readonly object _queueLock = new object();
        
        // Track what we took before the first alarm hit
        private List<MonitorSnapshot> _preAlarmSnapshots = new List<MonitorSnapshot>();

        // The active queue of scenarios triggered by simultaneous alarms
        private List<QueuedScenario> _scenarioQueue = new List<QueuedScenario>();
        
        // The currently actively playing scenario
        public QueuedScenario CurrentlyPlaying { get; private set; }

        /// <summary>
        /// Call this before alarms arrive. Both handlers use _backgroundPlugin; a second call (the
        /// plug-in started again in the same process) hands them the new plug-in and keeps one
        /// subscription each.
        /// </summary>
        public void Initialize(SmartRCControllerBackgroundPlugin bgPlugin)
        {
            _backgroundPlugin = bgPlugin;
            
            // Listen to the global alarm dispatch
            AlarmReceiverService.Instance().OnAlarmTriggered -= HandleNewAlarm;
            // Removing the handler before adding it keeps one subscription even when Initialize is
            // called more than once.
            AlarmReceiverService.Instance().OnAlarmTriggered += HandleNewAlarm;
            
            // Listen to alarm state changes (e.g. closing an alarm) to update the queue
            AlarmReceiverService.Instance().OnAlarmStateChanged -= HandleAlarmChanged;
            // Same remove-then-add pairing as above, so a closed alarm is handled once per event.
            AlarmReceiverService.Instance().OnAlarmStateChanged += HandleAlarmChanged;
        }

        /// <summary>
        /// Collects every enabled scenario that passes the source, definition and text checks,
        /// queues one entry per match and then lets EvaluateQueueAndPlay decide what the wall
        /// shows.
        /// </summary>
        private void HandleNewAlarm(Alarm alarm)
        {
            // Alarms without a source FQID are ignored; later steps, IsSourceMatch among them,
            // read the FQID without checking it again.
            if (alarm?.EventHeader?.Source?.FQID == null)
                return;

            Guid triggeringAlarmKindId = alarm.EventHeader.Source.FQID.ObjectId;
            
            // 1. Find matching scenarios that are enabled and configured to trigger on this alarm
            var matchingScenarios = new List<ScenarioView>();
            foreach (var scenario in _backgroundPlugin.Config.ScenarioViews)
            {
                // Only scenarios with the alarm popup switched on are considered; the source check
                // accepts an exact object id or one of the wildcard ids.
                if (scenario.IsAlarmPopupEnabled && IsSourceMatch(alarm, scenario.AlarmGuid))
                {
                    // An empty AlarmDefinitionId means that scenario skips the definition-name
                    // check.
                    if (scenario.AlarmDefinitionId != Guid.Empty)
                    {
                        string targetDefName = string.Empty;
                        var matchedDef = _backgroundPlugin.Config.GetAlarmDefinitions().FirstOrDefault(d => d.Id == scenario.AlarmDefinitionId);
                        // When the id is not found among the definitions, targetDefName stays
                        // empty, so only an alarm whose header name is null or empty can pass the
                        // comparison below.
                        if (matchedDef != null)
                            targetDefName = matchedDef.Name; // AlarmDefinitionItem uses Name

                        string triggerName = alarm.EventHeader?.Name ?? string.Empty;
                        
                        // Names are compared case-insensitively: a definition "Door Forced"
                        // accepts an alarm named "door forced".
                        if (!string.Equals(targetDefName, triggerName, StringComparison.OrdinalIgnoreCase))
                        {
                            Logging.Logging.getLoggingInstance().printOut($"[Scenario Debug] '{scenario.ScenarioName}' rejected. Alarm Def Mismatch. Expected: '{targetDefName}', Got: '{triggerName}'", false);
                            continue;
                        }
                    }

                    // Check Text Filter (Alarm Name, Message, or Category must contain this string if specified)
                    bool textMatch = true;
                    // An empty filter text lets every alarm through; otherwise the text must
                    // appear, ignoring case, in the name, the message or the category name.
                    if (!string.IsNullOrEmpty(scenario.AlarmFilterText))
                    {
                        bool nameMatch = alarm.EventHeader?.Name != null && alarm.EventHeader.Name.IndexOf(scenario.AlarmFilterText, StringComparison.OrdinalIgnoreCase) >= 0;
                        bool msgMatch = alarm.EventHeader?.Message != null && alarm.EventHeader.Message.IndexOf(scenario.AlarmFilterText, StringComparison.OrdinalIgnoreCase) >= 0;
                        bool catMatch = (alarm.CategoryName ?? alarm.CategoryName) != null && (alarm.CategoryName ?? alarm.CategoryName).IndexOf(scenario.AlarmFilterText, StringComparison.OrdinalIgnoreCase) >= 0;

                        // One hit is enough: filter "gate" matches the message "North gate opened"
                        // even when the name and category lack it.
                        textMatch = nameMatch || msgMatch || catMatch;
                    }

                    if (!textMatch)
                    {
                        Logging.Logging.getLoggingInstance().printOut($"[Scenario Debug] '{scenario.ScenarioName}' rejected. Text filter '{scenario.AlarmFilterText}' not found in event payload.", false);
                        continue;
                    }

                    matchingScenarios.Add(scenario);
                }
            }

            if (!matchingScenarios.Any())
                return; // No scenarios configured for this alarm type

            // Every entry created for this alarm gets the alarm's priority, where a lower number
            // ranks higher.
            int priority = alarm.EventHeader.Priority;
            lock (_queueLock)
            {
                // Entries are inserted one by one; under the behaviors that insert at index 0, the
                // last matched scenario of this alarm ends up at the front.
                foreach (var scenario in matchingScenarios)
                {
                    var queueItem = new QueuedScenario(scenario, alarm, priority);
                    
                    // Slot it into the queue based on the configured queue behavior
                    InsertIntoQueue(queueItem);
                }
            }

            // Evaluate and play
            EvaluateQueueAndPlay();
        }

        /// <summary>
        /// Returns true on an exact match of the source object id, on the any-type wildcard, or on
        /// a kind wildcard that fits the source's FQID kind; otherwise false.
        /// </summary>
        private bool IsSourceMatch(Alarm triggeringAlarm, Guid scenarioAlarmGuid)
        {
            Guid triggerSourceId = Guid.Empty;
            if (triggeringAlarm.EventHeader?.Source != null)
            {
                // Falls back to Guid.Empty when the source is missing, so that alarm can then
                // match only an empty scenario guid or the any-type wildcard.
                triggerSourceId = triggeringAlarm.EventHeader.Source.FQID.ObjectId;
            }

            // Standard exact match
            if (triggerSourceId == scenarioAlarmGuid)
                return true;

            // Wildcard Match Logic
            if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyTypeWildcard)
                return true;

            if (triggeringAlarm.EventHeader?.Source != null)
            {
                Guid kind = triggeringAlarm.EventHeader.Source.FQID.Kind;

                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyCameraWildcard && kind == Kind.Camera)
                    return true;
                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyInputWildcard && kind == Kind.InputEvent)
                    return true;
                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyOutputWildcard && kind == Kind.Output)
                    return true;
                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyEventWildcard && kind == Kind.TriggerEvent)
                    return true;
                
                // Custom plugin defined kinds
                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyDeviceIOWildcard)
                {
                    if (kind == SmartRCControllerDefinition.SmartIODeviceInputKind || kind == SmartRCControllerDefinition.SmartIODeviceOutputKind)
                        return true;
                }

                if (scenarioAlarmGuid == SmartRCControllerConfiguration.AnyAbstractWildcard)
                {
                    if (kind == SmartRCControllerDefinition.SmartAbstractItemKind)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Places one entry according to GlobalScenarioBehavior; callers hold _queueLock. A value
        /// not listed below leaves the entry out of the queue, so it is never played.
        /// </summary>
        private void InsertIntoQueue(QueuedScenario newItem)
        {
            // How should this new alarm scenario interact with the ones already in the queue?
            switch (_backgroundPlugin.Config.GlobalScenarioBehavior)
            {
                default:
                    // Do nothing, ignore completely
                    break;

                case ScenarioQueueBehavior.ImmediateOverride:
                    // Insert at the very front of the queue, forcing it to play immediately
                    _scenarioQueue.Insert(0, newItem);
                    break;

                case ScenarioQueueBehavior.OverrideIfHigherPriority:
                    // If it is at least as high in priority as the head of the queue, make it play now. 
                    // Otherwise, it just goes in the waiting line.
                    if (!_scenarioQueue.Any() || newItem.Priority <= _scenarioQueue.First().Priority)
                    {
                        _scenarioQueue.Insert(0, newItem);
                    }
                    else
                    {
                        // Sorting starts at index 0, but the head cannot be displaced here,
                        // because the new item ranks below it.
                        InsertSortedByPriority(newItem);
                    }
                    break;

                case ScenarioQueueBehavior.StrictPriorityQueue:
                    // Never interrupts what's playing. Just sorts in the waiting line by priority.
                    // The currently playing item (index 0) is protected from being bumped.
                    InsertSortedByPriority(newItem, preserveCurrentlyPlaying: CurrentlyPlaying != null);
                    break;

                case ScenarioQueueBehavior.SimpleQueue:
                    // Puts it at the end of the line, regardless of priority.
                    _scenarioQueue.Add(newItem);
                    break;
            }
        }

        /// <summary>
        /// Inserts before the first entry with a strictly larger priority number, so equal
        /// priorities keep arrival order: with queue priorities [1,3,3], a new 3 goes to the end
        /// and a new 2 to index 1.
        /// </summary>
        private void InsertSortedByPriority(QueuedScenario newItem, bool preserveCurrentlyPlaying = false)
        {
            // Lower priority number means higher priority
            int startIndex = preserveCurrentlyPlaying ? 1 : 0;

            for (int i = startIndex; i < _scenarioQueue.Count; i++)
            {
                if (newItem.Priority < _scenarioQueue[i].Priority)
                {
                    _scenarioQueue.Insert(i, newItem);
                    return;
                }
            }

            // If we get here, it's the lowest priority so far, add to end
            _scenarioQueue.Add(newItem);
        }

        /// <summary>
        /// Reacts only to single-alarm updates; it looks the alarm up and, once its state name
        /// reads "Closed" in any letter case, removes every queued scenario of that alarm.
        /// </summary>
        private void HandleAlarmChanged(ChangedAlarmData data)
        {
            if (data.ChangeHint == "SingleAlarm")
            {
                Alarm alarm = AlarmListUpdateWatcher.Instance().getAlarm(data.AlarmId);
                if (alarm != null)
                {
                    bool isClosed = alarm.StateName != null && alarm.StateName.Equals("Closed", StringComparison.OrdinalIgnoreCase);

                    if (isClosed)
                    {
                        // Remove from queue since the alarm was closed
                        Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Alarm {data.AlarmId} was closed. Cleaning up queue.", false);
                        
                        lock (_queueLock)
                        {
                            // One alarm can have queued several scenarios, so all entries carrying
                            // that alarm id are removed together.
                            _scenarioQueue.RemoveAll(q => q.TriggeringAlarm.EventHeader.ID == data.AlarmId);
                            
                            // If we closed the one that was actively playing, reset.
                            if (CurrentlyPlaying != null && CurrentlyPlaying.TriggeringAlarm.EventHeader.ID == data.AlarmId)
                            {
                                // Clearing the playing entry makes the next evaluation treat the
                                // new head as a fresh start, and that start snapshots any monitors
                                // not yet recorded.
                                CurrentlyPlaying = null;
                            }
                        }

                        // Evaluates again after the lock is released: the next head is played, or
                        // an empty queue triggers the restore.
                        EvaluateQueueAndPlay();
                    }
                }
            }
        }

        /// <summary>
        /// The head of the queue is the scenario that should be on the wall; it stays in the queue
        /// while playing and leaves only when its alarm closes.
        /// </summary>
        private void EvaluateQueueAndPlay()
        {
            lock (_queueLock)
            {
                if (_scenarioQueue.Any())
                {
                    var nextUp = _scenarioQueue.First();

                    // Runs only when the head is not the entry already playing, so an entry added
                    // behind the current one changes nothing on the wall.
                    if (CurrentlyPlaying != nextUp)
                    {
                        // A snapshot is taken at the start of a cycle, after the playing alarm was
                        // closed, and when a new head interrupts the playing one. Monitors already
                        // recorded are never overwritten.
                        TakeSnapshots(nextUp.Scenario);

                        CurrentlyPlaying = nextUp;
                        // Activation happens inside the lock, so a concurrent alarm cannot change
                        // CurrentlyPlaying while the wall is being switched.
                        ExecuteScenarioOnWall(CurrentlyPlaying.Scenario, CurrentlyPlaying.TriggeringAlarm);
                    }
                }
                else if (CurrentlyPlaying != null || _preAlarmSnapshots.Any())
                {
                    // If queue is empty, we are no longer playing any alarm scenarios and restore the previous state
                    CurrentlyPlaying = null;
                    RestoreSnapshots();
                }
            }
        }

        /// <summary>
        /// Returns 0 when the alarm's scenario is playing and its queue index plus one when it is
        /// found in the queue; an entry at index 2 reports 3. Unknown ids give -1.
        /// </summary>
        public int GetQueuePosition(Guid alarmId)
        {
            lock (_queueLock)
            {
                if (CurrentlyPlaying != null && CurrentlyPlaying.TriggeringAlarm.EventHeader.ID == alarmId)
                    return 0;

                int index = _scenarioQueue.FindIndex(q => q.TriggeringAlarm.EventHeader.ID == alarmId);
                if (index >= 0)
                    return index + 1;

                return -1; // Not found
            }
        }

        /// <summary>
        /// Passes the alarm's related cameras, its name and its timestamp to the configuration's
        /// scenario activation, marked as alarm-activated.
        /// </summary>
        private void ExecuteScenarioOnWall(ScenarioView scenario, Alarm triggeringAlarm)
        {
            List<Guid> relatedCameraFQIDs = new List<Guid>();
            string[] camIdsStrings = AlarmListUpdateWatcher.Instance().ExtractRelatedCameraIds(triggeringAlarm);
            if (camIdsStrings != null)
            {
                foreach (var idStr in camIdsStrings)
                {
                    // Ids that fail to parse as Guids are skipped instead of stopping the
                    // activation.
                    if (Guid.TryParse(idStr, out Guid camId))
                        relatedCameraFQIDs.Add(camId);
                }
            }

            // Activate the Scenario through the existing background mechanism,
            // injecting the Alarm Name as the PopupDescription for {reason}
            string description = triggeringAlarm.EventHeader.Name; 

            _backgroundPlugin.Config.ActivateScenario(
                scenario, 
                SmartRCControllerConfiguration.ScenarioActivator.Alarm, 
                null, 
                description, 
                triggeringAlarm.EventHeader.Timestamp, 
                relatedCameraFQIDs
            );
        }

        /// <summary>
        /// Records the current view of each monitor the scenario uses, keyed by controller instance
        /// id and monitor number, so that RestoreSnapshots can bring it back later.
        /// </summary>
        private void TakeSnapshots(ScenarioView scenario)
        {
            Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Taking snapshots before Scenario: {scenario.ScenarioName}", false);

            if (scenario.ScenarioViewMonitors == null) return;

            foreach (var monConfig in scenario.ScenarioViewMonitors)
            {
                var rcInst = monConfig.ScenarioMonitor?.SmartRCInstance;
                // Monitors whose controller has no display status yet are skipped and are
                // therefore not restored later.
                if (rcInst?.RawDisplayStatus?.Monitors != null)
                {
                    int monIndex = monConfig.ScenarioMonitor.MonitorNumber;

                    // Determine if we already have a snapshot for this specific monitor
                    bool alreadyCaptured = _preAlarmSnapshots.Any(s => s.RCInstanceId == rcInst.rcControllerInstanceId && s.MonitorIndex == monIndex);
                    
                    if (!alreadyCaptured)
                    {
                        var status = rcInst.RawDisplayStatus.Monitors.FirstOrDefault(m => m.Id == monIndex);
                        // A monitor whose status has an empty ViewId is not recorded.
                        if (status != null && status.ViewId != Guid.Empty)
                        {
                            _preAlarmSnapshots.Add(new MonitorSnapshot
                            {
                                RCInstanceId = rcInst.rcControllerInstanceId,
                                SmartRCName = rcInst.Name,
                                MonitorIndex = monIndex,
                                SavedStatus = status
                            });
                            Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Snapshotted {rcInst.Name} (Mon {monIndex}) - ViewId: {status.ViewId}", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays the recorded monitors, one background task per connected controller; callers
        /// hold _queueLock, but the tasks are not awaited and finish after it is released.
        /// </summary>
        private void RestoreSnapshots()
        {
            Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Alarm queue empty. Restoring {_preAlarmSnapshots.Count} monitors.", false);

            // Group snapshots by the RC Instance to fetch its valid views once per controller
            var snapshotsByClient = _preAlarmSnapshots.GroupBy(s => s.RCInstanceId).ToList();
            _preAlarmSnapshots.Clear();

            foreach (var clientGroup in snapshotsByClient)
            {
                var rcInst = _backgroundPlugin.Config.SmartRCControllerDefinitionList.FirstOrDefault(rc => rc.rcControllerInstanceId == clientGroup.Key);
                // Snapshots of a controller that is unknown or not connected are dropped, since
                // the list was already cleared.
                if (rcInst == null || !rcInst.ConnectionOK) continue;
                
                Task.Run(async () => 
                {
                    try
                    {
                        // Fetched once per controller, so the membership check below needs no call
                        // per monitor.
                        List<ViewsResponse> allViews = await _backgroundPlugin.Config.GetValidSystemViewsAsync(rcInst);
                        List<Guid> validSystemViews = allViews.Select(v => v.ViewId).ToList();

                        foreach (var snap in clientGroup)
                        {
                            if (snap.SavedStatus != null)
                            {
                                // If the saved view is fake/dynamic (like a playloop or a single camera preview not stored in DB)
                                bool savedViewIsDynamic = snap.SavedStatus.Items != null && 
                                                          snap.SavedStatus.Items.Any(i => i.Type == "playloop" || i.Type == "html" || i.Type == "carroussel" || i.Type == "carousel");

                                // Restore order: a view the controller still knows is sent as is;
                                // otherwise a stored view point with the same id is used (not for
                                // dynamic items); otherwise the layout is rebuilt from its items;
                                // with no items the monitor is closed.
                                if (snap.SavedStatus.ViewId != Guid.Empty && validSystemViews.Contains(snap.SavedStatus.ViewId))
                                {
                                    Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Restoring System View {snap.SavedStatus.ViewId} to {snap.SmartRCName} Mon {snap.MonitorIndex}", false);
                                    await rcInst.sendViewREST(snap.MonitorIndex, snap.SavedStatus.ViewName, snap.SavedStatus.ViewId);
                                }
                                else if (!savedViewIsDynamic && snap.SavedStatus.ViewId != Guid.Empty && _backgroundPlugin.Config.ViewPoints.Any(v => v.ViewPointId == snap.SavedStatus.ViewId))
                                {
                                    // Restore to ViewPoint
                                    var matchingViewPoint = _backgroundPlugin.Config.ViewPoints.First(v => v.ViewPointId == snap.SavedStatus.ViewId);
                                    Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Restoring ViewPoint '{matchingViewPoint.ViewPointName}' to {snap.SmartRCName} Mon {snap.MonitorIndex}", false);
                                    await rcInst.sendViewPointREST(snap.MonitorIndex, matchingViewPoint, false, false);
                                }
                                else if (snap.SavedStatus.Items != null && snap.SavedStatus.Items.Count > 0)
                                {
                                    // Dynamically rebuild "fake" layouts from the RawDisplayStatus
                                    Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Snapshot {snap.SavedStatus.ViewId} is a dynamic layout. Rebuilding MapViewPoint wrappers...", false);
                                    
                                    List<object> reconstructedMapItems = new List<object>();
                                    for (int i = 0; i < snap.SavedStatus.Items.Count; i++)
                                    {
                                        var vi = snap.SavedStatus.Items[i];
                                        if (vi == null)
                                        {
                                            // A null item becomes an empty camera slot at the same
                                            // index, so later items keep their cell positions.
                                            reconstructedMapItems.Add(new MapPresetCam(Guid.Empty, "") { ViewIntemIndex = i });
                                            continue;
                                        }

                                        string reconType = vi.Type?.ToLower() ?? "";

                                        if (reconType == "html")
                                        {
                                            var special = new SpecialViewItem("Web");
                                            special.WebSiteUrl = !string.IsNullOrEmpty(vi.Url) && vi.Url != "hidden" ? vi.Url : "http://";
                                            reconstructedMapItems.Add(special);
                                        }
                                        else if (reconType == "carroussel" || reconType == "carousel")
                                        {
                                            List<CarrousselItem> carouselItems = new List<CarrousselItem>();
                                            if (vi.CarouselItems != null)
                                            {
                                                foreach (var ci in vi.CarouselItems)
                                                {
                                                    carouselItems.Add(new CarrousselItem(ci.CamId, ci.TimeMs));
                                                }
                                            }
                                            reconstructedMapItems.Add(new CarrousselViewItem(carouselItems));
                                        }
                                        else if (reconType == "empty")
                                        {
                                            reconstructedMapItems.Add(new MapPresetCam(Guid.Empty, "") { ViewIntemIndex = i });
                                        }
                                        else
                                        {
                                            // Cameras, live or playback
                                            MapPresetCam mpc = new MapPresetCam(vi.Id, "") { ViewIntemIndex = i };
                                            if (reconType == "playloop" || vi.PlaybackTime != null)
                                            {
                                                mpc.IsLiveView = false;
                                                // Playback falls back to the current time and, when
                                                // no loop time above zero is set, to a 20000 ms
                                                // loop.
                                                mpc.PlaybackTime = vi.PlaybackTime ?? DateTime.Now;
                                                mpc.PlaybackLoopTime = vi.LoopTimeMs > 0 ? vi.LoopTimeMs : 20000;
                                            }
                                            else
                                            {
                                                mpc.IsLiveView = true;
                                                mpc.PlaybackLoopTime = 0;
                                            }
                                            reconstructedMapItems.Add(mpc);
                                        }
                                    }

                                    List<System.Drawing.Rectangle> capturedRects = new List<System.Drawing.Rectangle>();
                                    if (snap.SavedStatus.LayoutInfo != null)
                                    {
                                        foreach (var rect in snap.SavedStatus.LayoutInfo)
                                        {
                                            // Ignore unset layout cells
                                            if (rect.X != -1 || rect.Y != -1)
                                            {
                                                capturedRects.Add(new System.Drawing.Rectangle(rect.X, rect.Y, rect.W, rect.H));
                                            }
                                        }
                                    }

                                    CustomViewLayout matchingLayout = null;
                                    
                                    if (capturedRects.Count > 0)
                                    {
                                        // Try to find the exactly matching Layout geometry
                                        if (ViewLayoutsConfiguration.Instance?.AllLayouts != null)
                                        {
                                            foreach (var sysLayout in ViewLayoutsConfiguration.Instance.AllLayouts)
                                            {
                                                // A layout matches when it has the same number of
                                                // rectangles and every captured rectangle appears in
                                                // it, in any order.
                                                if (sysLayout.Rectangles != null && sysLayout.Rectangles.Length == capturedRects.Count)
                                                {
                                                    bool match = true;
                                                    foreach (var capRect in capturedRects)
                                                    {
                                                        bool foundInLayout = false;
                                                        foreach (var sysRect in sysLayout.Rectangles)
                                                        {
                                                            if (sysRect.X == capRect.X && sysRect.Y == capRect.Y && sysRect.Width == capRect.Width && sysRect.Height == capRect.Height)
                                                            {
                                                                foundInLayout = true;
                                                                break;
                                                            }
                                                        }
                                                        if (!foundInLayout) 
                                                        { 
                                                            match = false; 
                                                            break; 
                                                        }
                                                    }
                                                    if (match)
                                                    {
                                                        matchingLayout = sysLayout;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (matchingLayout == null)
                                    {
                                        // Fallback to auto-calculated layout if the exact manual layout got purged
                                        Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Exact layout geometry not found in system. Falling back to auto-layout.", false);
                                        // Asks for an automatic layout sized to the item count; if
                                        // none exists, a one-cell layout is used.
                                        matchingLayout = 
                                            ViewLayoutsConfiguration.getAutoCalculatedLayout(reconstructedMapItems.Count) ?? 
                                            ViewLayoutsConfiguration.getAutoCalculatedLayout(1);
                                    }

                                    MapViewPoint dynamicVP = new MapViewPoint(
                                        (snap.SavedStatus.ViewId != Guid.Empty ? snap.SavedStatus.ViewId : Guid.NewGuid()),
                                        snap.SavedStatus.ViewName ?? "Restored Dynamic Layout", 
                                        reconstructedMapItems, 
                                        matchingLayout, 
                                        0);
                                    
                                    await rcInst.sendViewPointREST(snap.MonitorIndex, dynamicVP, false, false);
                                }
                                else
                                {
                                    // Without a usable view or any items, nothing remains to
                                    // rebuild, so the monitor is closed.
                                    await rcInst.closeViewREST(snap.MonitorIndex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception stops the remaining snapshots of this controller only;
                        // tasks of other controllers keep running.
                        Logging.Logging.getLoggingInstance().printOut($"[Scenario Engine] Error restoring {rcInst.Name}: {ex.Message}", true);
                    }
                });
            }
        }
    }
}
