using System;
using System.Windows;

namespace ImageComparerLib
{
    [Serializable]
    public class ImageFilter
    {
        const string bmp = ".bmp";
        const string jpg = ".jpg";
        const string gif = ".gif";
        const string png = ".png";
        const string tiff = ".tiff";

        public bool BMP { get; set; }
        public bool JPG { get; set; }
        public bool GIF { get; set; }
        public bool PNG { get; set; }
        public bool TIFF { get; set; }

        public ImageFilter()
        {
            BMP = true;
            JPG = true;
            GIF = true;
            PNG = true;
            TIFF = false;
        }

        public bool IsValid(string extension)
        {
            // Matching ignores case, so ".JPG" is accepted, but ".jpeg" or ".tif" are never
            // accepted even when the flag is set.
            extension = extension.ToLowerInvariant();
            if (BMP && bmp == extension) return true;
            if (JPG && jpg == extension) return true;
            if (GIF && gif == extension) return true;
            if (PNG && png == extension) return true;
            if (TIFF && tiff == extension) return true;
            return false;
        }
    }
}
