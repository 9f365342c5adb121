using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Collections.ObjectModel;
using Components.UI.RemoteStreaming;
using Components.UI.RemoteStreaming.ViewModels;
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
}
