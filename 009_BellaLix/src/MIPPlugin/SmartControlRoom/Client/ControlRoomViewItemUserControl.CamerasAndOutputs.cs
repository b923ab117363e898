/*
 * Places cameras and outputs on a map control as WinForms buttons, each with a name label
 * underneath and, for cameras, eight small direction buttons around the icon. setMapCameras and
 * setMapOutputs either rebuild everything when handed a different list object, or reposition the
 * existing controls when handed the same list again, re-keying dictionary entries that match by
 * MapItemObjectId. cameraButtonDictionary and outputButtonDictionary map each map item to an
 * object array whose fixed order is [button, label] plus, for cameras, the direction-button array;
 * every lookup here reads the array by that index. Screen positions come from PositionX/PositionY
 * multiplied by mapWidth/mapHeight, shifted by startMapX/startMapY and pulled back by half the
 * icon size. updateCameraState and setCameraIcon refresh a camera button's border and status
 * overlay, marshalling onto the control's UI thread when needed.
 */
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.ImageProcess;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemUserControl : Control
    {

        /// <summary>
        /// Looks up the camera's button by dictionary key and redraws its status icon. If the
        /// camera has no entry, or the array's first slot is not a CameraButton, nothing happens.
        /// </summary>
        internal void updateCameraState(MapCamera camera)
        {

            CameraButton camButton = null;
            // The lock covers only the lookup. setCameraIcon is called after the lock is released,
            // so the dictionary is not held while Invoke waits for the UI thread.
            lock (cameraButtonDictionary)
            {
                object[] tmpArr = null;

                _ = cameraButtonDictionary.TryGetValue(camera, out tmpArr);

                if (tmpArr != null)
                {
                    // Slot 0 of the stored array is the CameraButton, as registered by
                    // setCameraOnMap.
                    camButton = tmpArr[0] as CameraButton;
                }
            }

            if (camButton != null)
            {
                setCameraIcon(camera, camButton);
            }
        }

        /// <summary>
        /// Runs the drawing on the button's UI thread. If called from another thread, it re-invokes
        /// itself there with the same arguments and does nothing further on the calling thread.
        /// </summary>
        private void setCameraIcon(MapCamera camera, CameraButton camButton)
        {
            if(camButton.InvokeRequired)
            {
                setCameraIconDelegate del = new setCameraIconDelegate(setCameraIcon);

                // Invoke is synchronous, so the caller waits until the UI-thread pass has
                // finished.
                camButton.Invoke(del , new object[] { camera, camButton });
            }
            else
            {

            try
            {
                // A disconnected camera always gets the red alert look, whatever its recording,
                // live or PTZ flags are.
                if (!camera.Connected)
                {
                    camButton.FlatAppearance.BorderColor = Color.Red;
                    camButton.FlatAppearance.BorderSize = 2;
                    camButton.Image = alertImage_Active_small;
                    // The alert image sits at the top so the camera's background image stays
                    // visible below it.
                    camButton.ImageAlign = ContentAlignment.TopCenter;
                }
                else
                {
                    // A connected camera drops the red border set by a previous disconnected
                    // state.
                    camButton.FlatAppearance.BorderSize = 0;

                    if (useStatusAPI)
                    {
                        // The overlay is built in layers. Live-request on/off is the base, then
                        // recording on/off, then the PTZ image only while a PTZ session is
                        // started. Each step feeds the previous result back into mixImages as the
                        // first argument.
                        Image overlayImage = null;
                        if (camera.IsLiveRequest)
                        {
                            overlayImage = imageLiveRequestOn;
                        }
                        else
                        {
                            overlayImage = imageLiveRequestOff;
                        }

                        if (camera.IsRecording)
                        {
                            overlayImage = ImageProcessor.mixImages(overlayImage, imageRecordingOn);
                        }
                        else
                        {
                            overlayImage = ImageProcessor.mixImages(overlayImage, imageRecordingOff);
                        }


                        if (camera.PtzSessionStarted)
                        {
                            overlayImage = ImageProcessor.mixImages(overlayImage, imagePTZActivated);
                        }
                        // Locks the button object while the image and alignment are swapped as one
                        // step.
                        lock (camButton)
                        {

                            // The overlay is scaled 2 px smaller than the button in each
                            // dimension. For example, a 40x40 button gets a 38x38 image.
                            camButton.Image = ImageProcessor.resizeImage(overlayImage, new Size(camButton.Size.Width - 2, camButton.Size.Height - 2));
                            camButton.ImageAlign = ContentAlignment.MiddleCenter;
                        }
                    }
                    else
                    {
                        // Without the status API the button shows only its background image, with
                        // no overlay.
                        camButton.Image = null;
                    }

                }


            }
            catch (Exception exc)
            {
                // A failure is only written to the console. Any property already set before the
                // exception keeps its new value.
                Console.WriteLine("Exception: " + exc.Message);
            }
            }
        }

        /// <summary>
        /// Stores the global icon size and label flag, then chooses between a full rebuild and an
        /// in-place update. The choice is made by comparing list references, not contents.
        /// </summary>
        public void setMapCameras(List<MapCamera> mapCameraList, Size camIconSizeGlobal, bool showItemLabel)
        {
            this.camIconSizeGlobal = camIconSizeGlobal;
            this.showItemLabel = showItemLabel;

            // A new list object triggers a rebuild even if it holds the same cameras. Changes made
            // in place to the current list take the update path below.
            if (_MapCameraList != mapCameraList)
            {
                _MapCameraList = mapCameraList;
                // Old controls are removed before the new list's controls are created.
                removeCamerasFromMap();
                showCamerasOnMap();

            }
            else
            {
              // Update cams already in the list; cameras are matched by their map item id.
              foreach (MapCamera mapCamera in _MapCameraList)
                {
                    // An exception for one camera is swallowed here, and the loop moves on to the
                    // next camera.
                    try
                    {
                        object[] tmpArr = null;
                        lock (cameraButtonDictionary)
                        {
                        // First tries an exact key match. If that fails, it falls back to a linear
                        // search by MapItemObjectId, which finds an entry whose key is an older
                        // MapCamera object for the same map item.
                        cameraButtonDictionary.TryGetValue(mapCamera, out tmpArr);
                        if (tmpArr == null)
                        {
                            KeyValuePair<MapCamera, object[]> foundKeyValue = cameraButtonDictionary.FirstOrDefault((KeyValuePair<MapCamera, object[]> kvp) => kvp.Key.MapItemObjectId == mapCamera.MapItemObjectId);
                            // A default KeyValuePair has a null Key, so a non-null Key means the
                            // id search found a match.
                            if (foundKeyValue.Key != null)
                            {
                                // Re-keys the entry to the new MapCamera object while keeping its
                                // existing button, label and direction buttons.
                                cameraButtonDictionary.Remove(foundKeyValue.Key);
                                cameraButtonDictionary.Add(mapCamera, foundKeyValue.Value);
                                tmpArr = foundKeyValue.Value;
                            }
                            else
                            {

                                // No existing entry means a new camera. If the configuration
                                // cannot resolve it, the camera gets no controls at all.
                                Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(mapCamera.CameraId, Kind.Camera);
                                if (camItem != null)
                                {
                                    mapCamera.CameraObject = camItem;
                                    // The size counts as unset only when both dimensions are below
                                    // 5. A 3x40 size, for example, is kept.
                                    if (mapCamera.MapObjectItemSize.Width < 5 && mapCamera.MapObjectItemSize.Height < 5)
                                    {
                                        mapCamera.MapObjectItemSize = this.camIconSizeGlobal;
                                    }
                                    // setCameraOnMap adds to cameraButtonDictionary while this
                                    // thread already holds its lock. Monitor locks are re-entrant,
                                    // so this does not block. tmpArr stays null, so the new camera
                                    // skips the layout step below because it was just placed.
                                    setCameraOnMap(mapCamera, this.showItemLabel);


                                }

                            }
                        }
                        }

                        if (tmpArr != null)
                        {
                            CameraButton camButton = tmpArr[0] as CameraButton;
                            Label camLabel = tmpArr[1] as Label;
                            Button[] ptzButtons = tmpArr[2] as Button[];
                            if (camButton != null)
                            {
                                // The orientation-indexed built-in image is used when the icon
                                // path is the default or no custom image is loaded. Otherwise the
                                // custom active image is used.
                                if (mapCamera.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE)
                                    || mapCamera.BackgroundImage_Active == null)
                                {
                                    camButton.BackgroundImage = ImageCamera[mapCamera.Orientation];
                                }
                                else
                                {
                                    camButton.BackgroundImage = mapCamera.BackgroundImage_Active;
                                }
                                // Only the width is used for the icon and direction-button
                                // geometry, so the icon is laid out as a square of side Width.
                                Size camSize = mapCamera.MapObjectItemSize;
                                int camSizeInt = camSize.Width;
                                // Integer division. For example, a 41 px icon gives 20 px
                                // direction buttons.
                                int ptzBtnSize = (int)(camSizeInt / 2);



                                // Example: PositionX 0.5, mapWidth 800, startMapX 10, width 40
                                // gives 400 + 10 - 20 = 390. The Y line also subtracts half the
                                // width, not the height.
                                var localPosX = (int)((mapCamera.PositionX * mapWidth) + startMapX - camSizeInt / 2);
                                var localPosY = (int)((mapCamera.PositionY * mapHeight) + startMapY - camSizeInt / 2);
                                camButton.Location = new System.Drawing.Point(localPosX, localPosY);

                                int labelWidth;
                                using (Graphics graphics = this.CreateGraphics())
                                {
                                    // The label is sized to its measured text plus 2 px of height
                                    // and 10 px of width padding.
                                    SizeF textSize = graphics.MeasureString(camLabel.Text, camLabel.Font);
                                    camLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                                    camLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

                                }


                                // This is a horizontal offset that centres the label under the
                                // icon. For example, a 40 px icon and a 100 px label give -30, so
                                // the label overhangs both sides by 30 px.
                                labelWidth = mapCamera.MapObjectItemSize.Width - camLabel.Size.Width;
                                labelWidth /= 2;  // Center
                                // The label's top edge sits directly on the icon's bottom edge.
                                camLabel.Location = new Point(localPosX + labelWidth, localPosY + mapCamera.MapObjectItemSize.Height);
                                if (showItemLabel)
                                {
                                    camLabel.Visible = true;

                                }
                                else
                                {
                                    camLabel.Visible = false;

                                }

                                // In setup mode the button is passed to controlSizeControl again
                                // on every update pass.
                                if (isSetupMode)
                                {
                                    controlSizeControl.WireControl(camButton, this);

                                }
                                // PTZ orientation buttons
                                int ptzX = localPosX;
                                int ptzY = localPosY;
                                // Lays out the eight buttons row by row around the icon, skipping
                                // the centre. Index 0 is top-left, 1 top-middle, 2 top-right, 3
                                // middle-left, 4 middle-right, 5 bottom-left, 6 bottom-middle and
                                // 7 bottom-right. The array comes from slot 2 of the stored entry.
                                for (int i = 0; i < ptzButtons.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // Example: icon at (390,190), size 40, buttons 20.
                                            // Index 0 goes to (370,170), one button-width above
                                            // and to the left of the icon.
                                            ptzX = localPosX - ptzBtnSize;
                                            ptzY = localPosY - ptzBtnSize;
                                            break;
                                        case 1:
                                            // Centres the button on the icon's midline. With a 40
                                            // px icon and 20 px buttons, this is 390 + (20 - 10) =
                                            // 400.
                                            ptzX = localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                                            ptzY = localPosY - ptzBtnSize;
                                            break;
                                        case 2:
                                            // Places the button immediately right of the icon's
                                            // right edge, at 390 + 40 = 430 in the example.
                                            ptzX = localPosX + camSizeInt;
                                            ptzY = localPosY - ptzBtnSize;
                                            break;
                                        case 3:
                                            ptzX = localPosX - ptzBtnSize;
                                            ptzY = localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                                            break;
                                        case 4:
                                            ptzX = localPosX + camSizeInt;
                                            ptzY = localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                                            break;
                                        case 5:
                                            ptzX = localPosX - ptzBtnSize;
                                            ptzY = localPosY + camSizeInt;
                                            break;
                                        case 6:
                                            ptzX = localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                                            ptzY = localPosY + camSizeInt;
                                            break;
                                        case 7:
                                            ptzX = localPosX + camSizeInt;
                                            ptzY = localPosY + camSizeInt;
                                            break;

                                    }
                                    ptzButtons[i].Location = new Point(ptzX, ptzY);
                                    ptzButtons[i].Size = new Size(ptzBtnSize, ptzBtnSize);
                                    // Raises each direction button in the z-order. Their
                                    // visibility is not changed here; it is only set when the
                                    // buttons are created.
                                    ptzButtons[i].BringToFront();
                                }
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
        /// For every camera the configuration can resolve, fills in CameraObject, applies the
        /// global icon size if the stored size is unset, and creates its controls. Cameras that
        /// cannot be resolved are left off the map.
        /// </summary>
        private void showCamerasOnMap()
        {
            foreach (MapCamera mapCamera in _MapCameraList)
            {
                Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(mapCamera.CameraId, Kind.Camera);
                if (camItem != null)
                {
                    mapCamera.CameraObject = camItem;
                    if (mapCamera.MapObjectItemSize.Width < 5 && mapCamera.MapObjectItemSize.Height < 5)
                    {
                        mapCamera.MapObjectItemSize = camIconSizeGlobal;
                    }
                    setCameraOnMap(mapCamera, showItemLabel);

                }
            }

        }

        /// <summary>
        /// Creates the camera button, its label and its eight direction buttons, adds them to
        /// Controls, and registers them in cameraButtonDictionary and cameraButtons. CameraObject
        /// must already be set, because its name and FQID are read here. Dictionary.Add throws if
        /// this MapCamera is already a key.
        /// </summary>
        public void setCameraOnMap(MapCamera mapCamera, bool showLabel)
        {
            Size camSize = mapCamera.MapObjectItemSize;
            Item camItem = mapCamera.CameraObject;

            int camSizeInt = camSize.Width;
            // Direction buttons are half the icon width, using integer division.
            int ptzBtnSize = (int)(camSizeInt / 2);

            var localPosX = (int)((mapCamera.PositionX * mapWidth) + startMapX - (camSizeInt / 2));
            var localPosY = (int)((mapCamera.PositionY * mapHeight) + startMapY - (camSizeInt / 2));

            var camButton = new CameraButton(camItem);
            camButton.BackColor = Color.Transparent;
            // Records whether a custom active icon is in use. When it is, the direction buttons
            // are hidden.
            bool hasIconActive = false;
            if (mapCamera.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE)
                    || mapCamera.BackgroundImage_Active == null)
            {
                // The same icon rule as the update path: a default path or a missing custom image
                // falls back to ImageCamera indexed by Orientation.
                camButton.BackgroundImage = ImageCamera[mapCamera.Orientation];
            }
            else
            {
                camButton.BackgroundImage = mapCamera.BackgroundImage_Active;
                hasIconActive = true;
            }
            camButton.BackgroundImageLayout = ImageLayout.Stretch;
            camButton.FlatStyle = FlatStyle.Flat;

            camButton.Location = new System.Drawing.Point(localPosX, localPosY);
            camButton.Name = camItem.Name;
            // The Tag carries the MapCamera behind a "CAMITEM" marker. replaceCameraOnMap
            // overwrites it when the item object is replaced.
            camButton.Tag = new TaggedItemShared("CAMITEM", mapCamera);
            camButton.Size = camSize;

            // Each camera button gets the click, drag and hover handlers. MouseUp and GiveFeedback
            // share handlers with output buttons.
            camButton.Click += new EventHandler(this._CamButtonClicked);
            camButton.MouseDown += new MouseEventHandler(this._CamButtonMouseDown);
            camButton.MouseUp += new MouseEventHandler(this.MapItemButton_MouseUp);
            camButton.MouseHover += new EventHandler(this.MouseHoverItem);
            camButton.GiveFeedback += new GiveFeedbackEventHandler(this.mapItemDrag_GiveFeedback);
            camButton.UseVisualStyleBackColor = false;

            camButton.Visible = true;

            // Any failure while looking up the owning server leaves serverName empty, so the
            // tooltip ends in "On " with nothing after it.
            string serverName = string.Empty;
            try
            {
                Item serverItem = VideoOS.Platform.Configuration.Instance.GetItem(camItem.FQID.ServerId.Id, Kind.Server);
                serverName = serverItem.Name;
            }
            catch (Exception exc)
            { }

            toolTip.SetToolTip(camButton, camItem.Name + " \nOn " + serverName);
            toolTip.ToolTipIcon = ToolTipIcon.Info;

            // The status icon is applied before the button joins Controls. At this point
            // InvokeRequired is checked against a button that has no parent yet.
            setCameraIcon(mapCamera, camButton);


            // Camera button, label and direction buttons are added in that order, which sets their
            // initial z-order.
            Controls.Add(camButton);


            // Add camera Label
            Label camLabel = new Label();
            // The label shows the camera's configured name, not anything from the MapCamera
            // itself.
            camLabel.Text = camItem.Name;
            using (Graphics graphics = this.CreateGraphics())
            {
                SizeF textSize = graphics.MeasureString(camLabel.Text, camLabel.Font);
                camLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                camLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

            }

            camLabel.TextAlign = ContentAlignment.MiddleCenter;
            camLabel.BackColor = _LabelBackColor;
            camLabel.ForeColor = _LabelForeColor;
            camLabel.Visible = showLabel;
            // Same centring as the update path: (icon width - label width) / 2 as an X offset,
            // which can be negative.
            int labelWidth = mapCamera.MapObjectItemSize.Width - camLabel.Size.Width;
            labelWidth /= 2;  // Center
            camLabel.Location = new Point(localPosX + labelWidth, localPosY + mapCamera.MapObjectItemSize.Height);

            Controls.Add(camLabel);



            if (isSetupMode)
            {
                controlSizeControl.WireControl(camButton, this);

            }

            // The array has fixed length 8, matching the eight layout cases and the number of
            // entries read from imageDirection.
            Button[] ptzButtons = new Button[8];


            // PTZ orientation buttons
            int ptzX = localPosX;
            int ptzY = localPosY;
            for (int i = 0; i < ptzButtons.Length; i++)
            {
                switch (i)
                {
                    // The case layout matches the one in setMapCameras and replaceCameraOnMap.
                    // Changing one without the others makes buttons jump on the next update.
                    case 0:
                        ptzX = localPosX - ptzBtnSize;
                        ptzY = localPosY - ptzBtnSize;
                        break;
                    case 1:
                        ptzX = localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                        ptzY = localPosY - ptzBtnSize;
                        break;
                    case 2:
                        ptzX = localPosX + camSizeInt;
                        ptzY = localPosY - ptzBtnSize;
                        break;
                    case 3:
                        ptzX = localPosX - ptzBtnSize;
                        ptzY = localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                        break;
                    case 4:
                        ptzX = localPosX + camSizeInt;
                        ptzY = localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                        break;
                    case 5:
                        ptzX = localPosX - ptzBtnSize;
                        ptzY = localPosY + camSizeInt;
                        break;
                    case 6:
                        ptzX = localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                        ptzY = localPosY + camSizeInt;
                        break;
                    case 7:
                        ptzX = localPosX + camSizeInt;
                        ptzY = localPosY + camSizeInt;
                        break;

                }

                Button ptzButton = new Button();
                ptzButton.BackColor = Color.Transparent;
                // imageDirection is indexed by position, so it needs at least eight images in the
                // same top-left to bottom-right order.
                ptzButton.BackgroundImage = imageDirection[i];
                ptzButton.BackgroundImageLayout = ImageLayout.Zoom;
                ptzButton.FlatAppearance.BorderSize = 0;
                ptzButton.FlatStyle = FlatStyle.Flat;
                ptzButton.Location = new Point(ptzX, ptzY);
                // Name holds the position index and Tag the camera's object id as a string, both
                // available to _OrientationButtonClicked.
                ptzButton.Name = i.ToString();
                ptzButton.Tag = camItem.FQID.ObjectId.ToString();
                ptzButton.Size = new Size(ptzBtnSize, ptzBtnSize);
                ptzButton.Click += new EventHandler(this._OrientationButtonClicked);
                ptzButton.UseVisualStyleBackColor = false;
                ptzButton.Visible = true;
                ptzButtons[i] = ptzButton;
                Controls.Add(ptzButton);
                // Direction buttons are shown only in setup mode, for cameras whose Orientation is
                // not 8 and that use the built-in orientation icon. In every other case they are
                // created hidden.
                if (isSetupMode && mapCamera.Orientation != 8 && !hasIconActive)
                {
                    ptzButton.Visible = true;
                    ptzButton.BringToFront();
                }
                else
                {
                    ptzButton.Visible = false;
                }
            }

            // The array order [camButton, camLabel, ptzButtons] is what updateCameraState,
            // setMapCameras and replaceCameraOnMap read back by index. This Add is not inside a
            // lock of its own.
            cameraButtonDictionary.Add(mapCamera, new object[] { camButton, camLabel, ptzButtons });
            cameraButtons.Add(camButton);


        }
        /// <summary>
        /// Finds the existing entry by MapItemObjectId, re-keys it to the new MapCamera object, and
        /// moves and resizes its controls. If no entry matches, nothing is created. The background
        /// image, status icon and direction-button visibility are left unchanged.
        /// </summary>
        internal void replaceCameraOnMap(MapCamera mapCamera, bool showLabel)
        {

            lock (cameraButtonDictionary)
            {
                CameraButton camButton = null;
                object[] tmpArr = null;
                // Searches by id only, not by key, so an entry is found even when the MapCamera
                // object differs.
                KeyValuePair<MapCamera, object[]> foundKeyValue = cameraButtonDictionary.FirstOrDefault((KeyValuePair<MapCamera, object[]> kvp) => kvp.Key.MapItemObjectId == mapCamera.MapItemObjectId);

                if (foundKeyValue.Key != null)
                {
                    cameraButtonDictionary.Remove(foundKeyValue.Key);
                    cameraButtonDictionary.Add(mapCamera, foundKeyValue.Value);
                    tmpArr = foundKeyValue.Value;
                }

                if (tmpArr != null)
                {
                    camButton = tmpArr[0] as CameraButton;

      float cpmPosX= mapCamera.PositionX;
      float camPosY = mapCamera.PositionY;
      Size camSize = mapCamera.MapObjectItemSize;
        
      // Unlike setMapCameras, Y is centred with half the height. Example: PositionY 0.25,
      // mapHeight 600, startMapY 0, height 30 gives 150 - 15 = 135.
      var localPosX = (int)((cpmPosX * mapWidth) + startMapX - (camSize.Width  / 2));
      var localPosY = (int)((camPosY * mapHeight) + startMapY - (camSize.Height / 2));

      Size camSizeTmp = mapCamera.MapObjectItemSize;
                    int camSizeInt = camSizeTmp.Width;
                    // Direction-button size and offsets still come from the width alone.
                    int ptzBtnSize = (int)(camSizeInt / 2);


                    // Refreshes the Tag so click handlers see the replacement MapCamera object.
                    camButton.Tag = new TaggedItemShared("CAMITEM", mapCamera);
                    camButton.Location = new System.Drawing.Point(localPosX, (int)localPosY);
                    // The button takes the full stored size, so a non-square size is applied to
                    // the button itself.
                    camButton.Size = new Size((int)camSize.Width, (int)camSize.Height);
                    // Move Camera label
                    Label camLabel = tmpArr[1] as Label;
                    int labelWidth;
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        SizeF textSize = graphics.MeasureString(camLabel.Text, camLabel.Font);
                        camLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                        camLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

                    }
                    camLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // Label visibility follows the argument here, not the showItemLabel field.
                    camLabel.Visible = showLabel;

                    labelWidth = mapCamera.MapObjectItemSize.Width - camLabel.Size.Width;
                    labelWidth /= 2;  // Center of button
                    camLabel.Location = new Point((int)localPosX + labelWidth, (int)localPosY + mapCamera.MapObjectItemSize.Height);
             
                    // Move PTZ buttons
                    int ptzX = (int)localPosX;
                    int ptzY = (int)localPosY;
                    Button[] ptzButtons = tmpArr[2] as Button[];
                    // Same eight-position layout as elsewhere, but the buttons are not brought to
                    // the front here.
                    for (int i = 0; i < ptzButtons.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ptzX = (int)localPosX - ptzBtnSize;
                                ptzY = (int)localPosY - ptzBtnSize;
                                break;
                            case 1:
                                ptzX = (int)localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                                ptzY = (int)localPosY - ptzBtnSize;
                                break;
                            case 2:
                                ptzX = (int)localPosX + camSizeInt;
                                ptzY = (int)localPosY - ptzBtnSize;
                                break;
                            case 3:
                                ptzX = (int)localPosX - ptzBtnSize;
                                ptzY = (int)localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                                break;
                            case 4:
                                ptzX = (int)localPosX + camSizeInt;
                                ptzY = (int)localPosY + (camSizeInt / 2 - ptzBtnSize / 2);
                                break;
                            case 5:
                                ptzX = (int)localPosX - ptzBtnSize;
                                ptzY = (int)localPosY + camSizeInt;
                                break;
                            case 6:
                                ptzX = (int)localPosX + (camSizeInt / 2 - ptzBtnSize / 2);
                                ptzY = (int)localPosY + camSizeInt;
                                break;
                            case 7:
                                ptzX = (int)localPosX + camSizeInt;
                                ptzY = (int)localPosY + camSizeInt;
                                break;

                        }
                        ptzButtons[i].Location = new Point(ptzX, ptzY);
                        ptzButtons[i].Size = new Size(ptzBtnSize, ptzBtnSize);
                    }
                }
            }
        }
        /// <summary>
        /// Output counterpart of setMapCameras, using the same reference comparison to choose
        /// between rebuild and update. Outputs have no direction buttons, and this update path
        /// takes no lock on outputButtonDictionary.
        /// </summary>
        public void setMapOutputs(List<MapOutput> mapOutputList, Size outputIconSizeGlobal,
            bool showItemLabel)

        {
            this.outputIconSizeGlobal = outputIconSizeGlobal;
            this.showItemLabel = showItemLabel;
            if (_MapOutputList != mapOutputList)
            {
                _MapOutputList = mapOutputList;
                // Old output controls are removed before the new list's controls are created.
                removeOutputsFromMap();
                showOutputsOnMap();
            }
            else
            {

                // Update outputs already in list
                foreach (MapOutput mapOutput in _MapOutputList)
                {
                    // A failure for one output is swallowed, and the loop continues with the next
                    // output.
                    try
                    {
                        object[] tmpArr = null;
                        outputButtonDictionary.TryGetValue(mapOutput, out tmpArr);
                        if (tmpArr == null)
                        {
                            // Same id-based re-keying as for cameras: an entry left under an older
                            // MapOutput object is moved to the new one.
                            KeyValuePair<MapOutput, object[]> foundKeyValue = outputButtonDictionary.FirstOrDefault((KeyValuePair<MapOutput, object[]> kvp) => kvp.Key.MapItemObjectId == mapOutput.MapItemObjectId);
                            if (foundKeyValue.Key != null)
                            {
                                outputButtonDictionary.Remove(foundKeyValue.Key);
                                outputButtonDictionary.Add(mapOutput, foundKeyValue.Value);
                                tmpArr = foundKeyValue.Value;
                            }
                            else
                            {
                                // An output the configuration cannot resolve gets no controls.
                                Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(mapOutput.OutputID, Kind.Output);
                                if (outputItem != null)
                                {
                                    mapOutput.OutputObject = outputItem;
                                    // The global output size applies only when both dimensions are
                                    // below 5.
                                    if (mapOutput.MapObjectItemSize.Width < 5 && mapOutput.MapObjectItemSize.Height < 5)
                                    {
                                        mapOutput.MapObjectItemSize = this.outputIconSizeGlobal;
                                    }
                                    // setOutputOnMap places the new output itself. tmpArr stays
                                    // null, so the layout step below is skipped for it.
                                    setOutputOnMap(mapOutput, this.showItemLabel);

                                }
                            }
                        }
                        // Output entries hold two slots: [Button, Label].
                        if (tmpArr != null)
                        {
                            Button outButton = tmpArr[0] as Button;
                            Label outLabel = tmpArr[1] as Label;
                            if (outButton != null)
                            {
                                Size outputSize = mapOutput.MapObjectItemSize;
                                int outputSizeInt = outputSize.Width;

                    // Outputs centre X on half the width and Y on half the height. Example: a
                    // 40x20 icon at (0.5, 0.5) on an 800x600 map with zero offsets lands at (380,
                    // 290).
                    var localPosX = (int)((mapOutput.PositionX * mapWidth) + startMapX - outputSizeInt / 2);
                    var localPosY = (int)((mapOutput.PositionY * mapHeight) + startMapY - outputSize.Height / 2);

                                outButton.Location = new System.Drawing.Point(localPosX, localPosY);

                                // In setup mode the button is passed to controlSizeControl on
                                // every update, before its label is repositioned.
                                if (isSetupMode)
                                {
                                    controlSizeControl.WireControl(outButton, this);

                                }
                                int labelWidth;
                                using (Graphics graphics = this.CreateGraphics())
                                {
                                    SizeF textSize = graphics.MeasureString(outLabel.Text, outLabel.Font);
                                    outLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                                    outLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

                                }

                                // Centres the label under the icon. The offset is negative when
                                // the label is wider than the icon.
                                labelWidth = mapOutput.MapObjectItemSize.Width - outLabel.Size.Width;
                                labelWidth /= 2;  // Center
                                outLabel.Location = new Point(localPosX + labelWidth, localPosY + mapOutput.MapObjectItemSize.Height);
                                // Visibility comes from the field stored at the top of this
                                // method.
                                outLabel.Visible = this.showItemLabel;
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
        /// For every output the configuration can resolve, fills in OutputObject, applies the
        /// global size if unset, and creates its controls.
        /// </summary>
        private void showOutputsOnMap()
        {
            foreach (MapOutput mapOutput in _MapOutputList)
            {
                Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(mapOutput.OutputID, Kind.Output);
                if (outputItem != null)
                {
                    mapOutput.OutputObject = outputItem;
                    if (mapOutput.MapObjectItemSize.Width < 5 && mapOutput.MapObjectItemSize.Height < 5)
                    {
                        mapOutput.MapObjectItemSize = outputIconSizeGlobal;
                    }
                    setOutputOnMap(mapOutput, showItemLabel);

                }
            }

        }

        /// <summary>
        /// Set the output on the map
        /// </summary>
        /// <param name="mapOutput">The output object</param>
        /// <param name="showLabel">Whether the output label is shown</param>
        private void setOutputOnMap(MapOutput mapOutput, bool showLabel)
        {

            // OutputObject must already be set, since its name is used for the button name,
            // tooltip and label.
            string name = mapOutput.OutputObject.Name;


            Item outputItem = mapOutput.OutputObject;

      float cpmPosX= mapOutput.PositionX;
      float camPosY = mapOutput.PositionY;
      Size camSize = mapOutput.MapObjectItemSize;
        
      // Same centring as the output update path, using half the width for X and half the height
      // for Y.
      var localPosX = (int)((cpmPosX * mapWidth) + startMapX - camSize.Width  / 2);
      var localPosY = (int)((camPosY * mapHeight) + startMapY - camSize.Height / 2);

            Button outButton = new Button();
            outButton.BackColor = System.Drawing.Color.Transparent;

            // Picks the icon. If both paths are default, DefaultImageOutput is used. Otherwise a
            // custom inactive path wins over a custom active path. In either custom case, an image
            // that failed to load falls back to DefaultImageOutput.
            if (mapOutput.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE)
                && (mapOutput.IconImagePath_inactive.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE)))
            {
                outButton.BackgroundImage = DefaultImageOutput;
            }
            else if (!mapOutput.IconImagePath_inactive.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE))
            {
                if (mapOutput.BackgroundImage_Inactive!=null)
                {
                    outButton.BackgroundImage = mapOutput.BackgroundImage_Inactive;
                }
                else
                {
                    outButton.BackgroundImage = DefaultImageOutput;
                }
            }
            else if (!mapOutput.IconImagePath_active.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE))
            {
                if (mapOutput.BackgroundImage_Active != null)
                {
                    outButton.BackgroundImage = mapOutput.BackgroundImage_Active;
                }
                else
                {
                    outButton.BackgroundImage = DefaultImageOutput;
                }
            }


            outButton.BackgroundImageLayout = ImageLayout.Stretch;
            outButton.FlatAppearance.BorderSize = 0;
            outButton.FlatStyle = FlatStyle.Flat;
            outButton.Location = new System.Drawing.Point(localPosX, localPosY);
            outButton.Name = name;
            // The Tag carries the MapOutput behind an "OUTITEM" marker, the output counterpart of
            // "CAMITEM".
            outButton.Tag = new TaggedItemShared("OUTITEM", mapOutput);
            outButton.Size = mapOutput.MapObjectItemSize;

            // Output buttons share the MouseUp, hover and drag-feedback handlers with camera
            // buttons but have their own click and MouseDown handlers.
            outButton.Click += new EventHandler(this._OutputButtonClicked);
            outButton.MouseDown += new MouseEventHandler(this._OutputButtonMouseDown);
            outButton.MouseUp += new MouseEventHandler(this.MapItemButton_MouseUp);
            outButton.MouseHover += new EventHandler(this.MouseHoverItem);
            outButton.GiveFeedback += new GiveFeedbackEventHandler(this.mapItemDrag_GiveFeedback);
            outButton.UseVisualStyleBackColor = false;

            outButton.Visible = true;
            toolTip.SetToolTip(outButton, "Output:\n" + name);
            // The button is added before the label, so the label starts above it in the z-order.
            Controls.Add(outButton);


            // Add output Label
            Label outLabel = new Label();
            outLabel.Text = name;
            using (Graphics graphics = this.CreateGraphics())
            {
                SizeF textSize = graphics.MeasureString(outLabel.Text, outLabel.Font);
                outLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                outLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

            }

            outLabel.TextAlign = ContentAlignment.MiddleCenter;
            outLabel.BackColor = _LabelBackColor;
            outLabel.ForeColor = _LabelForeColor;
            outLabel.Visible = showLabel;
            // (icon width - label width) / 2, used as an X offset so the label is centred under
            // the icon.
            int labelWidth = mapOutput.MapObjectItemSize.Width - outLabel.Size.Width;
            labelWidth /= 2;  // Center
            outLabel.Location = new Point(localPosX + labelWidth, localPosY + mapOutput.MapObjectItemSize.Height);
            Controls.Add(outLabel);

            // Maintain state
            outputButtonDictionary.Add(mapOutput, new object[] { outButton, outLabel });
            outputButtons.Add(outButton);

            // The output's state is refreshed only after it has been registered in
            // outputButtonDictionary and outputButtons.
            updateOutputState(mapOutput);

            // Setup-mode wiring happens last, after the button is fully configured and registered.
            if (isSetupMode)
            {
                controlSizeControl.WireControl(outButton, this);

            }
        }
        /// <summary>
        /// Output counterpart of replaceCameraOnMap. It matches by MapItemObjectId, re-keys the
        /// entry to the new MapOutput object, and moves and resizes the button and label. If no
        /// entry matches, nothing is created. The icon is left unchanged.
        /// </summary>
        internal void replaceOutputOnMap(MapOutput mapOutput, bool showLabel)
        {
            lock (outputButtonDictionary)
            {
                Button outButton = null;
                object[] tmpArr = null;


                // The id search is what finds an entry still keyed by an older MapOutput object.
                KeyValuePair<MapOutput, object[]> foundKeyValue = outputButtonDictionary.FirstOrDefault((KeyValuePair<MapOutput, object[]> kvp) => kvp.Key.MapItemObjectId == mapOutput.MapItemObjectId);

                if (foundKeyValue.Key != null)
                {
                    outputButtonDictionary.Remove(foundKeyValue.Key);
                    outputButtonDictionary.Add(mapOutput, foundKeyValue.Value);
                    tmpArr = foundKeyValue.Value;
                }

                if (tmpArr != null)
                {
                    outButton = tmpArr[0] as Button;


      float cpmPosX= mapOutput.PositionX;
      float camPosY = mapOutput.PositionY;
      Size camSize = mapOutput.MapObjectItemSize;
        
      // Example: PositionX 0.1, mapWidth 500, startMapX 20, width 30 gives 50 + 20 - 15 = 55.
      var localPosX = (int)((cpmPosX * mapWidth) + startMapX - camSize.Width  / 2);
      var localPosY = (int)((camPosY * mapHeight) + startMapY - camSize.Height / 2);

                    // Refreshes the Tag so handlers see the replacement MapOutput object.
                    outButton.Tag = new TaggedItemShared("OUTITEM", mapOutput);
                    outButton.Location = new System.Drawing.Point(localPosX, (int)localPosY);
                    outButton.Size = mapOutput.MapObjectItemSize;
                    // Move Output label
                    Label outLabel = tmpArr[1] as Label;
                    int labelWidth;
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        SizeF textSize = graphics.MeasureString(outLabel.Text, outLabel.Font);
                        outLabel.Height = (int)Math.Ceiling(textSize.Height) + 2;
                        outLabel.Width = (int)Math.Ceiling(textSize.Width) + 10;

                    }
                    outLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // Label visibility follows the argument here, not the showItemLabel field.
                    outLabel.Visible = showLabel;

                    labelWidth = mapOutput.MapObjectItemSize.Width - outLabel.Size.Width;
                    // Centres the label under the resized button, using the new width.
                    labelWidth /= 2;  // Center
                    outLabel.Location = new Point((int)localPosX + labelWidth, (int)localPosY + mapOutput.MapObjectItemSize.Height);
                }

            }
        }


    }
}
