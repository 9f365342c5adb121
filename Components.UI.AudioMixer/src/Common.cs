/*
 * Defines small types shared across the mixer. One is a communication callback that turns any
 * state change into a VU-thread notification on its mixer. The others are plain argument classes
 * for config-popup requests, config changes and solo clearing.
 */
namespace Components.UI.AudioMixer
{
  using System.Windows.Controls;
  using Components.UI.Services;

  public class VuCallback : FrameWork.Communication4.CLR.ManagedEvent
  {
    protected AudioMixer4 _parent;
    public VuCallback(AudioMixer4 mixer)
    {
      this._parent = mixer;
    }

    /// <summary>
    /// The data is ignored; any change of any type only signals the parent mixer.
    /// </summary>
    public override void Changed<T>(FrameWork.Communication4.CLR.StateData<T> data)
    {
      this._parent.NotifyVuThreadOfChange();
    }
  }

  public class AudioConfigRequestEventArgs
  {
    private System.Windows.FrameworkElement _PlacementTarget;
    public System.Windows.FrameworkElement PlacementTarget
    {
      get { return _PlacementTarget; }
      set { _PlacementTarget = value; }
    }

    private IAudioStream _AudioStream;
    public IAudioStream AudioStream
    {
      get { return _AudioStream; }
      set { _AudioStream = value; }
    }
  }

  public class AudioConfigChangedEventArgs
  {
    public enum StreamType { Output, Input, Unknown }
    // The host's preview windows (Modules.UI) wait for fader moves under these names; the streams
    // raise every level change, fader moves included, as Levels.
    public enum ChangedType { AdvancedAudio, Delay, Levels, All, FaderLevel = Levels, FaderLevelSilentlyApplyToHardware = Levels }
    
    private StreamType _Stream = StreamType.Unknown;
    public StreamType Stream { get { return _Stream; } set { _Stream = value; } }

    /// <summary>
    /// −1 is the value while no stream index has been set.
    /// </summary>
    private int _Index = -1;
    public int Index { get { return _Index; } set { _Index = value; } }

    private ChangedType _Type;
    public ChangedType Type { get { return _Type; } set { _Type = value; } }
  }

  public class ClearSoloEventArgs
  {
    /// <summary>
    /// InputPane casts its Ctrl-key flag directly to this enum: 0 (no Ctrl) means ClearAll and 1
    /// (Ctrl held) means ClearOutputOnly. Reordering the members changes that mapping.
    /// </summary>
    public enum ClearSoloType { ClearAll, ClearOutputOnly, ClearInputOnly }
    private ClearSoloType _clearSoloType;
    public ClearSoloType ClearType { get { return _clearSoloType; } set { _clearSoloType = value; } }
  }
}
