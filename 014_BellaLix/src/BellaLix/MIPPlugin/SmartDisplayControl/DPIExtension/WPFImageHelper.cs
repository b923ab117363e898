using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DPIExtension
{
    public static class WPFImageHelper
    {
        /// <summary>
        /// Converts a GDI+ image to a WPF image source by encoding it as PNG in memory and decoding
        /// it again. A null image gives null.
        /// </summary>
        public static ImageSource CreateImageSourceFromImage(System.Drawing.Image source)
        {
            if (source == null)
                return null;
            using (var memory = new MemoryStream())
            {
                source.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin);
                // OnLoad decodes now, so the bitmap stays usable once the stream is gone.
                return BitmapFrame.Create(memory, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
