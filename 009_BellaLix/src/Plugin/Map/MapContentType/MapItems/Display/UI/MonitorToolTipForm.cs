/*
 * Shows a borderless, semi-transparent pop-up with a preview of what one monitor is showing: a
 * grid of labelled tiles, a status text, or a live MJPEG picture. updatePreview rebuilds the
 * shared layoutRects from the monitor's type and its current view, custom layout or camera count.
 * LayoutRectsInFormCordinates scales those rectangles to pixels, and both the Paint handler and
 * the mouse hit tests use the result. For an X_Display with IsSmartRC set, three buttons toggle
 * the live stream, a doubled size and the forwarding of mouse and keyboard input to the display.
 * Cameras dropped on a tile are sent to the display, and the form hides itself one second after
 * the mouse leaves it.
 */
using System;
using System.Net.Configuration;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.MIPPlugin.SmartControlRoom;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Client;

using System.IO;
using System.Threading;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using MjpegProcessor;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI
{
    /// <summary>
    /// Pop-up window bound to one Monitor for its whole life. Callers position and size it through
    /// the updatePreview overloads, and it repaints itself from the monitor's state.
    /// </summary>
    public class MonitorToolTipForm : Form
    {
        /// <summary>
        /// The monitor being previewed. Each X_Display-only path first checks that GetType() equals
        /// typeof(X_Display) exactly, so a subclass of X_Display does not pass that check.
        /// </summary>
        private Monitor _Monitor;

        /// <summary>
        /// Icon drawn in the top-right corner of the tile whose camera name equals the hotspot
        /// camera's name.
        /// </summary>
        private Image _HotspotImage;
        /// <summary>
        /// Set as the form's cursor while input forwarding is on, so the user can see that clicks
        /// and keys go to the remote display.
        /// </summary>
        private Cursor redCursor;

        /// <summary>
        /// Flipped by the preview button. When true and a frame has arrived, Paint draws the frame
        /// instead of the tiles.
        /// </summary>
        bool showPreview = false;
        /// <summary>
        /// 0 for normal size and 1 for doubled size. It decides whether the size button grows or
        /// shrinks the form.
        /// </summary>
        int previewSize = 0;
        /// <summary>
        /// Gate for every handler that forwards mouse or keyboard input to the display. Flipped by
        /// the mouse button.
        /// </summary>
        bool sendMouseAndKeyboard = false;

        /// <summary>
        /// Height in pixels of the view-name strip at the bottom. It is subtracted from the form
        /// height for the tile area, the stream height and the mouse percentages.
        /// </summary>
        int nameHeight = 0;

        /// <summary>
        /// Guard that makes a nested call to updatePreview() return at once while a rebuild is
        /// already running.
        /// </summary>
        bool isUpdating = false;
        /// <summary>
        /// Pixel area that the layout rectangles are scaled into: the width, and the height minus
        /// the name strip.
        /// </summary>
        Size _layoutSize;
        /// <summary>
        /// Tile rectangles in the reference space chosen by currentDisplayType and
        /// useMivaTorCustomLayout, not in pixels. Null until updatePreview first sets it.
        /// </summary>
        Rectangle[] layoutRects;

        /// <summary>
        /// Display type captured at the last rebuild. LayoutRectsInFormCordinates reads it to
        /// choose the reference space.
        /// </summary>
        Monitor.DisplayType currentDisplayType;

        /// <summary>
        /// True only when layoutRects came from a CustomLayout, which selects the 1600x900
        /// reference space.
        /// </summary>
        bool useMivaTorCustomLayout = false;

        /// <summary>
        /// Stream decoder, created on the first preview request and reused afterwards, so its event
        /// handlers are attached only once.
        /// </summary>
        MjpegDecoder mjpeg = null;
        /// <summary>
        /// Latest decoded frame. It is cleared on a stream error, so Paint falls back to drawing
        /// tiles.
        /// </summary>
        Image bgImage = null;

        /// <summary>
        /// Fills the whole form (Dock.Fill at 0,0). All drawing happens here, and it receives the
        /// mouse and drag events, so its client coordinates match the form's.
        /// </summary>
        private PictureBox _PanelLayoutPreview;
        /// <summary>
        /// One-second timer that hides the form after the mouse leaves it.
        /// </summary>
        private System.Windows.Forms.Timer unvisibleTimer;
        private Button _ChkPreview;
        private Button _ChkSize;
        private Button _ChkMouseOn;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Loads the hotspot icon and the cursor, builds the controls, and then hides all three
        /// buttons. They are shown again only for an X_Display that is SmartRC, initialized and
        /// authorized. Preview and mouse control are further limited by AllowRemoteView and
        /// AllowMouseControl. VisibleChanged repeats this check each time the form is shown.
        /// </summary>
        public MonitorToolTipForm(Monitor monitor)
        {
            _HotspotImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.HotSpotIcon;

            redCursor = SmartControlRoomDefinition.CreateCursor(BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.redcur, 2, 0);

            _Monitor = monitor;

            InitializeComponent();

            _ChkPreview.Visible = false;
            _ChkSize.Visible = false;
            _ChkMouseOn.Visible = false;

            if (_Monitor.GetType() == typeof(X_Display))
            {
                X_Display disp = _Monitor as X_Display;

                if (disp.IsSmartRC == true && disp.Initialized == true && disp.IsNotAuthorized == false)
                {
                    _ChkPreview.Visible = disp.AllowRemoteView;
                    _ChkMouseOn.Visible = disp.AllowMouseControl;
                    _ChkSize.Visible = true;

                }
            }
        }

        /// <summary>
        /// Full reposition: sets the tile area, resizes the picture box, moves the form and
        /// rebuilds. Example: a 320x200 request with nameHeight 21 gives a _layoutSize of 320x179.
        /// </summary>
        public void updatePreview(int x, int y, int width, int height)
        {
            if (_Monitor.CurrentDisplayedViewName != null && !_Monitor.CurrentDisplayedViewName.Equals(""))
            {
                nameHeight = 21;
            }
            else
            {
                nameHeight = 21;
            }

            // The tile area excludes the bottom strip, so scaled tiles never overlap the view
            // name.
            _layoutSize = new Size(width, height - nameHeight);

            _PanelLayoutPreview.Size = new Size(width, height);

            Location = new Point(x, y);

            updatePreview();
        }

        /// <summary>
        /// Moves the form only. The existing sizes and _layoutSize are kept, and the layout is
        /// rebuilt.
        /// </summary>
        public void updatePreview(int x, int y)
        {
            Location = new Point(x, y);

            updatePreview();
        }

        /// <summary>
        /// Recomputes layoutRects and currentDisplayType from the monitor, then repaints. Any
        /// exception inside the try is swallowed, and the repaint and the reset of isUpdating come
        /// after the try, so the guard is cleared even when the rebuild fails.
        /// </summary>
        public void updatePreview()
        {
            if (isUpdating)
                return;

            try
            {
                isUpdating = true;

                lock (this)
                {
                    // Number of entries in CurrentDisplayedCameras. It is only used to size the
                    // computed grid when the display has neither a system view nor a custom
                    // layout.
                    int cameraCountAndCreatedViewPart = 0;

                    // Reset first, so the custom-layout space is used only when the CustomLayout
                    // branch below sets it again.
                    useMivaTorCustomLayout = false;
                    _PanelLayoutPreview.Controls.Clear();

                    cameraCountAndCreatedViewPart = _Monitor.CurrentDisplayedCameras.Count;

                    currentDisplayType = _Monitor.Type;

                    // Immix and Secondary take the system view's layout unchanged, or no tiles
                    // when there is no view. Their rectangles are read in a 1000x1000 space.
                    if (_Monitor.Type == Monitor.DisplayType.Immix || _Monitor.Type == Monitor.DisplayType.Secondary)
                    {
                        ViewAndLayoutItem vali = _Monitor.CurrentDisplayedSystemMonitorView;

                        if (vali != null)
                        {
                            layoutRects = vali.Layout;
                        }
                        else
                        {
                            layoutRects = new Rectangle[0];
                        }
                    }
                    else if (_Monitor.Type == Monitor.DisplayType.MilestoneMatrix)
                    {
                        // The matrix type draws no tiles. Instead, the status message becomes a
                        // resource text followed by one line per entry, which Paint later splits
                        // on newlines. The entries are iterated as strings here.
                        layoutRects = new Rectangle[0];

                        _Monitor.StatusMessage = MapContentControlResources.MonitorPrevLblConfigurationDependent + "\n";
                        foreach (string camName in _Monitor.CurrentDisplayedCameras)
                        {
                            _Monitor.StatusMessage += "\n" + camName;
                        }
                    }
                    else if (_Monitor.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        // Smart_X_Display prefers the system view's layout. Without a view it uses
                        // the display's custom layout, and without that it computes a grid from
                        // the camera count.
                        X_Display disp = _Monitor as X_Display;
                        ViewAndLayoutItem vali = _Monitor.CurrentDisplayedSystemMonitorView;

                        if (vali != null)
                        {
                            List<Rectangle> rects = new List<Rectangle>();
                            foreach (Rectangle r in vali.Layout)
                            {
                                // Rectangles equal to (-1,-1,1,1) are left out, so they are
                                // neither drawn nor hit-tested.
                                if (r.X == -1 && r.Y == -1 && r.Width == 1 && r.Height == 1)
                                    continue;

                                rects.Add(r);
                            }
                            layoutRects = rects.ToArray();
                        }
                        else
                        {
                            // No system view, so the layout comes from the display itself.
                            CustomLayout layout = disp.CurrentDisplayedLayout;

                            if (layout == null)
                            {
                                useMivaTorCustomLayout = false;

                                if (cameraCountAndCreatedViewPart > 0)
                                {
                                    // Finds the smallest perfect square at or above the count.
                                    // Example: for 5 entries it tries sqrt(5) through sqrt(9) and
                                    // stops at d=3. A count of 1 skips the loop, so d=1.
                                    double d = 1;
                                    int number = cameraCountAndCreatedViewPart;
                                    if (cameraCountAndCreatedViewPart > 1)
                                    {
                                        do
                                        {
                                            d = Math.Sqrt(number);
                                            number++;
                                        } while (d != (int)d);
                                    }

                                    // rowSize is the number of tiles per row (the horizontal step)
                                    // and colSize is the number of rows. Both start as the
                                    // square's side.
                                    int rowSize = (int)d;

                                    int colSize = (int)d;

                                    // If one row fewer still holds at least the count, that row is
                                    // dropped. Example: for 5, 3*2=6 is not below 5, so the grid
                                    // becomes 3 wide and 2 high. For 9, 6<9, so 3 rows stay. For
                                    // 2, 2*1=2, giving 2x1.
                                    int blank = rowSize * (colSize - 1);

                                    if (!(blank < cameraCountAndCreatedViewPart))
                                    {
                                        colSize--;
                                    }

                                    // The grid may have more cells than entries. Paint labels the
                                    // extra cells as empty.
                                    layoutRects = new Rectangle[rowSize * colSize];

                                    // Tiles are laid out in a 1000x750 reference space, which is
                                    // the default that LayoutRectsInFormCordinates assumes.
                                    // Example: a 3x2 grid gives w=333 and h=375.
                                    int w = 1000 / rowSize;

                                    int h = 750 / colSize;

                                    int curPos = 0;

                                    // x walks the rows and y walks the columns, so cells are
                                    // stored left to right, row by row. This matches the indexes
                                    // into CurrentDisplayedCameras used by Paint and by the hit
                                    // tests.
                                    for (int x = 0; x < colSize; x++)
                                    {
                                        for (int y = 0; y < rowSize; y++)
                                        {
                                            Point p = new Point(y * w, x * h);

                                            Size s = new Size(w, h);

                                            // When a tile would be taller than wide, its height is
                                            // cut to the width, and tiles in the first row move
                                            // down by half of extraSpace. Example: 2 entries give
                                            // w=500 and h=750, so the tiles become 500x500 and
                                            // extraSpace=250 puts them at y=125, centring the
                                            // single row in 750.
                                            if (h > w)
                                            {
                                                int extraSpace = (colSize * h - w * colSize);
                                                s.Height = w;
                                                if (x == 0)
                                                {
                                                    p.Y = p.Y + extraSpace / 2;
                                                }
                                            }

                                            Rectangle r = new Rectangle(p, s);

                                            layoutRects[curPos] = r;

                                            curPos++;
                                        }
                                    }
                                }
                                else
                                {
                                    layoutRects = new Rectangle[0];
                                }

                            }
                            else
                            {
                                // Custom-layout rectangles are used as they are, in the 1600x900
                                // space.
                                useMivaTorCustomLayout = true;
                                layoutRects = layout.Rectangles;
                            }
                        }

                        // While the preview is on, each rebuild restarts the stream request for a
                        // SmartRC display.
                        if (disp.IsSmartRC == true)
                        {
                            if (showPreview == true)
                                getScreenShotPreview();
                        }


                    }
                }
            }
            catch (Exception ) { }

            // Repaints even when the rebuild threw, so the previous or partial state is what gets
            // shown.
            _PanelLayoutPreview.Refresh();

            isUpdating = false;
        }


        /// <summary>
        /// Scales every layout rectangle from its reference space into _layoutSize pixels by
        /// dividing by the reference-to-rectangle ratio. It requires layoutRects to be non-null,
        /// and an empty array gives an empty result. X and Y values of 0 map straight to 0.
        /// </summary>
        Rectangle[] LayoutRectsInFormCordinates
        {
            get
            {
                Rectangle[] ret = new Rectangle[this.layoutRects.Length];

                if (this.layoutRects.Length != 0)
                {
                    // The default 1000x750 space matches the computed grid. A Smart_X_Display with
                    // a system view but without IsSmartRC also stays here.
                    double layoutWidth = 1000;
                    double layoutHeight = 750;

                    if (currentDisplayType == Monitor.DisplayType.Immix || currentDisplayType == Monitor.DisplayType.Secondary)
                    {
                        /* Grr hardcoded!! */
                        layoutWidth = 1000;
                        layoutHeight = 1000;
                    }
                    else if (currentDisplayType == Monitor.DisplayType.Smart_X_Display && useMivaTorCustomLayout == true)
                    {
                        // Pure sick code, but we dont have a better solution right now...
                        layoutWidth = 1600;
                        layoutHeight = 900;
                    }
                    else if (currentDisplayType == Monitor.DisplayType.Smart_X_Display && (_Monitor as X_Display).IsSmartRC == true && _Monitor.CurrentDisplayedSystemMonitorView != null)
                    {
                        // A SmartRC display showing a system view uses the same 1000x1000 space as
                        // Immix.
                        layoutWidth = 1000;
                        layoutHeight = 1000;
                    }

                    for (int i = 0; i < this.layoutRects.Length; i++)
                    {
                        // Example: with _layoutSize 320x179 and rectangle (500,0,500,750) in
                        // 1000x750, the width is 320/(1000/500)=160, the height is
                        // 179/(750/750)=179, and x is 160. The tile becomes (160,0,160,179).
                        double ratioWidth = layoutWidth / layoutRects[i].Width;
                        double width = this._layoutSize.Width / ratioWidth;

                        double ratioHeight = layoutHeight / layoutRects[i].Height;
                        double height = this._layoutSize.Height / ratioHeight;

                        double ratioX = 1;
                        double x = 0;

                        if (this.layoutRects[i].X != 0)
                        {
                            ratioX = layoutWidth / layoutRects[i].X;
                            x = this._layoutSize.Width / ratioX;
                        }

                        double ratioY = 1;
                        double y = 0;

                        if (this.layoutRects[i].Y != 0)
                        {
                            ratioY = layoutHeight / layoutRects[i].Y;
                            y = this._layoutSize.Height / ratioY;
                        }

                        // Truncation to int can leave one-pixel gaps between neighbouring tiles.
                        Point loc = new Point((int)x, (int)y);
                        Size s = new Size((int)width, (int)height);

                        ret[i] = new Rectangle(loc, s);
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Draws one of three modes while holding a lock on the monitor. The live frame is drawn
        /// when the preview is on and a frame exists. Otherwise tiles are drawn when layoutRects is
        /// set and the monitor is initialized, authorized and not the matrix type. In the remaining
        /// cases the status message is drawn line by line.
        /// </summary>
        private void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            lock (_Monitor)
            {
                string fontName = "Arial";

                Font textFont = new Font(fontName, 8, FontStyle.Regular);

                Graphics gWall = e.Graphics;

                // Frame mode: the view-name strip, a border, and the frame stretched over the
                // form's size minus a one-pixel margin and the name strip.
                if (showPreview == true && bgImage != null)
                {
                    gWall.FillRectangle(Brushes.WhiteSmoke, 0, _layoutSize.Height, _PanelLayoutPreview.Width, _PanelLayoutPreview.Height - _layoutSize.Height);

                    gWall.DrawString(_Monitor.CurrentDisplayedViewName,
                                textFont,
                                Brushes.Black,
                                new PointF(5, _layoutSize.Height));

                    gWall.DrawRectangle(new Pen(Brushes.WhiteSmoke, 3), 1, 1, this._PanelLayoutPreview.Width - 3, this._PanelLayoutPreview.Height - nameHeight - 2);

                    gWall.DrawImage(bgImage, 1, 1,
                                          this.Width - 2, this.Height - 2 - nameHeight);
                }
                else
                {
                    Font textFont2 = new Font(fontName, 7, FontStyle.Regular);
                    Font textFontEmpty = new Font(fontName, 8, FontStyle.Bold);
                    Font textFontBig = new Font(fontName, 10, FontStyle.Bold);

                    // The name strip is drawn only when the view has a non-empty name.
                    if (_Monitor.CurrentDisplayedViewName != null && !_Monitor.CurrentDisplayedViewName.Equals(""))
                    {
                        gWall.FillRectangle(Brushes.WhiteSmoke, 0, _layoutSize.Height, _PanelLayoutPreview.Width, _PanelLayoutPreview.Height - _layoutSize.Height);

                        gWall.DrawString(_Monitor.CurrentDisplayedViewName,
                                    textFont,
                                    Brushes.Black,
                                    new PointF(5, _layoutSize.Height));
                    }

                    gWall.DrawRectangle(new Pen(Brushes.WhiteSmoke, 3), 1, 1, this._PanelLayoutPreview.Width - 3, this._PanelLayoutPreview.Height - nameHeight - 2);

                    if (layoutRects != null && _Monitor.Initialized == true && _Monitor.IsNotAuthorized == false && _Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
                    {
                        if (layoutRects.Length != 0)
                        {
                            // Tile i is labelled from CurrentDisplayedCameras[i]. Tiles past the
                            // end of that list get the red empty text at the bottom of this loop.
                            Rectangle[] rects = LayoutRectsInFormCordinates;

                            for (int i = 0; i < rects.Length; i++)
                            {
                                gWall.DrawRectangle(Pens.White, rects[i]);
                                if (i < _Monitor.CurrentDisplayedCameras.Count)
                                {
                                    string labelName2 = "";
                                    string presetName = "";
                                    string camName = "???";

                                    // Exact type checks: each entry is handled as a preset camera,
                                    // a carousel, a special view or a plain string. Any other type
                                    // gets only the tile outline.
                                    if (_Monitor.CurrentDisplayedCameras[i].GetType() == typeof(MapPresetCam))
                                    {
                                        try
                                        {
                                            string camFullname = "";
                                            // The camera's display name comes from the
                                            // configuration by its GUID. If the camera is not
                                            // found, the name stays empty.
                                            Item camItem = Configuration.Instance.GetItem((_Monitor.CurrentDisplayedCameras[i] as MapPresetCam).CameraGuid, Kind.Camera);
                                            if (camItem != null)
                                            {
                                                camFullname = camItem.Name;
                                            }

                                            // The hotspot match is made by name: the 14x14 icon
                                            // sits 17 pixels left of the tile's right edge and 3
                                            // pixels down.
                                            if (ControllerManagerExtension.Instance.GetHotspotCamera() != null)
                                            {
                                                if (ControllerManagerExtension.Instance.GetHotspotCamera().Name.Equals(camFullname))
                                                {
                                                    gWall.DrawImage(_HotspotImage, new RectangleF(rects[i].X + rects[i].Width - 17, rects[i].Y + 3, 14, 14));
                                                }
                                            }

                                            // Text up to and including the first "]" becomes the
                                            // preset name, and the rest after one more character
                                            // becomes the camera name. Example: "[P1] Door" gives
                                            // indexFind 4, the preset "[P1]" and the camera
                                            // "Door". Without a "]", indexFind is 0 and the whole
                                            // name is used.
                                            int indexFind = camFullname.IndexOf("]") + 1;

                                            if (indexFind > 0)
                                            {
                                                presetName = camFullname.Substring(0, indexFind);
                                                camName = camFullname.Substring(indexFind + 1,
                                                                                camFullname.Length - indexFind - 1);
                                            }
                                            else
                                            {
                                                camName = camFullname;
                                            }
                                        }
                                        catch (Exception) { }

                                        labelName2 = camName;

                                        // About 5 pixels are budgeted per character. Example: a
                                        // 60-pixel-wide tile keeps 12 characters and appends "..".
                                        if (presetName.Length * 5 > rects[i].Size.Width)
                                        {
                                            presetName = presetName.Substring(0, rects[i].Size.Width / 5);
                                            presetName += "..";
                                        }

                                        if (labelName2.Length * 5 > rects[i].Size.Width)
                                        {
                                            labelName2 = labelName2.Substring(0, rects[i].Size.Width / 5);
                                            labelName2 += "..";
                                        }

                                        // Live entries show "Live". Otherwise the play time is
                                        // shown with half of PlaybackLoopTime after integer
                                        // division by 1000 and by 2, so 20000 shows as "+- 10
                                        // Sec.".
                                        if ((_Monitor.CurrentDisplayedCameras[i] as MapPresetCam).IsLiveView == true)
                                        {
                                            labelName2 += "\nLive";
                                        }
                                        else
                                        {
                                            labelName2 += "\nPlayback loop:\n" +
                                                          ((_Monitor.CurrentDisplayedCameras[i] as MapPresetCam).PlayTime).ToString() +
                                                          "\n+- " +
                                                          ((_Monitor.CurrentDisplayedCameras[i] as MapPresetCam).PlaybackLoopTime/1000/2).ToString() + " Sec.";
                                        }

                                        gWall.DrawString(presetName,
                                                 textFont2,
                                                 Brushes.White,
                                                 new PointF(rects[i].Location.X + 2,
                                                             rects[i].Location.Y + 10));

                                        gWall.DrawString(labelName2,
                                                         textFont2,
                                                         Brushes.White,
                                                         new PointF(rects[i].Location.X + 2,
                                                                    (rects[i].Location.Y + 25)));

                                    }
                                    else if (_Monitor.CurrentDisplayedCameras[i].GetType() == typeof(CarrousselViewItem))
                                    {
                                        // Carousel tiles list each item's camera name on its own
                                        // line, each cut to the tile width. An item whose lookup
                                        // throws is skipped.
                                        presetName = "Carroussel: ";

                                        CarrousselViewItem cvi = _Monitor.CurrentDisplayedCameras[i] as CarrousselViewItem;

                                        foreach (CarrousselItem ci in cvi.CarrousselItems)
                                        {
                                            try
                                            {
                                                string camFullname = "";

                                                Item camItem =
                                                Configuration.Instance.GetItem(ci.CamId, Kind.Camera);

                                                if (camItem != null)
                                                {
                                                    camFullname = camItem.Name;
                                                }

                                                if (camFullname.Length * 5 > rects[i].Size.Width)
                                                {
                                                    camFullname = camFullname.Substring(0, rects[i].Size.Width / 5);
                                                    camFullname += "..";
                                                }
                                                labelName2 += camFullname + "\n";
                                            }
                                            catch (Exception) { }
                                        }

                                        gWall.DrawString(presetName,
                                                textFont2,
                                                Brushes.White,
                                                new PointF(rects[i].Location.X + 2,
                                                            rects[i].Location.Y + 10));

                                        gWall.DrawString(labelName2,
                                                         textFont2,
                                                         Brushes.White,
                                                         new PointF(rects[i].Location.X + 2,
                                                                    (rects[i].Location.Y + 25)));
                                    }
                                    else if (_Monitor.CurrentDisplayedCameras[i].GetType() == typeof(SpecialViewItem))
                                    {
                                        presetName = "Special view: ";

                                        SpecialViewItem svi = _Monitor.CurrentDisplayedCameras[i] as SpecialViewItem;

                                        string text = "\n" + svi.Label.LabelText;

                                        if (!svi.WebSiteUrl.Equals(string.Empty))
                                        {
                                            string url = svi.WebSiteUrl;

                                            if (!url.StartsWith("http://"))
                                            {
                                                url = "http://" + url;
                                            }

                                            text = "\n\n" + url;
                                        }

                                        labelName2 += text + "\n";

                                        gWall.DrawString(presetName,
                                                        textFontEmpty,
                                                        Brushes.White,
                                                        new PointF(rects[i].Location.X + 2,
                                                                    rects[i].Location.Y + 10));

                                        gWall.DrawString(labelName2,
                                                         textFontEmpty,
                                                         Brushes.White,
                                                         new PointF(rects[i].Location.X + 2,
                                                                    (rects[i].Location.Y + 30)));
                                    }
                                    else if (_Monitor.CurrentDisplayedCameras[i].GetType() == typeof(string))
                                    {
                                        // Plain string entries are drawn as they are, except the
                                        // literal "Empty", which becomes the localized empty text
                                        // in red.
                                        presetName = _Monitor.CurrentDisplayedCameras[i].ToString();

                                        if (presetName.Equals("Empty"))
                                        {
                                            gWall.DrawString(MapContentControlResources.Empty,
                                                             textFontEmpty,
                                                             Brushes.Red,
                                                             new PointF(rects[i].Location.X + 10,
                                                                        rects[i].Location.Y + 10));
                                        }
                                        else
                                        {
                                            gWall.DrawString(presetName,
                                                             textFontEmpty,
                                                             Brushes.White,
                                                             new PointF(rects[i].Location.X + 2,
                                                                        rects[i].Location.Y + 10));
                                        }
                                    }
                                }
                                else
                                {
                                    // A tile with no matching entry in CurrentDisplayedCameras.
                                    gWall.DrawString(MapContentControlResources.Empty,
                                                     textFontEmpty,
                                                     Brushes.Red,
                                                     new PointF(rects[i].Location.X + 10,
                                                                rects[i].Location.Y + 10));
                                }
                            }

                        }
                        else
                        {
                            // There are layout rectangles to use but none were produced, so the
                            // monitor name and the no-cameras text are drawn near the vertical
                            // middle, above a 23-pixel bottom strip.
                            int yCordinatePt = (this.Height / 2) - 20;

                            gWall.DrawString(_Monitor.Name,
                                        textFontBig,
                                        Brushes.WhiteSmoke,
                                        new PointF(20, yCordinatePt));
                            gWall.DrawString(MapContentControlResources.MonitorPrevLblNoCamerasToShow,
                                textFontBig,
                                Brushes.WhiteSmoke,
                                new PointF(20, yCordinatePt + 25));

                            gWall.FillRectangle(Brushes.WhiteSmoke, 0, this.Height - 23, this.Width, 23);

                            gWall.DrawString("", //Label
                                                textFont,
                                                Brushes.Black,
                                                new PointF(5, _layoutSize.Height));

                            gWall.DrawRectangle(new Pen(Brushes.WhiteSmoke, 3), 1, 1, this._PanelLayoutPreview.Width - 3, this._PanelLayoutPreview.Height - nameHeight - 2);
                        }


                    }
                    else
                    {

                        // Status mode: lines are 25 pixels apart in orange-red, and the first line
                        // is raised by 20 pixels per two lines. Example: 3 lines on a 200-pixel
                        // form start at 100-1*20=80 and are drawn at 80, 105 and 130.
                        if (_Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
                        {
                            string[] parts = _Monitor.StatusMessage.Split(new string[] { "\n" }, StringSplitOptions.None);
                            int startYPos = this.Height / 2 - (parts.Length / 2) * 20;

                            for (int i = 0; i < parts.Length; i++)
                            {
                                int yPos = startYPos + i * 25;
                                gWall.DrawString(parts[i],
                                                textFontBig,
                                                Brushes.OrangeRed,
                                                new PointF(20, (yPos)));
                            }

                            gWall.FillRectangle(Brushes.WhiteSmoke, 0, this.Height - 23, this.Width, 23);

                            gWall.DrawString("", //Label
                                                textFont,
                                                Brushes.Black,
                                                new PointF(5, _layoutSize.Height));

                            gWall.DrawRectangle(new Pen(Brushes.WhiteSmoke, 3), 1, 1, this._PanelLayoutPreview.Width - 3, this._PanelLayoutPreview.Height - nameHeight - 2);

                        }
                        else
                        {
                            // The matrix type shows its camera list in the smaller font at
                            // 12-pixel spacing. Example: 5 lines on a 200-pixel form start at
                            // 100-2*12=76.
                            string[] parts = _Monitor.StatusMessage.Split(new string[] { "\n" }, StringSplitOptions.None);
                            int startYPos = this.Height / 2 - (parts.Length / 2) * 12;

                            for (int i = 0; i < parts.Length; i++)
                            {
                                int yPos = startYPos + i * 12;
                                gWall.DrawString(parts[i],
                                                textFont2,
                                                Brushes.WhiteSmoke,
                                                new PointF(20, (yPos)));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first scaled tile containing the point (in picture-box client
        /// coordinates), or -1 when no tile contains it. The index refers to layoutRects, which the
        /// callers use as an index into CurrentDisplayedCameras.
        /// </summary>
        private int getScreenIndexOfPointInLayout(Point acutalPoint)
        {
            int ret = -1;
            Rectangle[] rects = LayoutRectsInFormCordinates;
            for (int i = 0; i < rects.Length; i++)
            {
                if (rects[i].Contains(acutalPoint))
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Leaving the picture box for one of the buttons on top of it also raises MouseLeave. The
        /// screen-coordinate Bounds check starts the hide timer only when the cursor is really
        /// outside the form.
        /// </summary>
        private void _PanelLayoutPreview_MouseLeave(object sender, EventArgs e)
        {
            if (!Bounds.Contains(Cursor.Position))
            {
                unvisibleTimer.Start();
            }
        }

        /// <summary>
        /// Fires once: the timer is stopped before hiding. Hiding raises VisibleChanged, which
        /// stops the stream.
        /// </summary>
        private void unvisibleTimer_Tick(object sender, EventArgs e)
        {
            unvisibleTimer.Stop();
            Visible = false;
        }


        private void _PanelLayoutPreview_DragLeave(object sender, EventArgs e)
        {

        }

        // This will only work for cameras via GUID drop from cameric list !!!
        private void _PanelLayoutPreview_DragDrop(object sender, DragEventArgs e)
        {
            // Converts the drop point from screen to client coordinates and finds the tile under
            // it. It accepts a GUID string or a device-id list whose first format name matches,
            // and collects the cameras that exist in the configuration. For a Smart_X_Display,
            // only the first camera is sent, together with the tile index. Text that is not a GUID
            // makes Guid.Parse throw, and the catch ends the drop with no effect.
            if (_Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
            {
                Point p = PointToClient(new Point(e.X, e.Y));

                int i = getScreenIndexOfPointInLayout(p);

                string[] formats = e.Data.GetFormats();

                e.Effect = DragDropEffects.None;

                try
                {
                    if (e.Data.GetDataPresent(typeof(Guid)))
                    {
                    }
                    else if (formats[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList") ||
                              e.Data.GetDataPresent(DataFormats.StringFormat))
                    {
                        List<Item> draggedCameraItems = new List<Item>();
                        List<object> createdCameraItems = new List<object>(); //To be compliant with device restart


                        if (e.Data.GetDataPresent(DataFormats.StringFormat))
                        {
                            string data = (string)e.Data.GetData(DataFormats.StringFormat);
                            Guid camID = Guid.Parse(data);

                            Item camItem = Configuration.Instance.GetItem(camID, Kind.Camera);

                            if (camItem != null)
                            {
                                draggedCameraItems.Add(camItem);
                                createdCameraItems.Add(new MapPresetCam(camID, "", 100, Color.Black, true, DateTime.MinValue, 0));
                            }
                        }
                        else
                        {
                            object data = e.Data.GetData(formats[0]);

                            System.Collections.IEnumerable o2 =
                                             (data as System.Collections.IEnumerable);

                            // The device list is enumerated as GUIDs. The cameras are looked up
                            // one at a time, and unknown ids are dropped.
                            foreach (Guid item in o2)
                            {
                                Item camItem = Configuration.Instance.GetItem(item, Kind.Camera);
                                if (camItem != null)
                                {
                                    draggedCameraItems.Add(camItem);
                                    createdCameraItems.Add(new MapPresetCam(item, "", 100, Color.Black, true, DateTime.MinValue, 0));
                                }
                            }
                        }

                        if (draggedCameraItems.Count > 0)
                        {
                            Monitor mon = _Monitor;

                            if (mon.Type == Monitor.DisplayType.Smart_X_Display)
                            {
                                //If screen index is outside, then get next index / or the last one (extend view)
                                if (i == -1 || i > _Monitor.CurrentDisplayedCameras.Count)
                                {
                                    // Asks the display to create a view for inserting, and then
                                    // targets tile 0. The reply string is not used.
                                    string result =
                                    ((mon as X_Display)
                                        .sendCreateViewToInsertCommand(1));

                                    i = 0;
                                }

                                List<object[]> items = new List<object[]>();

                                // Each command entry is a pair of the camera's ObjectId and the
                                // target tile index.
                                items.Add(new object[] { draggedCameraItems[0].FQID.ObjectId, i });

                                string result1 =
                                ((mon as X_Display)
                                    .sendActivateLiveCameraInsertCommand(items));

                            }

                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Accepting every effect here is what lets DragDrop fire for any dragged data. DragDrop
        /// decides later what it can use.
        /// </summary>
        private void _PanelLayoutPreview_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.All;
        }

        public event EventHandler HotspotChangedEvent;

        /// <summary>
        /// A left click on a tile holding a preset camera makes that camera the hotspot, repaints,
        /// and selects the Smart Client view item with the same name. A right click is forwarded as
        /// "rightclick" when forwarding is on. Clicks do nothing when there are no tiles or the
        /// monitor is the matrix type.
        /// </summary>
        private void _PanelLayoutPreview_MouseClick(object sender, MouseEventArgs e)
        {
            if (layoutRects != null && layoutRects.Length != 0)
            {
                if (_Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        Point p = e.Location;

                        int index = getScreenIndexOfPointInLayout(p);

                        if (index > -1 && index < _Monitor.CurrentDisplayedCameras.Count)
                        {
                            try
                            {
                                // The entry is cast with "as", so a tile holding anything but a
                                // MapPresetCam ends in the catch below without changing the
                                // hotspot.
                                Guid camFQID = (_Monitor.CurrentDisplayedCameras[index] as MapPresetCam).CameraGuid;
                                Item camItem = Configuration.Instance.GetItem(camFQID, Kind.Camera);

                                if (camItem != null)
                                {

                                    ControllerManagerExtension.Instance.updateHotspot(camItem);
                                    _PanelLayoutPreview.Refresh();

                                    // i counts the position in the selected view item names. The
                                    // first name equal to the camera's name becomes the
                                    // LayoutIndex of the select message, and the method returns
                                    // after sending it.
                                    int i = 0;
                                    foreach (string name in ControllerManagerExtension.Instance.GetSelectedViewItemNames())
                                    {
                                        if (name.Equals(camItem.Name))
                                        {
                                            VideoOS.Platform.Messaging.SetSelectedViewItemData message = new VideoOS.Platform.Messaging.SetSelectedViewItemData();
                                            message.LayoutIndex = i;
                                            message.MoveCommand = "Index";
                                            EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message("SmartClient.SetSelectedViewItemCommand", message));

                                            return;
                                        }

                                        i++;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        if (_Monitor.GetType() == typeof(X_Display))
                        {
                            if (sendMouseAndKeyboard == true)
                            {
                                X_Display disp = _Monitor as X_Display;

                                if (disp.IsSmartRC == true)
                                {
                                    if (e.Y < (this.Height - nameHeight))
                                    {
                                        // Positions are sent as percentages of the form width and
                                        // of the height above the name strip. Example: on 320x200
                                        // with nameHeight 21, a click at (160,90) sends 50 and
                                        // about 50.3. Clicks inside the name strip are not sent.
                                        float xp = ((100.0f / this.Width) * (float)e.X);
                                        float yp = ((100.0f / (this.Height - (float)nameHeight)) * ((float)e.Y));


                                        disp.sendControlMouse("rightclick", xp, yp);
                                    }
                                }
                            }
                        }
                    }
                }

                // Taking focus keeps keyboard events flowing to this form while forwarding is on.
                if (sendMouseAndKeyboard == true)
                {
                    _PanelLayoutPreview.Focus();
                }
            }
        }

        /// <summary>
        /// A left double-click on a tile that has an entry asks a SmartRC display to toggle full
        /// screen for that tile index.
        /// </summary>
        private void _PanelLayoutPreview_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (layoutRects != null && layoutRects.Length != 0)
            {
                if (_Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        Point p = e.Location;

                        int index = getScreenIndexOfPointInLayout(p);

                        if (index > -1 && index < _Monitor.CurrentDisplayedCameras.Count)
                        {
                            if (_Monitor.GetType() == typeof(X_Display))
                            {
                                X_Display disp = _Monitor as X_Display;

                                if (disp.IsSmartRC == true)
                                {
                                    disp.sendRpcCommandToggleFullscreenItem(index);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends "leftup" with percentage coordinates. Unlike the click handler, this does not
        /// depend on there being any tiles.
        /// </summary>
        private void _PanelLayoutPreview_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (_Monitor.GetType() == typeof(X_Display))
                {
                    X_Display disp = _Monitor as X_Display;

                    if (disp.IsSmartRC == true)
                    {
                        if (sendMouseAndKeyboard == true)
                        {
                            if (e.Y < (this.Height - nameHeight))
                            {
                                float xp = ((100.0f / this.Width) * (float)e.X);
                                float yp = ((100.0f / (this.Height - (float)nameHeight)) * ((float)e.Y));


                                disp.sendControlMouse("leftup", xp, yp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends "leftdown" with the same percentage mapping as MouseUp, so a press and its release
        /// share one coordinate space.
        /// </summary>
        private void _PanelLayoutPreview_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (_Monitor.GetType() == typeof(X_Display))
                {
                    X_Display disp = _Monitor as X_Display;

                    if (disp.IsSmartRC == true)
                    {
                        if (sendMouseAndKeyboard == true)
                        {
                            if (e.Y < (this.Height - nameHeight))
                            {
                                float xp = ((100.0f / this.Width) * (float)e.X);
                                float yp = ((100.0f / (this.Height - (float)nameHeight)) * ((float)e.Y));

                                disp.sendControlMouse("leftdown", xp, yp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the picture box on every move while forwarding is on, then sends the pointer
        /// position as percentages, excluding the name strip.
        /// </summary>
        private void _PanelLayoutPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                X_Display disp = _Monitor as X_Display;

                if (disp.IsSmartRC == true)
                {
                    if (sendMouseAndKeyboard == true)
                    {
                        _PanelLayoutPreview.Focus();

                        if (e.Y < (this.Height - nameHeight))
                        {
                            float xp = ((100.0f / this.Width) * (float)e.X);
                            float yp = ((100.0f / (this.Height - (float)nameHeight)) * (float)e.Y);

                            disp.sendControlMouse("mouseposition",
                                                    xp, yp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wheel events send the raw Delta as the first value (120 per notch on a standard wheel)
        /// and 0 as the second. They are not percentages.
        /// </summary>
        private void _PanelLayoutPreview_Scroll(object sender, MouseEventArgs e)
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                X_Display disp = _Monitor as X_Display;

                if (disp.IsSmartRC == true)
                {
                    if (sendMouseAndKeyboard == true)
                    {
                        float delta = e.Delta;

                        disp.sendControlMouse("scroll",
                                                delta, 0.0f);
                    }
                }
            }
        }

        /// <summary>
        /// Also wired to the preview and size buttons, so hovering over them cancels a pending
        /// hide.
        /// </summary>
        private void _PanelLayoutPreview_MouseEnter(object sender, EventArgs e)
        {
            if (sendMouseAndKeyboard == true)
            {
                _PanelLayoutPreview.Focus();
            }
            unvisibleTimer.Stop();
        }


        /// <summary>
        /// Hiding stops any stream. Showing re-evaluates the button rules from the constructor
        /// against the monitor's current state and raises the buttons above the picture box that
        /// fills the form.
        /// </summary>
        private void MonitorToolTipForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
            {
                if (mjpeg != null)
                {
                    mjpeg.StopStream();
                }
            }
            else
            {
                _ChkPreview.Visible = false;
                _ChkSize.Visible = false;
                _ChkMouseOn.Visible = false;

                if (_Monitor.GetType() == typeof(X_Display))
                {
                    X_Display disp = _Monitor as X_Display;

                    if (disp.IsSmartRC == true && disp.Initialized == true && disp.IsNotAuthorized == false)
                    {
                        _ChkPreview.Visible = disp.AllowRemoteView;
                        _ChkMouseOn.Visible = disp.AllowMouseControl;
                        _ChkSize.Visible = true;

                        // The picture box covers the whole form, so the buttons are brought to the
                        // front to stay visible and clickable.
                        _ChkPreview.BringToFront();
                        _ChkSize.BringToFront();
                        _ChkMouseOn.BringToFront();
                    }
                }
            }
        }

        /// <summary>
        /// Click handler of the preview button. Turning the preview on makes the form fully opaque
        /// and starts the stream. Turning it off restores 0.7 opacity and stops the stream; the
        /// last frame is kept but no longer drawn.
        /// </summary>
        private void _ChkPreview_CheckedChanged(object sender, EventArgs e)
        {
            showPreview = !showPreview;

            if (showPreview == true)
            {
                _ChkPreview.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.noprev;
                Opacity = 1.0;
                getScreenShotPreview();
            }
            else
            {
                _ChkPreview.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.prev;
                Opacity = 0.7;
                if (mjpeg != null)
                {
                    mjpeg.StopStream();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Starts or restarts the stream for an X_Display while the preview is on. An existing
        /// decoder is stopped and reused. The first call creates one and attaches the frame and
        /// error handlers. The request carries the form width, the height minus the name strip, 5
        /// frames per second and the screen index.
        /// </summary>
        private void getScreenShotPreview()
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                if (showPreview == true)
                {
                    if (mjpeg != null)
                    {
                        mjpeg.StopStream();
                    }
                    else
                    {
                        mjpeg = new MjpegDecoder();
                        mjpeg.FrameReady += mjpeg_FrameReady;
                        mjpeg.Error += mjpeg_Error;
                    }

                    string httpPart = "http://";

                    // The scheme follows the display's IsSSL flag. Credentials are passed only
                    // when UseAuthentication is set.
                    if ((_Monitor as X_Display).IsSSL == true)
                    {
                        httpPart = "https://";
                    }

                    if ((_Monitor as X_Display).UseAuthentication == true)
                    {
                        mjpeg.ParseStream(
                            new Uri(httpPart + (_Monitor as X_Display).MonitorIp + ":" +
                                                (_Monitor as X_Display).MonitorPort + "/stream?width=" +
                                                this.Width + "&heigth=" + (this.Height - nameHeight) + "&framerate=5&screenindex=" +
                                                _Monitor.SystemScreenIndex),
                                                (_Monitor as X_Display).User, (_Monitor as X_Display).Password);
                    }
                    else
                    {
                        mjpeg.ParseStream(
                           new Uri(httpPart + (_Monitor as X_Display).MonitorIp + ":" +
                                               (_Monitor as X_Display).MonitorPort + "/stream?width=" +
                                                this.Width + "&heigth=" + (this.Height - nameHeight) + "&framerate=5&screenindex=" +
                                               _Monitor.SystemScreenIndex));
                    }



                }
            }
        }

        /// <summary>
        /// Keeps the newest frame and repaints, which draws the frame when showPreview is true.
        /// </summary>
        void mjpeg_FrameReady(object sender, FrameReadyEventArgs e)
        {
            bgImage = e.Bitmap;
            _PanelLayoutPreview.Refresh();
        }

        /// <summary>
        /// Dropping the frame sends Paint back to the tile view until a new frame arrives.
        /// </summary>
        void mjpeg_Error(object sender, MjpegProcessor.ErrorEventArgs e)
        {
            bgImage = null;
        }

        /// <summary>
        /// Toggles input forwarding and shows its state through the form's cursor and the button
        /// icon.
        /// </summary>
        private void _ChkMouseOn_Click(object sender, EventArgs e)
        {
            sendMouseAndKeyboard = !sendMouseAndKeyboard;

            if (sendMouseAndKeyboard == true)
            {
                Cursor = redCursor;
                _ChkMouseOn.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.mouseon;
            }
            else
            {
                Cursor = Cursors.Default;
                _ChkMouseOn.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.mouseonoff;
            }
        }

        /// <summary>
        /// Growing moves the form up and left by its old size before doubling, so the bottom-right
        /// corner stays in place. Shrinking halves first and then moves back. Example: 320x200 at
        /// (500,400) becomes 640x400 at (180,200), and both end at (820,600). LocationChanged may
        /// then clamp a negative position.
        /// </summary>
        private void _ChkSize_CheckedChanged(object sender, EventArgs e)
        {
            if (previewSize == 0)
            {
                this.Location = new Point(this.Location.X - this.Width, this.Location.Y - this.Height);

                this.Width = (this.Width) * 2;
                this.Height = (this.Height) * 2;

                _ChkSize.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.smaller;

                previewSize = 1;
            }
            else
            {
                this.Width = this.Width / 2;
                this.Height = this.Height / 2;

                this.Location = new Point(this.Location.X + this.Width, this.Location.Y + this.Height);
                _ChkSize.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.bigger;

                previewSize = 0;
            }

            // The tile area and the stream size follow the new dimensions, so the stream is
            // requested again at the new resolution.
            _layoutSize = new Size(this.Width, this.Height - nameHeight);

            getScreenShotPreview();

            Refresh();
        }

        /// <summary>
        /// Keeps the form's top-left corner at or above 0 on both axes. Setting Location raises
        /// this event again, and on that pass nothing changes.
        /// </summary>
        private void MonitorToolTipForm_LocationChanged(object sender, EventArgs e)
        {
            if (this.Location.X < 0)
            {
                this.Location = new Point(0, this.Location.Y);
            }

            if (this.Location.Y < 0)
            {
                this.Location = new Point(this.Location.X, 0);
            }
        }


        /// <summary>
        /// Arrow keys are normally used for dialog navigation and do not reach KeyDown. While
        /// forwarding to a SmartRC X_Display is on, they are taken here, sent as "keydown" with the
        /// char code "none", and marked as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                if (sendMouseAndKeyboard == true)
                {

                    if ((keyData == Keys.Up) || (keyData == Keys.Down) || (keyData == Keys.Left) || (keyData == Keys.Right))
                    {
                        X_Display disp = _Monitor as X_Display;

                        if (disp.IsSmartRC == true)
                        {

                            KeysConverter kc = new KeysConverter();
                            string keyCode = kc.ConvertToInvariantString(keyData);
                            string char_code = "none";

                            disp.sendControlKeyboard("keydown", keyCode, char_code);

                            return true;    // indicate that you handled this keystroke
                        }
                    }
                }
            }

            // Call the base class
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before its controls. The key's invariant name
        /// and its numeric code are sent as "keydown", and the key is marked handled so local
        /// controls ignore it.
        /// </summary>
        private void MonitorToolTipForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                if (sendMouseAndKeyboard == true)
                {

                    X_Display disp = _Monitor as X_Display;

                    if (disp.IsSmartRC == true)
                    {

                        KeysConverter kc = new KeysConverter();
                        string keyCode = kc.ConvertToInvariantString(e.KeyValue);
                        string char_code = e.KeyValue.ToString();

                        disp.sendControlKeyboard("keydown", keyCode, char_code);

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors KeyDown with "keyup", so the display receives a release for each forwarded press
        /// that reaches the form.
        /// </summary>
        private void MonitorToolTipForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (_Monitor.GetType() == typeof(X_Display))
            {
                if (sendMouseAndKeyboard == true)
                {
                    X_Display disp = _Monitor as X_Display;

                    if (disp.IsSmartRC == true)
                    {
                        KeysConverter kc = new KeysConverter();
                        string keyCode = kc.ConvertToInvariantString(e.KeyValue);
                        string char_code = e.KeyValue.ToString();

                        disp.sendControlKeyboard("keyup", keyCode, char_code);

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the hide timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless 320x200 form at 0.7 opacity with a manual start position and no
        /// taskbar entry. The picture box fills it, three 20-pixel buttons are anchored to the
        /// bottom-right corner, and a 1000-millisecond hide timer is added. KeyPreview is enabled
        /// so key forwarding works from any child control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.unvisibleTimer = new System.Windows.Forms.Timer(this.components);
            this._ChkSize = new System.Windows.Forms.Button();
            this._ChkPreview = new System.Windows.Forms.Button();
            this._PanelLayoutPreview = new System.Windows.Forms.PictureBox();
            this._ChkMouseOn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._PanelLayoutPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // unvisibleTimer
            // 
            this.unvisibleTimer.Interval = 1000;
            this.unvisibleTimer.Tick += new System.EventHandler(this.unvisibleTimer_Tick);
            // 
            // _ChkSize
            // 
            this._ChkSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._ChkSize.BackColor = System.Drawing.Color.Transparent;
            this._ChkSize.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.bigger;
            this._ChkSize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._ChkSize.Location = new System.Drawing.Point(299, 179);
            this._ChkSize.Name = "_ChkSize";
            this._ChkSize.Size = new System.Drawing.Size(20, 20);
            this._ChkSize.TabIndex = 1;
            this._ChkSize.TabStop = false;
            this._ChkSize.UseVisualStyleBackColor = false;
            this._ChkSize.Click += new System.EventHandler(this._ChkSize_CheckedChanged);
            this._ChkSize.MouseEnter += new System.EventHandler(this._PanelLayoutPreview_MouseEnter);
            // 
            // _ChkPreview
            // 
            this._ChkPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._ChkPreview.BackColor = System.Drawing.Color.Transparent;
            this._ChkPreview.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.prev;
            this._ChkPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._ChkPreview.Location = new System.Drawing.Point(273, 179);
            this._ChkPreview.Name = "_ChkPreview";
            this._ChkPreview.Size = new System.Drawing.Size(20, 20);
            this._ChkPreview.TabIndex = 0;
            this._ChkPreview.TabStop = false;
            this._ChkPreview.UseVisualStyleBackColor = false;
            this._ChkPreview.Click += new System.EventHandler(this._ChkPreview_CheckedChanged);
            this._ChkPreview.MouseEnter += new System.EventHandler(this._PanelLayoutPreview_MouseEnter);
            // 
            // _PanelLayoutPreview
            // 
            this._PanelLayoutPreview.BackColor = System.Drawing.Color.Black;
            this._PanelLayoutPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this._PanelLayoutPreview.Location = new System.Drawing.Point(0, 0);
            this._PanelLayoutPreview.Name = "_PanelLayoutPreview";
            this._PanelLayoutPreview.Size = new System.Drawing.Size(320, 200);
            this._PanelLayoutPreview.TabIndex = 0;
            this._PanelLayoutPreview.TabStop = false;
            this._PanelLayoutPreview.Paint += new System.Windows.Forms.PaintEventHandler(this._PanelLayoutPreview_Paint);
            this._PanelLayoutPreview.MouseClick += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_MouseClick);
            this._PanelLayoutPreview.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_MouseDoubleClick);
            this._PanelLayoutPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_MouseDown);
            this._PanelLayoutPreview.MouseEnter += new System.EventHandler(this._PanelLayoutPreview_MouseEnter);
            this._PanelLayoutPreview.MouseLeave += new System.EventHandler(this._PanelLayoutPreview_MouseLeave);
            this._PanelLayoutPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_MouseMove);
            this._PanelLayoutPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_MouseUp);
            this._PanelLayoutPreview.MouseWheel += new System.Windows.Forms.MouseEventHandler(this._PanelLayoutPreview_Scroll);
            this._PanelLayoutPreview.AllowDrop = true;
            this._PanelLayoutPreview.DragEnter += new System.Windows.Forms.DragEventHandler(this._PanelLayoutPreview_DragEnter);
            this._PanelLayoutPreview.DragDrop += new System.Windows.Forms.DragEventHandler(this._PanelLayoutPreview_DragDrop);
            this._PanelLayoutPreview.DragLeave += new System.EventHandler(this._PanelLayoutPreview_DragLeave);
            // 
            // _ChkMouseOn
            // 
            this._ChkMouseOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._ChkMouseOn.BackColor = System.Drawing.Color.Transparent;
            this._ChkMouseOn.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.mouseonoff;
            this._ChkMouseOn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._ChkMouseOn.Location = new System.Drawing.Point(247, 179);
            this._ChkMouseOn.Name = "_ChkMouseOn";
            this._ChkMouseOn.Size = new System.Drawing.Size(20, 20);
            this._ChkMouseOn.TabIndex = 2;
            this._ChkMouseOn.TabStop = false;
            this._ChkMouseOn.UseVisualStyleBackColor = false;
            this._ChkMouseOn.Click += new System.EventHandler(this._ChkMouseOn_Click);
            // 
            // MonitorToolTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 200);
            this.Controls.Add(this._ChkMouseOn);
            this.Controls.Add(this._ChkSize);
            this.Controls.Add(this._ChkPreview);
            this.Controls.Add(this._PanelLayoutPreview);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorToolTipForm";
            this.Opacity = 0.7;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ER_MonitorToolTipForm";
            this.LocationChanged += new System.EventHandler(this.MonitorToolTipForm_LocationChanged);
            this.VisibleChanged += new System.EventHandler(this.MonitorToolTipForm_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MonitorToolTipForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MonitorToolTipForm_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this._PanelLayoutPreview)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
