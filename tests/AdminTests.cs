using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Framework.UI.Admin;
using FrameWork.Versions.Base.CLR;
using Newtonsoft.Json.Linq;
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

    [Fact]
    public void LicenceRegistrationAndFeatureChecksAllRefuse()
    {
        ZennoNiaLrsError error;
        string answer;
        Assert.Equal(0, ZennoNiaSubscriptionCheck.GetDaysLeft("NS501-0001", PluginFeature.HardwareId(0), out error, out answer));
        Assert.Equal(ZennoNiaLrsError.ServerUnavailable, error);

        Registration registration = Registration.InitRegistrationObject(ProductCategory.Creative);
        registration.SetSerialNumber("AVTS-NC1IO-0001");
        Assert.False(registration.IsRegistered() || registration.IsAvTestMode());
        Assert.Equal(0, registration.TimeLimitedHoursLeft());

        // A stored feature (serial, no expiry) is asked about again at start: refused, it is dropped.
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string json = Path.Combine(root, "ZennoNia", "Features", "zennonia-features.v1.json");
        Directory.CreateDirectory(Path.GetDirectoryName(json));
        File.WriteAllText(json, "{ 'FEATURE1': { 'serial': 'NS501-0001', 'display_name': 'Feature' } }");
        string previous = Environment.GetEnvironmentVariable("AllUsersProfile");
        Environment.SetEnvironmentVariable("AllUsersProfile", root);
        try
        {
            var features = new FeatureRegistration();
            Assert.False(features.IsFeatureInstalled("FEATURE1"));
            Assert.Null(JObject.Parse(File.ReadAllText(json))["FEATURE1"]);

            // The cipher of a stored expiry takes this machine's hardware id as its key.
            MethodInfo cipher = typeof(FeatureRegistration).GetMethod("PerformEncryption", BindingFlags.NonPublic | BindingFlags.Instance);
            Type operation = cipher.GetParameters()[0].ParameterType;
            string ticks = DateTime.Now.Ticks.ToString(), hardwareId = PluginFeature.HardwareId(0), code = "FEATURE1FEATURE1FEATURE1";
            string sealedTicks = (string)cipher.Invoke(features, new object[] { Enum.ToObject(operation, 1), ticks, new[] { hardwareId, code } });
            Assert.NotNull(sealedTicks);
            Assert.Equal(ticks, cipher.Invoke(features, new object[] { Enum.ToObject(operation, 0), sealedTicks, new[] { hardwareId, code } }));
        }
        finally
        {
            Environment.SetEnvironmentVariable("AllUsersProfile", previous);
        }
    }

    [Fact]
    public void DriverCheckHoldsEachVendorToItsMinimums()
    {
        // No wmic here: a script of that name on the PATH prints the adapter table.
        string bin = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(bin);
        string table = Path.Combine(bin, "table.txt");
        File.WriteAllText(Path.Combine(bin, "wmic.exe"), "#!/bin/sh\ncase \"$*\" in *OperatingSystem*) printf 'Version\\n10.0.19045\\n';; *) cat \"" + table + "\";; esac\n");
        Process.Start("chmod", "+x " + Path.Combine(bin, "wmic.exe")).WaitForExit();
        string previous = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + previous);
        Func<string, bool> check = rows =>
        {
            File.WriteAllText(table, "AdapterCompatibility  DriverDate                 DriverVersion   Name\n" + rows);
            return new VideoDriverCheck().CheckDrivers(false, false);
        };
        try
        {
            Assert.True(check("NVIDIA                20180123000000.000000-000  23.21.13.9077   GeForce\n" +
                              "Intel Corporation     20150115000000.000000-000  20.19.15.4000   HD Graphics\n" +
                              "NVIDIA                                           23.21.13.1000   Old, no date\n"));
            Assert.False(check("NVIDIA                20180122000000.000000-000  23.21.13.9077   GeForce\n"));
            Assert.False(check("Intel Corporation     20160101000000.000000-000  20.19.15.3999   HD Graphics\n"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", previous);
        }
    }

    [Fact]
    public void UserDetailsNeedAWholeEmailAndASevenDigitPhone()
    {
        var user = new UserInfoDialogModel { FirstName = "A", LastName = "B", Email = "Ann.B@Example.COM", StreetAddress = "1 Road", City = "C", State = "S", PostalCode = "1", PhoneNumber = "(555) 123-4567" };
        Assert.True(user.IsValid());
        user.Email = "not an address ann@example.com";
        Assert.False(user.IsValid());
        user.Email = "ann@example";
        Assert.False(user.IsValid());
        user.Email = "ann@example.com";
        user.PhoneNumber = "123-456";
        Assert.False(user.IsValid());
    }
}
