/*
 * Holds a named custom view layout made of an id, an icon and an array of rectangles, with
 * ToString returning the name so list controls display it. Two static helpers turn an Image into a
 * base64 string and back, so an icon can be kept as text.
 */
using System;
using System.Drawing;
using System.IO;

namespace QuadeVik.AbstractItem.SmartRC
{
    public class CustomViewLayout
    {
        /// <summary>
        /// The constructor and setter keep the caller's array reference, so later changes to that
        /// array show up here.
        /// </summary>
        private Rectangle[] rectangles;
        private Guid customId = Guid.Empty;
        private string name = String.Empty;
        private Image _icon;

        public CustomViewLayout(Guid customId, Image icon, string name, Rectangle[] rectangles)
        {
            this.customId = customId;
            this.name = name;
            this.rectangles = rectangles;
            _icon = icon;
        }
        public Guid CustomId
        {
            get
            {
                return customId;
            }
            set
            {
                customId = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public Rectangle[] Rectangles
        {
            get
            {
                return rectangles;
            }
            set
            {
                rectangles = value;
            }
        }
        public Image Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// ImageConverter turns the image into bytes, which are base64 encoded with a line break
        /// every 76 characters; a null image yields null rather than an empty string.
        /// </summary>
        public static string GetStringFromImage(Image image)
        {
            if (image != null)
            {
                ImageConverter converter = new ImageConverter();
                return Convert.ToBase64String((byte[])converter.ConvertTo(image, typeof(byte[])), Base64FormattingOptions.InsertLineBreaks);
            }
            return null;
        }

        /// <summary>
        /// Throws when the input is null or not valid base64. The stream is left open for the
        /// lifetime of the image, since GDI+ can need the
        /// stream to stay open.
        /// </summary>
        public static Image Base64ToImage(string base64String)
        {
            // FromBase64String skips whitespace, so the line breaks GetStringFromImage inserts do
            // not stop a round trip.
            byte[] imageBytes = Convert.FromBase64String(base64String);
            var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            // true tells GDI+ to apply any color management data embedded in the image.
            Image image = Image.FromStream(ms, true);
            return image;
        }
    }
}
