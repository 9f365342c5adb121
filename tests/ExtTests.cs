using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Components.UI.Config;
using Components.UI.Ext;
using Components.UI.Services.Interfaces.Services;
using Framework.UI.Video;
using Xunit;

public class ExtTests
{
    [Fact]
    public void AutoPlayStartsTheInputsPlayerWhenAFileIsLoaded()
    {
        var config = new Framework.UI.Video.Playback.Configuration("Playback.configuration." + Guid.NewGuid());
        config.AddDefaultItemToList("Players");
        var controller = new PlaybackController(0, config.Players[0]);

        // The player reports its changes on a pool thread.
        Load(controller, "a.mov");
        Assert.False(SpinWait.SpinUntil(() => controller.Player.Play, 300));

        controller.IsAutoPlayEnabled = true;
        Load(controller, "b.mov");
        Assert.True(SpinWait.SpinUntil(() => controller.Player.Play, 3000));
    }

    [Fact]
    public void TheSourceServiceTheProgramLooksUpHandsOneNotifierPerInputViewModel()
    {
        ISourceNotifier video = IPSourceService.Singleton.GetNotifierForExternalInputViewModel("Video");

        ISourceService service = ServiceResolver.ResolveService<ISourceService>();
        Assert.Same(IPSourceService.Singleton, service);
        Assert.Same(video, service.GetNotifierForExternalInputViewModel("Video"));
        Assert.NotSame(video, service.GetNotifierForExternalInputViewModel("Audio"));
    }

    [Fact]
    public void ARecorderWithoutANetworkOutputShowsTheRecordersError()
    {
        var recorder = new NDIRecorder(0, null);
        string error = "disk full " + Guid.NewGuid();

        var line = (DataReceivedEventArgs)Activator.CreateInstance(typeof(DataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance,
            null, new object[] { "<record_error error=\"" + error + "\"/>" }, null);
        typeof(NDIRecorder).GetMethod("OnProcess_OutputDataReceived", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(recorder, new object[] { null, line });
        lock (NotificationSystem.Instance.MessageQueue)
            Assert.Contains(NotificationSystem.Instance.MessageQueue, m => m.Message.EndsWith(" : " + error));
    }

    [Fact]
    public void ASourceChangeWhileIdleDoesNotRestartTheNextRecordingTheUserStops()
    {
        var recorder = new NDIRecorder(0, null);
        recorder.NDIRecordModel.NumFramesWritten = 5;

        // A start blocked after subscribing leaves the handler on; the source then changes.
        typeof(NDIRecorder).GetMethod("OnRecordingSourceChanged", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(recorder, new object[] { null, new SourceChangedEventArgs(0, null) });
        // A later recording's process ends; a restart would begin by clearing the frame count.
        typeof(NDIRecorder).GetMethod("Onprocess_Exited", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(recorder, new object[] { null, EventArgs.Empty });

        Assert.Equal(5, recorder.NDIRecordModel.NumFramesWritten);
    }

    private static void Load(PlaybackController controller, string file)
    {
        using (var block = new RootViewModel.ChangeBlock(controller.Player.Owner))
        {
            do
            {
                controller.Player.FileName = file;
            } while (!controller.Player.Owner.ChangedAndSync(block));
        }
    }
}
