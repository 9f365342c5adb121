using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Linq;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
using Components.UI.Config;
using Components.UI.DDR.Models;
using Xunit;

public class DDRModelTests
{
    [Fact]
    public void ModelTreeReportsChangingWhileAnyChangeBlockIsOpen()
    {
        var root = new RootViewModel();
        var outer = new RootViewModel.ChangeBlock(root);
        var inner = new RootViewModel.ChangeBlock(root);
        inner.Dispose();
        Assert.True(root.Changing);
        Assert.True(root.ChangedAndSync(outer));
        Assert.False(root.Changing);
        outer.Dispose();
        Assert.False(root.Changing);
    }

    [Fact]
    public void AddedFilesSplitIntoTransitionsAndClipsByExtension()
    {
        // Clips resolve paths against the open session, which the program opens first.
        var session = Components.UI.Config.SessionHandler.GetSessionHandler();
        if (session.GetDirectory() == null)
            session.InitSessionHandler(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
        Assert.True(ClipModel.IsFileTransition("fade"));
        Assert.True(ClipModel.IsFileTransition(@"C:\media\wipe.TRANS"));
        Assert.True(ClipModel.IsFileTransition("spin.effect"));
        Assert.False(ClipModel.IsFileTransition("clip.mov"));
        Assert.False(ClipModel.IsFileTransition(null));
    }

    [Fact]
    public void PlayersContentNamesGiveTheBrowsersCategoriesAndTheStillsPlayer()
    {
        // As the lower pane names its players (ContentTypes="Clips|Stills|Audio", "Stills"); the model is made bare
        // (its constructor needs WPF). The browser lists the categories whose bits the player's flags carry.
        var update = typeof(DDRModel).GetMethod("UpdateContentTypes", BindingFlags.NonPublic | BindingFlags.Instance);
        var ddr = (DDRModel)FormatterServices.GetUninitializedObject(typeof(DDRModel));
        update.Invoke(ddr, new object[] { "Clips|Stills|Audio" });
        var video = Components.UI.Config.DirectoryProperties.ShortcutType.Video;
        var still = Components.UI.Config.DirectoryProperties.ShortcutType.Still;
        var flash = Components.UI.Config.DirectoryProperties.ShortcutType.Flash;
        Assert.Equal(video | still, ddr.ContentTypes & (video | still | flash));
        Assert.False(ddr.IsStillPlayer);

        update.Invoke(ddr, new object[] { "Stills" });
        Assert.Equal(still, ddr.ContentTypes & (video | still | flash));
        Assert.True(ddr.IsStillPlayer);
    }

    [Fact]
    public void PresetSettingsAreSavedAndReadBack()
    {
        var preset = new PresetModel(null, null);
        preset.LoopEnabled = true;
        preset.Speed = 0.5;
        preset.AutoPlayInTransitionType = autoplay_transition_type_enum.Transition;
        preset.AutoPlayOutSelectedTransitionIndex = 3;
        var elm = new XElement("preset");
        Assert.True(preset.GetXML(elm));

        var copy = new PresetModel(null, null);
        copy.SetXML(elm);
        Assert.True(copy.LoopEnabled);
        Assert.Equal(0.5, copy.Speed);
        Assert.Equal(autoplay_transition_type_enum.Transition, copy.AutoPlayInTransitionType);
        Assert.Equal(3, copy.AutoPlayOutSelectedTransitionIndex);
        Assert.Empty(copy.Clips);
    }

    [Fact]
    public void PlayStatusMovesThePlayingClipsPosition()
    {
        // The engine's status as the player reports it on "UI|preview|<i>:command", read by the deck's status
        // reader (NLEServer): its UI-thread step is run as BeginInvokeIfNecessary runs it with no application.
        // The model and clip are made bare (their constructors need WPF), with the fields the reader uses.
        var session = Components.UI.Config.SessionHandler.GetSessionHandler();
        if (session.GetDirectory() == null)
            session.InitSessionHandler(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var preset = new PresetModel(null, null);
        var clip = (ClipModel)FormatterServices.GetUninitializedObject(typeof(ClipModel));
        preset.Clips.Add(clip);
        var ddr = (DDRModel)FormatterServices.GetUninitializedObject(typeof(DDRModel));
        typeof(DDRModel).GetField("_playingPreset", flags).SetValue(ddr, preset);
        typeof(DDRModel).GetField("m_headEventLock", flags).SetValue(ddr, new object());
        typeof(DDRModel).GetField("m_headEvents", flags).SetValue(ddr, new List<AutoResetEvent>());
        var server = typeof(DDRModel).GetNestedType("NLEServer", BindingFlags.NonPublic);
        var reader = FormatterServices.GetUninitializedObject(server);
        server.GetField("_model", flags).SetValue(reader, ddr);
        server.GetField("_lastPlayingClip", flags).SetValue(reader, clip);
        server.GetField("_titleTimerLock", flags).SetValue(reader, new object());
        var step = server.GetNestedTypes(BindingFlags.NonPublic).Single(t => t.GetField("xml") != null);
        var call = Activator.CreateInstance(step);
        step.GetField("<>4__this").SetValue(call, reader);
        step.GetField("xml").SetValue(call, XElement.Parse("<heads_up_display file_id=\"" + clip.Id +
            "\" file_tc=\"20000000\" project_time=\"20000000\" project_len=\"100000000\" speed_num=\"100\" />"));

        step.GetMethod("<ReallyProcessXml>b__0", flags).Invoke(call, null);

        Assert.Same(clip, preset.PlayingClip);
        Assert.Equal(2.0, preset.CurrentTime);
        Assert.Equal(10.0, preset.ProjectDuration);
        Assert.False(clip.IsPaused);

        // A status without the file's time code moves the playlist time and keeps the clip's (the bare clip is
        // given the ids list its initializer makes).
        typeof(ClipModel).GetProperty("UsedIds", flags).SetValue(clip, new int[2]);
        step.GetField("xml").SetValue(call, XElement.Parse("<heads_up_display file_id=\"" + clip.Id +
            "\" project_time=\"30000000\" project_len=\"100000000\" speed_num=\"100\" />"));
        step.GetMethod("<ReallyProcessXml>b__0", flags).Invoke(call, null);
        Assert.Equal(3.0, preset.ProjectTime);
        Assert.Equal(2.0, preset.CurrentTime);
    }

    // A folder with a 10 s QuickTime movie (its movie header only), a still and a sound, which no reader reads.
    private static string MediaFolder()
    {
        var session = Components.UI.Config.SessionHandler.GetSessionHandler();
        if (session.GetDirectory() == null)
            session.InitSessionHandler(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        byte[] moov = new byte[36];
        new byte[] { 0, 0, 0, 36, (byte)'m', (byte)'o', (byte)'o', (byte)'v', 0, 0, 0, 28, (byte)'m', (byte)'v', (byte)'h', (byte)'d' }.CopyTo(moov, 0);
        moov[31] = 25;
        moov[35] = 250;
        File.WriteAllBytes(Path.Combine(dir, "movie.mov"), moov);
        File.WriteAllBytes(Path.Combine(dir, "still.png"), new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Path.Combine(dir, "sound.wav"), new byte[] { 1, 2, 3 });
        return dir;
    }

    // A player's model made bare (its constructor needs WPF) with the lock its change notices take.
    private static DDRModel BareModel()
    {
        var ddr = (DDRModel)FormatterServices.GetUninitializedObject(typeof(DDRModel));
        typeof(DDRModel).GetField("_change_lock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ddr, new object());
        return ddr;
    }

    // A clip of the preset made bare (its constructor needs WPF) with the fields the loader and the playlist read;
    // as the player adds a file (DDRModel.AddFile), it goes into the list before it has its path.
    private static ClipModel BareClip(PresetModel preset, string path)
    {
        var clip = (ClipModel)FormatterServices.GetUninitializedObject(typeof(ClipModel));
        typeof(Components.UI.DDR.Models.ViewModel).GetProperty("Parent").SetValue(clip, preset);
        preset.Clips.Add(clip);
        typeof(ClipModel).GetField("_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(clip, path);
        clip.FileExists = File.Exists(clip.Path);
        return clip;
    }

    // The loader's step for one clip as its batch runs it (ClipInfoLoader.Load, whose UI-thread call Mono's
    // WindowsBase lacks): the file is read, then its info goes onto the clip.
    private static void LoadInfo(ClipModel clip)
    {
        var loader = typeof(ClipInfoLoader);
        loader.GetMethod("Apply", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { clip,
            loader.GetMethod("Read", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { clip.Path }), File.Exists(clip.Path) });
    }

    [Fact]
    public void AStillAddedWithAMovieBothGoIntoThePlaylistThePlayerSends()
    {
        // The model is given the fields the playlist reads.
        string dir = MediaFolder();
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var ddr = BareModel();
        var preset = new PresetModel(null, ddr);
        var clips = new[] { "movie.mov", "still.png" }.Select(name => BareClip(preset, Path.Combine(dir, name))).ToArray();
        typeof(DDRModel).GetField("_playingPreset", flags).SetValue(ddr, preset);
        var server = typeof(DDRModel).GetNestedType("NLEServer", BindingFlags.NonPublic);
        var reader = FormatterServices.GetUninitializedObject(server);
        server.GetField("_titleTimerLock", flags).SetValue(reader, new object());
        typeof(DDRModel).GetField("_nle_server", flags).SetValue(ddr, reader);
        typeof(DDRModel).GetField("_nle_dest_name", flags).SetValue(ddr, "playback:command");
        var engine = new EngineStandInTests.Inbox();

        // As the player adds files (DDR.ClipEditing.xaml.cs AddFiles): the list is held back while the loader reads each clip's
        // info (its UI-thread step run as InvokeIfNecessary runs it with no application) and goes out after.
        preset.Loading = true;
        foreach (var clip in clips)
            LoadInfo(clip);
        using (new FrameWork.Communication3.CLR.Server("playback:command", engine))
        {
            preset.Loading = false;
            ddr.UpdatePlaylist(preset);
            var paths = engine.Next().Elements("segment").Select(x => (string)x.Attribute("path")).ToArray();
            Assert.Equal(new[] { clips[0].Path, clips[1].Path }, paths);
        }
    }

    [Fact]
    public void AMovieAStillAndASoundAddedToAPlayerGetTheirKinds()
    {
        // The extensions file the launcher names (the engine stand-in's), as the program reads it at its start.
        ExtensionHandler.GetExtensionHandler().ParseExtensionsXML(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration", "extensions.xml"));
        string dir = MediaFolder();
        var preset = new PresetModel(null, BareModel());
        var clips = new[] { "movie.mov", "still.png", "sound.wav", "missing.png", "movie.mov" }
            .Select(name => BareClip(preset, Path.Combine(dir, name))).ToArray();
        // A clip with a kind (here read back from a session) keeps it.
        clips[4].Type = DirectoryProperties.ShortcutType.Stream;

        // As the player adds files (DDR.ClipEditing.xaml.cs AddFilesInternal): the preset has the loader read the new clips' info.
        foreach (var clip in clips)
            LoadInfo(clip);
        Assert.Equal(new[] { DirectoryProperties.ShortcutType.Play, DirectoryProperties.ShortcutType.Still, DirectoryProperties.ShortcutType.Audio,
            DirectoryProperties.ShortcutType.None, DirectoryProperties.ShortcutType.Stream }, clips.Select(c => c.Type).ToArray());
        Assert.Equal(new[] { true, true, true, false, true }, clips.Select(c => c.IsValid).ToArray());
    }
}
