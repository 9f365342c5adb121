using System.Globalization;
using System.Net;
using System.Threading;
using Framework.UI;
using Framework.UI.Localization;
using Xunit;

namespace FrontEnd.Tests
{
    public class FrameworkUITests
    {
        [Fact]
        public void FixedConvertUsesOneFormatWhateverTheLocale()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string text = FixedConvert.ToString(1234.5);
                Assert.Equal("1234.5", text);
                Assert.Equal(1234.5, FixedConvert.ToDouble(text));
                Assert.True(FixedConvert.ToDoubleTry("0.25", out double value));
                Assert.Equal(0.25, value);
                Assert.False(FixedConvert.ToDoubleTry("abc", out value));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void CreateIPEndPointReadsAddressAndPort()
        {
            Assert.Equal(new IPEndPoint(IPAddress.Loopback, 5961), NetUtilities.CreateIPEndPoint("127.0.0.1:5961"));
            Assert.Equal(new IPEndPoint(IPAddress.IPv6Loopback, 80), NetUtilities.CreateIPEndPoint("[::1]:80"));
            Assert.Null(NetUtilities.CreateIPEndPoint("127.0.0.1"));
            Assert.Null(NetUtilities.CreateIPEndPoint("127.0.0.1:99999"));
            Assert.Null(NetUtilities.CreateIPEndPoint(null));
        }

        [Fact]
        public void TextInCurliesIsLookedUpAndOtherTextKept()
        {
            // No string resources are installed here, so a key reads as itself.
            Assert.False(LocalizedString.DoesStringResourceExist("Program"));
            Assert.Equal("Program", LocalizedString.GetStringResourceIfInsideCurlies("{Program}"));
            Assert.Equal("Input 1", LocalizedString.GetStringResourceIfInsideCurlies("Input 1"));
        }
        [Fact]
        public void TimeCodeTextRoundTrips()
        {
            Assert.Equal("00:01:05:15", TimeCodeUtilities.ConvertSecondsToString(65.5, 30));
            Assert.Equal("01:05:15", TimeCodeUtilities.TrimTimeString("00:01:05:15"));
            Assert.Equal("05:12", TimeCodeUtilities.TrimTimeString("00:00:05:12"));
            Assert.Equal(65.5, TimeCodeUtilities.ConvertStringToSeconds("00:01:05:15", 30), 6);
            Assert.Equal(5.4, TimeCodeUtilities.ConvertStringToSeconds("5:12", 29.97), 6);
            Assert.Equal(0, TimeCodeUtilities.ConvertStringToSeconds("1:x", 30));
            Assert.Equal(2.0, TimeCodeUtilities.ConvertFramesToSeconds(120, 60));
        }

        [Fact]
        public void PathsCompareAsWindowsNamesThem()
        {
            Assert.Equal(0, IoPathUtilities.ComparePaths(@"C:\Media\Clip.mov", "c:/media/CLIP.mov"));
            Assert.Equal(0, IoPathUtilities.ComparePaths(@"D:\Media", @"D:\Media"));
            Assert.NotEqual(0, IoPathUtilities.ComparePaths(@"D:\Media.mov", @"D:\Media.mov"));
            Assert.True(IoPathUtilities.PathIsUNC(@"\\server\share\clip.mov"));
            Assert.False(IoPathUtilities.PathIsUNC(@"C:\clip.mov"));
        }
    }
}
