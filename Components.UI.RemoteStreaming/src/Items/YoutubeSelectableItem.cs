namespace Components.UI.RemoteStreaming.Items
{
    /// <summary>
    ///     A Youtube selectable item.
    /// </summary>
    public sealed class YoutubeSelectableItem : SelectableItem
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the name of the youtube item.
        /// </summary>
        public override string Name
        {
            get { return GetPropertyValue<string>(nameof(Name)); }
            set { SetPropertyValue(nameof(Name), value); }
        }

        /// <summary>
        ///     Gets or sets the id of the youtube item.
        /// </summary>
        public string ID
        {
            get { return GetPropertyValue<string>(nameof(ID)); }
            set { SetPropertyValue(nameof(ID), value); }
        }

        /// <summary>
        ///     Gets or sets the token of the youtube item.
        /// </summary>
        public string Token
        {
            get { return GetPropertyValue<string>(nameof(Token)); }
            set { SetPropertyValue(nameof(Token), value); }
        }

        /// <summary>
        ///     Gets or sets the refresh token of the youtube item.
        /// </summary>
        public string RefreshToken
        {
            get { return GetPropertyValue<string>(nameof(RefreshToken)); }
            set { SetPropertyValue(nameof(RefreshToken), value); }
        }

        /// <summary>
        ///     Gets or sets the token type of the youtube item.
        /// </summary>
        public string TokenType
        {
            get { return GetPropertyValue<string>(nameof(TokenType)); }
            set { SetPropertyValue(nameof(TokenType), value); }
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
