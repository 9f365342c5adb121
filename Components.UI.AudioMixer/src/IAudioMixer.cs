namespace Components.UI.AudioMixer
{
  using System.Collections.Generic;
  using Framework.UI;

  /// <summary>
  /// The mixer as the program's panels and delegates use it (AudioMixer4 is the mixer).
  /// </summary>
  public interface IAudioMixer
  {
    List<string> InputNames { get; }

    void SetVisibleSources(Dictionary<int, SourceFollowInfo> followInfoChanges);

    void OnAllowSDIEmbeddedChanged(object sender, SDIAudioEventArgs e);
  }
}
