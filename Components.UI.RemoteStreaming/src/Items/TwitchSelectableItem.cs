using System;

namespace Components.UI.RemoteStreaming.Items
{
    /// <summary>
    ///     A Twitch selectable item.
    /// </summary>
    public sealed class TwitchSelectableItem : SelectableItem
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the name of the twitch item.
        /// </summary>
        public override string Name
        {
            get { return GetPropertyValue<String>(nameof(Name)); }
            set { SetPropertyValue(nameof(Name), value); }
        }

        /// <summary>
        ///     Gets or sets the url template for the twitch item.
        /// </summary>
        public string UrlTemplate
        {
            get { return GetPropertyValue<String>(nameof(UrlTemplate)); }
            set { SetPropertyValue(nameof(UrlTemplate), value); }
        }

        /// <summary>
        ///     Gets or sets if this is a default item.
        /// </summary>
        public bool IsDefault
        {
            get { return GetPropertyValue<Boolean>(nameof(IsDefault)); }
            set { SetPropertyValue(nameof(IsDefault), value); }
        }

        /// <summary>
        ///     Gets or sets if this is the selected item.
        /// </summary>
        public override bool IsSelected
        {
            get { return GetPropertyValue<bool>(nameof(IsSelected)); }
            set { SetPropertyValue(nameof(IsSelected), value); }
        }

        #endregion
    }
}
