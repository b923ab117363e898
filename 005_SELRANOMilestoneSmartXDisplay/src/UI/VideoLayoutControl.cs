using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
using VideoOS.Platform.Client;

namespace SELRANO.Milestone.SmartXDisplay.UI
{
    /// <summary>
    /// The wall: one tile panel per rectangle of a CustomLayout, whose rectangles lie in a
    /// 1000 x 750 space scaled to the control. Each viewer goes into the tile its view item's
    /// DisplayIndex names; label and html items are drawn in their tile in place of the video,
    /// and camera labels lie over the video.
    /// </summary>
    public class VideoLayoutControl : UserControl
    {
        const double LAYOUT_WIDTH = 1000;
        const double LAYOUT_HEIGHT = 750;

        bool useDualStream;
        bool otherStreamForRule;
        int lessThanXCams;
        int widerThanXPercent;

        CustomLayout customLayout;
        List<Panel> tiles = new List<Panel>();

        public event MouseEventHandler OnMouseClicked;

        /// <summary>
        /// With useDualStream a camera gets its default stream when the wall shows fewer than
        /// lessThanXCams cameras or its tile is wider than widerThanXPercent of the wall, and its
        /// second stream otherwise; otherStreamForRule swaps the two.
        /// </summary>
        public VideoLayoutControl(bool useDualStream, bool otherStreamForRule, int lessThanXCams, int widerThanXPercent)
        {
            this.useDualStream = useDualStream;
            this.otherStreamForRule = otherStreamForRule;
            this.lessThanXCams = lessThanXCams;
            this.widerThanXPercent = widerThanXPercent;
            MouseClick += fireMouseClicked;
        }

        /// <summary>
        /// Every layout (a new size, a tile docked or undocked by double-click) puts the undocked
        /// tiles back on their rectangles.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            reorderViewers();
        }

        void fireMouseClicked(object sender, MouseEventArgs e)
        {
            if (OnMouseClicked != null)
            {
                OnMouseClicked(sender, e);
            }
        }

        /// <summary>
        /// Drops the old tiles and makes one per rectangle of the layout; without a layout the
        /// tiles come from the auto calculated layout for viewItemCount items.
        /// </summary>
        public void createControlBase(CustomLayout layout, int viewItemCount)
        {
            // the old tiles go with the old layout: each removal lays out the tiles still there
            foreach (Panel tile in tiles)
            {
                Controls.Remove(tile);
                tile.Dispose();
            }
            tiles.Clear();
            customLayout = layout ?? CustomLayout.getAutoCalculatedLayout(viewItemCount);
            foreach (Rectangle rectangle in customLayout.Rectangles)
            {
                Panel tile = new Panel();
                tile.BackColor = Color.Black;
                tile.Padding = new Padding(1);
                tile.MouseClick += fireMouseClicked;
                tile.DockChanged += tile_DockChanged;
                tiles.Add(tile);
                Controls.Add(tile);
            }
        }

        /// <summary>
        /// A tile back from maximised (Dock None) keeps the docked size on screen under Mono,
        /// which only resets the stored bounds; a bounds change makes it take its place again.
        /// </summary>
        void tile_DockChanged(object sender, EventArgs e)
        {
            Panel tile = sender as Panel;
            if (tile.Dock == DockStyle.None)
            {
                tile.Width = tile.Width + 1;
                reorderViewers();
            }
        }

        /// <summary>
        /// Scales each undocked tile to its rectangle in the control's current size.
        /// </summary>
        public void reorderViewers()
        {
            if (customLayout == null)
            {
                return;
            }
            for (int i = 0; i < tiles.Count; i++)
            {
                Rectangle r = customLayout.Rectangles[i];
                if (tiles[i].Dock == DockStyle.None)
                {
                    int x = (int)(r.X * Width / LAYOUT_WIDTH);
                    int y = (int)(r.Y * Height / LAYOUT_HEIGHT);
                    tiles[i].Bounds = new Rectangle(x, y, (int)((r.X + r.Width) * Width / LAYOUT_WIDTH) - x, (int)((r.Y + r.Height) * Height / LAYOUT_HEIGHT) - y);
                }
            }
        }

        /// <summary>
        /// Puts each viewer (its Tag is the view item) into its tile. An index outside the layout
        /// falls back to the viewer's place in the list; viewers beyond the tiles stay out.
        /// </summary>
        public void addImageViewerControls(List<Control> viewers)
        {
            int cameraCount = 0;
            foreach (Control viewer in viewers)
            {
                if (viewer.Tag is CameraViewer || viewer.Tag is CarrousselViewer)
                {
                    cameraCount++;
                }
            }
            for (int i = 0; i < viewers.Count; i++)
            {
                ImageViewerControl viewer = viewers[i] as ImageViewerControl;
                int index = displayIndexOf(viewer.Tag, i);
                if (index < 0 || index >= tiles.Count)
                {
                    index = i;
                }
                if (index >= tiles.Count)
                {
                    continue;
                }
                Panel tile = tiles[index];
                tile.Controls.Add(viewer);
                if (viewer.Tag is CameraViewer)
                {
                    CameraViewer cameraViewer = viewer.Tag as CameraViewer;
                    bool rule = cameraCount < lessThanXCams || customLayout.Rectangles[index].Width * 100 > widerThanXPercent * LAYOUT_WIDTH;
                    cameraViewer.DefaultStream = !useDualStream || (rule != otherStreamForRule);
                    addCaption(tile, cameraViewer.Label);
                }
                else if (viewer.Tag is EmptyLabelViewer)
                {
                    viewer.Visible = false;
                    tile.Controls.Add(createLabelTile(viewer.Tag as EmptyLabelViewer));
                }
                else if (viewer.Tag is HtmlViewer)
                {
                    viewer.Visible = false;
                    try
                    {
                        (viewer.Tag as HtmlViewer).initWebBrowser(tile);
                    }
                    catch (Exception)
                    {
                        // no web browser on this system: the tile stays empty
                    }
                }
            }
        }

        int displayIndexOf(object viewItem, int fallback)
        {
            if (viewItem is CameraViewer) return (viewItem as CameraViewer).DisplayIndex;
            if (viewItem is EmptyLabelViewer) return (viewItem as EmptyLabelViewer).DisplayIndex;
            if (viewItem is HtmlViewer) return (viewItem as HtmlViewer).DisplayIndex;
            return fallback;
        }

        Control createLabelTile(EmptyLabelViewer labelViewer)
        {
            Panel labelTile = new Panel();
            labelTile.Dock = DockStyle.Fill;
            labelTile.BackColor = labelViewer.Backcolor;
            if (!labelViewer.BackImageUrl.Equals(string.Empty))
            {
                try
                {
                    labelTile.BackgroundImage = labelViewer.BackImage;
                    labelTile.BackgroundImageLayout = labelViewer.BackImageLayout;
                }
                catch (Exception)
                {
                    // image not readable: the back colour stays
                }
            }
            labelTile.Paint += (sender, e) =>
            {
                using (Pen border = new Pen(labelViewer.Bordercolor, 2))
                {
                    e.Graphics.DrawRectangle(border, 1, 1, labelTile.Width - 2, labelTile.Height - 2);
                }
            };
            labelTile.Resize += (sender, e) => labelTile.Invalidate();
            addCaption(labelTile, labelViewer.Label);
            return labelTile;
        }

        void addCaption(Control parent, CustomLabel customLabel)
        {
            if (customLabel == null || customLabel.LabelText.Equals(string.Empty))
            {
                return;
            }
            Label caption = new Label();
            caption.Text = customLabel.LabelText;
            caption.Location = customLabel.LabelPosition;
            caption.Size = customLabel.LabelSize;
            caption.ForeColor = customLabel.Forcolor;
            caption.BackColor = customLabel.LabelBackcolor;
            caption.Font = new Font(customLabel.FontType, customLabel.FontSize, customLabel.FontStyle, GraphicsUnit.Pixel);
            parent.Controls.Add(caption);
            caption.BringToFront();
        }
    }
}
