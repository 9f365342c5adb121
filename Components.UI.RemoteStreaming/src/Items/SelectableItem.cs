using Components.UI.Controls;

namespace Components.UI.RemoteStreaming.Items
{
    /// <summary>
    ///     A base class for selectable items.
    /// </summary>
    public class SelectableItem : DynamicBindableObject
    {
        /// <summary>
        ///     Gets or sets the name.  This is the display name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        ///     Gets or sets whether this is a selected item.
        /// </summary>
        public virtual bool IsSelected { get; set; }

        /// <summary>
        ///     Gets or sets if this is a selectable item.
        /// </summary>
        public virtual bool IsSelectable { get; set; }
    }
}
