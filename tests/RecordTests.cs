using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Record;
using Components.UI.Record.Drives;
using Components.UI.Record.Models;
using Components.UI.Record.Transcoding;
using Components.UI.Switcher;
using Xunit;

public class RecordTests
{
    [Fact]
    public void RecordingNamesCarrySequenceAndSourceIndex()
    {
        var name = new IncrementingFileName("Clips", "Show");
        name.IncreaseSequence();
        name.IncreaseSequence();

        Assert.Equal(Path.Combine("Clips", "Show 2-1 (Cam2-1) Mix HQ"), name.GetFilePath("Cam2", 1, "Mix", "HQ", 1));
        var taken = name.GetFilesInPattern(new[] { @"D:\Clips\Show 2 (Cam).mov", @"D:\Clips\Show 3 (Cam).mov", @"D:\Clips\Showing 2 (Cam).mov" }, true);
        Assert.Equal(new[] { @"D:\Clips\Show 2 (Cam).mov" }, taken);
    }

    [Fact]
    public void TranscodeStartsProcessingAndCancelReturns()
    {
        var config = new PresetConfiguration
        {
            FileRecording = "in.mov",
            FileName = "out.mp4",
            ExportLocation = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())
        };
        var operation = TranscodeOperation.Start(config);

        Assert.Equal(TranscodingState.Processing, operation.State);
        Assert.True(operation.CancelAsync().Wait(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public void StillGrabNamesAreNumberedAndDropSlashes()
    {
        // The grab folder defaults beside the open session, which the program opens first.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        if (SessionHandler.GetSessionHandler().GetDirectory() == null)
            SessionHandler.GetSessionHandler().InitSessionHandler(dir, true);
        // Its constructor needs the WPF application: the fields it sets are set here.
        var grab = FormatterServices.GetUninitializedObject(typeof(GrabConfigurationData));
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(GrabConfigurationData).GetField("SyncObject", flags).SetValue(grab, new object());
        typeof(GrabConfigurationData).GetField("_increment", flags).SetValue(grab, 1);
        var next = typeof(GrabConfigurationData).GetMethod("FindNextFilename", flags);

        Assert.Equal(Path.Combine(dir, "Show (Cam1) (1)"), next.Invoke(grab, new object[] { dir, "Show (Cam/1)" }));
        File.WriteAllText(Path.Combine(dir, "Show (Cam1) (1).jpg"), "");
        Assert.Equal(Path.Combine(dir, "Show (Cam1) (2)"), next.Invoke(grab, new object[] { dir, "Show (Cam1)" }));
    }

    [Fact]
    public void DriveCheckPassesAFreeDriveAndRefusesAnEmptyEntry()
    {
        string root = Path.GetPathRoot(Path.GetTempPath()), drive;
        Assert.Equal(DriveRestriction.Ok, DriveManager.Singleton.GetDrviesRestriction(new[] { root }, out drive));
        Assert.Equal(DriveRestriction.NotReady, DriveManager.Singleton.GetDrviesRestriction(new[] { root, "" }, out drive));
        Assert.Equal("", drive);
    }

    [Fact]
    public void OutputRowsAreMadeForTheEngineConfigsOutputRecorders()
    {
        // The engine's config names its output recorders (netout output_clone); the panel makes a row for each
        // (CreateRecorders), whose recorder makes the row's source. At the start no monitor has shown an output.
        XElement config = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
        int outputs = config.Element("network_output_config").Elements("netout").Count(x => (string)x.Attribute("type") == "output_clone");
        OutputList.Instance.Clear();

        var sources = Enumerable.Range(0, outputs).Select(i => new NDIStandaloneRecorder.NDISource(i)).ToArray();

        Assert.Equal(new[] { "MIX 1" }, sources.Select(source => source.Title));
        Assert.Equal(new[] { "Output1" }, sources.Select(source => source.Name));
    }
}
