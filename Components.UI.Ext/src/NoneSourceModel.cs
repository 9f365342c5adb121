using System.Windows.Media;

namespace Components.UI.Ext
{
    /// <summary>
    /// The "no destination" entry of an output's source list.
    /// </summary>
    public class NoneSourceModel : ExternalSourceModel
    {
        public NoneSourceModel(string name)
        {
            Name = name;
            DisplayItemLabel = name;
            InputSourceType = InputSourceType.None;
            Online = true;
        }

        public override ImageSource Thumbnail { get { return DefaultThumbnail; } }
    }
}
