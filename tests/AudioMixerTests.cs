using System.Collections.Generic;
using System.Linq;
using Components.UI.AudioMixer;
using FrameWork.Communication3.CLR;
using Framework.UI;
using FrameWork.Data.AudioMixer;
using Google.ProtocolBuffers;
using Xunit;

public class AudioMixerTests
{
    class Mixer : IAudioMixer
    {
        public List<SDIAudioEventArgs> Changes = new List<SDIAudioEventArgs>();
        public List<string> InputNames { get { return new List<string>(); } }
        public void SetVisibleSources(Dictionary<int, SourceFollowInfo> followInfoChanges) { }
        public void OnAllowSDIEmbeddedChanged(object sender, SDIAudioEventArgs e) { Changes.Add(e); }
    }

    [Fact]
    public void FocusMessageSetsTheActiveInputs()
    {
        var server = new FocusServer();

        server.ProcessXml(new Xml("<shortcut name=\"audio_focus_filtered\" value=\"1,x,3\"/>"));
        Assert.Equal(new[] { 1, 3 }, server.ActiveInputs.ToArray());

        server.ProcessXml(new Xml("<shortcut name=\"audio_focus_filtered\" value=\"3,4\"/>"));
        server.ProcessXml(new Xml("<shortcut name=\"audio_focus\" value=\"7\"/>"));
        Assert.Equal(new[] { 3, 4 }, server.ActiveInputs.ToArray());
    }

    [Fact]
    public void EmbeddedAudioChoiceReachesTheMixer()
    {
        var mixer = new Mixer();
        var sdi = new SDIAudioManager(2) { AudioMixer = mixer };

        sdi.SetEmbeddedAllowed(1, true);

        Assert.Equal(1, mixer.Changes.Single().InputChanged);
        Assert.True(mixer.Changes.Single().EmbeddedAudioEnabled);
    }

    [Fact]
    public void SavedPresetBufferKeepsEveryStreamSetting()
    {
        var input = ui_configuration.Types.input_stream.CreateBuilder()
            .SetId("input1").SetFaderLevelDb(-6f).SetInputType(ui_configuration.Types.input_type.TALKBACK)
            .AddGain(-3.5).AddGain(12).AddRoutingMasks(0x8000000000000201UL).AddFollowSources(300)
            .SetEq(ui_configuration.Types.eq.CreateBuilder().SetIsEnabled(true).Build())
            .SetCompressor(ui_configuration.Types.compressor.CreateBuilder().SetThreshold(-18).SetRatio(4).Build());
        var preset = ui_configuration.Types.preset.CreateBuilder().AddInputs(input.Build())
            .AddOutputs(ui_configuration.Types.output_stream.CreateBuilder().SetId("master").SetSolo(true).Build());
        var saved = ui_configuration.CreateBuilder().AddPresets(preset.Build()).AddPresets(preset.Build()).Build();

        var loaded = ui_configuration.CreateBuilder().MergeFrom(ByteString.CopyFrom(saved.ToByteArray())).Build();

        Assert.Equal(saved, loaded);
        var back = loaded.GetPresets(1).GetInputs(0);
        Assert.Equal(new[] { -3.5, 12 }, back.GainList.ToArray());
        Assert.Equal(0x8000000000000201UL, back.GetRoutingMasks(0));
        Assert.Equal(-18, back.Compressor.Threshold);
        Assert.True(loaded.GetPresets(0).GetOutputs(0).Solo);
    }

    [Fact]
    public void MasterKnobStepsTheMasterFaderUpTo20Db()
    {
        // The mixer's master output, whose prefix AudioMixer4 gives from the config's id in lower case
        // (AudioMixer4 and the presets' inputs hold WPF fields and do not load here).
        var config = new AudioMixerConfiguration("Components.UI.Audiomixer4." + System.Guid.NewGuid());
        var master = new OutputStream(config, config);
        master.ShortcutsPrefix = "master";
        var shortcuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

        shortcuts.TriggerShortcut("master_adjust_volume", 3.0, false);
        Assert.Equal(3f, master.FaderLevelDb);
        shortcuts.TriggerShortcut("master_adjust_volume", -1.5, false);
        Assert.Equal(1.5f, master.FaderLevelDb);
        Assert.Equal(1.5f, shortcuts.GetState("master_volume"));

        shortcuts.TriggerShortcut("master_adjust_volume", 25.0, false);
        Assert.Equal(20f, master.FaderLevelDb);
        Assert.Equal(20f, shortcuts.GetState("master_volume"));
    }

    [Fact]
    public void StateIsOnlyTakenWhenItChanges()
    {
        var shortcuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
        Assert.True(shortcuts.SetState("mixtest_solo", true));
        Assert.False(shortcuts.SetState("mixtest_solo", true));
        Assert.True(shortcuts.SetState("mixtest_solo", true, null, true));
    }
}
