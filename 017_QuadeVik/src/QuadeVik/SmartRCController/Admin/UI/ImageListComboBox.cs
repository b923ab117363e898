/*
 * Provides a combo box that draws an icon from its image list beside each entry's text, and the
 * entry type that carries that text, an image index and a layout tag. Entries of any other type
 * still show as plain text through the fallback path.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using QuadeVik.SmartRCController.ControlItems.Layout;

namespace QuadeVik.SmartRCController.Admin.UI
{
    internal class ImageComboBox : ComboBox
    {
        private ImageList imageList;
        public System.Windows.Forms.ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        public ImageComboBox()
        {
            // Owner drawing with a fixed height makes OnDrawItem paint every entry.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();

            ImageComboBoxItem item;
            
            // The image list must be set before any entry is drawn, since its size is read outside
            // the try block.
            Size imageSize = imageList.ImageSize;
            Rectangle bounds = ea.Bounds;
            try
            {
                item = (ImageComboBoxItem)Items[ea.Index];
                // An index of -1 means no icon, so the text starts at the left edge; otherwise the
                // text is shifted right by the image width, e.g. 16 pixels for 16x16 images.
                if (item.ImageIndex != -1)
                {
                    imageList.Draw(ea.Graphics, bounds.Left, bounds.Top, item.ImageIndex);
                    ea.Graphics.DrawString(item.Text, ea.Font, new SolidBrush(ea.ForeColor), bounds.Left + imageSize.Width, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(item.Text, ea.Font, new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
                }
            }
            catch
            {
                // Reached when an entry is not an ImageComboBoxItem or the index is -1, which is
                // the edit area rather than a list entry; the first case draws ToString, the
                // second the control's current text.
                if (ea.Index != -1)
                {
                    ea.Graphics.DrawString(Items[ea.Index].ToString(), ea.Font, new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(this.Text, ea.Font, new SolidBrush(ea.ForeColor), bounds.Left, bounds.Top);
                }
            }

            base.OnDrawItem(ea);
        }
    }

    internal class ImageComboBoxItem
    {
        private string _text;
        private int _imageIndex;


        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }

        public CustomViewLayout Tag
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to empty text and no icon.
        /// </summary>
        public ImageComboBoxItem() : this("") { }

        public ImageComboBoxItem(string text) : this(text, -1) { }

        public ImageComboBoxItem(string text, int imageIndex)
        {
            _text = text;
            _imageIndex = imageIndex;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
