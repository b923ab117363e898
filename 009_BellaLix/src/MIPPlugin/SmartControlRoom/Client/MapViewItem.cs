/*
 * Holds one map view item's whole configuration: maps and the objects placed on them, display
 * monitors, monitor options, scenarios and a set of alert ids. It also converts that configuration
 * to and from one XML layout rooted at an iteminfo element. DeserializeViewItemConfig reads that
 * layout from a string and readConfigFromFile reads it from a file. SerializeViewItemConfig writes
 * it to a string and writeCurrentConfigToFile to a file, with positions in invariant-culture form
 * so they read back the same on any machine. Both readers load maps and monitors before scenarios,
 * because a scenario keeps references to monitor and view point objects that it looks up by id in
 * the freshly loaded lists. Changes reach the owning ControlRoomViewItemManager through
 * FirePropertyChangedEvent and reach forms through the updateForm event. Alert id lists arrive
 * from AlertMessages through incomingAlertConfig, and ClearConfiguration drops map objects whose
 * ids no longer resolve on the platform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BellaLix.MIPPlugin.SmartControlRoom.MapAction;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// An instance can be built with a null manager and a null config, as doImportConfiguration
    /// does for its scratch copy. FirePropertyChangedEvent swallows the resulting
    /// NullReferenceException, but ViewID and incomingAlertConfig's event-server branch dereference
    /// the manager directly.
    /// </summary>
    public class MapViewItem
    {
        /// <summary>
        /// Owner window for the question box in doImportConfiguration. It is assigned only through
        /// MapContentHolderForm, so it stays null until a caller sets it.
        /// </summary>
        protected ControlRoomViewItemUserControl mapContentHolderForm;

        /// <summary>
        /// Scenarios as loaded from scenarioinfo elements. Each ScenarioViewMonitor inside holds
        /// references to objects in displayMonitors and in the maps' view point lists, not copies
        /// of their ids.
        /// </summary>
        protected List<ScenarioView> scenarioViews;

        /// <summary>
        /// One MapItem per mapinfo element, in document order. After a complete load, the first
        /// entry's MapIndex becomes selectedMap. Inside DeserializeViewItemConfig a local
        /// XmlNodeList of the same name hides this field, which is why that method writes
        /// this.maps.
        /// </summary>
        protected List<MapItem> maps;

        /// <summary>
        /// Plain Monitor objects for Primary, Secondary and MilestoneMatrix entries, and X_Display
        /// objects for Smart_X_Display entries. getDisplayMonitorById searches this list, so
        /// scenario loading depends on it being filled first.
        /// </summary>
        protected List<Monitor> displayMonitors;

        /// <summary>
        /// Id of the map to show. The loaders write this field directly and so raise no event; only
        /// the SelectedMap setter notifies forms.
        /// </summary>
        protected Guid selectedMap;

        /// <summary>
        /// Read and written only through IsInit; nothing in this class sets it.
        /// </summary>
        protected bool isInitialized;

        /// <summary>
        /// Ids added through addAlertConfigGuid are kept free of duplicates. incomingAlertConfig
        /// can replace the whole list with the one carried by the event, and that list is then
        /// shared with the event's sender.
        /// </summary>
        protected List<Guid> alertConfigGuids;

        /// <summary>
        /// Starts at 2, is replaced by the iconsize attribute of mapplugininfo, and is then
        /// overwritten again by each mapinfo that carries its own iconsize. A MapItem receives the
        /// value current at the moment it is built.
        /// </summary>
        private int generalMapIconSize = 2;
        /// <summary>
        /// Kept until a configuration supplies usexpcostatusapi; the setter of UseStatusAPI reports
        /// changes to the manager.
        /// </summary>
        private bool useStatusAPI = true;
        /// <summary>
        /// Read from the useconnectivity attribute, which the readers parse on its own so that a
        /// missing value does not stop the other plugin attributes.
        /// </summary>
        private bool useConnectivity = false;
        /// <summary>
        /// Default of 2500 stays until a configuration supplies xpcostatusapirequestinterval. The
        /// readers parse it in the same guarded block as usexpcostatusapi, so it is only updated
        /// when that attribute parses too.
        /// </summary>
        private int statusRequestInterval = 2500;
        /// <summary>
        /// Backing field of ShowItemLabels, written to the showitemlabels attribute. Unlike the
        /// status settings, changing it through the property asks the manager for a form update.
        /// </summary>
        private bool _ShowItemLabels = false;

        /// <summary>
        /// Raised by FireUpdateForms with this item as sender and empty EventArgs. Subscribers are
        /// the forms that redraw on map selection or after a file import.
        /// </summary>
        public event EventHandler updateForm;

        /// <summary>
        /// Manager that receives ApplyMapSettings and updateAlertGuids calls and supplies ViewID.
        /// It may be null for an item created only to read a file.
        /// </summary>
        private ControlRoomViewItemManager _viewItemManager;

        /// <summary>
        /// default(Guid), used as the "no map selected" value for selectedMap and exposed as
        /// InitGUID so callers can compare against it.
        /// </summary>
        private Guid defaultGuid = default(Guid);

        /// <summary>
        /// Starts true and is set true again by the DisplayMonitors setter and after every file
        /// import. This class never clears it; the consumer resets it through DisplayMonitorIsDirty
        /// after rebuilding its monitor windows.
        /// </summary>
        private bool displayMonitorIsDirty = true;

        /// <summary>
        /// Read from the globalmonitorinfo element together with the next two flags. Any of them
        /// keeps its current value when its attribute is absent, which for a new item is the
        /// initializer shown here.
        /// </summary>
        private bool hideUnauthorizedMonitors = false;

        /// <summary>
        /// Read from allowmonitorrellocation and exposed as AllowMonitorFormRellocation; the setter
        /// raises no change notification.
        /// </summary>
        private bool allowMonitorRellocation = true;

        /// <summary>
        /// Read from showmonitoralways; like the other monitor flags it is written back in
        /// globalmonitorinfo by both writers.
        /// </summary>
        private bool isMonitorAlwaysShown = false;

        /// <summary>
        /// Plain flag exposed through isMonitorConfigurationInProgress; no code in this class reads
        /// it.
        /// </summary>
        private bool isMonitorConfigurationInProg;

        /// <summary>
        /// Holds whatever object a caller is currently dragging; this class only stores and returns
        /// it.
        /// </summary>
        private object draggingObject = null;

        /// <summary>
        /// Set to -1 at the end of every SerializeViewItemConfig call.
        /// </summary>
        private int saveNumber = -1;

        /// <summary>
        /// Starts true and is overwritten by each incomingAlertConfig event with the event's own
        /// IsEventServerVersion value.
        /// </summary>
        private bool isEventServerVersion = true;

        /// <summary>
        /// Turned true by a reader as soon as one mapdeviceioinfo element is parsed. Neither reader
        /// sets it back to false, so only the HasDeviceIO_MapItems setter can clear it.
        /// </summary>
        private bool hasDeviceIO_MapItems = false;

        /// <summary>
        /// Same rule as hasDeviceIO_MapItems, for mapabstractiteminfo elements and
        /// HasAbstractItem_MapItems.
        /// </summary>
        private bool hasAbstractItem_MapItems = false;

        /// <summary>
        /// Collections are created here before any parsing, so a null config yields a usable empty
        /// item. When a config string is given, DeserializeViewItemConfig builds fresh maps, alert
        /// id and scenario lists of its own.
        /// </summary>
        public MapViewItem(ControlRoomViewItemManager viewItemManager, string config)
        {
            _viewItemManager = viewItemManager;

            try
            {
                // A failure to subscribe is swallowed; the item is then built normally but
                // receives no alert id updates.
                AlertMessages.Instance.incomingAlertConfigHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigHandler(incomingAlertConfig);
            }
            catch (Exception e)
            {

            }
            maps = new List<MapItem>();
            alertConfigGuids = new List<Guid>();

            // No map is selected until a configuration with at least one mapinfo element finishes
            // loading.
            selectedMap = defaultGuid;

            displayMonitors = new List<Monitor>();

            scenarioViews = new List<ScenarioView>();

            // A null config skips parsing entirely. doImportConfiguration relies on this to create
            // a blank scratch item.
            if (config != null)
            {
                DeserializeViewItemConfig(config);
            }            
        }

        /// <summary>
        /// Parses a configuration string in this order: plugin settings, alert ids, maps, global
        /// monitor options, monitors, scenarios, and finally the selected map. Every exception not
        /// caught by an inner block lands in the outer catch and silently ends the load, keeping
        /// whatever was built up to that point. No change notification is raised; callers that need
        /// one call SaveAndTransmitProperties.
        /// </summary>
        public void DeserializeViewItemConfig(string config)
        {
            // SerializeViewItemConfig locks the same object, so a string is never written while
            // these lists are being rebuilt by another thread that also uses these two methods.
            lock (this)
            {
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the string.
                    xmldoc.XmlResolver = null;
                    // Malformed XML throws here, before any list is reset, so an unreadable string
                    // leaves the current configuration untouched.
                    xmldoc.LoadXml(config);
                    var myType = Assembly.GetExecutingAssembly();
                    string version = myType.GetName().Version.ToString();

                    try
                    {
                        AlertMessages.Instance.incomingAlertConfigHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigHandler(incomingAlertConfig);
                    }
                    catch (Exception e)
                    {

                    }

                    // From here on the old maps, alert ids and scenarios are gone even if parsing
                    // fails later. displayMonitors is not reset until the monitor section is
                    // reached.
                    this.maps = new List<MapItem>();
                    alertConfigGuids = new List<Guid>();

                    // Reset so that a configuration without maps ends with no selection.
                    selectedMap = defaultGuid;

                    scenarioViews = new List<ScenarioView>();


                    // SelectSingleNode returns null when the root element has another name. The
                    // guarded block below absorbs that, but the alert id query then throws into
                    // the outer catch, leaving empty maps, alert ids and scenarios while the old
                    // monitors stay.
                    XmlNode iteminfo = xmldoc.SelectSingleNode("iteminfo");
                    try
                    {
                        // All plugin-wide settings live as attributes on this one element.
                        XmlNode mapPluginInformation = iteminfo.SelectSingleNode("mapplugininfo");
                        try
                        {
                            // A missing or non-boolean useconnectivity leaves the field unchanged
                            // without stopping the remaining reads.
                            useConnectivity = bool.Parse(mapPluginInformation.Attributes["useconnectivity"].InnerText);
                        }
                        catch (Exception e2)
                        {

                        }
                        try
                        {
                            // Parsed on its own for the same reason, so configurations without
                            // showitemlabels still load the status settings below.
                            _ShowItemLabels = bool.Parse(mapPluginInformation.Attributes["showitemlabels"].InnerText);
                        }
                        catch (Exception e3)
                        {

                        }
                        // These three are read in sequence in one guarded block. If
                        // usexpcostatusapi is absent or not "True"/"False", the interval and icon
                        // size are not read and keep their current values.
                        useStatusAPI = bool.Parse(mapPluginInformation.Attributes["usexpcostatusapi"].InnerText);
                        statusRequestInterval = int.Parse(mapPluginInformation.Attributes["xpcostatusapirequestinterval"].InnerText);
                        // Only a starting value; each mapinfo that carries iconsize replaces it
                        // before its MapItem is built.
                        generalMapIconSize = int.Parse(mapPluginInformation.Attributes["iconsize"].InnerText);
                    }
                    catch (Exception e1)
                    {

                    }

                    //Alert Configurations
                    XmlNodeList alertconfigs = iteminfo.SelectNodes("alertconfiginfo");
                    // Each alertguid must be a valid Guid string; a malformed one throws
                    // FormatException into the outer catch, ending the load before any map is
                    // parsed.
                    if (alertconfigs != null)
                    {
                        foreach (XmlNode alertguidconfig in alertconfigs)
                        {
                            // addAlertConfigGuid skips ids already present, so repeated
                            // alertconfiginfo elements add one entry.
                            addAlertConfigGuid(new Guid(alertguidconfig.Attributes["alertguid"].InnerText));
                        }
                    }

                    // This local hides the field maps for the rest of the method.
                    XmlNodeList maps = iteminfo.SelectNodes("mapinfo");
                    if (maps != null)
                    {
                        // Cameras, outputs, view points and alerts are parsed without a
                        // surrounding guard, so a bad element of those kinds ends the entire load.
                        // Nested maps, events, device outputs, abstract items and commands are
                        // each guarded, so a bad element only cuts off the rest of that one
                        // collection for this map.
                        foreach (XmlNode map in maps)
                        {
                            // Required per camera: posx, posy, camid and orientation. Any of them
                            // missing throws a NullReferenceException out to the outer catch.
                            XmlNodeList mapcams = map.SelectNodes("mapcaminfo");
                            List<MapCamera> mapcameras = new List<MapCamera>();
                            foreach (XmlNode mapcam in mapcams)
                            {                                
                                // Commas are turned into points before an invariant parse, so
                                // "12,5" from a comma-decimal writer and "12.5" from the writers
                                // here both give 12.5.
                                float posx = float.Parse(mapcam.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                float posy = float.Parse(mapcam.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                int iconx = 0, icony = 0;
                                // The path is assigned before the sizes are parsed. A camera with
                                // imgpath but no iconsize_x keeps its own path and gets size 0×0;
                                // one without imgpath keeps the default path and 0×0.
                                try
                                {
                                    imgpath = mapcam.Attributes["imgpath"].InnerText;
                                    iconx = int.Parse(mapcam.Attributes["iconsize_x"].InnerText);
                                    icony = int.Parse(mapcam.Attributes["iconsize_y"].InnerText);
                                    
                                }
                                catch (Exception e)
                                {

                                }
                                // A 0×0 size is what unreadable or absent icon sizes produce; the
                                // MapCamera receives it unchanged.
                                Size iconsize = new Size(iconx, icony);                                
                                // Cameras always get the default inactive image; no
                                // imgpath_inactive is read for them. The orientation text must
                                // parse as an integer.
                                mapcameras.Add(new MapCamera(new Guid(mapcam.Attributes["camid"].InnerText),posx, posy,iconsize, int.Parse(mapcam.Attributes["orientation"].InnerText), imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                            }

                            // Outputs need posx, posy and outid; unlike cameras they also read an
                            // inactive image path.
                            XmlNodeList mapoutputs = map.SelectNodes("mapoutinfo");
                            List<MapOutput> mapoutputlist = new List<MapOutput>();
                            foreach (XmlNode mapout in mapoutputs)
                            {
                                float posx = float.Parse(mapout.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                float posy = float.Parse(mapout.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                                int iconx = 0, icony = 0;
                                try
                                {
                                    imgpath = mapout.Attributes["imgpath"].InnerText;
                                    iconx = int.Parse(mapout.Attributes["iconsize_x"].InnerText);
                                    icony = int.Parse(mapout.Attributes["iconsize_y"].InnerText);
                                    
                                }
                                catch (Exception e)
                                {

                                }
                                // Read in its own guard, so an output whose sizes fail still keeps
                                // its stored inactive image.
                                try
                                {
                                    imgpath_inactive = mapout.Attributes["imgpath_inactive"].InnerText;
                                }
                                catch (Exception e)
                                {
                                    
                                }
                               
                                Size iconsize = new Size(iconx, icony);
                                // outid must be a valid Guid; a bad value ends the load in the
                                // outer catch.
                                mapoutputlist.Add(new MapOutput(new Guid(mapout.Attributes["outid"].InnerText), posx, posy, 
                                    iconsize,imgpath,imgpath_inactive));                                
                            }

                            // Each view point carries a list of view items, optional layout
                            // references, a display time and a view id besides its position.
                            XmlNodeList mapvps = map.SelectNodes("mapviewpointinfo");
                            List<MapViewPoint> mapvplist = new List<MapViewPoint>();
                            foreach (XmlNode mapvp in mapvps)
                            {                                
                                // Holds MapPresetCam, CarrousselViewItem and SpecialViewItem
                                // objects side by side, which is why the element type is Object.
                                List<Object> viewitems = new List<Object>();

                                // Each viewpointpresetcamera element is tried as a preset camera,
                                // then as a carousel, then as a special item; the first form that
                                // parses wins and the element is dropped if none does.
                                XmlNodeList viewitemnodeslist = mapvp.SelectNodes("viewpointpresetcamera");
                                foreach (XmlNode viewitemnode in viewitemnodeslist)
                                {
                                    

                                    // specialerror means "not a preset camera, try a carousel";
                                    // carrousselerror means "not a carousel either, try a special
                                    // item".
                                    bool specialerror = false;
                                    bool carrousselerror = false;
                                    try
                                    {
                                        // Only elements with a cameraguid attribute are preset
                                        // cameras. The writers omit cameraguid for carousels and
                                        // special items, which is what routes those to the later
                                        // stages.
                                        if (viewitemnode.Attributes["cameraguid"] != null)
                                        {
                                            Guid camguid = new Guid(viewitemnode.Attributes["cameraguid"].InnerText);
                                            System.Drawing.Color headercolor = System.Drawing.Color.Black;
                                            int c_quality = 100;
                                            // Quality defaults to 100 when cameraquality is absent
                                            // or not an integer.
                                            try
                                            {
                                                c_quality = int.Parse(viewitemnode.Attributes["cameraquality"].InnerText);
                                            }
                                            catch (Exception e)
                                            {

                                            }
                                            // Color.FromArgb throws ArgumentException when a
                                            // component is outside 0 to 255, so red="300" leaves
                                            // the header black, as does any missing component.
                                            try
                                            {
                                                int red = int.Parse(viewitemnode.Attributes["headercolor_red"].InnerText);
                                                int green = int.Parse(viewitemnode.Attributes["headercolor_green"].InnerText);
                                                int blue = int.Parse(viewitemnode.Attributes["headercolor_blue"].InnerText);
                                                headercolor = Color.FromArgb(red, green, blue);
                                            }
                                            catch (Exception e)
                                            {

                                            }
                                            // A camera is live with a loop time of 0 unless the
                                            // element says otherwise.
                                            bool live = true;
                                            int playbacklooptime = 0;
                                            try
                                            {
                                                // live="False" without playlooptime gives live false
                                                // and a loop time of 0, because live is assigned
                                                // before the loop time fails to parse.
                                                if (viewitemnode.Attributes["live"] != null)
                                                {
                                                    live = bool.Parse(viewitemnode.Attributes["live"].InnerText);
                                                    if (!live)
                                                    {
                                                        playbacklooptime = int.Parse(viewitemnode.Attributes["playlooptime"].InnerText);
                                                    }
                                                }
                                            }
                                            catch (Exception epb)
                                            {

                                            }

                                            // presetname is required. When it is missing, the
                                            // catch below sets specialerror and the element is
                                            // tried as a carousel even though it had a camera id.
                                            viewitems.Add(new MapPresetCam(camguid, viewitemnode.Attributes["presetname"].InnerText, c_quality, headercolor, live, DateTime.MinValue, playbacklooptime));
                                        }
                                        else
                                        {
                                            specialerror = true;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        specialerror = true;
                                    }

                                    // Reached for elements without cameraguid or whose preset
                                    // camera fields failed.
                                    if (specialerror)
                                    {
                                        try
                                        {
                                            List<CarrousselItem> carrousselItems = new List<CarrousselItem>();
                                            XmlNodeList carrousselItemsNodes = viewitemnode.SelectNodes("carrousselItem");
                                            // An element with no carrousselItem children is not a
                                            // carousel and moves on to the special item stage.
                                            if (carrousselItemsNodes.Count == 0)
                                            {
                                                carrousselerror = true;
                                            }
                                            else
                                            {
                                                foreach (XmlNode carrousselItemNode in carrousselItemsNodes)
                                                {
                                                    // Each child needs a Guid cameraId and an integer
                                                    // time. One bad child throws before the carousel is
                                                    // added, so the whole carousel is dropped rather
                                                    // than kept in part.
                                                    Guid camId = new Guid(carrousselItemNode.Attributes["cameraId"].InnerText);
                                                    int time = int.Parse(carrousselItemNode.Attributes["time"].InnerText);
                                                    carrousselItems.Add(new CarrousselItem(camId, time));
                                                }
                                                // The carousel is added only after every child
                                                // parsed.
                                                viewitems.Add(new CarrousselViewItem(carrousselItems));
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            carrousselerror = true;
                                        }
                                    }

                                    // Third stage: a special item needs all three attributes
                                    // below; without them the element is skipped silently and the
                                    // view point loses that slot.
                                    if (carrousselerror)
                                    {
                                        try
                                        {
                                            // Read as given; the label text becomes the
                                            // SpecialViewItem's name.
                                            string specialname = viewitemnode.Attributes["specialname"].InnerText;
                                            string specialURI = viewitemnode.Attributes["specialimageuri"].InnerText;
                                            string specialWEB_URL = viewitemnode.Attributes["specialweburl"].InnerText;
                                            SpecialViewItem specialItem = new SpecialViewItem(specialname);
                                            // Back and border colors are fixed to black here; the
                                            // file stores no colors for special items.
                                            specialItem.Backcolor = Color.Black;
                                            specialItem.BackImageUrl = specialURI;
                                            specialItem.Bordercolor = Color.Black;
                                            specialItem.WebSiteUrl = specialWEB_URL;
                                            viewitems.Add(specialItem);
                                        }
                                        catch (Exception eSI)
                                        {
                                        }
                                    }
                                }


                                // Optional reference to a system layout, looked up by its Guid
                                // through ControllerManagerExtension. An unknown or malformed id
                                // leaves the view point without one.
                                CustomViewLayout systemMonitorLayout = null;
                                try
                                {
                                    if (mapvp.Attributes["systemlayoutid"] != null)
                                    {
                                        Guid systemMonitorLayoutId = new Guid(mapvp.Attributes["systemlayoutid"].InnerText);
                                        systemMonitorLayout = ControllerManagerExtension.Instance.GetViewLayoutById(systemMonitorLayoutId);
                                    }
                                }
                                catch (Exception e)
                                {

                                }

                                CustomLayout jlMivaTorMonitorLayout = null;
                                try
                                {
                                    // Optional integer layout id. getMivaTorViewLayoutById reads
                                    // the layout list from file for every view point that has this
                                    // attribute and returns null when no ID matches.
                                    if (mapvp.Attributes["jlemonitorlayoutid"] != null)
                                    {
                                        int jlMivaTorMonitorLayoutId = int.Parse(mapvp.Attributes["jlemonitorlayoutid"].InnerText);
                                        jlMivaTorMonitorLayout = getMivaTorViewLayoutById(jlMivaTorMonitorLayoutId);
                                    }
                                }
                                catch (Exception e)
                                {

                                }
                                // posx and posy are required here and are outside any inner guard,
                                // so a view point without them ends the whole load.
                                float posx = float.Parse(mapvp.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                float posy = float.Parse(mapvp.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                int iconx = 0, icony = 0;
                                // Same order rule as for cameras: a view point with imgpath but no
                                // iconsize_x keeps its path and gets 0×0.
                                try
                                { 
                                    imgpath = mapvp.Attributes["imgpath"].InnerText;
                                    iconx = int.Parse(mapvp.Attributes["iconsize_x"].InnerText);
                                    icony = int.Parse(mapvp.Attributes["iconsize_y"].InnerText);
                                    
                                }
                                catch (Exception e)
                                {

                                }
                                Size iconsize = new Size(iconx, icony);
                                // Zero when secondstoshow is absent or not an integer.
                                int secondstoshow = 0;
                                try
                                {
                                    secondstoshow = int.Parse(mapvp.Attributes["secondstoshow"].InnerText);
                                }
                                catch (Exception e1)
                                {
                                    
                                }
                                // Guid.Empty when viewid is absent or malformed; Guid.Parse throws
                                // on either and the catch keeps the default.
                                Guid viewId = Guid.Empty;
                                try
                                {
                                    viewId = Guid.Parse(mapvp.Attributes["viewid"].InnerText);
                                }
                                catch (Exception e1)
                                {

                                }
                                // viewpointid and viewpointname are required. View points always
                                // get the default inactive image.
                                mapvplist.Add(new MapViewPoint(new Guid(mapvp.Attributes["viewpointid"].InnerText), mapvp.Attributes["viewpointname"].InnerText, viewitems, viewId,
                                    systemMonitorLayout, jlMivaTorMonitorLayout, secondstoshow, posx, posy,iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                            }

                            // Nested map icons. Any failure drops this map's remaining nested
                            // maps, writes the message below to the console and continues with
                            // events.
                            List<MapOnMap> maponmaplist = new List<MapOnMap>();                            
                            try
                            {
                                XmlNodeList maponmaps = map.SelectNodes("maponmapinfo");                                
                                foreach (XmlNode maponmap in maponmaps)
                                {
                                    float posx = float.Parse(maponmap.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    float posy = float.Parse(maponmap.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                    int iconx = 0, icony = 0;
                                    try
                                    {
                                        imgpath = maponmap.Attributes["imgpath"].InnerText;
                                        iconx = int.Parse(maponmap.Attributes["iconsize_x"].InnerText);
                                        icony = int.Parse(maponmap.Attributes["iconsize_y"].InnerText);
                                        
                                    }
                                    catch(Exception e2)
                                    {

                                    }
                                    Size iconsize = new Size(iconx, icony);
                                    // mapid names the map the icon stands for; it is stored as
                                    // given without checking that such a map exists in this
                                    // configuration.
                                    maponmaplist.Add(new MapOnMap(new Guid(maponmap.Attributes["mapid"].InnerText), posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                                }
                            }
                            catch(Exception e)
                            {
                                // Printed both when the element kind is absent and when one entry
                                // fails to parse; the load continues either way.
                                Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No map in map informations found!");
                            }

                            // Event icons follow the nested map pattern; eventid must be a valid
                            // Guid.
                            List<MapEvent> mapeventlist = new List<MapEvent>();
                            try
                            {
                                XmlNodeList mapevents = map.SelectNodes("mapeventinfo");
                                foreach (XmlNode mapevent in mapevents)
                                {
                                    float posx = float.Parse(mapevent.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    float posy = float.Parse(mapevent.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                    int iconx = 0, icony = 0;
                                    try
                                    {
                                        imgpath = mapevent.Attributes["imgpath"].InnerText;
                                        iconx = int.Parse(mapevent.Attributes["iconsize_x"].InnerText);
                                        icony = int.Parse(mapevent.Attributes["iconsize_y"].InnerText);
                                        
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    Size iconsize = new Size(iconx, icony);
                                    mapeventlist.Add(new MapEvent(new Guid(mapevent.Attributes["eventid"].InnerText), posx, posy,iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));                                    
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No event informations found!");
                            }

                            // Device I/O outputs are identified by objectid and are resolved to
                            // platform items while loading.
                            List<MapDeviceIOOutput> mapDeviceIOOutputlist = new List<MapDeviceIOOutput>();
                            try
                            {
                                XmlNodeList mapDeviceIOOutputs = map.SelectNodes("mapdeviceioinfo");
                                foreach (XmlNode mapDeviceIOOutput in mapDeviceIOOutputs)
                                {
                                    float posx = float.Parse(mapDeviceIOOutput.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    float posy = float.Parse(mapDeviceIOOutput.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                    int iconx = 0, icony = 0;
                                    try
                                    {
                                        imgpath = mapDeviceIOOutput.Attributes["imgpath"].InnerText;
                                        iconx = int.Parse(mapDeviceIOOutput.Attributes["iconsize_x"].InnerText);
                                        icony = int.Parse(mapDeviceIOOutput.Attributes["iconsize_y"].InnerText);

                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    Size iconsize = new Size(iconx, icony);
                                    MapDeviceIOOutput deviceIO_mapped_Output = new MapDeviceIOOutput(new Guid(mapDeviceIOOutput.Attributes["objectid"].InnerText), posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);

                                    // The lookup can return null, for example when the device is
                                    // not known. The output is still added with a null
                                    // OutputObject; ClearConfiguration retries the lookup and
                                    // removes it if it still fails.
                                    VideoOS.Platform.Item mapped_IObyID =SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, deviceIO_mapped_Output.MapItemObjectId);
                                    deviceIO_mapped_Output.OutputObject = mapped_IObyID;

                                    mapDeviceIOOutputlist.Add(deviceIO_mapped_Output);
                                    // Set as soon as one output is added, even if a later output
                                    // fails and ends this collection.
                                    hasDeviceIO_MapItems = true;
                                }
                            }
                            catch (Exception e)
                            {

                            }

                            // Abstract items follow the device I/O pattern, resolved through
                            // GetAbstractItembyId.
                            List<MapAbstractItem> mapAbstractItemlist = new List<MapAbstractItem>();
                            try
                            {
                                XmlNodeList mapAbstractItems = map.SelectNodes("mapabstractiteminfo");
                                foreach (XmlNode mapAbstractItem in mapAbstractItems)
                                {
                                    float posx = float.Parse(mapAbstractItem.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    float posy = float.Parse(mapAbstractItem.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                    int iconx = 0, icony = 0;
                                    try
                                    {
                                        imgpath = mapAbstractItem.Attributes["imgpath"].InnerText;
                                        iconx = int.Parse(mapAbstractItem.Attributes["iconsize_x"].InnerText);
                                        icony = int.Parse(mapAbstractItem.Attributes["iconsize_y"].InnerText);

                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    Size iconsize = new Size(iconx, icony);
                                    MapAbstractItem abstractitem_mapped_Output = new MapAbstractItem(new Guid(mapAbstractItem.Attributes["objectid"].InnerText), posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);

                                    VideoOS.Platform.Item mapped_AbstractItembyID = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, abstractitem_mapped_Output.MapItemObjectId);
                                    // A null result is stored as is; ClearConfiguration later
                                    // retries and removes items that stay unresolved.
                                    abstractitem_mapped_Output.AbstractItemObject = mapped_AbstractItembyID;

                                    mapAbstractItemlist.Add(abstractitem_mapped_Output);
                                    hasAbstractItem_MapItems = true;
                                }
                            }
                            catch (Exception e)
                            {

                            }

                            // Alerts are not guarded, so a missing posx, posy or alertid ends the
                            // whole load.
                            XmlNodeList mapalerts = map.SelectNodes("mapalertinfo");
                            List<MapAlert> mapalertslist = new List<MapAlert>();
                            foreach (XmlNode mapalert in mapalerts)
                            {
                                float posx = float.Parse(mapalert.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                float posy = float.Parse(mapalert.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                                int iconx = 0, icony = 0;
                                // imgpath_inactive is read last in this block. An alert without
                                // icon sizes therefore keeps the default inactive image even when
                                // the file stores one.
                                try
                                {
                                    imgpath = mapalert.Attributes["imgpath"].InnerText;
                                    iconx = int.Parse(mapalert.Attributes["iconsize_x"].InnerText);
                                    icony = int.Parse(mapalert.Attributes["iconsize_y"].InnerText);
                                    imgpath_inactive = mapalert.Attributes["imgpath_inactive"].InnerText;
                                }
                                catch (Exception e)
                                {

                                }
                                Size iconsize = new Size(iconx, icony);
                                mapalertslist.Add(new MapAlert(new Guid(mapalert.Attributes["alertid"].InnerText), posx, posy, iconsize,0,imgpath,imgpath_inactive));
                            }

                            // A map with iconsize sets the shared size for itself and for
                            // following maps without one. With plugin iconsize 2, map A iconsize 4
                            // and map B without it, A and B are both built with 4.
                            try
                            {
                                generalMapIconSize = int.Parse(map.Attributes["iconsize"].InnerText);
                            }
                            catch(Exception e1)
                            {
                                // Printed when a map has no iconsize; the map then uses the size
                                // left by the plugin element or by the previous map.
                                Console.WriteLine("Previous SmartMap 2.5 version! Automatic config upgrade");
                            }

                            // Command icons. Any failure drops this map's remaining commands.
                            List<MapCMD> mapCMDlist = new List<MapCMD>();
                            try
                            {
                                XmlNodeList mapcmds = map.SelectNodes("mapcmdinfo");                                
                                foreach (XmlNode mapcmd in mapcmds)
                                {
                                    float posx = float.Parse(mapcmd.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    float posy = float.Parse(mapcmd.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                                    string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                                    int iconx = 0, icony = 0;
                                    try
                                    {
                                        imgpath = mapcmd.Attributes["imgpath"].InnerText;
                                        iconx = int.Parse(mapcmd.Attributes["iconsize_x"].InnerText);
                                        icony = int.Parse(mapcmd.Attributes["iconsize_y"].InnerText);
                                        imgpath_inactive = mapcmd.Attributes["imgpath_inactive"].InnerText;
                                    }
                                    catch (Exception e)
                                    {

                                    }

                                    // Defaults used when command attributes are absent. They are
                                    // read below in a single guarded block, so every attribute
                                    // after the first missing one keeps its default too.
                                    string cmdname = "";
                                    int cmdprotocol = 1;

                                    string cmdip = "127.0.0.1";
                                    int cmdport = 80;
                                    string cmdstring = "<command ASCII string>";

                                    

                                    int cmdtimertime = -1;

                                    string cmdelapsedstring = "<command ASCII string after timer elapsed>";

                                    string cmdurl="http://127.0.0.1/doSomething.cgi";
                                    string cmdelapsedurl = "http://127.0.0.1/doAnythingElse.cgi";
                                    try {
                                        // Read in this fixed order. A file with cmdname and
                                        // cmdprotocol but no cmddestip keeps the loopback address,
                                        // port 80, both placeholder strings, the timer value -1
                                        // and both placeholder URLs.
                                        cmdname = mapcmd.Attributes["cmdname"].InnerText;
                                        cmdprotocol = int.Parse(mapcmd.Attributes["cmdprotocol"].InnerText);
                                        cmdip = mapcmd.Attributes["cmddestip"].InnerText;
                                        cmdport = int.Parse(mapcmd.Attributes["cmddestport"].InnerText);
                                        cmdstring = mapcmd.Attributes["cmdstring"].InnerText;
                                        cmdtimertime = int.Parse(mapcmd.Attributes["cmdtimertime"].InnerText);
                                        cmdelapsedstring = mapcmd.Attributes["cmdelapsedstring"].InnerText;

                                        cmdurl = mapcmd.Attributes["cmdurl"].InnerText;
                                        cmdelapsedurl = mapcmd.Attributes["cmdelapsedurl"].InnerText;
                                    }
                                    catch(Exception e)
                                    {

                                    }

                                    Size iconsize = new Size(iconx, icony);
                                    
                                    // cmdid is required and outside the inner guard, so a command
                                    // without it ends this map's command list.
                                    mapCMDlist.Add(new MapCMD(new Guid(mapcmd.Attributes["cmdid"].InnerText), cmdname, cmdprotocol, cmdip,
                                        cmdport, cmdstring,cmdtimertime, cmdelapsedstring, cmdurl, cmdelapsedurl, posx, posy, iconsize, imgpath, imgpath_inactive));
                                }
                            }
                            catch(Exception e)
                            {
                                Console.WriteLine("MapCMD not implemented in previous Version... will been upgraded on next properties save!");
                            }


                            // mapindex, mapname and mapdirectory are required; the MapItem
                            // receives the icon size in effect after this map's own iconsize was
                            // applied.
                            this.maps.Add(new MapItem(new Guid(map.Attributes["mapindex"].InnerText),
                                map.Attributes["mapname"].InnerText, map.Attributes["mapdirectory"].InnerText, mapcameras, mapoutputlist, mapvplist, mapalertslist, maponmaplist, mapeventlist, generalMapIconSize, mapCMDlist, mapDeviceIOOutputlist, mapAbstractItemlist));                            
                        }
                        // Global monitor options are read once, after all maps.
                        try
                        {
                            XmlNode monitorconfigNode = iteminfo.SelectSingleNode("globalmonitorinfo");                            
                            // hideunauthorized is required for this block. Without it, the two
                            // optional flags below are not read either and all three keep their
                            // current values.
                            hideUnauthorizedMonitors = bool.Parse(monitorconfigNode.Attributes["hideunauthorized"].InnerText);
                            try
                            {
                                allowMonitorRellocation = bool.Parse(monitorconfigNode.Attributes["allowmonitorrellocation"].InnerText);
                            }
                            catch(Exception e)
                            {
                                
                            }
                            try
                            {
                                isMonitorAlwaysShown = bool.Parse(monitorconfigNode.Attributes["showmonitoralways"].InnerText);
                            }
                            catch(Exception e)
                            {
                            
                            }
                        }
                        catch(Exception e)
                        {
                            
                        }

                        try
                        {
                            // The old monitor list is replaced by a new one here. Monitors parsed
                            // before a failing entry stay in the new list, and entries after it
                            // are lost.
                            displayMonitors = new List<Monitor>();
                            XmlNodeList monitorconfignodes = iteminfo.SelectNodes("monitorinfo");
                            foreach (XmlNode monitorconfignode in monitorconfignodes)
                            {
                                // Any type string that matches none of the cases below, including
                                // an empty one, is treated as Primary.
                                Monitor.DisplayType type = Monitor.DisplayType.Primary;
                                string typeString = monitorconfignode.Attributes["type"].InnerText;
                                // Compared case-insensitively with the enum name, which is what
                                // the writers store through Type.ToString(); "SECONDARY" and
                                // "secondary" both select Secondary.
                                if (typeString.ToLower().Equals(Monitor.DisplayType.Secondary.ToString().ToLower()))
                                {
                                    type = Monitor.DisplayType.Secondary;
                                }
                                else if (typeString.ToLower().Equals(Monitor.DisplayType.MilestoneMatrix.ToString().ToLower()))
                                {
                                    type = Monitor.DisplayType.MilestoneMatrix;
                                }
                                else if (typeString.ToLower().Equals(Monitor.DisplayType.Smart_X_Display.ToString().ToLower()))
                                {
                                    type = Monitor.DisplayType.Smart_X_Display;
                                }
                                else if (typeString.ToLower().Equals("mivatordisplay"))
                                {
                                    type = Monitor.DisplayType.Smart_X_Display;
                                }
                                // name, id and index are required; a missing one ends monitor
                                // parsing for this and all later entries.
                                string name = monitorconfignode.Attributes["name"].InnerText;
                                Guid id = new Guid(monitorconfignode.Attributes["id"].InnerText);
                                int screenindex = int.Parse(monitorconfignode.Attributes["index"].InnerText);
                                int screenrow = 0;
                                try
                                {
                                    // Defaults to row 0.
                                    screenrow = int.Parse(monitorconfignode.Attributes["indexrow"].InnerText);
                                }
                                catch (Exception e)
                                {

                                }
                                // When systemscreenindex is absent or malformed, it takes the
                                // column index: index="2" without systemscreenindex gives 2.
                                int systemscreenindex = -1;
                                try
                                {
                                    systemscreenindex = int.Parse(monitorconfignode.Attributes["systemscreenindex"].InnerText);
                                }
                                catch (Exception e)
                                {
                                    systemscreenindex = screenindex;
                                }
                                // visible is required and must parse as a boolean.
                                bool visible = bool.Parse(monitorconfignode.Attributes["visible"].InnerText);
                                switch (type)
                                {
                                    case Monitor.DisplayType.Primary:
                                    case Monitor.DisplayType.Secondary:
                                    case Monitor.DisplayType.MilestoneMatrix:
                                        // Primary, Secondary and MilestoneMatrix share the plain
                                        // Monitor type and carry no network settings.
                                        Monitor display = new Monitor(type, name, id, systemscreenindex, screenindex,screenrow, visible);
                                        displayMonitors.Add(display);
                                        break;
                                    case Monitor.DisplayType.Smart_X_Display:
                                        // Smart_X_Display entries need monitorip and monitorport;
                                        // without them monitor parsing stops here, keeping the
                                        // monitors already read.
                                        string monitoror_ip = monitorconfignode.Attributes["monitorip"].InnerText;
                                        int monitoror_port = int.Parse(monitorconfignode.Attributes["monitorport"].InnerText);
                                        bool monitororIsSmartRC = false;
                                        try
                                        {
                                            monitororIsSmartRC = bool.Parse(monitorconfignode.Attributes["isSmartRC"].InnerText);
                                        }
                                        catch(Exception e1)
                                        {
                                            
                                        }
                                        bool monitororIsSSL = false;
                                        try
                                        {
                                            monitororIsSSL = bool.Parse(monitorconfignode.Attributes["isssl"].InnerText);
                                        }
                                        catch (Exception e1)
                                        {

                                        }
                                        // Authentication settings are optional. An absent useauth
                                        // means false, and absent user or pass means an empty
                                        // string.
                                        bool useAuthentication = false;
                                        try
                                        {
                                            if (monitorconfignode.Attributes["useauth"] != null)
                                            {
                                                useAuthentication = bool.Parse(monitorconfignode.Attributes["useauth"].InnerText);
                                            }
                                        }
                                        catch (Exception e)
                                        {

                                        }
                                        string monitororUser = string.Empty;
                                        try
                                        {
                                            if (monitorconfignode.Attributes["user"] != null)
                                            {
                                                monitororUser = monitorconfignode.Attributes["user"].InnerText;
                                            }
                                        }
                                        catch (Exception e)
                                        {

                                        }
                                        string monitororPassword = string.Empty;
                                        try
                                        {
                                            if (monitorconfignode.Attributes["pass"] != null)
                                            {
                                                monitororPassword = monitorconfignode.Attributes["pass"].InnerText;
                                            }
                                        }
                                        catch (Exception e)
                                        {

                                        }

                                        X_Display xdisplay = new X_Display(type, name, id, systemscreenindex, screenindex,screenrow, visible,
                                            monitoror_ip, monitoror_port, monitororIsSmartRC, monitororIsSSL,useAuthentication,monitororUser, monitororPassword);
                                        try
                                        {
                                            // The nine display flags below are required as a
                                            // group. The first one missing stops the rest, which
                                            // keep whatever the X_Display constructor set. The two
                                            // flags after them are applied only when present.
                                            xdisplay.AllowShowHeader = bool.Parse(monitorconfignode.Attributes["allowshowheader"].InnerText);
                                            xdisplay.AllowShowCameraName = bool.Parse(monitorconfignode.Attributes["allowshowcameraname"].InnerText);
                                            xdisplay.AllowShowFramerate = bool.Parse(monitorconfignode.Attributes["allowshowframerate"].InnerText);
                                            xdisplay.AllowShowIndcator = bool.Parse(monitorconfignode.Attributes["allowshowindicator"].InnerText);
                                            xdisplay.AllowSwitchFullScreen = bool.Parse(monitorconfignode.Attributes["allowswitchfullscreen"].InnerText);
                                            xdisplay.AllowSwitchKeepAspect = bool.Parse(monitorconfignode.Attributes["allowswitchaspect"].InnerText);
                                            xdisplay.AllowSwitchBorder = bool.Parse(monitorconfignode.Attributes["allowswitchborder"].InnerText);
                                            xdisplay.AllowAudioOnOff = bool.Parse(monitorconfignode.Attributes["allowswitchaudio"].InnerText);
                                            xdisplay.PlaybackShiftDefault = int.Parse(monitorconfignode.Attributes["allowshiftplayback"].InnerText);
                                            // Checked for null so files without these two
                                            // attributes still load the flags read before them.
                                            if (monitorconfignode.Attributes["allowmousecontrol"] != null)
                                            {
                                                xdisplay.AllowMouseControl = bool.Parse(monitorconfignode.Attributes["allowmousecontrol"].InnerText);
                                            }
                                            if (monitorconfignode.Attributes["allowremoteview"] != null)
                                            {
                                                xdisplay.AllowRemoteView = bool.Parse(monitorconfignode.Attributes["allowremoteview"].InnerText);
                                            }
                                        }
                                        catch (Exception e)
                                        {

                                        }
                                        // The display is added even when some of its flags could
                                        // not be read.
                                        displayMonitors.Add(xdisplay);
                                        break;
                                }
                            }                            
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No Monitor informations founc!");
                        }

                        // Scenarios must be parsed after maps and monitors, whatever their order
                        // in the file, because each scenario monitor is resolved by id against
                        // those lists.
                        try
                        {
                            XmlNodeList scenarioconfignodes = iteminfo.SelectNodes("scenarioinfo");
                            if (scenarioconfignodes != null)
                            {
                                foreach (XmlNode scenarioconfignode in scenarioconfignodes)
                                {
                                    // Default text used when scenariodesc is absent.
                                    string description = "No description!";
                                    try
                                    {
                                        description = scenarioconfignode.Attributes["scenariodesc"].InnerText;
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    // scenarioid, scenarioname and mapid are required. A failure
                                    // ends scenario parsing for this and all later scenarios,
                                    // keeping the ones already added.
                                    Guid guid = new Guid(scenarioconfignode.Attributes["scenarioid"].InnerText);
                                    string name = scenarioconfignode.Attributes["scenarioname"].InnerText;
                                    Guid mapguid = new Guid(scenarioconfignode.Attributes["mapid"].InnerText);
                                    List<ScenarioViewMonitor> scenarioviewlist = new List<ScenarioViewMonitor>();
                                    // A scenario is manual unless stated otherwise. If
                                    // ismanualscenario is absent, the block stops before reading
                                    // alarmid, so the alarm id stays Guid.Empty.
                                    bool isManualScenario = true;
                                    Guid alarmguid = Guid.Empty;
                                    try
                                    {
                                        // Any value other than "true" in any letter case makes the
                                        // scenario automatic, so "False", "no" and "" all give
                                        // false.
                                        if (!scenarioconfignode.Attributes["ismanualscenario"].InnerText.ToLower().Equals("true"))
                                        {
                                            isManualScenario = false;
                                        }
                                        alarmguid = new Guid(scenarioconfignode.Attributes["alarmid"].InnerText);
                                    }
                                    catch (Exception e)
                                    {

                                    }

                                    bool wrongAlarmConfig = false;
                                    string alarmString = alarmguid.ToString();
                                    Guid emptyGuid = Guid.Empty;
                                    // An automatic scenario with no alarm id is not loaded at all.
                                    // ismanualscenario="False" with alarmid absent or all zeros is
                                    // skipped, while the same scenario marked manual is kept.
                                    if (alarmString.Equals(emptyGuid.ToString()) && !isManualScenario)
                                    {
                                        wrongAlarmConfig = true;
                                    }
                                    
                                    if (!wrongAlarmConfig)
                                    {
                                        // Each scenariomonitorinfo links a monitor id and a view
                                        // point id, plus an optional preset camera.
                                        XmlNodeList scenariomonitors = scenarioconfignode.SelectNodes("scenariomonitorinfo");
                                        if (scenarioviewlist != null)
                                        {
                                            foreach (XmlNode mapcam in scenariomonitors)
                                            {
                                                // Both ids are required. A malformed one ends
                                                // scenario parsing in the surrounding guard.
                                                Guid monitorId = new Guid(mapcam.Attributes["scenariomonitorid"].InnerText);
                                                Guid viewPointId = new Guid(mapcam.Attributes["scenarioviewpointid"].InnerText);
                                                Guid presetguid = Guid.Empty;
                                                string presetname = "";
                                                // Preset id and name default to Guid.Empty and an
                                                // empty name when absent.
                                                try
                                                {
                                                    presetguid = new Guid(mapcam.Attributes["scenariopresetcamid"].InnerText);
                                                    presetname = mapcam.Attributes["scenariopresetname"].InnerText;
                                                }
                                                catch (Exception e)
                                                {

                                                }
                                                // getDisplayMonitorById returns null for an unknown
                                                // id and the link is then dropped. getViewPointById
                                                // returns a new MapViewPoint instead of null when no
                                                // view point matches.
                                                Monitor monitor = getDisplayMonitorById(monitorId);
                                                MapViewPoint viewPoint = getViewPointById(viewPointId);
                                                // The preset is rebuilt with fixed quality 100, a
                                                // black header, live view and a loop time of 0; only
                                                // its id and name come from the file.
                                                MapPresetCam emergencyPreset = new MapPresetCam(presetguid, presetname, 100, Color.Black, true, DateTime.MinValue, 0);
                                                if (monitor != null && viewPoint.ViewPointId != null)
                                                {
                                                    ScenarioViewMonitor scenarioViewMonitor = new ScenarioViewMonitor(monitor, viewPoint, emergencyPreset);
                                                    scenarioviewlist.Add(scenarioViewMonitor);
                                                }
                                            }
                                        }
                                        // A scenario is added even if all of its monitor links
                                        // were dropped.
                                        ScenarioView scenarioView = new ScenarioView(guid, name, isManualScenario, alarmguid, description, scenarioviewlist, mapguid);
                                        scenarioViews.Add(scenarioView);
                                    }
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Readed a legacy configuration... < Vers. 2.0 --> No Scenario information found!");
                        }
                    }
                    // Reached only when parsing got this far without an uncaught exception; the
                    // first map in document order becomes the selected one.
                    if (this.maps.Count > 0)
                    {
                        selectedMap = this.maps[0].MapIndex;
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Writes the current configuration in the layout both readers parse and returns it as a
        /// string. It writes nothing else, raises no event and swallows failures only in the blocks
        /// marked below.
        /// </summary>
        public string SerializeViewItemConfig()
        {
            // The StringWriter outlives the XmlWriter, so its text can be read after the XmlWriter
            // is disposed.
            using (StringWriter _textWriter = new StringWriter())
            {
                using (XmlWriter _xmlWriter = XmlWriter.Create(_textWriter))
                {
                    // Same lock as DeserializeViewItemConfig, held while every list is walked.
                    lock (this)
                    {
                        // Both readers select this root by name; writing another name would make
                        // them read nothing.
                        _xmlWriter.WriteStartElement("iteminfo");

                        _xmlWriter.WriteStartElement("mapplugininfo");
                        // After a load this is the icon size of the last map that had one, not
                        // necessarily the plugin-level value from the file.
                        _xmlWriter.WriteAttributeString("iconsize", generalMapIconSize.ToString() + "");
                        // The attribute names are the ones the readers look up; renaming any of
                        // them means older strings no longer supply that setting.
                        _xmlWriter.WriteAttributeString("usexpcostatusapi", useStatusAPI.ToString());
                        _xmlWriter.WriteAttributeString("xpcostatusapirequestinterval", statusRequestInterval.ToString());
                        _xmlWriter.WriteAttributeString("useconnectivity", useConnectivity.ToString());
                        _xmlWriter.WriteAttributeString("showitemlabels", _ShowItemLabels.ToString());
                        _xmlWriter.WriteEndElement();

                        // Written before maps, but the readers do not depend on element order
                        // because they select by name.
                        if (alertConfigGuids != null)
                        {
                            foreach (Guid alertguid in alertConfigGuids)
                            {
                                _xmlWriter.WriteStartElement("alertconfiginfo");
                                _xmlWriter.WriteAttributeString("alertguid", alertguid.ToString());
                                _xmlWriter.WriteEndElement();
                            }
                        }

                        // Any exception while writing scenarios is swallowed, and the remaining
                        // sections are still written.
                        try
                        {
                            foreach (ScenarioView scenario in scenarioViews)
                            {
                                _xmlWriter.WriteStartElement("scenarioinfo");
                                _xmlWriter.WriteAttributeString("scenarioid", scenario.ScenarioViewId.ToString());
                                _xmlWriter.WriteAttributeString("mapid", scenario.MapId.ToString());
                                _xmlWriter.WriteAttributeString("scenariodesc", scenario.ScenarioDescription);
                                _xmlWriter.WriteAttributeString("scenarioname", scenario.ScenarioName);
                                _xmlWriter.WriteAttributeString("ismanualscenario", scenario.IsManualScenario.ToString());
                                // Written as a Guid string even for manual scenarios; the reader
                                // skips an automatic scenario whose alarm id comes back empty.
                                _xmlWriter.WriteAttributeString("alarmid", scenario.AlarmGuid.ToString());
                                foreach (ScenarioViewMonitor monitorscenario in scenario.ScenarioViewMonitors)
                                {
                                    _xmlWriter.WriteStartElement("scenariomonitorinfo");
                                    // Links are stored by id only. The reader resolves them back
                                    // to the monitor and view point objects loaded from the same
                                    // string.
                                    _xmlWriter.WriteAttributeString("scenariomonitorid", monitorscenario.ScenarioMonitor.Id.ToString());
                                    _xmlWriter.WriteAttributeString("scenarioviewpointid", monitorscenario.ScenarioViewPoint.ViewPointId.ToString());
                                    _xmlWriter.WriteAttributeString("scenariopresetcamid", monitorscenario.MapPresetCamera.CameraGuid.ToString());
                                    _xmlWriter.WriteAttributeString("scenariopresetname", monitorscenario.MapPresetCamera.PresetName);
                                    _xmlWriter.WriteEndElement();
                                }
                                _xmlWriter.WriteEndElement();
                            }
                        }

                        catch (Exception e)
                        {

                        }

                        // The three monitor flags share one element, matching the reader's single
                        // lookup.
                        try
                        {
                            _xmlWriter.WriteStartElement("globalmonitorinfo");
                            _xmlWriter.WriteAttributeString("hideunauthorized", hideUnauthorizedMonitors.ToString());
                            _xmlWriter.WriteAttributeString("allowmonitorrellocation", allowMonitorRellocation.ToString());
                            _xmlWriter.WriteAttributeString("showmonitoralways", isMonitorAlwaysShown.ToString());
                            _xmlWriter.WriteEndElement();
                        }
                        catch(Exception e)
                        {
                            
                        }

                        // Every monitor is written, visible or not, with Type.ToString() as the
                        // type name the reader compares case-insensitively.
                        foreach (Monitor monitor in displayMonitors)
                        {
                            _xmlWriter.WriteStartElement("monitorinfo");
                            _xmlWriter.WriteAttributeString("type", monitor.Type.ToString());
                            _xmlWriter.WriteAttributeString("name", monitor.Name);
                            _xmlWriter.WriteAttributeString("id", monitor.Id.ToString());
                            _xmlWriter.WriteAttributeString("systemscreenindex", monitor.SystemScreenIndex.ToString());
                            // MonitorIndexColumn is stored under index and MonitorIndexRow under
                            // indexrow, the names the reader turns back into column and row.
                            _xmlWriter.WriteAttributeString("index", monitor.MonitorIndexColumn.ToString());
                            _xmlWriter.WriteAttributeString("indexrow", monitor.MonitorIndexRow.ToString());
                            _xmlWriter.WriteAttributeString("visible", monitor.MonitorVisibleGlobal.ToString());
                            // The extra network and display attributes are written only for
                            // Smart_X_Display entries, which the reader builds as X_Display.
                            if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                            {
                                X_Display xmonitor = monitor as X_Display;
                                _xmlWriter.WriteAttributeString("monitorip", xmonitor.MonitorIp);
                                _xmlWriter.WriteAttributeString("monitorport", xmonitor.MonitorPort.ToString());
                                _xmlWriter.WriteAttributeString("isSmartRC", xmonitor.IsSmartRC.ToString());
                                _xmlWriter.WriteAttributeString("isssl", xmonitor.IsSSL.ToString());
                                _xmlWriter.WriteAttributeString("useauth", xmonitor.UseAuthentication.ToString());
                                // User name and password are written as plain attribute text, the
                                // form the reader expects.
                                _xmlWriter.WriteAttributeString("user", xmonitor.User);
                                _xmlWriter.WriteAttributeString("pass", xmonitor.Password);
                                // The display flags are written in one guarded block, mirroring
                                // the reader that reads them as one group.
                                try
                                {
                                    _xmlWriter.WriteAttributeString("allowshowheader", xmonitor.AllowShowHeader.ToString());
                                    _xmlWriter.WriteAttributeString("allowshowcameraname", xmonitor.AllowShowCameraName.ToString());
                                    _xmlWriter.WriteAttributeString("allowshowframerate", xmonitor.AllowShowFramerate.ToString());
                                    _xmlWriter.WriteAttributeString("allowshowindicator", xmonitor.AllowShowIndcator.ToString());
                                    _xmlWriter.WriteAttributeString("allowswitchfullscreen", xmonitor.AllowSwitchFullScreen.ToString());
                                    _xmlWriter.WriteAttributeString("allowswitchaspect", xmonitor.AllowSwitchKeepAspect.ToString());
                                    _xmlWriter.WriteAttributeString("allowswitchborder", xmonitor.AllowSwitchBorder.ToString());
                                    _xmlWriter.WriteAttributeString("allowswitchaudio", xmonitor.AllowAudioOnOff.ToString());
                                    _xmlWriter.WriteAttributeString("allowshiftplayback", xmonitor.PlaybackShiftDefault.ToString());
                                    _xmlWriter.WriteAttributeString("allowmousecontrol", xmonitor.AllowMouseControl.ToString());
                                    _xmlWriter.WriteAttributeString("allowremoteview", xmonitor.AllowRemoteView.ToString());
                                }
                                catch (Exception e)
                                {

                                }                                
                            }
                            _xmlWriter.WriteEndElement();
                        }

                        // Each map writes its own iconsize so that reading restores per-map sizes.
                        if (maps != null)
                        {
                            foreach (MapItem map in maps)
                            {
                                _xmlWriter.WriteStartElement("mapinfo");
                                _xmlWriter.WriteAttributeString("iconsize", map.MapIconSize.ToString());
                                _xmlWriter.WriteAttributeString("mapindex", map.MapIndex.ToString());
                                _xmlWriter.WriteAttributeString("mapname", map.MapName.ToString());
                                _xmlWriter.WriteAttributeString("mapdirectory", map.MapDirectory.ToString());

                                foreach (MapCamera mapcam in map.MapCameras)
                                {
                                    // Invariant formatting writes a point as decimal separator,
                                    // e.g. 12.5, which the reader parses the same way on any
                                    // culture.
                                    string posx = mapcam.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapcam.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapcaminfo");
                                    _xmlWriter.WriteAttributeString("camid", mapcam.CameraId.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    // orientation is written unguarded because both readers
                                    // require it.
                                    _xmlWriter.WriteAttributeString("orientation", mapcam.Orientation.ToString());
                                    try
                                    {
                                        // Icon attributes are guarded as a block; if one fails,
                                        // the element simply lacks the later ones and the reader
                                        // falls back to defaults.
                                        _xmlWriter.WriteAttributeString("imgpath", mapcam.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapcam.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapcam.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapOutput mapout in map.MapOutputs)
                                {
                                    string posx = mapout.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapout.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapoutinfo");
                                    _xmlWriter.WriteAttributeString("outid", mapout.OutputID.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", mapout.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapout.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapout.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    try
                                    {
                                        // Outputs also store their inactive image path, which the
                                        // reader reads in a separate guard.
                                        _xmlWriter.WriteAttributeString("imgpath_inactive", mapout.IconImagePath_inactive);                                        
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapViewPoint mapvp in map.MapViewPoints)
                                {
                                    _xmlWriter.WriteStartElement("mapviewpointinfo");
                                    _xmlWriter.WriteAttributeString("viewpointid", mapvp.ViewPointId.ToString());
                                    _xmlWriter.WriteAttributeString("viewpointname", mapvp.ViewPointName.ToString());
                                    // Layout references are written only when set, matching the
                                    // reader's null checks on these attributes.
                                    if (mapvp.SystemMonitorLayout != null)
                                    {
                                        _xmlWriter.WriteAttributeString("systemlayoutid", mapvp.SystemMonitorLayout.Id.ToString());
                                    }
                                    if (mapvp.JohnLayMonitorLayout != null)
                                    {
                                        // The integer ID of the layout is stored, which the reader
                                        // looks up again with getMivaTorViewLayoutById.
                                        _xmlWriter.WriteAttributeString("jlemonitorlayoutid", mapvp.JohnLayMonitorLayout.ID.ToString());
                                    }
                                    string posx = mapvp.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapvp.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", mapvp.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapvp.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapvp.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("secondstoshow", mapvp.SecondsToShow.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("viewid", mapvp.ViewId.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    // Each view item becomes one viewpointpresetcamera element
                                    // whose content depends on its exact runtime type.
                                    foreach (object viewitem in mapvp.ViewPointItem)
                                    {
                                        _xmlWriter.WriteStartElement("viewpointpresetcamera");
                                        // Exact type comparison, not is: an object of any other
                                        // type, including a subclass, produces an empty element
                                        // that all three reader stages reject.
                                        if (viewitem.GetType() == typeof(MapPresetCam))
                                        {
                                            _xmlWriter.WriteAttributeString("cameraguid", (viewitem as MapPresetCam).CameraGuid.ToString());
                                            _xmlWriter.WriteAttributeString("presetname", (viewitem as MapPresetCam).PresetName.ToString());
                                            _xmlWriter.WriteAttributeString("cameraquality", (viewitem as MapPresetCam).Quality.ToString());
                                            _xmlWriter.WriteAttributeString("headercolor_red", (viewitem as MapPresetCam).HeaderColor.R.ToString());
                                            _xmlWriter.WriteAttributeString("headercolor_green", (viewitem as MapPresetCam).HeaderColor.G.ToString());
                                            _xmlWriter.WriteAttributeString("headercolor_blue", (viewitem as MapPresetCam).HeaderColor.B.ToString());
                                            _xmlWriter.WriteAttributeString("live", (viewitem as MapPresetCam).IsLiveView.ToString());
                                            _xmlWriter.WriteAttributeString("playlooptime", (viewitem as MapPresetCam).PlaybackLoopTime.ToString());
                                        }
                                        else if (viewitem.GetType() == typeof(CarrousselViewItem))
                                        {
                                            CarrousselViewItem carroussel = viewitem as CarrousselViewItem;
                                            foreach (CarrousselItem item in carroussel.CarrousselItems)
                                            {
                                                _xmlWriter.WriteStartElement("carrousselItem");
                                                _xmlWriter.WriteAttributeString("cameraId", item.CamId.ToString());
                                                // TimeMsSeconds goes back through the reader's time
                                                // attribute into the CarrousselItem constructor.
                                                _xmlWriter.WriteAttributeString("time", item.TimeMsSeconds.ToString());
                                                _xmlWriter.WriteEndElement();
                                            }
                                        }
                                        else if (viewitem.GetType() == typeof(SpecialViewItem))
                                        {
                                            // The name is taken from the item's label text, which
                                            // the reader passes back to the SpecialViewItem
                                            // constructor.
                                            _xmlWriter.WriteAttributeString("specialname", (viewitem as SpecialViewItem).Label.LabelText.ToString());
                                            _xmlWriter.WriteAttributeString("specialimageuri", (viewitem as SpecialViewItem).BackImageUrl);
                                            _xmlWriter.WriteAttributeString("specialweburl", (viewitem as SpecialViewItem).WebSiteUrl);
                                        }
                                        _xmlWriter.WriteEndElement();
                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapAlert mapalert in map.MapAlerts)
                                {
                                    string posx = mapalert.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapalert.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapalertinfo");
                                    _xmlWriter.WriteAttributeString("alertid", mapalert.AlertGuid.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        // imgpath_inactive sits inside the same guard as the icon
                                        // sizes, as it does in the reader.
                                        _xmlWriter.WriteAttributeString("imgpath", mapalert.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("imgpath_inactive", mapalert.IconImagePath_inactive);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapalert.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapalert.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapCMD mapcmd in map.MapCommands)
                                {
                                    string posx = mapcmd.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapcmd.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapcmdinfo");

                                    // The command id comes from MapItemObjectId and is read back
                                    // as cmdid.
                                    _xmlWriter.WriteAttributeString("cmdid", mapcmd.MapItemObjectId.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    _xmlWriter.WriteAttributeString("cmdname", mapcmd.MapCommandName);
                                    _xmlWriter.WriteAttributeString("cmdprotocol", mapcmd.MapCommandProtocol.ToString());
                                    _xmlWriter.WriteAttributeString("cmddestip", mapcmd.MapCommandIP);
                                    _xmlWriter.WriteAttributeString("cmddestport", mapcmd.MapCommandPort.ToString());
                                    _xmlWriter.WriteAttributeString("cmdstring", mapcmd.MapCommandString);
                                    // The timer value is written as a plain integer, so -1
                                    // round-trips unchanged.
                                    _xmlWriter.WriteAttributeString("cmdtimertime", mapcmd.MapCommandTimerTime.ToString());
                                    _xmlWriter.WriteAttributeString("cmdelapsedstring", mapcmd.MapCommandElapsedCMDString);

                                    _xmlWriter.WriteAttributeString("cmdurl", mapcmd.MapCommandUrl);
                                    _xmlWriter.WriteAttributeString("cmdelapsedurl", mapcmd.MapCommandElapsedUrl);

                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", mapcmd.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("imgpath_inactive", mapcmd.IconImagePath_inactive);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapcmd.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapcmd.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapOnMap maponmap in map.MapsOnMap)
                                {
                                    string posx = maponmap.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = maponmap.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("maponmapinfo");
                                    // The target map id is stored as given; the reader does not
                                    // check that the map exists.
                                    _xmlWriter.WriteAttributeString("mapid", maponmap.MapOnMapId.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", maponmap.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", maponmap.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", maponmap.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }                                    
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapEvent mapevent in map.MapEvents)
                                {
                                    string posx = mapevent.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = mapevent.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapeventinfo");
                                    _xmlWriter.WriteAttributeString("eventid", mapevent.EventID.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", mapevent.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", mapevent.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", mapevent.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapDeviceIOOutput deviceIOOutput in map.MapDeviceIOOutputs)
                                {
                                    string posx = deviceIOOutput.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = deviceIOOutput.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapdeviceioinfo");
                                    // Only the id is written; the platform item found for it is
                                    // looked up again on the next load.
                                    _xmlWriter.WriteAttributeString("objectid", deviceIOOutput.MapItemObjectId.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", deviceIOOutput.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", deviceIOOutput.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", deviceIOOutput.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }

                                foreach (MapAbstractItem abstractItem in map.MapAbstractItems)
                                {
                                    string posx = abstractItem.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    string posy = abstractItem.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                                    _xmlWriter.WriteStartElement("mapabstractiteminfo");
                                    _xmlWriter.WriteAttributeString("objectid", abstractItem.MapItemObjectId.ToString());
                                    _xmlWriter.WriteAttributeString("posx", posx);
                                    _xmlWriter.WriteAttributeString("posy", posy);
                                    try
                                    {
                                        _xmlWriter.WriteAttributeString("imgpath", abstractItem.IconImagePath_active);
                                        _xmlWriter.WriteAttributeString("iconsize_x", abstractItem.MapObjectItemSize.Width.ToString());
                                        _xmlWriter.WriteAttributeString("iconsize_y", abstractItem.MapObjectItemSize.Height.ToString());
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    _xmlWriter.WriteEndElement();
                                }
                                _xmlWriter.WriteEndElement();
                            }
                        }

                        _xmlWriter.WriteEndElement();

                        // Reset on every serialization, including ones that happen only for export
                        // or comparison.
                        saveNumber = -1;                        
                    }
                }
                // Read after the XmlWriter's using block has disposed it, which flushes its
                // buffered output into the StringWriter; reading earlier could return incomplete
                // text.
                return _textWriter.ToString();
            }
        }

        /// <summary>
        /// Stores a reference to any object during a drag; setting it raises no event.
        /// </summary>
        public object DraggingObject
        {
            get
            {
                return draggingObject;
            }
            set
            {
                draggingObject = value;
            }
        }   

        /// <summary>
        /// Setting the value sends ApplyMapSettings with false to the manager, meaning no form
        /// update is requested.
        /// </summary>
        public bool UseStatusAPI
        {
            get { return useStatusAPI; }
            set 
            {
                useStatusAPI = value;                
                FirePropertyChangedEvent(false);
            }
        }

        /// <summary>
        /// Same notification as UseStatusAPI: the manager is told to apply settings without a form
        /// update.
        /// </summary>
        public bool UseConnectivity
        {
            get { return useConnectivity; }
            set
            {
                useConnectivity = value;                
                FirePropertyChangedEvent(false);
            }
        }

        /// <summary>
        /// Requests a form update from the manager, since label visibility changes what is drawn.
        /// </summary>
        public bool ShowItemLabels
        {
            get { return _ShowItemLabels; }
            set
            {
                _ShowItemLabels = value;
                FirePropertyChangedEvent(true);
            }
        }

        /// <summary>
        /// The value is stored without range checks and then reported without a form update.
        /// </summary>
        public int StatusRequestInterval
        {
            get { return statusRequestInterval; }
            set 
            { statusRequestInterval = value;               
                FirePropertyChangedEvent(false);
            }
        }

        /// <summary>
        /// Plain accessor; the form set here becomes the owner of the import question box.
        /// </summary>
        public ControlRoomViewItemUserControl MapContentHolderForm
        {
            get { return mapContentHolderForm; }
            set { mapContentHolderForm = value; }
        }

        /// <summary>
        /// Notifies only updateForm subscribers and does not call the manager, so the selection is
        /// not pushed through ApplyMapSettings.
        /// </summary>
        public Guid SelectedMap
        {
            get { return selectedMap; }
            set 
            { selectedMap = value; 
             FireUpdateForms();
            }
        }

        /// <summary>
        /// The getter creates an empty list when the field is null, so callers can add scenarios
        /// without a null check.
        /// </summary>
        public List<ScenarioView> ScenarioViews
        {
            get
            {
                if (scenarioViews == null)
                {
                    scenarioViews = new List<ScenarioView>();
                }
                return scenarioViews;
            }
            // Replacing the list asks the manager to apply settings with a form update.
            set
            {
                scenarioViews = value;
                FirePropertyChangedEvent(true);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. The setter raises no event, and getViewPointById uses
        /// this property when resolving scenarios.
        /// </summary>
        public List<MapItem> Maps
        {
            get { return maps; }
            set
            {
                maps = value;
            }
        }

        /// <summary>
        /// Plain accessor with no notification; callers that change it call
        /// SaveAndTransmitProperties to report the change.
        /// </summary>
        public bool AllowMonitorFormRellocation
        {
            get { return this.allowMonitorRellocation; }
            set
            {
                this.allowMonitorRellocation = value;
            }
        }

        /// <summary>
        /// Plain accessor; the value reaches the XML only when one of the writers runs.
        /// </summary>
        public bool IsMonitorAlwaysShown
        {
            get { return this.isMonitorAlwaysShown; }
            set
            {
                this.isMonitorAlwaysShown = value;
            }
        }

        /// <summary>
        /// Plain accessor, persisted as hideunauthorized.
        /// </summary>
        public bool HideUnauthorizedMonitors
        {
            get { return hideUnauthorizedMonitors; }
            set { hideUnauthorizedMonitors = value; }
        }

        /// <summary>
        /// Consumers read this to decide whether to rebuild their monitor windows and reset it
        /// afterwards.
        /// </summary>
        public bool DisplayMonitorIsDirty
        {
            get { return displayMonitorIsDirty; }
            set { displayMonitorIsDirty = value; }
        }

        /// <summary>
        /// Replacing the list marks it dirty before notifying the manager, so a consumer reacting
        /// to the notification already sees the flag set.
        /// </summary>
        public List<Monitor> DisplayMonitors
        {
            get { return displayMonitors; }
            set 
            { 
                displayMonitors = value;
                DisplayMonitorIsDirty = true;
                FirePropertyChangedEvent(false);
            }
        }

        /// <summary>
        /// Callers compare SelectedMap with this value to tell whether a map has been selected.
        /// </summary>
        public Guid InitGUID
        {
            get { return this.defaultGuid; }
        }

        /// <summary>
        /// Plain flag with no side effects.
        /// </summary>
        public bool IsInit
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }

        /// <summary>
        /// Adds an id only if it is not already present: with [A, B], adding B leaves [A, B] and
        /// adding C gives [A, B, C]. After incomingAlertConfig has replaced the list, the add goes
        /// into the list that came with the event.
        /// </summary>
        public void addAlertConfigGuid(Guid guid)
        {
            if (!alertConfigGuids.Contains(guid))
                alertConfigGuids.Add(guid);
        }

        /// <summary>
        /// Returns the live list; changes made through it are written by the writers like any other
        /// entry.
        /// </summary>
        public List<Guid> AlertConfigGuids
        {
            get { return alertConfigGuids; }
        }

        /// <summary>
        /// Asks for a target file and writes the current configuration there; a cancelled dialog
        /// writes nothing.
        /// </summary>
        public void doExportConfiguration()
        {            
            var sfd = new System.Windows.Forms.SaveFileDialog();
            // Suggested file name only; the user can choose any path and the filter shows .xml
            // files.
            sfd.FileName = "CurrentMapConfigurationBackup.xml";
            sfd.Filter = " (*.xml)|*.xml";
            DialogResult res = sfd.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                string filename = sfd.FileName;
                writeCurrentConfigToFile(filename);
            }            
        }

        /// <summary>
        /// Writes the same elements and attributes as SerializeViewItemConfig, but straight to a
        /// file, without the lock and without resetting saveNumber. A newline text node follows
        /// each mapinfo. readConfigFromFile can read the result back.
        /// </summary>
        private void writeCurrentConfigToFile(string filename)
        {
            // The file at the chosen path is created through XmlWriter.Create with default
            // settings, which also writes an XML declaration.
            using (XmlWriter _xmlWriter = XmlWriter.Create(filename))
            {
                _xmlWriter.WriteStartElement("iteminfo");

                _xmlWriter.WriteStartElement("mapplugininfo");
                // Same attribute set as the string writer, so an exported file restores the same
                // plugin settings.
                _xmlWriter.WriteAttributeString("iconsize", generalMapIconSize.ToString() + "");
                _xmlWriter.WriteAttributeString("usexpcostatusapi", useStatusAPI.ToString());
                _xmlWriter.WriteAttributeString("xpcostatusapirequestinterval", statusRequestInterval.ToString());
                _xmlWriter.WriteAttributeString("useconnectivity", useConnectivity.ToString());
                _xmlWriter.WriteAttributeString("showitemlabels", _ShowItemLabels.ToString());
                _xmlWriter.WriteEndElement();

                // Alert ids are exported so that an import with or without monitors can merge or
                // replace them.
                if (alertConfigGuids != null)
                {
                    foreach (Guid alertguid in alertConfigGuids)
                    {
                        _xmlWriter.WriteStartElement("alertconfiginfo");
                        _xmlWriter.WriteAttributeString("alertguid", alertguid.ToString());
                        _xmlWriter.WriteEndElement();
                    }
                }

                // A failure in one scenario is swallowed and skips the rest of the scenarios, not
                // the monitors and maps after them.
                try
                {
                    foreach (ScenarioView scenario in scenarioViews)
                    {
                        _xmlWriter.WriteStartElement("scenarioinfo");
                        _xmlWriter.WriteAttributeString("scenarioid", scenario.ScenarioViewId.ToString());
                        _xmlWriter.WriteAttributeString("mapid", scenario.MapId.ToString());
                        _xmlWriter.WriteAttributeString("scenariodesc", scenario.ScenarioDescription);
                        _xmlWriter.WriteAttributeString("scenarioname", scenario.ScenarioName);
                        _xmlWriter.WriteAttributeString("ismanualscenario", scenario.IsManualScenario.ToString());
                        _xmlWriter.WriteAttributeString("alarmid", scenario.AlarmGuid.ToString());
                        foreach (ScenarioViewMonitor monitorscenario in scenario.ScenarioViewMonitors)
                        {
                            _xmlWriter.WriteStartElement("scenariomonitorinfo");
                            _xmlWriter.WriteAttributeString("scenariomonitorid", monitorscenario.ScenarioMonitor.Id.ToString());
                            _xmlWriter.WriteAttributeString("scenarioviewpointid", monitorscenario.ScenarioViewPoint.ViewPointId.ToString());
                            _xmlWriter.WriteAttributeString("scenariopresetcamid", monitorscenario.MapPresetCamera.CameraGuid.ToString());
                            _xmlWriter.WriteAttributeString("scenariopresetname", monitorscenario.MapPresetCamera.PresetName);
                            _xmlWriter.WriteEndElement();
                        }
                        _xmlWriter.WriteEndElement();
                    }
                }
                catch (Exception e)
                {

                }

                


                // Exported even though an import that leaves monitors alone does not read this
                // element.
                try
                {
                    _xmlWriter.WriteStartElement("globalmonitorinfo");
                    _xmlWriter.WriteAttributeString("hideunauthorized", hideUnauthorizedMonitors.ToString());
                    _xmlWriter.WriteAttributeString("allowmonitorrellocation", allowMonitorRellocation.ToString());
                    _xmlWriter.WriteAttributeString("showmonitoralways", isMonitorAlwaysShown.ToString());
                    _xmlWriter.WriteEndElement();
                }
                catch (Exception e)
                {

                }

                // Monitors are always exported; whether they are imported depends on the answer
                // given in doImportConfiguration.
                foreach (Monitor monitor in displayMonitors)
                {
                    _xmlWriter.WriteStartElement("monitorinfo");
                    _xmlWriter.WriteAttributeString("type", monitor.Type.ToString());
                    _xmlWriter.WriteAttributeString("name", monitor.Name);
                    _xmlWriter.WriteAttributeString("id", monitor.Id.ToString());
                    _xmlWriter.WriteAttributeString("systemscreenindex", monitor.SystemScreenIndex.ToString());
                    _xmlWriter.WriteAttributeString("index", monitor.MonitorIndexColumn.ToString());
                    _xmlWriter.WriteAttributeString("indexrow", monitor.MonitorIndexRow.ToString());
                    _xmlWriter.WriteAttributeString("visible", monitor.MonitorVisibleGlobal.ToString());
                    if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        X_Display xmonitor = monitor as X_Display;
                        _xmlWriter.WriteAttributeString("monitorip", xmonitor.MonitorIp);
                        _xmlWriter.WriteAttributeString("monitorport", xmonitor.MonitorPort.ToString());
                        _xmlWriter.WriteAttributeString("isSmartRC", xmonitor.IsSmartRC.ToString());
                        _xmlWriter.WriteAttributeString("isssl", xmonitor.IsSSL.ToString());
                        _xmlWriter.WriteAttributeString("useauth", xmonitor.UseAuthentication.ToString());
                        // Stored as plain attribute text, as in the string form.
                        _xmlWriter.WriteAttributeString("user", xmonitor.User);
                        _xmlWriter.WriteAttributeString("pass", xmonitor.Password);
                        try
                        {
                            _xmlWriter.WriteAttributeString("allowshowheader", xmonitor.AllowShowHeader.ToString());
                            _xmlWriter.WriteAttributeString("allowshowcameraname", xmonitor.AllowShowCameraName.ToString());
                            _xmlWriter.WriteAttributeString("allowshowframerate", xmonitor.AllowShowFramerate.ToString());
                            _xmlWriter.WriteAttributeString("allowshowindicator", xmonitor.AllowShowIndcator.ToString());
                            _xmlWriter.WriteAttributeString("allowswitchfullscreen", xmonitor.AllowSwitchFullScreen.ToString());
                            _xmlWriter.WriteAttributeString("allowswitchaspect", xmonitor.AllowSwitchKeepAspect.ToString());
                            _xmlWriter.WriteAttributeString("allowswitchborder", xmonitor.AllowSwitchBorder.ToString());
                            _xmlWriter.WriteAttributeString("allowswitchaudio", xmonitor.AllowAudioOnOff.ToString());
                            _xmlWriter.WriteAttributeString("allowshiftplayback", xmonitor.PlaybackShiftDefault.ToString());
                            _xmlWriter.WriteAttributeString("allowmousecontrol", xmonitor.AllowMouseControl.ToString());
                            _xmlWriter.WriteAttributeString("allowremoteview", xmonitor.AllowRemoteView.ToString());
                        }
                        catch (Exception e)
                        {

                        }
                    }
                    _xmlWriter.WriteEndElement();
                }

                // Each map is written with the same child element kinds as the string writer.
                if (maps != null)
                {
                    foreach (MapItem map in maps)
                    {
                        _xmlWriter.WriteStartElement("mapinfo");
                        _xmlWriter.WriteAttributeString("iconsize", map.MapIconSize.ToString());
                        _xmlWriter.WriteAttributeString("mapindex", map.MapIndex.ToString());
                        _xmlWriter.WriteAttributeString("mapname", map.MapName.ToString());
                        _xmlWriter.WriteAttributeString("mapdirectory", map.MapDirectory.ToString());

                        foreach (MapCamera mapcam in map.MapCameras)
                        {
                            // Invariant formatting keeps exported positions readable on machines
                            // with a comma decimal separator.
                            string posx = mapcam.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapcam.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapcaminfo");
                            _xmlWriter.WriteAttributeString("camid", mapcam.CameraId.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", mapcam.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapcam.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapcam.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            // orientation is written after the icon attributes here, unlike in
                            // SerializeViewItemConfig; readers find attributes by name, so the
                            // order makes no difference.
                            _xmlWriter.WriteAttributeString("orientation", mapcam.Orientation.ToString());
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapOutput mapout in map.MapOutputs)
                        {
                            string posx = mapout.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapout.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapoutinfo");
                            _xmlWriter.WriteAttributeString("outid", mapout.OutputID.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", mapout.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapout.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapout.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            try
                            {
                                // Guarded on its own so an output without an inactive path still
                                // gets the element closed normally.
                                _xmlWriter.WriteAttributeString("imgpath_inactive", mapout.IconImagePath_inactive);
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapViewPoint mapvp in map.MapViewPoints)
                        {
                            _xmlWriter.WriteStartElement("mapviewpointinfo");
                            _xmlWriter.WriteAttributeString("viewpointid", mapvp.ViewPointId.ToString());
                            _xmlWriter.WriteAttributeString("viewpointname", mapvp.ViewPointName.ToString());
                            // Optional layout references follow the same null checks as the string
                            // writer.
                            if (mapvp.SystemMonitorLayout != null)
                            {
                                _xmlWriter.WriteAttributeString("systemlayoutid", mapvp.SystemMonitorLayout.Id.ToString());
                            }
                            if (mapvp.JohnLayMonitorLayout != null)
                            {
                                _xmlWriter.WriteAttributeString("jlemonitorlayoutid", mapvp.JohnLayMonitorLayout.ID.ToString());
                            }
                            string posx = mapvp.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapvp.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", mapvp.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapvp.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapvp.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            try
                            {
                                _xmlWriter.WriteAttributeString("secondstoshow", mapvp.SecondsToShow.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            try
                            {
                                _xmlWriter.WriteAttributeString("viewid", mapvp.ViewId.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            // Same exact-type dispatch as the string writer: preset cameras as
                            // attributes, carousels as children, special items as their three
                            // attributes.
                            foreach (object viewitem in mapvp.ViewPointItem)
                            {
                                _xmlWriter.WriteStartElement("viewpointpresetcamera");
                                if (viewitem.GetType() == typeof(MapPresetCam))
                                {
                                    _xmlWriter.WriteAttributeString("cameraguid", (viewitem as MapPresetCam).CameraGuid.ToString());
                                    _xmlWriter.WriteAttributeString("presetname", (viewitem as MapPresetCam).PresetName.ToString());
                                    _xmlWriter.WriteAttributeString("cameraquality", (viewitem as MapPresetCam).Quality.ToString());
                                    _xmlWriter.WriteAttributeString("headercolor_red", (viewitem as MapPresetCam).HeaderColor.R.ToString());
                                    _xmlWriter.WriteAttributeString("headercolor_green", (viewitem as MapPresetCam).HeaderColor.G.ToString());
                                    _xmlWriter.WriteAttributeString("headercolor_blue", (viewitem as MapPresetCam).HeaderColor.B.ToString());
                                    _xmlWriter.WriteAttributeString("live",(viewitem as MapPresetCam).IsLiveView.ToString());
                                    _xmlWriter.WriteAttributeString("playlooptime", (viewitem as MapPresetCam).PlaybackLoopTime.ToString());
                                }
                                else if (viewitem.GetType() == typeof(CarrousselViewItem))
                                {
                                    CarrousselViewItem carroussel = viewitem as CarrousselViewItem;
                                    foreach (CarrousselItem item in carroussel.CarrousselItems)
                                    {
                                        _xmlWriter.WriteStartElement("carrousselItem");
                                        _xmlWriter.WriteAttributeString("cameraId", item.CamId.ToString());
                                        _xmlWriter.WriteAttributeString("time", item.TimeMsSeconds.ToString());
                                        _xmlWriter.WriteEndElement();
                                    }
                                }
                                else if (viewitem.GetType() == typeof(SpecialViewItem))
                                {
                                    _xmlWriter.WriteAttributeString("specialname", (viewitem as SpecialViewItem).Label.LabelText.ToString());
                                    _xmlWriter.WriteAttributeString("specialimageuri", (viewitem as SpecialViewItem).BackImageUrl);
                                    _xmlWriter.WriteAttributeString("specialweburl", (viewitem as SpecialViewItem).WebSiteUrl);
                                }
                                _xmlWriter.WriteEndElement();
                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapAlert mapalert in map.MapAlerts)
                        {
                            string posx = mapalert.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapalert.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapalertinfo");
                            _xmlWriter.WriteAttributeString("alertid", mapalert.AlertGuid.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                // Alert icon attributes, including the inactive path, go in one
                                // guarded block.
                                _xmlWriter.WriteAttributeString("imgpath", mapalert.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("imgpath_inactive", mapalert.IconImagePath_inactive);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapalert.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapalert.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapCMD mapcmd in map.MapCommands)
                        {
                            string posx = mapcmd.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapcmd.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapcmdinfo");

                            // The command's id and all command fields are written unguarded; only
                            // the icon attributes are guarded.
                            _xmlWriter.WriteAttributeString("cmdid", mapcmd.MapItemObjectId.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            _xmlWriter.WriteAttributeString("cmdname", mapcmd.MapCommandName);
                            _xmlWriter.WriteAttributeString("cmdprotocol", mapcmd.MapCommandProtocol.ToString());
                            _xmlWriter.WriteAttributeString("cmddestip", mapcmd.MapCommandIP);
                            _xmlWriter.WriteAttributeString("cmddestport", mapcmd.MapCommandPort.ToString());
                            _xmlWriter.WriteAttributeString("cmdstring", mapcmd.MapCommandString);
                            _xmlWriter.WriteAttributeString("cmdtimertime", mapcmd.MapCommandTimerTime.ToString());
                            _xmlWriter.WriteAttributeString("cmdelapsedstring", mapcmd.MapCommandElapsedCMDString);

                            _xmlWriter.WriteAttributeString("cmdurl", mapcmd.MapCommandUrl);
                            _xmlWriter.WriteAttributeString("cmdelapsedurl", mapcmd.MapCommandElapsedUrl);

                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", mapcmd.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("imgpath_inactive", mapcmd.IconImagePath_inactive);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapcmd.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapcmd.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapOnMap maponmap in map.MapsOnMap)
                        {
                            string posx = maponmap.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = maponmap.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("maponmapinfo");
                            _xmlWriter.WriteAttributeString("mapid", maponmap.MapOnMapId.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", maponmap.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", maponmap.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", maponmap.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapEvent mapevent in map.MapEvents)
                        {
                            string posx = mapevent.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = mapevent.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapeventinfo");
                            _xmlWriter.WriteAttributeString("eventid", mapevent.EventID.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", mapevent.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", mapevent.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", mapevent.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapDeviceIOOutput deviceIOOutput in map.MapDeviceIOOutputs)
                        {
                            string posx = deviceIOOutput.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = deviceIOOutput.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapdeviceioinfo");
                            // Only the id is exported; the platform item is resolved again on
                            // import.
                            _xmlWriter.WriteAttributeString("objectid", deviceIOOutput.MapItemObjectId.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", deviceIOOutput.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", deviceIOOutput.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", deviceIOOutput.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }

                        foreach (MapAbstractItem abstractItem in map.MapAbstractItems)
                        {
                            string posx = abstractItem.PositionX.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string posy = abstractItem.PositionY.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            _xmlWriter.WriteStartElement("mapabstractiteminfo");
                            _xmlWriter.WriteAttributeString("objectid", abstractItem.MapItemObjectId.ToString());
                            _xmlWriter.WriteAttributeString("posx", posx);
                            _xmlWriter.WriteAttributeString("posy", posy);
                            try
                            {
                                _xmlWriter.WriteAttributeString("imgpath", abstractItem.IconImagePath_active);
                                _xmlWriter.WriteAttributeString("iconsize_x", abstractItem.MapObjectItemSize.Width.ToString());
                                _xmlWriter.WriteAttributeString("iconsize_y", abstractItem.MapObjectItemSize.Height.ToString());
                            }
                            catch (Exception e)
                            {

                            }
                            _xmlWriter.WriteEndElement();
                        }
                        _xmlWriter.WriteEndElement();
                        // Puts a line break after each map in the file; readers ignore text nodes
                        // because they select elements by name.
                        _xmlWriter.WriteString("\n");
                    }
                }

                _xmlWriter.WriteEndElement();
                // Flush and Close before leaving the using block make sure the last element
                // reaches disk; disposal at the end of the block has nothing left to write.
                _xmlWriter.Flush();
                _xmlWriter.Close();
            }
        }

        /// <summary>
        /// Lets the user pick an XML file and replaces the maps from it, optionally with monitors,
        /// scenarios and alert ids too. Cancel at either dialog changes nothing.
        /// </summary>
        public void doImportConfiguration()
        {
            FileDialog fd = new OpenFileDialog();
            // Same suggested name as the export, so a backup written there is offered by default.
            fd.FileName = "CurrentMapConfigurationBackup.xml";
            fd.Filter = " (*.xml)|*.xml";
            DialogResult res = fd.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                string filename = fd.FileName;
                // Yes replaces maps, monitors, scenarios and alert ids. No replaces maps and
                // plugin settings, keeps monitors and scenarios, and merges the file's alert ids
                // into the current ones. Cancel stops here.
                DialogResult resdialog = System.Windows.Forms.MessageBox.Show(mapContentHolderForm, "Do you also want to replace your configured Monitors and Scenarios?\nPress YES if you want to overload the current Monitor and Scenario settings!",
                    "Overload Monitor/Scenario configuration?", MessageBoxButtons.YesNoCancel);
                if (resdialog != System.Windows.Forms.DialogResult.Cancel)
                {
                    // The file is read into a scratch item first. A file that fails part way
                    // (another root element, a required attribute missing or malformed) then
                    // leaves the current configuration as it is, as an unreadable file does.
                    MapViewItem scratch = new MapViewItem(null, null);
                    try
                    {
                        // The trial read skips monitors and scenarios, but maps, alert ids and
                        // plugin settings are fully parsed, so an exception here means the real
                        // read below would have failed the same way.
                        scratch.readConfigFromFile(filename, false);
                    }
                    catch (Exception e)
                    {
                        // The current configuration is left as it is when the trial read throws.
                        return;
                    }
                    finally
                    {
                        // The scratch item subscribed to AlertMessages in its constructor.
                        // Removing that handler releases the reference the event holds to it,
                        // whether the trial read succeeded or not.
                        AlertMessages.Instance.incomingAlertConfigHandler -= new BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigHandler(scratch.incomingAlertConfig);
                    }
                    // The file is read from disk a second time, now into this item.
                    if (resdialog == System.Windows.Forms.DialogResult.Yes)
                    {
                        readConfigFromFile(filename, true);
                    }
                    else if (resdialog == System.Windows.Forms.DialogResult.No)
                    {
                        readConfigFromFile(filename, false);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Loads a configuration file into this item without taking the lock. It finishes by
        /// marking monitors dirty, notifying the manager without a form update and raising
        /// updateForm. Unlike DeserializeViewItemConfig, it has no outer catch, so parse errors
        /// after the file is loaded reach the caller.
        /// </summary>
        private void readConfigFromFile(string filename, bool includeMonitorConfiguration)
        {
            XmlDocument xmldoc = new XmlDocument();
            // No external DTDs or entities are resolved while loading the file.
            xmldoc.XmlResolver = null;
            XmlNode iteminfo = null;
            try
            {
                xmldoc.Load(filename);
                // Null when the root element is not iteminfo; see the comment below for what
                // follows.
                iteminfo = xmldoc.SelectSingleNode("iteminfo");
            }
            catch(Exception e)
            {
                return;
            }            

            // From here on the current maps are gone. If the root element is not iteminfo, the
            // SelectNodes call below throws out of this method with the maps already cleared;
            // doImportConfiguration therefore reads the file into a scratch item first.
            if (maps == null)
            {
                maps = new List<MapItem>();
            }
            else
            {
                // The existing list object is emptied in place, so any holder of the Maps
                // reference sees the maps vanish too.
                maps.Clear();
            }

            if (alertConfigGuids == null)
            {
                alertConfigGuids = new List<Guid>();
            }
            else
            {
                // Alert ids are cleared only when monitors are replaced as well. Otherwise the
                // file's ids are merged: current [A, B] and file [B, C] give [A, B, C], while a
                // full import gives [B, C].
                if (includeMonitorConfiguration)
                {
                    alertConfigGuids.Clear();
                }
            }

            // Cleared here and set again to the first loaded map at the end.
            selectedMap = defaultGuid;

            if (displayMonitors == null)
            {
                displayMonitors = new List<Monitor>();
            }
            else
            {
                // With includeMonitorConfiguration false, the current monitors survive the import
                // unchanged.
                if (includeMonitorConfiguration)
                {
                    displayMonitors.Clear();
                }
            }

            if (scenarioViews == null)
            {
                scenarioViews = new List<ScenarioView>();
            }
            else
            {
                if (includeMonitorConfiguration)
                {
                    // Kept on a maps-only import. Their links still point at view point objects
                    // from the maps that were just cleared.
                    scenarioViews.Clear();
                }
            }

            // The order differs from DeserializeViewItemConfig: showitemlabels is read after the
            // three status settings, so it is skipped whenever usexpcostatusapi, the interval or
            // iconsize fails.
            try
            {
                XmlNode mapPluginInformation = iteminfo.SelectSingleNode("mapplugininfo");
                try
                {
                    useConnectivity = bool.Parse(mapPluginInformation.Attributes["useconnectivity"].InnerText);
                }
                catch (Exception e2)
                {
                }
                // These three are read in sequence; the first failure leaves it and the later ones
                // unchanged.
                useStatusAPI = bool.Parse(mapPluginInformation.Attributes["usexpcostatusapi"].InnerText);
                statusRequestInterval = int.Parse(mapPluginInformation.Attributes["xpcostatusapirequestinterval"].InnerText);
                generalMapIconSize = int.Parse(mapPluginInformation.Attributes["iconsize"].InnerText);
                try
                {
                    _ShowItemLabels = bool.Parse(mapPluginInformation.Attributes["showitemlabels"].InnerText);
                }
                catch (Exception e4)
                {

                }
            }
            catch (Exception e1)
            {
            }

            //Alert Configurations
            XmlNodeList alertconfigs = iteminfo.SelectNodes("alertconfiginfo");
            // A malformed alertguid throws out of this method after the maps were already cleared.
            if (alertconfigs != null)
            {
                foreach (XmlNode alertguidconfig in alertconfigs)
                {
                    // Duplicates are skipped by addAlertConfigGuid, which is what makes the merge
                    // on a maps-only import work.
                    addAlertConfigGuid(new Guid(alertguidconfig.Attributes["alertguid"].InnerText));
                }
            }

            // Named imports rather than maps, so the field maps is used directly in this method.
            XmlNodeList imports = iteminfo.SelectNodes("mapinfo");
            if (imports != null)
            {
                // Each map is parsed with the same rules as in DeserializeViewItemConfig. Here an
                // unguarded failure in cameras, outputs, view points or alerts propagates to the
                // caller instead of being swallowed.
                foreach (XmlNode import in imports)
                {
                    XmlNodeList mapcams = import.SelectNodes("mapcaminfo");
                    List<MapCamera> mapcameras = new List<MapCamera>();
                    // Required camera attributes are posx, posy, camid and orientation; a missing
                    // one throws out of this method.
                    foreach (XmlNode mapcam in mapcams)
                    {                        
                        // Comma and point decimal separators are both accepted, e.g. "3,75" and
                        // "3.75" both give 3.75.
                        float posx = float.Parse(mapcam.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        float posy = float.Parse(mapcam.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                        int iconx=0, icony=0;
                        try
                        {
                            imgpath = mapcam.Attributes["imgpath"].InnerText;
                            iconx = int.Parse(mapcam.Attributes["iconsize_x"].InnerText);
                            icony = int.Parse(mapcam.Attributes["iconsize_y"].InnerText);
                        }
                        catch(Exception e)
                        {
                        }
                        
                        Size iconsize = new Size(iconx, icony);
                        // Cameras get the default inactive image, as in the string reader.
                        mapcameras.Add(new MapCamera(new Guid(mapcam.Attributes["camid"].InnerText), posx, posy, iconsize,
                            int.Parse(mapcam.Attributes["orientation"].InnerText), imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                    }

                    XmlNodeList mapoutputs = import.SelectNodes("mapoutinfo");
                    List<MapOutput> mapoutputlist = new List<MapOutput>();
                    foreach (XmlNode mapout in mapoutputs)
                    {
                        float posx = float.Parse(mapout.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        float posy = float.Parse(mapout.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                        string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                        int iconx = 0, icony = 0;
                        try
                        {
                            // A custom path followed by a missing size leaves the custom path with
                            // a 0×0 size.
                            imgpath = mapout.Attributes["imgpath"].InnerText;
                            iconx = int.Parse(mapout.Attributes["iconsize_x"].InnerText);
                            icony = int.Parse(mapout.Attributes["iconsize_y"].InnerText);
                            
                        }
                        catch (Exception e)
                        {

                        }
                        try
                        {
                            // Read separately so that a failing size does not discard a stored
                            // inactive path.
                            imgpath_inactive = mapout.Attributes["imgpath_inactive"].InnerText;
                        }
                        catch (Exception e)
                        {

                        }
                        Size iconsize = new Size(iconx, icony);
                        mapoutputlist.Add(new MapOutput(new Guid(mapout.Attributes["outid"].InnerText), posx, posy, iconsize,imgpath, imgpath_inactive));
                    }

                    XmlNodeList mapvps = import.SelectNodes("mapviewpointinfo");
                    List<MapViewPoint> mapvplist = new List<MapViewPoint>();
                    foreach (XmlNode mapvp in mapvps)
                    {
                        List<Object> viewitems = new List<Object>();

                        XmlNodeList viewitemnodeslist = mapvp.SelectNodes("viewpointpresetcamera");
                        // The same three-stage decoding as in DeserializeViewItemConfig: preset
                        // camera, then carousel, then special item.
                        foreach (XmlNode viewitemnode in viewitemnodeslist)
                        {
                            bool specialerror = false;
                            bool carrousselerror = false;
                            try
                            {
                                // There is no null check on cameraguid here. A missing attribute
                                // throws NullReferenceException, which sets specialerror exactly
                                // as the explicit check does in the string reader.
                                Guid camguid = new Guid(viewitemnode.Attributes["cameraguid"].InnerText);
                                System.Drawing.Color headercolor = System.Drawing.Color.Black;
                                int c_quality = 100;
                                try
                                {
                                    c_quality = int.Parse(viewitemnode.Attributes["cameraquality"].InnerText);
                                }
                                catch (Exception e)
                                {

                                }
                                try
                                {
                                    int red = int.Parse(viewitemnode.Attributes["headercolor_red"].InnerText);
                                    int green = int.Parse(viewitemnode.Attributes["headercolor_green"].InnerText);
                                    int blue = int.Parse(viewitemnode.Attributes["headercolor_blue"].InnerText);
                                    // Components outside 0 to 255 make FromArgb throw, and the
                                    // header stays black.
                                    headercolor = Color.FromArgb(red, green, blue);
                                }
                                catch (Exception e)
                                {

                                }
                                bool live = true;
                                int playbacklooptime = 0;
                                try
                                {
                                    if (viewitemnode.Attributes["live"] != null)
                                    {
                                        // A non-live entry without playlooptime keeps live false
                                        // and a loop time of 0.
                                        live = bool.Parse(viewitemnode.Attributes["live"].InnerText);
                                        if (!live)
                                        {
                                            playbacklooptime = int.Parse(viewitemnode.Attributes["playlooptime"].InnerText);
                                        }
                                    }
                                }
                                catch (Exception epb)
                                {

                                }
                                // A missing presetname sends an element with a valid camera id on
                                // to the carousel stage.
                                viewitems.Add(new MapPresetCam(camguid, viewitemnode.Attributes["presetname"].InnerText, c_quality, headercolor, live, DateTime.MinValue, playbacklooptime));
                            }
                            catch (Exception e)
                            {
                                specialerror = true;
                            }

                            if (specialerror)
                            {
                                try
                                {
                                    List<CarrousselItem> carrousselItems = new List<CarrousselItem>();
                                    XmlNodeList carrousselItemsNodes = viewitemnode.SelectNodes("carrousselItem");
                                    // No children means the special item stage is tried next.
                                    if (carrousselItemsNodes.Count == 0)
                                    {
                                        carrousselerror = true;
                                    }
                                    else
                                    {
                                        foreach (XmlNode carrousselItemNode in carrousselItemsNodes)
                                        {
                                            Guid camId = new Guid(carrousselItemNode.Attributes["cameraId"].InnerText);
                                            int time = int.Parse(carrousselItemNode.Attributes["time"].InnerText);
                                            carrousselItems.Add(new CarrousselItem(camId, time));
                                        }
                                        // Added only after every child parsed, so one bad child
                                        // drops the whole carousel.
                                        viewitems.Add(new CarrousselViewItem(carrousselItems));
                                    }
                                }
                                catch (Exception e)
                                {
                                    carrousselerror = true;
                                }
                            }

                            if (carrousselerror)
                            {
                                try
                                {
                                    // All three attributes are required; otherwise the element is
                                    // skipped without trace.
                                    string specialname = viewitemnode.Attributes["specialname"].InnerText;
                                    string specialURI = viewitemnode.Attributes["specialimageuri"].InnerText;
                                    string specialWEB_URL = viewitemnode.Attributes["specialweburl"].InnerText;
                                    SpecialViewItem specialItem = new SpecialViewItem(specialname);
                                    specialItem.Backcolor = Color.Black;
                                    specialItem.BackImageUrl = specialURI;
                                    specialItem.Bordercolor = Color.Black;
                                    specialItem.WebSiteUrl = specialWEB_URL;
                                    viewitems.Add(specialItem);
                                }
                                catch (Exception eSI)
                                {
                                }
                            }
                        }

                        CustomViewLayout systemMonitorLayout = null;
                        try
                        {
                            if (mapvp.Attributes["systemlayoutid"] != null)
                            {
                                Guid systemMonitorLayoutId = new Guid(mapvp.Attributes["systemlayoutid"].InnerText);
                                // Unknown or malformed ids leave the view point without a system
                                // layout.
                                systemMonitorLayout = ControllerManagerExtension.Instance.GetViewLayoutById(systemMonitorLayoutId);
                            }
                        }
                        catch (Exception e)
                        {

                        }

                        CustomLayout jlMivaTorMonitorLayout = null;
                        try
                        {
                            if (mapvp.Attributes["jlemonitorlayoutid"] != null)
                            {
                                int jlMivaTorMonitorLayoutId = int.Parse(mapvp.Attributes["jlemonitorlayoutid"].InnerText);
                                // Looked up in the layout file for each view point that names one;
                                // null when no ID matches.
                                jlMivaTorMonitorLayout = getMivaTorViewLayoutById(jlMivaTorMonitorLayoutId);
                            }
                        }
                        catch (Exception e)
                        {

                        }
                        // posx and posy are required; a view point without them throws out of this
                        // method.
                        float posx = float.Parse(mapvp.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        float posy = float.Parse(mapvp.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                        int iconx = 0, icony = 0;
                        try
                        {
                            imgpath = mapvp.Attributes["imgpath"].InnerText;
                            iconx = int.Parse(mapvp.Attributes["iconsize_x"].InnerText);
                            icony = int.Parse(mapvp.Attributes["iconsize_y"].InnerText);
                        }
                        catch (Exception e)
                        {

                        }
                        Size iconsize = new Size(iconx, icony);
                        int secondstoshow = 0;
                        try
                        {
                            // Zero when secondstoshow is absent or malformed.
                            secondstoshow = int.Parse(mapvp.Attributes["secondstoshow"].InnerText);
                        }
                        catch (Exception e1)
                        {
                            
                        }
                        Guid viewId = Guid.Empty;
                        try
                        {
                            // Guid.Empty when viewid is absent or malformed.
                            viewId = Guid.Parse(mapvp.Attributes["viewid"].InnerText);
                        }
                        catch (Exception e1)
                        {
                            
                        }
                        // viewpointid and viewpointname are required.
                        mapvplist.Add(new MapViewPoint(new Guid(mapvp.Attributes["viewpointid"].InnerText), mapvp.Attributes["viewpointname"].InnerText, viewitems, viewId,
                            systemMonitorLayout, jlMivaTorMonitorLayout,secondstoshow, posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                    }

                    List<MapOnMap> maponmaplist = new List<MapOnMap>();
                    // Nested maps are guarded: a failure drops the rest of this map's nested maps,
                    // prints the message and continues.
                    try
                    {
                        XmlNodeList maponmaps = import.SelectNodes("maponmapinfo");                        
                        foreach (XmlNode maponmap in maponmaps)
                        {
                            float posx = float.Parse(maponmap.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            float posy = float.Parse(maponmap.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                            int iconx = 0, icony = 0;
                            try
                            {
                                imgpath = maponmap.Attributes["imgpath"].InnerText;
                                iconx = int.Parse(maponmap.Attributes["iconsize_x"].InnerText);
                                icony = int.Parse(maponmap.Attributes["iconsize_y"].InnerText);
                            }
                            catch (Exception e2)
                            {

                            }
                            Size iconsize = new Size(iconx, icony);
                            maponmaplist.Add(new MapOnMap(new Guid(maponmap.Attributes["mapid"].InnerText), posx, posy, iconsize,imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No map in map informations found!");
                    }

                    List<MapEvent> mapeventlist = new List<MapEvent>();
                    // Event icons are guarded the same way.
                    try
                    {
                        XmlNodeList mapevents = import.SelectNodes("mapeventinfo");
                        foreach (XmlNode mapevent in mapevents)
                        {
                            float posx = float.Parse(mapevent.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            float posy = float.Parse(mapevent.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                            int iconx = 0, icony = 0;
                            try
                            {
                                imgpath = mapevent.Attributes["imgpath"].InnerText;
                                iconx = int.Parse(mapevent.Attributes["iconsize_x"].InnerText);
                                icony = int.Parse(mapevent.Attributes["iconsize_y"].InnerText);
                            }
                            catch (Exception e)
                            {

                            }
                            Size iconsize = new Size(iconx, icony);
                            mapeventlist.Add(new MapEvent(new Guid(mapevent.Attributes["eventid"].InnerText), posx, posy,iconsize ,imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                            
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No event informations found!");
                    }

                    List<MapDeviceIOOutput> mapDeviceIOOutputlist = new List<MapDeviceIOOutput>();
                    try
                    {
                        XmlNodeList mapDeviceIOOutputs = import.SelectNodes("mapdeviceioinfo");
                        foreach (XmlNode mapDeviceIOOutput in mapDeviceIOOutputs)
                        {
                            float posx = float.Parse(mapDeviceIOOutput.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            float posy = float.Parse(mapDeviceIOOutput.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                            int iconx = 0, icony = 0;
                            try
                            {
                                imgpath = mapDeviceIOOutput.Attributes["imgpath"].InnerText;
                                iconx = int.Parse(mapDeviceIOOutput.Attributes["iconsize_x"].InnerText);
                                icony = int.Parse(mapDeviceIOOutput.Attributes["iconsize_y"].InnerText);

                            }
                            catch (Exception e)
                            {

                            }
                            Size iconsize = new Size(iconx, icony);
                            MapDeviceIOOutput deviceIO_mapped_Output = new MapDeviceIOOutput(new Guid(mapDeviceIOOutput.Attributes["objectid"].InnerText), posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);

                            // The device output may not resolve; it is kept with a null
                            // OutputObject and resolved again in ClearConfiguration.
                            VideoOS.Platform.Item mapped_IObyID = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, deviceIO_mapped_Output.MapItemObjectId);
                            deviceIO_mapped_Output.OutputObject = mapped_IObyID;

                            mapDeviceIOOutputlist.Add(deviceIO_mapped_Output);
                            // Only ever set to true by this reader.
                            hasDeviceIO_MapItems = true;
                        }
                    }
                    catch (Exception e)
                    {

                    }

                    List<MapAbstractItem> mapAbstractItemlist = new List<MapAbstractItem>();
                    try
                    {
                        XmlNodeList mapAbstractItems = import.SelectNodes("mapabstractiteminfo"); 
                        foreach (XmlNode mapAbstractItem in mapAbstractItems)
                        {
                            float posx = float.Parse(mapAbstractItem.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            float posy = float.Parse(mapAbstractItem.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                            int iconx = 0, icony = 0;
                            try
                            {
                                imgpath = mapAbstractItem.Attributes["imgpath"].InnerText;
                                iconx = int.Parse(mapAbstractItem.Attributes["iconsize_x"].InnerText);
                                icony = int.Parse(mapAbstractItem.Attributes["iconsize_y"].InnerText);

                            }
                            catch (Exception e)
                            {

                            }
                            Size iconsize = new Size(iconx, icony);
                            MapAbstractItem abstractitem_mapped_Output = new MapAbstractItem(new Guid(mapAbstractItem.Attributes["objectid"].InnerText), posx, posy, iconsize, imgpath, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);

                            VideoOS.Platform.Item mapped_AbstractItembyID = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, abstractitem_mapped_Output.MapItemObjectId);
                            // A null AbstractItemObject is kept; ClearConfiguration retries the
                            // lookup.
                            abstractitem_mapped_Output.AbstractItemObject = mapped_AbstractItembyID;

                            mapAbstractItemlist.Add(abstractitem_mapped_Output);
                            hasAbstractItem_MapItems = true;
                        }
                    }
                    catch (Exception e)
                    {

                    }

                    XmlNodeList mapalerts = import.SelectNodes("mapalertinfo");
                    List<MapAlert> mapalertslist = new List<MapAlert>();
                    // Alerts are unguarded, so a bad alert element throws out of this method.
                    foreach (XmlNode mapalert in mapalerts)
                    {
                        float posx = float.Parse(mapalert.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        float posy = float.Parse(mapalert.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                        string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                        int iconx = 0, icony = 0;
                        try
                        {
                            imgpath = mapalert.Attributes["imgpath"].InnerText;
                            iconx = int.Parse(mapalert.Attributes["iconsize_x"].InnerText);
                            icony = int.Parse(mapalert.Attributes["iconsize_y"].InnerText);
                            // Read last, so an alert without icon sizes keeps the default inactive
                            // image.
                            imgpath_inactive = mapalert.Attributes["imgpath_inactive"].InnerText;
                        }
                        catch (Exception e)
                        {

                        }
                        Size iconsize = new Size(iconx, icony);
                        mapalertslist.Add(new MapAlert(new Guid(mapalert.Attributes["alertid"].InnerText), posx, posy, iconsize,0,imgpath,imgpath_inactive));
                    }

                    try
                    {
                        // Per-map icon size, carried forward to later maps that lack one, as in
                        // the string reader.
                        generalMapIconSize = int.Parse(import.Attributes["iconsize"].InnerText);
                    }
                    catch (Exception e1)
                    {
                        Console.WriteLine("Previous SmartMap 2.5 version! Automatic config upgrade");
                    }


                    List<MapCMD> mapCMDlist = new List<MapCMD>();
                    try
                    {
                        // Commands use the same defaults and the same stop-at-first-missing rule
                        // as in DeserializeViewItemConfig.
                        XmlNodeList mapcmds = import.SelectNodes("mapcmdinfo");
                        foreach (XmlNode mapcmd in mapcmds)
                        {
                            float posx = float.Parse(mapcmd.Attributes["posx"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            float posy = float.Parse(mapcmd.Attributes["posy"].InnerText.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            string imgpath = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                            string imgpath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                            int iconx = 0, icony = 0;
                            try
                            {
                                imgpath = mapcmd.Attributes["imgpath"].InnerText;
                                iconx = int.Parse(mapcmd.Attributes["iconsize_x"].InnerText);
                                icony = int.Parse(mapcmd.Attributes["iconsize_y"].InnerText);
                                imgpath_inactive = mapcmd.Attributes["imgpath_inactive"].InnerText;
                            }
                            catch (Exception e)
                            {

                            }
                            string cmdname = "";
                            int cmdprotocol = 1;

                            string cmdip = "127.0.0.1";
                            int cmdport = 80;
                            string cmdstring = "<command ASCII string>";
                            int cmdtimertime = -1;
                            string cmdelapsedstring = "<command ASCII string after timer elapsed>";

                            string cmdurl = "http://127.0.0.1/doSomething.cgi";
                            string cmdelapsedurl = "http://127.0.0.1/doAnythingElse.cgi";
                            try
                            {
                                cmdname = mapcmd.Attributes["cmdname"].InnerText;
                                cmdprotocol = int.Parse(mapcmd.Attributes["cmdprotocol"].InnerText);
                                cmdip = mapcmd.Attributes["cmddestip"].InnerText;
                                cmdport = int.Parse(mapcmd.Attributes["cmddestport"].InnerText);
                                cmdstring = mapcmd.Attributes["cmdstring"].InnerText;
                                cmdtimertime = int.Parse(mapcmd.Attributes["cmdtimertime"].InnerText);
                                cmdelapsedstring = mapcmd.Attributes["cmdelapsedstring"].InnerText;

                                cmdurl = mapcmd.Attributes["cmdurl"].InnerText;
                                cmdelapsedurl = mapcmd.Attributes["cmdelapsedurl"].InnerText;
                            }
                            catch (Exception e)
                            {

                            }
                            Size iconsize = new Size(iconx, icony);
                            mapCMDlist.Add(new MapCMD(new Guid(mapcmd.Attributes["cmdid"].InnerText), cmdname, cmdprotocol, cmdip,
                                cmdport, cmdstring,cmdtimertime, cmdelapsedstring,cmdurl,cmdelapsedurl, posx, posy, iconsize, imgpath, imgpath_inactive));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("MapCMD not implemented in previous Version... will been upgraded on next properties save!");
                    }

                    // mapindex, mapname and mapdirectory are required; each map is appended to the
                    // list emptied earlier.
                    maps.Add(new MapItem(new Guid(import.Attributes["mapindex"].InnerText),
                        import.Attributes["mapname"].InnerText, import.Attributes["mapdirectory"].InnerText, mapcameras, mapoutputlist, mapvplist,
                        mapalertslist, maponmaplist, mapeventlist, generalMapIconSize, mapCMDlist, mapDeviceIOOutputlist,mapAbstractItemlist));                    
                }

                // Monitor options, monitors and scenarios are read only on a full import.
                if (includeMonitorConfiguration)
                {
                    try
                    {
                        XmlNode monitorconfigNode = iteminfo.SelectSingleNode("globalmonitorinfo");
                        // Without hideunauthorized, the other two flags are not read either.
                        hideUnauthorizedMonitors = bool.Parse(monitorconfigNode.Attributes["hideunauthorized"].InnerText);
                        try
                        {
                            allowMonitorRellocation = bool.Parse(monitorconfigNode.Attributes["allowmonitorrellocation"].InnerText);
                        }
                        catch (Exception e)
                        {

                        }
                        try
                        {
                            isMonitorAlwaysShown = bool.Parse(monitorconfigNode.Attributes["showmonitoralways"].InnerText);
                        }
                        catch (Exception e)
                        {

                        }
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        // Replaced with a new list although the old one was cleared above, so
                        // references to the cleared list stay empty.
                        displayMonitors = new List<Monitor>();
                        XmlNodeList monitorconfignodes = iteminfo.SelectNodes("monitorinfo");
                        foreach (XmlNode monitorconfignode in monitorconfignodes)
                        {
                            Monitor.DisplayType type = Monitor.DisplayType.Primary;
                            string typeString = monitorconfignode.Attributes["type"].InnerText;
                            // Case-insensitive comparison with the enum names written by
                            // Type.ToString(); unknown strings fall back to Primary.
                            if (typeString.ToLower().Equals(Monitor.DisplayType.Secondary.ToString().ToLower()))
                            {
                                type = Monitor.DisplayType.Secondary;
                            }
                            else if (typeString.ToLower().Equals(Monitor.DisplayType.MilestoneMatrix.ToString().ToLower()))
                            {
                                type = Monitor.DisplayType.MilestoneMatrix;
                            }
                            else if (typeString.ToLower().Equals(Monitor.DisplayType.Smart_X_Display.ToString().ToLower()))
                            {
                                type = Monitor.DisplayType.Smart_X_Display;
                            }
                            else if (typeString.ToLower().Equals("mivatordisplay"))
                            {
                                type = Monitor.DisplayType.Smart_X_Display;
                            }
                            string name = monitorconfignode.Attributes["name"].InnerText;
                            Guid id = new Guid(monitorconfignode.Attributes["id"].InnerText);
                            int screenindex = int.Parse(monitorconfignode.Attributes["index"].InnerText);
                            int screenrow = 0;
                            try
                            {
                                screenrow = int.Parse(monitorconfignode.Attributes["indexrow"].InnerText);
                            }
                            catch (Exception e)
                            {

                            }
                            int systemscreenindex = -1;
                            try
                            {
                                // Falls back to the column index when absent, so index="1" alone
                                // gives a system screen index of 1.
                                systemscreenindex = int.Parse(monitorconfignode.Attributes["systemscreenindex"].InnerText);
                            }
                            catch (Exception e)
                            {
                                systemscreenindex = screenindex;
                            }
                            bool visible = bool.Parse(monitorconfignode.Attributes["visible"].InnerText);
                            switch (type)
                            {
                                case Monitor.DisplayType.Primary:
                                case Monitor.DisplayType.Secondary:
                                case Monitor.DisplayType.MilestoneMatrix:
                                    Monitor display = new Monitor(type, name, id, systemscreenindex, screenindex, screenrow, visible);
                                    displayMonitors.Add(display);
                                    break;
                                case Monitor.DisplayType.Smart_X_Display:
                                    // ip and port are required for these displays; a missing one
                                    // stops monitor parsing and keeps the monitors already read.
                                    string monitoror_ip = monitorconfignode.Attributes["monitorip"].InnerText;
                                    int monitoror_port = int.Parse(monitorconfignode.Attributes["monitorport"].InnerText);
                                    bool monitororIsSmartRC = false;
                                    try
                                    {
                                        monitororIsSmartRC = bool.Parse(monitorconfignode.Attributes["isSmartRC"].InnerText);
                                    }
                                    catch (Exception e1)
                                    {
                                       
                                    }
                                    bool monitororIsSSL = false;
                                    try
                                    {
                                        monitororIsSSL = bool.Parse(monitorconfignode.Attributes["isssl"].InnerText);
                                    }
                                    catch (Exception e1)
                                    {

                                    }
                                    bool useAuthentication = false;
                                    try
                                    {
                                        if (monitorconfignode.Attributes["useauth"] != null)
                                        {
                                            useAuthentication = bool.Parse(monitorconfignode.Attributes["useauth"].InnerText);
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    string monitororUser = string.Empty;
                                    try
                                    {
                                        if (monitorconfignode.Attributes["user"] != null)
                                        {
                                            monitororUser = monitorconfignode.Attributes["user"].InnerText;
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    string monitororPassword = string.Empty;
                                    try
                                    {
                                        if (monitorconfignode.Attributes["pass"] != null)
                                        {
                                            monitororPassword = monitorconfignode.Attributes["pass"].InnerText;
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                    }

                                    X_Display xdisplay = new X_Display(type, name, id, systemscreenindex, screenindex, screenrow, visible,
                                        monitoror_ip, monitoror_port, monitororIsSmartRC, monitororIsSSL, useAuthentication, monitororUser, monitororPassword);
                                    try
                                    {
                                        // The first missing flag stops the rest of this group; the
                                        // two after it are read only when present.
                                        xdisplay.AllowShowHeader = bool.Parse(monitorconfignode.Attributes["allowshowheader"].InnerText);
                                        xdisplay.AllowShowCameraName = bool.Parse(monitorconfignode.Attributes["allowshowcameraname"].InnerText);
                                        xdisplay.AllowShowFramerate = bool.Parse(monitorconfignode.Attributes["allowshowframerate"].InnerText);
                                        xdisplay.AllowShowIndcator = bool.Parse(monitorconfignode.Attributes["allowshowindicator"].InnerText);
                                        xdisplay.AllowSwitchFullScreen = bool.Parse(monitorconfignode.Attributes["allowswitchfullscreen"].InnerText);
                                        xdisplay.AllowSwitchKeepAspect = bool.Parse(monitorconfignode.Attributes["allowswitchaspect"].InnerText);
                                        xdisplay.AllowSwitchBorder = bool.Parse(monitorconfignode.Attributes["allowswitchborder"].InnerText);
                                        xdisplay.AllowAudioOnOff = bool.Parse(monitorconfignode.Attributes["allowswitchaudio"].InnerText);
                                        xdisplay.PlaybackShiftDefault = int.Parse(monitorconfignode.Attributes["allowshiftplayback"].InnerText);
                                        if (monitorconfignode.Attributes["allowmousecontrol"] != null)
                                        {
                                            xdisplay.AllowMouseControl = bool.Parse(monitorconfignode.Attributes["allowmousecontrol"].InnerText);
                                        }
                                        if (monitorconfignode.Attributes["allowremoteview"] != null)
                                        {
                                            xdisplay.AllowRemoteView = bool.Parse(monitorconfignode.Attributes["allowremoteview"].InnerText);
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                    // Added even when some flags were left at the constructor
                                    // values.
                                    displayMonitors.Add(xdisplay);
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Readed a legacy configuration...< Vers. 2.0 --> No Monitor informations founc!");
                    }

                    try
                    {
                        // Parsed after maps and monitors so the links below resolve against the
                        // objects loaded from this same file.
                        XmlNodeList scenarioconfignodes = iteminfo.SelectNodes("scenarioinfo");
                        if (scenarioconfignodes != null)
                        {
                            foreach (XmlNode scenarioconfignode in scenarioconfignodes)
                            {
                                string description = "No description!";
                                try
                                {
                                    description = scenarioconfignode.Attributes["scenariodesc"].InnerText;
                                }
                                catch (Exception e)
                                {

                                }
                                Guid guid = new Guid(scenarioconfignode.Attributes["scenarioid"].InnerText);
                                string name = scenarioconfignode.Attributes["scenarioname"].InnerText;
                                Guid mapguid = new Guid(scenarioconfignode.Attributes["mapid"].InnerText);
                                List<ScenarioViewMonitor> scenarioviewlist = new List<ScenarioViewMonitor>();
                                bool isManualScenario = true;
                                Guid alarmguid = Guid.Empty;
                                try
                                {
                                    // Anything but "true" in any letter case marks the scenario
                                    // automatic; without the attribute the alarm id is not read.
                                    if (!scenarioconfignode.Attributes["ismanualscenario"].InnerText.ToLower().Equals("true"))
                                    {
                                        isManualScenario = false;
                                    }
                                    alarmguid = new Guid(scenarioconfignode.Attributes["alarmid"].InnerText);
                                }
                                catch (Exception e)
                                {

                                }
                                // Unlike DeserializeViewItemConfig, no check for an automatic
                                // scenario without alarm id is made here; every scenario whose
                                // required attributes parse is added.
                                XmlNodeList scenariomonitors = scenarioconfignode.SelectNodes("scenariomonitorinfo");
                                if (scenarioviewlist != null)
                                {
                                    foreach (XmlNode mapcam in scenariomonitors)
                                    {
                                        Guid monitorId = new Guid(mapcam.Attributes["scenariomonitorid"].InnerText);
                                        Guid viewPointId = new Guid(mapcam.Attributes["scenarioviewpointid"].InnerText);

                                        Guid presetguid = Guid.Empty;
                                        string presetname = "";
                                        try
                                        {
                                             presetguid = new Guid(mapcam.Attributes["scenariopresetcamid"].InnerText);
                                             presetname = mapcam.Attributes["scenariopresetname"].InnerText;                                            
                                        }
                                        catch (Exception e)
                                        {

                                        }
                                        // An unknown monitor id drops the link, and
                                        // getViewPointById returns a new empty MapViewPoint rather
                                        // than null for an unknown view point.
                                        Monitor monitor = getDisplayMonitorById(monitorId);
                                        MapViewPoint viewPoint = getViewPointById(viewPointId);
                                        // Quality 100, a black header, live view and a loop time
                                        // of 0 are fixed; only the preset id and name come from
                                        // the file.
                                        MapPresetCam emergencyPreset = new MapPresetCam(presetguid, presetname, 100, Color.Black,true,DateTime.MinValue,0);
                                        if (monitor != null && viewPoint.ViewPointId != null)
                                        {
                                            ScenarioViewMonitor scenarioViewMonitor = new ScenarioViewMonitor(monitor, viewPoint, emergencyPreset);
                                            scenarioviewlist.Add(scenarioViewMonitor);
                                        }
                                    }
                                }
                                ScenarioView scenarioView = new ScenarioView(guid, name, isManualScenario, alarmguid, description, scenarioviewlist, mapguid);
                                scenarioViews.Add(scenarioView);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Readed a legacy configuration... < Vers. 2.0 --> No Scenario information found!");
                    }
                }
            }            
            // Reached only when nothing above threw; the first map becomes the selection.
            if (this.maps.Count > 0)
            {
                selectedMap = this.maps[0].MapIndex;
            }
            // Marked dirty even on a maps-only import, so consumers rebuild their monitor windows
            // after every successful import.
            DisplayMonitorIsDirty = true;
            // The manager is told to apply settings first, then forms are told to redraw.
            FirePropertyChangedEvent(false);
            FireUpdateForms();
        }

        /// <summary>
        /// Forwards to the manager's ApplyMapSettings. Every exception, including the
        /// NullReferenceException of an item without manager, is swallowed, so setters never fail
        /// because of the manager.
        /// </summary>
        private void FirePropertyChangedEvent(bool formUpdate)
        {
            try
            {
                _viewItemManager.ApplyMapSettings(formUpdate);
            }
            catch(Exception e)
            {

            }
        }

        /// <summary>
        /// Raises updateForm only when there is at least one subscriber.
        /// </summary>
        public void FireUpdateForms()
        {
            if (updateForm != null)
            {
                updateForm(this,new EventArgs());
            }
        }

        /// <summary>
        /// The parameter shares the name of the event updateForm and hides it inside this method,
        /// so updateForm here is the bool. It only forwards to FirePropertyChangedEvent.
        /// </summary>
        public void SaveAndTransmitProperties(bool updateForm = true)
        {
            FirePropertyChangedEvent(updateForm);
        }

        /// <summary>
        /// Reads the full layout list from file through X_Display on every call and returns the
        /// first layout whose ID equals layoutId, or null.
        /// </summary>
        private CustomLayout getMivaTorViewLayoutById(int layoutId)
        {
            List<CustomLayout> layoutlist = X_Display.getCustomLayoutsFromFile();
            foreach (CustomLayout layout in layoutlist)
            {
                if (layout.ID == layoutId)
                {
                    return layout;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search by id, comparing string forms, which gives the same result as comparing
        /// the Guids. The first match wins and null means no monitor has that id.
        /// </summary>
        private Monitor getDisplayMonitorById(Guid monitorId)
        {
            foreach (Monitor monitor in displayMonitors)
            {
                if (monitor.Id.ToString().Equals(monitorId.ToString()))
                {
                    return monitor;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every view point of every map in map order. When no id matches, a new
        /// MapViewPoint is returned instead of null.
        /// </summary>
        private MapViewPoint getViewPointById(Guid viewPointId)
        {
            foreach (MapItem map in Maps)
            {
                foreach (MapViewPoint mapvp in map.MapViewPoints)
                {
                    if (mapvp.ViewPointId.ToString().Equals(viewPointId.ToString()))
                    {
                        return mapvp;
                    }
                }
            }
            return new MapViewPoint();
        }

        /// <summary>
        /// Plain accessor; incomingAlertConfig overwrites the value on every event.
        /// </summary>
        public bool IsEventServerVersion
        {
            get { return this.isEventServerVersion; }
            set { this.isEventServerVersion = value; }
        }
 
        /// <summary>
        /// Handles alert id lists pushed by AlertMessages. In the event server case, the list is
        /// taken over and the manager is asked to refresh its alert ids. Otherwise map alerts whose
        /// ids are not in the list are removed and the manager is notified without a form update.
        /// </summary>
        private void incomingAlertConfig(object sender, BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigEvents e)
        {
            if(e.IsEventServerVersion)
            {
                isEventServerVersion = true;
                // A null list empties the current ids; the manager's updateAlertGuids is then
                // called on the manager directly, without the swallowing wrapper.
                if (e.AlertGuids == null)
                {
                    alertConfigGuids.Clear();                    
                }
                else
                {
                    // The list object itself is taken over, so later additions through
                    // addAlertConfigGuid also change the event's list.
                    alertConfigGuids = e.AlertGuids;
                }
                _viewItemManager.updateAlertGuids();
            }
            else
            {
                isEventServerVersion = false;
                if (e.AlertGuids != null)
                {
                    // Same reference takeover in this branch before the map alerts are filtered
                    // against it.
                    alertConfigGuids = e.AlertGuids;
                    for (int mi = 0; mi < maps.Count; mi++)
                    {
                        // The index advances only when an alert is kept, because RemoveAt shifts
                        // the next alert into the current slot. With alerts [A, B, C] and list
                        // [B]: A is removed and B moves to slot 0, B is kept, then C is removed,
                        // leaving [B].
                        for (int alerti = 0; alerti < maps[mi].MapAlerts.Count; )
                        {
                            bool removealert = false;
                            foreach (Guid alertguid in e.AlertGuids)
                            {
                                // A match sets removealert, and a set flag keeps the alert; alerts
                                // with no match in the event's list are the ones removed.
                                if (alertguid.ToString().Equals(maps[mi].MapAlerts[alerti].AlertGuid.ToString()))
                                {
                                    removealert = true;
                                }
                            }

                            if (!removealert)
                            {
                                maps[mi].MapAlerts.RemoveAt(alerti);
                            }
                            else
                            {
                                alerti++;
                            }
                        }
                    }
                    // Only the manager is told, without a form update; updateForm is not raised
                    // here.
                    FirePropertyChangedEvent(false);
                }
                else
                {
                    // A null list in this branch empties the ids but leaves every map alert in
                    // place.
                    alertConfigGuids.Clear();
                    FirePropertyChangedEvent(false);
                }
            }
        }

        /// <summary>
        /// Plain flag; nothing in this class reads or changes it.
        /// </summary>
        public bool isMonitorConfigurationInProgress
        {
            get { return isMonitorConfigurationInProg; }
            set { isMonitorConfigurationInProg = value; }
        }

        /// <summary>
        /// Throws NullReferenceException when the item has no manager, as with the import scratch
        /// item.
        /// </summary>
        public Guid ViewID { get => _viewItemManager.FQID.ParentId; }
        public ControlRoomViewItemManager ViewItemManager { get => _viewItemManager; set => _viewItemManager = value; }
        /// <summary>
        /// Set to true by the readers; only this setter can set it back to false.
        /// </summary>
        public bool HasDeviceIO_MapItems
        {
            get
            {
                return hasDeviceIO_MapItems;
            }
            set
            {
                hasDeviceIO_MapItems = value;
            }
        }

        /// <summary>
        /// Same rule as HasDeviceIO_MapItems for abstract items.
        /// </summary>
        public bool HasAbstractItem_MapItems
        {
            get
            {
                return hasAbstractItem_MapItems;
            }
            set
            {
                hasAbstractItem_MapItems = value;
            }
        }

        /// <summary>
        /// Removes from every map the cameras, outputs, events, alerts, device outputs and abstract
        /// items whose ids no longer resolve on the platform, then reports the result with a form
        /// update. View points, nested maps and commands are left as they are.
        /// </summary>
        internal void ClearConfiguration()
        {
            foreach (MapItem map in Maps)
            {
                // remove items not present in server config

                // check that all camera items are in the environment...

                List<MapCamera> camerasToRemove = new List<MapCamera>();
                // Objects to drop are gathered first and removed afterwards, because removing from
                // a List while enumerating it with foreach throws InvalidOperationException.
                foreach (MapCamera camera in map.MapCameras)
                {
                    // Looked up as a camera by the platform configuration; a null result marks the
                    // camera for removal.
                    VideoOS.Platform.Item _serverItem = VideoOS.Platform.Configuration.Instance.GetItem(camera.CameraId, VideoOS.Platform.Kind.Camera);
                    if (_serverItem == null)
                    {
                        camerasToRemove.Add(camera);
                    }                    
                }
                foreach (MapCamera mapcam in camerasToRemove)
                {
                    map.MapCameras.Remove(mapcam);
                }

                // check that all output items are in the environment...
                List<MapOutput> outputsToRemove = new List<MapOutput>();
                foreach (MapOutput output in map.MapOutputs)
                {
                    // Outputs are checked against the Output kind.
                    VideoOS.Platform.Item _serverItem = VideoOS.Platform.Configuration.Instance.GetItem(output.OutputID, VideoOS.Platform.Kind.Output);
                    if (_serverItem == null)
                    {
                        outputsToRemove.Add(output);
                    }
                }
                foreach (MapOutput output in outputsToRemove)
                {
                    map.MapOutputs.Remove(output);
                }

                //check that all event items are in the environment...
                List<MapEvent> eventsToRemove = new List<MapEvent>();
                foreach (MapEvent mapvp in map.MapEvents)
                {
                    // Events are checked against the TriggerEvent kind only.
                    VideoOS.Platform.Item _viewitem = VideoOS.Platform.Configuration.Instance.GetItem(mapvp.EventID, VideoOS.Platform.Kind.TriggerEvent);
                    if (_viewitem == null)
                    {
                        eventsToRemove.Add(mapvp);
                    }
                }
                foreach (MapEvent mapevent in eventsToRemove)
                {
                    map.MapEvents.Remove(mapevent);
                }

                //check that all alert items are in the environment...
                
                List<MapAlert> alertsToRemove = new List<MapAlert>();
                // An alert is kept when its id resolves as any of: trigger event, input event,
                // camera, smart I/O input, smart I/O output or abstract item. The checks run in
                // that order and stop at the first hit.
                foreach (MapAlert mapalert in map.MapAlerts)
                {
                    try
                    {                        
                        VideoOS.Platform.Item _viewitemTE = VideoOS.Platform.Configuration.Instance.GetItem(mapalert.AlertGuid, VideoOS.Platform.Kind.TriggerEvent);
                        bool existing = false;
                        if (_viewitemTE != null)
                        {
                            existing = true;
                        }
                        else
                        {
                            VideoOS.Platform.Item _viewitemIE = VideoOS.Platform.Configuration.Instance.GetItem(mapalert.AlertGuid, VideoOS.Platform.Kind.InputEvent);
                            if (_viewitemIE != null)
                            {
                                existing = true;
                            }
                            else
                            {
                                VideoOS.Platform.Item _viewitemCam = VideoOS.Platform.Configuration.Instance.GetItem(mapalert.AlertGuid, VideoOS.Platform.Kind.Camera);
                                if (_viewitemCam != null)
                                {
                                    existing = true;
                                }
                                else
                                {

                                    VideoOS.Platform.Item _viewitemSmarIO = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, mapalert.AlertGuid);
                                    // The input lookup also checks that the returned item really
                                    // is of the input kind before counting it as found.
                                    if ((_viewitemSmarIO != null) && _viewitemSmarIO.FQID.Kind.Equals(SmartControlRoomDefinition.SmartIODeviceInputKind))
                                    {
                                        existing = true;
                                    }
                                    else
                                    {
                                        VideoOS.Platform.Item _viewitemSmarIOOut = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapalert.AlertGuid);
                                        if (_viewitemSmarIOOut != null)
                                        {
                                            existing = true;
                                        }
                                        else
                                        {
                                            VideoOS.Platform.Item _viewitemSmarAbstractItem = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapalert.AlertGuid);
                                            if (_viewitemSmarAbstractItem != null)
                                            {
                                                existing = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // An alert is dropped only when every lookup returned nothing.
                        if (!existing)
                        {
                            alertsToRemove.Add(mapalert);
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
                foreach (MapAlert mapalert in alertsToRemove)
                {
                    map.MapAlerts.Remove(mapalert);
                }

                List<MapDeviceIOOutput> deviceIOOutputsToRemove = new List<MapDeviceIOOutput>();
                foreach (MapDeviceIOOutput mapped_Output in map.MapDeviceIOOutputs)
                {
                    // Outputs whose platform item could not be found at load time get one more
                    // lookup here.
                    if (mapped_Output.OutputObject == null)
                    {
                        mapped_Output.OutputObject = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapped_Output.MapItemObjectId);
                    }
                    VideoOS.Platform.Item mappedOutputItem = mapped_Output.OutputObject;
                    // Removed only if the item is still unresolved after that second lookup.
                    if (mappedOutputItem == null)
                    {
                        deviceIOOutputsToRemove.Add(mapped_Output);
                    }
                }
                foreach (MapDeviceIOOutput deviceIO_Output in deviceIOOutputsToRemove)
                {
                    map.MapDeviceIOOutputs.Remove(deviceIO_Output);
                }

                List<MapAbstractItem> removeAbstractItemsList = new List<MapAbstractItem>();
                foreach (MapAbstractItem mapped_AbstractItem in map.MapAbstractItems)
                {
                    // Abstract items get the same second lookup as device outputs before being
                    // judged.
                    if (mapped_AbstractItem.AbstractItemObject == null)
                    {                        
                        mapped_AbstractItem.AbstractItemObject = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapped_AbstractItem.MapItemObjectId);
                    }
                    VideoOS.Platform.Item mappedAbstractItem = mapped_AbstractItem.AbstractItemObject;
                    if (mappedAbstractItem == null)
                    {
                        removeAbstractItemsList.Add(mapped_AbstractItem);
                    }
                }
                foreach (MapAbstractItem mapped_AbstractItem in removeAbstractItemsList)
                {
                    map.MapAbstractItems.Remove(mapped_AbstractItem);
                }
            }
            // Pushes the pruned configuration to the manager and requests a form update.
            SaveAndTransmitProperties(true);
        }
    }
}
