using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageComparerLib.Tests
{
    /// <summary>
    /// Draws the tests' pictures, so no image file is committed.
    /// </summary>
    static class Pictures
    {
        public const int Width = 160, Height = 120;

        public static DirectoryInfo NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        /// <summary>
        /// A light picture with a dark bar at barX, barWidth wide, and a gray disc; negative swaps light
        /// and dark.
        /// </summary>
        public static FileInfo Save(string path, int barX = 20, bool negative = false, int barWidth = 30)
        {
            using (var bitmap = new Bitmap(Width, Height))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(negative ? Color.Black : Color.White);
                g.FillRectangle(negative ? Brushes.White : Brushes.Black, barX, 10, barWidth, 100);
                g.FillEllipse(Brushes.Gray, 90, 30, 50, 50);
                var format = Path.GetExtension(path).ToLowerInvariant() == ".bmp" ? ImageFormat.Bmp : ImageFormat.Png;
                bitmap.Save(path, format);
            }
            return new FileInfo(path);
        }
    }
}
