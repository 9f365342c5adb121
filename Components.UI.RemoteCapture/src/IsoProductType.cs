namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The ISO product state of the app; Unknown until the app has set it.
    /// </summary>
    public enum IsoProductType
    {
        Unknown,
        Unexpired,
    }
}
