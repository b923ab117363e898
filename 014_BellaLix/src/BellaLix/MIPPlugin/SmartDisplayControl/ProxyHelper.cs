/*
 * Reaches non-public controller objects of the VideoOS client by reflection, starting from the
 * ControllerManager property of EnvironmentManager.Instance. ControllerManagerExtension is a
 * lazily created singleton whose constructor resolves the controller manager, the server command,
 * multi-window and application controllers, and the system information object once. Its methods
 * then walk further properties from these objects to read the selected view's item names, the
 * hotspot camera, the view layouts and the screens, or to set the hotspot camera. Several methods
 * try one member path and fall back to another when the first is absent, and most swallow
 * exceptions and return a default. CustomViewLayout carries one layout's id, icon, name and
 * rectangles back to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace BellaLix.MIPPlugin.SmartDisplayControl
{
    public class ControllerManagerExtension
    {
        /// <summary>
        /// Shared instance handed out by Instance and replaced by ReInitialize; it is null until
        /// the first read of Instance.
        /// </summary>
        private static ControllerManagerExtension _instance;
        /// <summary>
        /// Object behind the client's ControllerManager property; the other controller fields are
        /// read from it, and updateHotspot also passes it back as an argument.
        /// </summary>
        private object _controllerManagerObject;
        private object _multiWindowController;
        private object _applicationController;
        private object _serverCommandController;
        private object _SystemInformation;

        #region public properties

        /// <summary>
        /// Creates the instance on first read, which runs the constructor's reflection lookups; if
        /// one of them throws, the exception reaches the caller and _instance stays null, so the
        /// next read tries again.
        /// </summary>
        public static ControllerManagerExtension Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ControllerManagerExtension();
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Puts a newly built instance in the shared static field so later Instance reads see
        /// freshly resolved controllers; code that kept the previous instance keeps its old
        /// objects.
        /// </summary>
        internal void ReInitialize()
        {
            _instance = new ControllerManagerExtension();
        }

        #region ctor

        /// <summary>
        /// Order matters here: the controller manager must be resolved first because the next three
        /// lookups read from it, and SystemInformation is then read from the application
        /// controller.
        /// </summary>
        private ControllerManagerExtension()
        {
            _controllerManagerObject = ControllerManagerExtension.GetInstanceProperty(VideoOS.Platform.EnvironmentManager.Instance.GetType(), VideoOS.Platform.EnvironmentManager.Instance, "ControllerManager");
            _serverCommandController = GetInstanceProperty(_controllerManagerObject.GetType(), _controllerManagerObject, "ServerCommandController");
            _multiWindowController = GetInstanceProperty(_controllerManagerObject.GetType(), _controllerManagerObject, "MultiWindowController");
            _applicationController = GetInstanceProperty(_controllerManagerObject.GetType(), _controllerManagerObject, "ApplicationController");
            _SystemInformation = ControllerManagerExtension.GetInstanceProperty(_applicationController.GetType(), _applicationController, "SystemInformation");
        }
        #endregion

        #region private static member functions
        /// <summary>
        /// Reads a property by name, public or not, static or instance; when the type has no such
        /// property, GetProperty returns null and GetValue throws a NullReferenceException, which
        /// callers either catch or pass on.
        /// </summary>
        private static object GetInstanceProperty(Type type, object instance, String propertyName)
        {
            System.Reflection.BindingFlags allBindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            return type.GetProperty(propertyName, allBindings).GetValue(instance);
        }
        #endregion

        /// <summary>
        ///  returns the display names of the items in the currently selected View
        /// </summary>
        internal List<String> GetSelectedViewItemNames()
        {
            List<String> names = new List<string>();
            System.Reflection.BindingFlags allBindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            // GetSelectedView returns null when neither of its lookups succeeds; the GetType call
            // then throws, and since this method catches nothing, the exception reaches the
            // caller.
            object selectedView = GetSelectedView();
            System.Collections.IEnumerable selectedViewItems = selectedView.GetType().GetProperty("ViewItems", allBindings).GetValue(selectedView) as System.Collections.IEnumerable;

            foreach (var viewItem in selectedViewItems)
            {
                System.Reflection.PropertyInfo viewItemPropInfo = viewItem.GetType().GetProperty("DisplayName", allBindings);
                // Each item adds its DisplayName in the order the ViewItems collection enumerates
                // them; a null DisplayName throws here.
                names.Add(viewItemPropInfo.GetValue(viewItem).ToString());
            }
            return names;
        }

        /// <summary>
        /// Tries a SelectedView property directly on the application controller and, when that
        /// property is absent, goes through the GlobalViewSelection object instead; any failure on
        /// either path yields null.
        /// </summary>
        private object GetSelectedView()
        {
            System.Reflection.BindingFlags allBindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            object selectedView = null;
            try
            {
                //V2021-R3 and above
                System.Reflection.PropertyInfo selectedViewPropInfo = _applicationController.GetType().GetProperty("SelectedView", allBindings);
                if (selectedViewPropInfo != null)
                {
                    selectedView = selectedViewPropInfo.GetValue(_applicationController);
                }
                else //V2021-R2 and below...
                {
                    object globalViewSelection = _applicationController.GetType().GetProperty("GlobalViewSelection", allBindings).GetValue(_applicationController);
                    selectedView = globalViewSelection.GetType().GetProperty("SelectedView", allBindings).GetValue(globalViewSelection);
                }
            }
            catch (Exception)
            {
            }
            return selectedView;
        }

        /// <summary>
        /// Returns the Name of the current hotspot camera, or an empty string when no camera is set
        /// or a lookup fails. The direct HotspotCamera property is tried first, otherwise the
        /// camera comes from GlobalHotspotController; on the direct path a null camera throws
        /// inside the try and also ends in the empty string.
        /// </summary>
        internal String GetHotspotCamera()
        {
            String name = string.Empty;
            System.Reflection.BindingFlags allBindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;

            try
            {
                Type applicationControllerType = _applicationController.GetType();
                System.Reflection.PropertyInfo hotspotCameraPropInfo = applicationControllerType.GetProperty("HotspotCamera", allBindings);
                if (hotspotCameraPropInfo != null)
                {
                    object hotspotCamera = hotspotCameraPropInfo.GetValue(_applicationController);
                    name = hotspotCamera.GetType().GetProperty("Name", allBindings).GetValue(hotspotCamera).ToString();
                }
                else
                {
                    object globalHotspotController = applicationControllerType.GetProperty("GlobalHotspotController", allBindings).GetValue(_applicationController);
                    object hotspotCamera = globalHotspotController.GetType().GetProperty("HotspotCamera", allBindings).GetValue(globalHotspotController);
                    if (hotspotCamera != null)
                    {
                        name = hotspotCamera.GetType().GetProperty("Name", allBindings).GetValue(hotspotCamera).ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return name;
        }

        /// <summary>
        /// Looks up the camera for cameraId through ServerConfiguration.GetCamera and makes it the
        /// hotspot camera; nothing happens when the lookup returns null or any step throws, and the
        /// caller gets no signal either way.
        /// </summary>
        public void updateHotspot(Guid cameraId)
        {
            try
            {
                System.Reflection.BindingFlags allBindings = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
                //get a Camera item from the Server
                object serverConfig = GetInstanceProperty(_SystemInformation.GetType(), _SystemInformation, "ServerConfiguration");
                System.Reflection.MethodInfo getCameraMethodInfo = serverConfig.GetType().GetMethod("GetCamera", new Type[] { typeof(Guid) });
                object cameraObject = getCameraMethodInfo.Invoke(serverConfig, new object[] { cameraId });

                if (cameraObject != null)
                {
                    System.Reflection.MethodInfo methodInfo = null;
                    Type applicationControllerType = _applicationController.GetType();
                    // Searches the application controller for an UpdateHotspotCamera overload
                    // taking the controller manager and the camera, matched by the runtime types
                    // of both objects; when none is found the else branch is used.
                    methodInfo = applicationControllerType.GetMethod("UpdateHotspotCamera", new Type[] { _controllerManagerObject.GetType(), cameraObject.GetType() });

                    if (methodInfo != null)
                    {
                        methodInfo.Invoke(_applicationController, new object[] { _controllerManagerObject, cameraObject });
                    }
                    else
                    {
                        object globalHotspotController = applicationControllerType.GetProperty("GlobalHotspotController", allBindings).GetValue(_applicationController);
                        Type type = globalHotspotController.GetType();
                        // The fallback overload takes the selected workroom instead of the
                        // controller manager, so the workroom is reached through the multi-window
                        // controller's global selected window manager and its WorkroomController.
                        object globalSelectedWindowManager = _multiWindowController.GetType().GetMethod("GetGlobalSelectedWindowManager").Invoke(_multiWindowController, new object[] { });
                        object workroomController = globalSelectedWindowManager.GetType().GetProperty("WorkroomController", allBindings).GetValue(globalSelectedWindowManager);
                        object workroom = workroomController.GetType().GetProperty("SelectedWorkroom", allBindings).GetValue(workroomController);
                        type.GetMethod("UpdateHotspotCamera", new Type[] { workroom.GetType(), cameraObject.GetType() }).Invoke(globalHotspotController, new object[] { workroom, cameraObject });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converting the custom lauouts -> Milestone layouts, including the custom ones.
        /// </summary>
        public List<CustomViewLayout> GetAllViewLayouts()
        {
            // Reads the client's ViewLayouts collection and maps each entry to a CustomViewLayout;
            // the id, name and rectangle lookups sit outside any try, so a failure there ends the
            // whole call with an exception.
            object customCollection = GetInstanceProperty(_applicationController.GetType(), _applicationController, "ViewLayouts");
            List<CustomViewLayout> allCustoms = new List<CustomViewLayout>();
            foreach (object microLayout in (customCollection as System.Collections.ICollection))
            {
                Guid id = (Guid)GetInstanceProperty(microLayout.GetType(), microLayout, "CustomId");
                String name = GetInstanceProperty(microLayout.GetType(), microLayout, "DisplayName").ToString();
                System.Drawing.Rectangle[] rectangles = (System.Drawing.Rectangle[])GetInstanceProperty(microLayout.GetType(), microLayout, "ViewLayoutArray");
                System.Drawing.Image icon = null;
                System.Windows.Media.Imaging.BitmapSource imgSource = null;
                try
                {
                    // The major version of the layout type's assembly picks the icon source: below
                    // 24 an Icon image is read directly, otherwise IconSource.BitmapSource is
                    // converted by BitmapFromSource. A failed icon read leaves icon null and the
                    // layout is still added.
                    if (microLayout.GetType().Assembly.GetName().Version.Major < 24) //version is <v9.5
                    {
                        icon = (System.Drawing.Image)GetInstanceProperty(microLayout.GetType(), microLayout, "Icon");
                    }
                    else
                    { // version 9.5a and higher
                        Object imageSource = GetInstanceProperty(microLayout.GetType(), microLayout, "IconSource");
                        imgSource = GetInstanceProperty(imageSource.GetType(), imageSource, "BitmapSource") as System.Windows.Media.Imaging.BitmapSource;
                        icon = BitmapFromSource(imgSource);
                    }
                }
                catch (Exception)
                {
                }
                allCustoms.Add(new CustomViewLayout(id, icon, name, rectangles));
            }
            return allCustoms;
        }
        /// <summary>
        /// Encodes the WPF bitmap as BMP into a memory stream and decodes it as a GDI+ bitmap; the
        /// outer Bitmap constructor copies the pixels, so the returned bitmap stays usable after
        /// the stream is disposed at the end of the using block.
        /// </summary>
        private System.Drawing.Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            System.Drawing.Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                bitmap = new System.Drawing.Bitmap(new System.Drawing.Bitmap(outStream));
            }
            return bitmap;
        }

        /// <summary>
        /// Reads Bounds from the PrimaryScreen's Screen object; Rectangle.Empty is returned when
        /// any lookup fails, so callers cannot tell a failure apart from an empty rectangle.
        /// </summary>
        public System.Drawing.Rectangle getPrimaryScreenBounds()
        {
            try
            {
                object primaryScreenObj = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "PrimaryScreen");
                object screenObj = GetInstanceProperty(primaryScreenObj.GetType(), primaryScreenObj, "Screen");
                return (System.Drawing.Rectangle)GetInstanceProperty(screenObj.GetType(), screenObj, "Bounds");
            }
            catch (Exception) { }
            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Falls back to the fixed text "Primary Screen" when the display name cannot be read.
        /// </summary>
        public String getPrimaryScreenName()
        {
            try
            {
                object primaryScreenObj = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "PrimaryScreen");
                return GetInstanceProperty(primaryScreenObj.GetType(), primaryScreenObj, "DisplayName").ToString();
            }
            catch (Exception) { }
            return "Primary Screen";
        }

        /// <summary>
        /// Collects the DisplayName of each SecondaryScreens entry. If the property value is not an
        /// object array, the as cast gives null and the loop throws; exceptions are swallowed, so
        /// the result may be empty or hold only the names read before the failure.
        /// </summary>
        internal List<String> getSecondaryScreenNames()
        {
            List<String> screenNames = new List<string>();
            try
            {
                object[] screenObjs = GetInstanceProperty(_multiWindowController.GetType(), _multiWindowController, "SecondaryScreens") as object[];
                foreach (var item in screenObjs)
                {
                    screenNames.Add(GetInstanceProperty(item.GetType(), item, "DisplayName").ToString());
                }
            }
            catch (Exception) { }

            return screenNames;
        }
    }

    /// <summary>
    /// Plain holder for one layout as returned by GetAllViewLayouts; Icon may be null when the icon
    /// could not be read, and the constructor stores the rectangle array reference it is given
    /// without copying.
    /// </summary>
    public class CustomViewLayout
    {
        private Guid customId = Guid.Empty;
        private String name = string.Empty;
        private System.Drawing.Rectangle[] rectangles;
        private System.Drawing.Image _icon;

        #region public properties
        public Guid CustomId
        {
            get { return customId; }
            set { customId = value; }
        }
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public System.Drawing.Rectangle[] Rectangles
        {
            get { return rectangles; }
            set { rectangles = value; }
        }
        public System.Drawing.Image Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        #endregion

        #region ctor
        public CustomViewLayout(Guid customId, System.Drawing.Image icon, String name, System.Drawing.Rectangle[] rectangles)
        {
            this.customId = customId;
            this.name = name;
            this.rectangles = rectangles;
            _icon = icon;
        }
        #endregion
    }
}
