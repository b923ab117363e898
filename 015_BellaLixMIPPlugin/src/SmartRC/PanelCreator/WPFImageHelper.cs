/*
 * Converts a System.Drawing image into WPF image objects by encoding it as PNG into a memory
 * stream and decoding that stream with BitmapFrame. Both methods take the same steps; one of them
 * wraps the result in an ImageBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    public static class WPFImageHelper
    {
        public static ImageBrush CreateImageBrushFromImage(System.Drawing.Image source)
        {
            ImageBrush img = new ImageBrush();
            BitmapSource myBitmapSource;

            using (var memory = new MemoryStream())
            {
                source.Save(memory, ImageFormat.Png);
                // Save leaves the stream position at the end, so it is rewound for the decoder to
                // read from the start.
                memory.Seek(0, SeekOrigin.Begin);

                // OnLoad decodes the whole image right away, so the bitmap stays valid after the
                // using block disposes the stream.
                myBitmapSource = BitmapFrame.Create(memory,
                        BitmapCreateOptions.None,
                        BitmapCacheOption.OnLoad);

            }
            img.ImageSource = myBitmapSource;
            return img;
        }
        public static ImageSource CreateImageSourceFromImage(System.Drawing.Image source)
        {
            BitmapSource myBitmapSource;

            using (var memory = new MemoryStream())
            {
                source.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin);

                // Same PNG round trip as above; OnLoad lets the stream be disposed before the
                // bitmap is returned.
                myBitmapSource = BitmapFrame.Create(memory,
                        BitmapCreateOptions.None,
                        BitmapCacheOption.OnLoad);

            }
            
            return myBitmapSource;
        }
    }
}
