using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using Components.UI.Config;
using Components.UI.Config.Config2;
using Xunit;

public class ConfigTests
{
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void SessionSettingsAreSavedAndReadBack()
    {
        string sessions = TempDir();
        var session = new SessionHandler();
        session.InitSessionHandler(sessions);
        session.SetAttribute("Delay", "3", "input_1", false);
        session.SetXmlElement(new XElement("output_config", new XAttribute("rows", 2)), true);

        Assert.True(File.Exists(Path.Combine(sessions, "Default", "Default.session")));
        var reopened = new SessionHandler();
        reopened.InitSessionHandler(sessions);
        Assert.Equal("3", reopened.GetAttribute("Delay", "input_1"));
        Assert.Equal("2", (string)reopened.GetXmlElement("output_config").Attribute("rows"));
        Assert.Equal("", reopened.GetAttribute("Delay"));
    }

    [Fact]
    public void SecondStartReadsTheSavedSlotAndNoAppDesktop()
    {
        // WorkspaceManager saves only the slot; on the next start LoadSavedSlot reads both back.
        string sessions = TempDir();
        var session = new SessionHandler();
        session.InitSessionHandler(sessions);
        session.SetAttribute("interface_selectedslot", "2", "workspaces", true);

        var reopened = new SessionHandler();
        reopened.InitSessionHandler(sessions);
        Assert.Equal("2", reopened.GetAttribute("interface_selectedslot", "workspaces"));
        Assert.False(reopened.GetAttribute("interface_appdesktop", "workspaces").ToLower().Equals("true"));
    }

    [Fact]
    public void SessionIsNotWrittenWhileSavingIsSuppressed()
    {
        string sessions = TempDir();
        var session = new SessionHandler();
        session.InitSessionHandler(sessions, true);
        session.SetAttribute("show_mes", "True", true);
        Assert.False(session.SessionIsLoadable(null, null));

        session.SuppressSaving = false;
        session.SaveSession();
        Assert.True(session.SessionIsLoadable(null, null));
    }

    [Fact]
    public void UserSettingsWrittenAtExitAreKept()
    {
        string dir = TempDir();
        var user = new UserHandler();
        user.InitUserHandler(dir);
        user.SaveForExit += (s, e) => user.SetAttribute("Folder", "Recent", "browser", false);
        user.TriggerSaveForExit();

        var reopened = new UserHandler();
        reopened.InitUserHandler(dir);
        Assert.Equal("Recent", reopened.GetAttribute("Folder", "browser"));
    }

    [Fact]
    public void NotificationReachesListenersAndReplacesOldNewsOfTheSameFile()
    {
        var notifications = new NotificationSystem();
        int changes = 0;
        notifications.MessageQueue.CollectionChanged += (s, e) => changes++;

        notifications.AddMessage("Disk full", PriorityLevel.Critical);
        notifications.AddMessage("clip.mov imported", "c:\\clips\\clip.mov", new object());
        notifications.AddMessage("clip.mov imported again", "C:\\Clips\\clip.mov", new object());

        Assert.True(changes >= 3);
        Assert.Equal(2, notifications.MessageQueue.Count);
        Assert.Equal("clip.mov imported again", notifications.MessageQueue[0].Message);
    }

    [Fact]
    public void FolderKindsReadAsTheirNames()
    {
        // As the browser finds a recording folder by its kind's name (FileBrowser.PanesAndContextMenus in
        // Components.UI.FileBrowsers) and a player's kinds combine.
        Assert.Equal("LastRecOnSessionName", DirectoryProperties.ShortcutType.LastRecOnSessionName.ToString());
        Assert.Equal("Video, Still", (DirectoryProperties.ShortcutType.Video | DirectoryProperties.ShortcutType.Still).ToString());
        Assert.Equal("None", default(DirectoryProperties.ShortcutType).ToString());
    }

    [Fact]
    public void FolderKindsDifferingInCaseOrPluralShareFolders()
    {
        string dir = TempDir();
        DirectoryProperties.SetProperties(DirectoryProperties.GetShortcutType("ddrdirectory"), dir, "");
        Assert.Equal(DirectoryProperties.ShortcutType.Unknown, DirectoryProperties.GetShortcutType("no such kind"));
        Assert.Equal(dir + Path.DirectorySeparatorChar, DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.ddrdirectory));

        DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.LIVESET, dir);
        Assert.Single(DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.LiveSets));
    }

    [Fact]
    public void ShowIsCreatedOnItsDrivesAndLoadedBack()
    {
        string sessions = TempDir(), driveE = TempDir(), driveF = TempDir();
        var primary = new List<ShowDrive> { new ShowDrive { m_drive_name = driveE, m_camA = 2, m_camB = 1 } };
        var backup = new List<ShowDrive> { new ShowDrive { m_drive_name = driveF, m_camA = 2 } };

        Assert.True(Show.IsUniqueName(sessions, "Game1"));
        Assert.NotNull(Show.New(sessions, "Game1", primary, backup, ""));
        Assert.False(Show.IsUniqueName(sessions, "Game1"));

        Show show = Show.Load(sessions, "Game1");
        Assert.Equal(2, show.DriveCount);
        Assert.True(show.ValidateDrives());
        Assert.True(Directory.Exists(show.GetSessionPathOnDrive(1)));
        Assert.Equal(new List<int> { 1, 2 }, show.GetRecordedInputs());
        Assert.Null(Show.Load(sessions, "Game2"));
    }

    [Fact]
    public void ExtensionsAreReadPerFilterAndAllIsTheirUnion()
    {
        string file = Path.Combine(TempDir(), "extensions.xml");
        File.WriteAllText(file, "<extensions><filter type=\"Video\"><ext>.MOV</ext><ext>.mp4</ext></filter>" +
                                "<filter type=\"Audio\"><ext>.wav</ext></filter><filter type=\"Bogus\"><ext>.x</ext></filter></extensions>");
        var handler = ExtensionHandler.GetExtensionHandler();
        handler.ParseExtensionsXML(file);

        Assert.Equal(new[] { ".mov", ".mp4" }, handler.GetExtensions(ExtensionHandler.FilterType.Video).ToArray());
        Assert.Equal(3, handler.GetExtensions(ExtensionHandler.FilterType.SYSTEM_ALL).Count);
        Assert.Empty(handler.GetExtensions(ExtensionHandler.FilterType.Still));
    }
}
