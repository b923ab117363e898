/*
 * Describes a display slot that shows only a label, with a background color, a border color and an
 * optional background image. The image is loaded lazily from BackImageUrl, and the layout string
 * maps to a WinForms ImageLayout. dispose frees the loaded bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.UI.ViewerControls
{
    public class EmptyLabelViewer
    {
        int displayIndex;
        CustomLabel label;
        Bitmap backImage;

        public CustomLabel Label { get { return label; } set { label = value; } }

        Color backcolor = Color.Black;
        Color bordercolor = Color.LightGray;

        String backImageLayout = ImageLayout.Center.ToString();
        String backImageUrl = "";

        /// <summary>
        /// The label text goes through CustomLabel, so the hidden-label marker yields an empty 0x0
        /// label.
        /// </summary>
        public EmptyLabelViewer(int index, String labelText)
        {
            this.label = new CustomLabel(labelText);
            this.displayIndex = index;
        }

        public int DisplayIndex { get { return displayIndex; } set { displayIndex = value; } }
        public Color Backcolor { get { return backcolor; } set { backcolor = value; } }
        public Color Bordercolor { get { return bordercolor; } set { bordercolor = value; } }
        public Bitmap BackImage
        {
            get
            {
                // The bitmap is loaded from backImageUrl on the first read and then cached.
                // Changing BackImageUrl later has no effect until dispose clears the bitmap or the
                // setter replaces it.
                if (backImage == null)
                {
                    backImage = new Bitmap(backImageUrl, false);
                }
                return backImage;
            }
            set
            {
                backImage = value;
            }
        }

        public String BackImageUrl { get { return backImageUrl; } set { backImageUrl = value; } }
        public String BackImageLayoutString { get { return backImageLayout; } set { backImageLayout = value; } }

        public ImageLayout BackImageLayout
        {
            // Center,None,Stretch,Tile,Zoom
            get
            {
                // Names are matched case-insensitively, and Center or any unrecognised string
                // falls through to ImageLayout.Center.
                if(backImageLayout.ToLower().Equals(ImageLayout.None.ToString().ToLower()))
                {
                    return ImageLayout.None;
                }
                else if (backImageLayout.ToLower().Equals(ImageLayout.Stretch.ToString().ToLower()))
                {
                    return ImageLayout.Stretch;
                }
                else if (backImageLayout.ToLower().Equals(ImageLayout.Tile.ToString().ToLower()))
                {
                    return ImageLayout.Tile;
                }
                else if (backImageLayout.ToLower().Equals(ImageLayout.Zoom.ToString().ToLower()))
                {
                    return ImageLayout.Zoom;
                }
                return ImageLayout.Center;
            } 
        }

        internal void dispose()
        {
            // Nulling the field after Dispose makes the next BackImage read load the file again,
            // instead of returning a disposed bitmap.
            if (backImage != null)
            {
                backImage.Dispose();
                backImage = null;
            }
        }

    }
}
