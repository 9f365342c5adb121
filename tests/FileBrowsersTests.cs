using System.Linq;
using Components.UI.FileBrowsers;
using Xunit;

public class FileBrowsersTests
{
    [Fact]
    public void RecentFoldersKeepTheNewestFive()
    {
        var recent = new QueueSizeLimited<string>(5);
        for (int i = 1; i <= 7; i++)
            recent.Enqueue(@"D:\Media\" + i);

        Assert.Equal(new[] { 3, 4, 5, 6, 7 }.Select(i => @"D:\Media\" + i), recent.ToArray());
    }
}
