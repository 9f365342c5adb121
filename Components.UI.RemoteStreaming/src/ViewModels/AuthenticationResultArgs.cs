namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    ///     Describes the authentication result.
    /// </summary>
    public sealed class AuthenticationResultArgs
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets a boolean that indicates the authentication was successful.
        /// </summary>
        public bool IsSuccessful { get; private set; }

        /// <summary>
        ///     Gets the message related to this authentication result.
        /// </summary>
        public string Message { get; private set; }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Success is the default, so a failure must be passed explicitly.
        /// </summary>
        public AuthenticationResultArgs(string message, bool isSuccessful = true)
        {
            Message = message;
            IsSuccessful = isSuccessful;
        }

        #endregion
    }
}
