/*
 * Places and maintains three kinds of clickable markers over the displayed map image: trigger
 * events (a button plus a name label), links to other maps (a button only) and view points (a
 * button plus a name label). Each public set* method takes a list and a global icon size. A new
 * list instance clears and rebuilds that kind of marker, while the same instance updates the
 * existing buttons in place. Each marker's position is its fractional PositionX/PositionY scaled
 * by mapWidth/mapHeight, offset by startMapX/startMapY and centred on the icon. Per-kind
 * dictionaries map each model object to its controls and are shared with the replace* methods,
 * which re-key and move one item under a lock on that dictionary.
 */
using BellaLix.Plugin.Map.ImageProcess;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemUserControl
    {
        /// <summary>
        /// Syncs the event markers with mapEventList. The icon size and label flag are stored first
        /// so that both the rebuild path and the in-place path below use the new values.
        /// </summary>
        public void setMapEvents(List<MapEvent> mapEventList, System.Drawing.Size eventIconSizeGlobal, bool showItemLabel)
        {
            this.eventIconSizeGlobal = eventIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            // List does not overload the inequality operator, so this compares references. A list
            // that was changed in place counts as the same list and goes to the update loop, not
            // to a full rebuild.
            if (_MapEventList != mapEventList)
            {
                // A new list replaces the field, removeEventsFromMap runs, and showEventsOnMap
                // then creates the controls for every resolvable event in the new list.
                _MapEventList = mapEventList;
                removeEventsFromMap();
                showEventsOnMap();
            }
            else
            {
                foreach (MapEvent mapEvent in _MapEventList)
                {
                    // Each event has its own try block, so an exception while updating one marker
                    // skips only that event and the loop goes on with the rest.
                    try
                    {
                        object[] tmp = null;
                        // The lookup uses the dictionary's key equality. It misses when the list
                        // holds a new MapEvent instance that stands for an item already drawn.
                        eventButtonDictionary.TryGetValue(mapEvent, out tmp);
                        if (tmp == null)
                        {
                            // This is a linear scan for an entry with the same MapItemObjectId,
                            // which finds the controls built for an earlier instance of the same
                            // map item.
                            var replaced = eventButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapEvent.MapItemObjectId);
                            if (replaced.Key != null)
                            {
                                // The entry is removed and added again under the new instance, so
                                // later lookups and the replace methods find it directly and the
                                // button list is not duplicated.
                                eventButtonDictionary.Remove(replaced.Key);
                                eventButtonDictionary.Add(mapEvent, replaced.Value);
                                tmp = replaced.Value;
                            }
                            else
                            {
                                // With no existing controls, this event is new to the map. It is
                                // drawn only if its EventID resolves to a TriggerEvent item in the
                                // configuration, and unresolved events stay invisible.
                                Item item = Configuration.Instance.GetItem(mapEvent.EventID, Kind.TriggerEvent);
                                if (item != null)
                                {
                                    mapEvent.EventObject = item;
                                    // The global size is used only when both sides are below 5.
                                    // For example, (0,0) or (4,4) becomes eventIconSizeGlobal, but
                                    // (4,10) is kept as it is.
                                    if (mapEvent.MapObjectItemSize.Width < 5 && mapEvent.MapObjectItemSize.Height < 5)
                                        mapEvent.MapObjectItemSize = eventIconSizeGlobal;
                                    setEventOnMap(mapEvent, this.showItemLabel);
                                }
                            }
                        }

                        // Here tmp is null when the event was just created by setEventOnMap, which
                        // has already placed it, so only re-used controls are repositioned.
                        if (tmp != null)
                        {
                            System.Windows.Forms.Button button = tmp[0] as System.Windows.Forms.Button;
                            System.Windows.Forms.Label label = tmp[1] as System.Windows.Forms.Label;
                            if (button != null)
                            {
                                // This centres the icon on the scaled point. With PositionX 0.25,
                                // mapWidth 800, startMapX 40 and size 32: 0.25*800 + 40 - 16 =
                                // 224. The int cast truncates, and 33/2 gives 16.
                                int size = mapEvent.MapObjectItemSize.Width;
                                int halfsize = size / 2;
                                int x = (int)(mapEvent.PositionX * mapWidth + startMapX - size / 2);
                                int y = (int)(mapEvent.PositionY * mapHeight + startMapY - size / 2);
                                button.Location = new System.Drawing.Point(x, y);
                                // In setup mode the button is wired to the size control again each
                                // time the markers are refreshed.
                                if (isSetupMode)
                                    controlSizeControl.WireControl(button, this);

                                int adjust;
                                // The label is measured again on every update so that it fits its
                                // text in the current font, with 2 px of padding in height and 10
                                // px in width.
                                using (System.Drawing.Graphics g = CreateGraphics())
                                {
                                    System.Drawing.SizeF sizef = g.MeasureString(label.Text, label.Font);
                                    label.Height = (int)Math.Ceiling(sizef.Height) + 2;
                                    label.Width = (int)Math.Ceiling(sizef.Width) + 10;
                                }
                                // This centres the label under the icon. With an icon width of 32
                                // and a label width of 68, adjust = (32-68)/2 = -18, so the label
                                // starts 18 px left of the button and sits just below its bottom
                                // edge.
                                adjust = (mapEvent.MapObjectItemSize.Width - label.Size.Width) / 2;
                                label.Location = new System.Drawing.Point(x + adjust, y + mapEvent.MapObjectItemSize.Height);
                                label.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Builds the markers for the whole current event list. Events whose EventID has no
        /// TriggerEvent item are skipped, and each resolved event gets its Item attached before it
        /// is drawn.
        /// </summary>
        private void showEventsOnMap()
        {
            foreach (MapEvent mapEvent in _MapEventList)
            {

                var item = Configuration.Instance.GetItem(mapEvent.EventID, Kind.TriggerEvent);
                if (item != null)
                {
                    mapEvent.EventObject = item;
                    if (mapEvent.MapObjectItemSize.Width < 5 && mapEvent.MapObjectItemSize.Height < 5)
                        mapEvent.MapObjectItemSize = eventIconSizeGlobal;
                    setEventOnMap(mapEvent, showItemLabel);
                }
            }
        }
        /// <summary>
        /// Creates the button and name label for one event, adds both to this control, and records
        /// them. The caller must already have set EventObject, because the name and tooltip are
        /// read from it.
        /// </summary>
        private void setEventOnMap(MapEvent mapEvent, bool showLabel)
        {
            string name = mapEvent.EventObject.Name;
            var item = mapEvent.EventObject;
            float left = mapEvent.PositionX;
            float top = mapEvent.PositionY;
            var sizef = mapEvent.MapObjectItemSize;

            int x = (int)(left * mapWidth + startMapX - sizef.Width / 2);
            int y = (int)(top * mapHeight + startMapY - sizef.Height / 2);
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.BackColor = System.Drawing.Color.Transparent;
            // The shared ImageEvent icon is used when the item keeps the default active image
            // path, or when a custom path produced no BackgroundImage_Active.
            if (mapEvent.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE))
            {
                button.BackgroundImage = ImageEvent;
            }
            else
            {
                if (mapEvent.BackgroundImage_Active != null)
                {
                    button.BackgroundImage = mapEvent.BackgroundImage_Active;
                }
                else
                {
                    button.BackgroundImage = ImageEvent;
                }
            }
            button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            button.FlatAppearance.BorderSize = 0;
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.Location = new System.Drawing.Point(x, y);
            button.Name = name;
            // The Tag pairs a kind string with the model object, so code that reads the button's
            // Tag gets back both the marker kind and its MapEvent.
            button.Tag = new TaggedItemShared("EVENTITEM", mapEvent);
            button.Size = sizef;
            button.Click += new System.EventHandler(this._EventButtonClicked);
            button.MouseDown += new System.Windows.Forms.MouseEventHandler(_EventButtonMouseDown);
            button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MapItemButton_MouseUp);
            button.MouseHover += new System.EventHandler(this.MouseHoverItem);
            button.GiveFeedback += mapItemDrag_GiveFeedback;
            button.UseVisualStyleBackColor = false;
            button.Visible = true;
            // The tooltip shows a fixed prefix followed by the event name.
            toolTip.SetToolTip(button, "D-IO Output:\n" + name);
            this.Controls.Add(button);

            // The label is a separate control on this surface rather than button text, so it can
            // be shown or hidden on its own through showLabel.
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Text = name;
            using (System.Drawing.Graphics g = CreateGraphics())
            {
                System.Drawing.SizeF sizef2 = g.MeasureString(label.Text, label.Font);
                label.Height = (int)Math.Ceiling(sizef2.Height) + 2;
                label.Width = (int)Math.Ceiling(sizef2.Width) + 10;
            }
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.BackColor = _LabelBackColor;
            label.ForeColor = _LabelForeColor;
            label.Visible = showLabel;
            // The label is centred under the icon the same way as in the update path, and a
            // negative adjust moves it left of the button when the text is wider than the icon.
            int adjust = (mapEvent.MapObjectItemSize.Width - label.Size.Width) / 2;
            label.Location = new System.Drawing.Point(x + adjust, y + mapEvent.MapObjectItemSize.Height);
            Controls.Add(label);
            // Event entries always hold { button, label } in this order, and the update and
            // replace paths read index 0 as the Button and index 1 as the Label.
            eventButtonDictionary.Add(mapEvent, new object[] { button, label });
            eventButtons.Add(button);
            // In setup mode the new button is wired to the size control right away.
            if (isSetupMode)
                controlSizeControl.WireControl(button, this);
        }

        /// <summary>
        /// Points an existing event marker at a new MapEvent instance with the same
        /// MapItemObjectId, then moves and resizes it from the new instance. If no entry matches,
        /// nothing is created.
        /// </summary>
        internal void replaceEventOnMap(MapEvent mapEvent, bool showLabel)
        {
            // Locks the dictionary object so that the search, re-key and read happen as one step
            // with respect to any other code that locks it.
            lock (eventButtonDictionary)
            {
                System.Windows.Forms.Button button = null;
                object[] tmp = null;
                var replaced = eventButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapEvent.MapItemObjectId);
                if (replaced.Key != null)
                {
                    eventButtonDictionary.Remove(replaced.Key);
                    eventButtonDictionary.Add(mapEvent, replaced.Value);
                    tmp = replaced.Value;
                }
                // The button keeps its image and handlers; only its Tag, location and size follow
                // the new model.
                if (tmp != null)
                {
                    button = tmp[0] as System.Windows.Forms.Button;

                    float left = mapEvent.PositionX;
                    float top = mapEvent.PositionY;
                    var sizef = mapEvent.MapObjectItemSize;

                    int x = (int)(left * mapWidth + startMapX - sizef.Width / 2);
                    int y = (int)(top * mapHeight + startMapY - sizef.Height / 2);
                    // The Tag is replaced so that the button refers to the new instance, not to
                    // the removed key.
                    button.Tag = new TaggedItemShared("EVENTITEM", mapEvent);
                    button.Location = new System.Drawing.Point(x, y);
                    button.Size = new System.Drawing.Size(sizef.Width, sizef.Height);

                    // The label keeps its text. It is measured and centred again because the icon
                    // width may have changed.
                    var label = tmp[1] as System.Windows.Forms.Label;
                    using (System.Drawing.Graphics g = CreateGraphics())
                    {
                        var sizef2 = g.MeasureString(label.Text, label.Font);
                        label.Height = (int)Math.Ceiling(sizef2.Height) + 2;
                        label.Width = (int)Math.Ceiling(sizef2.Width) + 10;
                    }
                    label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    label.Visible = showLabel;
                    int adjust = (mapEvent.MapObjectItemSize.Width - label.Size.Width) / 2;
                    label.Location = new System.Drawing.Point(x + adjust, y + mapEvent.MapObjectItemSize.Height);
                }
            }
        }

        /// <summary>
        /// Syncs the map-link buttons with mapOnMapList, using the same rule as events: a new list
        /// instance triggers a rebuild, and the same instance triggers an in-place update.
        /// </summary>
        public void setMapOnMap(List<MapOnMap> mapOnMapList, System.Drawing.Size mapOnMapIconSizeGlobal)
        {
            this.mapOnMapIconSizeGlobal = mapOnMapIconSizeGlobal;
            if (_MapOnMapList != mapOnMapList)
            {
                _MapOnMapList = mapOnMapList;
                removeMapsFromMap();
                showMapsOnMap();
            }
            else
            {
                foreach (MapOnMap mapOnMap in _MapOnMapList)
                {
                    try
                    {
                        object[] tmp = null;
                        mapButtonDictionary.TryGetValue(mapOnMap, out tmp);
                        if (tmp == null)
                        {
                            var replaced = mapButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapOnMap.MapItemObjectId);
                            if (replaced.Key != null)
                            {
                                mapButtonDictionary.Remove(replaced.Key);
                                mapButtonDictionary.Add(mapOnMap, replaced.Value);
                                tmp = replaced.Value;
                            }
                            else
                            {
                                // A linked map that is new to this surface is drawn only if the
                                // view item manager knows its id; an index of -1 means there is no
                                // such map and nothing is drawn.
                                int index = _viewItemManager.getMapIndexOf(mapOnMap.MapOnMapId);
                                if (index != -1)
                                {
                                    bool ActiveMap = false;
                                    // The link counts as active when the selected map and the link
                                    // target give the same string from ToString. Active links get
                                    // the highlighted styling in setMapOnMap.
                                    if (_viewItemManager.MapViewItem.SelectedMap.ToString().Equals(mapOnMap.MapOnMapId.ToString()))
                                    {
                                        ActiveMap = true;
                                    }
                                    mapOnMap.MapOnMapObject = _viewItemManager.MapViewItem.Maps[index];
                                    if (mapOnMap.MapObjectItemSize.Width < 5 && mapOnMap.MapObjectItemSize.Height < 5)
                                        mapOnMap.MapObjectItemSize = mapOnMapIconSizeGlobal;
                                    setMapOnMap(mapOnMap, ActiveMap);
                                }
                            }
                        }

                        // Map entries hold only the button, so only index 0 is read here and no
                        // label is adjusted.
                        if (tmp != null)
                        {
                            Button button = tmp[0] as Button;
                            if (button != null)
                            {
                                Size size = mapOnMap.MapObjectItemSize;
                                int width = size.Width;
                                int halfsize = width / 2;
                                int x = (int)(mapOnMap.PositionX * mapWidth + startMapX - width / 2);
                                // Both coordinates subtract half the width, so the icon is centred
                                // only when width and height are equal.
                                int y = (int)(mapOnMap.PositionY * mapHeight + startMapY - width / 2);
                                button.Location = new Point(x, y);
                                if (isSetupMode)
                                    controlSizeControl.WireControl(button, this);
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Builds a link button for every entry in the current list whose MapOnMapId resolves to a
        /// loaded map, and attaches that MapItem before drawing.
        /// </summary>
        private void showMapsOnMap()
        {
            foreach (MapOnMap mapOnMap in _MapOnMapList)
            {
                int index = _viewItemManager.getMapIndexOf(mapOnMap.MapOnMapId);
                if (index != -1)
                {
                    bool ActiveMap = false;
                    if (_viewItemManager.MapViewItem.SelectedMap.ToString().Equals(mapOnMap.MapOnMapId.ToString()))
                    {
                        ActiveMap = true;
                    }
                    mapOnMap.MapOnMapObject = _viewItemManager.MapViewItem.Maps[index];
                    if (mapOnMap.MapObjectItemSize.Width < 5 && mapOnMap.MapObjectItemSize.Height < 5)
                        mapOnMap.MapObjectItemSize = mapOnMapIconSizeGlobal;
                    setMapOnMap(mapOnMap, ActiveMap);
                }
            }
        }

        /// <summary>
        /// Creates one button that links to another map. It uses the map's name, tooltip and image,
        /// highlights it when the link targets the selected map, and records it in
        /// mapButtonDictionary and mapButtons.
        /// </summary>
        internal void setMapOnMap(MapOnMap mapOnMap, bool isCurrentlyActive)
        {
            MapItem mapItem = mapOnMap.MapOnMapObject;
            float left = mapOnMap.PositionX;
            float top = mapOnMap.PositionY;
            var sizeOnTheMap = mapOnMap.MapObjectItemSize;

            int x = (int)(left * mapWidth + startMapX - sizeOnTheMap.Width / 2);
            int y = (int)(top * mapHeight + startMapY - sizeOnTheMap.Height / 2);
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.BackColor = Color.Transparent;
            // Unlike event and view point buttons, map links have a 1 px light-blue border; an
            // active link changes it to dark blue.
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = Color.LightBlue;
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.Location = new Point(x, y);
            button.Name = mapItem.MapName;
            // The "MAPITEM" tag carries the MapOnMap, so code reading the Tag can find the target
            // map.
            button.Tag = new TaggedItemShared("MAPITEM", mapOnMap);
            button.Size = new Size(sizeOnTheMap.Width, sizeOnTheMap.Height);
            button.Click += new System.EventHandler(this._MapOnMapButtonClicked);
            button.MouseDown += new System.Windows.Forms.MouseEventHandler(_MapOnMapButtonMouseDown);
            button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MapItemButton_MouseUp);
            button.GiveFeedback += mapItemDrag_GiveFeedback;
            button.UseVisualStyleBackColor = false;
            button.Visible = true;
            if (mapOnMap.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE))
            {
                // On the default path, a failure to load the map file leaves the button without a
                // background, but the button is still added.
                try
                {
                    // The thumbnail is the map file loaded from MapDirectory and passed to
                    // mixImages with imageLighting and 50. Image.FromFile throws if the file is
                    // missing or unreadable, which ends up in the empty catch.
                    Image im = ImageProcessor.mixImages(imageLighting, Image.FromFile(mapItem.MapDirectory), 50);
                    button.BackgroundImage = im;
                }
                catch (Exception)
                {
                }
                // The map name is drawn over the bottom-left of the image in a small bold Verdana
                // font.
                button.Text = mapItem.MapName;
                button.TextImageRelation = TextImageRelation.Overlay;
                button.TextAlign = ContentAlignment.BottomLeft;
                button.Font = new Font("Verdana", 7f, FontStyle.Bold);
            }
            else
            {
                // With a custom icon path, a loaded BackgroundImage_Active is used as the button
                // image and no name text is drawn.
                try
                {
                    if (mapOnMap.BackgroundImage_Active != null)
                    {
                        button.BackgroundImage = mapOnMap.BackgroundImage_Active;
                    }
                    else
                    {
                        // If the custom image is missing, the button falls back to the mixed map
                        // thumbnail with its name. If loading the file throws, this happens before
                        // the text is set, so the button stays blank.
                        Image im = ImageProcessor.mixImages(imageLighting, Image.FromFile(mapItem.MapDirectory), 50);
                        button.BackgroundImage = im;
                        button.Text = mapItem.MapName;
                        button.TextImageRelation = TextImageRelation.Overlay;
                        button.TextAlign = ContentAlignment.BottomLeft;
                        button.Font = new Font("Verdana", 7f, FontStyle.Bold);
                    }
                }
                catch (Exception)
                {
                }

            }
            button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;

            toolTip.SetToolTip(button, mapItem.MapName);
            // Only the active link gets a light-blue fill and a dark-blue border, so the selected
            // map stands out among the links.
            if (isCurrentlyActive)
            {
                button.ForeColor = Color.Black;
                button.BackColor = Color.LightBlue;
                button.FlatAppearance.BorderColor = Color.DarkBlue;
            }
            else
            {
                button.ForeColor = Color.Black;
            }
            // The entry is a one-element array, unlike the event and view point entries, which
            // hold two elements.
            mapButtonDictionary.Add(mapOnMap, new object[] { button });
            mapButtons.Add(button);
            // The button is recorded before it is added to Controls, and it is wired to the size
            // control only in setup mode.
            this.Controls.Add(button);
            if (isSetupMode)
                controlSizeControl.WireControl(button, this);
        }

        /// <summary>
        /// Re-keys a map link whose MapOnMap instance was replaced and keeps the same
        /// MapItemObjectId, then updates its Tag, location and size. Its image and styling stay as
        /// they are.
        /// </summary>
        internal void replaceMapOnMap(MapOnMap mapOnMap)
        {
            lock (mapButtonDictionary)
            {
                System.Windows.Forms.Button button = null;
                object[] tmp = null;
                // The same linear search by MapItemObjectId as in the update paths, done here
                // under the dictionary lock.
                var replaced = mapButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapOnMap.MapItemObjectId);
                if (replaced.Key != null)
                {
                    mapButtonDictionary.Remove(replaced.Key);
                    mapButtonDictionary.Add(mapOnMap, replaced.Value);
                    tmp = replaced.Value;
                }
                // With no matching entry nothing happens, so this cannot add a link that has not
                // been drawn yet.
                if (tmp != null)
                {
                    button = tmp[0] as System.Windows.Forms.Button;
                    float left = mapOnMap.PositionX;
                    float top = mapOnMap.PositionY;
                    var sizef = mapOnMap.MapObjectItemSize;
                    int x = (int)(left * mapWidth + startMapX - sizef.Width / 2);
                    int y = (int)(top * mapHeight + startMapY - sizef.Height / 2);
                    button.Tag = new TaggedItemShared("MAPITEM", mapOnMap);
                    button.Location = new Point(x, y);
                    button.Size = new Size(sizef.Width, sizef.Height);
                }
            }
        }

        /// <summary>
        /// Syncs the view point markers with mapViewPointList. View points need no configuration
        /// lookup before they are drawn, so every new entry gets a button and a label.
        /// </summary>
        public void setMapViewPoints(List<MapViewPoint> mapViewPointList, Size viewPointIconSizeGlobal, bool showItemLabel)
        {
            this.viewPointIconSizeGlobal = viewPointIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            if (_MapViewPointList != mapViewPointList)
            {
                _MapViewPointList = mapViewPointList;
                removeViewPointsFromMap();
                showViewPointsOnMap();
            }
            else
            {
                foreach (MapViewPoint mapViewPoint in _MapViewPointList)
                {
                    try
                    {
                        object[] tmp = null;
                        viewPointButtonDictionary.TryGetValue(mapViewPoint, out tmp);
                        if (tmp == null)
                        {
                            var replaced = viewPointButtonDictionary.FirstOrDefault(kvp => kvp.Key.MapItemObjectId == mapViewPoint.MapItemObjectId);
                            if (replaced.Key != null)
                            {
                                viewPointButtonDictionary.Remove(replaced.Key);
                                viewPointButtonDictionary.Add(mapViewPoint, replaced.Value);
                                tmp = replaced.Value;
                            }
                            else
                            {
                                // As with the other kinds, an item size with both sides below 5
                                // takes the global view point icon size.
                                if (mapViewPoint.MapObjectItemSize.Width < 5 && mapViewPoint.MapObjectItemSize.Height < 5)
                                    mapViewPoint.MapObjectItemSize = viewPointIconSizeGlobal;
                                setViewPointOnMap(mapViewPoint, this.showItemLabel);
                            }
                        }
                        if (tmp != null)
                        {
                            System.Windows.Forms.Button button = tmp[0] as System.Windows.Forms.Button;
                            System.Windows.Forms.Label label = tmp[1] as System.Windows.Forms.Label;
                            if (button != null)
                            {
                                var sizef = mapViewPoint.MapObjectItemSize;
                                int width = sizef.Width;
                                int halfsize = width / 2;
                                int x = (int)(mapViewPoint.PositionX * mapWidth + startMapX - width / 2);
                                int y = (int)(mapViewPoint.PositionY * mapHeight + startMapY - width / 2);
                                button.Location = new Point(x, y);
                                // In setup mode a small badge is drawn in the top-right corner of
                                // the button to show whether the linked view exists:
                                // viewImage_small if the View item is found, otherwise
                                // viewAlertImage_small.
                                if (isSetupMode)
                                {
                                    controlSizeControl.WireControl(button, this);
                                    // Guid.Empty means no view is linked, so no badge is set.
                                    if (!mapViewPoint.ViewId.Equals(Guid.Empty))
                                    {
                                        Item itemView = Configuration.Instance.GetItem(mapViewPoint.ViewId, Kind.View);
                                        if (itemView == null)
                                        {
                                            button.Image = viewAlertImage_small;
                                            button.ImageAlign = ContentAlignment.TopRight;
                                        }
                                        else
                                        {
                                            button.Image = viewImage_small;
                                            button.ImageAlign = ContentAlignment.TopRight;
                                        }
                                    }
                                }
                                else
                                {
                                    // Outside setup mode the button is removed from the size
                                    // control and its badge is cleared, so a switch out of setup
                                    // mode is reflected on the next refresh.
                                    removeFromSizeControl(button);
                                    button.Image = null;
                                }
                                int adjust;
                                using (System.Drawing.Graphics g = CreateGraphics())
                                {
                                    SizeF sizef2 = g.MeasureString(label.Text, label.Font);
                                    label.Height = (int)Math.Ceiling(sizef2.Height) + 2;
                                    label.Width = (int)Math.Ceiling(sizef2.Width) + 10;
                                }
                                // The label is centred under the icon and placed at its bottom
                                // edge, as for events.
                                adjust = (mapViewPoint.MapObjectItemSize.Width - label.Size.Width) / 2;
                                label.Location = new System.Drawing.Point(x + adjust, y + mapViewPoint.MapObjectItemSize.Height);
                                label.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Builds a button and label for every view point in the current list, applying the global
        /// size fallback first.
        /// </summary>
        private void showViewPointsOnMap()
        {
            foreach (MapViewPoint mapViewPoint in _MapViewPointList)
            {
                if (mapViewPoint.MapObjectItemSize.Width < 5 && mapViewPoint.MapObjectItemSize.Height < 5)
                    mapViewPoint.MapObjectItemSize = viewPointIconSizeGlobal;
                setViewPointOnMap(mapViewPoint, showItemLabel);
            }
        }

        /// <summary>
        /// Creates one view point button and label, adds both to this control, records them as {
        /// button, label }, and in setup mode wires the button and adds the view badge.
        /// </summary>
        public void setViewPointOnMap(MapViewPoint mapViewPoint, bool showLabel)
        {
            string name = mapViewPoint.ViewPointName;
            float left = mapViewPoint.PositionX;
            float top = mapViewPoint.PositionY;
            var sizef = mapViewPoint.MapObjectItemSize;

            int x = (int)(left * mapWidth + startMapX - sizef.Width / 2);
            int y = (int)(top * mapHeight + startMapY - sizef.Height / 2);
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.BackColor = System.Drawing.Color.Transparent;
            if (mapViewPoint.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE))
            {
                // A view point with SecondsToShow above zero gets ImageViewPoint resized to the
                // item's size and passed to mixImages with imageTimedViewPoint, which makes it
                // look different from untimed view points.
                if (mapViewPoint.SecondsToShow > 0)
                {
                    button.BackgroundImage = ImageProcessor.mixImages(
                    ImageProcessor.resizeImage(ImageViewPoint, sizef),
                    imageTimedViewPoint);
                }
                else
                {
                    button.BackgroundImage = ImageViewPoint;
                }
            }
            else
            {
                // A custom path falls back to ImageViewPoint when no BackgroundImage_Active was
                // loaded.
                if (mapViewPoint.BackgroundImage_Active != null)
                {
                    button.BackgroundImage = mapViewPoint.BackgroundImage_Active;
                }
                else
                {
                    button.BackgroundImage = ImageViewPoint;
                }

            }
            button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            button.FlatAppearance.BorderSize = 0;
            button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button.Location = new System.Drawing.Point(x, y);
            button.Name = name;
            // The "VIEWITEM" tag carries the MapViewPoint for code that reads the button's Tag.
            button.Tag = new TaggedItemShared("VIEWITEM", mapViewPoint);
            button.Size = sizef;
            button.Click += new System.EventHandler(this._ViewPointButtonClicked);
            button.MouseDown += new System.Windows.Forms.MouseEventHandler(_ViewPointButtonMouseDown);
            button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MapItemButton_MouseUp);
            button.MouseHover += new System.EventHandler(this.MouseHoverItem);
            button.GiveFeedback += mapItemDrag_GiveFeedback;
            button.UseVisualStyleBackColor = false;
            button.Visible = true;
            toolTip.SetToolTip(button, name);
            Controls.Add(button);

            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Text = name;
            using (System.Drawing.Graphics g = CreateGraphics())
            {
                System.Drawing.SizeF sizef2 = g.MeasureString(label.Text, label.Font);
                label.Height = (int)Math.Ceiling(sizef2.Height) + 2;
                label.Width = (int)Math.Ceiling(sizef2.Width) + 10;
            }
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.BackColor = _LabelBackColor;
            label.ForeColor = _LabelForeColor;
            label.Visible = showLabel;
            int adjust = (mapViewPoint.MapObjectItemSize.Width - label.Size.Width) / 2;
            label.Location = new System.Drawing.Point(x + adjust, y + mapViewPoint.MapObjectItemSize.Height);
            Controls.Add(label);
            // This entry layout matches the events, so the update loop reads index 1 as this
            // label.
            viewPointButtonDictionary.Add(mapViewPoint, new object[] { button, label });
            viewPointButtons.Add(button);
            if (isSetupMode)
            {
                controlSizeControl.WireControl(button, this);
                // The badge logic repeats the one in the update path so that a newly created
                // button shows the same state right away.
                if (!mapViewPoint.ViewId.Equals(Guid.Empty))
                {
                    Item itemView = Configuration.Instance.GetItem(mapViewPoint.ViewId, Kind.View);
                    if (itemView == null)
                    {
                        button.Image = viewAlertImage_small;
                        button.ImageAlign = ContentAlignment.TopRight;
                    }
                    else
                    {
                        button.Image = viewImage_small;
                        button.ImageAlign = ContentAlignment.TopRight;
                    }
                }
            }
            else
            {
                // Outside setup mode the button shows no badge image.
                button.Image = null;
            }
        }
    }
}
