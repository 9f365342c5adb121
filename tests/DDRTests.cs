using System;
using System.IO;
using Components.UI.DDR;
using Xunit;

public class DDRTests
{
    [Fact]
    public void RunLogAppendsLinesToTheDayFileInTheMonthFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var now = DateTime.Now;
        var log = new DdrRunLog(dir);
        log.WriteLineToLog("clip 1 played");
        log.WriteLineToLog("clip 2 played");

        // The log keeps the Windows layout "<yyyy>\<MM> (<month>)\<yyyy>-<MM>-<dd>.log".
        string monthFolder = Path.Combine(dir, now.ToString("yyyy") + "\\" + now.ToString("MM") + " (" + now.ToString("MMMM)") + "\\");
        Assert.True(Directory.Exists(monthFolder));
        Assert.Equal(new[] { "clip 1 played", "clip 2 played" }, File.ReadAllLines(monthFolder + now.ToString("yyyy-MM-dd") + ".log"));
    }
}
