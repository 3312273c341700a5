/*
 * Decides which image file extensions are accepted, with one switch per format that callers can
 * toggle. A new filter accepts BMP, JPG, GIF and PNG but not TIFF, and the class is marked
 * Serializable.
 */
using System;
using System.Windows;

namespace ImageComparerLib
{
    [Serializable]
    public class ImageFilter
    {
        const string bmp = ".bmp";
        const string jpg = ".jpg";
        const string jpeg = ".jpeg";
        const string gif = ".gif";
        const string png = ".png";
        const string tiff = ".tiff";
        const string tif = ".tif";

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

        /// <summary>
        /// Expects the extension with its leading dot, as FileInfo.Extension gives it; an extension
        /// of a switched-off format returns false.
        /// </summary>
        public bool IsValid(string extension)
        {
            // Matching ignores case, so ".JPG" is accepted, and JPG and TIFF also take ".jpeg" and
            // ".tif".
            extension = extension.ToLowerInvariant();
            if (BMP && bmp == extension) return true;
            if (JPG && (jpg == extension || jpeg == extension)) return true;
            if (GIF && gif == extension) return true;
            if (PNG && png == extension) return true;
            if (TIFF && (tiff == extension || tif == extension)) return true;
            return false;
        }
    }
}
