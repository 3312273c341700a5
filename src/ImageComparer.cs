using Emgu.CV;
using Emgu.CV.Structure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;

namespace ImageComparerLib
{
    /// <summary>
    /// Holds every scanned image's grayscale model so each new file is compared against all files
    /// seen before; call Reset before a new scan.
    /// </summary>
    public class ImageComparer
    {
        private List<Raw> models;
        public Stopwatch watch;
        private uint duplicatefilecount;
        /// <summary>
        /// The image files scanned so far, only valid during compare operation
        /// </summary>
        public uint ScannedtFileCount
        {
            get
            {
                return this.scannedfilecount;
            }
        }
        /// <summary>
        /// Number of duplicate files found so far, only valid during compare operation
        /// </summary>
        public uint DuplicatFileCount
        {
            get
            {
                return duplicatefilecount;
            }
        }

        /// <summary>
        /// If true only images with the exact same pixels and similarity of 100% will be matched as duplicate. <br/>
        /// For improved speed uses two separate image model for calculation, not suitable for other usage of this class where memory usage is a concern.<br/>
        /// If false images with similarity more than 0 will be matched as duplicate.
        /// </summary>
        public bool IsFullIdentical
        {
            get;
            set;
        }

        public ImageComparer()
        {
            this.models = new List<Raw>();
            watch = new Stopwatch();
        }

        /// <summary>
        /// Compares new image with the other previously added and returns duplicate image
        /// </summary>
        /// <param name="fileinfo">Image file to compare with other previously added images</param>
        /// <returns>The matched duplicate image, else null if no such image </returns>
        public ResultImageModel Compare(FileInfo fileinfo)
        {
            scannedfilecount++;
            OnCompareFileChange(fileinfo.FullName, scannedfilecount);

            Image<Gray, Byte> refmodel = null;
            uint w;
            uint h;
            try
            {
                // Waiting on Result rethrows a load failure wrapped in an exception, which the
                // catch below turns into a skipped file that stays counted as scanned.
                var imagebundle = Task.Factory.StartNew<Tuple<Image<Gray, Byte>, uint, uint>>(() => Helpers.AsModelImage(fileinfo)).Result;
                refmodel = imagebundle.Item1;
                w = imagebundle.Item2;
                h = imagebundle.Item3;
            }
            catch
            {
                return null;
            }
            byte similarity;

            Raw? duplicateimage = Compare(fileinfo, refmodel, out similarity);
            if (duplicateimage != null)
            {
                duplicatefilecount++;
                OnDuplicatFileFound(fileinfo.FullName, duplicatefilecount);
                var current = new Raw() { file = fileinfo, model = refmodel, width = w, height = h };
                // Raw is a struct, so IndexOf matches by field values; a hit is overwritten with
                // the newer file so later files compare against the latest copy, not both.
                var index = models.IndexOf(duplicateimage.Value);
                if (index == -1)
                    this.models.Add(current);
                else
                    this.models[index] = current;

                return ReturnResult(duplicateimage.Value.file, fileinfo, similarity, duplicateimage.Value.width, duplicateimage.Value.height, current.width, current.height);
            }

            // Only files with no match are added here, so a file reported as a duplicate never
            // appears twice in the list.
            models.Add(new Raw() { file = fileinfo, model = refmodel, width = w, height = h });
            return null;
        }

        /// <summary>
        /// Returns the stored image with the highest accepted similarity, or null when nothing
        /// scores above zero, so a score of 0 always means no match.
        /// </summary>
        private Raw? Compare(FileInfo file, Image<Gray, Byte> refmodel, out byte similarity)
        {
            byte bestsimilarity = 0;
            Raw best = default(Raw);
            object gate = new object();
            // Iterations run concurrently, so bestsimilarity and best are compared and set under a
            // lock.
            Parallel.For(0, this.models.Count, (i, loopState) =>
            {
                Raw modelfileinfo = this.models[i];
                byte s = Helpers.CalculateSimilarity(modelfileinfo.model, refmodel);
                // With IsFullIdentical only a score of exactly 100 counts; otherwise any score
                // above 0 counts.
                if ((IsFullIdentical && s == 100) || (!IsFullIdentical && s > 0))
                {
                    lock (gate)
                    {
                        if (s > bestsimilarity)
                        {
                            best = modelfileinfo;
                            bestsimilarity = s;
                        }
                    }
                    // An accepted score above 70 stops further iterations.
                    if (s > 70)
                    {
                        loopState.Stop();
                        return;
                    }
                }
            });
            similarity = bestsimilarity;
            // Returned as Raw? so that a default Raw is not mistaken for a match.
            return bestsimilarity == 0 ? (Raw?)null : best;
        }

        private ResultImageModel ReturnResult(FileInfo original, FileInfo duplicate, byte similarity, uint owidth, uint oheight, uint dwidth, uint dheight)
        {
            return new ResultImageModel()
            {
                OriginalImage = original,
                DuplicateImage = duplicate,
                Similarity = similarity,
                OWidth = owidth,
                OHeight = oheight,
                DWidth = dwidth,
                DHeight = dheight
            };
        }

        /// <summary>
        /// Reset the comparer with new model
        /// </summary>
        public void Reset()
        {
            this.models.Clear();
            duplicatefilecount = 0;
            scannedfilecount = 0;
            // Sends zero counts to listeners so progress displays are cleared before the next
            // scan.
            OnDuplicatFileFound(string.Empty, 0);
            OnCompareFileChange("Scanning...", 0);
        }


        #region Duplicates Files Found event
        /// <summary>
        /// Current number and path of duplicate files which has been found so far
        /// </summary>
        public event Action<string, uint> DuplicatFileFound;
        private void OnDuplicatFileFound(string duplicatefile, uint count)
        {
            if (this.DuplicatFileFound != null)
            {
                DuplicatFileFound(duplicatefile, count);
            }
        }
        #endregion
        #region File Compare change event
        private uint scannedfilecount;
        /// <summary>
        /// Current number and filepath which is being compare to detect duplicate
        /// </summary>
        public event Action<string, uint> CompareFileChange;
        private void OnCompareFileChange(string currentfile, uint count)
        {
            if (this.CompareFileChange != null)
            {
                CompareFileChange(currentfile, count);
            }
        }
        #endregion

        /// <summary>
        /// Frees the stored models but keeps the counters, so the counts stay readable after a
        /// search ends.
        /// </summary>
        public void Clear()
        {
            this.models.Clear();
        }
    }
}
