using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ImageComparerLib.Tests
{
    public class DuplicateFinderTests
    {
        [Fact]
        public void Search_FindsThePictureSavedTwiceAsOnePairAt100()
        {
            var dir = Pictures.NewFolder();
            Pictures.Save(Path.Combine(dir.FullName, "a.png"));
            Pictures.Save(Path.Combine(dir.FullName, "a.bmp"));
            Pictures.Save(Path.Combine(dir.FullName, "other.png"), barX: 120);

            var results = new DuplicateFinder().Search(CancellationToken.None, new[] { dir }, new Settings()).ToList();

            var pair = Assert.Single(results);
            Assert.Equal(100, pair.Similarity);
            Assert.Equal(new[] { "a.bmp", "a.png" }, new[] { pair.OriginalImage.Name, pair.DuplicateImage.Name }.OrderBy(n => n));
            Assert.Equal(new uint[] { Pictures.Width, Pictures.Height, Pictures.Width, Pictures.Height },
                new[] { pair.OWidth, pair.OHeight, pair.DWidth, pair.DHeight });
        }
    }
}
