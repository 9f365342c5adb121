using System;
using System.Linq;
using RemoteStream;
using Xunit;

public class RemoteStreamTests
{
    [Fact]
    public void PageNameLosesUrlBreakingCharactersAndIndexIsTheServerRoot()
    {
        var page = new WebPageConfig { PageName = "Sun day #1 (live)!" };
        Assert.Equal("Sun day 1 live", page.PageName);
        Assert.EndsWith("/Sun day 1 live.html", page.Url);

        page.PageName = "Index";
        Assert.EndsWith("/", page.Url);
    }

    [Fact]
    public void EachStreamInputTakesOnlyTheSavedRowWithItsIndex()
    {
        // One output record per input, as each input's network output.
        var outputs = new[] { NewOutput(), NewOutput() };
        var inputs = new[] { new StreamInputViewModel(0) { NetworkOutput = outputs[0] }, new StreamInputViewModel(1) { NetworkOutput = outputs[1] } };
        outputs[0].Id = "Left";
        outputs[1].Id = "Right";
        var rows = inputs.Select(x => x.SaveState()).ToArray();

        outputs[0].Id = outputs[1].Id = "";
        // As the main window loads them: every saved row is offered to every input.
        foreach (var row in Enumerable.Reverse(rows))
            foreach (var input in inputs)
                input.LoadState(row);

        Assert.Equal(new[] { "Left", "Right" }, inputs.Select(x => x.NetworkOutput.Id));
    }

    private static Framework.UI.Video.Network.Output.Output NewOutput()
    {
        var config = new Framework.UI.Video.Network.Output.Configuration("Network.Output.configuration." + Guid.NewGuid());
        config.AddDefaultItemToList("Outputs");
        return config.Outputs[0];
    }
}
