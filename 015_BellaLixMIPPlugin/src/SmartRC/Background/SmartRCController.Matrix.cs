/*
 * Changes what the monitors of the running client show, for a remote-control controller that is
 * split over several partial files. Callers either rewrite the view items of a monitor's current
 * view in place (changeMatrix, which calls changeViewItems), or fill a shared dynamic layout and
 * push it to a screen window (sendMatrix, which calls sendViewTo). Before a change, the monitor's
 * current view is recorded so that sendNormalize can bring it back, either on request or when a
 * per-screen one-shot timer fires. Work that touches view objects is marshalled onto the UI
 * context with the synchronous SynchronizationContext.Send, and the result comes back through
 * shared flag fields. Camera labels are collected in cameraLableList under a lock, and PTZ presets
 * are triggered after each layout is applied.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using BellaLix.MIPPlugin.SmartRC.Client;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public partial class SmartRCController
    {
        #region public Functions
        /// <summary>
        /// Shows viewItem in a floating window bound to screenFQID. It opens a new full-screen
        /// window, or reuses the window already mapped to that screen, and records the
        /// screen-to-window mapping in windowScreenHashtable so later calls reuse the same window.
        /// Returns the result of setMultiWindowCommand. A sound is played only when that result is
        /// true and playSound is set.
        /// </summary>
        internal bool sendViewTo(Item viewItem, FQID screenFQID, bool playSound)
        {
            FQID viewItemFQID = viewItem.FQID;

            // Opens a new window unless a matching existing window is found below. In that case
            // the message changes to SetViewInWindow.
            string messageToSend = "OpenFullScreenWindow";
            List<Item> windowItems = Configuration.Instance.GetItemsByKind(Kind.Window);
            // A new window identity with a fresh ObjectId is used when no existing window matches.
            // It is kept in the mapping below, so the next call for the same screen finds it.
            FQID windowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            windowFQID.ObjectId = Guid.NewGuid();
            windowFQID.Kind = Kind.Window;
            bool windowFound = false;
            bool isMain = false;

            //check if window is already in the windowscreenhashtable FQID's
            if (windowScreenHashtable.TryGetValue(screenFQID.ObjectIdString, out FQID windowFQIDValue))
            {
                // A mapping already exists for this screen. The window counts as still present
                // only if a configured Window item has the same ObjectId, compared as strings.
                windowFQID = windowFQIDValue;
                foreach (Item item in windowItems)
                {
                    if (item.FQID.ObjectId.ToString().Equals(windowFQID.ObjectId.ToString()))
                    {
                        messageToSend = "SetViewInWindow";
                        windowFound = true;
                        if (windowFQID.ObjectId.Equals(windowFQID.Kind))
                        {
                            isMain = true;
                        }
                        break;
                    }
                }
                // The configured windows no longer contain the mapped window, so its entry is
                // dropped. The windowFound check below then writes the mapping again with the FQID
                // held in windowFQID.
                if(!windowFound)
                {
                    windowScreenHashtable.TryRemove(screenFQID.ObjectIdString, out FQID removedWindowFQID);
                }
            }
            else
            {
                // No mapping exists yet. A configured window is adopted only if its name contains
                // the view's name and its ObjectId string equals the screen's ObjectIdString. Both
                // conditions must hold.
                foreach (Item item in windowItems)
                {
                    if (item.Name.Contains(viewItem.Name))
                    {
                        if (item.FQID.ObjectId.ToString().Equals(screenFQID.ObjectIdString))
                        {
                            windowFQID = item.FQID;
                            messageToSend = "SetViewInWindow";
                            windowFound = true;
                            if (screenFQID.ObjectId.Equals(screenFQID.Kind))
                            {
                                isMain = true;
                            }
                            break;
                        }
                    }
                }
            }
            // No existing window matched, so the message stays OpenFullScreenWindow. AddOrUpdate
            // stores windowFQID for this screen and overwrites any entry already there.
            if (!windowFound)
            {
                isMain = false;
                windowScreenHashtable.AddOrUpdate(screenFQID.ObjectIdString, windowFQID, (key, existingValue) => windowFQID);
            }

            // isMain can be true only when an existing window was found above. In that case the
            // main window is selected before the view is set.
            if (isMain)
            {
                //bring this view to front
                setMainWindowSelectedCommand();
            }

            //Set view in a window
            bool window_OK = setMultiWindowCommand(messageToSend, screenFQID, windowFQID, viewItemFQID, 0, 0, 0, 0);
            // playSound here is the bool parameter. The call on the next line goes to the method
            // of the same name, which this.playSound resolves.
            if (window_OK && playSound)
            {
                this.playSound(String.Empty);
            }
            return window_OK;
        }

        /// <summary>
        /// Restores the monitor at screenIndex to the view-item contents that were snapshotted
        /// before the first changeMatrix call on it. When getDefaultView is 1, it then also returns
        /// the screen to its recorded view through sendNormalize. The return value is whatever
        /// doResetView left in viewAlterOK.
        /// </summary>
        internal bool executeResetView(int screenIndex, int getDefaultView)
        {
            ViewAndLayoutItem monitorInfo = getMonitorInfo(screenIndex);
            // viewAlterOK is reset before the synchronous Send, so a stale true from an earlier
            // call cannot leak into this result.
            viewAlterOK = false;
            _synchronizationContext.Send(doResetView, monitorInfo);
            // sendNormalize receives no viewers and an empty source reason, so it registers no
            // labels and only restores the recorded view.
            if (getDefaultView == 1)
            {
                sendNormalize(new List<Object>(), screenIndex, String.Empty);
            }
            return viewAlterOK;

        }

        /// <summary>
        /// Runs on the UI context. It writes each stored configuration string back into the
        /// monitor's view at its original position, then signals the change with
        /// PropertiesModified. viewAlterOK becomes true only if every step succeeds. A missing
        /// snapshot, a null state or any exception leaves it false.
        /// </summary>
        private void doResetView(object state)
        {
            ViewAndLayoutItem monitorInfo = state as ViewAndLayoutItem;
            if (monitorInfo != null)
            {
                if (changedViewHashtable.Contains(monitorInfo.FQID))
                {
                    try
                    {
                        // The snapshot is the list of ViewItemConfigurationString values that
                        // changeMatrix captured, one per child, in child order. Index x therefore
                        // lines up with view item x.
                        List<String> monitorLayout = changedViewHashtable[monitorInfo.FQID] as List<String>;
                        List<Item> monitorItems = monitorInfo.GetChildren();
                        for (int x = 0; x < monitorLayout.Count; x++)
                        {
                            monitorInfo.InsertViewItem(x, monitorLayout[x]);
                        }
                        monitorInfo.PropertiesModified();
                        viewAlterOK = true;
                        return;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            viewAlterOK = false;
            return;
        }


        /// <summary>
        /// Saves the monitor's current view on the UI context. When the save succeeds and
        /// setdefaultview is 1, the saved view also becomes the one sendNormalize returns to. A
        /// successful save discards the reset snapshot, so the next changeMatrix call takes a new
        /// one from the saved state.
        /// </summary>
        internal bool executeSaveView(int screenIndex, int setdefaultview)
        {
            ViewAndLayoutItem monitorInfo = getMonitorInfo(screenIndex);
            viewAlterOK = false;
            _synchronizationContext.Send(doSaveView, monitorInfo);
            // The recording happens only after a successful save. The last argument, false, lets a
            // dynamic-layout view still be recorded as a layout-and-contents pair.
            if (viewAlterOK && setdefaultview == 1)
            {
                storeActualViewOfMonitor(screenIndex, monitorInfo, false);
            }
            if (viewAlterOK)
            {
                // Once the snapshot is removed, executeResetView has nothing to restore for this
                // monitor and reports false until changeMatrix snapshots it again.
                if (changedViewHashtable.ContainsKey(monitorInfo.FQID))
                {
                    changedViewHashtable.Remove(monitorInfo.FQID);
                }
            }
            return viewAlterOK;

        }

        /// <summary>
        /// Runs on the UI context through Send. viewAlterOK is true only when Save returns without
        /// throwing.
        /// </summary>
        private void doSaveView(object state)
        {
            ViewAndLayoutItem monitorInfo = state as ViewAndLayoutItem;
            if (monitorInfo != null)
            {
                try
                {
                    monitorInfo.Save();
                    viewAlterOK = true;
                }
                catch (Exception)
                {
                    viewAlterOK = false;
                }
            }
            else
            {
                viewAlterOK = false;
            }
        }
        /// <summary>
        /// Puts screenIndex back to the view last recorded by storeActualViewOfMonitor. It first
        /// registers the labels of any camera viewers passed in. Returns true at once when
        /// checkIsInSourceReason(sourceReason) is true.
        /// </summary>
        internal bool sendNormalize(List<Object> cameraviewers, int screenIndex, String sourceReason)
        {
            if (checkIsInSourceReason(sourceReason))
            {
                return true;
            }
            //first lets make the filling of the camerextended list
            lock (cameraLableList)
            {
                // Only camera viewers with a label are registered. Their key combines name, screen
                // and display index. For example, camera "Cam1" at display index 3 on screen 2
                // gives "<name>Cam1</name><mon>2</mon><itemindex>3</itemindex>".
                int cameraViewerCount = 0;

                foreach (Object cViewer in cameraviewers)
                {
                    if (cViewer.GetType() == typeof(CameraViewer))
                    {
                        CameraViewer cView = cViewer as CameraViewer;
                        if (cView.Label != null)
                        {
                            string labelkeystring = "<name>" + cView.Name + "</name><mon>" + screenIndex.ToString() + "</mon><itemindex>" + cView.DisplayIndex.ToString() + "</itemindex>";
                            // The first label stored under a key is kept. A later viewer with the
                            // same name, screen and index does not replace it.
                            if (!cameraLableList.ContainsKey(labelkeystring))
                            {
                                cView.Label.ItemIndex = cView.DisplayIndex;
                                cameraLableList.Add(labelkeystring, cView.Label);
                            }
                        }
                    }
                }
            }
            // The recorded entry is either an Item (a normal view) or an Object[] pair of layout
            // and configuration strings, which is written when the recorded view was the dynamic
            // layout. A null entry means nothing was recorded.
            if (lastViewAndLayoutItemArray[screenIndex] != null)
            {
                Item lastView = null;
                // The exact type Object[] is checked, so only the pair built in
                // storeActualViewOfMonitor takes this branch.
                if (lastViewAndLayoutItemArray[screenIndex].GetType() == typeof(Object[]))
                {
                    Object[] dynlayout = lastViewAndLayoutItemArray[screenIndex] as Object[];
                    // The dynamic layout is rebuilt from the recorded pair on the UI context
                    // before it is shown. Temporary views are cleaned up only after sendViewTo has
                    // used the layout.
                    _synchronizationContext.Send(changeDynamicView, dynlayout);
                    bool returnresult = false;
                    returnresult = sendViewTo(smartRCDynamicLayout, screenIndex, false);
                    _synchronizationContext.Send(cleanUpTemporaryViews, null);
                    return returnresult;
                }
                else
                {
                    lastView = lastViewAndLayoutItemArray[screenIndex] as Item;
                }
                // Screen 0 is handled by switchToView. Every other screen index goes through the
                // sendViewTo overload that takes the index.
                if (screenIndex == 0)
                {
                    return switchToView(lastView, screenIndex, false, false, false, -1, sourceReason, false);
                }
                else
                {
                    return sendViewTo(lastView, screenIndex, false);
                }
            }
            else
            {
                // Nothing was recorded. Screen 0 is left as it is and reported as success, while
                // any other screen has its window closed.
                if (screenIndex == 0)
                {
                    return true;
                }
                else
                {
                    return closeWindowOnScreen(screenIndex);
                }
            }
        }

        /// <summary>
        /// Replaces the view items of the view currently on monitor scrIndex in place, according to
        /// cameraViewers. It then registers labels, moves PTZ cameras to their presets and selects
        /// an item. Returns a two-element array of the success flag and the fault message. When
        /// checkIsInSourceReason is true, the array is { true, "" } and nothing is changed.
        /// </summary>
        internal Object[] changeMatrix(List<Object> cameraViewers, int scrIndex, bool storeActualView, bool onlyStoreConfigurationView, String sourceReason, bool playSound)
        {
            if (checkIsInSourceReason(sourceReason))
            {
                return new object[] { true, string.Empty };
            }
            Object[] returnValues = new Object[2] { false, "Unknown reason" };
            ViewAndLayoutItem maxInfo = getMonitorInfo(scrIndex);
            // A snapshot is taken only if none exists for this monitor. Repeated changes therefore
            // keep the contents from before the first change, and executeResetView restores those.
            // executeSaveView clears the snapshot.
            if (!changedViewHashtable.ContainsKey(maxInfo.FQID))
            {
                List<String> maxLayout = new List<String>();

                for (int x = 0; x < maxInfo.GetChildren().Count; x++)
                {
                    maxLayout.Add(maxInfo.ViewItemConfigurationString(x));
                }
                changedViewHashtable.Add(maxInfo.FQID, maxLayout);
            }
            // The current view is recorded before the items are replaced, so sendNormalize can
            // return to it.
            if (storeActualView)
            {
                storeActualViewOfMonitor(scrIndex, maxInfo, onlyStoreConfigurationView);
            }
            // changeOK and changeFaultMessage are shared fields that changeViewItems fills in.
            // They are cleared first because Send blocks until changeViewItems has finished, and
            // the values are read right after.
            changeOK = false;
            changeFaultMessage = string.Empty;
            // The array order, viewers first and monitor second, is the order in which
            // changeViewItems unpacks it.
            _synchronizationContext.Send(changeViewItems, new Object[] { cameraViewers, maxInfo });
            if (playSound && changeOK)
            {
                this.playSound(String.Empty);
            }
            // The returned array copies the two shared fields now, so later calls cannot change
            // this result.
            returnValues = new Object[] { changeOK, changeFaultMessage };

            // Ends as the slot of the last camera viewer with audio, in list order, or stays -1
            // when none has audio.
            int lastAudioCameraIndex = -1;

            //then we have to put lables in:
            int currentDisplayIndex = 0;
            // This runs after changeViewItems, so camera viewers found by GUID already carry the
            // configured camera name in their label keys.
            lock (cameraLableList)
            {
                int hidenadd = 0;
                // The same one-slot shift that changeViewItems applies is used here, so the
                // selected audio slot matches where the camera was placed.
                if (isHidenViewItemVisible(maxInfo))
                {
                    hidenadd = 1;
                }
                foreach (Object cViewer in cameraViewers)
                {
                    currentDisplayIndex++;
                    if (cViewer.GetType() == typeof(CameraViewer))
                    {
                        CameraViewer cView = cViewer as CameraViewer;
                        if (cView.Label != null)
                        {
                            string labelkeystring = "<name>" + cView.Name + "</name><mon>" + scrIndex.ToString() + "</mon><itemindex>" + cView.DisplayIndex.ToString() + "</itemindex>";
                            if (!cameraLableList.ContainsKey(labelkeystring))
                            {
                                cView.Label.ItemIndex = cView.DisplayIndex;
                                cameraLableList.Add(labelkeystring, cView.Label);
                            }
                        }
                        if (cView.HasAudio)
                        {
                            // The audio slot is the viewer's DisplayIndex plus the hidden-item
                            // shift. For example, DisplayIndex 2 on a view with the hidden first
                            // item gives slot 3.
                            lastAudioCameraIndex = cView.DisplayIndex + hidenadd;
                        }
                        if (!cView.PtzPosition.Equals(string.Empty))
                        {
                            //also move the PTZ to the correct position
                            Item itemToMove = null;

                            // A GUID id is preferred for finding the preset, and lookup by name is
                            // used otherwise. An Id that is not a GUID also falls back to the
                            // name lookup.
                            if (Guid.TryParse(cView.Id, out Guid ptzCameraGuid) && ptzCameraGuid != Guid.Empty)
                            {
                                // The preset is looked up by camera GUID when the Id parses to a
                                // non-empty GUID. Otherwise it is looked up by camera name.
                                itemToMove = getPresetOfCamera(ptzCameraGuid, cView.PtzPosition);
                            }
                            else
                            {
                                itemToMove = getPresetOfCamera(cView.Name, cView.PtzPosition);
                            }
                            if (itemToMove != null)
                            {
                                // Triggering the preset item's FQID moves the camera. Nothing
                                // happens when no preset matched.
                                VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), itemToMove.FQID);
                            }
                        }
                    }
                }
            }

            // The condition also holds for -1, so setSelectedViewItemByIndex is called even when
            // no camera viewer has audio.
            if (lastAudioCameraIndex >= -1)
            {
                setSelectedViewItemByIndex(lastAudioCameraIndex, scrIndex);
            }
            return returnValues;

        }

        /// <summary>
        /// Runs on the UI context and fills the view items of the monitor's view from a list of
        /// viewer objects. Dispatch uses the exact runtime type, so subclasses of the viewer types
        /// are not matched, and unknown types are skipped. It reports through changeOK and
        /// changeFaultMessage. changeOK is overwritten for each viewer, but any out-of-range index
        /// or exception forces the final value to false.
        /// </summary>
        private void changeViewItems(object state)
        {
            try
            {
                // The state must be the Object[] { viewers, ViewAndLayoutItem } built in
                // changeMatrix. Any other shape throws, and the outer catch records that as a
                // failure.
                List<Object> cameraViewers = (state as Object[])[0] as List<Object>;
                ViewAndLayoutItem maxInfo = (state as Object[])[1] as ViewAndLayoutItem;
                // When the layout's first rectangle marks a hidden item, every DisplayIndex is
                // shifted by one so slot 0 stays untouched. For example, DisplayIndex 0 is written
                // to slot 1.
                int hidenadd = 0;
                if (isHidenViewItemVisible(maxInfo))
                {
                    hidenadd = 1;
                }
                // Set by any viewer that fails. It guarantees changeOK ends false even if a later
                // viewer succeeds and sets changeOK to true.
                bool needforchange = false;
                foreach (Object cViewer in cameraViewers)
                {
                    try
                    {
                        if (cViewer.GetType() == typeof(CameraViewer))
                        {
                            CameraViewer cView = cViewer as CameraViewer;
                            Dictionary<String, String> viewSettings = new Dictionary<string, string>();

                            // Guid.Parse throws for an Id that is not a GUID, and the empty catch
                            // then leaves cameraItem null so the name lookup runs. If GetItem
                            // returns null, reading its Name throws into the same catch with
                            // cameraItem still null.
                            Item cameraItem = null;
                            try
                            {
                                if (Guid.Parse(cView.Id) != Guid.Empty)
                                {
                                    cameraItem = Configuration.Instance.GetItem(Guid.Parse(cView.Id), Kind.Camera);
                                    // The viewer's name is replaced with the configured camera
                                    // name. Later label keys and logging in changeMatrix see this
                                    // name.
                                    cView.Name = cameraItem.Name;
                                }
                            }
                            catch (Exception) { }

                            if (cameraItem == null)
                            {
                                cameraItem = getCameraByName(cView.Name);
                            }


                            if (cameraItem != null)
                            {
                                string cameraID = cameraItem.FQID.ObjectId.ToString();
                                viewSettings.Add("CameraId", cameraID);
                                // The aspect-ratio setting is added only when it must be turned
                                // off, so the view item otherwise keeps its own default.
                                if (!cView.KeepAspectRation)
                                {
                                    viewSettings.Add("maintainimageaspectratio", "False");
                                }
                                // Stream ids "0" and "1" keep the camera's default stream. Any
                                // other value selects a non-default stream from the camera's
                                // stream list.
                                if (!cView.StreamId.Equals("1") && !cView.StreamId.Equals("0"))
                                {
                                    Guid streamID = Guid.Empty;
                                    VideoOS.Platform.Data.StreamDataSource ss = new StreamDataSource(cameraItem);
                                    List<DataType> streamIDs = ss.GetTypes();
                                    foreach (DataType dataType in streamIDs)
                                    {
                                        // Each stream type whose Default property is not "Yes"
                                        // overwrites streamID, so the last such stream wins. If
                                        // every stream is the default, Guid.Empty is written.
                                        if (!dataType.Properties["Default"].Equals("Yes"))
                                        {
                                            streamID = dataType.Id;
                                        }
                                    }
                                    viewSettings.Add("StreamId", streamID.ToString());
                                }
                                // The slot must be below Layout.Length. Otherwise nothing is
                                // inserted, and the fault message records the index and the
                                // length.
                                int indexToSet = cView.DisplayIndex + hidenadd;
                                // Three placements are possible. A plain camera goes into the
                                // built-in camera item when it is not a fike camera or when no
                                // fike plugin is loaded, as long as it is not independent
                                // playback. Independent playback goes into
                                // specialPlayViewItemPlugin. The remaining fike cameras go into
                                // fikeViewItemPlugin.
                                if ((!cView.IsFikeCamera || fikeViewItemPlugin == null) && !cView.IsIndependantPlayback)
                                {
                                    if (maxInfo.Layout.Length > indexToSet)
                                    {
                                        maxInfo.InsertBuiltinViewItem(indexToSet, ViewAndLayoutItem.CameraBuiltinId, viewSettings);
                                        changeOK = true;
                                    }
                                    else
                                    {
                                        changeOK = false;
                                        needforchange = true;
                                        changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    }
                                }
                                else if (cView.IsIndependantPlayback)
                                {
                                    // The playback item needs its start time, the loop window from
                                    // LoopSeconds[0] (before) and LoopSeconds[1] (after), the play
                                    // or pause mode and the loop text. The alarm id is added only
                                    // when it is not empty.
                                    viewSettings.Add("PlayTime", cView.PlayTime.ToString());
                                    viewSettings.Add("loopSecondsBefore", cView.LoopSeconds[0].ToString());
                                    viewSettings.Add("loopSecondsAfter", cView.LoopSeconds[1].ToString());
                                    viewSettings.Add("PreviewType", cView.PlayPauseMode.ToString());
                                    if (!cView.AlarmId.Equals(String.Empty))
                                    {
                                        viewSettings.Add("AlarmId", cView.AlarmId);
                                    }
                                    viewSettings.Add("looptext", cView.LoopText);
                                    if (maxInfo.Layout.Length > indexToSet)
                                    {
                                        maxInfo.InsertViewItemPlugin(indexToSet, specialPlayViewItemPlugin, viewSettings);
                                        changeOK = true;
                                    }
                                    else
                                    {
                                        changeOK = false;
                                        needforchange = true;
                                        changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    }
                                }
                                else
                                {
                                    // The fike plugin receives the camera id under its own key,
                                    // hd_camid, in addition to CameraId.
                                    viewSettings.Add("hd_camid", cameraID);
                                    if (maxInfo.Layout.Length > indexToSet)
                                    {
                                        //for some weird reason we need to call insertViewItemPlugin twice 
                                        //else fike starts not correct. 
                                        maxInfo.InsertViewItemPlugin(indexToSet, fikeViewItemPlugin, viewSettings);
                                        // The item's own configuration string is read back and
                                        // written again with InsertViewItem, which is the second
                                        // insertion the note above refers to.
                                        string dummyConfigString = maxInfo.ViewItemConfigurationString(indexToSet);
                                        maxInfo.InsertViewItem(indexToSet, dummyConfigString);
                                        changeOK = true;
                                    }
                                    else
                                    {
                                        changeOK = false;
                                        changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                        needforchange = true;
                                    }
                                }
                            }
                            else
                            {
                                // A viewer whose name is blank or "empty" (case-insensitive) and
                                // whose Id is empty is meant to clear the slot, so it counts as
                                // success. A named camera that cannot be found also gets an empty
                                // slot, but changeOK is left as it was.
                                if ((cView.Name.Trim().Equals(string.Empty) && cView.Id.Equals(string.Empty)) || (cView.Name.Trim().ToLower().Equals("empty") && cView.Id.Equals(string.Empty)))
                                {
                                    changeOK = true;
                                }
                                int indexToSet = cView.DisplayIndex + hidenadd;
                                if (maxInfo.Layout.Length > indexToSet)
                                {
                                    maxInfo.InsertBuiltinViewItem(indexToSet, ViewAndLayoutItem.EmptyBuiltinId, viewSettings);
                                }
                                else
                                {
                                    changeOK = false;
                                    changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    needforchange = true;
                                }

                            }
                        }
                        else if (cViewer.GetType() == typeof(LabelViewer))
                        {
                            // Label viewers become an image view item. The label object travels as
                            // a serialized XML string in the label_object setting.
                            try
                            {
                                Dictionary<String, string> labelsettings = new Dictionary<string, string>();
                                ActiveImageViewItemPlugin p = new ActiveImageViewItemPlugin();

                                labelsettings.Add("imagepath", (cViewer as LabelViewer).ImgPath);
                                labelsettings.Add("imagelayout", (cViewer as LabelViewer).ImgLayout);
                                XmlSerializationTask<CameraLabel> serializer = new XmlSerializationTask<CameraLabel>();
                                string labelObjectString = serializer.SerializeObjectToString((cViewer as LabelViewer).Label);
                                labelsettings.Add("label_object", labelObjectString);
                                bool success = false;
                                int indexToSet = (cViewer as LabelViewer).DisplayIndex + hidenadd;
                                if (maxInfo.Layout.Length > indexToSet)
                                {
                                    maxInfo.InsertViewItemPlugin(indexToSet, p, labelsettings);
                                    changeOK = true;
                                }
                                else
                                {
                                    changeOK = false;
                                    changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    needforchange = true;
                                }

                            }
                            catch (Exception s)
                            {
                                Console.WriteLine(s.Message);
                                changeOK = false;
                                changeFaultMessage = s.Message;
                                needforchange = true;
                            }
                        }
                        else if (cViewer.GetType() == typeof(HtmlViewer))
                        {
                            // With the HTML5 plugin loaded, its prepared configuration string is
                            // inserted as it is. Otherwise the built-in HTML item gets the URL
                            // with the navigation bar hidden.
                            if (smartHtml5ViewItemPlugin != null)
                            {
                                string htmlConfigurationString = (cViewer as HtmlViewer).SmartHTML5PluginConfigurationString;
                                int indexToSet = (cViewer as HtmlViewer).DisplayIndex + hidenadd;
                                if (maxInfo.Layout.Length > indexToSet)
                                {
                                    maxInfo.InsertViewItem(indexToSet, htmlConfigurationString);
                                    changeOK = true;
                                }
                                else
                                {
                                    changeOK = false;
                                    changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    needforchange = true;
                                }
                            }
                            else
                            {
                                Dictionary<String, String> viewSettings = new Dictionary<string, string>();
                                viewSettings.Add("URL", (cViewer as HtmlViewer).Url);
                                viewSettings.Add("HideNavigationBar", "true");
                                int indexToSet = (cViewer as HtmlViewer).DisplayIndex + hidenadd;
                                if (maxInfo.Layout.Length > indexToSet)
                                {
                                    maxInfo.InsertBuiltinViewItem(indexToSet, ViewAndLayoutItem.HTMLBuiltinId, viewSettings);
                                    changeOK = true;
                                }
                                else
                                {
                                    changeOK = false;
                                    changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    needforchange = true;
                                }
                            }
                        }
                        else if (cViewer.GetType() == typeof(CarrousselViewer))
                        {
                            // Carousel viewers are only placed when their slot is in range. The
                            // list is updated under its own lock.
                            int indexToSet = (cViewer as CarrousselViewer).DisplayIndex + hidenadd;
                            if (maxInfo.Layout.Length > indexToSet)
                            {
                                lock (newCarrouselItemsList)
                                {
                                    newCarrouselItemsList.Add(cViewer as CarrousselViewer);
                                    newCarrouselItemsList.Add(cViewer as CarrousselViewer);
                                }
                                (cViewer as CarrousselViewer).DisplayIndex = indexToSet;
                                // DisplayIndex is overwritten with the shifted slot before the
                                // configuration string is built, so the viewer now carries the
                                // real slot index.
                                string carrouselConfigurationString = createCarrouselConfigurationString(cViewer as CarrousselViewer);
                                maxInfo.InsertViewItem(indexToSet, carrouselConfigurationString);
                                changeOK = true;
                            }
                            else
                            {
                                changeOK = false;
                                changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                needforchange = true;
                            }
                        }
                        else if (cViewer.GetType() == typeof(RDPViewer))
                        {
                            // RDP viewers are placed only when the RDP plugin is loaded. Otherwise
                            // the viewer is skipped and changeOK is not changed.
                            if (smartRDPViewItemPlugin != null)
                            {
                                string rdpConfigurationString = (cViewer as RDPViewer).getConfigurationString;
                                int indexToSet = (cViewer as RDPViewer).DisplayIndex + hidenadd;
                                if (maxInfo.Layout.Length > indexToSet)
                                {
                                    maxInfo.InsertViewItem(indexToSet, rdpConfigurationString);
                                    changeOK = true;
                                }
                                else
                                {
                                    changeOK = false;
                                    changeFaultMessage = "Set item in index " + indexToSet + " is not allowed as it is out of the ViewLayout range with a length of " + maxInfo.Layout.Length.ToString();
                                    needforchange = true;
                                }
                            }
                        }


                    }
                    catch (Exception s)
                    {
                        // An exception from a single viewer fails the whole change but does not
                        // stop the loop, so the remaining viewers are still placed.
                        changeOK = false;
                        changeFaultMessage = s.Message;
                        needforchange = true;
                    }
                }
                if (needforchange)
                {
                    changeOK = false;
                }
                else
                {
                    // The log line also reads currentView.Name, so a null currentView throws here.
                    // The outer catch then turns this run into a failure.
                    BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Changed ViewItem on " + maxInfo.Name + "  Current Selected: " + currentView.Name + " -> ", false, true);
                }
                // The view is saved only when the hidden first item is present.
                if (hidenadd == 1)
                {
                    maxInfo.Save();
                }
            }
            catch (Exception s)
            {
                // Any exception outside the per-viewer handling, such as a wrongly shaped state,
                // ends as a failure with the exception message.
                changeOK = false;
                changeOK = false;
                changeFaultMessage = s.Message;
            }
        }

        /// <summary>
        /// Builds the configuration XML for a carousel view item from the viewer's list of items.
        /// Each entry of CarrouselItems is an Object[] with the device id at [0] and the show time
        /// at [1]. Every call gives the view item a new GUID as its id, and the method returns the
        /// document's InnerXml.
        /// </summary>
        private string createCarrouselConfigurationString(CarrousselViewer carrousselViewer)
        {
            StringBuilder sb = new StringBuilder();
            bool aspectratio = carrousselViewer.KeepAspectRatio;
            // In the template, maintainimageaspectratio on iteminfo takes the viewer's setting as
            // "True" or "False".
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-16\" standalone=\"yes\"?><viewitem id=\"0aa82ead-ec47-404a-adbc-492861a82214\" displayname=\"Carousel ViewItem\" shortcut=\"\" type=\"VideoOS.RemoteClient.Plugin.Carrousel.CarrouselViewItem, VideoOS.RemoteClient.Plugin.Carrousel\"><iteminfo imagequality=\"100\" framerate=\"0\" interval=\"10\" maintainimageaspectratio=\"" + aspectratio.ToString() + "\" usedefaultdisplaysettings=\"True\" showtitlebar=\"True\" usingproperties=\"True\"></iteminfo></viewitem>");
            System.Xml.XmlDocument dc = new System.Xml.XmlDocument();
            dc.LoadXml(sb.ToString());
            System.Xml.XmlNode viewItemNode = dc.SelectSingleNode("viewitem");
            // Replacing the template id with a new GUID keeps every generated carousel item
            // distinct.
            viewItemNode.Attributes["id"].InnerText = Guid.NewGuid().ToString(); ;
            System.Xml.XmlNode caroussel_item = viewItemNode.SelectSingleNode("iteminfo");
            // One carousel-item element is added under iteminfo for each entry, in list order. A
            // viewer with no entries gets an iteminfo with no carousel items.
            foreach (Object[] carrouselItem in carrousselViewer.CarrouselItems)
            {
                System.Xml.XmlElement carroNode = dc.CreateElement("carousel-item");

                System.Xml.XmlElement deviceId = dc.CreateElement("device-id");
                deviceId.InnerText = carrouselItem[0].ToString();
                System.Xml.XmlElement showTime = dc.CreateElement("show-time");
                showTime.InnerText = carrouselItem[1].ToString();
                carroNode.AppendChild(deviceId);
                carroNode.AppendChild(showTime);
                caroussel_item.AppendChild(carroNode);
            }
            // The properties block uses framerate 0 and imagequality 100, as in the iteminfo
            // attributes. CameraId and CurrentCameraId are the empty GUID, and the carousel items
            // are also passed as an XML string from CarrousselItemsXml.
            System.Xml.XmlElement propertiesNode = dc.CreateElement("properties");


            System.Xml.XmlElement propertyNode1 = dc.CreateElement("property");
            System.Xml.XmlAttribute property1_name = dc.CreateAttribute("name"); property1_name.InnerText = "framerate";
            System.Xml.XmlAttribute property1_value = dc.CreateAttribute("value"); property1_value.InnerText = "0";
            propertyNode1.Attributes.Append(property1_name);
            propertyNode1.Attributes.Append(property1_value);
            propertiesNode.AppendChild(propertyNode1);

            System.Xml.XmlElement propertyNode2 = dc.CreateElement("property");
            System.Xml.XmlAttribute property2_name = dc.CreateAttribute("name"); property2_name.InnerText = "imagequality";
            System.Xml.XmlAttribute property2_value = dc.CreateAttribute("value"); property2_value.InnerText = "100";
            propertyNode2.Attributes.Append(property2_name);
            propertyNode2.Attributes.Append(property2_value);
            propertiesNode.AppendChild(propertyNode2);

            // The aspect-ratio property is written only when it is false, so it can only ever be
            // "False".
            if (!aspectratio)
            {
                System.Xml.XmlElement propertyNode1a = dc.CreateElement("property");
                System.Xml.XmlAttribute property1a_name = dc.CreateAttribute("name"); property1a_name.InnerText = "maintainimageaspectratio";
                System.Xml.XmlAttribute property1a_value = dc.CreateAttribute("value"); property1a_value.InnerText = aspectratio.ToString();
                propertyNode1a.Attributes.Append(property1a_name);
                propertyNode1a.Attributes.Append(property1a_value);
                propertiesNode.AppendChild(propertyNode1a);
            }


            System.Xml.XmlElement propertyNode3 = dc.CreateElement("property");
            System.Xml.XmlAttribute property3_name = dc.CreateAttribute("name"); property3_name.InnerText = "CameraId";
            System.Xml.XmlAttribute property3_value = dc.CreateAttribute("value"); property3_value.InnerText = Guid.Empty.ToString();
            propertyNode3.Attributes.Append(property3_name);
            propertyNode3.Attributes.Append(property3_value);
            propertiesNode.AppendChild(propertyNode3);

            System.Xml.XmlElement propertyNode4 = dc.CreateElement("property");
            System.Xml.XmlAttribute property4_name = dc.CreateAttribute("name"); property4_name.InnerText = "CurrentCameraId";
            System.Xml.XmlAttribute property4_value = dc.CreateAttribute("value"); property4_value.InnerText = Guid.Empty.ToString();
            propertyNode4.Attributes.Append(property4_name);
            propertyNode4.Attributes.Append(property4_value);
            propertiesNode.AppendChild(propertyNode4);

            System.Xml.XmlElement propertyNode5 = dc.CreateElement("property");
            System.Xml.XmlAttribute property5_name = dc.CreateAttribute("name"); property5_name.InnerText = "carousel-item";
            System.Xml.XmlAttribute property5_value = dc.CreateAttribute("value"); property5_value.InnerText = carrousselViewer.CarrousselItemsXml(this);
            propertyNode5.Attributes.Append(property5_name);
            propertyNode5.Attributes.Append(property5_value);
            propertiesNode.AppendChild(propertyNode5);
            viewItemNode.AppendChild(propertiesNode);
            return dc.InnerXml;
        }
        /// <summary>
        /// Detects the hidden extra view item. It returns true only when the first layout rectangle
        /// is exactly (-1, -1, 1, 1). An empty or null layout throws, and the catch turns that into
        /// false.
        /// </summary>
        private bool isHidenViewItemVisible(ViewAndLayoutItem actualViewItem)
        {
            try
            {
                if (actualViewItem.Layout[0].Equals(new System.Drawing.Rectangle(-1, -1, 1, 1)))
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Records what monitorIndex shows now, for sendNormalize to restore later. An ordinary
        /// view is stored as the Item itself. When the view is the dynamic layout, it is stored as
        /// a pair of its Layout and the configuration strings of its children, because that shared
        /// layout is rebuilt for every sendMatrix call.
        /// </summary>
        private void storeActualViewOfMonitor(int monitorIndex, ViewAndLayoutItem actualViewItem, bool onlyStoreConfigurationView)
        {
            // A null actualViewItem keeps store true and records null. sendNormalize then closes
            // the window on that screen, or leaves screen 0 alone.
            bool store = true;
            bool storerect = false;
            if (actualViewItem != null)
            {
                // The dynamic layout is recognised by its name only.
                if (smartRCDynamicLayout != null)
                {
                    if (smartRCDynamicLayout.Name.Equals(actualViewItem.Name))
                    {
                        store = false;
                    }
                }
            }
            if (store)
            {
                lastViewAndLayoutItemArray[monitorIndex] = actualViewItem;
            }
            else
            {
                // When onlyStoreConfigurationView is true and the view is the dynamic layout,
                // nothing is written, so the earlier record for that monitor stays.
                if (!onlyStoreConfigurationView)
                {
                    object[] dynobj = new object[2];
                    dynobj[0] = actualViewItem.Layout;
                    List<String> maxLayout = new List<String>();

                    // The child count is read once into x, and xx walks from 0 to x - 1. The
                    // strings therefore line up with the children by position.
                    for (int x = actualViewItem.GetChildren().Count, xx = 0; xx < x; xx++)
                    {
                        maxLayout.Add(actualViewItem.ViewItemConfigurationString(xx));
                    }
                    dynobj[1] = maxLayout;
                    lastViewAndLayoutItemArray[monitorIndex] = dynobj;
                }
            }
        }
        /// <summary>
        /// Called by the per-screen reset timer on a thread-pool thread. state is the boxed screen
        /// index. sendNormalize marshals its UI work through the synchronization context itself.
        /// </summary>
        private void resetViewTimerCallback(Object state)
        {
            sendNormalize(new List<Object>(), (int)state, string.Empty);
        }

        /// <summary>
        /// Shows cameraViewers on screenIndex through the shared dynamic layout built from
        /// layoutItem. When timeToShow is positive, the screen is normalized again after that many
        /// milliseconds. Returns the result of sendViewTo, or true when checkIsInSourceReason says
        /// to skip.
        /// </summary>
        internal bool sendMatrix(List<Object> cameraViewers, int screenIndex, bool storeActualView, bool onlyConfigurationViews, CustomViewLayout layoutItem, int timeToShow, String sourceReason, bool playSound)
        {

            if (checkIsInSourceReason(sourceReason))
            {
                return true;
            }
            // A timed display records the current view even when storeActualView is false, so the
            // timer has something to return to.
            if (storeActualView || timeToShow > 0)
            {
                ViewAndLayoutItem maxInfo = getMonitorInfo(screenIndex);
                storeActualViewOfMonitor(screenIndex, maxInfo, onlyConfigurationViews);
            }
            if (timeToShow > 0)
            {
                // There is one timer per screen. A new request reschedules the existing timer
                // instead of adding a second one. For example, timeToShow 30000 moves the reset to
                // 30 seconds from now.
                if (resetTimerList.ContainsKey(screenIndex))
                {
                    Timer resettimer = resetTimerList[screenIndex] as Timer;
                    resettimer.Change(timeToShow, -1);
                }
                else
                {
                    // A period of -1 makes the timer fire once. The callback receives screenIndex
                    // as its state.
                    Timer resetTimer = new Timer(resetViewTimerCallback, screenIndex, timeToShow, -1);
                    resetTimerList.Add(screenIndex, resetTimer);
                }
            }
            else
            {
                // Without a timeout, a pending reset for this screen is cancelled. The timer is
                // kept in resetTimerList for reuse.
                if (resetTimerList.ContainsKey(screenIndex))
                {
                    Timer resettimer = resetTimerList[screenIndex] as Timer;
                    resettimer.Change(-1, -1);
                }
            }
            // The dynamic layout is filled on the UI context before it is shown. Temporary views
            // are removed only after sendViewTo has used it.
            _synchronizationContext.Send(createDynamicView, new Object[] { cameraViewers, layoutItem });
            bool returnResult = false;
            returnResult = sendViewTo(smartRCDynamicLayout, screenIndex, playSound);
            _synchronizationContext.Send(cleanUpTemporaryViews, null);

            //then we have to put lables in:

            int lastAudioCameraIndex = -1;

            // Counts viewers in list order, starting at 1. Unlike changeMatrix, the audio slot
            // here is this 1-based position and not DisplayIndex. For example, an audio camera
            // third in the list gives 3.
            int currentDisplayIndex = 0;
            lock (cameraLableList)
            {
                foreach (Object cViewer in cameraViewers)
                {
                    currentDisplayIndex++;
                    if (cViewer.GetType() == typeof(CameraViewer))
                    {
                        CameraViewer cView = cViewer as CameraViewer;
                        if (cView.Label != null)
                        {
                            string labelkeystring = "<name>" + cView.Name + "</name><mon>" + screenIndex.ToString() + "</mon><itemindex>" + cView.DisplayIndex.ToString() + "</itemindex>";
                            if (!cameraLableList.ContainsKey(labelkeystring))
                            {
                                cView.Label.ItemIndex = cView.DisplayIndex;
                                cameraLableList.Add(labelkeystring, cView.Label);
                            }
                        }
                        if (cView.HasAudio)
                        {
                            lastAudioCameraIndex = currentDisplayIndex;
                        }
                        if (!cView.PtzPosition.Equals(string.Empty))
                        {
                            //also move the PTZ to the correct position
                            Item itemToMove = null;

                            // The preset lookup follows the same rule as in changeMatrix. A
                            // non-empty GUID Id looks up by GUID, and anything else looks up by
                            // camera name.
                            if (Guid.TryParse(cView.Id, out Guid ptzCameraGuid) && ptzCameraGuid != Guid.Empty)
                            {
                                itemToMove = getPresetOfCamera(ptzCameraGuid, cView.PtzPosition);
                            }
                            else
                            {
                                itemToMove = getPresetOfCamera(cView.Name, cView.PtzPosition);
                            }

                            if (itemToMove != null)
                            {
                                VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), itemToMove.FQID);
                            }
                        }
                    }
                }
            }

            // As in changeMatrix, this also runs with -1 when no camera viewer has audio.
            if (lastAudioCameraIndex >= -1)
            {
                setSelectedViewItemByIndex(lastAudioCameraIndex, screenIndex);
            }
            return returnResult;
        }
        #endregion
    }
}
