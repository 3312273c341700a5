/*
 * Tests that feed ImageComparer one file per Compare call, recording its two events, to check the
 * returned pair, the running counts, and what Reset does to them.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ImageComparerLib.Tests
{
    public class ImageComparerTests
    {
        [Fact]
        public void Compare_ReturnsTheDuplicateWithCountedEvents_AndResetZeroesThem()
        {
            var dir = Pictures.NewFolder();
            var picture = Pictures.Save(Path.Combine(dir.FullName, "a.png"));
            var copy = Pictures.Save(Path.Combine(dir.FullName, "copy.png"));
            var other = Pictures.Save(Path.Combine(dir.FullName, "other.png"), barX: 120);
            var comparer = new ImageComparer();
            var scanned = new List<string>();
            var found = new List<string>();
            comparer.CompareFileChange += (file, count) => scanned.Add(file + " " + count);
            comparer.DuplicatFileFound += (file, count) => found.Add(file + " " + count);

            Assert.Null(comparer.Compare(picture));
            var result = comparer.Compare(copy);
            Assert.Null(comparer.Compare(other));

            Assert.Equal(picture.FullName, result.OriginalImage.FullName);
            Assert.Equal(copy.FullName, result.DuplicateImage.FullName);
            Assert.Equal(new[] { picture.FullName + " 1", copy.FullName + " 2", other.FullName + " 3" }, scanned);
            Assert.Equal(new[] { copy.FullName + " 1" }, found);

            // Reset zeroes both counts and raises each event once more with count 0: "Scanning..."
            // for the scan event and an empty file name for the found event.
            comparer.Reset();
            Assert.Equal(new[] { 0u, 0u }, new[] { comparer.ScannedtFileCount, comparer.DuplicatFileCount });
            Assert.Equal("Scanning... 0", scanned[3]);
            Assert.Equal(" 0", found[1]);
        }

        [Fact]
        public void Compare_CountsAFileThatIsNoImageAsScanned()
        {
            var text = Path.Combine(Pictures.NewFolder().FullName, "text.png");
            File.WriteAllText(text, "not an image");
            var comparer = new ImageComparer();

            Assert.Null(comparer.Compare(new FileInfo(text)));
            Assert.Equal(1u, comparer.ScannedtFileCount);
        }
    }
}
