using System;
using System.IO;
using System.Threading.Tasks;
using Components.UI.Record.Drives;
using Components.UI.Record.Transcoding;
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
}
