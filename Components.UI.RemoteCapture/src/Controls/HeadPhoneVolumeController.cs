namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The headphone volume of the window.
    /// </summary>
    public class HeadPhoneVolumeController
    {
    }
}
