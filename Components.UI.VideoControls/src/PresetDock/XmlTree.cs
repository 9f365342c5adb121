namespace Components.UI.VideoControls.PresetDock
{
    /// <summary>
    /// The XML state a preset tab component hands to its tab and takes back.
    /// </summary>
    public class XmlTree
    {
    }
}
