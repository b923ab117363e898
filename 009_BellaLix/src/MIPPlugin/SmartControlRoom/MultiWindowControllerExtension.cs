/*
 * Shows views on the client's physical screens and builds temporary views for them, using the
 * VideoOS platform configuration and messaging APIs. sendViewToMonitor and closeWindowOnScreen
 * first work out which client window belongs to a Monitor. They use the window FQID stored on the
 * monitor, or else match window geometry against the screen bounds. They then send a
 * SmartClient.MultiWindowCommand message on the UI dispatcher through executeMultiWindowCommand.
 * The Monitor object carries the shared state: its window FQID and displayed view are written back
 * after each open or close, so the next call reuses that window. CreateDynamicView builds a named
 * view inside a temporary group, filling one slot per view point item with a camera, playback
 * plugin, carousel or HTML item, and returns a ViewAndLayoutItem of the kind sendViewToMonitor
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Admin;

using BellaLix.Plugin.Map.MapContentType;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;

namespace BellaLix.MIPPlugin.SmartControlRoom
{
    public class MultiWindowControllerExtension
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance; the private constructor
        /// keeps other code from creating more.
        /// </summary>
        private static MultiWindowControllerExtension _instance;

        public static MultiWindowControllerExtension Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MultiWindowControllerExtension();
                return _instance;
            }
        }

        private MultiWindowControllerExtension()
        {
        }

        /// <summary>
        /// Shows viewItem on the monitor's screen and records the result on the monitor. It reuses
        /// the client window already tied to the monitor while that window still exists, and
        /// otherwise opens a new full-screen window. A null monitor is accepted.
        /// </summary>
        internal void sendViewToMonitor(ViewAndLayoutItem viewItem, Monitor monitor)
        {
            FQID viewFQID = viewItem.FQID;

            // Default command, used when no live window is found for the monitor; it becomes
            // SetViewInWindow once one is found.
            String multiWindowCommand = "OpenFullScreenWindow";

            List<Item> windowItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);

            // New window FQID with a random ObjectId and Kind Window; it is only sent if neither
            // the stored FQID nor the geometry lookup replaces it.
            FQID selectedWindowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            selectedWindowFQID.ObjectId = Guid.NewGuid();
            selectedWindowFQID.Kind = VideoOS.Platform.Kind.Window;

            FQID selectedScreenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            List<Item> screenItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            // The screen FQID is looked up only when the index could exist in the screen list;
            // otherwise the default FQID built above is sent.
            if (monitor != null && screenItems.Count > monitor.SystemScreenIndex)
            {
                selectedScreenFQID = getScreenFQIDOfIndex(monitor.SystemScreenIndex);
            }

            // The first flag records that an existing window was found; the second requests
            // activation of the main window before the command is sent.
            bool myMilestonteWindowFQIDIsOK = false;
            bool shouldMainWindowStaySelected = false;
            if (monitor != null)
            {
                if (monitor.MilestonteWindowFQID != null)
                {
                    selectedWindowFQID = monitor.MilestonteWindowFQID;
                    // The stored window is checked against the windows the configuration currently
                    // knows, comparing ObjectIds as strings, because it may have been closed since
                    // it was stored.
                    foreach (Item window in windowItems)
                    {
                        if (window.FQID.ObjectId.ToString().Equals(selectedWindowFQID.ObjectId.ToString()))
                        {
                            multiWindowCommand = "SetViewInWindow";
                            myMilestonteWindowFQIDIsOK = true;
                            // A window whose ObjectId equals its Kind is treated as the main
                            // window, the same test GetSelectedMainView uses.
                            if (selectedWindowFQID.ObjectId.Equals(selectedWindowFQID.Kind))
                            {
                                shouldMainWindowStaySelected = true;
                            }
                            break;
                        }
                    }
                    // Stale stored window: it is forgotten on the monitor, but selectedWindowFQID
                    // still holds it and the command stays OpenFullScreenWindow.
                    if (!myMilestonteWindowFQIDIsOK)
                    {
                        monitor.MilestonteWindowFQID = null;
                    }
                }
                else
                {
                    // No stored window, so the window is searched by geometry; a null result
                    // leaves selectedWindowFQID null, and that null is what gets sent with
                    // OpenFullScreenWindow.
                    selectedWindowFQID = getWindowFQIDOfIndex(monitor.SystemScreenIndex);
                    if (selectedWindowFQID != null)
                    {
                        myMilestonteWindowFQIDIsOK = true;
                        multiWindowCommand = "SetViewInWindow";
                        if (selectedWindowFQID.ObjectId.Equals(selectedWindowFQID.Kind))
                        {
                            shouldMainWindowStaySelected = true;
                        }
                    }
                }
            }
            else
            {
                // Without a monitor, the main window is activated and a full-screen window is
                // opened on the default screen FQID.
                shouldMainWindowStaySelected = true;
            }

            // When no live window was found, the FQID about to be sent is remembered on the
            // monitor and main-window activation is cancelled.
            if (!myMilestonteWindowFQIDIsOK && monitor != null)
            {
                shouldMainWindowStaySelected = false;
                monitor.MilestonteWindowFQID = selectedWindowFQID;
            }

            if (shouldMainWindowStaySelected)
            {
                setMainWindowSelectedCommand();
            }

            // The FQID returned by the client, or null when the command failed, replaces the
            // stored one so the next call for this monitor can reuse that window.
            FQID windowFQID = executeMultiWindowCommand(selectedScreenFQID, selectedWindowFQID, viewFQID, multiWindowCommand);

            if (monitor != null)
            {
                monitor.MilestonteWindowFQID = windowFQID;
                monitor.CurrentDisplayedSystemMonitorView = viewItem;
            }
        }

        /// <summary>
        /// Closes the client window on the monitor's screen and clears the monitor's window and
        /// view. monitor must not be null, since it is dereferenced without a check. The window is
        /// resolved as in sendViewToMonitor, but the command is always CloseSelectedWindow.
        /// </summary>
        public void closeWindowOnScreen(Monitor monitor)
        {
            String multiWindowCommand = "CloseSelectedWindow";

            List<Item> windowItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);

            FQID selectedWindowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            selectedWindowFQID.ObjectId = Guid.NewGuid();
            selectedWindowFQID.Kind = VideoOS.Platform.Kind.Window;

            List<Item> screenItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID selectedScreenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            if (screenItems.Count > monitor.SystemScreenIndex)
            {
                selectedScreenFQID = getScreenFQIDOfIndex(monitor.SystemScreenIndex);
            }

            bool myMilestonteWindowFQIDIsOK = false;
            bool shouldMainWindowStaySelected = false;


            // Same stale-window check as in sendViewToMonitor: a stored FQID counts only if a
            // window with that ObjectId still exists.
            if (monitor.MilestonteWindowFQID != null)
            {
                selectedWindowFQID = monitor.MilestonteWindowFQID;
                foreach (Item window in windowItems)
                {
                    if (window.FQID.ObjectId.ToString().Equals(selectedWindowFQID.ObjectId.ToString()))
                    {
                        multiWindowCommand = "CloseSelectedWindow";
                        myMilestonteWindowFQIDIsOK = true;
                        if (selectedWindowFQID.ObjectId.Equals(selectedWindowFQID.Kind))
                        {
                            shouldMainWindowStaySelected = true;
                        }
                        break;
                    }
                }
                if (!myMilestonteWindowFQIDIsOK)
                {
                    monitor.MilestonteWindowFQID = null;
                }
            }
            else
            {
                // Geometry fallback; a null result is later sent as the window to close.
                selectedWindowFQID = getWindowFQIDOfIndex(monitor.SystemScreenIndex);
                if (selectedWindowFQID != null)
                {
                    myMilestonteWindowFQIDIsOK = true;
                    multiWindowCommand = "CloseSelectedWindow";
                    if (selectedWindowFQID.ObjectId.Equals(selectedWindowFQID.Kind))
                    {
                        shouldMainWindowStaySelected = true;
                    }
                }
            }


            // If no live window was found, the unchecked FQID (stale, new or null) is stored, and
            // the close is still sent with it below.
            if (!myMilestonteWindowFQIDIsOK)
            {
                shouldMainWindowStaySelected = false;
                monitor.MilestonteWindowFQID = selectedWindowFQID;
            }

            // The main window is never closed here; in that case the monitor keeps its window and
            // view.
            if (!shouldMainWindowStaySelected)
            {
                executeMultiWindowCommand(selectedScreenFQID, selectedWindowFQID, null, multiWindowCommand);
                monitor.MilestonteWindowFQID = null;
                monitor.CurrentDisplayedSystemMonitorView = null;
            }
        }

        /// <summary>
        /// Returns the view in the first child slot of the main window. It returns null if no
        /// window has an ObjectId equal to its Kind, or if that window's first child is missing or
        /// is not a ViewAndLayoutItem.
        /// </summary>
        public ViewAndLayoutItem GetSelectedMainView()
        {

            List<Item> windowItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);
            foreach (Item window in windowItems)
            {
                if (window.FQID.ObjectId.Equals(window.FQID.Kind))
                {
                    // this is the main window
                    return window.GetChildren().FirstOrDefault() as ViewAndLayoutItem;
                }
            }

            return null;
        }



        // =============================================================
        // PRIVATE SECTION


        private FQID executeMultiWindowCommand(FQID screenFQID, FQID windowFQID, FQID viewFQID, string windowCmd)
        {
            try
            {
                // Runs on the WPF dispatcher and blocks the caller until done. The message goes
                // out with null destination and sender, and the first reply is cast to FQID; a
                // reply of another type gives null. Any exception, including an empty reply list
                // whose indexer throws, is swallowed and null is returned.
                return System.Windows.Application.Current.Dispatcher.Invoke(new Func<FQID>(() => {

                    MultiWindowCommandData myCommandData = new MultiWindowCommandData();
                    myCommandData.Screen = screenFQID;
                    myCommandData.Window = windowFQID;
                    myCommandData.View = viewFQID;
                    myCommandData.MultiWindowCommand = windowCmd;
                    Collection<object> result = EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message("SmartClient.MultiWindowCommand", myCommandData), null, null);
                    return result[0] as FQID;

                })) as FQID;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Finds the client window lying on the given screen by comparing rectangles, returning the
        /// first match in configuration order, or null.
        /// </summary>
        private FQID getWindowFQIDOfIndex(int screenIndex)
        {

            bool hasFraboFrameWorkWindow = false;

            Rectangle boundsOfScreen = ControllerManagerExtension.Instance.GetBoundsOfScreen(screenIndex);

            List<Item> windowItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);
            foreach (Item window in windowItems)
            {
                // Width and height are trimmed by 20 before testing; int.Parse throws on
                // non-integer property text and nothing here catches it.
                Rectangle myWindowBounds = new Rectangle(int.Parse(window.Properties["Location.X"]), int.Parse(window.Properties["Location.Y"]), int.Parse(window.Properties["Size.Width"]) - 20, int.Parse(window.Properties["Size.Height"]) - 20);

                // A window with both X and Y negative is normalized: its origin moves to (0,0) and
                // each size shrinks by twice the offset. Example: (-8,-8) sized 1936x1056 becomes
                // 1916x1036 after the trim, then (0,0) sized 1900x1020.
                int borderDifLeft = myWindowBounds.X * -1;
                int borderDifTop = myWindowBounds.Y * -1;

                if (borderDifLeft > 0 && borderDifTop > 0)
                {
                    myWindowBounds.X = myWindowBounds.X + borderDifLeft;
                    myWindowBounds.Width = myWindowBounds.Width - 2 * borderDifLeft;
                    myWindowBounds.Y = myWindowBounds.Y + borderDifTop;
                    myWindowBounds.Height = myWindowBounds.Height - 2 * borderDifTop;
                }

                // A match needs both containment in the screen rectangle and an identical top-left
                // corner. Example: screen (0,0,1920,1080) matches the normalized window above,
                // while a window at (1912,-8) is not normalized (X is positive) and its corner
                // differs from a screen at (1920,0).
                if (boundsOfScreen.Contains(myWindowBounds))
                {
                    if (boundsOfScreen.Location.Equals(myWindowBounds.Location))
                    {
                        return window.FQID;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Matches a screen by its parsed Id property, not by list position; the count check only
        /// skips the search when the list has no more than screenIndex entries. Without a match the
        /// same kind of default FQID the callers build is returned.
        /// </summary>
        private FQID getScreenFQIDOfIndex(int screenIndex)
        {
            List<Item> screenItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID result = new FQID(new ServerId("SC", "", 0, Guid.Empty));

            if (screenItems.Count > screenIndex)
            {
                foreach (Item screen in screenItems)
                {
                    if (int.Parse(screen.Properties["Id"]) == screenIndex)
                    {
                        result = screen.FQID;
                        break;
                    }
                }
            }

            return result;
        }

        // dies soll bewirken, dass das MainFenster aktiv wird
        private bool setMainWindowSelectedCommand()
        {
            // Activates the WPF main window synchronously on the dispatcher; Activate's result is
            // discarded and false is always returned, which sendViewToMonitor ignores.
            System.Windows.Application.Current.Dispatcher.Invoke(new Func<bool>(() => {

                return System.Windows.Application.Current.MainWindow.Activate();

            }));
            return false;
        }


        // /////////////////////////////////////
        // ////// Temporäre Views erstellen /////
        // /////////////////////////////////////

        internal ViewAndLayoutItem CreateDynamicView(string tempGroupName, string layoutGroupName, string viewName, int timeToShow,
            List<object> viewPointItems, System.Guid viewid, Monitor monitor, string viewType,
            CustomViewLayout systemMonitorLayout, bool isAlarmDrivenSwitch, string sourceReason,
            ViewItemPlugin specialPlayViewItemPlugin = null, ViewItemPlugin smartHtml5ViewItemPlugin = null)
        {
            // Uses the given layout, or one computed from the number of view point items; if that
            // also yields null, no view is built and null is returned.
            CustomViewLayout myCustomViewLayout = systemMonitorLayout;

            if (myCustomViewLayout == null)
            {
                myCustomViewLayout = CustomViewLayout.getAutoCalculatedLayout(viewPointItems.Count);
            }

            if (myCustomViewLayout != null)
            {
                ViewAndLayoutItem viewLayout = null;

                // An empty viewid means there is no view to reuse; a non-empty one is looked up as
                // a View and, if found, handed to the else branch below.
                if (!viewid.ToString().Equals(System.Guid.Empty.ToString()))
                {
                    viewLayout = Configuration.Instance.GetItem(viewid, VideoOS.Platform.Kind.View) as ViewAndLayoutItem;
                }
                if (viewLayout == null)
                {
                    // Otherwise the view is built under tempGroupName and then layoutGroupName,
                    // each found by exact name and created when missing: the first as a temporary
                    // group, the second as a user-defined View folder.
                    var viewgroups = ClientControl.Instance.GetViewGroupItems();

                    ConfigItem myTempGroup = (ConfigItem)FindName(tempGroupName, viewgroups);

                    if (myTempGroup == null)
                    {
                        myTempGroup = (ConfigItem)ClientControl.Instance.CreateTemporaryGroupItem(tempGroupName);
                    }

                    ConfigItem myViewLayoutGroup = (ConfigItem)FindName(layoutGroupName, myTempGroup.GetChildren());

                    if (myViewLayoutGroup == null)
                    {
                        myViewLayoutGroup = myTempGroup.AddChild(layoutGroupName, VideoOS.Platform.Kind.View, FolderType.UserDefined);
                    }

                    List<Item> myTempViewItems = myViewLayoutGroup.GetChildren();

                    // Name is viewType plus the monitor's screen index, so "X" on index 2 gives "X
                    // 2" and each screen gets its own view per type; monitor must be non-null
                    // here.
                    string dynViewName = viewType + " " + monitor.SystemScreenIndex.ToString();

                    viewLayout = FindName(dynViewName, myTempViewItems) as ViewAndLayoutItem;

                    // An earlier view of that name is removed only if no window shows it and no
                    // window shows another view lacking a parent. Any exception in this scan, such
                    // as a window child that is not a ViewAndLayoutItem, skips the removal.
                    if (viewLayout != null)
                    {
                        try
                        {
                            List<Item> windowItems = Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);
                            bool isInUse = false;
                            bool isInWitoutParent = false;
                            foreach (Item window in windowItems)
                            {
                                foreach (Item child in window.GetChildren()) // The views
                                {
                                    if (((child as ViewAndLayoutItem)).FQID.ObjectId.ToString().Equals(viewLayout.FQID.ObjectId.ToString()))
                                    {
                                        isInUse = true;
                                    }
                                    else
                                    {
                                        if (((child as ViewAndLayoutItem)).GetParent() == null)
                                        {
                                            isInWitoutParent = true;
                                        }
                                    }
                                }
                            }

                            if (isInUse)
                            {
                                // do not recreate it here, because it is already in use by another window
                            }
                            else
                            {
                                if (!isInWitoutParent)
                                {
                                    myViewLayoutGroup.RemoveChild(viewLayout);
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    // A new view with the same name is added in every case, even when the earlier
                    // one was kept.
                    viewLayout = (ViewAndLayoutItem)myViewLayoutGroup.AddChild(dynViewName, VideoOS.Platform.Kind.View, FolderType.No);

                    if (myCustomViewLayout != null)
                    {
                        // Rectangles are copied into a new array in order, so slot k of the view
                        // takes rectangle k.
                        Rectangle[] learnedLayout = new Rectangle[myCustomViewLayout.Rectangles.Length];
                        for (int k = 0; k < myCustomViewLayout.Rectangles.Length; k++)
                        {
                            learnedLayout[k] = (Rectangle)myCustomViewLayout.Rectangles.GetValue(k);
                        }

                        viewLayout.Layout = learnedLayout;
                    }


                    // Sonderfunktion: um die Nutzung des CustomControllerExtension zu Protokollieren
                    viewLayout.Properties["Created"] = DateTime.Now.ToLongDateString();


                    bool isSpecialView = false;
                    // Each view point item fills the slot with its own index i. Only exact types
                    // match, so an item of any other type, subclasses included, leaves its slot
                    // empty.
                    for (int i = 0; i < viewPointItems.Count; i++)
                    {
                        if (viewPointItems[i].GetType() == typeof(MapPresetCam))
                        {
                            // The PTZ preset move is skipped for "FIX", "1. No Movement" and empty
                            // names; it is triggered while the view is being built, before it is
                            // shown.
                            if (!(viewPointItems[i] as MapPresetCam).PresetName.Equals("FIX")
                                && !(viewPointItems[i] as MapPresetCam).PresetName.Equals("1. No Movement")
                                && !(viewPointItems[i] as MapPresetCam).PresetName.Equals(string.Empty))
                            {
                                ControllerManagerExtension.Instance.GotoPTZPresetOfCameraByName((viewPointItems[i] as MapPresetCam).CameraGuid, (viewPointItems[i] as MapPresetCam).PresetName);
                            }

                            // Special Live Playback ViewItem ========
                            MapPresetCam myMapPresetCam = viewPointItems[i] as MapPresetCam;

                            Dictionary<string, string> cameraProps = new Dictionary<string, string>();
                            Item cameraItem = Configuration.Instance.GetItem((viewPointItems[i] as MapPresetCam).CameraGuid, VideoOS.Platform.Kind.Camera);
                            // If the camera is not found in the configuration, slot i gets no
                            // item.
                            if (cameraItem != null)
                            {
                                string cameraId = cameraItem.FQID.ObjectId.ToString();
                                cameraProps.Add("CameraId", cameraId);

                                // The playback plugin is used only for a non-live item with a
                                // plugin supplied and a nonzero loop time; otherwise slot i gets a
                                // builtin camera item. A PlayTime equal to DateTime.MinValue means
                                // now.
                                if ((!myMapPresetCam.IsLiveView && specialPlayViewItemPlugin != null) && myMapPresetCam.PlaybackLoopTime != 0)
                                {
                                    if (myMapPresetCam.PlayTime.Ticks == DateTime.MinValue.Ticks)
                                    {
                                        cameraProps.Add("PlayTime", DateTime.Now.ToString());
                                    }
                                    else
                                    {
                                        cameraProps.Add("PlayTime", myMapPresetCam.PlayTime.ToString());
                                    }
                                    // Loop time is in milliseconds and is split evenly before and
                                    // after with integer division: 30000 gives 15 and 15, while
                                    // 1500 gives 0 and 0.
                                    cameraProps.Add("loopSecondsBefore", (myMapPresetCam.PlaybackLoopTime / 1000 / 2).ToString());
                                    cameraProps.Add("loopSecondsAfter", (myMapPresetCam.PlaybackLoopTime / 1000 / 2).ToString());
                                    cameraProps.Add("PreviewType", "1");
                                    cameraProps.Add("looptext", myMapPresetCam.PresetName);
                                    viewLayout.InsertViewItemPlugin(i, specialPlayViewItemPlugin, cameraProps);
                                }
                                else
                                {
                                    viewLayout.InsertBuiltinViewItem(i, VideoOS.Platform.Client.ViewAndLayoutItem.CameraBuiltinId, cameraProps);
                                }
                            }
                            // =======================================
                        }
                        else if (viewPointItems[i].GetType() == typeof(CarrousselViewItem))
                        {
                            // Special Carroussel ViewItem ===========

                            CarrousselViewItem myMapCarrousselViewItem = viewPointItems[i] as CarrousselViewItem;
                            // A carousel is added only when it has items; the first item's camera
                            // becomes CurrentCameraId and the whole list is passed as XML.
                            if (myMapCarrousselViewItem.CarrousselItems.Count() > 0)
                            {
                                Dictionary<string, string> cameraProps = new Dictionary<string, string>();

                                cameraProps.Add("framerate", "0");
                                cameraProps.Add("imagequality", "100");

                                cameraProps.Add("CameraId", Guid.Empty.ToString());
                                cameraProps.Add("CurrentCameraId", myMapCarrousselViewItem.CarrousselItems[0].CamId.ToString());
                                cameraProps.Add("carousel-item", myMapCarrousselViewItem.CarrousselItemsXml());

                                viewLayout.InsertBuiltinViewItem(i, VideoOS.Platform.Client.ViewAndLayoutItem.CarrouselBuiltinId, cameraProps);

                                // The slot just inserted is then replaced, at the same index, by a
                                // view item built from its own configuration string.
                                string cameraStringXml = viewLayout.ViewItemConfigurationString(i);
                                Item toRemove = viewLayout.GetChildren()[i];
                                viewLayout.RemoveChild(toRemove);
                                viewLayout.InsertViewItem(i, cameraStringXml);
                            }
                            // =======================================
                        }
                        else if (viewPointItems[i].GetType() == typeof(SpecialViewItem))
                        {
                            // Special Special ViewItem ===========
                            try
                            {
                                SpecialViewItem mySpecialViewItem = viewPointItems[i] as SpecialViewItem;

                                // WebSiteUrl is used unless it is empty, in which case
                                // BackImageUrl is used. Any exception leaves this slot empty
                                // without stopping the loop.
                                string myWebSiteUrlString = mySpecialViewItem.WebSiteUrl;
                                if (myWebSiteUrlString.Equals(string.Empty))
                                {
                                    myWebSiteUrlString = mySpecialViewItem.BackImageUrl;
                                }

                                Dictionary<string, string> specialProps = new Dictionary<string, string>();

                                specialProps.Add("URL", myWebSiteUrlString);
                                specialProps.Add("HideNavigationBar", "true");
                                specialProps.Add("AddScript", "true");

                                viewLayout.InsertBuiltinViewItem(i, VideoOS.Platform.Client.ViewAndLayoutItem.HTMLBuiltinId, specialProps);

                            }
                            catch
                            {
                            }
                        }

                    }


                    // The view is saved, and then the temporary group is flagged with
                    // PropertiesModified.
                    viewLayout.Save();
                    myTempGroup.PropertiesModified();

                }
                else
                {
                    // Reached when the view with viewid already existed; it is fetched again and
                    // returned unchanged.
                    viewLayout = Configuration.Instance.GetItem(viewid, VideoOS.Platform.Kind.View) as ViewAndLayoutItem;
                }
                return viewLayout;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first item whose Name equals name exactly (ordinal, case-sensitive), or null
        /// when none does.
        /// </summary>
        private Item FindName(string name, List<Item> items)
        {
            foreach (var item in items)
                if (item.Name == name) return item;
            return null;
        }
    }
}
