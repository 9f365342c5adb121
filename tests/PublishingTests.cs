using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using Xunit;

public class PublishingTests
{
    static string Helper(string lines)
    {
        string path = Path.Combine(Path.GetTempPath(), "publish-helper-" + Guid.NewGuid().ToString("N") + ".sh");
        File.WriteAllText(path, "#!/bin/sh\nsleep 0.5\n" + string.Concat(lines.Split('|').Select(l => "echo '" + l + "'\n")));
        Process.Start("chmod", "+x " + path).WaitForExit();
        return path;
    }

    [Fact]
    public void PluginReadsProgressErrorAndLink()
    {
        var progress = new ConcurrentQueue<double>();
        var plugin = new Plugin();

        Assert.False(plugin.Start(Helper("[10%]|[55%]|link:http://localhost/v/1|Error: 0000002a"), "", progress.Enqueue));
        Assert.Equal(0x2au, plugin.ErrCode);
        Assert.Equal("link:http://localhost/v/1", plugin.Link);
        SpinWait.SpinUntil(() => progress.Count == 2, 5000);
        Assert.Equal(new[] { 10.0, 55.0 }, progress.OrderBy(p => p));

        Assert.True(plugin.Start(Helper("[100%]|Error: 00000000"), "", p => { }));

        // Without a progress callback the error and link lines still count.
        Assert.False(plugin.Start(Helper("link:http://localhost/v/2|Error: 0000002b"), "", null));
        Assert.Equal(0x2bu, plugin.ErrCode);
        Assert.Equal("link:http://localhost/v/2", plugin.Link);
    }

    [Fact]
    public void AccountsAndImportItemsRoundTripThroughXml()
    {
        Guid id = Guid.NewGuid();
        Guid ftp = SiteManager.Sites.First().Identifier;
        AccountManager.Load(new XElement("Accounts",
            new XElement("user", new XAttribute("id", id), new XAttribute("site_id", ftp), new XAttribute("media_type", "Clips")),
            new XElement("user", new XAttribute("id", Guid.NewGuid()))));
        AccountManager.Accounts.Single().Auth = "secret";
        string saved = AccountManager.Serialize(SaveOptions.None);
        Assert.DoesNotContain("secret", saved);
        AccountManager.Load(XElement.Parse(saved));

        Account account = AccountManager.Accounts.Single();
        Assert.Equal(id, account.ID);
        Assert.Equal("FTP", account.SiteName);
        Assert.Equal(MediaType.Clip, account.MediaType);
        Assert.Equal("secret", account.Auth);
        Assert.Same(account, AccountManager.GetClipAccounts().Single());
        Assert.Empty(AccountManager.GetStillAccounts());

        ImportManager.Load(new XElement("ImportItems",
            new ImportItem("a.mov", "/tmp/out") { State = ProcessingState.Failed }.Serialize(),
            new ImportItem("b.mov", "/tmp/out") { State = ProcessingState.Complete }.Serialize()));
        ImportManager.Load(ImportManager.Serialize());

        ImportItem item = ImportManager.ImportItems.Single();
        Assert.Equal("a.mov", item.FileLocation);
        Assert.Equal(ProcessingState.Failed, item.State);
    }

    [Fact]
    public void PublishRunsEachWaitingItemAndShutsOffWhenDone()
    {
        // MediaInfo holds an ImageSource (no PresentationCore under Mono), so the item goes to the
        // read-only local export entry, which needs no helper run. Mono's Dispatcher cannot queue
        // the worker thread's notifications, so they are off.
        var item = new QueueItem { Title = "t", IgnoreNotifications = true };
        item.Accounts.Add(new AccountInfo { IsReadOnly = true, IsSelected = true, IgnoreNotifications = true });
        QueueManager.QueueItems.Add(item);

        PublishingServices.AutoShutOff = true;
        PublishingServices.IsProcessing = true;
        Assert.True(SpinWait.SpinUntil(() => !PublishingServices.IsProcessing, 10000));

        Assert.Equal(ProcessingState.Complete, item.State);
        Assert.Equal(ProcessingState.Complete, item.Accounts[0].State);
        Assert.False(item.IsPublishing);
        QueueManager.QueueItems.Remove(item);
    }

    [Fact]
    public void DeleteTokenAsksTheHelperToForgetTheUser()
    {
        string seen = Path.GetTempFileName();
        string helper = Helper("");
        File.AppendAllText(helper, "printf '%s|' \"$@\" > " + seen + "\n");

        new Plugin().DeleteToken(helper, "ann smith", true);

        Assert.Equal("-mode|DeleteToken|-user|ann smith|-showbrowser|", File.ReadAllText(seen));
    }

    [Fact]
    public void TheHelperBesideTheProgramPublishesToAFolderAccountAndFailsAMissingFile()
    {
        // A queue item's MediaInfo holds an ImageSource (no PresentationCore under Mono), so the helper
        // is run here as PublishingServices runs it for an item and a "File Copy" account.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "publish-" + Guid.NewGuid().ToString("N"))).FullName;
        string folder = Directory.CreateDirectory(Path.Combine(dir, "share")).FullName, clip = Path.Combine(dir, "clip.mov");
        File.WriteAllBytes(clip, new byte[200000]);
        string Publish(string file) => string.Format("-mode \"Publish\" -site \"File Copy\" -user \"\" -file \"{0}\" -title \"t\" -comment \"\" -location \"{1}\"", file, folder);
        var progress = new ConcurrentQueue<double>();
        var plugin = new Plugin();

        Assert.True(plugin.Start(PublishingServices.PluginLocation, Publish(clip), progress.Enqueue));
        Assert.Equal(200000, new FileInfo(Path.Combine(folder, "clip.mov")).Length);
        Assert.Equal("link:" + new Uri(Path.Combine(folder, "clip.mov")).AbsoluteUri, plugin.Link);
        Assert.True(SpinWait.SpinUntil(() => progress.Contains(100), 5000));

        Assert.False(plugin.Start(PublishingServices.PluginLocation, Publish(Path.Combine(dir, "gone.mov")), progress.Enqueue));
        Assert.NotEqual(0u, plugin.ErrCode);
        Assert.Equal(string.Empty, plugin.Link);
    }

    [Fact]
    public void ImportsCreatedBackToBackAreCopiedAndAMissingFileIsLeftFailed()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"))).FullName;
        string export = Path.Combine(dir, "export"), gone = Path.Combine(dir, "gone.mov");
        File.WriteAllText(Path.Combine(dir, "a.mov"), "a");
        File.WriteAllText(Path.Combine(dir, "b.mov"), "b");

        ImportManager.Create(Path.Combine(dir, "a.mov"), export);
        ImportManager.Create(Path.Combine(dir, "b.mov"), export);
        ImportManager.Create(gone, export);
        ImportItem missing = ImportManager.ImportItems.ToArray().Single(i => i.FileLocation == gone);

        Assert.True(SpinWait.SpinUntil(() => missing.State == ProcessingState.Failed && !ImportManager.ImportItems.ToArray().Any(i => i.State == ProcessingState.Configured), 10000));
        Assert.Equal("ab", File.ReadAllText(Path.Combine(export, "a.mov")) + File.ReadAllText(Path.Combine(export, "b.mov")));
    }

    [Fact]
    public void TheImportThreadWaitsForAnImportBeingAddedOnAnotherThread()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"))).FullName;
        string export = Path.Combine(dir, "export"), file = Path.Combine(dir, "a.mov");
        File.WriteAllText(file, "a");
        ProcessingState whileAdding = ProcessingState.Failed;
        // The list's change events run on the adding thread (a bound view's, as the program's list
        // views have them); the import thread is running meanwhile.
        NotifyCollectionChangedEventHandler adding = (s, e) =>
        {
            // Only the add is this test's; the import thread's own removal of a completed item comes here too.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;
            PublishingServices.LaunchProcessor();
            Thread.Sleep(500);
            whileAdding = ((ImportItem)e.NewItems[0]).State;
        };
        ((INotifyCollectionChanged)ImportManager.ImportItems).CollectionChanged += adding;
        ImportManager.Create(file, export);
        ((INotifyCollectionChanged)ImportManager.ImportItems).CollectionChanged -= adding;

        Assert.Equal(ProcessingState.Configured, whileAdding);
        Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(export, "a.mov")), 10000));
    }
}
