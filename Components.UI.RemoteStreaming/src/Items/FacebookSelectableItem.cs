namespace Components.UI.RemoteStreaming.Items
{
    /// <summary>
    ///     A facebook selectable item.
    /// </summary>
    public sealed class FacebookSelectableItem : SelectableItem
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the name of the facebook item.
        /// </summary>
        public override string Name
        {
            get { return GetPropertyValue<string>(nameof(Name)); }
            set { SetPropertyValue(nameof(Name), value); }
        }

        /// <summary>
        ///     Gets or sets the value of the facebook item.
        /// </summary>
        public string Value
        {
            get { return GetPropertyValue<string>(nameof(Value)); }
            set { SetPropertyValue(nameof(Value), value); }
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
