/*
 * Adds a strip of clickable buttons over Smart Client camera tiles, one per abstract item linked
 * to the tile's camera, and turns clicks into activate, deactivate or default-trigger actions
 * through the event server map service. Each new viewer gets an overlay built on the UI thread and
 * is hooked, partly by reflection on its internal viewer object, for mouse, resize, property and
 * close events. Two dictionaries link add-ons to their overlays and internal viewers back to their
 * add-ons. Mouse activity shows the strip, and a one-shot timer hides it again after ten seconds.
 * Settings changes rebuild all current overlays.
 */
using SELRANO.Common.Util.ServerServiceNet;
using System;
using System.Linq;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Background;
using System.Xml;
using VideoOS.Platform.Messaging;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using BellaLix.SmartAbstractItemOverlay.Client;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using VideoOS.EventServer.Communication.Map.Client;
using System.Windows.Threading;
using BellaLix.AbstractItemOverlay.Configuration;
using BellaLix.AbstractItemOverlay.Configuration.StatusAPI;
using BellaLix.AbstractItemOverlay.Client;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace BellaLix.SmartAbstractItemOverlay.Background
{
    /// <summary>
    /// Background plugin that shows overlay buttons for the abstract items linked to a camera.
    /// </summary>
    public class AbstractItemOverlayBackgroundPlugin : VideoOS.Platform.Background.BackgroundPlugin
    {
        /// <summary>
        /// Gate for building overlays. When false, startShowingOverlay with isNew creates nothing,
        /// although refreshing an overlay that already exists still works. It is set from the
        /// "Enable" option and from config updates.
        /// </summary>
        private bool _EnabledEventTriggerOverlay = false;
        /// <summary>
        /// Maps each image viewer add-on to its outer overlay Border. The Border's Tag holds the
        /// Guid returned by ActiveElementsOverlayAdd, which is needed to remove the overlay later.
        /// It is locked where handlers that can run off the UI thread touch it.
        /// </summary>
        Dictionary<ImageViewerAddOn, FrameworkElement> _imageViewerAddOnText = new Dictionary<ImageViewerAddOn, FrameworkElement>();
        /// <summary>
        /// Maps the internal viewer object read from the add-on's private field back to its add-on,
        /// because the reflected mouse events report that internal object as their sender.
        /// </summary>
        Dictionary<object, ImageViewerAddOn> _imageViewerBaseClass = new Dictionary<object, ImageViewerAddOn>();

        private object _eventReceiver;
        /// <summary>
        /// Connection to the master site's message service. It is replaced by a new one when the
        /// connection-state handler sees it disconnected.
        /// </summary>
        private MessageCommunication _messageCommunication;
        private SmartAbstractItemOverlayConfigUpdate _communicationObject;
        /// <summary>
        /// True while a button's context menu is open. setButtonsVisible then ignores every hide
        /// request, so the strip stays under the menu.
        /// </summary>
        private bool _isContextMenuOpen = false;

        /// <summary>
        /// Current position of the overlay corner element etc.
        /// </summary>
        LabelPosition labelPosition_Name = LabelPosition.BOTTOM_LEFT;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AbstractItemOverlayBackgroundPlugin(SmartAbstractItemOverlayConfigUpdate communicationObject)
        {
            _communicationObject = communicationObject;
            // Config updates from the communication object re-apply settings at runtime. The
            // subscription is removed in Close.
            _communicationObject.Update += _communicationObject_Update;

            try
            {

                // An exception while subscribing to item changes is swallowed, so the plugin still
                // starts, but icons then only change when overlays are rebuilt.
                EventServerMapServiceMultiServer.Instance.AbstractItemChanged += Instance_AbstractItemChanged;

            }
            catch (Exception)
            {
                
            }
            // Created with just a callback, this timer does not run until setButtonsVisible calls
            // Change or replaces it. Building it here means those calls always find an instance.
            visibilityTimer = new System.Threading.Timer(new System.Threading.TimerCallback(visibilityTimerCallback));
        }

        /// <summary>
        /// Refreshes the icon of every overlay button whose item matches the changed item. The
        /// sender must be the item id as a Guid string; anything else is ignored.
        /// </summary>
        private void Instance_AbstractItemChanged(object sender, EventArgs e)
        {
            if (!(sender is string strItemId) || !Guid.TryParse(strItemId, out Guid changedItemGuid))
                return;

            List<FrameworkElement> snapshot;
            // The overlay list is copied under the lock so the dictionary can change while the UI
            // work below runs.
            lock (_imageViewerAddOnText)
            {
                snapshot = _imageViewerAddOnText.Values.ToList();
            }

            foreach (FrameworkElement overlay in snapshot)
            {
                // Each overlay is inspected on its own dispatcher, because WPF elements may only
                // be read on the thread that owns them.
                overlay?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 外层是 Border，然后是 WrapPanel
                    if (overlay is Border outerBorder && outerBorder.Child is WrapPanel wrapPanel)
                    {
                        foreach (var child in wrapPanel.Children)
                        {
                            // Buttons built by CreateButtonForAbstractItem carry their Item in
                            // Tag. Every button with a matching ObjectId gets a new icon, so one
                            // item shown on several tiles updates on all of them.
                            if (child is FrameworkElement btnContainer && btnContainer.Tag is Item targetItem)
                            {
                                // 检查是否为目标物体
                                if (targetItem?.FQID != null && targetItem.FQID.ObjectId == changedItemGuid)
                                {
                                    // 在后台线程获取新图标，避免阻塞 UI
                                    Task.Run(() =>
                                    {
                                        // Icon lookup and PNG conversion run on a pool thread. The
                                        // frozen ImageSource can then be handed back to the UI
                                        // thread. A result that is not a Bitmap yields null and
                                        // leaves the old icon in place.
                                        var newIcon = EventServerMapServiceMultiServer.Instance.GetIconOf(targetItem);

                                        // 转换图标
                                        var newIconSource = ConvertBitmapToImageSource(newIcon as Bitmap);

                                        if (newIconSource != null)
                                        {
                                            btnContainer.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // 寻找内部的 StackPanel 和 Image 进行更新
                                                if (btnContainer is Border b && b.Child is StackPanel stackPanel)
                                                {
                                                    // 第一个子元素是 Image
                                                    if (stackPanel.Children.Count > 0 && stackPanel.Children[0] is System.Windows.Controls.Image myIcon)
                                                    {
                                                        myIcon.Source = newIconSource;
                                                    }
                                                }
                                            }));
                                        }
                                    });
                                }
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Applies settings pushed at runtime. initializeEngine re-hooks new viewers without
        /// doubling the handler, and recreateAllCurrentOverlays rebuilds existing tiles with the
        /// new position. If enable is now false, existing overlays are removed and not rebuilt.
        /// </summary>
        private void _communicationObject_Update(object sender, SmartAbstractItemOverlayConfigUpdateEventArgs e)
        {
            _EnabledEventTriggerOverlay = e.EnableEventTriggerOverlay;
            labelPosition_Name = e.LabelPosition_Name;
            initializeEngine();
            recreateAllCurrentOverlays();
        }

        private void recreateAllCurrentOverlays()
        {
            // Rebuilds every overlay from scratch. The keys are copied first because the
            // dictionary is cleared before rebuilding, and startShowingOverlay adds fresh entries
            // back.
            List<ImageViewerAddOn> notifyKeys = new List<ImageViewerAddOn>(_imageViewerAddOnText.Keys);
            foreach (var kvp in _imageViewerAddOnText)
            {
                try
                {
                    // A missing or non-Guid Tag throws here and is skipped, so the remaining
                    // overlays are still removed.
                    kvp.Key.ActiveElementsOverlayRemove((Guid)kvp.Value.Tag);
                }
                catch (Exception)
                {
                }
            }
            _imageViewerAddOnText.Clear();
            foreach (var imageViewerAddOn in notifyKeys)
            {
                // isNew is true, so each viewer gets a newly built overlay; this only happens
                // while _EnabledEventTriggerOverlay is set.
                startShowingOverlay(imageViewerAddOn, true);
            }
        }

        /// <summary>
        /// Specifies unique ID of the plugin.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return SmartAbstractItemOverlayDefinition.AbstractItemOverlayBackgroundPlugin;
            }
        }

        /// <summary>
        /// The plugin name.
        /// </summary>
        public override string Name
        {
            get { return "Smart Abstract Item Background Plugin"; }
        }

        /// <summary>
        /// Called when the plugin is started.
        /// </summary>
        public override void Init()
        {
            // Start must come before Get, which returns the communication object for the master
            // site server.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);

            // Detect if the communication should reestablish (but only if it WAS connected).
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;

            // Settings are read before new viewers are hooked, so the first overlays already use
            // the configured enable flag and position.
            updateSettings();
            initializeEngine();
        }
        private void updateSettings()
        {
            // Loads the stored options into the plugin's properties, then copies the enable flag
            // and label position into fields. Without an options node the field defaults stay:
            // disabled and bottom left.
            XmlNode optionsNode = VideoOS.Platform.Configuration.Instance.GetOptionsConfiguration(SmartAbstractItemOverlayDefinition.AbstractItemOverlayOptionsDialog, SmartAbstractItemOverlayDefinition.UsePrivateSettings);
            if (optionsNode != null)
            {
                Deserialize(optionsNode);

                bool _enable = false;
                // A missing or unparsable "Enable" value leaves false, so overlays stay off.
                try { bool.TryParse(GetProperty("Enable"), out _enable); } catch (Exception) { }

                _EnabledEventTriggerOverlay = _enable;

                try { GetProperty("ContextMenuText"); } catch (Exception) { }
            
                BellaLix.AbstractItemOverlay.Client.LabelPosition _labelPosition = BellaLix.AbstractItemOverlay.Client.LabelPosition.TOP_LEFT;
                // When parsing fails, Enum.TryParse sets the out value to the enum's zero value,
                // so the TOP_LEFT default above is replaced in that case too.
                try { Enum.TryParse<BellaLix.AbstractItemOverlay.Client.LabelPosition>(GetProperty("LabelPosition"), out _labelPosition); } catch (Exception) { }

                labelPosition_Name = _labelPosition;

                // Existing overlays are rebuilt to match the loaded settings. With an empty
                // dictionary this does nothing.
                recreateAllCurrentOverlays();

            }
        }
        private void initializeEngine()
        {
            // Removing before adding keeps exactly one subscription, even though this runs from
            // both Init and every config update.
            ClientControl.Instance.NewImageViewerControlEvent -= NewImageViewerControlEvent;
            ClientControl.Instance.NewImageViewerControlEvent += NewImageViewerControlEvent;
        }

        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // Only on a lost connection is the manager started again and a fresh communication
            // object fetched.
            if (!_messageCommunication.IsConnected)
            {
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            }
        }

        /// <summary>
        /// Called when the plugin is closed.
        /// </summary>
        public override void Close()
        {
            // Detaches the handlers attached in the constructor and Init, so no further config
            // updates or new-viewer callbacks reach the closed plugin.
            _communicationObject.Update -= _communicationObject_Update;
            
            _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;
            _messageCommunication.UnRegisterCommunicationFilter(_eventReceiver);
            ClientControl.Instance.NewImageViewerControlEvent -= NewImageViewerControlEvent;

        }

        /// <summary>
        /// Called by the system to determine the target environment(s) for this background plugin
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments
        {
            get
            {
                return new List<EnvironmentType>
                {
                    // Instructs the system to target the client only
                    EnvironmentType.SmartClient
                };
            }
        }


        // Gets the image viewer base object from the image viewer add-on.
        public object getImageViewerBase(ImageViewerAddOn viewer)
        {
            // Reads the add-on's non-public "_imageViewer" field by reflection. That field is the
            // object that raises the mouse events and is the key in _imageViewerBaseClass. If the
            // field is absent, GetField returns null and GetValue throws to the caller.
            System.Reflection.BindingFlags staticBindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            return viewer.GetType().GetField("_imageViewer", staticBindingFlags).GetValue(viewer);
        }

        private void RegisterEvents(ImageViewerAddOn imageViewerAddOn)
        {
            // The three mouse events live on the internal viewer object and are bound by name to
            // this class's handler methods, so renaming those methods breaks hover handling. Any
            // failure here is swallowed, and the public add-on events below are still attached.
            try
            {
                object imageViewerBase = getImageViewerBase(imageViewerAddOn);
                ReflectionHelper.AddReflectedEventHandler(this, imageViewerBase, "onMouseHover", "ImageViewerBackgroundPlugin_onMouseHover");
                ReflectionHelper.AddReflectedEventHandler(this, imageViewerBase, "onMouseLeave", "ImageViewerBackgroundPlugin_onMouseLeave");
                ReflectionHelper.AddReflectedEventHandler(this, imageViewerBase, "onMouseMove", "ImageViewerBackgroundPlugin_onMouseMove");
                lock (_imageViewerBaseClass)
                {
                    // Indexer assignment overwrites instead of throwing if the same internal
                    // viewer is registered again.
                    _imageViewerBaseClass[imageViewerBase] = imageViewerAddOn;
                }
            }
            catch (Exception )
            {
            }
            // CloseEvent undoes this registration. PropertyChanged refreshes the buttons, and size
            // changes reposition the overlay.
            imageViewerAddOn.StartLiveEvent += ImageViewerAddOn_StartLiveEvent;
            imageViewerAddOn.StopLiveEvent += ImageViewerAddOn_StopLiveEvent;
            imageViewerAddOn.CloseEvent += ImageViewerAddOn_CloseEvent;
            imageViewerAddOn.PropertyChangedEvent += ImageViewerAddOn_PropertyChangedEvent;
            imageViewerAddOn.UserControlSizeOrLocationChangedEvent += ImageViewerAddOn_UserControlSizeOrLocationChangedEvent;
            imageViewerAddOn.ImageDisplayedEvent += ImageViewerAddOn_ImageDisplayedEvent;
        }

        private void ImageViewerAddOn_UserControlSizeOrLocationChangedEvent(object sender, System.EventArgs e)
        {
            // Runs when the tile is resized or moved. The overlay's scale and margins are
            // recomputed on its dispatcher, so the strip keeps its corner and shrinks on small
            // tiles.
            try
            {
                var viewer = sender as ImageViewerAddOn;
                if (viewer != null)
                {
                    lock (_imageViewerAddOnText)
                    {
                        if (_imageViewerAddOnText.TryGetValue(viewer, out FrameworkElement overlayElement))
                        {
                            overlayElement.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                double newScale = GetViewerScale(viewer);
                                PositionOverlayElement(overlayElement, newScale);
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void ImageViewerAddOn_ImageDisplayedEvent(object sender, ImageDisplayedEventArgs e)
        {
            (sender as VideoOS.Platform.Client.ImageViewerAddOn).ImageDisplayedEvent -= ImageViewerAddOn_ImageDisplayedEvent;
        }

        private void ImageViewerAddOn_StartLiveEvent(object sender, PassRequestEventArgs e)
        {
        }

        private void ImageViewerAddOn_StopLiveEvent(object sender, PassRequestEventArgs e)
        {
        }

        private void UnregisterEvents(ImageViewerAddOn imageViewerAddOn)
        {
            // Mirror of RegisterEvents. ImageDisplayedEvent is left out because its handler
            // detaches itself after the first image, and the _imageViewerBaseClass entry is
            // removed by the close handler.
            try
            {
                object imageViewerBase = getImageViewerBase(imageViewerAddOn);
                ReflectionHelper.RemoveReflectedEventHandler(this, imageViewerBase, "onMouseHover", "ImageViewerBackgroundPlugin_onMouseHover");
                ReflectionHelper.RemoveReflectedEventHandler(this, imageViewerBase, "onMouseLeave", "ImageViewerBackgroundPlugin_onMouseLeave");
                ReflectionHelper.RemoveReflectedEventHandler(this, imageViewerBase, "onMouseMove", "ImageViewerBackgroundPlugin_onMouseMove");
            }
            catch (Exception )
            {
            }
            imageViewerAddOn.StartLiveEvent -= ImageViewerAddOn_StartLiveEvent;
            imageViewerAddOn.StopLiveEvent -= ImageViewerAddOn_StopLiveEvent;
            imageViewerAddOn.CloseEvent -= ImageViewerAddOn_CloseEvent;
            imageViewerAddOn.PropertyChangedEvent -= ImageViewerAddOn_PropertyChangedEvent;
            imageViewerAddOn.UserControlSizeOrLocationChangedEvent -= ImageViewerAddOn_UserControlSizeOrLocationChangedEvent;
        }


        // Shows/hides the buttons on mouse hover in the viewer area.
        private void ImageViewerBackgroundPlugin_onMouseMove(object sender, EventArgs e)
        {
            // Each move shows the strip and restarts the ten-second hide timer, so the strip stays
            // while the mouse keeps moving over the tile.
            object imageViewerBase = sender;
            setButtonsVisible(imageViewerBase, Visibility.Visible);
        }
        private void ImageViewerBackgroundPlugin_onMouseHover(object sender, EventArgs e)
        {

            // Hover behaves the same as a move.
            object imageViewerBase = sender;

            setButtonsVisible(imageViewerBase, Visibility.Visible);
        }
        private void ImageViewerBackgroundPlugin_onMouseLeave(object sender, EventArgs e)
        {

            // Leaving the tile hides the strip at once, unless a context menu is open.
            object imageViewerBase = sender;

            setButtonsVisible(imageViewerBase, Visibility.Hidden);

        }
        private System.Threading.Timer visibilityTimer;

        private void visibilityTimerCallback(object state)
        {
            // Runs on a thread-pool thread with the internal viewer object passed as state.
            // setButtonsVisible marshals the change to the overlay's dispatcher.
            setButtonsVisible(state, Visibility.Hidden);
        }

        private void setButtonsVisible(object baseViewer, Visibility v)
        {
            // Shows or hides the overlay of the viewer whose internal object is baseViewer. An
            // open context menu blocks only hiding; show requests still pass.
            if (_isContextMenuOpen && v == Visibility.Hidden)
            {
                 return;
            }
            // Nothing happens for unknown viewers, for views whose type is not "normal", or for
            // viewers without an overlay.
            if(_imageViewerBaseClass.ContainsKey(baseViewer))
            {
                var viewerAddon = _imageViewerBaseClass[baseViewer];
                if (!isSmartWall(viewerAddon) && isNormalViewItem(viewerAddon)) {
                    
                    if (_imageViewerAddOnText.ContainsKey(viewerAddon))
                    {
                        var overlayElement = _imageViewerAddOnText[viewerAddon];
                        overlayElement.Dispatcher.Invoke(() =>
                        {
                            // A disabled overlay is always hidden, whatever v asks for.
                            if (overlayElement.IsEnabled == false)
                            {
                                overlayElement.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                overlayElement.Visibility = v;
                            }
                            
                            if (v == Visibility.Visible)
                            {
                                // Change(-1,-1) stops the running timer. A new one-shot timer
                                // (period -1) with this viewer as state then hides the strip after
                                // 10000 ms. Example: moves at t=0 and t=4s leave one timer, due at
                                // t=14s.
                                visibilityTimer.Change(-1, -1);
                                visibilityTimer = new System.Threading.Timer(new System.Threading.TimerCallback(visibilityTimerCallback), baseViewer, 10000, -1);
                                
                            }
                            else
                            {
                                // Hiding also cancels any pending hide.
                                visibilityTimer.Change(-1, -1);
                            }
                        });
                    }
                }
            }

        }
        private double GetViewerScale(ImageViewerAddOn viewer)
        {
            // Derives a scale from the internal viewer's size against a 640×480 reference, capped
            // at 1 and floored at 0.15. Example: 320×240 gives min(0.5, 0.5) = 0.5; 1920×1080
            // gives min(3, 2.25), capped to 1; 64×48 gives 0.1, raised to 0.15.
            try
            {
                object imageViewerBase = getImageViewerBase(viewer);
                if (imageViewerBase != null)
                {
                    double viewWidth = 640;
                    double viewHeight = 480;

                    // ActualWidth and ActualHeight are preferred, with Width and Height as the
                    // fallback. If neither pair exists, the 640×480 defaults give a scale of 1.
                    var actualWidthProp = imageViewerBase.GetType().GetProperty("ActualWidth");
                    var actualHeightProp = imageViewerBase.GetType().GetProperty("ActualHeight");

                    if (actualWidthProp != null && actualHeightProp != null)
                    {
                        // The direct cast assumes double properties. Any other type throws, and
                        // the catch below returns 1.0.
                        viewWidth = (double)actualWidthProp.GetValue(imageViewerBase);
                        viewHeight = (double)actualHeightProp.GetValue(imageViewerBase);
                    }
                    else
                    {
                        var widthProp = imageViewerBase.GetType().GetProperty("Width");
                        var heightProp = imageViewerBase.GetType().GetProperty("Height");
                        if (widthProp != null && heightProp != null)
                        {
                            viewWidth = Convert.ToDouble(widthProp.GetValue(imageViewerBase));
                            viewHeight = Convert.ToDouble(heightProp.GetValue(imageViewerBase));
                        }
                    }

                    // A zero or negative size, such as an element not yet laid out, returns 1
                    // instead of a zero scale.
                    if (viewWidth <= 0 || viewHeight <= 0) return 1.0;

                    double scaleX = viewWidth / 640.0;
                    double scaleY = viewHeight / 480.0;
                    double scale = Math.Min(1.0, Math.Min(scaleX, scaleY));

                    // Clamp to reasonable minimum so buttons are never unusable
                    return scale > 0.15 ? scale : 0.15;
                }
            }
            catch { }

            return 1.0;
        }

        private bool isNormalViewItem(VideoOS.Platform.Client.ImageViewerAddOn viewer)
        {
            // True only when the view reached by reflection through ViewAndLayoutItem.View has a
            // ViewType whose text is "normal", ignoring case. A missing property or a null along
            // the way ends in false.
            try
            {
                var viewandlayout = viewer.WindowInformation.ViewAndLayoutItem;
                var x = viewandlayout.GetType().GetProperty("View", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(viewandlayout);
                if (x.GetType().GetProperty("ViewType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(x).ToString().ToLower().Equals("normal"))
                {
                    return true;
                }

            }
            catch (Exception )
            {
            }
            return false;

        }

        private bool isSmartWall(VideoOS.Platform.Client.ImageViewerAddOn viewer)
        {
            // Same reflection path as isNormalViewItem, but matching "smartwall". A view of type
            // normal never matches here.
            try
            {
                var viewandlayout = viewer.WindowInformation.ViewAndLayoutItem;
                var x = viewandlayout.GetType().GetProperty("View", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(viewandlayout);
                if (x.GetType().GetProperty("ViewType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(x).ToString().ToLower().Equals("smartwall"))
                {
                    return true;
                }

            }
            catch (Exception )
            {
            }
            return false;

        }

        private void NewImageViewerControlEvent(ImageViewerAddOn imageViewerAddOn)
        {
            // Entry point for each new viewer. The overlay build is requested before its events
            // are hooked.
            startShowingOverlay(imageViewerAddOn, true);
            RegisterEvents(imageViewerAddOn);
            
        }

        private void ImageViewerAddOn_PropertyChangedEvent(object sender, EventArgs e)
        {
            // Any property change rebuilds the buttons in the existing overlay, using the camera
            // the add-on reports now.
            try
            {
                startShowingOverlay(sender as ImageViewerAddOn, false);
            }
            catch (Exception )
            {
            }
        }

        private void startShowingOverlay(ImageViewerAddOn imageViewerAddOn, bool isNew)
        {
            // Builds (isNew) or refreshes the overlay for one viewer on the UI thread. The camera
            // must resolve to a configured item with at least one linked abstract item. Otherwise
            // nothing changes, and any existing overlay keeps its old buttons.
            ClientControl.Instance.CallOnUiThread(new Action(() =>
            {
                lock (imageViewerAddOn)
                {
                    var camfqid = imageViewerAddOn.CameraFQID;
                    var camera = VideoOS.Platform.Configuration.Instance.GetItem(camfqid);
                    if (camera != null)
                    {
                        List<Item> abstractItems = BellaLix.AbstractItemOverlay.Configuration.AbstractItemDeviceConfiguration.Instance().GetItemsForCamera(camera);
                        if (abstractItems != null && abstractItems.Count > 0)
                        {
                            if (isNew)
                            {
                                if (_EnabledEventTriggerOverlay)
                                {
                                    // Dynamic WrapPanel container
                                    Border ctxButton = new Border();
                                    // Alpha 180 of 255 gives a dark strip about 70% opaque, so the
                                    // video shows faintly through it.
                                    ctxButton.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(180, 20, 20, 20));
                                    ctxButton.CornerRadius = new CornerRadius(5);
                                    ctxButton.Padding = new Thickness(5);
                                    // Starts hidden; mouse events over the tile reveal it through
                                    // setButtonsVisible.
                                    ctxButton.Visibility = Visibility.Hidden;
                                    // A MaxWidth of 400 makes the WrapPanel break buttons into
                                    // rows instead of growing across the whole tile.
                                    ctxButton.MaxWidth = 400;

                                    WrapPanel wrapPanel = new WrapPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };

                                    foreach (var it in abstractItems)
                                    {
                                        wrapPanel.Children.Add(CreateButtonForAbstractItem(it, imageViewerAddOn));
                                    }

                                    ctxButton.Child = wrapPanel;

                                    var scale = GetViewerScale(imageViewerAddOn);
                                    PositionOverlayElement(ctxButton, scale);

                                    // The Guid returned by ActiveElementsOverlayAdd is kept in
                                    // Tag, because removing this overlay later needs it.
                                    ctxButton.Tag = imageViewerAddOn.ActiveElementsOverlayAdd(new List<FrameworkElement>() { ctxButton }, new ActiveElementsOverlayRenderParameters() { FollowDigitalZoom = false, ShowAlways = true, ZOrder = 1 });
                                    lock (_imageViewerAddOnText)
                                    {
                                        // Stored under the lock because handlers on other threads
                                        // read this dictionary.
                                        _imageViewerAddOnText[imageViewerAddOn] = ctxButton;
                                    }
                                }
                            }
                            else
                            {
                                lock (_imageViewerAddOnText)
                                {
                                    // Refresh path: the existing buttons are replaced with a
                                    // freshly built set, then the strip is rescaled and
                                    // repositioned. If the entry exists but is not a Border
                                    // holding a WrapPanel, nothing happens.
                                    _imageViewerAddOnText.TryGetValue(imageViewerAddOn, out FrameworkElement existingOverlay);
                                    if (existingOverlay is Border outerBorder && outerBorder.Child is WrapPanel wrapPanelC)
                                    {
                                        wrapPanelC.Dispatcher.Invoke(() =>
                                        {
                                            wrapPanelC.Children.Clear();
                                            foreach (var it in abstractItems)
                                            {
                                                wrapPanelC.Children.Add(CreateButtonForAbstractItem(it, imageViewerAddOn));
                                            }
                                            var scale = GetViewerScale(imageViewerAddOn);
                                            PositionOverlayElement(outerBorder, scale);
                                        });
                                    }
                                    else if (existingOverlay == null)
                                    {
                                        // With no overlay yet, this falls back to building one,
                                        // which still requires _EnabledEventTriggerOverlay.
                                        startShowingOverlay(imageViewerAddOn, true); // Create the overlay if it doesn't exist yet.
                                    }
                                }
                            }
                        }
                    }
                }
            }));
        }

        private FrameworkElement CreateButtonForAbstractItem(VideoOS.Platform.Item it, ImageViewerAddOn viewer)
        {
            // Builds one button: a Border whose Tag holds the Item and whose DataContext holds the
            // viewer, wrapping a StackPanel with the icon first and the name label second. Icon
            // refreshes depend on that order, the click handlers on Tag, and the context-menu
            // close handler on DataContext.
            var btnContainer = new Border
            {
                Tag = it,
                DataContext = viewer,
                Background = System.Windows.Media.Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(5),
                Padding = new Thickness(5),
                Cursor = System.Windows.Input.Cursors.Hand,
                CornerRadius = new CornerRadius(3)
            };
            // Hover gives a faint white highlight (alpha 40), and leaving restores Transparent. A
            // transparent brush, unlike a null one, keeps the whole button area hit-testable.
            btnContainer.MouseEnter += (s, e) => btnContainer.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(40, 255, 255, 255));
            btnContainer.MouseLeave += (s, e) => btnContainer.Background = System.Windows.Media.Brushes.Transparent;

            var stack = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical };

            var icon = new System.Windows.Controls.Image { Width = 48, Height = 48, Stretch = System.Windows.Media.Stretch.Uniform, Margin = new Thickness(0, 0, 0, 4), HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
            var iconGeneric = EventServerMapServiceMultiServer.Instance.GetIconOf(it);
            // Only a System.Drawing Bitmap is converted; any other icon type, or null, leaves the
            // Image empty.
            if (iconGeneric is Bitmap iconBitmap)
            {
                icon.Source = ConvertBitmapToImageSource(iconBitmap);
            }

            // Labels wrap at 80 units, so long names make the button taller rather than wider.
            var label = new TextBlock 
            { 
                Text = it.Name, 
                FontSize = 11, 
                Foreground = System.Windows.Media.Brushes.White, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center, 
                TextAlignment = System.Windows.TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 80
            };

            stack.Children.Add(icon);
            stack.Children.Add(label);
            btnContainer.Child = stack;

            // The action runs on left-button up, not down.
            btnContainer.MouseLeftButtonUp += DynamicButton_Click;
            return btnContainer;
        }

        private void DynamicButton_Click(object sender, MouseButtonEventArgs e)
        {
            // Decides what a click does from the item's context menu entries. No entries do
            // nothing, one entry runs directly, an Activate/Deactivate pair toggles, and anything
            // else opens a menu.
            if (!(sender is FrameworkElement btn)) return;
            var theItem = btn.Tag as VideoOS.Platform.Item;
            if (theItem == null) return;

            var theMenu = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(theItem);
            if (theMenu == null || theMenu.Length == 0)
            {
                return; 
            }

            if (theMenu.Length == 1)
            {
                // A single entry runs without a menu. The sender is the button Border, so the
                // action handlers take their Border branch to find the item.
                RouteActionClick(theMenu[0].Text, btn, e);
                e.Handled = true;
                return;
            }

            bool hasActivatePair = false;
            bool hasDeactivatePair = false;
            string lineStart = "";
            string lineEnd = "";

            foreach (var item in theMenu)
            {
                // "Deactivate" contains "activate", so the second IndexOf excludes it. "Activate
                // camera" counts as the activate entry and "Deactivate camera" as the deactivate
                // entry. If several entries match, the last matching text wins.
                if (item.Text.IndexOf("Activate", StringComparison.OrdinalIgnoreCase) >= 0 && item.Text.IndexOf("Deactivate", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    hasActivatePair = true;
                    lineStart = item.Text;
                }
                else if (item.Text.IndexOf("Deactivate", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    hasDeactivatePair = true;
                    lineEnd = item.Text;
                }
            }

            // Exactly two entries forming the pair act as a toggle: status 1 runs the deactivate
            // entry, any other status runs the activate entry. Example: "Activate" and
            // "Deactivate" with status 1 deactivates.
            if (theMenu.Length == 2 && hasActivatePair && hasDeactivatePair)
            {
                if (EventServerMapServiceMultiServer.Instance.getItemActivationStatusOf(theItem) == 1)
                {
                    RouteActionClick(lineEnd, btn, e);
                }
                else
                {
                    RouteActionClick(lineStart, btn, e);
                }
                e.Handled = true;
                return;
            }

            // Dynamically build and open context menu
            var contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 35, 35, 35));
            contextMenu.Foreground = System.Windows.Media.Brushes.White;
            contextMenu.BorderBrush = System.Windows.Media.Brushes.Black;
            contextMenu.BorderThickness = new Thickness(1);
            contextMenu.HasDropShadow = true;

            foreach (var option in theMenu)
            {
                // Each MenuItem carries the Item in Tag, so the action handlers take their
                // MenuItem branch. The foreach variable is fresh per iteration, so each lambda
                // sends its own entry's text.
                var menuItem = new MenuItem { Header = option.Text, Tag = theItem };
                menuItem.Click += (s, args) => RouteActionClick(option.Text, s, args);
                contextMenu.Items.Add(menuItem);
            }

            // Set before opening, so a mouse leave caused by the popup cannot hide the strip under
            // the menu.
            _isContextMenuOpen = true;
            contextMenu.Closed += (s, args) =>
            {
                _isContextMenuOpen = false;
                // Keep the button visible after the context menu closes,
                // then let the normal 10-second auto-hide timer take over.
                if (btn.DataContext is ImageViewerAddOn v)
                {
                    // The internal viewer object is needed because setButtonsVisible looks viewers
                    // up by it, not by the add-on.
                    object baseViewer = getImageViewerBase(v);
                    if (baseViewer != null)
                    {
                        setButtonsVisible(baseViewer, Visibility.Visible);
                    }
                }
            };
            contextMenu.PlacementTarget = btn;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            contextMenu.IsOpen = true;
            // Marking the event handled stops the mouse-up from bubbling further.
            e.Handled = true;
        }

        private void RouteActionClick(string actionName, object sender, RoutedEventArgs e)
        {
            // Maps menu text to an action by keyword, checked in order: activate (but not
            // deactivate), then deactivate, then trigger. Text containing none of these does
            // nothing. Example: "Trigger default" goes to ActionTrigger_Click.
            if (actionName.IndexOf("Activate", StringComparison.OrdinalIgnoreCase) >= 0  && actionName.IndexOf("Deactivate", StringComparison.OrdinalIgnoreCase) < 0)
            {
                ActionActivate_Click(sender, e);
            }
            else if (actionName.IndexOf("Deactivate", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                ActionDeactivate_Click(sender, e);
            }
            else if (actionName.IndexOf("Trigger", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                ActionTrigger_Click(sender, e);
            }
        }

        private ImageSource ConvertBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            // Converts a GDI+ bitmap into a frozen WPF image by encoding it as PNG in memory. The
            // source is copied while locked on itself, and only the copy is encoded, so any other
            // code locking the same bitmap waits just for the copy.
            if (bitmap == null) return null;

            System.Drawing.Bitmap copy;
            lock (bitmap)
            {
                copy = new System.Drawing.Bitmap(bitmap);
            }

            using (copy)
            using (var memory = new System.IO.MemoryStream())
            {
                copy.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad reads the whole stream during EndInit. This is required because the
                // MemoryStream is disposed when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the image usable from any thread, which the icon refresh needs
                // because it creates the image on a pool thread.
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        private void ActionActivate_Click(object sender, RoutedEventArgs e)
        {
            // Sends ACTIVATEITEM for the item in the sender's Tag. The sender is a Border when the
            // button was clicked directly, or a MenuItem when the entry was chosen from the
            // context menu; any other sender is ignored.
            if (sender is System.Windows.Controls.Border border && border.Tag is Item selectedItem)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem, "ACTIVATEITEM");
            }
            else if (sender is System.Windows.Controls.MenuItem menuItem && menuItem.Tag is Item selectedItem2)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem2, "ACTIVATEITEM");
            }
        }

        private void ActionDeactivate_Click(object sender, RoutedEventArgs e)
        {
            // Same dispatch as ActionActivate_Click, sending DEACTIVATEITEM.
            if (sender is System.Windows.Controls.Border border && border.Tag is Item selectedItem)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem, "DEACTIVATEITEM");
            }
            else if (sender is System.Windows.Controls.MenuItem menuItem && menuItem.Tag is Item selectedItem2)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem2, "DEACTIVATEITEM");
            }
        }

        private void ActionTrigger_Click(object sender, RoutedEventArgs e)
        {
            // Same dispatch, sending ACTIVATEDEFAULTITEM for entries containing "Trigger".
            if (sender is System.Windows.Controls.Border border && border.Tag is Item selectedItem)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem, "ACTIVATEDEFAULTITEM");
            }
            else if (sender is System.Windows.Controls.MenuItem menuItem && menuItem.Tag is Item selectedItem2)
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(selectedItem2, "ACTIVATEDEFAULTITEM");
            }
        }
        private void PositionOverlayElement(FrameworkElement ctxButton, double scale)
        {
            // Apply alignment based on position
            if (labelPosition_Name == LabelPosition.BOTTOM_LEFT || labelPosition_Name == LabelPosition.TOP_LEFT)
            {
                // Places the strip in the configured corner or edge and scales its content.
                // Example: at scale 1, a bottom position gets margins left 5, top 2, right 34,
                // bottom 50. At scale 0.5 these become 2.5, 1, max(20,17)=20 and max(30,25)=30, so
                // the floors still keep clear on small tiles.
                ctxButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }
            else if (labelPosition_Name == LabelPosition.BOTTOM_CENTER || labelPosition_Name == LabelPosition.TOP_CENTER)
            {
                ctxButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }
            else if (labelPosition_Name == LabelPosition.BOTTOM_RIGHT || labelPosition_Name == LabelPosition.TOP_RIGHT)
            {
                ctxButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            }

            // Increase external margins to avoid overlapping with Milestone's native/custom viewer overlays (timestamps, day/night icons, watermark)
            double bottomMargin = Math.Max(30, 50 * scale);
            double rightLeftMargin = Math.Max(20, 34 * scale);

            if (labelPosition_Name == LabelPosition.BOTTOM_LEFT || labelPosition_Name == LabelPosition.BOTTOM_CENTER || labelPosition_Name == LabelPosition.BOTTOM_RIGHT)
            {
                ctxButton.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                ctxButton.Margin = new Thickness(5 * scale, 2 * scale, rightLeftMargin, bottomMargin);
            }
            else if (labelPosition_Name == LabelPosition.TOP_LEFT || labelPosition_Name == LabelPosition.TOP_CENTER || labelPosition_Name == LabelPosition.TOP_RIGHT)
            {
                ctxButton.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                ctxButton.Margin = new Thickness(5 * scale, 2 * scale, rightLeftMargin, 5 * scale);
            }

            // Apply dynamic scaling via LayoutTransform on the inner container
            if (ctxButton is System.Windows.Controls.Border border && border.Child is FrameworkElement innerContainer)
            {
                // A LayoutTransform, unlike a RenderTransform, changes the measured size, so the
                // Border shrinks along with its scaled content.
                innerContainer.LayoutTransform = new System.Windows.Media.ScaleTransform(scale, scale);
            }
        }


        private void CtxButton_Click(object sender, RoutedEventArgs e)
        {
            (sender as Client.ButtonContextMenu).ContextMenu.IsOpen = true;
            (sender as Client.ButtonContextMenu).Visibility = System.Windows.Visibility.Visible;
        }
        private void NewMenuItem_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Measures text as rendered in the font's first typeface at the given size. Spaces become
        /// underscores so they count in the width, since FormattedText.Width leaves out trailing
        /// whitespace. An empty typeface collection throws from First().
        /// </summary>
        public static System.Windows.Size PrintedSize(string s, System.Windows.Media.FontFamily font, double fontSize)
        {
            var typeface = font.GetTypefaces().First();
            var tb = new System.Windows.Media.FormattedText(s.Replace(" ","_"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.Black);
            return new System.Windows.Size(tb.Width, tb.Height);
        }
        private System.Drawing.Size calculatePaintSizeByRatio(System.Drawing.Size size, float ratio)
        {
            // Fits a box with the given ratio (height divided by width) inside size, starting from
            // full width and falling back to full height. Example: 400×300 with ratio 0.5 gives
            // 400×200; with ratio 1, height 400 exceeds 300, so the result is 300×300.
            int width = size.Width;
            int height = (int)(width * ratio);
            if (height > size.Height)
            {
                height = size.Height;
                width = (int)(height / ratio);
            }
            
            return new System.Drawing.Size(width, height);
        }

        private void ImageViewerAddOn_CloseEvent(object sender, EventArgs e)
        {
            // Cleanup for a closed viewer. Reflected and public handlers are detached, the overlay
            // is removed from the viewer by its Guid, and both dictionary entries are dropped, so
            // later mouse and item-change events no longer reach this viewer.
            try
            {
                if (sender is ImageViewerAddOn v)
                {
                    UnregisterEvents(v);
                    lock (_imageViewerAddOnText)
                    {
                        FrameworkElement fe = null;
                        _imageViewerAddOnText.TryGetValue(v, out fe);
                        if (fe != null)
                        {
                            try
                            {
                                // A failed overlay removal is ignored, so the dictionary entries
                                // are still dropped.
                                v.ActiveElementsOverlayRemove((Guid)fe.Tag);
                            }
                            catch (Exception)
                            {

                                
                            }
                            
                        }
                        _imageViewerAddOnText.Remove(v);
                    }
                    lock (_imageViewerBaseClass)
                    {
                        try { _imageViewerBaseClass.Remove(getImageViewerBase(v)); } catch (Exception) { }
                    }
                    
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
