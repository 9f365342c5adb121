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
    }
}
