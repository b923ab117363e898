/*
 * Describes the look of a view item: a CustomLabel built from the given text, back and border
 * colors, an optional bitmap, image and website strings, and an image layout kept as text.
 * BackImageLayout maps that text to the Windows Forms ImageLayout enum each time it is read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    public class SpecialViewItem
    {
        #region --- PRIVATE VARIABLES---
        private CustomLabel label;
        /// <summary>
        /// Null means no bitmap is set; BackImageUrl is a separate string, and nothing here loads
        /// an image from it.
        /// </summary>
        private Bitmap backImage = null;
        private Color backcolor = Color.Black;
        private Color bordercolor = Color.Black;
        /// <summary>
        /// Stored as the enum name so it can be set as text; the default is the name of Zoom.
        /// </summary>
        private string backImageLayout = ImageLayout.Zoom.ToString();
        private string backImageUrl = "xDisplay.png";
        private string webSiteUrl = "http://displays.example";
        
        #endregion

        #region --- CONSTRUTOR ---
        public SpecialViewItem(string label)
        {
            // The text becomes a new CustomLabel with that class's default styling.
            this.label = new CustomLabel(label);            
        }

        #endregion

        #region --- GETTER / SETTER ---
        public CustomLabel Label { get => label; set => label = value; }

        public string WebSiteUrl { get => webSiteUrl; set => webSiteUrl = value; }

        public Color Backcolor { get => backcolor; set => backcolor = value; }

        public Color Bordercolor { get => bordercolor; set => bordercolor = value; }

        public Bitmap BackImage { get => backImage; set => backImage = value; }

        public string BackImageUrl { get => backImageUrl; set => backImageUrl = value; }

        public string BackImageLayoutString { get => backImageLayout; set => backImageLayout = value; }
        public ImageLayout BackImageLayout {
            get
            {
                // Matching ignores case: None, Stretch, Tile and Zoom map to themselves, and any
                // other text, including Center, gives Center. Examples: "STRETCH" gives Stretch
                // and "fill" gives Center. A null string makes this getter throw.
                if (backImageLayout.ToLower().Equals(ImageLayout.None.ToString().ToLower()))
                {
                    return ImageLayout.None;
                }
                else
                {
                    if (backImageLayout.ToLower().Equals(ImageLayout.Stretch.ToString().ToLower()))
                    {
                        return ImageLayout.Stretch;
                    }
                     else
                    {
                        if (backImageLayout.ToLower().Equals(ImageLayout.Tile.ToString().ToLower()))
                        {
                            return ImageLayout.Tile;
                        }
                        else
                        {
                            if (backImageLayout.ToLower().Equals(ImageLayout.Zoom.ToString().ToLower()))
                            {
                                return ImageLayout.Zoom;
                            }
                            else
                            {
                                return ImageLayout.Center;
                            }
                        }
                    }
                }
            }
          }
 
        #endregion


    }
}
