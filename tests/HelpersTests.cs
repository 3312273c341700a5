/*
 * Tests for the library's extension helpers: turning a file into a comparable model and scoring
 * two models, formatting sizes, elapsed times and long paths, and deciding whether one path lies
 * under another.
 */
using System;
using System.IO;
using Xunit;

namespace ImageComparerLib.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void AsModelImage_Gives16x12Model_ScoringItself100_AMovedCopyAndItsNegative0()
        {
            var dir = Pictures.NewFolder();
            // AsModelImage yields a tuple of the model image and the source width and height.
            var model = Pictures.Save(Path.Combine(dir.FullName, "a.png")).AsModelImage();
            var moved = Pictures.Save(Path.Combine(dir.FullName, "moved.png"), barX: 26).AsModelImage();
            var negative = Pictures.Save(Path.Combine(dir.FullName, "negative.png"), negative: true).AsModelImage();

            // Data is indexed by row first, so the model is 12 rows by 16 columns, while Item2 and
            // Item3 keep the 160 by 120 source size.
            Assert.Equal(new[] { 12, 16 }, new[] { model.Item1.Data.GetLength(0), model.Item1.Data.GetLength(1) });
            Assert.Equal(new uint[] { Pictures.Width, Pictures.Height }, new[] { model.Item2, model.Item3 });
            Assert.Equal(100, model.Item1.CalculateSimilarity(model.Item1));
            // Moving the bar 6 pixels scores 0, as does the light/dark negative.
            Assert.Equal(0, model.Item1.CalculateSimilarity(moved.Item1));
            Assert.Equal(0, model.Item1.CalculateSimilarity(negative.Item1));
        }

        [Fact]
        public void Formatting_OfSizesTimesAndPaths()
        {
            // 1000 stays in bytes, 1024 becomes 1KB, and 2048 GB stays in GB rather than moving up
            // a unit.
            Assert.Equal("1000bytes", 1000L.FormatFileSize());
            Assert.Equal("1KB", 1024L.FormatFileSize());
            Assert.Equal("2048GB", (2048L << 30).FormatFileSize());
            // Hours past 24 are not folded into days.
            Assert.Equal("25:00:07", new TimeSpan(25, 0, 7).ToElapsedString());
            Assert.Equal("short", "short".TrimText());
            // A 52-character string keeps its last 42 characters behind "... ".
            Assert.Equal("... " + new string('b', 42), (new string('a', 10) + new string('b', 42)).TrimText());
        }

        [Fact]
        public void IsSubDirectory_TrueForDescendantAndSamePath_FalseForSibling()
        {
            string parent = Path.Combine(Path.GetTempPath(), "a");

            Assert.True(parent.IsSubDirectory(Path.Combine(parent, "b", "c")));
            // The same path counts as a subdirectory of itself, while a sibling does not.
            Assert.True(parent.IsSubDirectory(parent));
            Assert.False(parent.IsSubDirectory(Path.Combine(Path.GetTempPath(), "b")));
        }
    }
}
