/*
 * Holds one matched pair of image files with their similarity percentage and pixel sizes, and
 * turns each file into a displayable image source on request. Reading OImage or DImage also fills
 * the matching OInfo or DInfo caption, so each caption stays null until its image property has
 * been read at least once.
 */
using System;
using System.IO;
using System.Windows.Media;

namespace ImageComparerLib
{
    public class ResultImageModel
    {
        /// <summary>
        ///  Already existing image when duplicate is found
        /// </summary>
        public FileInfo OriginalImage
        {
            get;
            set;
        }
        /// <summary>
        /// New image which is duplicate against the original
        /// </summary>
        public FileInfo DuplicateImage
        {
            get;
            set;
        }
        /// <summary>
        /// Percentage of similarity between the images
        /// </summary>
        public byte Similarity
        {
            get;
            set;
        }
        public uint OWidth
        {
            get;
            set;
        }
        public uint DWidth
        {
            get;
            set;
        }
        public uint OHeight
        {
            get;
            set;
        }
        public uint DHeight
        {
            get;
            set;
        }

        public ImageSource OImage
        {
            get
            {
                // A caption is rebuilt on every read. For a file with extension ".jpg", OWidth 800
                // and OHeight 600, Replace strips the dot and upper-casing gives "JPG 800x600 "
                // followed by the FormatFileSize text for the file length.
                var imgsrc = Helpers.ImageSource_FromFile(OriginalImage.FullName);
                OInfo = string.Format("{0} {1}x{2} {3}", OriginalImage.Extension.Replace(".", "").ToUpperInvariant(), OWidth, OHeight, Helpers.FormatFileSize(OriginalImage.Length));
                return imgsrc;
            }
        }
        public ImageSource DImage
        {
            get
            {
                // Mirrors OImage, using the duplicate file and the DWidth and DHeight values to
                // build DInfo.
                var imgsrc = Helpers.ImageSource_FromFile(DuplicateImage.FullName);
                DInfo = string.Format("{0} {1}x{2} {3}", DuplicateImage.Extension.Replace(".", "").ToUpperInvariant(), DWidth, DHeight, Helpers.FormatFileSize(DuplicateImage.Length));
                return imgsrc;
            }
        }

        
        public string OInfo
        {
            get;
            set;
        }


        public string DInfo
        {
            get;
            set;
        }
    }
}
