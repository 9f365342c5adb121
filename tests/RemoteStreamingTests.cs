using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Components.UI.RemoteStreaming;
using Components.UI.RemoteStreaming.Plugins;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Communication3.CLR;
using Xunit;

public class RemoteStreamingTests
{
    static object CallPrivate(string name, params object[] args)
    {
        return typeof(StreamingConfiguration).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
    }

    [Fact]
    public void CustomProfileReadsBackFromItsSavedXml()
    {
        // The sizes a profile starts from are the configuration's (set by Initialize under WPF).
        typeof(StreamingConfiguration).GetProperty("DefaultFramesizes").SetValue(null,
            new ObservableCollection<Framesize> { new Framesize { FrameWidth = 1280, FrameHeight = 720 } });
        var profile = new StreamingProfile { DisplayName = "Venue", VideoBitrate = 6000, AudioBitrate = 192, Level = "4.1" };

        var copy = new StreamingProfile();
        Assert.True(copy.TryLoad(profile.Save()));

        Assert.Equal(new object[] { "Venue", 6000, 192, "4.1", 1280, 720, profile.Identifier },
            new object[] { copy.DisplayName, copy.VideoBitrate, copy.AudioBitrate, copy.Level, copy.Framesize.FrameWidth, copy.Framesize.FrameHeight, copy.Identifier });
    }

    [Fact]
    public void SettingsLargerThanTheGzipHeaderValueReadBackWhole()
    {
        // The settings file is the gzip of the serialized string, stored back to front.
        string text = "<StreamConfiguration>" + new string('x', 700000) + "</StreamConfiguration>";
        var plain = new MemoryStream();
        CallPrivate("WriteSerializedString", plain, text);
        var packed = new MemoryStream();
        using (var gzip = new GZipStream(packed, CompressionMode.Compress, true))
            gzip.Write(plain.ToArray(), 0, (int)plain.Length);
        byte[] file = packed.ToArray();
        Array.Reverse(file);

        byte[] settings = (byte[])CallPrivate("DecompressSettings", file);

        Assert.Equal(text, CallPrivate("ReadSerializedString", new MemoryStream(settings)));
    }

    static void SetStatic(string name, object value)
    {
        var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
        var property = typeof(StreamingConfiguration).GetProperty(name, flags);
        if (property != null) property.SetValue(null, value);
        else typeof(StreamingConfiguration).GetField(name, flags).SetValue(null, value);
    }

    // What Initialize sets up before its plugins and channels (its first step needs a WPF Application):
    // the collections, the Custom plugin, one profile, the settings files in a folder of the test's own.
    static StreamController NewConfiguration(string dir)
    {
        SetStatic("SaveEvent", new AutoResetEvent(true));
        SetStatic("DefaultFramesizes", new ObservableCollection<Framesize> { new Framesize { FrameWidth = 1280, FrameHeight = 720 } });
        SetStatic("PluginCollection", new ObservableCollection<Plugin> { new CustomPlugin() });
        SetStatic("StreamingProfileCollection", new ObservableCollection<StreamingProfile> { new StreamingProfile { DisplayName = "720p" } });
        SetStatic("ConnectionPresetCollection", new ObservableCollection<StreamConnectionPreset>());
        SetStatic("StreamControllerCollection", new ObservableCollection<StreamController>());
        foreach (string file in new[] { "storageLocation", "sessionLocation", "profileLocation", "storagexmlLocation", "storageBackup", "storagexmlBackup" })
            SetStatic(file, Path.Combine(dir, file));
        var controller = new StreamController(0);
        StreamingConfiguration.StreamControllerCollection.Add(controller);
        return controller;
    }

    sealed class Encoder : CommunicationsServerInterface
    {
        public readonly BlockingCollection<string> Commands = new BlockingCollection<string>();
        public override void ProcessXml(Xml p_msg) { Commands.Add(p_msg.GetDataString()); }
    }

    [Fact]
    public void PresetChosenForMainStartsTheEncoderAndIsSavedAndReloaded()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "streaming-" + Guid.NewGuid().ToString("N"))).FullName;
        StreamController main = NewConfiguration(dir);
        var preset = StreamConnectionPreset.CreatePreset(StreamingConfiguration.PluginCollection[0]);
        preset.Name = "Venue";
        StreamingConfiguration.ConnectionPresetCollection.Add(preset);
        // The connection panel's boxes: RTMP URL, stream key, password; then the Main box of its row.
        preset.BroadcastURL = "rtmp://live.example.com/app";
        preset.Password = "pw";
        preset.IsSelectedForMain = true;
        // The STREAM button marks the Main channel's copy of each preset chosen for Main.
        main.ConnectionPresetCollection.Single(p => p.Identifier == preset.Identifier).IsSelected = true;

        var encoder = new Encoder();
        using (new Server("streaming|0:command", encoder))
        {
            Assert.False(StreamingConfiguration.ToggleStreaming(main, true));
            preset.StreamID = "key1";
            Assert.True(StreamingConfiguration.ToggleStreaming(main, true));
            Assert.True(encoder.Commands.TryTake(out string command, 5000));
            Assert.Equal(0, encoder.Commands.Count);
            XElement rtmp = XElement.Parse(command).Descendants("rtmp").Single();
            Assert.Equal(new[] { "rtmp://live.example.com/app/", "key1", "pw" }, new[] { "url", "stream", "password" }.Select(n => (string)rtmp.Element(n)));
        }
        Assert.Equal("rtmp://live.example.com/app tcurl=rtmp://live.example.com/app playpath=key1 pubPasswd=pw app=app",
            main.GenerateStreamCommandLine(preset).Split(new[] { " sndBuffer" }, StringSplitOptions.None)[0]);

        main.IsArchiveStreamEnabled = true;
        StreamingConfiguration.Save();
        StreamController reloaded = NewConfiguration(dir);
        Assert.True((bool)CallPrivate("LoadConfiguration"));

        StreamConnectionPreset copy = StreamingConfiguration.ConnectionPresetCollection.Single();
        Assert.Equal(new object[] { "Venue", "rtmp://live.example.com/app", "key1", true, true },
            new object[] { copy.Name, copy.BroadcastURL, copy.StreamID, copy.IsSelectedForMain, reloaded.IsArchiveStreamEnabled });
        Assert.True(reloaded.ConnectionPresetCollection.Single(p => p.Identifier == preset.Identifier).IsSelected);
    }

    [Fact]
    public void AnSrtPresetGoesToThePipeCommandLineWithoutRtmpOptions()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "streaming-" + Guid.NewGuid().ToString("N"))).FullName;
        StreamController main = NewConfiguration(dir);
        var preset = StreamConnectionPreset.CreatePreset(StreamingConfiguration.PluginCollection[0]);
        StreamingConfiguration.ConnectionPresetCollection.Add(preset);
        preset.BroadcastURL = "srt://live.example.com:9000";
        preset.IsSelectedForMain = true;
        main.ConnectionPresetCollection.Single(p => p.Identifier == preset.Identifier).IsSelected = true;

        Assert.Equal(main.GenerateStreamCommandLine(preset) + "\"", main.GenerateStreamCommandLine("pipe"));
    }

    [Fact]
    public void FormatControllerIsMadeForAnNtscSession()
    {
        Components.UI.Config.SwitcherProperties.SetProperties(30000, 1001, 1920, 1080, false, 16, 9, 0, false, false, false);
        VideoFormatController controller = VideoFormatController.CreateController();
        // The session preset follows the session; the current format starts as Medium (HD).
        Assert.Equal(new[] { 1920, 1080, 4308, 1280 }, new[] { controller.SessionFormat.XRes, controller.SessionFormat.YRes, controller.SessionFormat.VideoBitrate, controller.CurrentFormat.XRes });
        Assert.True(controller.MediumFormat.IsSelected);
    }

    [Fact]
    public void ClosingAConnectionAppliesWhatWasTypedToTheChannelsAndSavesIt()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "streaming-" + Guid.NewGuid().ToString("N"))).FullName;
        StreamController main = NewConfiguration(dir);
        StreamingConfiguration.ConnectionPresetCollection.Add(StreamConnectionPreset.CreatePreset(StreamingConfiguration.PluginCollection[0]));
        // A stream key typed into an unnamed connection, then the connection window's Close (which names it).
        StreamingConfiguration.ConnectionPresetCollection[0].StreamID = "key1";
        StreamingConfiguration.ConnectionPresetCollection[0].ApplyChangesOnClose();

        Assert.Equal("key1", main.ConnectionPresetCollection.Single().StreamID);
        NewConfiguration(dir);
        Assert.True((bool)CallPrivate("LoadConfiguration"));
        Assert.Equal("key1", StreamingConfiguration.ConnectionPresetCollection.Single().StreamID);
    }

    [Fact]
    public void ChoosingAFormatPresetMakesItTheCurrentFormatAndTheOnlyOneChosen()
    {
        Components.UI.Config.SwitcherProperties.SetProperties(30000, 1001, 1920, 1080, false, 16, 9, 0, false, false, false);
        VideoFormatController controller = VideoFormatController.CreateController();
        controller.IgnoreNotifications = false;
        // The format dialog's High button.
        controller.HighFormat.IsSelected = true;

        Assert.Equal(new object[] { 1920, 1080, 4308, H264Profile.High, false }, new object[] { controller.CurrentFormat.XRes, controller.CurrentFormat.YRes, controller.CurrentFormat.VideoBitrate, controller.CurrentFormat.SelectedProfile, controller.MediumFormat.IsSelected });
    }

    [Fact]
    public void ASignInsTokenReachesTheChannelsCopy()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "streaming-" + Guid.NewGuid().ToString("N"))).FullName;
        StreamController main = NewConfiguration(dir);
        var preset = StreamConnectionPreset.CreatePreset(new SignInPlugin());
        preset.Name = "Venue";
        StreamingConfiguration.ConnectionPresetCollection.Add(preset);
        preset.Authenticate();

        Assert.Equal("token1", main.ConnectionPresetCollection.Single().AuthToken);
    }

    // A service whose sign-in gives the preset its token and reports success at once (the services' own open a browser).
    sealed class SignInPlugin : Plugin
    {
        public override string Name { get { return "SignIn"; } }
        public override bool AllowMultiChannelSelections { get { return true; } }
        public override Guid Identifier { get { return new Guid("5A1E0C3B-7D2F-4B8E-9C61-0F4D2A7B3E95"); } }
        public override ObservableCollection<Components.UI.RemoteStreaming.Items.SelectableItem> SelectableItemCollection { get; protected set; } = new ObservableCollection<Components.UI.RemoteStreaming.Items.SelectableItem>();

        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            preset.AuthToken = "token1";
            callback(this, new AuthenticationResultArgs(string.Empty));
        }
    }
}
