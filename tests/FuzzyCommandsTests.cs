using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.UI.Config;
using Processing.FuzzyCommands.CLR;
using Xunit;

public class FuzzyCommandsTests
{
    static FuzzyParser Parser()
    {
        var parser = new FuzzyParser("en", null);
        string dir = Path.GetTempPath();
        parser.AssignFiles(new List<FileInfo> { new FileInfo(Path.Combine(dir, "Intro Package.mp4")), new FileInfo(Path.Combine(dir, "Weather 2024.mov")), new FileInfo(Path.Combine(dir, "Roll Call.mp4")) }, DirectoryProperties.ShortcutType.Video);
        parser.AssignFiles(new List<FileInfo> { new FileInfo(Path.Combine(dir, "Slanted Broadcast.livegfx")) }, DirectoryProperties.ShortcutType.CGMedia);
        parser.AssignMacros(new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("{7}", "Opening Titles") });
        parser.AssignPtzPresets(new List<PtzData> { new PtzData { Alias = "Camera 2 Wide", Index = 3, InputSwitcherId = "input2", InputShortcutPrefix = "ptz2" } });
        return parser;
    }

    static string[] Names(AutomationCommand c) => c.Shortcuts.Select(s => (string)s.Attribute("name") + "=" + (string)s.Attribute("value")).ToArray();

    [Fact]
    public void SwitchCommandSelectsInputThenTransitions()
    {
        var c = Parser().Parse("Auto to camera 3");
        Assert.Equal(new[] { "main_b_row_named_input=input3", "main_background_auto=" }, Names(c));
        Assert.Equal(100, c.MatchQuality);
        Assert.False(c.Error);
    }

    [Fact]
    public void MisspeltCommandStillRunsButIsFlagged()
    {
        var c = Parser().Parse("cutt to cam2");
        Assert.Equal(new[] { "main_b_row_named_input=input2", "main_background_take=" }, Names(c));
        Assert.True(c.Error);
    }

    [Fact]
    public void PlayLoadsClipsInScriptOrderAndCanWait()
    {
        var parser = Parser();
        parser.Parse("play weather 2024 on ddr 2");
        var c = parser.Parse("play the intro on ddr 2 and wait after cut to camera 1");
        Assert.Equal(1, c.DdrIndex);
        Assert.True(c.DdrLoad && c.DdrPauseScroll);
        Assert.EndsWith("Intro Package.mp4", c.Filename);
        Assert.Equal(new[] { "ddr2_select_clip=1", "ddr2_play=" }, Names(c));
        Assert.Equal("main_background_take", (string)c.AfterMediaShortcuts.Last().Attribute("name"));
        Assert.EndsWith("Roll Call.mp4", parser.Parse("play roll call").Filename);
    }

    [Fact]
    public void NamesWithDigitsMatchOnlyWhole()
    {
        var parser = Parser();
        Assert.Equal("", parser.FindInput("wide").SwitcherId);
        var input = parser.FindInput("camera 2 wide");
        Assert.True(input.IsPtzPreset);
        Assert.Equal("ptz2", input.ShortcutPrefix);
        Assert.Equal("", parser.FindFile("2024", DirectoryProperties.ShortcutType.Unknown));
        Assert.EndsWith("Intro Package.mp4", parser.FindFile("package", DirectoryProperties.ShortcutType.Video));
    }

    [Fact]
    public void MacrosBuffersAliasesAndUnknownText()
    {
        var parser = Parser();
        Assert.Equal("{7}", (string)parser.Parse("play macro opening titles").Shortcuts[0].Element("entry").Attribute("value"));
        var load = parser.Parse("load buffer 2");
        Assert.True(load.BufferLoad);
        Assert.Equal(2, load.BufferIndex);
        Assert.Equal("", load.Filename);
        var alias = parser.Parse("name camera 1 as Bob Smith");
        Assert.Equal("input1", alias.InputID);
        Assert.Equal("Bob Smith", alias.InputAlias);
        parser.AssignInputAlias(alias.InputID, alias.InputAlias);
        Assert.Equal("input1", parser.FindInput("smith").SwitcherId);
        parser.AssignInputAlias("input4", "Bob Smith");
        Assert.Equal("input4", parser.FindInput("bob").SwitcherId);
        Assert.False(parser.Parse(" ").Error);
        var unknown = parser.Parse("someone waves");
        Assert.True(unknown.Error);
        Assert.Empty(unknown.Shortcuts);
        Assert.EndsWith(".livegfx", parser.FindFile(".livegfx", DirectoryProperties.ShortcutType.Unknown));
    }
}
