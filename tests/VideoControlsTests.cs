using System.Linq;
using Components.UI.CG;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using FrameWork.Data.AudioMixer;
using Xunit;

namespace FrontEnd.Tests
{
    public class VideoControlsTests
    {
        [Fact]
        public void EqualFrameRatesHashAlike()
        {
            var rates = new[] { new VideoFramerate(30000, 1001), new VideoFramerate(30000, 1001), new VideoFramerate(60, 2) };
            Assert.Equal(2, rates.Distinct().Count());
            Assert.Equal(rates[0].GetHashCode(), rates[1].GetHashCode());
        }

        [Fact]
        public void MemPresetChangesReadAsWords()
        {
            Assert.Equal("new", MemPresetChangeType.Added.ToFriendlyString());
            Assert.Equal("deleted", MemPresetChangeType.Removed.ToFriendlyString());
            Assert.Equal("", MemPresetChangeType.Renamed.ToFriendlyString());
        }

        private class TitleWindow : IHasDatalink
        {
            public int Changes;
            public void OnDataLinkChanged() { Changes++; }
        }

        [Fact]
        public void DataLinkChangeRefreshesTheTitle()
        {
            var title = new TitleWindow();
            new DataLinkCallback(title).Changed<vu_meters.Builder>(null);
            Assert.Equal(1, title.Changes);
        }
    }
}
