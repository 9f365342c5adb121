namespace Components.UI.RemoteStreaming.Items
{
    /// <summary>
    ///     A Restream selectable item.
    /// </summary>
    internal class RestreamSelectableItem : SelectableItem
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the name of the Restream item.
        /// </summary>
        public override string Name
        {
            get { return GetPropertyValue<string>(nameof(Name)); }
            set { SetPropertyValue(nameof(Name), value); }
        }

        /// <summary>
        ///     Gets or sets the value of the Restream item.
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
