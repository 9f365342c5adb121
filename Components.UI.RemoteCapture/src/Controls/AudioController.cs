namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The audio settings of the window.
    /// </summary>
    public class AudioController
    {
    }
}
