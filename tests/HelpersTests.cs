using System.IO;
using Xunit;

namespace ImageComparerLib.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void IsSubDirectory_TrueForDescendantAndSamePath_FalseForSibling()
        {
            string parent = Path.Combine(Path.GetTempPath(), "a");

            Assert.True(parent.IsSubDirectory(Path.Combine(parent, "b", "c")));
            Assert.True(parent.IsSubDirectory(parent));
            Assert.False(parent.IsSubDirectory(Path.Combine(Path.GetTempPath(), "b")));
        }
    }
}
