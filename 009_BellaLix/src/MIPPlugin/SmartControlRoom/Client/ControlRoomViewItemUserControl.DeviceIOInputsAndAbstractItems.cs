/*
 * Places abstract-item buttons and alert pictures, each with a text label, on the map control,
 * keeps them positioned, and restyles them when map-service notifications arrive.
 * setMapAbstractItems and setMapAlerts compare the incoming list by reference: a different list
 * clears the map and rebuilds it, while the same list only repositions the existing controls and
 * creates any that are missing. Placed controls are recorded in dictionaries keyed by their map
 * item and in button lists, which the notification handlers search by object id under a lock. Each
 * update method re-enters itself on the UI thread through Invoke before touching a control.
 * Operational status is shown as a border: none when operational, dark orange when not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.UI;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.Alarm;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType;
using VideoOS.Platform.Client;
using System.ServiceModel.Channels;
using System.ServiceModel;


namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// Displays a Control Room in Milestone XProtect Smart Client.
    /// </summary>
    public partial class ControlRoomViewItemUserControl : Control
    {
        #region Map Item Events
        /// <summary>
        /// Shows a device IO output's operational state on its map button and on any alert picture
        /// linked to that device. mapDeviceId is compared with the string form of the object id.
        /// status true clears the border; false draws a dark orange border, 3 px on buttons and 2
        /// px on pictures.
        /// </summary>
        internal void updateDeviceIO_OperationStatusChanged(string mapDeviceId, bool status)
        {
            // WinForms controls may only be changed on the thread that created them. Invoke blocks
            // the calling thread until the UI thread has run this same method, and on that thread
            // InvokeRequired is false, so the else branch runs.
            if (this.InvokeRequired)
            {
                updateDeviceIO_OperationalStatusChangedDelegate del = updateDeviceIO_OperationStatusChanged;
                this.Invoke(del, new object[] { mapDeviceId, status });
            }
            else
            {
                try
                {
                    // Holding the list's monitor keeps out other code that locks the same list, so
                    // the list cannot change under the loop.
                    lock (deviceIOButtons)
                    {
                        foreach (Button deviceIOButton in deviceIOButtons)
                        {
                            // Each button's Tag is expected to be a TaggedItemShared wrapping a
                            // MapDeviceIOOutput. Any other tag throws, and the catch below ends
                            // the whole update, so the alert pictures are then skipped as well.
                            if ((((TaggedItemShared)deviceIOButton.Tag).Tag as MapDeviceIOOutput).MapItemObjectId.ToString().Equals(mapDeviceId))
                            {
                                if (status)
                                {
                                    deviceIOButton.FlatAppearance.BorderSize = 0;
                                }
                                else
                                {
                                    deviceIOButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkOrange;
                                    deviceIOButton.FlatAppearance.BorderSize = 3;
                                }
                                // Only the first button with a matching id is restyled.
                                break;
                            }
                        }
                    }
                    lock (alertPictures)
                    {
                        foreach (PicturePanel alertPicture in alertPictures)
                        {
                            MapAlert mapAlert = (((TaggedItemShared)alertPicture.Tag).Tag as MapAlert);
                            // An alert linked to an output is matched only on that output. Its
                            // input link is checked only when no output object is set.
                            if (mapAlert.DeviceIOOutputObject != null)
                            {
                                Item item = mapAlert.DeviceIOOutputObject;
                                if (item.FQID.ObjectId.ToString().Equals(mapDeviceId))
                                {
                                    if (status)
                                    {
                                        alertPicture.BorderWidth = 0;
                                        alertPicture.Refresh();

                                    }
                                    else
                                    {
                                        alertPicture.BorderColor = System.Drawing.Color.DarkOrange;
                                        alertPicture.BorderWidth = 2;
                                    }
                                    break;
                                }
                            }
                            else if (mapAlert.DeviceIOInputObject != null)
                            {
                                Item item = mapAlert.DeviceIOInputObject;
                                if (item.FQID.ObjectId.ToString().Equals(mapDeviceId))
                                {
                                    if (status)
                                    {
                                        alertPicture.BorderWidth = 0;
                                    }
                                    else
                                    {
                                        alertPicture.BorderColor = System.Drawing.Color.DarkOrange;
                                        alertPicture.BorderWidth = 2;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                }
                catch (Exception exc)
                {
                    //ignore exception if size of buttons is changed in other thread
                }
            }
        }

        /// <summary>
        /// The map service passes the device id as the sender. A sender that is not a string
        /// becomes null, and because string.Equals(null) returns false, no picture then matches.
        /// </summary>
        internal void Instance_DeviceIOInputChanged(object sender, EventArgs e)
        {
            var guidDevice = sender as string;
            this.updateDeviceIO_InputIcon(guidDevice);
        }


        /// <summary>
        /// Replaces the icon of the first alert picture whose linked device IO input has this
        /// object id. Buttons are not touched here, only alert pictures.
        /// </summary>
        internal void updateDeviceIO_InputIcon(string mapDeviceIOInputId)
        {
            if (this.InvokeRequired)
            {
                updateDeviceIO_InputIconDelegate del = updateDeviceIO_InputIcon;
                this.Invoke(del, new object[] { mapDeviceIOInputId });
            }
            else
            {
                try
                {
                    lock (alertPictures)
                    {
                        foreach (PicturePanel alertPicture in alertPictures)
                        {
                            MapAlert mapAlert = (((TaggedItemShared)alertPicture.Tag).Tag as MapAlert);
                            if (mapAlert.DeviceIOInputObject != null)
                            {
                                Item item = mapAlert.DeviceIOInputObject;
                                if (item.FQID.ObjectId.ToString().Equals(mapDeviceIOInputId))
                                {
                                    // The map service may have no icon for the input's current
                                    // state. In that case the generic imageDeviceIOInput is shown,
                                    // so the picture is never left blank.
                                    Image img = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                                    if (img != null)
                                    {
                                        alertPicture.BackgroundImage = img;
                                    }
                                    else
                                    {
                                        alertPicture.BackgroundImage = imageDeviceIOInput;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    //ignore exception if size of buttons is changed in other thread
                }
            }

        }



        /// <summary>
        /// Stores the icon size and label flag for later placements, then either rebuilds the map
        /// or refreshes it in place. The flags are stored first, so both paths use the new values.
        /// </summary>
        public void setMapAbstractItems(List<MapAbstractItem> mapdeviceIOList, Size abstractItemIconSizeGlobal, bool showItemLabel)
        {
            this.abstractItemIconSizeGlobal = abstractItemIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            // The comparison is by reference. Passing the same list object again, even after its
            // contents changed, takes the refresh path; any other list instance clears all
            // abstract items and recreates them.
            if (this._MapAbstractItemList != mapdeviceIOList)
            {
                this._MapAbstractItemList = mapdeviceIOList;
                this.removeAbstractItemsFromMap();
                this.showAbstractItemsOnMap();
            }
            else
            {
                foreach (MapAbstractItem mapAbstractItem in _MapAbstractItemList)
                {
                    try
                    {
                        object[] objectArrayBtnLblPair = null;
                        // The lookup is keyed by the item object itself. When that misses, the
                        // fallback matches on MapItemObjectId and re-keys the entry to the current
                        // object, so the next refresh finds it directly and the old key is
                        // dropped.
                        abstractButtonDictionary.TryGetValue(mapAbstractItem, out objectArrayBtnLblPair);
                        if (objectArrayBtnLblPair == null)
                        {
                            var existingAlert = abstractButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapAbstractItem.MapItemObjectId);
                            if (existingAlert.Key != null)
                            {
                                abstractButtonDictionary.Remove(existingAlert.Key);
                                abstractButtonDictionary.Add(mapAbstractItem, existingAlert.Value);
                                objectArrayBtnLblPair = existingAlert.Value;
                            }
                            else
                            {

                                List<Item> lstDeviceIOs = new List<Item>();
                                // An item not yet resolved is looked up by its id. If the lookup
                                // still yields null, nothing is placed, and the item is tried
                                // again on the next refresh.
                                if (mapAbstractItem.AbstractItemObject == null)
                                {
                                    mapAbstractItem.AbstractItemObject = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapAbstractItem.MapItemObjectId);

                                }
                                Item item = mapAbstractItem.AbstractItemObject;
                                if (item != null)
                                {
                                    lstDeviceIOs.Add(item);
                                    mapAbstractItem.AbstractItemObject = item;
                                    // A size below 5 px in both width and height counts as unset
                                    // and takes the global size. For example, 0x0 becomes
                                    // abstractItemIconSizeGlobal, while 4x40 is kept.
                                    if (mapAbstractItem.MapObjectItemSize.Width < 5 && mapAbstractItem.MapObjectItemSize.Height < 5)
                                    {
                                        mapAbstractItem.MapObjectItemSize = abstractItemIconSizeGlobal;
                                    }
                                    setAbstractItemOnMap(mapAbstractItem, this.showItemLabel);
                                }
                                //initialize events
                                try
                                {
                                    // setAbstractItemOnMap sets this flag, so subscription happens
                                    // once something has been placed. Removing a handler before
                                    // adding it leaves exactly one subscription from this control,
                                    // because -= is a no-op when the handler is absent. Any
                                    // failure here is swallowed.
                                    if (this._viewItemManager.MapViewItem.HasAbstractItem_MapItems)
                                    {
                                        EventServerMapServiceMultiServer.Instance.AbstractItemChanged -= Instance_AbstractItemChanged;
                                        EventServerMapServiceMultiServer.Instance.AbstractItemChanged += Instance_AbstractItemChanged;
                                        EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged -= Instance_AbstractItemStatusChanged;
                                        EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged += Instance_AbstractItemStatusChanged;
                                        EventServerMapServiceMultiServer.Instance.initializeObservableItems(lstDeviceIOs);
                                    }
                                }
                                catch (Exception exc)
                                {

                                }
                            }

                        }
                        if (objectArrayBtnLblPair != null)
                        {
                            Button btn = objectArrayBtnLblPair[0] as Button;
                            Label lbl = objectArrayBtnLblPair[1] as Label;
                            if (btn != null)
                            {
                                Size size = mapAbstractItem.MapObjectItemSize;
                                int sizePx = size.Width;
                                int sizePxHalve = sizePx / 2;
                                // The fractional position is scaled to the map and offset by the
                                // map origin, then half the icon width is subtracted so the icon's
                                // centre sits on the point. For example, PositionX 0.5, mapWidth
                                // 800, startMapX 20 and width 32 give 400 + 20 - 16 = 404.
                                int posX = (int)(mapAbstractItem.PositionX * this.mapWidth + startMapX - (sizePx / 2));
                                int posY = (int)(mapAbstractItem.PositionY * this.mapHeight + startMapY - (sizePx / 2));
                                btn.Location = new Point(posX, posY);
                                if (this.isSetupMode)
                                {
                                    controlSizeControl.WireControl(btn, this);
                                }
                                // The label is re-measured so it tracks the current text and font.
                                // Its height is the text height rounded up plus 2, and its width
                                // is the text width rounded up plus 10.
                                SizeF stringSize;
                                using (Graphics graphics = this.CreateGraphics())
                                {
                                    stringSize = graphics.MeasureString(lbl.Text, lbl.Font);
                                    lbl.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                                    lbl.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                                }
                                // This centres the label under the icon. For example, an icon 32
                                // wide and a label 68 wide give (32 - 68) / 2 = -18, so the label
                                // starts 18 px left of the icon and sits just below it.
                                int spaceLeft = (mapAbstractItem.MapObjectItemSize.Width - lbl.Size.Width) / 2;
                                lbl.Location = new Point(posX + spaceLeft, posY + mapAbstractItem.MapObjectItemSize.Height);
                                lbl.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch (Exception exc)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Resolves each abstract item, places those that resolve, and then subscribes once and
        /// registers all resolved items for observation in a single call. No per-item catch is used
        /// here, so a placement failure leaves this method. setAbstractItemOnMap uses
        /// Dictionary.Add, which throws for a key already present, so the dictionary must not hold
        /// these items already.
        /// </summary>
        private void showAbstractItemsOnMap()
        {
            List<Item> lstMapAbstractItems = new List<Item>();
            foreach (MapAbstractItem mapAbstractItem in _MapAbstractItemList)
            {
                if (mapAbstractItem.AbstractItemObject == null)
                {
                    mapAbstractItem.AbstractItemObject = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapAbstractItem.MapItemObjectId);

                }
                Item item = mapAbstractItem.AbstractItemObject;
                if (item != null)
                {
                    lstMapAbstractItems.Add(item);
                    mapAbstractItem.AbstractItemObject = item;
                    if (mapAbstractItem.MapObjectItemSize.Width < 5 && mapAbstractItem.MapObjectItemSize.Height < 5)
                    {
                        mapAbstractItem.MapObjectItemSize = abstractItemIconSizeGlobal;
                    }
                    setAbstractItemOnMap(mapAbstractItem, this.showItemLabel);
                }
            }

            //initialize events
            try
            {
                if (this._viewItemManager.MapViewItem.HasAbstractItem_MapItems)
                {
                    EventServerMapServiceMultiServer.Instance.AbstractItemChanged -= Instance_AbstractItemChanged;
                    EventServerMapServiceMultiServer.Instance.AbstractItemChanged += Instance_AbstractItemChanged;
                    EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged -= Instance_AbstractItemStatusChanged;
                    EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged += Instance_AbstractItemStatusChanged;
                    EventServerMapServiceMultiServer.Instance.initializeObservableItems(lstMapAbstractItems);
                }
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Creates the button and label for one abstract item and registers them.
        /// AbstractItemObject must be non-null, because its Name is read right away. The dictionary
        /// entry lets the refresh and replace paths find the pair by item. The abstractItemButtons
        /// entry lets the status and icon handlers find the button by id.
        /// </summary>
        public void setAbstractItemOnMap(MapAbstractItem mapAbstractItem, bool showLabel)
        {

            // This flag gates the abstract-item event subscription in setMapAbstractItems and
            // showAbstractItemsOnMap.
            this._viewItemManager.MapViewItem.HasAbstractItem_MapItems = true;
            string deviceIO_Name = mapAbstractItem.AbstractItemObject.Name;
            string deviceIO_prefix = string.Empty;
            // Only the tooltip carries the parent's name as a prefix, for example "Floor 2 - Door
            // A". The label shows the bare name.
            if (mapAbstractItem.ParentItem != null)
            {
                deviceIO_prefix = mapAbstractItem.ParentItem.Name + " - ";
            }
            Item mapAbstractItemObject = mapAbstractItem.AbstractItemObject;
            float x = mapAbstractItem.PositionX, y = mapAbstractItem.PositionY;
            System.Drawing.Size sizeAbstractItem = mapAbstractItem.MapObjectItemSize;
            // Here the vertical offset uses the icon height. For example, y 0.25, mapHeight 600,
            // startMapY 10 and height 40 give 150 + 10 - 20 = 140.
            int posX = (int)(x * mapWidth + startMapX - sizeAbstractItem.Width / 2);
            int posY = (int)(y * mapHeight + startMapY - sizeAbstractItem.Height / 2);
            Button btn = new Button();
            btn.BackColor = System.Drawing.Color.Transparent;
            btn.BackgroundImageLayout = ImageLayout.Stretch;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatStyle = FlatStyle.Flat;
            btn.Location = new System.Drawing.Point(posX, posY);
            btn.Name = deviceIO_Name;
            // The status and icon handlers read the MapAbstractItem back out of this tag to match
            // buttons by id.
            btn.Tag = new TaggedItemShared("ABSTRACTITEM_ITEM", mapAbstractItem);
            btn.Size = sizeAbstractItem;
            btn.Click += new System.EventHandler(this._AbstractItemButtonClicked);
            btn.MouseDown += new System.Windows.Forms.MouseEventHandler(this._AbstractItemButtonMouseDown);
            btn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MapItemButton_MouseUp);
            btn.MouseHover += new System.EventHandler(this.MouseHoverItem);
            btn.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.mapItemDrag_GiveFeedback);
            btn.UseVisualStyleBackColor = false;
            btn.Visible = true;
            this.toolTip.SetToolTip(btn, "Abstract Item:\n" + deviceIO_prefix + deviceIO_Name);

            // With no state icon, the generic image gets a 2 px orange border. The
            // operational-status handler later sets the border to 0 or 3.
            Image img = EventServerMapServiceMultiServer.Instance.GetIconOf(mapAbstractItem.AbstractItemObject);
            if (img != null)
            {
                btn.BackgroundImage = img;
                btn.FlatAppearance.BorderSize = 0;
            }
            else
            {
                btn.BackgroundImage = imageAbstractItem;
                btn.FlatAppearance.BorderColor = System.Drawing.Color.DarkOrange;
                btn.FlatAppearance.BorderSize = 2;// set this 0 on device IO (Operational) Event
            }

            Label lbl = new Label();
            lbl.Text = deviceIO_Name;
            SizeF stringSize;
            using (Graphics graphics = this.CreateGraphics())
            {
                stringSize = graphics.MeasureString(lbl.Text, lbl.Font);
                lbl.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                lbl.Width = (int)Math.Ceiling(stringSize.Width) + 10;
            }
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.BackColor = this._LabelBackColor;
            lbl.ForeColor = this._LabelForeColor;
            lbl.Visible = showLabel;
            int spaceLeft = (mapAbstractItem.MapObjectItemSize.Width - lbl.Size.Width) / 2;
            lbl.Location = new Point(posX + spaceLeft, posY + mapAbstractItem.MapObjectItemSize.Height);
            this.Controls.Add(btn);
            this.Controls.Add(lbl);
            // The button and label are stored as a two-element array: index 0 is the button and
            // index 1 is the label. The refresh and replace paths read them back by these indexes.
            this.abstractButtonDictionary.Add(mapAbstractItem, new object[] { btn, lbl });
            this.abstractItemButtons.Add(btn);
            if (this.isSetupMode)
            {
                controlSizeControl.WireControl(btn, this);
            }
        }

        /// <summary>
        /// Swaps in a new MapAbstractItem for an already placed one with the same MapItemObjectId,
        /// moving and resizing its button and label. When no placed item has that id, nothing
        /// happens. The icon, tooltip and label text are left as they were.
        /// </summary>
        internal void replaceAbstractItemOnMap(MapAbstractItem mapAbstractItem, bool showLabel)
        {
            lock (this.abstractButtonDictionary)
            {
                Button btn = null;
                object[] objectArrayBtnLblPair = null;
                // FirstOrDefault on a dictionary returns a default pair with a null Key when
                // nothing matches. That null Key is what the check below tests.
                var existingAlert = abstractButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapAbstractItem.MapItemObjectId);
                if (existingAlert.Key != null)
                {
                    abstractButtonDictionary.Remove(existingAlert.Key);
                    abstractButtonDictionary.Add(mapAbstractItem, existingAlert.Value);
                    objectArrayBtnLblPair = existingAlert.Value;
                }
                if (objectArrayBtnLblPair != null)
                {
                    btn = objectArrayBtnLblPair[0] as Button;
                    float x = mapAbstractItem.PositionX, y = mapAbstractItem.PositionY;
                    Size sizeAlert = mapAbstractItem.MapObjectItemSize;
                    int posX = (int)(x * mapWidth + startMapX - sizeAlert.Width / 2);
                    int posY = (int)(y * mapHeight + startMapY - sizeAlert.Height / 2);
                    // The tag is replaced so the handlers, which read the item from the tag, see
                    // the new object.
                    btn.Tag = new TaggedItemShared("ABSTRACTITEM_ITEM", mapAbstractItem);
                    btn.Location = new Point(posX, posY);
                    btn.Size = new System.Drawing.Size(sizeAlert.Width, sizeAlert.Height);

                    Label lbl = objectArrayBtnLblPair[1] as Label;
                    SizeF stringSize;
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        stringSize = graphics.MeasureString(lbl.Text, lbl.Font);
                        lbl.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                        lbl.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                    }
                    lbl.TextAlign = ContentAlignment.MiddleCenter;
                    lbl.Visible = showLabel;
                    int spaceLeft = (mapAbstractItem.MapObjectItemSize.Width - lbl.Size.Width) / 2;
                    lbl.Location = new Point(posX + spaceLeft, posY + mapAbstractItem.MapObjectItemSize.Height);
                }

            }
        }
        #endregion
        #region Abstract Item Events handlers 

        /// <summary>
        /// The sender carries the abstract item's id as a string and is passed straight on to the
        /// icon update.
        /// </summary>
        internal void Instance_AbstractItemChanged(object sender, EventArgs e)
        {
            var guidDevice = sender as string;
            this.updateAbstractItem_Icon(guidDevice);
        }

        /// <summary>
        /// Refreshes the icon of the first abstract-item button with this id. It then refreshes the
        /// first alert picture linked to the same abstract item. Buttons match on MapItemObjectId,
        /// and pictures match on the linked Item's FQID object id.
        /// </summary>
        internal void updateAbstractItem_Icon(string mapAbstractItemId)
        {
            if (this.InvokeRequired)
            {
                updateAbstractItem_IconDelegate del = updateAbstractItem_Icon;
                this.Invoke(del, new object[] { mapAbstractItemId });
            }
            else
            {
                try
                {
                    lock (abstractItemButtons)
                    {
                        foreach (Button deviceIOButton in abstractItemButtons)
                        {
                            if ((((TaggedItemShared)deviceIOButton.Tag).Tag as MapAbstractItem).MapItemObjectId.ToString().Equals(mapAbstractItemId))
                            {
                                Item item = (((TaggedItemShared)deviceIOButton.Tag).Tag as MapAbstractItem).AbstractItemObject;
                                Image img = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                                if (img != null)
                                {
                                    deviceIOButton.BackgroundImage = img;
                                }
                                else
                                {
                                    deviceIOButton.BackgroundImage = imageAbstractItem;
                                }
                                break;
                            }
                        }
                    }
                    // The picture lock is taken only after the button lock is released, so the two
                    // locks are never held together here.
                    lock (alertPictures)
                    {
                        foreach (PicturePanel alertPicture in alertPictures)
                        {
                            MapAlert mapAlert = (((TaggedItemShared)alertPicture.Tag).Tag as MapAlert);
                            if (mapAlert.AbstractItemObject != null)
                            {
                                Item item = mapAlert.AbstractItemObject;
                                if (item.FQID.ObjectId.ToString().Equals(mapAbstractItemId))
                                {
                                    Image img = EventServerMapServiceMultiServer.Instance.GetIconOf(item);
                                    if (img != null)
                                    {
                                        alertPicture.BackgroundImage = img;
                                    }
                                    else
                                    {
                                        alertPicture.BackgroundImage = imageAbstractItem;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    //ignore exception if size of buttons is changed in other thread
                }
            }

        }
        /// <summary>
        /// The sender must be a Dictionary&lt;Item, int&gt; of statuses. A value of 1 means
        /// operational and any other value means not. For example, {A: 1, B: 0} clears A's border
        /// and gives B an orange one. There is no catch here, so a sender of another type makes the
        /// loop throw.
        /// </summary>
        internal void Instance_AbstractItemStatusChanged(object sender, EventArgs e)
        {
            var deviceAbstractItemStatusDictionary = sender as Dictionary<Item, int>;
            foreach (var deviceAbstractItemStatus in deviceAbstractItemStatusDictionary)
            {
                // Each entry is dispatched separately, so off the UI thread every item costs its
                // own blocking Invoke.
                updateAbstractItem_OperationalStatusChanged(deviceAbstractItemStatus.Key.FQID.ObjectId.ToString(), deviceAbstractItemStatus.Value == 1);
            }
        }
        /// <summary>
        /// Shows an abstract item's operational state as a border on its first matching button and
        /// its first linked alert picture. true clears the border, and false sets dark orange at 3
        /// px on the button and 2 px on the picture.
        /// </summary>
        internal void updateAbstractItem_OperationalStatusChanged(string mapDeviceId, bool status)
        {
            if (this.InvokeRequired)
            {
                updateAbstractItem_OperationalStatusChangedDelegate del = updateAbstractItem_OperationalStatusChanged;
                this.Invoke(del, new object[] { mapDeviceId, status });
            }
            else
            {
                try
                {
                    lock (abstractItemButtons)
                    {
                        foreach (Button deviceIOButton in abstractItemButtons)
                        {
                            if ((((TaggedItemShared)deviceIOButton.Tag).Tag as MapAbstractItem).MapItemObjectId.ToString().Equals(mapDeviceId))
                            {
                                if (status)
                                {
                                    deviceIOButton.FlatAppearance.BorderSize = 0;
                                }
                                else
                                {
                                    deviceIOButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkOrange;
                                    deviceIOButton.FlatAppearance.BorderSize = 3;
                                }
                                break;
                            }
                        }
                    }
                    lock (alertPictures)
                    {
                        foreach (PicturePanel alertPicture in alertPictures)
                        {
                            MapAlert mapAlert = (((TaggedItemShared)alertPicture.Tag).Tag as MapAlert);
                            if (mapAlert.AbstractItemObject != null)
                            {
                                Item item = mapAlert.AbstractItemObject;
                                if (item.FQID.ObjectId.ToString().Equals(mapDeviceId))
                                {
                                    if (status)
                                    {
                                        alertPicture.BorderWidth = 0;
                                        alertPicture.Refresh();

                                    }
                                    else
                                    {
                                        alertPicture.BorderColor = System.Drawing.Color.DarkOrange;
                                        alertPicture.BorderWidth = 2;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    //ignore exception if size of buttons is changed in other thread
                }
            }
        }

        #endregion
        #region ControlRoom Alert events
        /// <summary>
        /// Same rebuild-or-refresh scheme as setMapAbstractItems, applied to alerts and their
        /// pictures. A different list reference clears all alerts and re-adds them. The same
        /// reference repositions the known pictures and resolves and places any alert not yet
        /// shown.
        /// </summary>
        public void setMapAlerts(List<MapAlert> mapAlertList, Size alertIconSizeGlobal, bool showItemLabel)
        {
            this.alertIconSizeGlobal = alertIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            if (this._MapAlertList != mapAlertList)
            {
                this._MapAlertList = mapAlertList;
                this.removeAlertsFromMap();
                this.showAlertsOnMap();
            }
            else
            {
                foreach (MapAlert mapAlert in _MapAlertList)
                {
                    try
                    {
                        object[] objectArrayPicLblPair = null;
                        alertButtonDictionary.TryGetValue(mapAlert, out objectArrayPicLblPair);
                        if (objectArrayPicLblPair == null)
                        {
                            // This is the fallback match by MapItemObjectId, which re-keys a found
                            // entry to the current MapAlert object.
                            var existingAlert = alertButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapAlert.MapItemObjectId);
                            if (existingAlert.Key != null)
                            {
                                alertButtonDictionary.Remove(existingAlert.Key);
                                alertButtonDictionary.Add(mapAlert, existingAlert.Value);
                                objectArrayPicLblPair = existingAlert.Value;
                            }
                            else
                            {
                                try
                                {
                                    List<Item> lstDeviceIOs = new List<Item>();
                                    // AlertGuid is tried against each source in turn, and the
                                    // first hit wins: trigger event, input event, camera, device
                                    // IO input, device IO output, and then abstract item. Each hit
                                    // stores its Item on the matching MapAlert property and
                                    // applies the global size when the size is unset (below 5 px
                                    // in both directions).
                                    Item itemGUI = Configuration.Instance.GetItem(mapAlert.AlertGuid, Kind.TriggerEvent);
                                    if (itemGUI != null)
                                    {
                                        mapAlert.AlertEventTypeObject = itemGUI;
                                        if(mapAlert.MapObjectItemSize.Width<5 && mapAlert.MapObjectItemSize.Height <5)
                                        {
                                            mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                        }
                                    }
                                    else
                                    {
                                        Item itemInputGUI = Configuration.Instance.GetItem(mapAlert.AlertGuid, Kind.InputEvent);
                                        if (itemInputGUI != null)
                                        {
                                            mapAlert.InputTypeObject = itemInputGUI;
                                            if (mapAlert.MapObjectItemSize.Width < 5 && mapAlert.MapObjectItemSize.Height < 5)
                                            {
                                                mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                            }
                                        }
                                        else
                                        {
                                            Item itemCameraGUI = Configuration.Instance.GetItem(mapAlert.AlertGuid, Kind.Camera);
                                            if (itemCameraGUI != null)
                                            {
                                                mapAlert.CameraTypeObject = itemCameraGUI;
                                                if (mapAlert.MapObjectItemSize.Width < 5 && mapAlert.MapObjectItemSize.Height < 5)
                                                {
                                                    mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                                }
                                            }
                                            else
                                            {
                                                Item item = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, mapAlert.AlertGuid); 
                                                // The input lookup is accepted only if the item's
                                                // kind really is the input kind. Otherwise the id is
                                                // tried as an output next.
                                                if (item != null && item.FQID.Kind.Equals(SmartControlRoomDefinition.SmartIODeviceInputKind))
                                                {
                                                    if (!lstDeviceIOs.Contains(item))
                                                    {
                                                        lstDeviceIOs.Add(item);
                                                    }
                                                    mapAlert.DeviceIOInputObject = item;
                                                    if (mapAlert.MapObjectItemSize.Width < 5 && mapAlert.MapObjectItemSize.Height < 5)
                                                    {
                                                        mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                                    }
                                                }
                                                else
                                                {
                                                    Item item2 = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapAlert.AlertGuid);

                                                    if (item2 != null)
                                                    {
                                                        if (!lstDeviceIOs.Contains(item2))
                                                        {
                                                            lstDeviceIOs.Add(item2);
                                                        }
                                                        mapAlert.DeviceIOOutputObject = item2;
                                                        if (mapAlert.MapObjectItemSize.Width < 5 && mapAlert.MapObjectItemSize.Height < 5)
                                                        {
                                                            mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Item itemAbstractItem = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapAlert.AlertGuid);
                                                        if (itemAbstractItem != null)
                                                        {
                                                            if (!lstDeviceIOs.Contains(itemAbstractItem))
                                                            {
                                                                lstDeviceIOs.Add(itemAbstractItem);
                                                            }
                                                            mapAlert.AbstractItemObject = itemAbstractItem;
                                                            if (mapAlert.MapObjectItemSize.Width < 5 && mapAlert.MapObjectItemSize.Height < 5)
                                                            {
                                                                mapAlert.MapObjectItemSize = alertIconSizeGlobal;
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    // The alert is placed even when none of the lookups matched.
                                    this.setAlertOnMap(mapAlert, this.showItemLabel);

                                    //initialize events
                                    if (this._viewItemManager.MapViewItem.HasDeviceIO_MapItems)
                                    {
                                        // The device IO handlers are attached only once the view
                                        // reports device IO map items, each with the same
                                        // remove-then-add pattern that keeps a single
                                        // subscription. The item resolved in this pass, if any, is
                                        // then registered for observation. Any failure in this
                                        // block is swallowed.
                                        EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged -= Instance_DeviceIOOutputChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged += Instance_DeviceIOOutputChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged -= Instance_DeviceIOStatusChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged += Instance_DeviceIOStatusChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOInputChanged -= Instance_DeviceIOInputChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOInputChanged += Instance_DeviceIOInputChanged;
                                        EventServerMapServiceMultiServer.Instance.initializeObservableItems(lstDeviceIOs);
                                    }
                                }
                                catch (Exception exc)
                                {

                                }
                            }

                        }
                        // This repositions an existing alert picture and its label with the same
                        // centring arithmetic used for abstract-item buttons. The label is
                        // re-measured and its visibility set from showItemLabel.
                        if (objectArrayPicLblPair != null)
                        {
                            PicturePanel btn = objectArrayPicLblPair[0] as PicturePanel;
                            Label lbl = objectArrayPicLblPair[1] as Label;
                            if (btn != null)
                            {
                                Size size = mapAlert.MapObjectItemSize;
                                int sizePx = size.Width;
                                int sizePxHalve = sizePx / 2;
                                int posX = (int)(mapAlert.PositionX * this.mapWidth + startMapX - (sizePx / 2));
                                int posY = (int)(mapAlert.PositionY * this.mapHeight + startMapY - (sizePx / 2));
                                btn.Location = new Point(posX, posY);
                                if (this.isSetupMode)
                                {
                                    controlSizeControl.WireControl(btn, this);
                                }
                                SizeF stringSize;
                                using (Graphics graphics = this.CreateGraphics())
                                {
                                    stringSize = graphics.MeasureString(lbl.Text, lbl.Font);
                                    lbl.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                                    lbl.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                                }
                                int spaceLeft = (mapAlert.MapObjectItemSize.Width - lbl.Size.Width) / 2;
                                lbl.Location = new Point(posX + spaceLeft, posY + mapAlert.MapObjectItemSize.Height);
                                lbl.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch (Exception exc)
                    {

                    }
                }
            }
        }
        #endregion
    }
}
