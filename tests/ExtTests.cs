using System;
using System.Threading;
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
