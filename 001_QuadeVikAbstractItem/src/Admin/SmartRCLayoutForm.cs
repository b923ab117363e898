/*
 * Lets the user pick one of the management server's view layouts and give each tile a camera slot,
 * or none, producing a SmartRCLayout. On load, layouts are read from every layout group's
 * definition XML, sorted by tile count and put in the combo box. Choosing a layout resizes the
 * per-tile array repTypeInLayout and redraws the preview panel. Dragging a colored camera label
 * onto a tile stores a live entry at that tile's index, and the button on an assigned tile
 * switches it between live and a playback loop that takes the two seconds boxes. SmartRCLayoutItem
 * reads the result after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using QuadeVik.AbstractItem.SmartRC;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;

namespace QuadeVik.AbstractItem.Admin
{
    public partial class SmartRCLayoutForm : Form
    {
        public SmartRCLayoutForm()
        {
            InitializeComponent();
            _TxtLayoutName.Text = "New Layout Preset";
        }

        // "Copy" Constructor 
        public SmartRCLayoutForm(SmartRCLayout layout)
        {
            // Kept so that Load can restore the name and tile assignments from it, and so that
            // SmartRCLayoutItem writes the edits back into this same object instead of creating a
            // new one.
            _RcLayoutItem = layout;
            InitializeComponent();
        }

        private void SmartRCLayoutForm_Load(object sender, EventArgs e)
        {
            var layoutItems = getLayoutList();
            // Orders layouts by ascending tile count, so a 1-tile layout is listed before a 4-tile
            // one.
            layoutItems.Sort(delegate(CustomViewLayout a, CustomViewLayout b) { return a.Rectangles.Length.CompareTo(b.Rectangles.Length); });

            _CmbLayoutSelection.Items.AddRange(layoutItems.ToArray());

            if (_RcLayoutItem != null)
            {
                _TxtLayoutName.Text = _RcLayoutItem.RCLayoutName;
                // Set before any item is selected so that SelectedIndexChanged takes its resize
                // branch and keeps the stored assignments instead of resetting every tile to
                // empty.
                repTypeInLayout = _RcLayoutItem.ViewItemsDefintion;

                // Matches the stored layout by CustomId. If none matches, nothing is selected,
                // selectedViewLayout stays null, the preview stays blank and the property keeps
                // the old LayoutId and rectangles.
                foreach (CustomViewLayout item in _CmbLayoutSelection.Items)
                {
                    if (item.CustomId.Equals(_RcLayoutItem.LayoutId))
                    {
                        _CmbLayoutSelection.SelectedItem = item;
                        return;
                    }
                }
            }
            else
            {
                // Selecting index 0 raises SelectedIndexChanged, which creates an all-empty
                // assignment array for the first layout.
                _CmbLayoutSelection.SelectedIndex = 0;
            }
        }

        public SmartRCLayout SmartRCLayoutItem
        {
            // Reading this property changes the object passed to the copy constructor, so it
            // should be read once the dialog has returned OK.
            get
            {
                // "Copy" Constructor Handling
                if (_RcLayoutItem != null)
                {
                    _RcLayoutItem.RCLayoutName = _TxtLayoutName.Text;
                    if (selectedViewLayout != null)
                    {
                        _RcLayoutItem.LayoutId = selectedViewLayout.CustomId;
                        _RcLayoutItem.LayoutRectangles = selectedViewLayout.Rectangles;
                    }
                    _RcLayoutItem.ViewItemsDefintion = repTypeInLayout;
                    return _RcLayoutItem;
                }

                // A new preset gets a fresh Guid. This path needs a layout to have been selected,
                // because selectedViewLayout is dereferenced.
                return new SmartRCLayout(_TxtLayoutName.Text, Guid.NewGuid(), selectedViewLayout.CustomId, selectedViewLayout.Rectangles, repTypeInLayout, false);
            }
        }

        CustomViewLayout selectedViewLayout = null;
        /// <summary>
        /// Holds one entry per tile, index-aligned with selectedViewLayout.Rectangles. Entries can
        /// be null after switching to a layout with more tiles.
        /// </summary>
        ViewItemRepType[] repTypeInLayout = null;
        SmartRCLayout _RcLayoutItem;

        /// <summary>
        /// Builds the choice list from each layout's DefinitionXml: a ViewLayout root with a base64
        /// ViewLayoutIcon and ViewItems/ViewItem nodes holding Position X/Y and Size Width/Height.
        /// Any layout whose XML does not load, lacks one of these nodes or has a non-integer value
        /// raises an exception and is left out of the list.
        /// </summary>
        private List<CustomViewLayout> getLayoutList()
        {
            List<CustomViewLayout> list = new List<CustomViewLayout>();

            ManagementServer mgs = new ManagementServer(EnvironmentManager.Instance.MasterSite.ServerId);
            LayoutGroupFolder layoutGroupFolder = mgs.LayoutGroupFolder;
            foreach (LayoutGroup lg in layoutGroupFolder.LayoutGroups)
            {
                LayoutGroup.LayoutGroupItemFolder lf = lg.LayoutFolder;
                foreach (Layout l in lf.Layouts)
                {
                    try
                    {
                        string configXML = (l as IConfigurationChildItem).GetProperty("DefinitionXml");
                        XmlDocument configXmlDoc = new XmlDocument();
                        configXmlDoc.LoadXml(configXML);
                        XmlNode layout = configXmlDoc.SelectSingleNode("ViewLayout");

                        Image layoutImage = CustomViewLayout.Base64ToImage(layout.SelectSingleNode("ViewLayoutIcon").InnerText);

                        XmlNodeList rectangles = layout.SelectSingleNode("ViewItems").SelectNodes("ViewItem");

                        List<Rectangle> r = new List<Rectangle>();

                        foreach (XmlNode rect in rectangles)
                        {
                            // These values are in the layout's 0–1000 coordinate space, which
                            // convertRectangle later scales to the panel.
                            int x = int.Parse(rect.SelectSingleNode("Position").SelectSingleNode("X").InnerText);
                            int y = int.Parse(rect.SelectSingleNode("Position").SelectSingleNode("Y").InnerText);
                            int width = int.Parse(rect.SelectSingleNode("Size").SelectSingleNode("Width").InnerText);
                            int height = int.Parse(rect.SelectSingleNode("Size").SelectSingleNode("Height").InnerText);
                            r.Add(new Rectangle(x, y, width, height));
                        }

                        // The layout Id parsed as a Guid becomes CustomId, which Load matches
                        // against a saved preset's LayoutId.
                        CustomViewLayout c = new CustomViewLayout(new Guid(l.Id), layoutImage, (l as IConfigurationChildItem).Name, r.ToArray());
                        list.Add(c);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return list;
        }

        private void _CmbLayoutSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedViewLayout = _CmbLayoutSelection.SelectedItem as CustomViewLayout;

            if (repTypeInLayout == null)
            {
                // First selection for a new preset: every tile starts as camera -1 (empty) in live
                // mode.
                repTypeInLayout = new ViewItemRepType[selectedViewLayout.Rectangles.Length];
                for (int i = 0; i < repTypeInLayout.Length; i++)
                {
                    repTypeInLayout[i] = new ViewItemRepType(-1, RepTypeMode.live);
                }
            }
            else
            {
                // Assignments carry over by tile index. Going from 4 tiles to 2 keeps entries 0
                // and 1. Going from 2 to 4 leaves entries 2 and 3 null, which paint black with no
                // button.
                ViewItemRepType[] newLayout = new ViewItemRepType[selectedViewLayout.Rectangles.Length];
                for (int i = 0; i < repTypeInLayout.Length; i++)
                {
                    if (i >= newLayout.Length)
                        break;
                    newLayout[i] = repTypeInLayout[i];
                }
                repTypeInLayout = newLayout;
            }

            updatePreview();
        }

        private void _PanelPreview_Paint(object sender, PaintEventArgs e)
        {
            // Draws on the first paint only and then unsubscribes. Later redraws happen only
            // through explicit updatePreview calls.
            updatePreview();
            _PanelPreview.Paint -= _PanelPreview_Paint;
        }

        /// <summary>
        /// Redraws the whole preview through CreateGraphics and rebuilds the mode buttons from
        /// scratch, so every change to repTypeInLayout or its entries must be followed by a call
        /// here.
        /// </summary>
        private void updatePreview()
        {
            try
            {
                if (selectedViewLayout != null)
                {
                    using (Graphics g = _PanelPreview.CreateGraphics())
                    {
                        g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, _PanelPreview.Width - 2, _PanelPreview.Height - 2);
                        using (Pen p = new Pen(Color.White, 2))
                        {
                            g.DrawRectangle(p, 0, 0, _PanelPreview.Width - 2, _PanelPreview.Height - 2);

                            // Removes the previous buttons before new ones are added for the
                            // current assignments.
                            _PanelPreview.Controls.Clear();
                            for (int index = 0; index < selectedViewLayout.Rectangles.Length; index++)
                            {
                                RectangleF r = convertRectangle(selectedViewLayout.Rectangles[index], new Size(_PanelPreview.Width, _PanelPreview.Height));
                                Color c = Color.Black;
                                if (repTypeInLayout[index] != null)
                                {
                                    // Colors match the BackColor of the designer label whose Tag
                                    // holds the same index. Every index of 5 or more shows green,
                                    // like the "Camera 6+" label.
                                    switch (repTypeInLayout[index].CameraIndex)
                                    {
                                        case -1:
                                            c = Color.Black;
                                            break;
                                        case 0:
                                            c = Color.Gold;
                                            break;
                                        case 1:
                                            c = Color.Sienna;
                                            break;
                                        case 2:
                                            c = Color.MediumSeaGreen;
                                            break;
                                        case 3:
                                            c = Color.Turquoise;
                                            break;
                                        case 4:
                                            c = Color.PaleGreen;
                                            break;
                                        default:
                                            c = Color.Green;
                                            break;
                                    }
                                }
                                using (Brush b = new SolidBrush(c))
                                {
                                    g.FillRectangle(b, r.X, r.Y, r.Width, r.Height);
                                }
                                g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);

                                // Only tiles with a camera (index 0 or more) get a mode button.
                                // Empty and null tiles stay plain.
                                if (repTypeInLayout[index] != null && repTypeInLayout[index].CameraIndex >= 0)
                                {
                                    if (repTypeInLayout[index].Mode == RepTypeMode.live)
                                    {
                                        // The button shows the tile's current mode. Clicking
                                        // "Live" runs PlayB_Click, which switches the tile to
                                        // play, and clicking "Play loop" runs LiveB_Click, which
                                        // switches it back.
                                        Button b = new Button();
                                        b.Text = "Live";
                                        b.Font = new System.Drawing.Font("Verdana", 16, FontStyle.Bold);
                                        b.Click += new EventHandler(PlayB_Click);
                                        b.Tag = repTypeInLayout[index];
                                        b.Location = new Point((int)r.X + 5, (int)r.Y + 5);
                                        b.BackColor = System.Drawing.Color.Blue;
                                        b.ForeColor = System.Drawing.Color.White;
                                        b.AutoSize = true;
                                        _PanelPreview.Controls.Add(b);
                                    }
                                    else
                                    {
                                        Button b = new Button();
                                        b.Text = "Play loop";
                                        b.Font = new System.Drawing.Font("Verdana", 16, FontStyle.Bold);
                                        b.Click += new EventHandler(LiveB_Click);
                                        b.Tag = repTypeInLayout[index];
                                        b.Location = new Point((int)r.X + 5, (int)r.Y + 5);
                                        b.BackColor = System.Drawing.Color.Tomato;
                                        b.ForeColor = System.Drawing.Color.White;
                                        b.AutoSize = true;

                                        // Shows the tile's stored pre- and after-event seconds 45
                                        // pixels below the tile's top edge, under the button.
                                        g.DrawString(repTypeInLayout[index].PreEventSeconds.ToString() + " Sec."
                                            + "  |  "
                                            + repTypeInLayout[index].AfterEventSeconds.ToString() + " Sec.",
                                            new System.Drawing.Font("Arial", 12, FontStyle.Bold),
                                            System.Drawing.Brushes.White,
                                            new PointF((int)r.X + 5, (int)r.Y + 45));

                                        _PanelPreview.Controls.Add(b);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Only the mode changes. The stored seconds stay on the entry and show again if the tile
        /// is switched back to play.
        /// </summary>
        private void LiveB_Click(object sender, EventArgs e)
        {
            (((Button)sender).Tag as ViewItemRepType).Mode = RepTypeMode.live;
            updatePreview();
        }

        /// <summary>
        /// The button's Tag is the same instance held in repTypeInLayout, so this edits the tile's
        /// entry in place. The seconds are copied at click time, so later changes to the boxes do
        /// not affect tiles already set.
        /// </summary>
        private void PlayB_Click(object sender, EventArgs e)
        {
            (((Button)sender).Tag as ViewItemRepType).Mode = RepTypeMode.play;
            (((Button)sender).Tag as ViewItemRepType).PreEventSeconds = (int)_NumPreEvent.Value;
            (((Button)sender).Tag as ViewItemRepType).AfterEventSeconds = (int)_NumAfterEvent.Value;
            updatePreview();
        }

        /// <summary>
        /// Scales a rectangle from the 1000×1000 layout space to the given size. For an 854×464
        /// panel, (500, 0, 500, 500) becomes X 427, Y 0, width 427, height 232.
        /// </summary>
        private static RectangleF convertRectangle(Rectangle rect, Size size)
        {
            RectangleF r = new RectangleF();
            float factorx = size.Width / (float)1000;
            float factory = size.Height / (float)1000;

            r.X = (int)rect.X * factorx;
            r.Y = (int)rect.Y * factory;
            r.Width = (int)rect.Width * factorx;
            r.Height = (int)rect.Height * factory;

            return r;
        }

        /// <summary>
        /// Shared by all seven camera labels. The label's Tag string, "-1" for Empty through "5"
        /// for Camera 6+, is the drag payload read back in _PanelPreview_DragDrop.
        /// </summary>
        private void _LblLive_C1_MouseDown(object sender, MouseEventArgs e)
        {
            DoDragDrop((sender as Label).Tag, DragDropEffects.Copy);
        }

        private void _PanelPreview_DragOver(object sender, DragEventArgs e)
        {
            // Accepts every drag over the panel as a copy. The payload is only checked when it is
            // dropped.
            e.Effect = DragDropEffects.Copy;
        }

        private void _PanelPreview_DragDrop(object sender, DragEventArgs e)
        {
            // Parses the label Tag back into a camera index. The new entry is always live,
            // replacing any play-loop settings the tile had, and an index of -1 clears the tile.
            ViewItemRepType r = new ViewItemRepType(Int32.Parse((string)e.Data.GetData(DataFormats.Text)), RepTypeMode.live);

            Point p = new Point(e.X, e.Y);
            // Drag event coordinates are in screen space, so they are converted to panel
            // coordinates to compare with the scaled tile rectangles.
            Point sp = _PanelPreview.PointToClient(p);

            // Returns -1 when the drop falls outside every tile, and then nothing changes.
            int position = getPositionInLayout(sp);
            if (position >= 0)
            {
                repTypeInLayout[position] = r;
                updatePreview();
            }
        }

        /// <summary>
        /// Returns the index of the first tile whose scaled rectangle contains the panel point, so
        /// where tiles overlap the earlier one in layout order wins.
        /// </summary>
        private int getPositionInLayout(Point p)
        {
            int index = 0;
            foreach (Rectangle r in selectedViewLayout.Rectangles)
            {
                if (convertRectangle(r, new Size(_PanelPreview.Width, _PanelPreview.Height)).Contains(p))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
