namespace Components.UI.AudioMixer
{
  /// <summary>
  /// A mixer stream a config popup can be asked for: an InputStream or an OutputStream.
  /// </summary>
  public interface IAudioStream
  {
  }
}
