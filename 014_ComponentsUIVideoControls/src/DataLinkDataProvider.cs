using Framework.UI.Video.DataLink;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Fills data-link placeholders (%key%) in names and comments from the shared data-link values.
    /// </summary>
    public class DataLinkDataProvider
    {
        public string GetFinalString(string srcString)
        {
            return DataLinkStateData.GetDataLinkStateData().GetFinalString(srcString);
        }
    }
}
