using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Config;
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

    [Fact]
    public void StreamInputNamesComeBackFromTheSession()
    {
        string sessions = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SessionHandler.GetSessionHandler().InitSessionHandler(sessions);
        var input = new StreamInputViewModel(0) { NetworkOutput = NewOutput() };
        input.NetworkOutput.Id = "Left";
        // As the main window keeps its inputs on closing (input_config) and the App saves the session on exit.
        SessionHandler.GetSessionHandler().SetXmlElement(new XElement("input_config", new XElement("rows", input.SaveState())));
        SessionHandler.GetSessionHandler().TriggerSaveForExit();

        input.NetworkOutput.Id = "";
        SessionHandler.GetSessionHandler().InitSessionHandler(sessions);
        foreach (XElement row in SessionHandler.GetSessionHandler().GetXmlElement("input_config").Element("rows").Elements())
            input.LoadState(row);
        Assert.Equal("Left", input.NetworkOutput.Id);
    }

    [Fact]
    public void PagesAreWrittenFromTheTemplateAndASecondPageOfOneNameGetsItsNumber()
    {
        DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.DefaultApplicationData, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string dir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.DefaultApplicationData);
        Directory.CreateDirectory(Path.Combine(dir, "template"));
        var pages = new WebPageConfigDialog();
        pages.Configs.Add(new WebPageConfig { PageName = "news", Title = "Morning" });
        pages.Configs.Add(new WebPageConfig { PageName = "News", Title = "Evening" });

        // No template: no page is written.
        Assert.ThrowsAny<IOException>(() => pages.WriteHtmlFiles());
        Assert.Empty(Directory.GetFiles(dir, "*.html"));

        File.WriteAllText(dir + @"template\mds-hosted-page.html", "%channel_number%: %title%");
        pages.WriteHtmlFiles();
        Assert.Equal("1: Morning", File.ReadAllText(dir + "news.html"));
        Assert.Equal("2: Evening", File.ReadAllText(dir + "News1.html"));
    }

    [Fact]
    public void PageWrittenFromTheShippedTemplateCarriesTheStreamsFields()
    {
        DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.DefaultApplicationData, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string dir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.DefaultApplicationData);
        // The template as it ships beside the program, in the launcher's application data folder.
        string template = Path.Combine(dir, "template", "mds-hosted-page.html");
        Directory.CreateDirectory(Path.GetDirectoryName(template));
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "template", "mds-hosted-page.html"), template, true);
        var pages = new WebPageConfigDialog();
        pages.Configs.Add(new WebPageConfig { PageName = "live", Title = "Morning", Description = "From the hall" });
        pages.WriteHtmlFiles();
        string page = File.ReadAllText(dir + "live.html");
        // The folder is the other page test's too (the first one set): it finds no template.
        File.Delete(template);
        File.Delete(dir + "live.html");

        Assert.Contains("<title>Morning</title>", page);
        Assert.Contains("From the hall", page);
        Assert.Contains("id=\"playerElement1\"", page);
        Assert.Contains(":1935/live/Channel01/playlist.m3u8?DVR", page);
        Assert.DoesNotContain("%", page);
    }

    [Fact]
    public void APageWithoutALogoHidesTheLogoOnlyOnItsOwnPage()
    {
        string js = WriteScript(new WebPageConfig { PageName = "one" }, new WebPageConfig { PageName = "two", Logo1Path = "missing.png" });
        // The script every page loads: the line hiding the logo runs on page one (player element 1) only.
        Assert.StartsWith("if (document.getElementById('playerElement1') != null", Assert.Single(js.Split('\n'), l => l.Contains("logo_img")));
    }

    [Fact]
    public void APageTitleWithAQuoteAndALineBreakStaysOneScriptString()
    {
        string js = WriteScript(new WebPageConfig { PageName = "one", Title = "Say \"hi\"\nnow", Logo1Path = "missing.png" });
        Assert.Contains("\"title\":\"Say \\\"hi\\\"\\nnow\",", js);
    }

    // Writes the pages from a bare template and gives back the shared player script.
    private static string WriteScript(params WebPageConfig[] configs)
    {
        DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.DefaultApplicationData, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        string dir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.DefaultApplicationData);
        Directory.CreateDirectory(Path.Combine(dir, "template"));
        var pages = new WebPageConfigDialog();
        foreach (var config in configs)
            pages.Configs.Add(config);
        File.WriteAllText(dir + @"template\mds-hosted-page.html", "%title%");
        pages.WriteHtmlFiles();
        // The folder is the other page tests' too: they must find no template.
        File.Delete(dir + @"template\mds-hosted-page.html");
        return File.ReadAllText(dir + "wowza.js");
    }

    private static Framework.UI.Video.Network.Output.Output NewOutput()
    {
        var config = new Framework.UI.Video.Network.Output.Configuration("Network.Output.configuration." + Guid.NewGuid());
        config.AddDefaultItemToList("Outputs");
        return config.Outputs[0];
    }
}
