namespace Components.UI.Ext
{
    /// <summary>
    /// One NDI routing entry of the app.
    /// </summary>
    public class NDIRouting
    {
    }
}
