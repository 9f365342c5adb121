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
}
