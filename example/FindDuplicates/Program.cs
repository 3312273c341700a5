/*
 * Command-line entry point that loads the saved settings, searches every folder named on the
 * command line for duplicate images, and prints each pair as the search yields it. After the loop
 * it prints the totals kept by the finder's comparer. The token source is never cancelled here, so
 * the search always runs to its end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ImageComparerLib;

namespace FindDuplicates
{
    /// <summary>
    /// Searches the folders given as arguments for duplicate images with the saved settings.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // With no folder given, the program prints usage and exits with code 1; a normal run
            // returns 0.
            if (args.Length == 0)
            {
                Console.WriteLine("usage: FindDuplicates.exe FOLDER...");
                return 1;
            }

            Settings settings = Settings.Load();
            DuplicateFinder finder = new DuplicateFinder();
            DirectoryInfo[] dirs = args.Select(n => new DirectoryInfo(n)).ToArray();
            using (CancellationTokenSource cancel = new CancellationTokenSource())
            {
                foreach (var pair in finder.Search(cancel.Token, dirs, settings))
                {
                    // For each side the line shows the path, the width by height, and the size
                    // from FormatFileSize, with the similarity percent first.
                    Console.WriteLine("{0}% {1} ({2}x{3} {4}) {5} ({6}x{7} {8})", pair.Similarity,
                        pair.OriginalImage.FullName, pair.OWidth, pair.OHeight, pair.OriginalImage.Length.FormatFileSize(),
                        pair.DuplicateImage.FullName, pair.DWidth, pair.DHeight, pair.DuplicateImage.Length.FormatFileSize());
                }
            }
            // These counts are read only after the foreach has consumed every result, so they
            // cover the whole search.
            Console.WriteLine("scanned {0}, duplicates {1}, time {2}", finder.comp.ScannedtFileCount,
                finder.comp.DuplicatFileCount, finder.comp.watch.Elapsed.ToElapsedString());
            return 0;
        }
    }
}
