/*
 * Turns remote-control requests into actions on the video client and returns XML status strings.
 * The actions are bookmark-based and time-based playback, PTZ and preset commands, fullscreen
 * toggling and queued export jobs. Commands that must run on the client's own thread go into a
 * CommandParameterObject and are marshalled through _synchronizationContext: Send blocks until the
 * handler returns, while the async playback path uses Post and is awaited through a
 * TaskCompletionSource. For status, getSystemInfo keeps UpdateDisplayInformationAsync polling;
 * that loop caches each screen's XML in displayInformationDict by screen index and the combined
 * document under key -1. getCurrentDisplayed refreshes currentViewItemsList, which the bookmark
 * playback and current-view export read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Client;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Web;
using BellaLix.MIPPlugin.SmartRC.Background.Export;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Security;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /*
     * the MIPBackgroundProcessPlugin SmartRCController get a syncronisationContext from the 
     * master process and can fast handle Item requests on implicit. This one process the Request
     * parameters and execute the command in the Synchonisationcontext. 
     */
    public partial class SmartRCController
    {
        /// <summary>
        /// Gets camera FQIDs from the "CurrentCameraId" property of each item in
        /// currentViewItemsList and searches bookmarks on each server over the last 24 hours. It
        /// sorts them newest first and starts playback at the chosen bookmark's TimeBegin through
        /// preparePlaybackCmd, with screen index -1 and a fixed speed of 1. It returns that call's
        /// {Executed, DateTime} pair, or {false, null} when no bookmark exists at the index.
        /// </summary>
        internal object[] executePlaybackBookmarkCmd(string cmd, int bookmarkIndex, double speed)
        {
            List<FQID> FQIDs = new List<FQID>();
            foreach (Item item in this.currentViewItemsList)
            {
                try
                {
                    // If an item's camera id is not a valid Guid, the Guid constructor throws. If
                    // GetItem finds no camera, reading FQID on null throws. Either exception lands
                    // in the empty catch, so that item adds nothing and the loop goes on with the
                    // next one.
                    if (item.Properties["CurrentCameraId"] != null)
                    {
                        var cameraIdTxt = item.Properties["CurrentCameraId"];
                        var camera = Configuration.Instance.GetItem(new Guid(cameraIdTxt), Kind.Camera);
                        FQIDs.Add(camera.FQID);
                    }
                }
                catch (Exception ex)
                {

                }

            }

            // BookmarkSearchTime takes one ServerId per call, so the FQIDs are grouped by server
            // first. For example, three cameras on server A and one on server B lead to two
            // searches, each with its own camera array.
            Dictionary<ServerId, List<FQID>> data = new Dictionary<ServerId, List<FQID>>();
            foreach (FQID FQID in FQIDs)
            {
                if (!data.ContainsKey(FQID.ServerId))
                {
                    data.Add(FQID.ServerId, new List<FQID> { FQID });
                }
                else
                {
                    data[FQID.ServerId].Add(FQID);
                }
            }
            FQID[] cameraFQIDs = FQIDs.ToArray();

            DateTime startTime = DateTime.Now.AddHours(-24);
            Guid[] kinFilters = new Guid[] { Kind.Camera, Kind.Microphone, Kind.Speaker };
            // A tick is 100 ns, so dividing by 10 turns ticks into microseconds: 24 h =
            // 864,000,000,000 ticks, and / 10 gives 86,400,000,000 µs. Each server search returns
            // at most 100 bookmarks.
            long duration = new TimeSpan(24, 0, 0).Ticks / 10;
            List<Bookmark> bookmarkList = new List<Bookmark>();
            foreach (KeyValuePair<ServerId, List<FQID>> row in data)
            {
                var _bookmarkList = BookmarkService.Instance.BookmarkSearchTime(row.Key, startTime, duration, 100, kinFilters, row.Value.ToArray());
                bookmarkList.AddRange(_bookmarkList);
            }
            // OrderBy sorts oldest first and Reverse turns the list around, so index 0 is the most
            // recent bookmark across all servers, 1 the one before it, and so on.
            bookmarkList = bookmarkList.OrderBy(o => o.TimeBegin).ToList<Bookmark>();
            bookmarkList.Reverse();

            var selectedIndex = bookmarkIndex;
            // A negative index is mirrored, so -2 and 2 select the same bookmark. An index equal
            // to or above the bookmark count falls through to the {false, null} result.
            if (bookmarkIndex < 0)
            {
                selectedIndex *= -1;
            }
            if (bookmarkList.Count > selectedIndex)
            {
                var selected = bookmarkList[selectedIndex];
                // Task.Run moves the await onto a pool thread, so its continuation does not need
                // the caller's context while GetResult blocks the caller. The calling thread waits
                // until the posted playback has finished or thrown.
                return Task.Run(async () =>
                {
                    return await preparePlaybackCmd(-1, cmd, selected.TimeBegin, 1);
                }).GetAwaiter().GetResult();
            }
            return new object[] { false, null };
        }

        /// <summary>
        /// Searches the current site's server from 24 hours ago until now in consecutive 6-hour
        /// windows, with no kind or device filter and no count limit. The loop runs while a full
        /// window still ends by the current time. Windows start at now-24h, -18h, -12h and -6h, so
        /// there are four searches in all.
        /// </summary>
        private List<Bookmark> GetBookmarksFromLast24Hours()
        {
            List<Bookmark> bookmarks = new List<Bookmark>();

            DateTime startTime = DateTime.Now.AddDays(-1);
            // The loop multiplies this value by 60 minutes, so it counts hours per window, not
            // minutes: each step is 360 minutes.
            int intervalInMin = 6;

            // This value is 60,000,000, which is one minute in microseconds, not in ticks. For 6
            // blocks of 60 minutes, intervallTicks = 360 × 60,000,000 = 21,600,000,000 µs, which
            // is 6 hours.
            long microSekTicks = 60000000; // 1 minute in microseconds
            long intervallTicks = intervalInMin * 60 * microSekTicks;

            // Durchsuchung in 6-Stunden-Blöcken
            while (startTime.AddMinutes(intervalInMin * 60) <= DateTime.Now)
            {
                Bookmark[] fetchedBookmarks = BookmarkService.Instance.BookmarkSearchTime(
                    EnvironmentManager.Instance.CurrentSite.ServerId,
                    startTime,
                    intervallTicks,
                    int.MaxValue,
                    null,
                    null
                );
                bookmarks.AddRange(fetchedBookmarks);

                // Zum nächsten Block springen
                startTime = startTime.AddMinutes(intervalInMin * 60);
            }

            return bookmarks;
        }


        /// <summary>
        /// Packs the command, start time and speed into a CommandParameterObject and posts
        /// executePlaybackCmd to the client's synchronization context. The method then waits until
        /// that handler finishes. The returned pair is cpo.Executed and cpo.DateTime as the handler
        /// leaves them. The screenIndex parameter is not read here.
        /// </summary>
        internal async Task<object[]> preparePlaybackCmd(int screenIndex, string cmd, DateTime dateTime, double speed)
        {
            CommandParameterObject cpo = new()
            {
                DateTime = dateTime,
                Cmd = cmd,
                Speed = speed,
                Executed = false
            };

            // Post returns at once, so this completion source is the only way the caller learns
            // when the posted work has finished and whether it threw.
            var tcs = new TaskCompletionSource<bool>();

            // use syncronisationcontext so that the commands executed in the master thread 
            _synchronizationContext.Post(async state =>
            {
                try
                {
                    // This await runs inside the posted callback, on the synchronization context's
                    // thread, so executePlaybackCmd runs there.
                    await executePlaybackCmd(cpo); // Async method
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }, null);

            // Rethrows any exception stored by SetException. The result pair is read only after
            // executePlaybackCmd has finished updating cpo.
            await tcs.Task; // Warte, bis der Task wirklich fertig ist

            object[] returnValue = new object[] {
                cpo.Executed,
                cpo.DateTime
            };
            return returnValue;
        }
        /// <summary>
        /// Send blocks until executePTZCmd has run on the context thread. That order is why
        /// cpo.Executed can be read right after the call; it stays false unless the handler sets
        /// it.
        /// </summary>
        internal bool preparePTZCmd(string cmd)
        {
            CommandParameterObject cpo = new();

            cpo.Cmd = cmd;
            cpo.Executed = false;
            // use syncronisationcontext so that the commands executed in the master thread 
            _synchronizationContext.Send(executePTZCmd, cpo);
            bool succeed = cpo.Executed;
            return (succeed);
        }
        /// <summary>
        /// Camera name and preset are joined into one command string for executePresetCmd. For
        /// example, "Lobby" and "Door" become "Lobby$_$Door".
        /// </summary>
        internal bool preparePresetCmd(string cameraName, string preset)
        {
            CommandParameterObject cpo = new();

            cpo.Cmd = cameraName + "$_$" + preset;
            cpo.Executed = false;
            // use syncronisationcontext so that the commands executed in the master thread 
            _synchronizationContext.Send(executePresetCmd, cpo);
            bool succeed = cpo.Executed;
            return succeed;
        }
        /// <summary>
        /// Only the exact, case-sensitive values "fullscreen" and "restore" send a handler to the
        /// context thread. Any other text sends nothing, so Executed stays false and the method
        /// returns false. A null argument throws on Equals.
        /// </summary>
        internal bool executeSetItemCmd(string fullscreen)
        {
            CommandParameterObject cpo = new();
            cpo.Executed = false;
            if (fullscreen.Equals("fullscreen"))
            {
                _synchronizationContext.Send(setSelectedViewItemFullScreen, cpo);
            }
            else if (fullscreen.Equals("restore"))
            {
                _synchronizationContext.Send(setSelectedViewItemRestore, cpo);
            }
            bool succeed = cpo.Executed;
            return (succeed);
        }

        /// <summary>
        /// Resolves the time range and the camera list, then queues an export. It returns true only
        /// when exportCurrentViewTo or exportCamerasCommand returns 0, which means the job was
        /// queued, not that it has finished.
        /// </summary>
        internal bool executeExport(ResponseWriter wr, string[] cameras, string startDate, string endDate, string path, string filename, bool isAviExport, bool isMKVExport, bool useEncryption, string password)
        {

            DateTime startDateTime = new DateTime();
            DateTime endDateTime = new DateTime();

            // "now" is matched without regard to case. For any other value, a parse failure is
            // swallowed and endDateTime keeps its default value, DateTime.MinValue.
            if (endDate.ToLower().Equals("now"))
            {
                endDateTime = DateTime.Now;
            }
            else
            {
                try
                {
                    endDateTime = DateTimeUtil.ConvertStringToDateTime(endDate);
                }
                catch (Exception ex)
                {
                }
            }
            try
            {
                // An integer start value counts seconds back from the end time. For example,
                // "3600" with an end of 12:00:00 gives a start of 11:00:00. A negative number such
                // as "-60" places the start 60 s after the end.
                var _startDate = int.Parse(startDate);
                startDateTime = endDateTime.AddSeconds((_startDate) * -1);
            }
            catch (Exception ex)
            {
                // If the start is not an integer, it is parsed as an absolute date. If that also
                // fails, the method returns false and queues nothing.
                try
                {
                    startDateTime = DateTimeUtil.ConvertStringToDateTime(startDate);
                }
                catch (Exception ex2)
                {
                    return false;
                }
            }
            // A list holding only "current" exports every camera of the view last read into
            // currentViewItemsList.
            if ((cameras.Length == 1) && (cameras[0].Equals("current")))
            {
                return (exportCurrentViewTo(wr, startDateTime, endDateTime, path, filename, isAviExport, isMKVExport, useEncryption, password) == 0);
            }
            else
            {
                var _cameraDevices = new List<Item>();
                for (int i = 0; i < cameras.Length; i++)
                {
                    try
                    {
                        // Empty entries are skipped. Every other entry is tried as a Guid first
                        // and then as a camera name. Entries that resolve to no camera, or that
                        // throw, are dropped silently. If none resolve, no job is queued and the
                        // method returns false.
                        if (!cameras[i].Equals(string.Empty))
                        {
                            Item camera = null;
                            Guid _camera;
                            if (Guid.TryParse(cameras[i], out _camera))
                            {
                                camera = Configuration.Instance.GetItem(_camera, Kind.Camera);
                                if (camera != null)
                                    _cameraDevices.Add(camera);
                            }
                            else
                            {
                                camera = getCameraByName(cameras[i]);
                                if (camera != null)
                                    _cameraDevices.Add(camera);
                            }
                        }
                    }
                    catch (Exception ex3)
                    {

                    }
                }
                if (_cameraDevices.Count > 0)
                {
                    return (exportCamerasCommand(wr, _cameraDevices, startDateTime, endDateTime, path, filename, isAviExport, isMKVExport, useEncryption, password) == 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the camera list from currentViewItemsList, so getCurrentDisplayed must have run
        /// before this call for the list to describe the wanted view. It returns -1 when the list
        /// has never been set, and otherwise the code from exportCamerasCommand.
        /// </summary>
        private int exportCurrentViewTo(ResponseWriter wr, DateTime startDate, DateTime endDate, string path, string filename, bool isAviExport, bool isMKVExport, bool useEncryption, string password)
        {
            if (this.currentViewItemsList != null)
            {
                var _cameraDevices = new List<Item>();
                //now we have the view, lets find the camera device ids
                foreach (Item item in this.currentViewItemsList)
                {
                    try
                    {
                        // Items without this property, or with a value that is not a Guid, throw
                        // and are skipped by the catch. An empty camera list is still passed on.
                        string cameraIdTxt = item.Properties["CurrentCameraId"];
                        Item camera = Configuration.Instance.GetItem(new Guid(cameraIdTxt), Kind.Camera);
                        if (camera != null)
                            _cameraDevices.Add(camera);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                return (exportCamerasCommand(wr, _cameraDevices, startDate, endDate, path, filename, isAviExport, isMKVExport, useEncryption, password));
            }
            else
            {
                return (-1);
            }
        }

        /// <summary>
        /// Checks the target folder and file name, creates the folder, and hands an ExportJob to
        /// ExportBackgroundPlugin. It returns 0 once the job is queued. It returns -1 on any
        /// rejected input or on any exception, which is logged with its message.
        /// </summary>
        private int exportCamerasCommand(ResponseWriter wr, List<Item> _cameraDevices, DateTime startDate, DateTime endDate, string path, string filename, bool isAviExport, bool isMKVExport, bool useEncryption, string password)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(filename))
                {
                    return (-1);
                }

                var normalizedPath = path.Trim();
                // This test runs on the raw trimmed text before any resolution. A path such as
                // C:\exports\..\Windows is refused even though GetFullPath would collapse it, and
                // so are UNC paths written with either slash style.
                if (normalizedPath.StartsWith("\\\\") || normalizedPath.StartsWith("//") || normalizedPath.Contains(".."))
                {
                    Logging.Logging.getLoggingInstance().printOut($"Blocked unsafe export path: {path}", false, true);
                    return (-1);
                }

                // GetFullPath resolves a relative path against the process's current directory.
                // The root check that follows guards the result.
                string resolvedPath = Path.GetFullPath(normalizedPath);
                string rootPath = Path.GetPathRoot(resolvedPath);
                // Refuses a resolved path that has no root or whose root is a network share. This
                // can happen when a relative path resolves against a current directory on a share.
                if (string.IsNullOrEmpty(rootPath) || rootPath.StartsWith("\\\\") || rootPath.StartsWith("//"))
                {
                    return (-1);
                }

                // Only Fixed and Removable drives pass. Network, CDRom, Ram, Unknown and
                // NoRootDirectory drive types are refused.
                DriveInfo driveInfo = new DriveInfo(rootPath);
                if (driveInfo.DriveType != DriveType.Fixed && driveInfo.DriveType != DriveType.Removable)
                {
                    Logging.Logging.getLoggingInstance().printOut($"Blocked non-local export drive: {rootPath}", false, true);
                    return (-1);
                }

                // The folders an export may not go into or below: the Windows, system,
                // program-files and common application data folders, plus the application's own
                // base directory.
                string[] protectedRoots = new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                    Environment.GetFolderPath(Environment.SpecialFolder.System),
                    Environment.GetFolderPath(Environment.SpecialFolder.SystemX86),
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    AppDomain.CurrentDomain.BaseDirectory
                };

                foreach (string protectedRoot in protectedRoots)
                {
                    // GetFolderPath returns an empty string for a folder this system does not
                    // have, for example SystemX86 on a 32-bit system. Such entries are skipped.
                    if (string.IsNullOrEmpty(protectedRoot))
                    {
                        continue;
                    }

                    string protectedPath = Path.GetFullPath(protectedRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    string resolvedDirectory = resolvedPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                    // Two tests apply. First, the target may not be the drive root itself: "D:\"
                    // and the root "D:\" both trim to "D:" and match. Second, it may not start
                    // with a protected folder, compared case-insensitively. This is a plain text
                    // prefix test, so a sibling folder such as C:\WindowsData also matches
                    // C:\Windows.
                    if (resolvedDirectory.Equals(rootPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase) ||
                        resolvedDirectory.StartsWith(protectedPath, StringComparison.OrdinalIgnoreCase))
                    {
                        Logging.Logging.getLoggingInstance().printOut($"Blocked export to protected system directory: {resolvedPath}", false, true);
                        return (-1);
                    }
                }

                // GetFileName keeps only the last path component: "sub\clip" becomes "clip", and
                // "clip\" becomes an empty name, which is then refused.
                filename = Path.GetFileName(filename.Trim());
                if (string.IsNullOrWhiteSpace(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return (-1);
                }

                // Creates every missing folder level and does nothing when the folder already
                // exists. An access error goes to the catch and returns -1.
                Directory.CreateDirectory(resolvedPath);

                // The job carries the resolved folder and the stripped file name, not the raw
                // input. The ResponseWriter is passed along with the job, so reporting continues
                // after this method has returned 0.
                ExportJob job = new ExportJob
                {
                    Items = _cameraDevices,
                    Encryption = useEncryption,
                    Password = password,
                    StartTime = startDate,
                    EndTime = endDate,
                    FileName = filename,
                    Path = resolvedPath,
                    AVIexport = isAviExport,
                    MKVexport = isMKVExport,
                    ResponseWriter = wr
                };
                ExportBackgroundPlugin.Instance().AddJob(job);
                return (0);
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Export validation failed: " + ex.Message, false, true);
                return (-1);
            }
        }

        /// <summary>
        /// Wraps each screen's camera list in a monitor element numbered by position. Each call to
        /// the per-screen overload replaces currentViewItemsList, so after this loop the list holds
        /// the view of the last screen.
        /// </summary>
        internal string getCurrentDisplayed()
        {
            var screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);

            StringBuilder displayInfoStringBuilder = new();
            displayInfoStringBuilder.AppendLine("<displayinfo screens=\"" + screenItems.Count + "\">");
            for (int screenIndex = 0; screenIndex < screenItems.Count; screenIndex++)
            {
                displayInfoStringBuilder.AppendLine("<monitor id=\"" + screenIndex + "\">");
                string result = getCurrentDisplayed(screenIndex);
                displayInfoStringBuilder.Append(result);
                displayInfoStringBuilder.AppendLine("</monitor>");
            }

            displayInfoStringBuilder.AppendLine("</displayinfo>");

            return displayInfoStringBuilder.ToString();
        }
        /// <summary>
        /// Describes the view on one screen as a cameralist element with one camera element per
        /// view item. It also stores that view's children in currentViewItemsList for later
        /// playback and export calls. An index at or above the screen count throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal string getCurrentDisplayed(int screenIndex)
        {
            StringBuilder displayInfoStringBuilder = new();

            List<Item> screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);
            if (!(screenIndex < screenItems.Count))
            {
                throw new IndexOutOfRangeException();
            }

            ViewAndLayoutItem mItem = getMonitorInfo(screenIndex);
            int cameraindex = 0;
            string view_name = "Nothing";
            string view_layoutcount = "0";

            // When a hidden view item is visible, numbering starts at -1. The first child then
            // writes nothing, and the later children count from 0. For example, children A, B and
            // C give no entry for A, index 0 for B and index 1 for C.
            if (isHidenViewItemVisible(mItem))
            {
                cameraindex = -1;
            }
            // With no view, the list is reset to empty. Callers then see no cameras, and the
            // output is an empty list named "Nothing" with layoutcount 0.
            if (mItem == null)
            {
                currentViewItemsList = new List<Item>();
            }
            else
            {
                currentViewItemsList = mItem.GetChildren();
                view_name = mItem.Name;
                // layoutcount is the number of rectangles in the view's layout.
                view_layoutcount = mItem.Layout.Length.ToString();
            }

            displayInfoStringBuilder.AppendLine("<cameralist layoutcount=\"" + view_layoutcount + "\" name=\"" + SecurityElement.Escape(view_name) + "\">");
            foreach (Item item in currentViewItemsList)
            {
                if (!(cameraindex < 0))
                {
                    //get camera 
                    try
                    {
                        // A missing property, an id that is not a Guid, or a camera that cannot be
                        // found (camera.Name on null) all throw. Each of these cases falls into
                        // the carousel attempt below.
                        string cameraIdTxt = item.Properties["CameraId"];
                        var camera = Configuration.Instance.GetItem(new Guid(cameraIdTxt), Kind.Camera);
                        // camera.Name is XML-escaped so that quotes or angle brackets in names
                        // do not break the document.
                        displayInfoStringBuilder.AppendLine("<camera type=\"camera\" name=\"" + SecurityElement.Escape(camera.Name) + "\" id=\"" + cameraIdTxt + "\" index=\"" + cameraindex + "\" />");
                    }
                    catch (Exception ex)
                    {
                        //no camera found
                        //lets try to find a Carrousel 
                        bool found_carousel = false;
                        try
                        {
                            // A non-null carousel-item property marks a carousel. Its id defaults
                            // to the CameraId property. If the search returns a camera whose name
                            // equals the view item's name, the id of the first search result
                            // replaces it.
                            if (item.Properties["carousel-item"] != null)
                            { // ver. xProtect 2018 > subquery are not supported. so we as set carrousel
                                found_carousel = true;
                                string carrouselIdTxt = item.Properties["CameraId"];
                                Item carouselCameraItem = null;
                                var oneItems = Configuration.Instance.GetItemsBySearch(item.Name, 1, 1, out _);
                                if (oneItems.Count > 0)
                                {
                                    foreach (Item itemFound in oneItems)
                                    {
                                        if ((itemFound.FQID.Kind == Kind.Camera) && (itemFound.Name.Equals(item.Name)))
                                        {
                                            carouselCameraItem = oneItems[0];
                                            carrouselIdTxt = carouselCameraItem.FQID.ObjectId.ToString();
                                        }
                                    }
                                }
                                StringBuilder carousselBuilder = new StringBuilder();
                                XmlDocument value_pt = new XmlDocument();
                                // The property holds XML with a carousel-items root. Each
                                // carousel-item child of that root has a device-id and a
                                // show-time.
                                value_pt.LoadXml(item.Properties["carousel-item"]);
                                carousselBuilder.AppendLine("<camera type=\"carroussel\" name=\"" + SecurityElement.Escape(item.Name) + "\" id=\"" + carrouselIdTxt + "\" index=\"" + cameraindex + "\" >");
                                var carrouselItems = value_pt.SelectSingleNode("carousel-items").SelectNodes("carousel-item");
                                foreach (XmlNode carouselItem in carrouselItems)
                                {
                                    carousselBuilder.Append("<carrousselItem ");
                                    var guid = Guid.Parse(carouselItem.SelectSingleNode("device-id").InnerText);
                                    carousselBuilder.Append("id=\"" + guid.ToString() + "\" ");
                                    try
                                    {
                                        // Devices that cannot be resolved still produce an entry,
                                        // with the name "not found".
                                        var item_name = Configuration.Instance.GetItem(guid, Kind.Camera).Name;
                                        carousselBuilder.Append("name=\"" + SecurityElement.Escape(item_name) + "\" ");
                                    }
                                    catch (Exception ex2)
                                    {
                                        carousselBuilder.Append("name=\"not found\" ");
                                    }
                                    if (!(carouselItem.SelectSingleNode("show-time").InnerText.Equals(String.Empty)))
                                    {
                                        // show-time is in seconds and is written in milliseconds:
                                        // "5" becomes time="5000". An empty show-time leaves the
                                        // time attribute out. A value that is not a number throws
                                        // to the outer catch after found_carousel is already true.
                                        // The whole carousel element is then dropped, and no
                                        // fallback entry is written.
                                        int seconds = int.Parse(carouselItem.SelectSingleNode("show-time").InnerText) * 1000;
                                        carousselBuilder.Append(" time=\"" + seconds + "\" ");
                                    }
                                    carousselBuilder.Append(" />\n");
                                }
                                carousselBuilder.AppendLine("</camera>");
                                displayInfoStringBuilder.AppendLine(carousselBuilder.ToString());
                            }
                        }
                        catch (Exception ex3) { }
                        // The fallback entry for an item that is neither a camera nor a carousel
                        // has no type attribute and carries Guid.Empty as its id.
                        if (!found_carousel) //neither a camera nor a carroussel
                            displayInfoStringBuilder.AppendLine("<camera name=\"" + SecurityElement.Escape(item.Name) + "\" id=\"" + Guid.Empty + "\" index=\"" + cameraindex + "\"  />");
                    }
                }
                // The index advances for every child, including failed ones, so each index matches
                // the child's position (shifted by one when the hidden item is visible).
                cameraindex++;
            }

            displayInfoStringBuilder.AppendLine("</cameralist>");
            return displayInfoStringBuilder.ToString();
        }

        /// <summary>
        /// Returns the FQID of the screen whose "Id" property, parsed as an integer, equals the
        /// index. If no screen matches, or the index is not below the screen count, it returns an
        /// FQID built from ServerId("SC", "", 0, Guid.Empty). A non-numeric Id property throws out
        /// of this method.
        /// </summary>
        private FQID getScreenFQIDOfIndex(int screenIndex)
        {
            var screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);
            FQID screenId = new(new ServerId("SC", "", 0, Guid.Empty));
            if (screenItems.Count > screenIndex)
            {
                foreach (var screen in screenItems)
                {
                    if (Int32.Parse(screen.Properties["Id"]) == screenIndex)
                    {
                        screenId = screen.FQID;
                        break;
                    }
                }
            }
            return screenId;
        }

        /// <summary>
        /// Wraps each screen's parameters in a screen element numbered by position. The per-screen
        /// content comes from getScreenAndWindowsInfoString.
        /// </summary>
        internal string getCurrentScreenParam()
        {
            var screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);
            StringBuilder screenParamStringBuilder = new();
            screenParamStringBuilder.AppendLine("<screenparam screens=\"" + screenItems.Count + "\">");
            for (int screenIndex = 0; screenIndex < screenItems.Count; screenIndex++)
            {
                screenParamStringBuilder.AppendLine("<screen id=\"" + screenIndex + "\">");
                string result = getCurrentScreenParam(screenIndex);
                screenParamStringBuilder.Append(result);
                screenParamStringBuilder.AppendLine("</screen>");
            }

            screenParamStringBuilder.AppendLine("</screenparam>");

            return screenParamStringBuilder.ToString();
        }
        internal string getCurrentScreenParam(int screenIndex)
        {
            StringBuilder screenIndexStringBuilder = new();
            //get display information
            screenIndexStringBuilder.Append(getScreenAndWindowsInfoString(screenIndex));
            return (screenIndexStringBuilder.ToString());
        }

        /// <summary>
        /// Records the access time, which keeps the polling loop from idling out. On the background
        /// plugin it starts the loop if none is running. It then returns the cached combined
        /// document, or a zero-screen stub if no snapshot exists. The loop is called directly, so
        /// its first pass up to its first pending await runs on this thread inside the lock. Unless
        /// that pass throws, the cache usually holds a fresh snapshot before the sleep.
        /// </summary>
        internal string getSystemInfo()
        {
            lastDisplayInfoAccessTime = DateTime.Now;
            
            // Only manage background task on master plugin
            if (_IsBackgroundPlugin)
            {
                lock (taskLock)
                {
                    // Restart the task if it has completed
                    if (updateInfoTask == null || updateInfoTask.IsCompleted)
                    {
                        displayInfoCancellationTokenSource = new CancellationTokenSource();
                        updateInfoTask = UpdateDisplayInformationAsync(displayInfoCancellationTokenSource.Token);
                        Thread.Sleep(150); // Short bootstrap wait
                    }
                }
            }

            // Key -1 holds the combined document for all screens. Keys 0 and up hold the
            // single-screen entries.
            string displayStatus = "<displaystatus screens=\"0\"/>";
            if (displayInformationDict.TryGetValue(-1, out string storedStatus))
                displayStatus = storedStatus;
            return displayStatus;
        }

        /// <summary>
        /// Same start-up logic as the overload above. It returns the cached videowallcommand XML
        /// for one screen, or an empty "&lt;videowallcommand /&gt;" when that screen has no cached
        /// entry yet.
        /// </summary>
        internal string getSystemInfo(int screenIndex)
        {
            lastDisplayInfoAccessTime = DateTime.Now;
            
            // Only manage background task on master plugin
            if (_IsBackgroundPlugin)
            {
                lock (taskLock)
                {
                    // Restart the task if it has completed
                    if (updateInfoTask == null || updateInfoTask.IsCompleted)
                    {
                        displayInfoCancellationTokenSource = new CancellationTokenSource();
                        updateInfoTask = UpdateDisplayInformationAsync(displayInfoCancellationTokenSource.Token);
                        Thread.Sleep(150); // Short bootstrap wait
                    }
                }
            }

            string screenInfo = "<videowallcommand />";
            if (displayInformationDict.TryGetValue(screenIndex, out string storedInfo))
                screenInfo = storedInfo;
            return screenInfo;
        }

        /// <summary>
        /// Debounces requests for an early refresh. Each call cancels the pending delay of the
        /// previous call, so a burst of calls within 200 ms releases the signal once, 200 ms after
        /// the last call.
        /// </summary>
        public void TriggerImmediateStatusUpdate()
        {
            CancellationToken token;
            lock (_debounceLock)
            {
                if (_debounceUpdateCts != null)
                {
                    // Cancelling the old source makes its Task.Delay throw TaskCanceledException,
                    // which is caught below. Only then is the source disposed and replaced.
                    _debounceUpdateCts.Cancel();
                    _debounceUpdateCts.Dispose();
                }
                _debounceUpdateCts = new CancellationTokenSource();
                token = _debounceUpdateCts.Token;
            }

            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(200, token); // Debounce window
                    if (!token.IsCancellationRequested)
                    {
                        // Only trigger if the release call doesn't exceed the limit of 1
                        if (_forceUpdateSignal.CurrentCount == 0)
                        {
                            try
                            {
                                _forceUpdateSignal.Release();
                            }
                            catch (SemaphoreFullException) { }
                            catch (ObjectDisposedException) { }
                        }
                    }
                }
                catch (TaskCanceledException) { }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Rebuilds every screen's XML with getCreatetSystemInfo on each pass and stores it in the
        /// cache. A pass that throws is logged to the console and the loop goes on. The loop ends
        /// when the token is cancelled or when no getSystemInfo call has come for more than
        /// idleTimeLimit seconds. Between passes it waits updateInterval or until
        /// TriggerImmediateStatusUpdate releases the signal.
        /// </summary>
        private async Task UpdateDisplayInformationAsync(CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        var screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);
                        StringBuilder totalStringBuilder = new();
                        StringBuilder sb = new();
                        sb.AppendLine("<displaystatus screens=\"" + screenItems.Count + "\">");
                        if (screenItems.Count > 0)
                        {
                            for (int screenIndex = 0; screenIndex < screenItems.Count; screenIndex++)
                            {
                                StringBuilder innerSb = new();
                                sb.AppendLine("<monitor id=\"" + screenIndex + "\">");
                                string result = getCreatetSystemInfo(screenIndex);
                                innerSb.Append(result);
                                
                                // Both the add and the update path store the new string, so each
                                // pass simply overwrites the entry for that screen.
                                displayInformationDict.AddOrUpdate(screenIndex, innerSb.ToString(), (key, existingValue) =>
                                {
                                    return innerSb.ToString();
                                });
                                sb.AppendLine(innerSb.ToString());
                                sb.AppendLine("</monitor>");
                            }
                        }
                        sb.AppendLine("</displaystatus>");
                        // The combined document is stored under key -1, which cannot clash with a
                        // screen index because those start at 0.
                        displayInformationDict.AddOrUpdate(-1, sb.ToString(), (key, existingValue) =>
                        {
                            return sb.ToString();
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    
                    // Accurate idle check: monitor total seconds of inactivity
                    if ((DateTime.Now - lastDisplayInfoAccessTime).TotalSeconds > idleTimeLimit)
                    {
                        Console.WriteLine("No access for a while. Stopping task.");
                        break;
                    }
                    // Check if long enough to stop
                    if ((DateTime.Now - lastDisplayInfoAccessTime).TotalSeconds > idleTimeLimit)
                    {
                        Console.WriteLine("No access for a while. Stopping task.");
                        break; // Exit the loop
                    }
                    // Wait for either the updateInterval or an early release from the semaphore
                    await _forceUpdateSignal.WaitAsync(updateInterval, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // This will catch the TaskCanceledException too, as it's a subclass
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Ensure the task reference is reset
                lock (taskLock)
                {
                    // Clearing the reference under the same lock that getSystemInfo takes lets the
                    // next getSystemInfo call start a fresh loop after an idle stop or an error.
                    updateInfoTask = null;
                }
            }
        }

        /// <summary>
        /// Builds the videowallcommand XML for one screen. It holds a fixed systemconfig element
        /// and a matrixcommand with the view's name and id, its layout rectangles, and one viewItem
        /// per child of the view. The viewItem type is chosen by matching the child's ViewItemId
        /// against the built-in and plugin ids. An index at or above the screen count throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal string getCreatetSystemInfo(int screenIndex)
        {
            StringBuilder matrixStringBuilder = new();
            var screenItems = Configuration.Instance.GetItemsByKind(Kind.Screen);
            if (!(screenIndex < screenItems.Count))
            {
                throw new IndexOutOfRangeException();
            }

            ViewAndLayoutItem mItem = getMonitorInfo(screenIndex);
            bool hiddenViewItemVisible;

            //do we have something to show??
            if (mItem != null)
            {
                matrixStringBuilder.Append("<videowallcommand>");
                matrixStringBuilder.Append("<systemconfig protocolversion=\"4.0\" isSmartRC=\"true\" isfullscreen=\"true\" keepaspect=\"true\" showheader=\"false\" showindicator=\"true\" showframerate=\"true\" showcameraname=\"true\" />");
                matrixStringBuilder.Append("<matrixcommand videolayout=\"-2\" ");
                if (mItem != null)
                {
                    matrixStringBuilder.Append(" viewname=\"" + SecurityElement.Escape(mItem.Name) + "\" viewid=\"" + mItem.FQID.ObjectId.ToString() + "\" >");
                }
                else
                {
                    matrixStringBuilder.Append(" viewname=\"\"  viewid=\"" + Guid.Empty.ToString() + "\" >");
                }
                // Decides below whether the empty view item at Index "0" is written.
                hiddenViewItemVisible = isHidenViewItemVisible(mItem);
                matrixStringBuilder.Append("<layout>");
                // One rect element per layout rectangle, in the order the layout stores them.
                // Their positions line up with the viewItem elements written next.
                foreach (var rect in mItem.Layout)
                {
                    matrixStringBuilder.Append("<rect x=\"" + rect.X + "\" y=\"" + rect.Y + "\" w=\"" + rect.Width + "\" h=\"" + rect.Height + "\" />");
                }
                matrixStringBuilder.Append("</layout>");
                foreach (Item viewItem in mItem.GetChildren())
                {
                    var viewItemId = viewItem.Properties["ViewItemId"];
                    try
                    {
                        // A missing ViewItemId or a CameraId that is not a Guid throws here. The
                        // catch at the end of the loop then writes the item as unknown, with its
                        // object id only.
                        if (viewItemId.Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                        {
                            string cameraIdTxt = viewItem.Properties["CameraId"];
                            Item camera = Configuration.Instance.GetItem(new Guid(cameraIdTxt), Kind.Camera);
                            matrixStringBuilder.Append("<viewItem type=\"camera\" id=\"" + cameraIdTxt + "\"   />");
                        }
                        else if (viewItemId.Equals(ViewAndLayoutItem.EmptyBuiltinId.ToString()))
                        {
                            // The empty item at Index "0" is left out only when a hidden view item
                            // is visible and smartRCDynamicLayout is set. Every other empty item
                            // is written.
                            bool dynamicLayoutHidden = (hiddenViewItemVisible && viewItem.Properties["Index"].Equals("0"));
                            if (!(smartRCDynamicLayout != null && dynamicLayoutHidden))
                            {
                                matrixStringBuilder.Append("<viewItem type=\"empty\"  />");
                            }
                        }
                        else if (viewItemId.Equals(ViewAndLayoutItem.CarrouselBuiltinId.ToString()))
                        {
                            matrixStringBuilder.Append("<viewItem type=\"carroussel\"  >");
                            // A carousel property that will not parse leaves an empty carousel
                            // element. The closing tag is still written after the catch.
                            try
                            {
                                if (viewItem.Properties.ContainsKey("carousel-item"))
                                {
                                    string carousselItem = viewItem.Properties["carousel-item"];
                                    var _carousselItem = new XmlDocument();
                                    _carousselItem.LoadXml(carousselItem);
                                    var selectSingleNode = _carousselItem.SelectSingleNode("carousel-items");
                                    var carrouselItems = selectSingleNode.SelectNodes("carousel-item");
                                    foreach (XmlNode carouselItem in carrouselItems)
                                    {
                                        var _id = carouselItem.SelectSingleNode("device-id").InnerText;
                                        var _seconds = carouselItem.SelectSingleNode("show-time").InnerText;
                                        if (_seconds.Equals(string.Empty))
                                        {
                                            // An empty carousel show-time defaults to "10000"
                                            // here, a millisecond value. Non-empty times are
                                            // converted from seconds to milliseconds, as in
                                            // getCurrentDisplayed.
                                            _seconds = "10000";
                                        }
                                        else
                                        {
                                            _seconds = (int.Parse(_seconds) * 1000).ToString();
                                        }
                                        matrixStringBuilder.Append("<carrousselItem id=\"" + _id + "\" time=\"" + _seconds + "\" /> ");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }
                            matrixStringBuilder.Append("</viewItem>");
                        }
                        else if (viewItemId.Equals(ViewAndLayoutItem.HTMLBuiltinId.ToString()))
                        {
                            string weburl = "hidden";
                            // Built-in HTML items report their URL property, or "hidden" when the
                            // property is absent.
                            if (viewItem.Properties.ContainsKey(("URL")))
                            {
                                weburl = viewItem.Properties["URL"];
                            }
                            matrixStringBuilder.Append("<viewItem type=\"html\" websiteurl=\"" + weburl + "\" />");
                        }
                        else if (viewItemId.Equals(specialPlayViewItemPlugin.Id.ToString()))
                        {
                            // The five properties are read with the dictionary indexer. If any is
                            // missing, the indexer throws and the item is written as unknown by
                            // the catch below.
                            matrixStringBuilder.Append("<viewItem type=\"specialviewitem\" CameraId=\"" + viewItem.Properties["CameraId"] + "\" PreviewType=\"" + viewItem.Properties["PreviewType"] + "\" playtime=\"" + viewItem.Properties["PlayTime"] + "\"  loopSecondsBefore=\"" + viewItem.Properties["loopSecondsBefore"] + "\" loopSecondsAfter=\"" + viewItem.Properties["loopSecondsAfter"] + "\" />");
                        }
                        else if (viewItemId.Equals(smartHtml5ViewItemPlugin.Id.ToString()))
                        {
                            string weburl = "hidden";
                            string ssl_ignore_cert_errors = false.ToString();
                            string additional_header_parameters = string.Empty;
                            string content = string.Empty;
                            // Of this item's properties, only weburl is written. It is "hidden"
                            // when absent.
                            if (viewItem.Properties.ContainsKey("weburl"))
                            {
                                weburl = viewItem.Properties["weburl"];
                            }
                            matrixStringBuilder.Append("<viewItem type=\"html\" websiteurl=\"" + weburl + "\"  />");
                        }
                        else
                            matrixStringBuilder.Append("<viewItem type=\"unknown\" name=\"" + SecurityElement.Escape(viewItem.Name) + "\" id=\"" + viewItem.FQID.ObjectId.ToString() + "\"  />");
                    }
                    catch (Exception ex)
                    {
                        // A child that threw while being described is written as unknown without a
                        // name. That keeps one viewItem per child in the output.
                        matrixStringBuilder.Append("<viewItem type=\"unknown\" id=\"" + viewItem.FQID.ObjectId.ToString() + "\"  />");
                    }
                }
                matrixStringBuilder.Append("</matrixcommand>");
                matrixStringBuilder.Append("</videowallcommand>");

            }
            else
            {
                // With no view on the screen, the same systemconfig is sent with an empty
                // matrixcommand, an empty view name and Guid.Empty as view id. The receiver still
                // gets a complete document.
                matrixStringBuilder.Append("<videowallcommand>");
                matrixStringBuilder.Append("<systemconfig protocolversion=\"4.0\" isSmartRC=\"true\" isfullscreen=\"true\" keepaspect=\"true\" showheader=\"false\" showindicator=\"true\" showframerate=\"true\" showcameraname=\"true\" />");
                matrixStringBuilder.Append("<matrixcommand videolayout=\"-2\" viewname=\"\"  viewid=\"" + Guid.Empty.ToString() + "\" >");
                matrixStringBuilder.Append("</matrixcommand>");
                matrixStringBuilder.Append("</videowallcommand>");
            }
            return matrixStringBuilder.ToString();
        }
    }

} //close namespace
