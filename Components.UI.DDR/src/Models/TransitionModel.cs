using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// A playlist item that is a transition between the clips around it rather than a media file.
    /// </summary>
    public class TransitionModel : ClipModel
    {
        public TransitionModel(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
            Type = ShortcutType.Transition;
        }
    }
}
