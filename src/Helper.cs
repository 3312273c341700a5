/*
 * Turns image files into small grayscale models and scores how alike two models are, alongside
 * text helpers for sizes, times, paths and long strings. AsModelImage loads a file, keeps its
 * original width and height, and shrinks a gray copy. CalculateSimilarity runs normalized template
 * matching on two models and hands the score grid to CalculateSingle or CalculateMultiple, which
 * map it to a byte from 0 to 100.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;


namespace ImageComparerLib
{
    public static class Helpers
    {
        public static string FormatFileSize(this long fileSize)
        {
            string[] sizes = new string[] { "bytes", "KB", "MB", "GB" };
            long unit = 0;
            // Exactly 1024 gives "1KB"; integer division truncates, so 1536 gives "1KB". Stops
            // at GB.
            while (fileSize >= 1024 && unit < sizes.Length - 1)
            {
                fileSize /= 1024;
                unit++;
            }
            return String.Concat(fileSize, sizes[unit]);
        }

        /// <summary>
        /// OnLoad caching reads the whole file during EndInit, so the file is not left open
        /// afterwards. Any failure, such as a missing or unreadable file, yields an empty
        /// BitmapImage instead of an exception.
        /// </summary>
        public static System.Windows.Media.ImageSource ImageSource_FromFile(string file)
        {
            try
            {
                var result = new BitmapImage();
                result.BeginInit();
                result.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                result.UriSource = new Uri("file:///" + file.Replace("\\", "/"));
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
                return result;
            }
            catch { }
            return new BitmapImage();
        }

        public static string ToElapsedString(this TimeSpan ts)
        {
            // The total hours are used, so whole days are kept: 25 hours shows as "25:00:00".
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Keeps only the last 42 characters behind a "... " prefix; for a 50-character string the
        /// kept part starts at index 8. Null, empty and short text come back unchanged.
        /// </summary>
        public static string TrimText(this string text)
        {
            int length = 42;
            if (!string.IsNullOrEmpty(text) && text.Length > length)
            {
                int start = text.Length - length;
                return string.Format("... {0}", text.Substring(start, length));
            }
            return text;
        }

        /// <summary>
        /// A path counts as its own subdirectory only when the two strings are exactly equal;
        /// otherwise each ancestor of childPath is compared to parentPath as a Uri until the root
        /// is passed.
        /// </summary>
        public static bool IsSubDirectory(this string parentPath, string childPath)
        {
            if (parentPath == childPath) return true;

            Uri parentUri = new Uri(parentPath, UriKind.RelativeOrAbsolute);
            for (DirectoryInfo dir = new DirectoryInfo(childPath).Parent; dir != null; dir = dir.Parent)
            {
                if (new Uri(dir.FullName, UriKind.RelativeOrAbsolute) == parentUri)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The original width and height are read before resizing and returned with the model; the
        /// caller owns the returned model image.
        /// </summary>
        public static System.Tuple<Image<Gray, byte>, uint, uint> AsModelImage(this System.IO.FileInfo file)
        {
            using (var img = System.Drawing.Image.FromFile(file.FullName))
            {
                uint width = (uint)img.Width;
                uint height = (uint)img.Height;

                const int newWidth = 16;
                const int newHeight = 12;

                // A 16x12 grayscale copy keeps comparisons cheap and makes models of different
                // images the same size. The full-size gray image is freed once it is shrunk.
                Image<Gray, byte> result;
                using (var gray = new Image<Gray, byte>((System.Drawing.Bitmap)img))
                {
                    result = gray.Resize(newWidth, newHeight, INTER.CV_INTER_LINEAR);
                }

                return new Tuple<Image<Gray, byte>, uint, uint>(result, width, height);
            }
        }

        /// <summary>
        /// An exception from template matching scores 0. When both models come from AsModelImage
        /// they are the same size, so the score grid is 1x1 and CalculateSingle is used.
        /// </summary>
        public static byte CalculateSimilarity(this Image<Gray, byte> basemodel, Image<Gray, byte> refmodel)
        {
            Image<Gray, float> results = null;

            try
            {
                results = basemodel.MatchTemplate(refmodel, TM_TYPE.CV_TM_CCOEFF_NORMED);
            }
            catch
            {
                return 0;
            }

            float[, ,] matches = results.Data;
            // The scores are read into matches, so the match image is freed here.
            results.Dispose();
            int lengthy = matches.GetLength(0);
            int lengthx = matches.GetLength(1);
            int count = lengthx * lengthy;

            if (count == 1) return CalculateSingle(matches);
            return CalculateMultiple(matches, count, lengthx, lengthy);
        }

        /// <summary>
        /// Averages every score in the grid as a percentage; a negative total gives 0 and an
        /// average above 0.9999 gives 100. Scores 0.5 and 0.7 average 0.6, giving 60.
        /// </summary>
        static byte CalculateMultiple(this float[,,] matches, int count, int lengthx, int lengthy)
        {
            double sum = 0;
            for (int y = 0; y < lengthy; y++)
            {
                for (int x = 0; x < lengthx; x++)
                {
                    sum += matches[y, x, 0];
                }
            }
            if (sum < 0) return 0;
            double avg = sum / count;
            double avgPct = avg * 100;
            if (avg > 0.9999) return 100;
            return (byte)avgPct;
        }

        /// <summary>
        /// Treats correlations below 0.7 as no match and stretches 0.7 to 0.9999 across 0 to 100:
        /// 0.85 gives p = 85 and m = 10 * 15 / 3 = 50.
        /// </summary>
        static byte CalculateSingle(this float[, ,] matches)
        {
            float f = matches[0, 0, 0];
            if (f <= 0) return 0;   //Different by far.
            if (f < 0.7) return 0;  //Different by far.
            if (f > 0.9999) return 100;
            double p = (f * 100);
            double m = 10 * (p - 70) / 3;
            return (byte)m;
        }
    }

    /// <summary>
    /// Pairs a file with the model and original size that AsModelImage produces for it.
    /// </summary>
    public struct Raw
    {
        public FileInfo file;
        public Image<Gray, byte> model;
        public uint width;
        public uint height;
    }
}
