using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Framework.UI.Admin;
using FrameWork.Versions.Base.CLR;
using Xunit;

public class AdminTests
{
    [Fact]
    public void CatalogueFindsEntriesByNameAndType()
    {
        Assert.Equal(ProductType.TC410Plus, ProductConfigRetriever.GetProductConfig("TC410Plus").ProductType);
        Assert.Equal("MDS1", ProductConfigRetriever.GetProductConfig(ProductType.PRODUCT_MDS1).Name);
        Assert.Null(ProductConfigRetriever.GetProductConfig("no such product"));
    }

    [Fact]
    public void LauncherScriptGetsTheRecordPathsOfTheShow()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()).ToLower();
        string drive = Path.Combine(root, "drive");
        Directory.CreateDirectory(drive);
        string launcher = Path.Combine(root, "launcher.xml");
        File.WriteAllText(launcher, "<launcher><config><record_configs><settings/><settings/><settings/></record_configs></config></launcher>");

        var config = new ThreePlay830Config();
        config.SetDriveRecordings(drive, 1, 2);
        Assert.True(config.CustomizeLauncherScript(launcher, Path.Combine(root, "sessions"), "Show1"));

        var settings = XElement.Load(launcher).Descendants("settings").ToList();
        Assert.StartsWith(drive, (string)settings[0].Attribute("path"));
        Assert.EndsWith("Show1 - CAM2 - %d.mov", (string)settings[1].Attribute("path"));
        Assert.Equal("", (string)settings[2].Attribute("path"));
        Assert.Equal("3", (string)settings[2].Attribute("camera_num"));
    }

    [Fact]
    public void SplashPathUnderTheInvariantCultureHasNoEmptyCulturePart()
    {
        CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
        try
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            string path = ProductConfigRetriever.GetProductConfig("TC1").AppSplashPathForThisCulture;
            Assert.EndsWith("GenericAppSplashScreen.bmp", path);
            Assert.DoesNotContain("..", path);
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = previous;
        }
    }

    [Fact]
    public void WebRegisterLengthensTheBindingTimeouts()
    {
        using (var register = new WebRegister("http://localhost/register"))
        {
            Assert.Equal(TimeSpan.FromMinutes(2), register.SendTimeOut);
            Assert.Equal(TimeSpan.FromMinutes(11), register.ReceiveTimeOut);
        }
    }

    [Fact]
    public void FormatEntryGivesRoundedRateAndHd()
    {
        var format = new XDFormat(XElement.Parse("<format format_name='1080p 59.94' short_tag='1080p5994' xres='1920' yres='1080' interlaced='false' aspect_ratio='16:9' color_space='ccir_709' frame_rate_numerator='60000' frame_rate_denominator='1001' encoding_system='ntsc' audio_latency='0'/>"));
        Assert.Equal(60, format.Framerate);
        Assert.True(format.HD && format.IsNTSC);
    }
}
