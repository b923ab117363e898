/*
 * Builds Windows ICO data from a bitmap. ResizeImage scales the source to six square sizes, each
 * is encoded as PNG in memory, and they are written after an ICO header and one directory entry
 * per image. The other ConvertToIcon overloads only adapt file paths, streams or Image objects to
 * that core method. The Icon-returning overload reads the produced bytes back into an Icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

namespace QuadeVik.SmartRCController.SystemItems
{
    public static class ImagingHelper
    {
        /// <summary>
        /// Convert a bitmap Object to a Icon Object
        /// </summary>
        public static bool ConvertToIcon(Bitmap inputBitmap, Stream output)
        {
            if (inputBitmap == null)
                return false;

            // This order sets the order of both the directory entries and the image data. Each
            // size is written as a single byte.
            int[] sizes = new int[] { 64, 48, 32, 24, 16, 8 };
            List<MemoryStream> imageStreams = new List<MemoryStream>();

            // Generate bitmaps for all the sizes and 
            // convert them to PNG format in memory
            foreach (int size in sizes)
            {
                Bitmap newBitmap = ResizeImage(inputBitmap, size, size);
                if (newBitmap == null)
                    return false;

                // Each size is kept as its own PNG so its length is known before the directory,
                // which needs lengths and offsets, is written.
                MemoryStream memoryStream = new MemoryStream();


                newBitmap.Save(memoryStream, ImageFormat.Png);

                imageStreams.Add(memoryStream);
            }

            // Write the Icon header
            BinaryWriter iconWriter = new BinaryWriter(output);

            if (output == null || iconWriter == null)
                return false;

            // 0-1 reserved, 0
            iconWriter.Write((byte)0);
            iconWriter.Write((byte)0);

            // 2-3 image type, 1 = icon, 2 = cursor
            iconWriter.Write((short)1);

            // 4-5 number of images
            iconWriter.Write((short)sizes.Length);

            // image entry 1
            // 0 image width
            // 1 image height
            // 2 number of colors
            // 3 reserved
            // 4-5 color planes
            // 6-7 bits per pixel
            // 8-11 size of image data
            // 12-15 offset of image data

            int offset = 6 + (16 * sizes.Length);
            // The first image starts after the 6-byte header and six 16-byte entries, at 102. Each
            // later offset adds the previous PNG's length, so the 48-pixel image starts at 102
            // plus the length of the 64-pixel PNG.
            for (int i = 0; i < sizes.Length; i++)
            {
                iconWriter.Write((byte)sizes[i]);
                iconWriter.Write((byte)sizes[i]);
                iconWriter.Write((byte)0);
                iconWriter.Write((byte)0);
                // Zero color planes and 32 bits per pixel; the colors byte of 0 means no palette.
                iconWriter.Write((short)0);
                iconWriter.Write((short)32);
                iconWriter.Write((int)imageStreams[i].Length);
                iconWriter.Write(offset);
                offset += (int)imageStreams[i].Length;
            }

            // Write image data
            // png data must contain the whole png data file
            for (int i = 0; i < sizes.Length; i++)
            {
                // Image data is written in the same order as the entries, so the computed offsets
                // point at the right bytes.
                iconWriter.Write(imageStreams[i].ToArray());
                imageStreams[i].Close();
            }
            // The writer is flushed but not disposed, so output stays open. The Icon overload
            // relies on this to rewind and read it.
            iconWriter.Flush();

            return true;
        }

        public static bool ConvertToIcon(Stream input, Stream output)
        {
            return ConvertToIcon((Bitmap)Bitmap.FromStream(input), output);
        }

        public static bool ConvertToIcon(string inputPath, string outputPath)
        {
            using (FileStream input = new FileStream(inputPath, FileMode.Open))
            {
                using (FileStream output = new FileStream(outputPath, FileMode.OpenOrCreate))
                {
                    return ConvertToIcon(input, output);
                }
            }
        }

        public static bool ConvertToIcon(Image inputImage, string outputPath)
        {
            using (FileStream output = new FileStream(outputPath, FileMode.OpenOrCreate))
            {
                return ConvertToIcon(new Bitmap(inputImage), output);
            }
        }

        public static Icon ConvertToIcon(Image inputImage)
        {
            using (MemoryStream _image = new MemoryStream())
            {
                try
                {
                    // The bool result is ignored; a failure shows up as the Icon constructor
                    // throwing.
                    ConvertToIcon(new Bitmap(inputImage), _image);
                    _image.Position = 0;
                    return new Icon(_image);
                }
                catch (Exception)
                {
                    
                }
                // Any exception yields null rather than an error.
                return null;
            }
        }

        public static Bitmap ResizeImage(System.Drawing.Image image, int width, int height)
        {
            var destRect = new Rectangle(0, 0, width, height);
            // The copy is exactly width by height, so a non-square source is stretched, not
            // padded.
            var destImage = new Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy replaces pixels, alpha included, instead of blending them with the
                // empty bitmap.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // Mirrored tiling gives the bicubic filter real pixels to sample past the
                    // source edge. This avoids a faint border around the scaled image.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }
    }
}
