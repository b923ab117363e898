/*
 * Reaches the host client's internal controllers by reflection and reads the VideoOS.Platform
 * configuration tree. The private constructor walks a chain of properties from
 * EnvironmentManager.Instance and caches six host objects. Later methods read more properties or
 * call methods on those cached objects to get a login token, the selected view, the hotspot
 * camera, view layouts and screen bounds, or to change the hotspot. A second group of methods
 * walks configuration items recursively and flattens cameras, views, trigger events, inputs,
 * outputs and recording servers into TaggedItemOwn lists, passing each entry a dot-joined tree
 * path. Callers reach everything through the lazily created Instance, and ReInitialize swaps in a
 * fresh one. Some methods swallow exceptions and return null, an empty list or a fallback text;
 * the others let reflection failures propagate to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartControlRoom
{
    public class ControllerManagerExtension
    {
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read, so the
        /// constructor's reflection runs only when the extension is first used.
        /// </summary>
        private static ControllerManagerExtension _instance;
        public static ControllerManagerExtension Instance
        {
            get
            {
                // The first caller builds the object. Every later caller gets the same object
                // until ReInitialize replaces it.
                if (_instance == null)
                {
                    _instance = new ControllerManagerExtension();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The new instance repeats every reflection lookup against the current host objects and
        /// starts with an empty screenBounds cache. References already taken from Instance keep
        /// pointing at the old object.
        /// </summary>
        internal void ReInitialize()
        {
            _instance = new ControllerManagerExtension();
        }

        /// <summary>
        /// Host objects are kept as plain object. Each method rediscovers their members through
        /// GetType at call time.
        /// </summary>
        private object _controllerManagerObject = null;
        private object _multiWindowController = null;
        private object _applicationController = null;
        private object _privacyMaskManager = null;
        private object _serverCommandController = null;
        private object _SystemInformation = null;
        /// <summary>
        /// Monitor rectangles, filled on the first GetBoundsOfScreen call. The primary screen comes
        /// first and the secondaries follow, so a screen index is a position in this list.
        /// </summary>
        List<Rectangle> screenBounds = new List<Rectangle>();

        /// <summary>
        /// The order matters. _controllerManagerObject must be read first because four of the
        /// others come from it, and _applicationController must exist before PrivacyMaskManager and
        /// SystemInformation are read from it. A missing property makes GetInstanceProperty throw,
        /// so construction, and with it the first Instance read, fails.
        /// </summary>
        private ControllerManagerExtension()
        {
            _controllerManagerObject = GetInstanceProperty(EnvironmentManager.Instance.GetType(), EnvironmentManager.Instance, "ControllerManager");
            _serverCommandController = GetInstanceProperty(this._controllerManagerObject.GetType(), this._controllerManagerObject, "ServerCommandController");
            _multiWindowController = GetInstanceProperty(_controllerManagerObject.GetType(), _controllerManagerObject, "MultiWindowController");
            _applicationController = GetInstanceProperty(_controllerManagerObject.GetType(), _controllerManagerObject, "ApplicationController");
            _privacyMaskManager = GetInstanceProperty(_applicationController.GetType(), _applicationController, "PrivacyMaskManager");
            _SystemInformation = GetInstanceProperty(_applicationController.GetType(), _applicationController, "SystemInformation");
        }
        /// <summary>
        /// 해당 프로퍼티의 타입과 값을 type과 instance로 찾아서 object로 반환한다
        /// </summary>
        /// <param name="type"></param>
        /// <param name="instance"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static object GetInstanceProperty(Type type, object instance, string propertyName)
        {
            // The flags cover public and non-public, instance and static members, so internal host
            // properties can be read. For a static property the instance argument is ignored.
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            // GetProperty returns null when no property of that name matches, and the GetValue
            // call below then throws NullReferenceException.
            PropertyInfo instanceProperty = type.GetProperty(propertyName, bindFlags);
            return instanceProperty.GetValue(instance);
        }
        /// <summary>
        /// 로그인 토큰값을 가져온다.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal string GetLoginToken(System.Guid id)
        {
            // GetMethod with a type array matches only a public GetLoginToken overload taking one
            // Guid.
            MethodInfo getTokenMethod = _serverCommandController.GetType().GetMethod("GetLoginToken", new Type[] { typeof(Guid) });
            object result = getTokenMethod.Invoke(_serverCommandController, new object[] { id });
            // The host's result is converted to its string form; a null result throws here.
            string value = result.ToString();
            return value;
        }

        /// <summary>
        /// 선택된 뷰 이름중에 Spot지정된 카메라를 전체화면으로 표시되는 카메라를 가져온다. (단지 Spot으로 지정된 Camera 이름을 얻을 수 있다.)
        /// </summary>
        /// <returns></returns>
        internal List<string> GetSelectedViewItemNames()
        {
            // Collects the DisplayName of each entry in the selected view's ViewItems collection,
            // in enumeration order.
            List<string> selectedViewItemNames = new List<string>();
            // GetSelectedView returns null when its lookups fail, and the GetType call below then
            // throws NullReferenceException.
            object selectedView = GetSelectedView();
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo viewItemsProperty = selectedView.GetType().GetProperty("ViewItems", bindFlags);
            object viewItems = viewItemsProperty.GetValue(selectedView);
            IEnumerable enumerableItems = viewItems as IEnumerable;
            foreach (object item in enumerableItems)
            {
                PropertyInfo displayNameProperty = item.GetType().GetProperty("DisplayName", bindFlags);
                // ToString is applied to each DisplayName, so a null name throws and aborts the
                // whole list.
                selectedViewItemNames.Add(displayNameProperty.GetValue(item).ToString());
            }
            return selectedViewItemNames;
        }

        /// <summary>
        /// 시스템에 등록된 모든 ViewItem들을 가져온다.
        /// </summary>
        /// <returns></returns>
        public IList GetAllOldViewItems()
        {
            // The path is application controller, then Configuration, then ViewGroupManager, then
            // GetAllViews(), each step by reflection. Any exception on the way is swallowed and an
            // empty list is returned instead.
            try
            {
                BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo configProperty = _applicationController.GetType().GetProperty("Configuration", bindFlags);
                object configuration = configProperty.GetValue(_applicationController);
                PropertyInfo viewGroupManagerProperty = configuration.GetType().GetProperty("ViewGroupManager", bindFlags);
                object viewGroupManager = viewGroupManagerProperty.GetValue(configuration);
                MethodInfo getAllviewsMethod = viewGroupManager.GetType().GetMethod("GetAllViews", new Type[] { });
                // If GetAllViews returns something that is not an IList, the as cast yields null
                // and null is returned, not the empty list.
                IList allViews = getAllviewsMethod.Invoke(viewGroupManager, new object[] { }) as IList;
                return allViews;
            }
            catch (Exception)
            {

            }
            return new List<object>();
        }

        /// <summary>
        /// Private
        /// 선택된 카메라 view를 가져온다.
        /// </summary>
        /// <returns></returns>
        private object GetSelectedView()
        {
            // Tries a SelectedView property directly on the application controller. When that
            // property does not exist, it reads SelectedView from the object held in
            // GlobalViewSelection.
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            object selectedView = null;
            try
            {
                PropertyInfo selectedViewProperty = _applicationController.GetType().GetProperty("SelectedView", bindFlags);
                if (selectedViewProperty != null)
                {
                    selectedView = selectedViewProperty.GetValue(_applicationController);
                }
                else
                {
                    PropertyInfo globalViewSelectionProperty = _applicationController.GetType().GetProperty("GlobalViewSelection", bindFlags);
                    object globalViewSelection = globalViewSelectionProperty.GetValue(_applicationController);
                    Type globalViewSelectionType = globalViewSelection.GetType();
                    PropertyInfo selectedViewProperty2 = globalViewSelectionType.GetProperty("SelectedView", bindFlags);
                    selectedView = selectedViewProperty2.GetValue(globalViewSelection);
                }
            }
            catch (Exception)
            {
            }
            // selectedView is still null when the lookup threw or the property held null.
            return selectedView;

        }

        /// <summary>
        /// Hot spot(최대로 한화면에 보여지는 카메라) 지정된 Camera를 가져온다.
        /// </summary>
        /// <returns></returns>
        internal Item GetHotspotCamera()
        {
            // Uses the same two routes as GetSelectedView: a HotspotCamera property on the
            // application controller, otherwise the one on GlobalHotspotController. The host
            // camera object is mapped to a platform Item through its DeviceId Guid with
            // Configuration.Instance.GetItem and Kind.Camera.
            Item cameraItem = null;
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                Type appType = _applicationController.GetType();
                PropertyInfo hotspotCamera = appType.GetProperty("HotspotCamera", bindFlags);
                if (hotspotCamera != null)
                {
                    // In this branch a null hotspot makes GetType throw, which the catch turns
                    // into a null return. The fallback branch checks for null explicitly instead.
                    object hotCamera = hotspotCamera.GetValue(_applicationController);
                    Type type = hotCamera.GetType();
                    // GetProperty without flags finds only public properties, so DeviceId must be
                    // public on the host camera type.
                    PropertyInfo deviceId = type.GetProperty("DeviceId");
                    // The unboxing cast requires DeviceId to hold a Guid. Any other type throws
                    // InvalidCastException, which the catch below absorbs.
                    Guid cameraId = (System.Guid)deviceId.GetValue(hotCamera);
                    cameraItem = Configuration.Instance.GetItem(cameraId, Kind.Camera);
                }
                else
                {
                    PropertyInfo globalHotspotController = appType.GetProperty("GlobalHotspotController", bindFlags);
                    object hotspotController = globalHotspotController.GetValue(_applicationController);
                    Type gtype = hotspotController.GetType();
                    PropertyInfo hotspotCamera2 = gtype.GetProperty("HotspotCamera", bindFlags);
                    object hotCamera = hotspotCamera2.GetValue(hotspotController);
                    // A null hotspot here means none is set, and cameraItem stays null.
                    if (hotCamera != null)
                    {
                        Type type = hotCamera.GetType();
                        PropertyInfo deviceId = type.GetProperty("DeviceId");
                        Guid cameraId = (System.Guid)deviceId.GetValue(hotCamera);
                        cameraItem = Configuration.Instance.GetItem(cameraId, Kind.Camera);
                    }

                }
            }
            catch (Exception)
            {
            }
            return cameraItem;
        }

        /// <summary>
        /// Makes the given camera the hotspot. The camera's ObjectId is first resolved to the
        /// host's own camera object through SystemInformation.ServerConfiguration.GetCamera, and
        /// that object, not the platform Item, is passed to UpdateHotspotCamera. If the application
        /// controller has a matching UpdateHotspotCamera it is called directly; otherwise the
        /// GlobalHotspotController route is used. Every failure is swallowed.
        /// </summary>
        public void updateHotspot(Item cameraItem)
        {
            try
            {
                // A null cameraItem throws here, the catch absorbs it, and the call then has no
                // effect.
                Guid cameraid = cameraItem.FQID.ObjectId;
                BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                // ServerConfiguration is read from the SystemInformation object cached by the
                // constructor. If GetCamera returns null, the whole update is skipped.
                object serverConfigCache = GetInstanceProperty(_SystemInformation.GetType(), _SystemInformation, "ServerConfiguration");
                MethodInfo getCameraMethod = serverConfigCache.GetType().GetMethod("GetCamera", new Type[] { typeof(Guid) });
                object FindCamera = getCameraMethod.Invoke(serverConfigCache, new object[] { cameraid });
                if (FindCamera != null)
                {
                    MethodInfo updateHotspotCameraMethod = null;
                    Type appType = _applicationController.GetType();
                    // The parameter types come from the runtime types of the controller manager
                    // and the found camera, so the host method must accept those types. The
                    // trailing null is the parameter-modifier array.
                    updateHotspotCameraMethod = appType.GetMethod("UpdateHotspotCamera", new Type[] { this._controllerManagerObject.GetType(), FindCamera.GetType() }, null);
                    if (updateHotspotCameraMethod != null)
                    {
                        updateHotspotCameraMethod.Invoke(_applicationController, new object[] { _controllerManagerObject, FindCamera });
                    }
                    else
                    {
                        PropertyInfo globalHotspotController = appType.GetProperty("GlobalHotspotController", bindFlags);
                        object hotspotController = globalHotspotController.GetValue(_applicationController);
                        Type gtype = hotspotController.GetType();

                        // Fallback route: the multi-window controller, then
                        // GetGlobalSelectedWindowManager(), then WorkroomController, then
                        // SelectedWorkroom. That workroom becomes the first argument of the
                        // hotspot controller's UpdateHotspotCamera.
                        Type mwContype = this._multiWindowController.GetType();
                        MethodInfo getGlobalSelectedWindowManagerMethod = mwContype.GetMethod("GetGlobalSelectedWindowManager");
                        object selectedWindowManager = getGlobalSelectedWindowManagerMethod.Invoke(_multiWindowController, new object[] { });
                        PropertyInfo workroomControllerProperty = selectedWindowManager.GetType().GetProperty("WorkroomController", bindFlags);
                        object workroomController = workroomControllerProperty.GetValue(selectedWindowManager);
                        PropertyInfo selectedWorkroom = workroomController.GetType().GetProperty("SelectedWorkroom", bindFlags);
                        object selectedWR = selectedWorkroom.GetValue(workroomController);
                        // The overload is again chosen from runtime types, here the selected
                        // workroom and the host camera. If it is not found, Invoke on null throws
                        // and the catch swallows it.
                        MethodInfo updateHotspotCameraMethod2 = gtype.GetMethod("UpdateHotspotCamera", new Type[] { selectedWR.GetType(), FindCamera.GetType() }, null);
                        updateHotspotCameraMethod2.Invoke(hotspotController, new object[] { selectedWR, FindCamera });
                    }

                }

            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// workspace에 등록된 layout의 id로 해당 정보를 가져온다.
        /// </summary>
        /// <param name="layoutId"></param>
        /// <returns></returns>
        public CustomViewLayout GetViewLayoutById(Guid layoutId)
        {
            // Rebuilds the full layout list, including icon conversion, on every call. It then
            // returns the first CustomViewLayout whose Id equals layoutId, or null when none
            // matches.
            foreach (CustomViewLayout cv in GetAllViewLayouts())
            {
                if (cv.Id.Equals(layoutId))
                {
                    return cv;
                }

            }
            return null;
        }

        /// <summary>
        /// workspace에 등록된 layout들을 모두 가져온다.
        /// </summary>
        /// <returns></returns>
        public List<CustomViewLayout> GetAllViewLayouts()
        {

            // ViewLayouts must be an ICollection. For each layout, CustomId, DisplayName and the
            // ViewLayoutArray rectangles are read by reflection and wrapped in a CustomViewLayout.
            object viewLayout = GetInstanceProperty(_applicationController.GetType(), _applicationController, "ViewLayouts");
            List<CustomViewLayout> layouts = new List<CustomViewLayout>();
            foreach (object layout in viewLayout as ICollection)
            {
                // CustomId is unboxed as Guid and ViewLayoutArray is cast to Rectangle[]. These
                // reads sit outside the try, so a type mismatch aborts the whole list.
                Guid mLayoutId = (Guid)GetInstanceProperty(layout.GetType(), layout, "CustomId");
                String mLayoutDisplayName = GetInstanceProperty(layout.GetType(), layout, "DisplayName").ToString();
                System.Drawing.Rectangle[] mLayoutArea = (System.Drawing.Rectangle[])GetInstanceProperty(layout.GetType(), layout, "ViewLayoutArray");
                Image layoutIcon = null;
                System.Windows.Media.Imaging.BitmapSource ms_bit = null;
                try
                {
                    // The icon route depends on the major version of the assembly that defines the
                    // layout type. For example, major version 23 reads the Icon property as a
                    // System.Drawing.Image, while 24 converts IconSource.BitmapSource.
                    if (layout.GetType().Assembly.GetName().Version.Major < 24)
                    {
                        layoutIcon = (System.Drawing.Image)GetInstanceProperty(layout.GetType(), layout, "Icon");
                    }
                    else
                    {
                        object iconSource = GetInstanceProperty(layout.GetType(), layout, "IconSource");
                        ms_bit = GetInstanceProperty(iconSource.GetType(), iconSource, "BitmapSource") as System.Windows.Media.Imaging.BitmapSource;
                        // A null BitmapSource, left by a failed as cast, makes BitmapFrame.Create
                        // throw, and the catch below absorbs it.
                        layoutIcon = BitmapFromSource(ms_bit);
                    }
                }
                catch (Exception)
                {
                }
                // Every layout is added, with a null icon when icon retrieval failed.
                layouts.Add(new CustomViewLayout(mLayoutDisplayName, layoutIcon, mLayoutId, mLayoutArea));
            }
            return layouts;
        }

        /// <summary>
        /// Private
        /// </summary>
        /// <param name="bitmapsource"></param>
        /// <returns></returns>
        private static System.Drawing.Bitmap BitmapFromSource(System.Windows.Media.Imaging.BitmapSource bitmapsource)
        {
            // Converts a WPF BitmapSource to a GDI+ Bitmap by encoding it as BMP into a memory
            // stream and loading that stream.
            System.Drawing.Bitmap bm;
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                System.Windows.Media.Imaging.BitmapEncoder enc = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream);
                // A Bitmap created from a stream needs the stream kept open for its lifetime. The
                // copy made here does not, so the stream can be disposed when the using block
                // ends.
                bm = new System.Drawing.Bitmap(bitmap);
            }
            return bm;
        }

        /// <summary>
        /// 지정된 PTZ카메라에 지정된 Preset명을 호출하는 동작
        /// </summary>
        /// <param name="camerId"></param>
        /// <param name="presetName"></param>
        public void GotoPTZPresetOfCameraByName(Guid camerId, string presetName)
        {

            // Nothing is sent when the camera or the preset is not found.
            Item ptzPreset = GetPTZPresetOfCameraByName(camerId, presetName);
            if (ptzPreset != null)
            {
                // A TriggerCommand control message is addressed to the preset's FQID.
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), ptzPreset.FQID);
            }
        }
        /// <summary>
        /// 지정된 PTZ카메라의 지정된 Preset명을 가져옵니다.
        /// </summary>
        /// <param name="camerId"></param>
        /// <param name="presetName"></param>
        /// <returns></returns>
        public Item GetPTZPresetOfCameraByName(Guid camerId, string presetName)
        {
            Item cameraItem = Configuration.Instance.GetItem(camerId, Kind.Camera);
            if (cameraItem != null)
            {
                List<Item> presets = getPTZPresetListOf(cameraItem);
                foreach (Item item in presets)
                {
                    // Both sides are lowered with the current culture, and the first preset in
                    // child order wins. A null presetName throws.
                    if (item.Name.ToLower().Equals(presetName.ToLower()))
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Keeps only the camera's direct children whose FQID kind is Preset; grandchildren are not
        /// searched. A null child list gives an empty result.
        /// </summary>
        private List<Item> getPTZPresetListOf(Item cameraItem)
        {
            List<Item> presetList = new List<Item>();
            // A null cameraItem throws here.
            List<Item> children = cameraItem.GetChildren();
            if (children != null)
            {
                foreach (var item in children)
                {
                    if (item.FQID.Kind == Kind.Preset)
                    {
                        presetList.Add(item);

                    }
                }
            }

            return presetList;
        }

        /// <summary>
        /// 지정된 카메라(device_item)을 이름으로 찾아서 반환한다.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public Item getCameraByName(string fullName)
        {
            // The full camera tree is walked again on each call.
            List<TaggedItemOwn> cameraItemList = GetCameraList();
            foreach (TaggedItemOwn titem in cameraItemList)
            {
                // Text and Value.Name are both the item's own name whenever Value is set, so the
                // stored path takes no part in the match. The first case-insensitive match in
                // GetCameraList order is returned.
                if (titem.Value.Name.ToLower().Equals(fullName.ToLower()))
                {
                    return titem.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 지정된 뷰(SCViewAndLayoutItem)을 이름으로 찾아서 반환한다.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public Item getViewItemByName(string fullName)
        {
            List<TaggedItemOwn> viewItemList = getViewList();
            foreach (TaggedItemOwn titem in viewItemList)
            {
                // TaggedItemOwn.Text returns Value.Name whenever Value is set, so this also
                // matches the view's own name rather than its group path.
                if (titem.Text.ToLower().Equals(fullName.ToLower()))
                {
                    return titem.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 시스템에 등록되어 있는 카메라(device_item)들의 목록을 가져온다.
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> GetCameraList()
        {
            // Starts from each top-level Kind.Camera item and flattens its subtree with
            // searchCameraNodeChild, seeding the path with the root's name.
            List<TaggedItemOwn> cameraItemList = new List<TaggedItemOwn>();
            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.Camera);
            foreach (Item cameraItem in nodes)
            {
                searchCameraNodeChild(cameraItem, cameraItem.Name, cameraItemList);
            }
            return cameraItemList;
        }

        /// <summary>
        /// 카메라 최상위 항목 중 ObjectId가 지정된 server의 ObjectId와 같은 항목에서 카메라(device_item)들의 목록을 가져온다.
        /// </summary>
        /// <param name="server">대상 서버 Item</param>
        /// <returns>List of TaggedItemOwn for matching cameras</returns>
        public List<TaggedItemOwn> GetCameraByServerList(Item server)
        {
            // Prepare result collection
            List<TaggedItemOwn> cameraItemList = new List<TaggedItemOwn>();

            // Retrieve candidate camera items
            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.Camera);
            foreach (Item cameraItem in nodes)
            {
                // Only roots whose ObjectId equals the server item's ObjectId are expanded; every
                // other root is skipped along with its subtree.
                if (cameraItem.FQID.ObjectId.Equals(server.FQID.ObjectId))
                    searchCameraNodeChild(cameraItem, cameraItem.Name, cameraItemList);
            }

            return cameraItemList;
        }

        /// <summary>
        ///   평면으로 장치의 목록을 보여주기 때문에 타입명이 DeviceItem이고 FolderType이 폴더가 아닌 항목만 cameraItemList에 넣고,
        ///   그 외의 항목은 하위 항목을 탐색한다.
        /// </summary>
        /// <param name="cameraItem"></param>
        /// <param name="name"></param>
        /// <param name="cameraItemList"></param>
        private void searchCameraNodeChild(Item cameraItem, string name, List<TaggedItemOwn> cameraItemList)
        {
            // A node counts as a camera when its runtime class name contains DeviceItem and it is
            // not a folder; every other node is descended into.
            Item tempVar = cameraItem;

            if (tempVar.GetType().Name.Contains("DeviceItem") && tempVar.FQID.FolderType == FolderType.No)
            {
                // The ObjectId check adds each camera once. A camera reachable through several
                // groups is kept under the first path found.
                var exist = cameraItemList.Any(x => x.Value.FQID.ObjectId == cameraItem.FQID.ObjectId);
                if (!exist)
                {
                    cameraItemList.Add(new TaggedItemOwn(cameraItem, name));
                }
            }
            else
            {
                // GetChildren's list is read through Count, so a null list throws here.
                List<Item> children = tempVar.GetChildren();
                if (children.Count > 0)
                {
                    foreach (Item cItem in children)
                    {
                        // Each level appends a dot and the child name. For example, root "All
                        // Cameras" with child "Lobby" gives "All Cameras.Lobby".
                        searchCameraNodeChild(cItem, name + "." + cItem.Name, cameraItemList);
                    }
                }
            }
        }

        /// <summary>
        /// 시스템에 등록되어 있는 뷰들의 목록을 가져온다.
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> getViewList()
        {
            // Roots come from ClientControl.Instance.GetViewGroupItems rather than Configuration,
            // and each root starts the path with its own name.
            List<TaggedItemOwn> viewItemList = new List<TaggedItemOwn>();
            List<Item> nodes = ClientControl.Instance.GetViewGroupItems();
            foreach (Item viewItem in nodes)
            {
                searchViewNodeChild(viewItem, viewItem.Name, viewItemList);
            }
            return viewItemList;
        }

        /// <summary>
        /// 지정된 view에 속한 하위 view들을 모두 탐색하여 view item 중 마지막 장치단위의 view만 viewItemList에 넣는다.
        /// </summary>
        /// <param name="viewItem"></param>
        /// <param name="name"></param>
        /// <param name="viewItemList"></param>
        private void searchViewNodeChild(Item viewItem, string name, List<TaggedItemOwn> viewItemList)
        {
            // Leaves are nodes whose runtime class name contains SCViewAndLayoutItem. There is no
            // ObjectId check, so a view reached twice is listed twice.
            Item tempVar = viewItem;
            if (tempVar.GetType().Name.Contains("SCViewAndLayoutItem"))
            {
                viewItemList.Add(new TaggedItemOwn(viewItem, name));
            }
            else
            {
                List<Item> children = tempVar.GetChildren();
                if (children.Count > 0)
                {
                    foreach (Item cItem in children)
                    {
                        searchViewNodeChild(cItem, name + "." + cItem.Name, viewItemList);
                    }
                }
            }
        }

        /// <summary>
        /// 시스템에 등록되어 있는 모든 탈리거이벤트목록을 가져옵니다.
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> GetEventList()
        {
            List<TaggedItemOwn> eventlist = new List<TaggedItemOwn>();

            // 설정 → 규칙 및 이벤트 → 트리거 이벤트
            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.TriggerEvent);
            // A null result from GetItemsByKind yields an empty list instead of an exception.
            if (nodes == null) return eventlist;
            foreach (Item eventitem in nodes)
                SearchEventNodeChild(eventitem, eventitem.Name, eventlist);
            return eventlist;
        }

        /// <summary>
        /// 트리 구조의 이벤트(이벤트 그룹) 중 leaf 항목만 서치해서 eventlist에 추가한다.
        /// </summary>
        /// <param name="eventItem"></param>
        /// <param name="pathSoFar"></param>
        /// <param name="targetList"></param>
        private void SearchEventNodeChild(Item eventItem, string pathSoFar, List<TaggedItemOwn> targetList)
        {
            // The leaf test is FolderType alone, with no class-name check, so any non-folder item
            // under the trigger-event roots is listed.
            if (eventItem == null) return;

            // leaf 항목인지 판단 (FolderType.No == 실제 이벤트/장치)
            if (eventItem.FQID.FolderType == FolderType.No)
            {
                // De-duplication is by ObjectId, so the first path that reaches an item is the one
                // kept.
                var exist = targetList.Any(x => x.Value.FQID.ObjectId == eventItem.FQID.ObjectId);
                if (!exist)
                {
                    // 파라미터로 받은 pathSoFar(화면에 보이는 트리 경로)를 사용
                    targetList.Add(new TaggedItemOwn(eventItem, pathSoFar));
                }
            }
            else
            {
                var children = eventItem.GetChildren();
                // 자식이 없거나 null이면 더 이상 진행하지 않음
                if (children == null || children.Count == 0) return;

                // The IsNullOrEmpty check keeps an empty parent path from producing a leading dot.
                // For example, parent "" with child "Door" gives "Door", while parent "Site" gives
                // "Site.Door".
                foreach (var child in children)
                {
                    // 재귀 호출 전에 화면에 보여질 경로(pathSoFar + "." + child.Name)를 만든 뒤 전달
                    string childPath = string.IsNullOrEmpty(pathSoFar) ? child.Name : pathSoFar + "." + child.Name;
                    SearchEventNodeChild(child, childPath, targetList);
                }
            }
        }

        /// <summary>
        /// 장치에서 발생되는 입력 이벤트를 제외한 규칙및 이벤트 > 입력 → 수동실행 등 & 장치- 입력을 포함한 이벤트 리스트를 가져옴
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> GetInputList()
        {
            // Uses the same flattening as GetEventList, but rooted at Kind.InputEvent items and
            // walked by SearchInputNodeChild.
            List<TaggedItemOwn> eventlist = new List<TaggedItemOwn>();
            // 설정 → 규칙 및 이벤트 → 이벤트 → 입력 → 수동실행
            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.InputEvent);
            if (nodes == null) return eventlist;
            foreach (Item inputItem in nodes)
            {
                SearchInputNodeChild(inputItem, inputItem.Name, eventlist);
            }
            return eventlist;
        }

        /// <summary>
        /// 트리 구조의 입력(입력 그룹) 중 leaf 항목만 서치해서 inputlist에 추가한다.
        /// </summary>
        /// <param name="inputItem"></param>
        /// <param name="pathSoFar"></param>
        /// <param name="targetList"></param>
        private void SearchInputNodeChild(Item inputItem, string pathSoFar, List<TaggedItemOwn> targetList)
        {
            // Mirrors SearchEventNodeChild. Non-folder items are leaves kept once per ObjectId,
            // folders are descended with a dot-joined path, and a null item or empty child list
            // ends the branch.
            if (inputItem == null) return;

            // leaf 항목인지 판단 (FolderType.No == 실제 이벤트/장치)
            if (inputItem.FQID.FolderType == FolderType.No)
            {
                var exist = targetList.Any(x => x.Value.FQID.ObjectId == inputItem.FQID.ObjectId);
                if (!exist)
                {
                    // 파라미터로 받은 pathSoFar(화면에 보이는 트리 경로)를 사용
                    targetList.Add(new TaggedItemOwn(inputItem, pathSoFar));
                }
            }
            else
            {
                var children = inputItem.GetChildren();
                // 자식이 없거나 null이면 더 이상 진행하지 않음
                if (children == null || children.Count == 0) return;

                foreach (var child in children)
                {
                    // 재귀 호출 전에 화면에 보여질 경로(pathSoFar + "." + child.Name)를 만든 뒤 전달
                    string childPath = string.IsNullOrEmpty(pathSoFar) ? child.Name : pathSoFar + "." + child.Name;
                    SearchInputNodeChild(child, childPath, targetList);
                }
            }
        }




        /// <summary>
        ///  현재패널이 위치한 모니터의 MonitorIndex를 전달.
        /// </summary>
        /// <param name="screenIndex"></param>
        /// <returns></returns>
        internal Rectangle GetBoundsOfScreen(int screenIndex)
        {
            // Bounds are read once and then served from the cache. Monitor changes are seen only
            // after ReInitialize creates a new instance.
            if (screenBounds.Count == 0)
            {
                object primaryScreen = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "PrimaryScreen");

                object secondaryScreens = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "SecondaryScreens");
                List<object> screens = new List<object>();
                screens.Add(primaryScreen);

                // SecondaryScreens must be an object[]. If the as cast yields null, AddRange
                // throws ArgumentNullException.
                screens.AddRange(secondaryScreens as object[]);
                foreach (var item in screens)
                {
                    // Each screen wrapper exposes a Screen object whose Bounds is unboxed as a
                    // System.Drawing.Rectangle.
                    object screen = GetInstanceProperty(item.GetType(), item, "Screen");
                    System.Drawing.Rectangle bounds = (Rectangle)GetInstanceProperty(screen.GetType(), screen, "Bounds");
                    screenBounds.Add(bounds);
                }
            }


            // Index 0 is the primary screen and 1..n follow SecondaryScreens order. For example,
            // with two secondaries, index 2 is the second one and index 3 throws
            // ArgumentOutOfRangeException.
            return screenBounds[screenIndex];
        }

        /// <summary>
        /// 시스템에 등록되어 있는 출력 항목 리스트 (설정 - Inputs/Outputs - Outputs)
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> GetOutputList()
        {
            // Flattens Kind.Output roots with SearchOutputNodeChild. A null root list yields an
            // empty result.
            List<TaggedItemOwn> eventlist = new List<TaggedItemOwn>();
            // 설정 → Inputs/Outputs → Outputs
            List<Item> outputItems = Configuration.Instance.GetItemsByKind(Kind.Output);
            if (outputItems == null) return eventlist;
            foreach (Item outputItem in outputItems)
            {
                SearchOutputNodeChild(outputItem, outputItem.Name, eventlist);
            }
            return eventlist;
        }

        /// <summary>
        /// 트리 구조의 출력 (출력 그룹) 중 leaf 항목만 서치해서 eventlist에 추가한다.
        /// </summary>
        /// <param name="outputItem"></param>
        /// <param name="pathSoFar"></param>
        /// <param name="targetList"></param>
        private void SearchOutputNodeChild(Item outputItem, string pathSoFar, List<TaggedItemOwn> targetList)
        {
            // Applies the same leaf rule, ObjectId de-duplication and dot-joined paths as the
            // event and input walkers, here to output groups.
            if (outputItem == null) return;

            // leaf 항목인지 판단 (FolderType.No == 실제 이벤트/장치)
            if (outputItem.FQID.FolderType == FolderType.No)
            {
                var exist = targetList.Any(x => x.Value.FQID.ObjectId == outputItem.FQID.ObjectId);
                if (!exist)
                {
                    // 파라미터로 받은 pathSoFar(화면에 보이는 트리 경로)를 사용
                    targetList.Add(new TaggedItemOwn(outputItem, pathSoFar));
                }
            }
            else
            {
                var children = outputItem.GetChildren();
                // 자식이 없거나 null이면 더 이상 진행하지 않음
                if (children == null || children.Count == 0) return;

                foreach (var child in children)
                {
                    // 재귀 호출 전에 화면에 보여질 경로(pathSoFar + "." + child.Name)를 만든 뒤 전달
                    string childPath = string.IsNullOrEmpty(pathSoFar) ? child.Name : pathSoFar + "." + child.Name;
                    SearchOutputNodeChild(child, childPath, targetList);
                }
            }
        }

        /// <summary>
        /// 시스템에 등록되어 있는 모든 서버의 목록을 가져온다.
        /// 필요시 사용하기 위해 만들어 둠.
        /// </summary>
        /// <returns></returns>
        public List<TaggedItemOwn> GetAllRecordingServerItems()
        {
            // Roots are Kind.Server items from the SystemDefined hierarchy, and each is searched
            // for recorder nodes.
            List<TaggedItemOwn> serverItemList = new List<TaggedItemOwn>();
            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.Server, ItemHierarchy.SystemDefined);

            foreach (Item serverItem in nodes)
            {
                searchRecordingServerNodeChild(serverItem, serverItem.Name, serverItemList);
            }
            return serverItemList;
        }

        /// <summary>
        /// 지정된 serverItem 속에 포함되어 있는 RecordingServer 항목들을 모두 리스팅한다.
        /// 필요시 사용하기 위해 만들어 둠.
        /// </summary>
        /// <param name="serverItem"></param>
        /// <param name="name"></param>
        /// <param name="serverItemList"></param>
        private void searchRecordingServerNodeChild(Item serverItem, string name, List<TaggedItemOwn> serverItemList)
        {
            // A node whose runtime class name contains RecorderItem is a leaf and is added once
            // per ObjectId. Any other node is descended with a dot-joined path.
            Item tempVar = serverItem;

            string typename = tempVar.GetType().Name;
            if (tempVar.GetType().Name.Contains("RecorderItem"))
            {
                var exist = serverItemList.Any(x => x.Value.FQID.ObjectId == serverItem.FQID.ObjectId);
                if (!exist)
                {
                    serverItemList.Add(new TaggedItemOwn(serverItem, name));
                }
            }
            else
            {
                List<Item> children = tempVar.GetChildren();
                if (children.Count > 0)
                {
                    foreach (Item cItem in children)
                    {
                        searchRecordingServerNodeChild(cItem, name + "." + cItem.Name, serverItemList);
                    }
                }
            }
        }

        /// <summary>
        /// 지정된 PTZ카메라의 Preset리스트를 가져옵니다.
        /// </summary>
        /// <param name="cameraItem"></param>
        /// <returns></returns>
        public List<Item> GetPTZPresetListOf(Item cameraItem)
        {
            // Returns the camera's direct children of Kind.Preset in child order. A null child
            // list yields an empty list, while a null cameraItem throws.
            List<Item> presetList = new List<Item>();
            List<Item> children = cameraItem.GetChildren();
            if (children != null)
            {
                foreach (var item in children)
                {
                    if (item.FQID.Kind == Kind.Preset)
                    {
                        presetList.Add(item);

                    }
                }
            }
            return presetList;
        }

        /// <summary>
        /// Collects the master site item and, recursively, its qualifying child servers. If GetItem
        /// yields null for the master site, the list stays empty.
        /// </summary>
        public List<Item> GetAllServerItems()
        {
            List<Item> list = new List<Item>();
            Item master = Configuration.Instance.GetItem(EnvironmentManager.Instance.MasterSite);
            AddSiteServer(master, list);
            return list;
        }

        /// <summary>
        /// Adds the server before its children, so the result is depth-first pre-order. For
        /// example: master, child A, A's child servers, then child B.
        /// </summary>
        private void AddSiteServer(Item server, List<Item> servers)
        {
            if (server == null)
            {
                return;
            }
            servers.Add(server);
            List<Item> children = server.GetChildren();
            foreach (Item child in children)
            {
                if (child.FQID.Kind == Kind.Server)
                {
                    // Only children of kind Server whose ServerId.ServerType equals the literal
                    // "XPCO" are followed. Other children and their subtrees are left out.
                    if (child.FQID.ServerId.ServerType == "XPCO") AddSiteServer(child, servers);
                }
            }
        }

        /// <summary>
        /// Reads PrimaryScreen.DisplayName from the multi-window controller.
        /// </summary>
        public string getPrimaryScreenName()
        {
            string screenName;
            try
            {
                object primaryScreen = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "PrimaryScreen");
                screenName = GetInstanceProperty(primaryScreen.GetType(), primaryScreen, "DisplayName").ToString();

            }
            catch (Exception)
            {

                // Any failure, including a missing property or a null name, gives this fixed text.
                screenName = "Primary Screen";
            }
            return screenName;
        }
        /// <summary>
        /// Names come in SecondaryScreens order, so name i matches GetBoundsOfScreen(i + 1).
        /// </summary>
        internal List<string> getSecondaryScreenNames()
        {
            List<string> screenNames = new List<string>();
            try
            {
                object secondaryScreens = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "SecondaryScreens");
                // A failure part-way through returns the names gathered so far. A failure before
                // the loop returns an empty list.
                foreach (var item in secondaryScreens as object[])
                {
                    screenNames.Add(GetInstanceProperty(item.GetType(), item, "DisplayName").ToString());
                }
            }
            catch (Exception)
            {
            }
            return screenNames;
        }

        /// <summary>
        /// Flattens Kind.View roots into path-labelled entries. A null root list yields an empty
        /// result.
        /// </summary>
        public List<TaggedItemOwn> GetAllViewsList()
        {
            List<TaggedItemOwn> eventlist = new List<TaggedItemOwn>();

            List<Item> nodes = Configuration.Instance.GetItemsByKind(Kind.View);
            if (nodes == null) return eventlist;
            foreach (Item eventitem in nodes)
            {
                SearchViewsNodeChild(eventitem, eventitem.Name, eventlist);
            }
            return eventlist;
        }

        private void SearchViewsNodeChild(Item eventItem, string pathSoFar, List<TaggedItemOwn> targetList)
        {
            if (eventItem == null) return;

            // Unlike the event, input and output walkers, this one has no ObjectId check, so a
            // view reachable along two paths is added twice.
            if (eventItem.FQID.FolderType == FolderType.No)
            {
                targetList.Add(new TaggedItemOwn(eventItem, pathSoFar));
            }
            else
            {
                List<Item> children = eventItem.GetChildren();
                // 자식이 없거나 null이면 더 이상 진행하지 않음
                if (children ==null || children.Count == 0) return;

                foreach (var child in children)
                {
                    // 재귀 호출 전에 화면에 보여질 경로(pathSoFar + "." + child.Name)를 만든 뒤 전달
                    string childPath = string.IsNullOrEmpty(pathSoFar) ? child.Name : pathSoFar + "." + child.Name;
                    SearchViewsNodeChild(child, childPath, targetList);
                }
            }
        }
    }
}
