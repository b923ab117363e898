/*
 * Builds the catalogue of remote-control commands the controller offers, and provides lookups that
 * resolve names carried in those commands back to configuration items. The catalogue is a flat
 * list of RCMethod entries in which header entries precede the entries they introduce.
 * getMethodList adds fixed entries for application, mode, playback, PTZ, export and message
 * commands. It fills the rest from live data: views from the client's view groups, screens and
 * cameras from the platform configuration, and presets from each camera's children. getViewList
 * and getCameraList walk item trees recursively and pair each found item with a dotted path name
 * in a TaggedItem. Nothing is cached between calls, so every lookup rebuilds its list from the
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Pairs a configuration item with the dotted path name built while walking the tree down to
    /// it, so callers keep both the item and the route used to reach it.
    /// </summary>
    public class TaggedItem
    {
        /// <summary>
        /// The item found at the end of the walk; its own Name is only the last segment of the
        /// path.
        /// </summary>
        Item item;
        /// <summary>
        /// Dotted path from the top-level node to the item, for example "Group1.Sub.ViewA" for a
        /// view nested two levels deep.
        /// </summary>
        string fullName;

        public Item Item
        {
            get { return item; }
            set { item = value; }
        }

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        /// <summary>
        /// Stores both values as given, with no null or format checks, so callers must supply a
        /// non-null item before code such as getMethodList reads Item.Name.
        /// </summary>
        public TaggedItem(Item it, string fullname)
        {
            fullName = fullname;
            item = it;
        }
    }

    public partial class SmartRCController
    {
        /// <summary>
        /// Builds the full command list in display order. Each section starts with an entry of
        /// category "group", flag false and an empty command string, followed by that section's
        /// command entries. The last argument of each command entry is the request text a remote
        /// client would send. Live sections depend on the views, screens, cameras and presets
        /// present when this runs, so the list must be rebuilt after configuration changes.
        /// </summary>
        internal List<RCMethod> getMethodList()
        {
            // read all events of this plugin

            List<RCMethod> rcMethodList = new List<RCMethod>();

            // Add all application commands
            RCMethod appcmdhHeader3 = new RCMethod("group", false, "Application", "Smart Client Application Control Commands", "");
            // Header entries are added immediately before their commands; moving an Add call
            // changes which section an entry appears under.
            rcMethodList.Add(appcmdhHeader3);

            RCMethod enterFullScreen = new RCMethod("appcmd", true, "EnterFullScreen", "Enter Fullscreen Mode", "appcmd?enterfullscreen");
            rcMethodList.Add(enterFullScreen);

            RCMethod exitFullScreen = new RCMethod("appcmd", true, "ExitFullScreen", "Exit Fullscreen Mode", "appcmd?exitfullscreen");
            rcMethodList.Add(exitFullScreen);

            RCMethod toggleFullScreen = new RCMethod("appcmd", true, "ToggleFullScreen", "Toggle Fullscreen Mode", "appcmd?togglefullscreen");
            rcMethodList.Add(toggleFullScreen);

            RCMethod showSidePanel = new RCMethod("appcmd", true, "ShowSidePanel", "Show the Side Panel", "appcmd?showsidepanel");
            rcMethodList.Add(showSidePanel);

            RCMethod hideSidePanel = new RCMethod("appcmd", true, "HideSidePanel", "Hide the Side Panel", "appcmd?hidesidepanel");
            rcMethodList.Add(hideSidePanel);

            RCMethod maximize = new RCMethod("appcmd", true, "Maximize", "Maximize the Smart Client", "appcmd?maximize");
            rcMethodList.Add(maximize);

            RCMethod restore = new RCMethod("appcmd", true, "Restore", "Restore the Smart Client", "appcmd?restore");
            rcMethodList.Add(restore);

            RCMethod close = new RCMethod("appcmd", true, "Close", "Close the Smart Client", "appcmd?close");
            rcMethodList.Add(close);

            RCMethod playSound = new RCMethod("appcmd", true, "PlaySound", "Play notification sound", "appcmd?playsound");
            rcMethodList.Add(playSound);

            // The sample file path after the ampersand shows the argument format the
            // play-sound-file request expects; it is fixed text, not read from the machine.
            RCMethod playSoundF = new RCMethod("appcmd", true, "PlaySound file", "Play specific sound file, wav, mp3 stored on remote machine", "appcmd?playsound&C:\\windows\\media\\notify.wav");
            rcMethodList.Add(playSoundF);

            RCMethod stopSoundF = new RCMethod("appcmd", true, "StopSound file", "Stop currently played sound file", "appcmd?stopsound");
            rcMethodList.Add(stopSoundF);

            RCMethod privacyMasksHeader = new RCMethod("group", false, "Privacy masks", "Smart Client Privacy Masks Commands", "");
            rcMethodList.Add(privacyMasksHeader);

            RCMethod applyPrivacyMask = new RCMethod("appcmd", true, "Apply masks", "Apply the privacy masks", "appcmd?applyprivacymask");
            rcMethodList.Add(applyPrivacyMask);

            RCMethod liftPrivacyMask = new RCMethod("appcmd", true, "Lift masks", "Lift the privacy masks", "appcmd?liftprivacymask");
            rcMethodList.Add(liftPrivacyMask);

            RCMethod togglePrivacyMask = new RCMethod("appcmd", true, "Toggle masks", "Toggle the state of the privacy masks", "appcmd?toggleprivacymask");
            rcMethodList.Add(togglePrivacyMask);

            // Add all mode commands

            RCMethod modecmdHeader3 = new RCMethod("group", false, "Smart Client Mode", "Smart Client Mode Control Commands", "");
            rcMethodList.Add(modecmdHeader3);

            // These mode entries use the category "modecmd" but an "appcmd?" request prefix, so
            // the category and the request path do not always share a name.
            RCMethod liveMode = new RCMethod("modecmd", true, "LiveMode", "Goto Smart Client Live mode", "appcmd?live");
            rcMethodList.Add(liveMode);

            RCMethod playbackMode = new RCMethod("modecmd", true, "PlaybackMode", "Goto Smart Client Playback mode", "appcmd?playback");
            rcMethodList.Add(playbackMode);

            RCMethod setupMode = new RCMethod("modecmd", true, "SetupMode", "Goto Smart Client Setup mode", "appcmd?setup");
            rcMethodList.Add(setupMode);

            // Add all view commands in main view

            RCMethod viewCmdHeader = new RCMethod("group", false, "Smart Client - Change main View", "Smart Client Main Screen View Control Commands", "");
            rcMethodList.Add(viewCmdHeader);

            // The view list is built once here and reused by the send-to-screen loop below, so
            // both sections see the same set of views.
            List<TaggedItem> viewList = getViewList();
            foreach (TaggedItem item in viewList)
            {
                // The command name uses only the view's own Name, while the request uses the full
                // dotted path. Two views with the same name in different groups therefore get
                // identical display names but distinct requests.
                RCMethod method = new RCMethod("viewcmd", true, "Change_to_" + item.Item.Name, "Switch Main Window to View " + item.Item.Name, "selectview?name=" + item.FullName + "&playsound=false");
                rcMethodList.Add(method);
            }

            // Targets screen 0 only; the per-screen variants are added after the send-to-screen
            // section.
            RCMethod showLastViewForScreen01 = new RCMethod("viewcmd", true, "Change_to_last_View_on_Screen_0", "Switch Main Window to last shown View ", "showlastview?screen=0");
            rcMethodList.Add(showLastViewForScreen01);

            // Add all sendviewto commands

            RCMethod sendViewtoCmdFHeader = new RCMethod("group", false, "Smart Client Send View to Screen (Fullscreen)", "Smart Client send View to Screen Control Commands", "");
            rcMethodList.Add(sendViewtoCmdFHeader);
            // Screens are read once and reused by three loops below: send-to-screen,
            // last-view-per-screen and close-window.
            List<Item> screens = Configuration.Instance.GetItemsByKind(Kind.Screen);
            // Adds one entry per view and screen pair, so the count is views times screens; for
            // example, 3 views and 2 screens yield 6 entries, ordered by view first.
            foreach (TaggedItem item in viewList)
            {
                foreach (Item screen in screens)
                {
                    RCMethod method = new RCMethod("sendviewtocmd", true, "Send_" + item.Item.Name + "_to_" + screen.Name, "Send View " + item.Item.Name + " to " + screen.Name, "sendviewto?name=" + item.FullName + "&screen=" + screen.Name + "&playsound=false");
                    rcMethodList.Add(method);
                }
            }

            foreach (Item screen in screens)
            {
                // Unlike the other screen loops, this one identifies the screen by its "Id"
                // property rather than by its Name, in both the command name and the request.
                RCMethod method = new RCMethod("viewcmd", true, "Send_last_shown_View_to_Screen_" + screen.Properties["Id"], "Switch to last shown View ", "showlastview?screen=" + screen.Properties["Id"]);
                rcMethodList.Add(method);
            }

            // Add Close Window Commands for all screen windows

            RCMethod closescreenwindowCmdHeader = new RCMethod("group", false, "Smart Client close window on Screen", "Smart Client close Window on Screen Control Commands", "");
            rcMethodList.Add(closescreenwindowCmdHeader);
            // One close-window entry per screen, keyed by screen Name in the request.
            foreach (Item screen in screens)
            {
                RCMethod method = new RCMethod("closescreenwindow", true, "close_" + screen.Name, "Close window on " + screen.Name, "closescreenwindow?screen=" + screen.Name);
                rcMethodList.Add(method);
            }

            // Add all camera selection of currently shown main view

            List<TaggedItem> cameraList = getCameraList();
            RCMethod viewItemSelectCmdHeader = new RCMethod("group", false, "Smart Client View Item", "Smart Client Select View Item Control Commands", "");
            rcMethodList.Add(viewItemSelectCmdHeader);

            // Index -1 is the request that deselects; indexes 0 to 3 are fixed entries, whatever
            // layout the current view has.
            RCMethod selectViewItemDeselect = new RCMethod("selectindexcmd", true, "Deselect_ViewItem", "Deselect View item", "selectitem?index=-1");
            rcMethodList.Add(selectViewItemDeselect);

            RCMethod selectViewItem0 = new RCMethod("selectindexcmd", true, "Select_ViewItem_Index_0", "Select View item with Layout Index 0", "selectitem?index=0");
            rcMethodList.Add(selectViewItem0);

            RCMethod selectViewItem1 = new RCMethod("selectindexcmd", true, "Select_ViewItem_Index_1", "Select View item with Layout Index 1", "selectitem?index=1");
            rcMethodList.Add(selectViewItem1);

            RCMethod selectViewItem2 = new RCMethod("selectindexcmd", true, "Select_ViewItem_Index_2", "Select View item with Layout Index 2", "selectitem?index=2");
            rcMethodList.Add(selectViewItem2);

            RCMethod selectViewItem3 = new RCMethod("selectindexcmd", true, "Select_ViewItem_Index_3", "Select View item with Layout Index 3", "selectitem?index=3");
            rcMethodList.Add(selectViewItem3);

            foreach (TaggedItem camItem in cameraList)
            {
                // The display name prefixes the camera's server host name in brackets, for example
                // "Select_[host1] Lobby", so same-named cameras on different servers stay
                // distinct. The request itself carries only the camera Name.
                RCMethod method = new RCMethod("selectcameracmd", true, "Select_[" + camItem.Item.FQID.ServerId.ServerHostname + "] " + camItem.Item.Name, "Select the first View Item containing the Camera " + camItem.Item.Name, "selectitem?cameraname=" + camItem.Item.Name);
                rcMethodList.Add(method);
            }

            // Add all static viewitem set commands 

            RCMethod setViewItemCmdHeader = new RCMethod("group", false, "ViewItemCommand", "Smart Client View Item Control Commands", "");
            rcMethodList.Add(setViewItemCmdHeader);

            RCMethod setViewItemFullscreen = new RCMethod("setviewcmd", true, "ItemFullscreen", "Set selected View item to Fullscreen", "setitemcmd?fullscreen");
            rcMethodList.Add(setViewItemFullscreen);

            RCMethod setViewItemNormalsize = new RCMethod("setviewcmd", true, "ItemRestore", "Restore selected View item", "setitemcmd?restore");
            rcMethodList.Add(setViewItemNormalsize);

            // Get Image from main window

            RCMethod screenshotHeader = new RCMethod("group", false, "ScreenImage", "Get Image from Smart Client", "");
            rcMethodList.Add(screenshotHeader);

            // The width and height in the sample request are fixed example values written into the
            // list.
            RCMethod screenshot = new RCMethod("screenshot", true, "Screenshot", "Get Screenshot", "screenshot?width=1600&height=900");
            rcMethodList.Add(screenshot);

            RCMethod mjpegStream = new RCMethod("stream", true, "MJPEGStream", "Get MJPEG Stream (Beta)", "stream");
            rcMethodList.Add(mjpegStream);

            // Playback Commands

            RCMethod playbackCmd = new RCMethod("group", false, "Playback", "Send Playback Commands to Smart Client", "");
            rcMethodList.Add(playbackCmd);

            RCMethod playbackGotoBegin = new RCMethod("playbackcmd", true, "Playback_Goto_Begin", "Goto beginning of all recordings for selected camera/device", "playbackcmd?begin");
            rcMethodList.Add(playbackGotoBegin);

            RCMethod playbackGotoEnd = new RCMethod("playbackcmd", true, "Playback_Goto_End", "Goto end of all recording for selected camera/device", "playbackcmd?end");
            rcMethodList.Add(playbackGotoEnd);

            RCMethod playbackGotoNext = new RCMethod("playbackcmd", true, "Playback_Goto_Next", "Goto next single frame", "playbackcmd?next");
            rcMethodList.Add(playbackGotoNext);

            RCMethod playbackGotoPrevious = new RCMethod("playbackcmd", true, "Playback_Goto_Previous", "Goto previous single frame", "playbackcmd?previous");
            rcMethodList.Add(playbackGotoPrevious);

            RCMethod playbackGotoNextSequence = new RCMethod("playbackcmd", true, "Playback_Goto_NextSequence", "Goto next recorded sequence", "playbackcmd?nextsequence");
            rcMethodList.Add(playbackGotoNextSequence);

            RCMethod playbackGotoPreviousSequence = new RCMethod("playbackcmd", true, "Playback_Goto_PreviousSequence", "Goto previous recorded sequence", "playbackcmd?previoussequence");
            rcMethodList.Add(playbackGotoPreviousSequence);

            RCMethod playbackPlayReverse = new RCMethod("playbackcmd", true, "Playback_PlayReverse", "Start playing in backwards mode", "playbackcmd?playreverse");
            rcMethodList.Add(playbackPlayReverse);

            RCMethod playbackPlay = new RCMethod("playbackcmd", true, "Playback_Play", "Start playing in forward mode", "playbackcmd?play");
            rcMethodList.Add(playbackPlay);

            RCMethod playbackPlayStop = new RCMethod("playbackcmd", true, "Playback_PlayStop", "Stop playback mode and hold", "playbackcmd?playstop");
            rcMethodList.Add(playbackPlayStop);

            // The sample date is the local time when this list is built, formatted by
            // DateTime.ToString with the current culture. It therefore differs on each rebuild and
            // between machines with different culture settings.
            RCMethod playbackGotoDateTime = new RCMethod("playbackcmd", true, "Playback_Goto_DateTime", "Goto a specific DateTime", "playbackcmd?goto&datetime=" + DateTime.Now.ToString());
            rcMethodList.Add(playbackGotoDateTime);

            // PTZ Camera Commands

            RCMethod ptzCmd = new RCMethod("group", false, "PTZ", "PTZ Commands for the selected Camera", "");
            rcMethodList.Add(ptzCmd);

            RCMethod ptzUp = new RCMethod("ptzcmd", true, "PTZ_Up", "Tilt up", "ptzcmd?ptz&direction=up");
            rcMethodList.Add(ptzUp);

            RCMethod ptzUpRight = new RCMethod("ptzcmd", true, "PTZ_UpRight", "Tilt up / Pan right", "ptzcmd?ptz&direction=upright");
            rcMethodList.Add(ptzUpRight);

            RCMethod ptzRight = new RCMethod("ptzcmd", true, "PTZ_Right", " Pan right", "ptzcmd?ptz&direction=right");
            rcMethodList.Add(ptzRight);

            RCMethod ptzDownRight = new RCMethod("ptzcmd", true, "PTZ_DownRight", "Tilt down / Pan right", "ptzcmd?ptz&direction=downright");
            rcMethodList.Add(ptzDownRight);

            RCMethod ptzDown = new RCMethod("ptzcmd", true, "PTZ_Down", "Tilt down", "ptzcmd?ptz&direction=down");
            rcMethodList.Add(ptzDown);

            RCMethod ptzDownLeft = new RCMethod("ptzcmd", true, "PTZ_DownLeft", "Tilt down / Pan left", "ptzcmd?ptz&direction=downleft");
            rcMethodList.Add(ptzDownLeft);


            RCMethod ptzLeft = new RCMethod("ptzcmd", true, "PTZ_Left", " Pan left", "ptzcmd?ptz&direction=left");
            rcMethodList.Add(ptzLeft);

            RCMethod ptzUpLeft = new RCMethod("ptzcmd", true, "PTZ_UpLeft", "Tilt up / Pan left", "ptzcmd?ptz&direction=upleft");
            rcMethodList.Add(ptzUpLeft);

            RCMethod ptzZoomin = new RCMethod("ptzcmd", true, "PTZ_Zoomin", "Zoom in", "ptzcmd?ptz&direction=zoomin");
            rcMethodList.Add(ptzZoomin);

            RCMethod ptzZoomout = new RCMethod("ptzcmd", true, "PTZ_Zoomout", "Zoom out", "ptzcmd?ptz&direction=zoomout");
            rcMethodList.Add(ptzZoomout);

            // PTZ Preset Commands

            RCMethod ptzpresCmdHeader = new RCMethod("group", false, "PTZ Presets", "Preset Commands for Cameras", "");
            rcMethodList.Add(ptzpresCmdHeader);

            // Add RC for all defined presets for all cameras
            foreach (TaggedItem cameraItem in cameraList)
            {
                List<Item> presetItemList = getPTZPresetListOf(cameraItem.Item);
                foreach (Item presetItem in presetItemList)
                {
                    // The command name joins camera and preset name with an underscore, and the
                    // request carries both names. These names are later resolved by a
                    // case-insensitive match such as the one getPresetOfCamera performs.
                    RCMethod method = new RCMethod("ptzpresetcmd", true, cameraItem.Item.Name + "_" + presetItem.Name, "Set Preset " + presetItem.Name + " on " + cameraItem.Item.Name, "ptzcmd?pres&camera=" + cameraItem.Item.Name + "&preset=" + presetItem.Name);
                    rcMethodList.Add(method);
                }
            }

            // DB Export Commands

            RCMethod dbexportCmd = new RCMethod("group", false, "DB Export", "Smart Client Database Export Control Commands", "");
            rcMethodList.Add(dbexportCmd);

            RCMethod exportDB = new RCMethod("exportcmd", true, "ExportDB", "Export Database of the Current View last 10 min. to C:\\Export\\ExportProjects", "export?type=DB&cameras=current&starttime=600&endtime=now&path=C:\\Export\\&filename=ExportProjects");
            rcMethodList.Add(exportDB);

            RCMethod exportDBEnc = new RCMethod("exportcmd", true, "ExportDB encrypted", "Export Database of the Current View last 10 min. to C:\\Export\\ExportProjects with Encryption", "export?type=DB&cameras=current&starttime=600&endtime=now&path=C:\\Export\\&filename=ExportProjects&encryption=yes&password=secret");
            rcMethodList.Add(exportDBEnc);

            // Add RC for all cameras
            foreach (TaggedItem cameraItem in cameraList)
            {
                // The trailing semicolon after the camera name in the request follows the list
                // form of the cameras argument, here holding a single camera.
                RCMethod method = new RCMethod("exportcmd", true, "ExportDB_of_" + cameraItem.Item.Name, "Export Database of the Camera " + cameraItem.Item.Name + " last 10 min. to C:\\Export\\ExportProjects", "export?type=DB&cameras=" + cameraItem.Item.Name + ";&starttime=600&endtime=now&path=C:\\Export\\&filename=ExportProjects");
                rcMethodList.Add(method);
            }

            // Media Player Export Commands

            RCMethod mediaExportCmd = new RCMethod("exportcmd", false, "AVI Export", "Smart Client Media Player Export Control Commands", "");
            rcMethodList.Add(mediaExportCmd);

            // Add RC for all video cameras
            foreach (TaggedItem cameraItem in cameraList)
            {
                // The file name in the request is the camera Name plus ".avi", so cameras sharing
                // a name produce the same file name.
                RCMethod method = new RCMethod("exportcmd", true, "ExportAVI_of_" + cameraItem.Item.Name, "Export to AVI of the Camera " + cameraItem.Item.Name + " last 5 min. to C:\\Export\\ExportMovies", "export?type=AVI&cameras=" + cameraItem.Item.Name + ";&starttime=300&endtime=now&path=C:\\Export\\ExportMovies\\&filename=" + cameraItem.Item.Name + ".avi");
                rcMethodList.Add(method);
            }

            // Smart Client Message Command

            RCMethod sendCmd = new RCMethod("group", false, "Smart Client Message", "Send Message to Smart Client Commands", "");
            rcMethodList.Add(sendCmd);

            RCMethod sendMessage = new RCMethod("messagecmd", true, "SendMessage_to_SmartClient", "Send a message to the Smart Clients", "sendmsg?msg=This is a test message sent to all SmartClients&priority=1");
            rcMethodList.Add(sendMessage);

            return rcMethodList;
        }

        /// <summary>
        /// Returns only the direct children of the camera whose FQID kind is Preset, skipping any
        /// other child kinds. It returns an empty list, never null, when the camera has no
        /// children, so callers can loop over the result without a check.
        /// </summary>
        List<Item> getPTZPresetListOf(Item cameraItem)
        {
            List<Item> results = new List<Item>();

            List<Item> presetItemList = cameraItem.GetChildren();
            // GetChildren may return null here, and the check keeps the result an empty list in
            // that case.
            if (presetItemList != null)
            {
                foreach (Item presetItem in presetItemList)
                {
                    if (presetItem.FQID.Kind == Kind.Preset)
                    {
                        results.Add(presetItem);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Resolves a camera by its Name through getCameraByName, then returns the first of its
        /// presets whose name matches case-insensitively. It returns null if either the camera or
        /// the preset is not found. Each call rebuilds the full camera list.
        /// </summary>
        Item getPresetOfCamera(string cameraName, string presetName)
        {
            Item cameraItem = getCameraByName(cameraName);
            if (cameraItem != null)
            {
                List<Item> presetItemList = getPTZPresetListOf(cameraItem);
                foreach (Item presetItem in presetItemList)
                {
                    // Both sides are lowered with the current culture, so "Home" and "HOME" match;
                    // with duplicate preset names the first child in order wins.
                    if (presetItem.Name.ToLower().Equals(presetName.ToLower()))
                    {
                        return presetItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same preset match as the name-based overload, but looks the camera up directly by its id
        /// with kind Camera, which avoids walking the camera tree. Returns null when no camera has
        /// that id or no preset matches.
        /// </summary>
        Item getPresetOfCamera(Guid cameraId, string presetName)
        {
            Item cameraItem = Configuration.Instance.GetItem(cameraId, Kind.Camera);
            if (cameraItem != null)
            {
                List<Item> presetItemList = getPTZPresetListOf(cameraItem);

                foreach (Item presetItem in presetItemList)
                {
                    if (presetItem.Name.ToLower().Equals(presetName.ToLower()))
                    {
                        return presetItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs a configuration search for the given text and returns an item only when the search
        /// reports exactly one hit. Ambiguous, empty or failed searches return null.
        /// </summary>
        Item getPresetByName(string fullName)
        {
            SearchResult searchResult;
            List<Item> presetItemList = Configuration.Instance.GetItemsBySearch(fullName, 1, 2, out searchResult);
            if (searchResult == SearchResult.FoundOne)
            {
                // Guards against a FoundOne result that still comes with an empty list, before
                // indexing the first element.
                if (presetItemList.Count > 0)
                {
                    return presetItemList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Despite the parameter name, this compares against each camera's own Name, not its dotted
        /// full path. The comparison ignores case, and with duplicate names the first camera in
        /// tree order is returned. Returns null when nothing matches.
        /// </summary>
        public Item getCameraByName(string fullName)
        {
            List<TaggedItem> cameraItemList = getCameraList();
            foreach (TaggedItem cameraItem in cameraItemList)
            {
                if (cameraItem.Item.Name.ToLower().Equals(fullName.ToLower()))
                {
                    return cameraItem.Item;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches against the full dotted path of each view, ignoring case, so callers must pass
        /// the same path that getMethodList put into its select-view requests. Returns null when no
        /// view matches.
        /// </summary>
        public Item getViewItemByName(string fullName)
        {
            List<TaggedItem> viewItemList = getViewList();
            foreach (TaggedItem item in viewItemList)
            {
                if (item.FullName.ToLower().Equals(fullName.ToLower()))
                {
                    return item.Item;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts one recursive walk per top-level Camera item, seeding each path with that item's
        /// Name. Results are appended in walk order, which is the order the name lookups above
        /// search in.
        /// </summary>
        List<TaggedItem> getCameraList()
        {
            List<TaggedItem> cameraItemList = new List<TaggedItem>();

            List<Item> itemList = Configuration.Instance.GetItemsByKind(Kind.Camera);

            foreach (Item cameraItem in itemList)
            {
                searchCameraNodeChild(cameraItem, cameraItem.Name, cameraItemList);
            }

            return cameraItemList;
        }

        /// <summary>
        /// Depth-first walk that adds a node as a camera when its runtime type name contains
        /// "DeviceItem" and it is not a folder. Any other node is treated as a container, and the
        /// walk descends into its children with the child's Name appended after a dot. For example,
        /// a top-level "Site" holding a group "Floor1" holding camera "Cam2" is recorded with the
        /// path "Site.Floor1.Cam2".
        /// </summary>
        void searchCameraNodeChild(Item cameraItem, string name, List<TaggedItem> cameraItemList)
        {
            Item cItem = cameraItem;
            if (cItem.GetType().Name.Contains("DeviceItem") && cItem.FQID.FolderType == FolderType.No)
            {
                // The path recorded is the one accumulated down to this node; a matching top-level
                // item keeps just its own Name.
                cameraItemList.Add(new TaggedItem(cameraItem, name));
            }
            else
            {
                List<Item> cameraItemChildList = cItem.GetChildren();
                // Reads Count directly, so this walk expects GetChildren to return a list rather
                // than null for container nodes.
                if (cameraItemChildList.Count > 0)
                {
                    foreach (Item childItem in cameraItemChildList)
                    {
                        searchCameraNodeChild(childItem, name + "." + childItem.Name, cameraItemList);
                    }
                }
            }
        }

        /// <summary>
        /// Starts one recursive walk per view group the client reports, seeding each path with the
        /// group Name. The resulting full paths are the names used in the select-view and send-view
        /// requests.
        /// </summary>
        List<TaggedItem> getViewList()
        {
            List<TaggedItem> viewItemList = new List<TaggedItem>();

            List<Item> viewItemGroupList = ClientControl.Instance.GetViewGroupItems();

            foreach (Item cGroup in viewItemGroupList)
            {
                searchViewNodeChild(cGroup, cGroup.Name, viewItemList);
            }

            return viewItemList;
        }

        /// <summary>
        /// Depth-first walk that records a node as a view when its runtime type name contains
        /// "SCViewAndLayoutItem" and stops there. Otherwise it descends into the children,
        /// appending ".ChildName" to the path. For example, group "Private" with folder "Ops" and
        /// view "Wall" yields the path "Private.Ops.Wall".
        /// </summary>
        void searchViewNodeChild(Item viewItem, string name, List<TaggedItem> viewItemList)
        {
            Item cItem = viewItem;
            if (cItem.GetType().Name.Contains("SCViewAndLayoutItem"))
            {
                viewItemList.Add(new TaggedItem(viewItem, name));
            }
            else
            {
                List<Item> viewItemChildList = cItem.GetChildren();
                // A container with no children adds nothing, so empty groups or folders never
                // appear in the view list.
                if (viewItemChildList.Count > 0)
                {
                    foreach (Item childItem in viewItemChildList)
                    {
                        searchViewNodeChild(childItem, name + "." + childItem.Name, viewItemList);
                    }
                }
            }
        }
    }
}
