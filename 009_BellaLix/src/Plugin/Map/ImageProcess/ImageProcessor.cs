using System.Drawing;
using System.Runtime.CompilerServices;

namespace BellaLix.Plugin.Map.ImageProcess
{
    internal static class ImageProcessor
    {
        /// <summary>
        /// Synchronized on a static method locks the class type, so this method and the other two
        /// helpers never run at the same time, even on different images.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public static Image mixImages(Image image_1, Image image_2, int proportion)
        {
            // The result always takes image_1's size.
            int width = image_1.Width; // Width
            int height = image_1.Height; // Height
            var matrix = new System.Drawing.Imaging.ColorMatrix();   // Transparent matrix
            var matrixinverted = new System.Drawing.Imaging.ColorMatrix();   // Reversed Transparent matrix
            Image image = new Bitmap(width, height);
            var g = Graphics.FromImage(image);  // The picture object is used as the settings to draw the page
            var fAlpha = ((float)(1 - (proportion / 100.0f)));   // the transparency
            matrix[3, 3] = fAlpha;    // set the 4th row & 4th column of the matrix as the transparency setting
            matrixinverted[3, 3] = 1 - fAlpha;    // reversed
            var arrTrans = new System.Drawing.Imaging.ImageAttributes();
            var arrTransInvert = new System.Drawing.Imaging.ImageAttributes();
            var PicPos = new Rectangle(0, 0, width, height); // the rectangle of the range of the first picture
            arrTrans.SetColorMatrix(matrix);// use the function to set the matrix from the Imageatts in order to achieve the transparency after the usage of DrawImage
            arrTransInvert.SetColorMatrix(matrixinverted);    // use the function to set the matrix from the Imageatts in order to achieve the transparency after the usage of DrawImage
            g.DrawImage(
                 image_1,
                 PicPos, 0, 0, width, height,
                 GraphicsUnit.Pixel, arrTrans);     // use the imageatts to determine every pixel's transparency, and then draw the first picture
            // image_2 is stretched to fill image_1's rectangle whatever its own size, so it must
            // be drawn after image_1 to end up on top.
            g.DrawImage(
                 image_2,
                 PicPos, 0, 0, image_2.Width, image_2.Height,
                 GraphicsUnit.Pixel, arrTransInvert); // use the imageatts to determine every pixel's transparency, and then draw the second picture
            g.Dispose();
            arrTransInvert.Dispose();
            arrTrans.Dispose();
            return image;   // return the result picture
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public static Image mixImages(Image image_1, Image image_2)
        {
            int width = image_1.Width;
            int height = image_1.Height;
            Image image = new Bitmap(width, height);
            var g = Graphics.FromImage(image);
            var PicPos = new Rectangle(0, 0, width, height);
            g.DrawImage(
                 image_1,
                 PicPos, 0, 0, width, height,
                 GraphicsUnit.Pixel);
            g.DrawImage(
                 image_2,
                 PicPos, 0, 0, image_2.Width, image_2.Height,
                 GraphicsUnit.Pixel);
            g.Dispose();
            return image;
        }

        /// <summary>
        /// Scales to fit inside size while keeping the aspect ratio. This can enlarge as well as
        /// shrink the image.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public static Image resizeImage(this Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);

            // The smaller ratio is used so that neither side exceeds the target. For example, a
            // 200x100 source with a 50x50 target gives ratios 0.25 and 0.5, so 0.25 is used and
            // the result is 50x25.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
            }
            else
            {
                nPercent = nPercentW;
            }

            // The cast truncates. If either side drops to 0, the Bitmap constructor throws
            // ArgumentException.
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            return b;
        }
    }
}
