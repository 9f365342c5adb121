/*
 * Carries an IAudioMixer as a DialogModel, and Clone builds a new dialog around the same mixer
 * instance, so the copy and the original drive one mixer.
 */
namespace Components.UI.AudioMixer
{
  using Framework.UI;

  public class AudioMixerDialog : DialogModel
  {
    private IAudioMixer _Audiomixer;

    public AudioMixerDialog(IAudioMixer audiomixer)
      : base()
    {
      this.Audiomixer = audiomixer;
    }

    public IAudioMixer Audiomixer
    {
      get { return _Audiomixer; }
      set { _Audiomixer = value; }
    }

    #region Clonable Interface Implementation

    public override object Clone()
    {
      return new AudioMixerDialog(this.Audiomixer);
    }
    #endregion
  }
}
