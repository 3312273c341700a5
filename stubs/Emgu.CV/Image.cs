// Stand-in for Emgu CV's Image<TColor, TDepth>, written for this project: one gray channel only,
// with just the members that src/ calls, computed from the pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public class Image<TColor, TDepth> : IDisposable where TColor : struct where TDepth : new()
    {
        /// <summary>
        /// The pixels, indexed [row, column, channel].
        /// </summary>
        public TDepth[,,] Data { get; private set; }

        private Image(TDepth[,,] data)
        {
            Data = data;
        }

        /// <summary>
        /// Converts the bitmap to 8-bit gray (0.299 R + 0.587 G + 0.114 B), reading it in one pass.
        /// </summary>
        public Image(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            BitmapData locked = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] bgra = new byte[locked.Stride * height];
            Marshal.Copy(locked.Scan0, bgra, 0, bgra.Length);
            int stride = locked.Stride;
            bitmap.UnlockBits(locked);

            byte[,,] gray = new byte[height, width, 1];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = y * stride + x * 4;
                    gray[y, x, 0] = (byte)Math.Round(0.114 * bgra[i] + 0.587 * bgra[i + 1] + 0.299 * bgra[i + 2]);
                }
            }
            Data = (TDepth[,,])(object)gray;
        }

        /// <summary>
        /// Bilinear resize, sampling at pixel centres with the edges clamped.
        /// </summary>
        public Image<TColor, TDepth> Resize(int width, int height, INTER interpolationType)
        {
            int sourceHeight = Data.GetLength(0), sourceWidth = Data.GetLength(1);
            TDepth[,,] result = new TDepth[height, width, 1];
            for (int y = 0; y < height; y++)
            {
                double sy = Math.Min(Math.Max((y + 0.5) * sourceHeight / height - 0.5, 0), sourceHeight - 1);
                int y0 = (int)sy, y1 = Math.Min(y0 + 1, sourceHeight - 1);
                double fy = sy - y0;
                for (int x = 0; x < width; x++)
                {
                    double sx = Math.Min(Math.Max((x + 0.5) * sourceWidth / width - 0.5, 0), sourceWidth - 1);
                    int x0 = (int)sx, x1 = Math.Min(x0 + 1, sourceWidth - 1);
                    double fx = sx - x0;
                    double top = At(y0, x0) * (1 - fx) + At(y0, x1) * fx;
                    double bottom = At(y1, x0) * (1 - fx) + At(y1, x1) * fx;
                    result[y, x, 0] = FromDouble(top * (1 - fy) + bottom * fy);
                }
            }
            return new Image<TColor, TDepth>(result);
        }

        /// <summary>
        /// For each place the template fits, the normalised correlation coefficient of the template
        /// and the image under it: 1 for the same picture, -1 for its negative, 0 where either side
        /// has no variance.
        /// </summary>
        public Image<TColor, float> MatchTemplate(Image<TColor, TDepth> template, TM_TYPE method)
        {
            int th = template.Data.GetLength(0), tw = template.Data.GetLength(1);
            int rows = Data.GetLength(0) - th + 1, cols = Data.GetLength(1) - tw + 1;
            if (rows < 1 || cols < 1)
                throw new ArgumentException("The template is larger than the image.");

            double templMean = template.Mean(0, 0, th, tw);
            float[,,] result = new float[rows, cols, 1];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    double imageMean = Mean(y, x, th, tw);
                    double cross = 0, templSquares = 0, imageSquares = 0;
                    for (int ty = 0; ty < th; ty++)
                    {
                        for (int tx = 0; tx < tw; tx++)
                        {
                            double t = template.At(ty, tx) - templMean;
                            double i = At(y + ty, x + tx) - imageMean;
                            cross += t * i;
                            templSquares += t * t;
                            imageSquares += i * i;
                        }
                    }
                    double norm = Math.Sqrt(templSquares * imageSquares);
                    result[y, x, 0] = norm == 0 ? 0 : (float)(cross / norm);
                }
            }
            return new Image<TColor, float>(result);
        }

        /// <summary>
        /// Drops the pixels; Data is null afterwards.
        /// </summary>
        public void Dispose()
        {
            Data = null;
        }

        private double Mean(int top, int left, int height, int width)
        {
            double sum = 0;
            for (int y = top; y < top + height; y++)
                for (int x = left; x < left + width; x++)
                    sum += At(y, x);
            return sum / (height * width);
        }

        private double At(int y, int x)
        {
            return Convert.ToDouble(Data[y, x, 0]);
        }

        private static TDepth FromDouble(double value)
        {
            if (typeof(TDepth) == typeof(byte))
                value = Math.Min(Math.Max(Math.Round(value), 0), 255);
            return (TDepth)Convert.ChangeType(value, typeof(TDepth));
        }
    }
}
