/*
 * Holds display settings for a special view item: a label, background and border colours, a
 * background image given as a bitmap or a file name, a web address, and an image layout kept as
 * text and turned into an ImageLayout when read.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class SpecialViewItem
    {
        private CustomLabel label;
        /// <summary>
        /// Null until set. BackImageUrl is held separately, and this class never loads it into this
        /// bitmap.
        /// </summary>
        private Bitmap backImage = null;
        private Color backcolor = Color.Black;
        private Color bordercolor = Color.Black;
        /// <summary>
        /// Kept as a string, starting as "Zoom", and converted by BackImageLayout on each read.
        /// </summary>
        private string backImageLayout = ImageLayout.Zoom.ToString();
        private string backImageUrl = "xDisplay.png";
        private string webSiteUrl = "http://smart.example";

        public SpecialViewItem(string label)
        {
            this.label = new CustomLabel(label);
        }

        public CustomLabel Label
        {
            get
            {
                return label;
            }

            set
            {
                label = value;
            }
        }

        public string WebSiteUrl
        {
            get
            {
                return webSiteUrl;
            }

            set
            {
                webSiteUrl = value;
            }
        }

        public Color Backcolor
        {
            get
            {
                return backcolor;
            }

            set
            {
                backcolor = value;
            }
        }

        public Color Bordercolor
        {
            get
            {
                return bordercolor;
            }

            set
            {
                bordercolor = value;
            }
        }

        public Bitmap BackImage
        {
            get
            {
                return backImage;
            }

            set
            {
                backImage = value;
            }
        }

        public string BackImageUrl
        {
            get
            {
                return backImageUrl;
            }

            set
            {
                backImageUrl = value;
            }
        }

        public string BackImageLayoutString
        {
            get
            {
                return backImageLayout;
            }

            set
            {
                backImageLayout = value;
            }
        }

        /// <summary>
        /// Compares the stored text case-insensitively with the names None, Stretch, Tile and Zoom.
        /// Anything else, including "Center" itself or an unknown word, returns Center; "STRETCH"
        /// gives Stretch and "fit" gives Center. The text must not be null, since every check calls
        /// ToLower on it.
        /// </summary>
        public ImageLayout BackImageLayout
        {
            get
            {
                if (backImageLayout.ToLower().Equals(ImageLayout.None.ToString().ToLower()))
                    return ImageLayout.None;

                if (backImageLayout.ToLower().Equals(ImageLayout.Stretch.ToString().ToLower()))
                    return ImageLayout.Stretch;

                if (backImageLayout.ToLower().Equals(ImageLayout.Tile.ToString().ToLower()))
                    return ImageLayout.Tile;

                if (backImageLayout.ToLower().Equals(ImageLayout.Zoom.ToString().ToLower()))
                    return ImageLayout.Zoom;

                return ImageLayout.Center;
            }
        }
    }
}
