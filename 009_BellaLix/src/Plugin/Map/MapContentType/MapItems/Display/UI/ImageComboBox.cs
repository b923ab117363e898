using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI
{
    class ImageComboBox : ComboBox
	{
		#region Private fileds
		private ImageList imageList = null;
		#endregion

        #region Public properties
        /// <summary>
        /// ImageList of the combobox.
        /// </summary>
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }
        #endregion

        public ImageComboBox()
        {
            // Owner drawing with fixed height makes the control call OnDrawItem for every entry,
            // so pictures can be painted beside the text.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();

            ImageComboBoxItem item;

            // All entries are laid out with this one size, so images in the list must share it;
            // ImageList must be set before any item is drawn.
            Size size = imageList.ImageSize;    // Get the size of the images in the ImageList (all should be same size).
            Rectangle r = ea.Bounds;            // Get the bounds for the item.

            // Entries that are not ImageComboBoxItem fail the cast and fall through to the catch,
            // which draws their plain text.
            try
            {
                item = (ImageComboBoxItem)this.Items[ea.Index];

                if (item.ImageIndex != -1) // If the item has an image
                {
                    imageList.Draw(ea.Graphics, r.Left, r.Top, item.ImageIndex);
                    // Text starts one image width to the right so it never overlaps the picture.
                    ea.Graphics.DrawString(item.Text, ea.Font, new SolidBrush(ea.ForeColor), r.Left + size.Width, r.Top); // Text, font, color for text, x, y position.
                }
                else
                {
                    ea.Graphics.DrawString(item.Text, ea.Font, new SolidBrush(ea.ForeColor), r.Left, r.Top);
                }
            }
            catch
            {
                // Index is -1 when the edit area is drawn with no entry, so the box's own Text is
                // shown instead.
                if (ea.Index != -1) // If something is selected, else just draw the text.
                    ea.Graphics.DrawString(Items[ea.Index].ToString(), ea.Font, new SolidBrush(ea.ForeColor), r.Left, r.Top);
                else
                    ea.Graphics.DrawString(Text, ea.Font, new SolidBrush(ea.ForeColor), r.Left, r.Top);
            }

            base.OnDrawItem(ea);
        }
	}
}
