/*
 * Places map commands and device IO outputs on the map control as flat, image-backed buttons, each
 * with a text label centered under it, and keeps them aligned when items change. Each placed
 * item's button/label pair is stored under the item object in mapCommandButtonDictionary or
 * deviceIOOutputDictionary, and the button is also kept in mapCommandButtons or deviceIOButtons.
 * The set methods rebuild everything when handed a new list instance and otherwise reconcile the
 * same list in place. The replace methods hand existing controls to a new item object with the
 * same MapItemObjectId. Device IO outputs also register with EventServerMapServiceMultiServer,
 * whose output and status events become icon updates on the UI thread.
 */
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemUserControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Gives the view point already on the map with the same MapItemObjectId to the new view
        /// point object, then moves and resizes its existing button and label to match. No controls
        /// are created, so if no entry has that id the call changes nothing.
        /// </summary>
        internal void replaceViewPointOnMap(MapViewPoint mapViewPoint, bool showLabel)
        {
            // Locks viewPointButtonDictionary so the remove-then-add re-keying below cannot
            // interleave with another caller that locks the same dictionary.
            lock (viewPointButtonDictionary)
            {
                Button theViewPointButton = null;
                object[] theViewPointMapObjects = null;
                // Looks up by MapItemObjectId rather than by key, because the incoming object may
                // be a different instance from the stored key; when no pair matches,
                // FirstOrDefault returns a default pair whose Key is null.
                var kvp = viewPointButtonDictionary.FirstOrDefault(pair => pair.Key.MapItemObjectId == mapViewPoint.MapItemObjectId);
                if (kvp.Key != null)
                {
                    // Re-keys the entry under the new object while keeping the same button/label
                    // pair, so later direct lookups with the new instance succeed.
                    viewPointButtonDictionary.Remove(kvp.Key);
                    viewPointButtonDictionary.Add(mapViewPoint, kvp.Value);
                    theViewPointMapObjects = kvp.Value;
                }

                if (theViewPointMapObjects != null)
                {
                    theViewPointButton = theViewPointMapObjects[0] as Button;
                    float posX = mapViewPoint.PositionX;
                    float posY = mapViewPoint.PositionY;

                    Size mapCommandIconSize = mapViewPoint.MapObjectItemSize;
                    // Positions are scaled by mapWidth/mapHeight, shifted by the map start offset,
                    // then moved back by half the icon so the icon is centered on the point.
                    // Example: PositionX 0.5, mapWidth 800, startMapX 20, icon width 32 gives
                    // 0.5*800 + 20 - 16 = 404; with an odd width of 33, integer division still
                    // subtracts 16.
                    int itemX = (int)(posX * mapWidth + startMapX - mapCommandIconSize.Width / 2);
                    int itemY = (int)(posY * mapHeight + startMapY - mapCommandIconSize.Height / 2);
                    // Replaces the tag so code reading it from the button gets the new object; the
                    // kind string stays "VIEWITEM".
                    theViewPointButton.Tag = new TaggedItemShared("VIEWITEM", mapViewPoint);
                    theViewPointButton.Location = new System.Drawing.Point(itemX, itemY);
                    theViewPointButton.Size = new System.Drawing.Size(mapCommandIconSize.Width, mapCommandIconSize.Height);

                    Label theLabel = theViewPointMapObjects[1] as Label;
                    // Measures the label text with this control's graphics and pads it by 2 px in
                    // height and 10 px in width, e.g. a measured 57.3 x 13.2 becomes 68 x 16 after
                    // rounding up.
                    using (Graphics g = CreateGraphics())
                    {
                        SizeF stringSize = g.MeasureString(theLabel.Text, theLabel.Font);
                        theLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                        theLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                    }

                    theLabel.TextAlign = ContentAlignment.MiddleCenter;

                    theLabel.Visible = showLabel;
                    // Centers the label under the icon: an icon 32 wide and a label 68 wide give
                    // (32 - 68) / 2 = -18, so the label starts 18 px left of the button and sits
                    // right below its bottom edge.
                    int offsetLabel = (mapViewPoint.MapObjectItemSize.Width - theLabel.Size.Width) / 2;
                    theLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapViewPoint.MapObjectItemSize.Height);
                }
            }
        }

        /// <summary>
        /// When given a different list instance than the one held, removes every command control
        /// and rebuilds them all. When given the same list, matches each command to its existing
        /// controls and re-lays them out, or places the command if it has none.
        /// </summary>
        public void setMapCommands(List<MapCMD> mapCommandList, System.Drawing.Size mapCMDIconSizeGlobal, bool showItemLabel)
        {
            // Both fields are stored before the rebuild, because showMapCommandsOnMap reads
            // mapCMDIconSizeGlobal and showItemLabel from the fields, not from the parameters.
            this.mapCMDIconSizeGlobal = mapCMDIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            // Compares by reference, not by content: mutating and re-passing the same list takes
            // the reconcile path, while a new list with identical items still triggers a full
            // rebuild.
            if (!ReferenceEquals(this._MapCommandList, mapCommandList))
            {
                this._MapCommandList = mapCommandList;
                this.removeMapCommandsFromMap();
                this.showMapCommandsOnMap();
            }
            else
            {
                foreach(var mapCommand in _MapCommandList)
                {
                    // Each command has its own try block, so an exception for one command is
                    // discarded and the remaining commands are still processed.
                    try
                    {
                        object[] theCommandMapObjects = null;

                        // A direct key hit means this exact command object is already placed; a
                        // miss falls through to the lookup by id.
                        mapCommandButtonDictionary.TryGetValue(mapCommand, out theCommandMapObjects);
                        if (theCommandMapObjects == null)
                        {
                            // A same-id match under a different object is re-keyed so the new
                            // command object owns the existing button and label.
                            var kvp = mapCommandButtonDictionary.FirstOrDefault(pair => pair.Key.MapItemObjectId == mapCommand.MapItemObjectId);
                            if (kvp.Key != null)
                            {
                                mapCommandButtonDictionary.Remove(kvp.Key);
                                mapCommandButtonDictionary.Add(mapCommand, kvp.Value);
                                theCommandMapObjects = kvp.Value;
                            }
                            else
                            {
                                // No controls exist yet. A size under 5 px in both dimensions
                                // counts as unset and takes the global icon size, e.g. 0 x 0
                                // becomes mapCMDIconSizeGlobal while 0 x 40 is kept.
                                if (mapCommand.MapObjectItemSize.Width < 5 && mapCommand.MapObjectItemSize.Height < 5)
                                {
                                    mapCommand.MapObjectItemSize = mapCMDIconSizeGlobal;
                                }
                                // The new controls are positioned on creation, and
                                // theCommandMapObjects stays null, so the layout step below is
                                // skipped for this command.
                                setMapCommandOnMap(mapCommand, this.showItemLabel);
                            }
                        }

                        // Re-layout of existing controls. The button keeps its current Size, and
                        // only its Location is recomputed from the command's position and
                        // MapObjectItemSize.
                        if (theCommandMapObjects != null)
                        {
                            Button theCommandButton = theCommandMapObjects[0] as Button;
                            Label theLabel = theCommandMapObjects[1] as Label;

                            if(theCommandButton != null)
                            {
                                Size mapCommandIconSize = mapCommand.MapObjectItemSize;
                                int mapCommandIconSizeX = mapCommandIconSize.Width;
                                int offset = mapCommandIconSizeX / 2;
                                // Same centering as at creation, e.g. PositionY 0.25, mapHeight
                                // 600, startMapY 10 and icon height 40 give 150 + 10 - 20 = 140.
                                int itemX = (int)(mapCommand.PositionX * mapWidth + startMapX - mapCommandIconSizeX / 2);
                                int itemY = (int)(mapCommand.PositionY * mapHeight + startMapY - mapCommandIconSize.Height / 2);
                                theCommandButton.Location = new System.Drawing.Point(itemX, itemY);

                                // In setup mode the button is passed to
                                // controlSizeControl.WireControl again on every reconcile.
                                if (this.isSetupMode)
                                {
                                    controlSizeControl.WireControl(theCommandButton, this);
                                }

                                // The label is re-measured with the same padding, re-centered
                                // under the icon and shown or hidden according to the current
                                // showItemLabel flag.
                                using (Graphics g = CreateGraphics())
                                {
                                    SizeF stringSize = g.MeasureString(theLabel.Text, theLabel.Font);
                                    theLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                                    theLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                                }

                                int offsetLabel = (mapCommand.MapObjectItemSize.Width - theLabel.Size.Width) / 2;
                                theLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapCommand.MapObjectItemSize.Height);
                                theLabel.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch (Exception ex) { }
                }
            }
        }

        /// <summary>
        /// Zeigt die bisher erfassten MapCommands auf der aktuellen MapGrafik an.
        /// </summary>
        private void showMapCommandsOnMap()
        {
            // Places every command in _MapCommandList. setMapCommandOnMap adds a new dictionary
            // entry per command, so this runs only after the previous controls have been removed.
            foreach (MapCMD mapCommand in _MapCommandList)
            {
                // Same unset-size rule as in setMapCommands, applied before placement so the
                // button gets a usable size.
                if (mapCommand.MapObjectItemSize.Width < 5 && mapCommand.MapObjectItemSize.Height < 5)
                {
                    mapCommand.MapObjectItemSize = mapCMDIconSizeGlobal;
                }
                setMapCommandOnMap(mapCommand, showItemLabel);
            }
        }

        /// <summary>
        /// Positioniert das MapCommand an der vorgeschlagenen Koordinate in der map.
        /// Es wird in gewohnter Form mit Icon und Label angezeigt.
        /// Die klassische wpf Methode ist zu aufwendig und zu langsam.
        /// </summary>
        public void setMapCommandOnMap(MapCMD mapCommand, bool showLabel)
        {
            string caption = mapCommand.MapCommandName;
            MapCMD theMapCommand = mapCommand;
            float posX = mapCommand.PositionX;
            float posY = mapCommand.PositionY;
            Size mapCommandIconSize = mapCommand.MapObjectItemSize;
            // Computes the top-left corner that centers the icon on the command's scaled map
            // position.
            int itemX = (int)(posX * mapWidth + startMapX - mapCommandIconSize.Width / 2);
            int itemY = (int)(posY * mapHeight + startMapY - mapCommandIconSize.Height / 2);

            // A borderless flat button with a stretched background image, so the icon scales to
            // whatever MapObjectItemSize is.
            Button mapCMD_button = new Button();
            mapCMD_button.BackColor = Color.Transparent;

            // The stock active-image path always gets ImageCMD. A custom path uses the command's
            // loaded BackgroundImage_Active when present and otherwise also falls back to
            // ImageCMD.
            if (mapCommand.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE))
            {
                mapCMD_button.BackgroundImage = ImageCMD;
            }
            else
            {
                if (mapCommand.BackgroundImage_Active != null)
                {
                    mapCMD_button.BackgroundImage = mapCommand.BackgroundImage_Active;
                }
                else
                {
                    mapCMD_button.BackgroundImage = ImageCMD;
                }
            }

            mapCMD_button.BackgroundImageLayout = ImageLayout.Stretch;
            mapCMD_button.FlatAppearance.BorderSize = 0;
            mapCMD_button.FlatStyle = FlatStyle.Flat;
            mapCMD_button.Location = new System.Drawing.Point(itemX, itemY);
            mapCMD_button.Name = caption;
            // The tag pairs the kind string "MAPCMDITEM" with the command, so code holding only
            // the button can get the command back, as updateDeviceIO_OutputIcon does for device IO
            // buttons.
            mapCMD_button.Tag = new TaggedItemShared("MAPCMDITEM", mapCommand);
            mapCMD_button.Size = mapCommandIconSize;
            // Click and MouseDown use command-specific handlers, while MouseUp, MouseHover and
            // GiveFeedback use the same handlers as the device IO buttons.
            mapCMD_button.Click += new System.EventHandler(this.MapCommandButtonClicked);
            mapCMD_button.MouseDown += new MouseEventHandler(this.MapCommandButtonMouseDown);
            mapCMD_button.MouseUp += new MouseEventHandler(this.MapItemButton_MouseUp);
            mapCMD_button.MouseHover += new EventHandler(this.MouseHoverItem);
            mapCMD_button.GiveFeedback += new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
            mapCMD_button.UseVisualStyleBackColor = false;
            mapCMD_button.Visible = true;

            toolTip.SetToolTip(mapCMD_button, "MapCommand:\n" + caption);

            // The button is added to Controls before its label is created and added.
            Controls.Add(mapCMD_button);

            //Labelerstellen
            Label mapItemAttachedLabel = new Label();
            // The label text is the command name. It is sized by measuring the text and adding the
            // fixed padding used everywhere in this class.
            mapItemAttachedLabel.Text = caption;
            using (Graphics g = CreateGraphics())
            {
                SizeF stringSize = g.MeasureString(mapItemAttachedLabel.Text, mapItemAttachedLabel.Font);
                mapItemAttachedLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                mapItemAttachedLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
            }

            mapItemAttachedLabel.TextAlign = ContentAlignment.MiddleCenter;
            mapItemAttachedLabel.BackColor = this._LabelBackColor;
            mapItemAttachedLabel.ForeColor = this._LabelForeColor;

            mapItemAttachedLabel.Visible = showLabel;
            // Negative offsets are normal here: a label wider than the icon extends equally to
            // both sides of it.
            int offsetLabel = (mapCommand.MapObjectItemSize.Width - mapItemAttachedLabel.Size.Width) / 2;
            mapItemAttachedLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapCommand.MapObjectItemSize.Height);
            Controls.Add(mapItemAttachedLabel);

            // Records the button/label pair under the command object for later re-layout by
            // setMapCommands and replaceMapCommandOnMap. Dictionary.Add throws if this command
            // object is already a key, so a command may be placed only once.
            mapCommandButtonDictionary.Add(mapCommand, new Object[] { mapCMD_button, mapItemAttachedLabel });

            mapCommandButtons.Add(mapCMD_button);

            // In setup mode the new button is also passed to controlSizeControl.WireControl.
            if (this.isSetupMode)
            {
                controlSizeControl.WireControl(mapCMD_button, this);
            }
        }

        /// <summary>
        /// Map command counterpart of replaceViewPointOnMap: the entry with the command's
        /// MapItemObjectId is moved under the new object, and its button gets the new tag, location
        /// and size.
        /// </summary>
        internal void replaceMapCommandOnMap(MapCMD mapCommand, bool showLabel)
        {
            lock (mapCommandButtonDictionary)
            {
                Button theCommandButton = null;
                object[] theCommandMapObjects = null;
                // A default pair with a null Key means no command with this id is on the map, and
                // the call then does nothing.
                var kvp = mapCommandButtonDictionary.FirstOrDefault(pair => pair.Key.MapItemObjectId == mapCommand.MapItemObjectId);
                if (kvp.Key != null)
                {
                    mapCommandButtonDictionary.Remove(kvp.Key);
                    mapCommandButtonDictionary.Add(mapCommand, kvp.Value);
                    theCommandMapObjects = kvp.Value;
                }

                if (theCommandMapObjects != null)
                {
                    theCommandButton = theCommandMapObjects[0] as Button;
                    Label theLabel = theCommandMapObjects[1] as Label;
                    float posX = mapCommand.PositionX;
                    float posY = mapCommand.PositionY;

                    Size mapCommandIconSize = mapCommand.MapObjectItemSize;
                    int itemX = (int)(posX * mapWidth + startMapX - mapCommandIconSize.Width / 2);
                    int itemY = (int)(posY * mapHeight + startMapY - mapCommandIconSize.Height / 2);
                    // The tag now points at the new command object under the same "MAPCMDITEM"
                    // kind.
                    theCommandButton.Tag = new TaggedItemShared("MAPCMDITEM", mapCommand);
                    theCommandButton.Location = new System.Drawing.Point(itemX, itemY);
                    theCommandButton.Size = new System.Drawing.Size(mapCommandIconSize.Width, mapCommandIconSize.Height);

                    // Only the label's size, place and visibility are refreshed; its Text is not
                    // reassigned, so it keeps the caption from creation.
                    using (Graphics g = CreateGraphics())
                    {
                        SizeF stringSize = g.MeasureString(theLabel.Text, theLabel.Font);
                        theLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                        theLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                    }

                    theLabel.TextAlign = ContentAlignment.MiddleCenter;

                    theLabel.Visible = showLabel;
                    int offsetLabel = (mapCommand.MapObjectItemSize.Width - theLabel.Size.Width) / 2;
                    theLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapCommand.MapObjectItemSize.Height);
                }
            }
        }

        /// <summary>
        /// Device IO counterpart of setMapCommands: a new list instance triggers removal and a full
        /// rebuild, while the same instance is reconciled output by output.
        /// </summary>
        public void setMapDeviceIO_Outputs(List<MapDeviceIOOutput> mapdeviceIOList, Size eventIconSizeGlobal, bool showItemLabel)
        {
            this.eventIconSizeGlobal = eventIconSizeGlobal;
            // Stored before the rebuild because showDeviceIOOutputsOnMap reads showItemLabel from
            // the field.
            this.showItemLabel = showItemLabel;
            if (!ReferenceEquals(this._MapDeviceIOOutputList, mapdeviceIOList))
            {
                this._MapDeviceIOOutputList = mapdeviceIOList;
                this.removeDeviceIOOutputsFromMap();
                this.showDeviceIOOutputsOnMap();
            }
            else
            {
                foreach (var mapDeviceOutput in _MapDeviceIOOutputList)
                {
                    // Each output has its own try block, so a failing output is skipped with its
                    // exception discarded and the loop continues.
                    try
                    {
                        object[] mapObjects = null;

                        // A direct key hit means this exact output object is already placed; a
                        // miss falls through to the id lookup and re-keying.
                        deviceIOOutputDictionary.TryGetValue(mapDeviceOutput, out mapObjects);
                        if (mapObjects == null)
                        {
                            var kvp = deviceIOOutputDictionary.FirstOrDefault(pair => pair.Key.MapItemObjectId == mapDeviceOutput.MapItemObjectId);
                            if (kvp.Key != null)
                            {
                                deviceIOOutputDictionary.Remove(kvp.Key);
                                deviceIOOutputDictionary.Add(mapDeviceOutput, kvp.Value);
                                mapObjects = kvp.Value;
                            }
                            else
                            {
                                // A new output without controls. A fresh list collects only this
                                // output for observation.
                                List<Item> observeInitList = new List<Item>();
                                // Resolves the output item by MapItemObjectId when none is
                                // attached. If that lookup also yields null, no button is created
                                // for this entry.
                                if (mapDeviceOutput.OutputObject == null)
                                {
                                    mapDeviceOutput.OutputObject = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapDeviceOutput.MapItemObjectId);
                                }

                                Item outputObject = mapDeviceOutput.OutputObject;

                                if (outputObject != null)
                                {
                                    if (!observeInitList.Contains(outputObject))
                                    {
                                        observeInitList.Add(outputObject);
                                    }

                                    mapDeviceOutput.OutputObject = outputObject;
                                    // An icon size under 5 px in both dimensions counts as unset
                                    // and takes deviceIOIconSizeGlobal.
                                    if (mapDeviceOutput.MapObjectItemSize.Width < 5 && mapDeviceOutput.MapObjectItemSize.Height < 5)
                                    {
                                        mapDeviceOutput.MapObjectItemSize = deviceIOIconSizeGlobal;
                                    }
                                    setDeviceIO_OutputOnMap(mapDeviceOutput, this.showItemLabel);
                                }
                                
                                try
                                {
                                    // Runs only once HasDeviceIO_MapItems is set, which
                                    // setDeviceIO_OutputOnMap does. Removing each handler before
                                    // adding it leaves exactly one subscription per handler
                                    // however often this runs.
                                    if (_viewItemManager.MapViewItem.HasDeviceIO_MapItems)
                                    {
                                        EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged -= Instance_DeviceIOOutputChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged += Instance_DeviceIOOutputChanged;

                                        EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged -= Instance_DeviceIOStatusChanged;
                                        EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged += Instance_DeviceIOStatusChanged;

                                        // Hands the one-output list to the service. The list is
                                        // empty if the output item could not be resolved.
                                        EventServerMapServiceMultiServer.Instance.initializeObservableItems(observeInitList);
                                    }
                                }
                                catch (Exception exc)
                                {

                                }
                            }
                        }

                        // Re-layout of existing controls as for commands. The button keeps its
                        // Size, and its Location and the label's size, place and visibility are
                        // recomputed.
                        if (mapObjects != null)
                        {
                            Button theCommandButton = mapObjects[0] as Button;
                            Label theLabel = mapObjects[1] as Label;

                            if (theCommandButton != null)
                            {
                                Size mapCommandIconSize = mapDeviceOutput.MapObjectItemSize;
                                int mapCommandIconSizeX = mapCommandIconSize.Width;
                                int offset = mapCommandIconSizeX / 2;
                                // Centers the icon on the scaled position, e.g. PositionX 0.1,
                                // mapWidth 1000, startMapX 0, icon width 24 gives 100 - 12 = 88.
                                int itemX = (int)(mapDeviceOutput.PositionX * mapWidth + startMapX - mapCommandIconSizeX / 2);
                                int itemY = (int)(mapDeviceOutput.PositionY * mapHeight + startMapY - mapCommandIconSize.Height / 2);
                                theCommandButton.Location = new System.Drawing.Point(itemX, itemY);

                                if (this.isSetupMode)
                                {
                                    controlSizeControl.WireControl(theCommandButton, this);
                                }

                                using (Graphics g = CreateGraphics())
                                {
                                    SizeF stringSize = g.MeasureString(theLabel.Text, theLabel.Font);
                                    theLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                                    theLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                                }

                                int offsetLabel = (mapDeviceOutput.MapObjectItemSize.Width - theLabel.Size.Width) / 2;
                                theLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapDeviceOutput.MapObjectItemSize.Height);
                                theLabel.Visible = this.showItemLabel;
                            }
                        }
                    }
                    catch(Exception exc)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Zeigt die bisher erfassten DeviceIO_OutputObjeckts auf der aktuellen MapGrafik an.
        /// </summary>
        private void showDeviceIOOutputsOnMap()
        {
            // Collects each resolved output item once while placing the outputs, then hands the
            // whole list to the event service in a single call.
            List<Item> observeInitList = new List<Item>();
            foreach (var mapDeviceOutput in _MapDeviceIOOutputList)
            {
                // Outputs without an attached item are resolved by MapItemObjectId. Entries that
                // still resolve to null are skipped and get no button.
                if (mapDeviceOutput.OutputObject == null)
                {
                    mapDeviceOutput.OutputObject = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapDeviceOutput.MapItemObjectId);
                }

                Item outputObject = mapDeviceOutput.OutputObject;

                if (outputObject != null)
                {
                    // Two map entries that reference the same output item register it for
                    // observation only once.
                    if (!observeInitList.Contains(outputObject))
                    {
                        observeInitList.Add(outputObject);
                    }

                    mapDeviceOutput.OutputObject = outputObject;
                    // Same unset-size rule: under 5 px in both dimensions becomes
                    // deviceIOIconSizeGlobal.
                    if (mapDeviceOutput.MapObjectItemSize.Width < 5 && mapDeviceOutput.MapObjectItemSize.Height < 5)
                    {
                        mapDeviceOutput.MapObjectItemSize = deviceIOIconSizeGlobal;
                    }
                    setDeviceIO_OutputOnMap(mapDeviceOutput, showItemLabel);
                }
            }

            try
            {
                // The flag is true once at least one output has been placed, so an empty or fully
                // unresolved list leaves the event subscription untouched.
                if (_viewItemManager.MapViewItem.HasDeviceIO_MapItems)
                {
                    // Unsubscribe then subscribe so repeated rebuilds never stack duplicate
                    // handlers on the shared service instance.
                    EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged -= Instance_DeviceIOOutputChanged;
                    EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged += Instance_DeviceIOOutputChanged;

                    EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged -= Instance_DeviceIOStatusChanged;
                    EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged += Instance_DeviceIOStatusChanged;

                    EventServerMapServiceMultiServer.Instance.initializeObservableItems(observeInitList);
                }
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Creates the button and label for one output. OutputObject must already be set, because
        /// its Name is read for the button name, tooltip and label; the callers resolve it first.
        /// </summary>
        public void setDeviceIO_OutputOnMap(MapDeviceIOOutput mapDeviceIO_Output, bool showLabel)
        {
            // Marks the view item as having device IO items, which enables the event subscription
            // in the set and show methods.
            _viewItemManager.MapViewItem.HasDeviceIO_MapItems = true;

            string outputName = mapDeviceIO_Output.OutputObject.Name;

            string parentStr = string.Empty;
            // With a parent item the tooltip reads "IODevice Output:", a line break, the parent
            // name, " - " and the output name; without one it shows only the output name. The
            // label never shows the parent.
            if(mapDeviceIO_Output.ParentItem != null)
            {
                parentStr = mapDeviceIO_Output.ParentItem.Name + " - ";
            }
            Item theDeviceIO = mapDeviceIO_Output.OutputObject;
            float posX = mapDeviceIO_Output.PositionX;
            float posY = mapDeviceIO_Output.PositionY;
            Size deviceIOIconSize = mapDeviceIO_Output.MapObjectItemSize;

            // Centers the icon on the output's scaled map position, as for commands.
            int itemX = (int)(posX * mapWidth + startMapX - deviceIOIconSize.Width / 2);
            int itemY = (int)(posY * mapHeight + startMapY - deviceIOIconSize.Height / 2);
 
            Button ioCMD_button = new Button();
            ioCMD_button.BackColor = Color.Transparent;
            ioCMD_button.BackgroundImageLayout = ImageLayout.Stretch;
            ioCMD_button.FlatAppearance.BorderSize = 0;
            ioCMD_button.FlatStyle = FlatStyle.Flat;
            ioCMD_button.Location = new System.Drawing.Point(itemX, itemY);
            ioCMD_button.Name = outputName;
            // The tag kind "DEVICEIOITEM" with the output object lets updateDeviceIO_OutputIcon
            // find this button by its output's MapItemObjectId.
            ioCMD_button.Tag = new TaggedItemShared("DEVICEIOITEM", mapDeviceIO_Output);
            ioCMD_button.Size = deviceIOIconSize;
            ioCMD_button.Click += new System.EventHandler(this._DeviceIOButtonClicked);
            ioCMD_button.MouseDown += new MouseEventHandler(this._DeviceIOButtonMouseDown);
            ioCMD_button.MouseUp += new MouseEventHandler(this.MapItemButton_MouseUp);
            ioCMD_button.MouseHover += new EventHandler(this.MouseHoverItem);
            ioCMD_button.GiveFeedback += new GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
            ioCMD_button.UseVisualStyleBackColor = false;
            ioCMD_button.Visible = true;

            toolTip.SetToolTip(ioCMD_button, "IODevice Output:\n" + parentStr + outputName);

            // Asks the event service for an icon for this output. When none comes back, the
            // default output image is shown framed by a 2 px dark orange border.
            Image overrideImage = EventServerMapServiceMultiServer.Instance.GetIconOf(mapDeviceIO_Output.OutputObject);

            // set icon
            if (overrideImage != null)
            {
                ioCMD_button.BackgroundImage = overrideImage;
                ioCMD_button.FlatAppearance.BorderSize = 0;
            }
            else
            {
                ioCMD_button.BackgroundImage = imageDeviceIOOutput;
                ioCMD_button.FlatAppearance.BorderColor = Color.DarkOrange;
                ioCMD_button.FlatAppearance.BorderSize = 2;
            }

            //Labelerstellen
            Label mapItemAttachedLabel = new Label();
            mapItemAttachedLabel.Text = outputName;
            using (Graphics g = CreateGraphics())
            {
                SizeF stringSize = g.MeasureString(mapItemAttachedLabel.Text, mapItemAttachedLabel.Font);
                mapItemAttachedLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                mapItemAttachedLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
            }

            mapItemAttachedLabel.TextAlign = ContentAlignment.MiddleCenter;
            mapItemAttachedLabel.BackColor = this._LabelBackColor;
            mapItemAttachedLabel.ForeColor = this._LabelForeColor;

            mapItemAttachedLabel.Visible = showLabel;
            // Centers the label under the icon; a label wider than the icon gives a negative
            // offset and overhangs both sides equally.
            int offsetLabel = (mapDeviceIO_Output.MapObjectItemSize.Width - mapItemAttachedLabel.Size.Width) / 2;
            mapItemAttachedLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapDeviceIO_Output.MapObjectItemSize.Height);

            //platzieren mit add
            Controls.Add(ioCMD_button);
            // Button and label are added to Controls only after both are fully configured.
            Controls.Add(mapItemAttachedLabel);

            //Eintrag zum späteren ändern
            deviceIOOutputDictionary.Add(mapDeviceIO_Output, new Object[] { ioCMD_button, mapItemAttachedLabel });
            //Eintrag zum späteren löschen 
            deviceIOButtons.Add(ioCMD_button);

            // In setup mode the new button is also passed to controlSizeControl.WireControl.
            if (this.isSetupMode)
            {
                controlSizeControl.WireControl(ioCMD_button, this);
            }
        }

        /// <summary>
        /// Device IO counterpart of replaceMapCommandOnMap: the entry with the same MapItemObjectId
        /// is moved under the new output object, and its button gets the new tag, location and
        /// size.
        /// </summary>
        internal void replaceDeviceIOOnMap(MapDeviceIOOutput mapDeviceIOutput, bool showLabel)
        {
            lock (deviceIOOutputDictionary)
            {
                Button theIOButton = null;
                object[] theOutputMapObjects = null;
                // A default pair with a null Key means no placed output has this id, and nothing
                // changes.
                var kvp = deviceIOOutputDictionary.FirstOrDefault(pair => pair.Key.MapItemObjectId == mapDeviceIOutput.MapItemObjectId);
                if (kvp.Key != null)
                {
                    deviceIOOutputDictionary.Remove(kvp.Key);
                    deviceIOOutputDictionary.Add(mapDeviceIOutput, kvp.Value);
                    theOutputMapObjects = kvp.Value;
                }

                if (theOutputMapObjects != null)
                {
                    theIOButton = theOutputMapObjects[0] as Button;
                    float posX = mapDeviceIOutput.PositionX;
                    float posY = mapDeviceIOutput.PositionY;

                    Size itemIconSize = mapDeviceIOutput.MapObjectItemSize;
                    int itemX = (int)(posX * mapWidth + startMapX - itemIconSize.Width / 2);
                    int itemY = (int)(posY * mapHeight + startMapY - itemIconSize.Height / 2);
                    // The tag now references the new output object, which
                    // updateDeviceIO_OutputIcon reads when matching ids.
                    theIOButton.Tag = new TaggedItemShared("DEVICEIOITEM", mapDeviceIOutput);
                    theIOButton.Location = new System.Drawing.Point(itemX, itemY);
                    theIOButton.Size = new System.Drawing.Size(itemIconSize.Width, itemIconSize.Height);

                    Label theLabel = theOutputMapObjects[1] as Label;
                    // The label is re-measured and re-centered but keeps its original Text.
                    using (Graphics g = CreateGraphics())
                    {
                        SizeF stringSize = g.MeasureString(theLabel.Text, theLabel.Font);
                        theLabel.Height = (int)Math.Ceiling(stringSize.Height) + 2;
                        theLabel.Width = (int)Math.Ceiling(stringSize.Width) + 10;
                    }

                    theLabel.TextAlign = ContentAlignment.MiddleCenter;

                    theLabel.Visible = showLabel;
                    int offsetLabel = (mapDeviceIOutput.MapObjectItemSize.Width - theLabel.Size.Width) / 2;
                    theLabel.Location = new Point((int)itemX + offsetLabel, (int)itemY + mapDeviceIOutput.MapObjectItemSize.Height);
                }
            }
        }

        /// <summary>
        /// Status events carry their payload in sender as a Dictionary&lt;Item, int&gt;. A value of
        /// 1 is forwarded as true and any other value as false, keyed by the item's FQID ObjectId
        /// string.
        /// </summary>
        internal void Instance_DeviceIOStatusChanged(object sender, EventArgs e)
        {
            Dictionary<Item, int> deviceStatusList = sender as Dictionary<Item, int>;
            foreach (KeyValuePair<Item, int> deviceStatus in deviceStatusList)
            {
                updateDeviceIO_OperationStatusChanged(deviceStatus.Key.FQID.ObjectId.ToString(), deviceStatus.Value == 1);
            }
        }

        /// <summary>
        /// Output-change events carry the changed output's id string in sender.
        /// </summary>
        internal void Instance_DeviceIOOutputChanged(object sender, EventArgs e)
        {
            string outputId = sender as string;
            updateDeviceIO_OutputIcon(outputId);
        }

        /// <summary>
        /// Refreshes the icon of the map button and of the alert picture bound to the given output
        /// id.
        /// </summary>
        internal void updateDeviceIO_OutputIcon(string mapDeviceIOOutputId)
        {
            // Event callbacks may arrive off the UI thread, and control properties may only be
            // changed on the thread that owns the control; Invoke reruns this method there and
            // blocks until it finishes.
            if (this.InvokeRequired)
            {
                updateDeviceIO_OutputIconDelegate update = updateDeviceIO_OutputIcon;
                Invoke(update, new object[] { mapDeviceIOOutputId });
            }
            else
            {
                // Any exception during either scan is discarded, so an error leaves the icons as
                // far as they were updated.
                try
                {
                    // Locks deviceIOButtons while scanning. Ids are compared as strings, so the
                    // caller's id must have the same text form as MapItemObjectId.ToString().
                    lock (deviceIOButtons)
                    {
                        foreach (Button Button in deviceIOButtons)
                        {
                            // Only the first button whose output id matches is updated before the
                            // loop stops. The icon falls back to imageDeviceIOOutput when the
                            // service returns none, and the border from creation is left as it
                            // was.
                            if ((((TaggedItemShared)Button.Tag).Tag as MapDeviceIOOutput).MapItemObjectId.ToString().Equals(mapDeviceIOOutputId))
                            {
                                Item theOutputItem = (((TaggedItemShared)Button.Tag).Tag as MapDeviceIOOutput).OutputObject;
                                Image theOutputImage = EventServerMapServiceMultiServer.Instance.GetIconOf(theOutputItem);
                                if (theOutputImage != null)
                                {
                                    Button.BackgroundImage = theOutputImage;
                                }
                                else
                                {
                                    Button.BackgroundImage = imageDeviceIOOutput;
                                }
                                break;
                            }
                        }
                    }
                    // Alerts bound to a device IO output show the same icon. They are matched by
                    // the output item's FQID ObjectId, and again only the first match is updated.
                    lock (alertPictures)
                    {
                        foreach (PicturePanel pictureBox in alertPictures)
                        {
                            MapAlert theAlert = ((TaggedItemShared)pictureBox.Tag).Tag as MapAlert;
                            if (theAlert.DeviceIOOutputObject != null)
                            {
                                Item theOutputItem = theAlert.DeviceIOOutputObject;
                                if (theOutputItem.FQID.ObjectId.ToString().Equals(mapDeviceIOOutputId))
                                {
                                    Image theOutputImage = EventServerMapServiceMultiServer.Instance.GetIconOf(theOutputItem);
                                    if (theOutputImage != null)
                                    {
                                        pictureBox.BackgroundImage = theOutputImage;
                                    }
                                    else
                                    {
                                        pictureBox.BackgroundImage = imageDeviceIOOutput;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e) { }
            }
        }
    }
}
