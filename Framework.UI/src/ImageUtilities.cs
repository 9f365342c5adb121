using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Framework.UI
{
    public static class ImageUtilities
    {
        /// <summary>
        /// A copy of the image scaled by the smaller of the two ratios, so it fits inside
        /// maxWidth x maxHeight with its aspect kept.
        /// </summary>
        public static Image ScaleImageMin(Image image, int maxWidth, int maxHeight)
        {
            double ratio = Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height);
            var scaled = new Bitmap(Math.Max(1, (int)Math.Round(image.Width * ratio)), Math.Max(1, (int)Math.Round(image.Height * ratio)));
            using (Graphics graphics = Graphics.FromImage(scaled))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, scaled.Width, scaled.Height);
            }
            return scaled;
        }
    }
}
