namespace Components.UI.Ext
{
    /// <summary>
    /// The overlay settings of one preview; the app keeps one per input.
    /// </summary>
    public class OverlayConfigViewModel
    {
    }
}
