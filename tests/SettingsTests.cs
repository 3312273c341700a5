/*
 * Round-trip test of Settings persistence that changes several values, saves them, reads them back
 * with Load, and checks each one.
 */
using Xunit;

namespace ImageComparerLib.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SaveThenLoad_GivesBackChangedValues()
        {
            var saved = new Settings { IsConfirmDelete = true, IsFullIdentical = true };
            saved.Folders.Add("/tmp/pictures");
            saved.ImageFilter.TIFF = true;

            Settings.Save(saved);
            var loaded = Settings.Load();
            // Save writes where Load reads, so defaults are written back to keep the test's values
            // from reaching later loads.
            Settings.Save(new Settings());

            Assert.Equal(new[] { "/tmp/pictures" }, loaded.Folders);
            Assert.True(loaded.IsConfirmDelete);
            Assert.True(loaded.IsFullIdentical);
            Assert.True(loaded.ImageFilter.TIFF);
        }
    }
}
