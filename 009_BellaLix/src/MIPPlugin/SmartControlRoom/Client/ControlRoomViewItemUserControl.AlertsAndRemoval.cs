/*
 * Draws alert markers on the map view and removes map-item controls from it again. showAlertsOnMap
 * looks up the item behind each entry of _MapAlertList, stores that item on the alert, and passes
 * each alert it could resolve to setAlertOnMap. setAlertOnMap builds a PicturePanel marker and a
 * Label, places them from the alert's position, and records the pair in alertButtonDictionary and
 * alertPictures. replaceAlertOnMap and setAlertState later find those controls again, through that
 * dictionary or through searchAlert, and update them. setAlertOnMap also sets the
 * HasDeviceIO_MapItems and HasAbstractItem_MapItems flags, which showAlertsOnMap reads after its
 * loop to decide whether to subscribe to event-server changes, so the loop must run before that
 * check. The remove methods detach handlers from each camera, output, event, linked-map and
 * view-point control, take it out of Controls, dispose it, and then empty the matching dictionary
 * and list.
 */
using System;
using System.Linq;
using System.Media;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Concurrent;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Windows.Forms.Integration;



using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.Action;

using VideoOS.Platform.Client;
using BellaLix.Plugin.Map.ImageProcess;
using BellaLix.Plugin.Map.MapContentType.MapContent;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.Plugin.Map.MapContentType.MapItems;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemUserControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Resolves and draws every alert in _MapAlertList, then hooks event-server notifications
        /// if any smart IO or abstract item ended up on the map. An alert whose GUID matches none
        /// of the kinds checked is skipped and gets no marker.
        /// </summary>
        private void showAlertsOnMap()
        {

            // Collects only the smart IO inputs, smart IO outputs and abstract items found below,
            // each at most once. The list goes to initializeObservableItems. Trigger events, input
            // events and cameras are never added to it.
            List<Item> _alertItemList = new List<Item>();

            foreach (MapAlert _mapAlert in _MapAlertList)
            {
                try
                {
                    // The GUID is tried against the kinds in a fixed order: trigger event, input
                    // event, camera, smart IO input, smart IO output, abstract item. The first
                    // match wins, and only that match's property on the alert is set.
                    Item _item = Configuration.Instance.GetItem(_mapAlert.AlertGuid, Kind.TriggerEvent);
                    bool _isKnown = false;

                    if (_item != null)
                    {
                        _mapAlert.AlertEventTypeObject = _item;

                        // Falls back to the global icon size only when both sides are under 5
                        // pixels. A stored size of 3x40 is kept as it is, while 3x4 becomes
                        // alertIconSizeGlobal. The same test repeats in every branch below.
                        if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                        {
                            _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                        }

                        _isKnown = true;
                    }
                    else
                    {
                        Item _inputItem = Configuration.Instance.GetItem(_mapAlert.AlertGuid, Kind.InputEvent);

                        if (_inputItem != null)
                        {
                            _mapAlert.InputTypeObject = _inputItem;

                            if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                            {
                                _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                            }

                            _isKnown = true;
                        }
                        else
                        {
                            Item _cameraItem = Configuration.Instance.GetItem(_mapAlert.AlertGuid, Kind.Camera);

                            if (_cameraItem != null)
                            {
                                _mapAlert.CameraTypeObject = _cameraItem;

                                if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                                {
                                    _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                }

                                _isKnown = true;
                            }
                            else
                            {
                                // The returned item's kind is checked again against the input kind
                                // before it is accepted. If that check fails, the lookup goes on
                                // to the output kind.
                                Item _deviceIOItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, _mapAlert.AlertGuid);
                                
                                if((_deviceIOItem != null) && _deviceIOItem.FQID.Kind.Equals(SmartControlRoomDefinition.SmartIODeviceInputKind))
                                {
                                    // Several alerts can point at the same device item, so the
                                    // list is checked first to keep one entry per item.
                                    if(!_alertItemList.Contains(_deviceIOItem))
                                    {
                                        _alertItemList.Add(_deviceIOItem);
                                    }

                                    _mapAlert.DeviceIOInputObject = _deviceIOItem;

                                    if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                                    {
                                        _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                    }

                                    _isKnown = true;
                                }
                                else
                                {
                                    Item _deviceIOItemOutput = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, _mapAlert.AlertGuid);

                                    if(_deviceIOItemOutput != null)
                                    {
                                        if(!_alertItemList.Contains(_deviceIOItemOutput))
                                        {
                                            _alertItemList.Add(_deviceIOItemOutput);
                                        }

                                        _mapAlert.DeviceIOOutputObject = _deviceIOItemOutput;

                                        if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                                        {
                                            _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                        }

                                        _isKnown = true;
                                    }
                                    else
                                    {
                                        Item _abstractItem = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, _mapAlert.AlertGuid);

                                        if(_abstractItem != null)
                                        {
                                            if(!_alertItemList.Contains(_abstractItem))
                                            {
                                                _alertItemList.Add(_abstractItem);
                                            }
                                            
                                            _mapAlert.AbstractItemObject = _abstractItem;

                                            if (_mapAlert.MapObjectItemSize.Width < 5 && _mapAlert.MapObjectItemSize.Height < 5)
                                            {
                                                _mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                            }

                                            _isKnown = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Only resolved alerts are drawn. The flag stays false when every lookup
                    // returned null.
                    if (_isKnown)
                    {
                        // setAlertOnMap may set the view item's DeviceIO or AbstractItem flags
                        // here, and the check after this loop depends on that.
                        setAlertOnMap(_mapAlert, showItemLabel);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Runs once after all alerts are placed, because the flags it tests are set while
            // markers are built in the loop above.
            try
            {
                if (_viewItemManager.MapViewItem.HasDeviceIO_MapItems || _viewItemManager.MapViewItem.HasAbstractItem_MapItems)
                {
                    // Each handler is removed before it is added. A delegate built on the same
                    // method and target counts as equal, so calling this method again leaves
                    // exactly one subscription per event instead of piling up duplicates.
                    EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged -= new EventHandler(Instance_DeviceIOOutputChanged);
                    EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged += new EventHandler(Instance_DeviceIOOutputChanged);

                    EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged -= new EventHandler(Instance_DeviceIOStatusChanged);
                    EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged += new EventHandler(Instance_DeviceIOStatusChanged);

                    EventServerMapServiceMultiServer.Instance.DeviceIOInputChanged -= new EventHandler(Instance_DeviceIOInputChanged);
                    EventServerMapServiceMultiServer.Instance.DeviceIOInputChanged += new EventHandler(Instance_DeviceIOInputChanged);

                    EventServerMapServiceMultiServer.Instance.AbstractItemChanged -= new EventHandler(Instance_AbstractItemChanged);
                    EventServerMapServiceMultiServer.Instance.AbstractItemChanged += new EventHandler(Instance_AbstractItemChanged);

                    EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged -= new EventHandler(Instance_AbstractItemStatusChanged);
                    EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged += new EventHandler(Instance_AbstractItemStatusChanged);

                    // Hands the deduplicated device and abstract items to the event server.
                    // Whatever it tracks here is what the subscribed change events report on.
                    EventServerMapServiceMultiServer.Instance.initializeObservableItems(_alertItemList);
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Builds one alert marker and its caption label, adds both to this control, and registers
        /// them for later lookup and removal. The showLabel argument sets only whether the caption
        /// is visible. The marker is always visible.
        /// </summary>
        public void setAlertOnMap(MapAlert mapAlert, bool showLabel)
        {
            // The name comes from the first non-null resolved object, in the same priority order
            // used when resolving. deviceExtraInfo is a parent-name prefix used only in the
            // tooltip.
            string alertName = "";
            string deviceExtraInfo = "";

            if (mapAlert.AlertEventTypeObject != null)
            {
                alertName = mapAlert.AlertEventTypeObject.Name;
            }
            else if (mapAlert.InputTypeObject != null)
            {
                alertName = mapAlert.InputTypeObject.Name;
            }
            else if (mapAlert.CameraTypeObject != null)
            {
                alertName = mapAlert.CameraTypeObject.Name;
            }
            else if (mapAlert.DeviceIOInputObject != null)
            {
                // Marks the map view as holding device IO items. showAlertsOnMap reads this flag
                // to decide on event subscriptions.
                _viewItemManager.MapViewItem.HasDeviceIO_MapItems = true;

                alertName = mapAlert.DeviceIOInputObject.Name;

                if (mapAlert.IODeviceParentItem != null)
                {
                    deviceExtraInfo = mapAlert.IODeviceParentItem.Name + " - ";
                }
            }
            else if (mapAlert.DeviceIOOutputObject != null)
            {
                _viewItemManager.MapViewItem.HasDeviceIO_MapItems = true;

                alertName = mapAlert.DeviceIOOutputObject.Name;

                if(mapAlert.IODeviceParentItem != null)
                {
                    deviceExtraInfo = mapAlert.IODeviceParentItem.Name + " - ";
                }
            }
            else if(mapAlert.AbstractItemObject != null)
            {
                // Sets the matching flag for abstract items, which likewise enables the
                // event-server subscriptions.
                _viewItemManager.MapViewItem.HasAbstractItem_MapItems = true;

                alertName = mapAlert.AbstractItemObject.Name;

                if (mapAlert.AbstractItemParentItem != null)
                {
                    deviceExtraInfo = mapAlert.AbstractItemParentItem.Name + " - ";
                }
            }



            var alertX = mapAlert.PositionX;
            var alertY = mapAlert.PositionY;
            var alertState = mapAlert.AlertState;

            Size _size = mapAlert.MapObjectItemSize;

            // Centres the marker on the alert point: the stored coordinate is scaled by the map
            // size, shifted by the map's start offset, then moved back by half the marker. For
            // example, alertX 0.5, mapWidth 800, startMapX 10 and a width of 32 give 400 + 10 - 16
            // = 394. The half-size uses integer division.
            int posX = (int)((float)(alertX * this.mapWidth) + startMapX - (_size.Width / 2));
            int posY = (int)((float)(alertY * this.mapHeight) + startMapY - (_size.Height / 2));

            var mapAlertSign = new PicturePanel();
            mapAlertSign.BackColor = System.Drawing.Color.Transparent;

            // Device IO and abstract markers show the event server's icon as background and a
            // small alarm sign as the foreground Image. When no icon is available, a built-in
            // image with a 2-pixel dark orange border is used instead.
            if (mapAlert.DeviceIOInputObject != null)
            {
                var _img = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.DeviceIOInputObject);

                if(_img != null)
                {
                    mapAlertSign.BackgroundImage = _img;
                    mapAlertSign.BorderWidth = 0;
                }
                else
                {
                    mapAlertSign.BackgroundImage = imageDeviceIOInput;
                    mapAlertSign.BorderColor = Color.DarkOrange;
                    mapAlertSign.BorderWidth = 2;
                }

                // State 0 draws the inactive sign and states 1 and 3 draw the active sign. Any
                // other state leaves Image unset, so only the background shows. The sign is the
                // marker size divided by alarmSignSizeFactor.
                if (alertState == 0)
                {
                    mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
                else if (alertState == 1 || alertState == 3)
                {
                    mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
            }
            else if (mapAlert.DeviceIOOutputObject != null)
            {
                // Outputs and abstract items get click handling so they can be operated from the
                // map. Device IO inputs get no click handler.
                mapAlertSign.Click += new EventHandler(_DeviceIOButtonClicked);
                mapAlertSign.MouseDown += new System.Windows.Forms.MouseEventHandler(_DeviceIOButtonMouseDown);
                mapAlertSign.HasClickControl1 = true;

                var _img = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.DeviceIOOutputObject);

                if (_img != null)
                {
                    mapAlertSign.BackgroundImage = _img;
                    mapAlertSign.BorderWidth = 0;
                }
                else
                {
                    mapAlertSign.BackgroundImage = imageDeviceIOOutput;
                    mapAlertSign.BorderColor = Color.DarkOrange;
                    mapAlertSign.BorderWidth = 2;
                }

                if (alertState == 0)
                {
                    mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
                else if (alertState == 1 || alertState == 3)
                {
                    mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
            }
            else if(mapAlert.AbstractItemObject != null)
            {
                mapAlertSign.Click += new EventHandler(_AbstractItemButtonClicked);
                mapAlertSign.MouseDown += new System.Windows.Forms.MouseEventHandler(_AbstractItemButtonMouseDown);
                mapAlertSign.HasClickControl1 = true;

                var _img = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.AbstractItemObject);

                if (_img != null)
                {
                    mapAlertSign.BackgroundImage = _img;
                    mapAlertSign.BorderWidth = 0;
                }
                else
                {
                    mapAlertSign.BackgroundImage = imageAbstractItem;
                    mapAlertSign.BorderColor = Color.DarkOrange;
                    mapAlertSign.BorderWidth = 2;
                }

                if (alertState == 0)
                {
                    mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
                else if (alertState == 1 || alertState == 3)
                {
                    mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(_size.Width / alarmSignSizeFactor), (int)(_size.Height / alarmSignSizeFactor)));
                }
            }
            else
            {
                // For trigger events, input events and cameras, the state is shown through the
                // background image alone. A per-alert image overrides the shared default. A state
                // other than 0, 1 or 3 leaves the background empty.
                if (alertState == 0)
                {
                    if (mapAlert.BackgroundImage_Inactive != null)
                    {
                        mapAlertSign.BackgroundImage = mapAlert.BackgroundImage_Inactive;
                    }
                    else
                    {
                        mapAlertSign.BackgroundImage = AlertImage_InActive;
                    }
                }
                else if (alertState == 1 || alertState == 3)
                {
                    if (mapAlert.BackgroundImage_Active != null)
                    {
                        mapAlertSign.BackgroundImage = mapAlert.BackgroundImage_Active;
                    }
                    else
                    {
                        mapAlertSign.BackgroundImage = alertImage_Active;
                    }
                }
            }

            mapAlertSign.BackgroundImageLayout = ImageLayout.Stretch;
            mapAlertSign.Location = new Point(posX, posY);
            mapAlertSign.Name = alertName;
            // The tag wraps the alert under the "ALERTITEM" marker. setAlertState and
            // replaceAlertOnMap read the MapAlert back from this tag.
            mapAlertSign.Tag = new TaggedItemShared("ALERTITEM", mapAlert);
            mapAlertSign.Size = _size;

            // Added on top of any type-specific MouseDown handler, so output and abstract markers
            // run two MouseDown handlers.
            mapAlertSign.MouseDown += new MouseEventHandler(_AlertPictureMouseDown);
            mapAlertSign.MouseUp += new MouseEventHandler(MapItemButton_MouseUp);

            mapAlertSign.GiveFeedback += new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);// ON DRAGGING ALERT

            mapAlertSign.Visible = true;

            // The tooltip starts with "Alarm:" on its own line, followed by the optional parent
            // prefix and the name.
            toolTip.SetToolTip(mapAlertSign, "Alarm:\n" + deviceExtraInfo + alertName);

            this.Controls.Add(mapAlertSign);

            var mapAlertSignLabel = new Label();

            mapAlertSignLabel.Text = alertName;

            // The label is sized to its measured text plus 10 pixels of width and 2 of height,
            // rounded up, so the centred text is not clipped.
            using (Graphics _graphics = CreateGraphics())
            {
                SizeF _textSize = _graphics.MeasureString(mapAlertSignLabel.Text, mapAlertSignLabel.Font);
                mapAlertSignLabel.Height = (int)Math.Ceiling(_textSize.Height) + 2;
                mapAlertSignLabel.Width = (int)Math.Ceiling(_textSize.Width) + 10;
            }

            mapAlertSignLabel.TextAlign = ContentAlignment.MiddleCenter;

            mapAlertSignLabel.BackColor = _LabelBackColor;
            mapAlertSignLabel.ForeColor = _LabelForeColor;

            mapAlertSignLabel.Visible = showLabel;

            // Centres the label horizontally under the marker. With a 32-pixel marker and a
            // 60-pixel label, labelX is (32 - 60) / 2 = -14, so the label starts 14 pixels left of
            // the marker. It sits directly below the marker's bottom edge.
            int labelX = (mapAlert.MapObjectItemSize.Width - mapAlertSignLabel.Size.Width) / 2;
            mapAlertSignLabel.Location = new Point(posX + labelX, posY + mapAlert.MapObjectItemSize.Height);
            this.Controls.Add(mapAlertSignLabel);

            // The panel sits at index 0 and the label at index 1. replaceAlertOnMap reads the pair
            // back in that layout.
            alertButtonDictionary.Add(mapAlert, new object[] { mapAlertSign, mapAlertSignLabel });
            alertPictures.Add(mapAlertSign);

            // In setup mode the marker is also handed to the size control so it can be resized
            // interactively.
            if (isSetupMode)
            {
                controlSizeControl.WireControl(mapAlertSign, this);
            }

            // Only input events get an initial state refresh. A failure there is ignored, and the
            // marker and label stay on the map.
            try
            {
                if (mapAlert.InputTypeObject != null)
                {
                    updateInputState(mapAlert);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves and resizes an existing marker for an alert whose data has changed, keeping its
        /// controls. The entry is matched by MapItemObjectId rather than by object identity, so a
        /// new MapAlert instance with the same id takes over the old controls. Images, name and
        /// label text are not changed here. If no entry matches, nothing happens.
        /// </summary>
        internal void replaceAlertOnMap(MapAlert mapAlert, bool showLabel)
        {
            // The dictionary is locked while its key is swapped, so another caller that also locks
            // it cannot see the entry between removal and re-adding.
            lock (alertButtonDictionary)
            {
                PicturePanel mapAlertSign = null;
                object[] _txtTemp = null;

                // When nothing matches, FirstOrDefault returns a default pair with a null Key,
                // which the following check treats as not found.
                var _set = alertButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapAlert.MapItemObjectId);

                if (_set.Key != null)
                {
                    // The old key is removed and the new alert added with the same control pair,
                    // so later lookups using the new instance hit this entry.
                    alertButtonDictionary.Remove(_set.Key);
                    alertButtonDictionary.Add(mapAlert, _set.Value);

                    _txtTemp = _set.Value;
                }

                if (_txtTemp != null)
                {
                    mapAlertSign = _txtTemp[0] as PicturePanel;

                    var alertX = mapAlert.PositionX;
                    var alertY = mapAlert.PositionY;

                    Size _size = mapAlert.MapObjectItemSize;

                    // Same centring formula as in setAlertOnMap, so a changed position or size
                    // lands the marker centred on the new point.
                    int posX = (int)((float)(alertX * this.mapWidth) + startMapX - (_size.Width / 2));
                    int posY = (int)((float)(alertY * this.mapHeight) + startMapY - (_size.Height / 2));

                    // The tag is replaced so that code reading it sees the updated alert data.
                    mapAlertSign.Tag = new TaggedItemShared("ALERTITEM", mapAlert);

                    mapAlertSign.Location = new Point(posX, posY);
                    mapAlertSign.Size = new Size(_size.Width, _size.Height);

                    var mapAlertSignLabel = _txtTemp[1] as Label;

                    // The label is re-measured with its existing text, then re-centred under the
                    // possibly resized marker.
                    using (Graphics _graphics = CreateGraphics())
                    {
                        SizeF _textSize = _graphics.MeasureString(mapAlertSignLabel.Text, mapAlertSignLabel.Font);
                        mapAlertSignLabel.Height = (int)Math.Ceiling(_textSize.Height) + 2;
                        mapAlertSignLabel.Width = (int)Math.Ceiling(_textSize.Width) + 10;
                    }

                    mapAlertSignLabel.TextAlign = ContentAlignment.MiddleCenter;
                    mapAlertSignLabel.Visible = showLabel;

                    int labelX = (mapAlert.MapObjectItemSize.Width - mapAlertSignLabel.Size.Width) / 2;
                    mapAlertSignLabel.Location = new Point(posX + labelX, posY + mapAlert.MapObjectItemSize.Height);
                }
            }
        }
        /// <summary>
        /// Switches an existing marker between active and inactive looks when an alarm is raised or
        /// handled. MAP_SEND_HANDLE_ALL selects the inactive look and MAP_SEND_NEW_ALARM the active
        /// one. For device IO and abstract items, any other state only refreshes the background
        /// icon. Any exception, such as a tag that is not a TaggedItemShared, is swallowed and
        /// leaves the marker as it was.
        /// </summary>
        public void setAlertState(Guid guid, int state)
        {
            PicturePanel mapAlertSign = this.searchAlert(guid);

            if (mapAlertSign != null)
            {
                try
                {
                    MapAlert mapAlert = ((TaggedItemShared)mapAlertSign.Tag).Tag as MapAlert;

                    if(mapAlert.DeviceIOInputObject != null)
                    {
                        // The background is refreshed from the event server's current icon for the
                        // item, with no fallback image on this path.
                        mapAlertSign.BackgroundImage =  EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.DeviceIOInputObject);

                        if (state == AlertActions.MAP_SEND_HANDLE_ALL)
                        {
                            // The overlay is sized from the panel's current size, not from the
                            // alert's stored size, so a marker resized in setup mode keeps a
                            // proportional sign.
                            mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                        else if (state == AlertActions.MAP_SEND_NEW_ALARM)
                        {
                            mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                    }
                    else if(mapAlert.DeviceIOOutputObject != null)
                    {
                        mapAlertSign.BackgroundImage = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.DeviceIOOutputObject);

                        if (state == AlertActions.MAP_SEND_HANDLE_ALL)
                        {
                            mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                        else if (state == AlertActions.MAP_SEND_NEW_ALARM)
                        {
                            mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                    }
                    else if (mapAlert.AbstractItemObject != null)
                    {
                        mapAlertSign.BackgroundImage = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAlert.AbstractItemObject);

                        if (state == AlertActions.MAP_SEND_HANDLE_ALL)
                        {
                            mapAlertSign.Image = alertImage_InActive.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                        else if (state == AlertActions.MAP_SEND_NEW_ALARM)
                        {
                            mapAlertSign.Image = alertImage_Active.resizeImage(new Size((int)(mapAlertSign.Size.Width / alarmSignSizeFactor), (int)(mapAlertSign.Size.Height / alarmSignSizeFactor)));
                        }
                    }
                    else
                    {
                        // Trigger event, input event and camera markers change only their
                        // background: the per-alert image when one is set, otherwise the shared
                        // default.
                        if (state == AlertActions.MAP_SEND_HANDLE_ALL)
                        {
                            if (mapAlert.BackgroundImage_Inactive != null)
                            {
                                mapAlertSign.BackgroundImage = mapAlert.BackgroundImage_Inactive;
                            }
                            else
                            {
                                mapAlertSign.BackgroundImage = AlertImage_InActive;
                            }
                        }
                        else if (state == AlertActions.MAP_SEND_NEW_ALARM)
                        {
                            if (mapAlert.BackgroundImage_Active != null)
                            {
                                mapAlertSign.BackgroundImage = mapAlert.BackgroundImage_Active;
                            }
                            else
                            {
                                mapAlertSign.BackgroundImage = alertImage_Active;
                            }
                        }
                    }
                }
                catch(Exception)
                {
                }
            }
        }
        /// <summary>
        /// Detaches a control from interactive resizing, skipping the call when no size control
        /// exists.
        /// </summary>
        private void removeFromSizeControl(Control ctrl)
        {
            if (controlSizeControl != null) controlSizeControl.RemoveControl(ctrl);
        }
        /// <summary>
        /// Removes every camera button with its label and direction buttons, and disposes them.
        /// Each dictionary value holds the CameraButton at index 0, the Label at index 1 and a
        /// Button array of direction buttons at index 2.
        /// </summary>
        public void removeCamerasFromMap()
        {
            foreach (object[] _objs in cameraButtonDictionary.Values)
            {
                CameraButton cameraButton = _objs[0] as CameraButton;
                Label cameraButtonLabel = _objs[1] as Label;
                Button[] _buttonUseForDirections = _objs[2] as Button[];

                removeFromSizeControl(cameraButton);

                // The handlers are removed with freshly built delegates. This works because
                // delegate equality compares target and method.
                cameraButton.Click -= new EventHandler(_CamButtonClicked);
                cameraButton.MouseDown -= new MouseEventHandler(_CamButtonMouseDown);
                cameraButton.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                cameraButton.MouseHover -= new EventHandler(MouseHoverItem);
                cameraButton.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                // Controls are taken out of the parent's collection before being disposed.
                this.Controls.Remove(cameraButton);
                this.Controls.Remove(cameraButtonLabel);

                cameraButton.Dispose();
                cameraButton = null;
                cameraButtonLabel.Dispose();
                cameraButtonLabel = null;

                // Each direction button loses its click handler, is removed and disposed, and its
                // array slot is set to null.
                for (int i = 0; i < _buttonUseForDirections.Length; i++)
                {
                    _buttonUseForDirections[i].Click -= new EventHandler(_OrientationButtonClicked);
                    this.Controls.Remove(_buttonUseForDirections[i]);
                    _buttonUseForDirections[i].Dispose();
                    _buttonUseForDirections[i] = null;
                }
            }

            // The dictionary is cleared after the loop, because it cannot be modified while its
            // values are being enumerated. The cameraButtons list is cleared with it.
            this.cameraButtonDictionary.Clear();
            cameraButtons.Clear();
        }

        /// <summary>
        /// Removes one camera's controls. It does nothing when the camera has no entry, since
        /// TryGetValue then leaves the array null.
        /// </summary>
        public void removeCameraFromMap(MapCamera mapCamera)
        {
            object[] _objs = null;
            cameraButtonDictionary.TryGetValue(mapCamera, out _objs);

            if(_objs != null)
            {
                CameraButton cameraButton = _objs[0] as CameraButton;
                Label cameraButtonLabel = _objs[1] as Label;
                Button[] _buttonUseForDirections = _objs[2] as Button[];

                removeFromSizeControl(cameraButton);

                cameraButton.Click -= new EventHandler(_CamButtonClicked);
                cameraButton.MouseDown -= new MouseEventHandler(_CamButtonMouseDown);
                cameraButton.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                cameraButton.MouseHover -= new EventHandler(MouseHoverItem);
                cameraButton.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(cameraButton);
                this.Controls.Remove(cameraButtonLabel);

                cameraButton.Dispose();
                cameraButtonLabel.Dispose();
                cameraButtonLabel = null;

                for (int i = 0; i < _buttonUseForDirections.Length; i++)
                {
                    _buttonUseForDirections[i].Click -= new EventHandler(_OrientationButtonClicked);
                    this.Controls.Remove(_buttonUseForDirections[i]);
                    _buttonUseForDirections[i].Dispose();
                    _buttonUseForDirections[i] = null;
                }

                // The entries are dropped after disposal. Removing from the list matches the
                // button by reference, which Dispose does not change.
                cameraButtonDictionary.Remove(mapCamera);
                cameraButtons.Remove(cameraButton);
            }
        }

        #region outputs - button event
        /// <summary>
        /// Removes every output button and its label. Each dictionary value holds the Button at
        /// index 0 and the Label at index 1, and both collections are emptied afterwards.
        /// </summary>
        public void removeOutputsFromMap()
        {
            foreach (object[] objAry in outputButtonDictionary.Values)
            {
                Button _outputButtonObj = objAry[0] as Button;
                Label _outputButtonLabelObj = objAry[1] as Label;

                removeFromSizeControl(_outputButtonObj);

                _outputButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _outputButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _outputButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _outputButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _outputButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_outputButtonObj);
                this.Controls.Remove(_outputButtonLabelObj);

                _outputButtonObj.Dispose();
                _outputButtonObj = null;
                _outputButtonLabelObj.Dispose();
                _outputButtonLabelObj = null;
            }

            outputButtonDictionary.Clear();
            outputButtons.Clear();
        }

        /// <summary>
        /// Removes one output's button and label. It does nothing when the output has no entry in
        /// the dictionary.
        /// </summary>
        internal void removeOutputFromMap(MapOutput mapOutput)
        {
            object[] objAry = null;
            outputButtonDictionary.TryGetValue(mapOutput, out objAry);

            if(objAry != null)
            {
                Button _outputButtonObj = objAry[0] as Button;
                Label _outputButtonLabelObj = objAry[1] as Label;

                removeFromSizeControl(_outputButtonObj);

                _outputButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _outputButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _outputButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _outputButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _outputButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_outputButtonObj);
                this.Controls.Remove(_outputButtonLabelObj);

                _outputButtonObj.Dispose();
                _outputButtonLabelObj.Dispose();
                _outputButtonLabelObj = null;

                outputButtonDictionary.Remove(mapOutput);
                outputButtons.Remove(_outputButtonObj);
            }
        }
        #endregion

        #region events - button event
        /// <summary>
        /// Removes every event button and its label, using the same button-and-label layout and the
        /// same handler set as outputs. Both event collections are emptied afterwards.
        /// </summary>
        public void removeEventsFromMap()
        {
            foreach (object[] objAry in eventButtonDictionary.Values)
            {
                Button _outputButtonObj = objAry[0] as Button;
                Label _outputButtonLabelObj = objAry[1] as Label;

                removeFromSizeControl(_outputButtonObj);

                _outputButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _outputButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _outputButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _outputButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _outputButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_outputButtonObj);
                this.Controls.Remove(_outputButtonLabelObj);

                _outputButtonObj.Dispose();
                _outputButtonObj = null;
                _outputButtonLabelObj.Dispose();
                _outputButtonLabelObj = null;
            }

            eventButtonDictionary.Clear();
            eventButtons.Clear();
        }

        /// <summary>
        /// Removes one event's button and label. It does nothing when the event is not in
        /// eventButtonDictionary.
        /// </summary>
        internal void removeEventFromMap(MapEvent mapEvent)
        {
            object[] objAry = null;
            eventButtonDictionary.TryGetValue(mapEvent, out objAry);

            if(objAry != null)
            {
                Button _outputButtonObj = objAry[0] as Button;
                Label _outputButtonLabelObj = objAry[1] as Label;

                removeFromSizeControl(_outputButtonObj);

                _outputButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _outputButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _outputButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _outputButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _outputButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_outputButtonObj);
                this.Controls.Remove(_outputButtonLabelObj);

                _outputButtonObj.Dispose();
                _outputButtonLabelObj.Dispose();
                _outputButtonLabelObj = null;

                eventButtonDictionary.Remove(mapEvent);
                eventButtons.Remove(_outputButtonObj);
            }
        }
        #endregion

        #region maps - button event
        /// <summary>
        /// Removes every linked-map button. These entries hold only a button at index 0, with no
        /// label, so nothing else is removed from Controls.
        /// </summary>
        public void removeMapsFromMap()
        {
            foreach (object[] objAry in mapButtonDictionary.Values)
            {
                Button _mapButtonObj = objAry[0] as Button;

                removeFromSizeControl(_mapButtonObj);

                _mapButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _mapButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _mapButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _mapButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _mapButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_mapButtonObj);

                _mapButtonObj.Dispose();
                _mapButtonObj = null;
            }

            mapButtonDictionary.Clear();
            mapButtons.Clear();
        }

        /// <summary>
        /// Removes the button of one linked map. It does nothing when the map has no entry.
        /// </summary>
        internal void removeMapOnMapFromMap(MapOnMap mapOnMap)
        {
            object[] objAry = null;
            mapButtonDictionary.TryGetValue(mapOnMap, out objAry);

            if(objAry != null)
            {
                Button _mapButtonObj = objAry[0] as Button;

                removeFromSizeControl(_mapButtonObj);

                _mapButtonObj.Click -= new EventHandler(_OutputButtonClicked);
                _mapButtonObj.MouseDown -= new MouseEventHandler(_OutputButtonMouseDown);
                _mapButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _mapButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _mapButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_mapButtonObj);

                _mapButtonObj.Dispose();

                mapButtonDictionary.Remove(mapOnMap);
                mapButtons.Remove(_mapButtonObj);
            }
        }
        #endregion

        #region viewPoints
        /// <summary>
        /// Removes every view-point button and its label, detaching the view-point click and
        /// mouse-down handlers, then empties viewPointButtonDictionary and viewPointButtons.
        /// </summary>
        public void removeViewPointsFromMap()
        {
            foreach (object[] objAry in viewPointButtonDictionary.Values)
            {
                Button _viewPointButtonObj = objAry[0] as Button;
                Label _viewPointButtonLabelObj = objAry[1] as Label;

                removeFromSizeControl(_viewPointButtonObj);

                _viewPointButtonObj.Click -= new EventHandler(_ViewPointButtonClicked);
                _viewPointButtonObj.MouseDown -= new MouseEventHandler(_ViewPointButtonMouseDown);
                _viewPointButtonObj.MouseUp -= new MouseEventHandler(MapItemButton_MouseUp);
                _viewPointButtonObj.MouseHover -= new EventHandler(MouseHoverItem);
                _viewPointButtonObj.GiveFeedback -= new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);

                this.Controls.Remove(_viewPointButtonObj);
                this.Controls.Remove(_viewPointButtonLabelObj);

                _viewPointButtonObj.Dispose();
                _viewPointButtonObj = null;
                _viewPointButtonLabelObj.Dispose();
                _viewPointButtonLabelObj = null;
            }

            viewPointButtonDictionary.Clear();
            viewPointButtons.Clear();
        }
        #endregion
    }
}
