/*
 * xUnit tests that run DuplicateFinder.Search over a fresh random temp folder per test, filled
 * with drawings from Pictures.Save, so no test sees another's files. The pictures differ only by
 * where the dark bar sits, how wide it is, or which folder holds them. Each test then checks which
 * pairs come out and at what similarity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ImageComparerLib.Tests
{
    public class DuplicateFinderTests
    {
        /// <summary>
        /// Pictures.Save writes PNG data for any extension but .bmp, so a.jpeg and a.BMP hold the
        /// same drawing in different formats and with different extension case; the one with its
        /// bar moved to 120 must find no partner.
        /// </summary>
        [Fact]
        public void Search_FindsThePictureSavedTwiceAsOnePairAt100()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "a.jpeg"));
            Pictures.Save(Path.Combine(dir.FullName, "a.BMP"));
            Pictures.Save(Path.Combine(dir.FullName, "other.png"), barX: 120);

            var pair = Assert.Single(Search(dir, new Settings()));
            Assert.Equal(100, pair.Similarity);
            // Which file becomes original and which duplicate is not fixed here, so both names are
            // sorted before comparing.
            Assert.Equal(new[] { "a.BMP", "a.jpeg" }, new[] { pair.OriginalImage.Name, pair.DuplicateImage.Name }.OrderBy(n => n));
            // The reported sizes are those of the files on disk, 160 by 120, not of the reduced
            // model.
            Assert.Equal(new uint[] { Pictures.Width, Pictures.Height, Pictures.Width, Pictures.Height },
                new[] { pair.OWidth, pair.OHeight, pair.DWidth, pair.DHeight });
        }

        [Fact]
        public void Search_EntersSubfoldersOnlyWithIncludeSubDirectories()
        {
            var dir = Pictures.NewFolder();
            var top = Pictures.Save(Path.Combine(dir.FullName, "a.png"));
            Pictures.Save(Path.Combine(dir.CreateSubdirectory("sub").FullName, "a.png"));
            var settings = new Settings { IncludeSubDirectories = false };

            // With subfolders off, only the top-level a.png is searched, so it has no partner;
            // with them on, the top-level file is expected as the original.
            Assert.Empty(Search(dir, settings));
            settings.IncludeSubDirectories = true;
            Assert.Equal(top.FullName, Assert.Single(Search(dir, settings)).OriginalImage.FullName);
        }

        /// <summary>
        /// All five pictures are identical, and every one except a.png should be excluded: the one
        /// in a folder named Boot, the dot-named one, the read-only one, and the .bmp once the BMP
        /// filter is off. This leaves a.png alone, so no pair.
        /// </summary>
        [Fact]
        public void Search_SkipsProtectedFoldersHiddenReadOnlyAndFilteredFiles()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "a.png"));
            Pictures.Save(Path.Combine(dir.CreateSubdirectory("Boot").FullName, "a.png"));
            Pictures.Save(Path.Combine(dir.FullName, ".hidden.png"));
            File.SetAttributes(Pictures.Save(Path.Combine(dir.FullName, "readonly.png")).FullName, FileAttributes.ReadOnly);
            Pictures.Save(Path.Combine(dir.FullName, "a.bmp"));
            var settings = new Settings();
            settings.ImageFilter.BMP = false;

            Assert.Empty(Search(dir, settings));
        }

        /// <summary>
        /// The bar moved 5 pixels gives a pair below 100 with default settings; IsFullIdentical
        /// keeps only 100 and drops it.
        /// </summary>
        [Fact]
        public void Search_PairsANearCopyBelow100_UnlessIsFullIdentical()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "a.png"));
            Pictures.Save(Path.Combine(dir.FullName, "near.png"), barX: 25);

            Assert.InRange(Assert.Single(Search(dir, new Settings())).Similarity, (byte)1, (byte)99);
            Assert.Empty(Search(dir, new Settings { IsFullIdentical = true }));
        }

        /// <summary>
        /// The two top-level pictures differ from each other and from the default only in bar width
        /// (25, 35, 30), so they are near copies. Only the a.png files in sub and sub/sub2 are
        /// exact copies, and they must still come out as the single pair at 100.
        /// </summary>
        [Fact]
        public void Search_WithIsFullIdentical_NearCopiesStoredFirstDoNotHideAnExactCopy()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "shorter.png"), barWidth: 25);
            Pictures.Save(Path.Combine(dir.FullName, "longer.png"), barWidth: 35);
            var sub = dir.CreateSubdirectory("sub");
            Pictures.Save(Path.Combine(sub.FullName, "a.png"));
            Pictures.Save(Path.Combine(sub.CreateSubdirectory("sub2").FullName, "a.png"));

            Assert.Equal(100, Assert.Single(Search(dir, new Settings { IsFullIdentical = true })).Similarity);
        }

        [Fact]
        public void Search_ThrowsWhenTheTokenIsCancelled()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "a.png"));

            // The token is created already cancelled; ToList enumerates the results inside the
            // assertion so the throw is observed there.
            Assert.Throws<OperationCanceledException>(() =>
                new DuplicateFinder().Search(new CancellationToken(true), new[] { dir }, new Settings()).ToList());
        }

        /// <summary>
        /// Each call uses a new finder and the whole result list, so Assert.Single and Assert.Empty
        /// can count the pairs.
        /// </summary>
        static List<ResultImageModel> Search(DirectoryInfo dir, Settings settings)
        {
            return new DuplicateFinder().Search(CancellationToken.None, new[] { dir }, settings).ToList();
        }
    }
}
