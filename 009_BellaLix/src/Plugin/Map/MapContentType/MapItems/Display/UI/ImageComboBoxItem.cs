namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI
{
    /// <summary>
    /// An entry of ImageComboBox: its text and the index of its picture in the box's ImageList.
    /// </summary>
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

        /// <summary>
        /// ImageIndex -1 means no icon, so the row is drawn as text only.
        /// </summary>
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
