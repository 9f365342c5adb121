using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;
using Components.UI.VideoControls.Entities;
using Modules2.Replay.WPF;
using Xunit;

public class ReplayTests
{
    [Fact]
    public void IndexHeaderGivesItsFrameRate()
    {
        // 16-byte MPEG index header: frame-rate code 7 (59.94) in bits 6-9 of the information fields.
        byte[] bytes = new byte[16];
        BitConverter.GetBytes((ushort)1920).CopyTo(bytes, 8);
        BitConverter.GetBytes((ushort)(7 << 6 | 1 << 10)).CopyTo(bytes, 12);

        MpgHeader header;
        Assert.True(IndexLoader.Read(new BinaryReader(new MemoryStream(bytes)), out header));
        Assert.Equal(1920, header.xRes);
        Assert.True(header.Progressive);

        bool isDropFrame;
        Assert.Equal(59.94, IndexLoader.GetFrameRate(header.FrameRateValue, out isDropFrame), 2);
        Assert.True(isDropFrame);
        Assert.False(IndexLoader.Read(new BinaryReader(new MemoryStream(new byte[8])), out header));
    }

    [Fact]
    public void InvertedSurfaceRangeIsComparedOnTheFaderScale()
    {
        var fader = new FaderData { Inverse = true, UserSetPosn = 0.5 };

        Assert.False(fader.FilterSurfaceTbar(32, 28));
        Assert.True(fader.FilterSurfaceTbar(52, 48));
    }

    [Fact]
    public void ClockSourcesReadBackFromTheirDescriptions()
    {
        string name = ProductionClockModel.GetEnumDescription<ClockSourceType>(ClockSourceType.eSystemclock);

        Assert.Equal(ClockSourceType.eSystemclock, ProductionClockModel.GetValueFromDescription<ClockSourceType>(name));
        Assert.Throws<ArgumentException>(() => ProductionClockModel.GetValueFromDescription<ClockSourceType>("nothing"));
    }

    [Fact]
    public void RecordingStatusStartsWhereTheRecordingHadGot()
    {
        var model = new MainModel(4, 2);
        model.RecordingUpdate(4, 10.0);
        model.Recording = true;
        model.RecordingUpdate(4, 12.5);

        model.GetRecordingStatus(out int tracks, out double start, out double reached);
        Assert.Equal(new[] { 4.0, 10.0, 12.5 }, new[] { tracks, start, reached });
    }

    [Fact]
    public void ImportedClipsAreNumberedPastTheClipBefore()
    {
        var clips = new ClipsModel();
        clips.Add(new Clip(1, 25.0, 0, 10, 0, 10) { ID = 7 });
        clips.Add(new Clip("a.mov", 25.0, 0, 10, 0, 10, "a"));
        clips.Add(new Clip("b.mov", 25.0, 0, 10, 0, 10, "b"));
        clips.ReSyncID(1, 2);
        Assert.Equal(new[] { 7, 8, 9 }, new[] { clips[0].ID, clips[1].ID, clips[2].ID });
    }

    [Fact]
    public void NewPlaylistIsAppendedWithTheNextId()
    {
        var model = new MainModel(4, 2);
        model.AddNewPlaylist();
        model.AddNewPlaylist();
        model.Playlists.RemoveAt(0);
        model.AddNewPlaylist();
        Assert.Equal(3, model.Playlists[model.Playlists.Count - 1].ID);
    }

    [Fact]
    public void PlayAtDefaultSpeedThenStopLeavesThePlayerStopped()
    {
        var playa = new PlaybackController(1, "playa", new MainModel(4, 2));
        playa.SetPlaySpeed(1, 2);
        playa.Play(false);
        playa.GetPlaySpeed(out int num, out int den);
        Assert.Equal((1, 2), (num, den));
        playa.Play(true);
        playa.GetPlaySpeed(out num, out den);
        Assert.Equal((1, 1), (num, den));
        playa.Stop();
        Assert.True(playa.IsStopped() && !playa.IsStoppedAtProjectEnd());
    }

    [Fact]
    public void StartingARecordingAnnouncesTheNextTrack()
    {
        var model = new MainModel(4, 2) { TrackNo = 3 };
        model.RecordingUpdate(3, 20.0);
        int track = 0; double start = 0; MainModel.RecordReasonEnum reason = MainModel.RecordReasonEnum.eMarkIn;
        model.m_started_record_cb = (t, tc, r) => { track = t; start = tc; reason = r; };
        model.Recording = true;
        Assert.Equal((4, 20.0, MainModel.RecordReasonEnum.eRecord), (track, start, reason));
    }

    [Fact]
    public void TallyReplySetsTheOutputsLightsAndIgnoresOtherOutputs()
    {
        var model = new MainModel(4, 2);
        var tally = new ProcessTally(model);
        tally.ProcessXml(new Xml("<tally output=\"1\" program=\"true\"/>"));
        tally.ProcessXml(new Xml("<tally output=\"2\" preview=\"true\"/>"));
        Assert.True(model.Output(1).OnProgram);
        Assert.False(model.Output(1).OnPreview || model.Output(0).OnProgram);
    }

    [Fact]
    public void MusicReplyMarksOnlyThatFileImported()
    {
        var files = new System.Collections.ObjectModel.ObservableCollection<MusicFileModel>
        {
            new MusicFileModel { Path = "a.wav" }, new MusicFileModel { Path = "b.wav" }
        };
        new MusicController(files).ProcessXml(new Xml("<imported path=\"b.wav\"/>"));
        Assert.Equal(new[] { false, true }, new[] { files[0].Imported, files[1].Imported });
    }

    [Fact]
    public void TeeConfigReadsNdiAndTypedDestinationsAndSkipsUnknownOnes()
    {
        var tees = new OutputTeeConfig(XElement.Parse(
            "<output_tee_config><outputs><video><output category=\"ndi\" channel=\"2\"/><output category=\"bogus\" channel=\"1\"/>" +
            "<output category=\"output_hdmi\" channel=\"0\"/></video></outputs></output_tee_config>"));
        Assert.Equal(new[] { "output_network2", "output_hdmi0" }, tees.Video.ConvertAll(t => t.Type + "" + t.Index).ToArray());
        Assert.Empty(tees.Audio);
    }

    [Fact]
    public void TakeTradesTheTwoOutputsOverlays()
    {
        var overlays = new MainModel(4, 3).GetOverlays();
        DSKModel first = overlays.GetDSKOnOutput(0), second = overlays.GetDSKOnOutput(1), third = overlays.GetDSKOnOutput(2);
        overlays.Swap(1, 0);
        Assert.Equal(new[] { second, first, third }, new[] { overlays.GetDSKOnOutput(0), overlays.GetDSKOnOutput(1), overlays.GetDSKOnOutput(2) });
    }

    [Fact]
    public void RestoreTakesEachCamerasRecordingsFromTheShowsDrives()
    {
        string root = Path.Combine(Path.GetTempPath(), "replay_restore_" + Guid.NewGuid().ToString("N"));
        var drive = new Components.UI.Config.Config2.ShowDrive { m_drive_name = Path.Combine(root, "drive"), m_camA = 2 };
        Directory.CreateDirectory(drive.m_drive_name);
        var show = Components.UI.Config.Config2.Show.New(Path.Combine(root, "sessions"), "game", new System.Collections.Generic.List<Components.UI.Config.Config2.ShowDrive> { drive }, "", false);
        var model = new MainModel(8, 2);

        model.Restore(show, 4);

        Assert.Equal(4, model.NumInputs);
        Assert.Empty(model.RecordPaths[0]);
        Assert.Equal(Path.Combine(show.GetSessionPathOnDrive(0), "game - CAM2 - {0}.mov"), Assert.Single(model.RecordPaths[1]));
        Directory.Delete(root, true);
    }

    [Fact]
    public void UndoTakesTheLastAdditionOnceTheProgramHasStarted()
    {
        var ops = new Operations(null);
        var early = new System.Collections.Generic.List<PlayListItem>();
        ops.AddToUndoList(-1, null, early, true);
        Assert.Null(ops.PopUndo());

        ops.Initialized();
        ops.AddToUndoList(0, new System.Collections.Generic.List<Clip>(), null);
        ops.AddToUndoList(-1, null, early, true);

        Assert.True(ops.PopUndo().IsPlaylist);
        Assert.Equal(0, ops.PopUndo().Insert);
        Assert.Null(ops.PopUndo());
    }

    private static MainModel PlaylistOnOutput1()
    {
        var model = new MainModel(4, 2);
        model.Output(1).Playlist = new PlaylistModel(1, "show")
        {
            new PlayListItem(2, 0, 25.0, "2-1", "goal", 0, 60, 10, 20), new PlayListItem("b.mov", 25.0, "*3-1", "crowd", 0, 30, 5, 15)
        };
        model.Output(1).ActiveMode = OutputModel.Mode.ePlaylist;
        return model;
    }

    [Fact]
    public void PlaylistGoesToItsPlayerAsALoadThenPlayAndLoop()
    {
        var player = new EngineStandInTests.Inbox();
        using (new Server("test_playa|1:command", player))
        {
            var playa = new PlaybackController(1, "test_playa", PlaylistOnOutput1());
            playa.Play(true); // nothing goes out before the program has started
            playa.AppInitialized();
            playa.Play(true);
            playa.SetLoop(true);

            XElement load = player.Next(), speed = player.Next(), loop = player.Next();
            Assert.Equal("<load output=\"1\"><project loop=\"false\"><item in=\"10\" out=\"20\" track_no=\"2\" angle=\"0\" />" +
                "<item in=\"5\" out=\"15\" path=\"b.mov\" /></project></load>", load.ToString(SaveOptions.DisableFormatting));
            Assert.Equal(("play_speed", "1", "1"), (speed.Name.LocalName, (string)speed.Attribute("num"), (string)speed.Attribute("den")));
            Assert.Equal(("loop", "true"), (loop.Name.LocalName, (string)loop.Attribute("value")));
        }
    }

    [Fact]
    public void PlayerStatusMarksItsItemOnOutputAndMovesTheHeadsUpTimecode()
    {
        MainModel model = PlaylistOnOutput1();
        var playa = new PlaybackController(1, "test_playa", model);
        HeadsUpDisplayModel hud = model.Output(1).HUD;
        int updates = 0;
        hud.UpdatedEvent += (s, e) => updates++;
        playa.Play(true); // told to play; the player stops by itself at the project's end

        playa.ProcessStatus(XElement.Parse("<status player=\"1\" item=\"1\" item_time=\"7.5\" project_time=\"12.5\" project_end=\"20\" speed=\"1\"/>"));
        Assert.Equal(new[] { false, true }, model.Output(1).Playlist.Select(item => item.IsOnOutput(1)));
        Assert.False(model.Output(1).Playlist[1].IsOnOutput(0));
        Assert.Equal((7.5, "*3-1:crowd", HeadsUpDisplayModel.PBStateEnum.ePlay, 1), (hud.CurrentItemTimecode, hud.CurrentItemLabel, hud.PlaybackState, updates));
        Assert.False(playa.IsStoppedAtProjectEnd());

        playa.ProcessStatus(XElement.Parse("<status player=\"1\" item=\"1\" item_time=\"15\" project_time=\"20\" project_end=\"20\" speed=\"0\"/>"));
        Assert.Equal(15, hud.CurrentItemTimecode);
        Assert.True(playa.IsStoppedAtProjectEnd());
    }
}
