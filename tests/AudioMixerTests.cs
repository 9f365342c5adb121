using System.Collections.Generic;
using System.Linq;
using Components.UI.AudioMixer;
using FrameWork.Communication3.CLR;
using Framework.UI;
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
}
