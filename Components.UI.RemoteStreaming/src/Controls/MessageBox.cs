namespace Components.UI.RemoteStreaming.Controls
{
    using Framework.UI;

    /// <summary>
    /// Our own messagebox for internal use.
    /// Show with DiaglogModel.Open, etc.
    /// </summary>
    public sealed class MessageBox : DialogModel
    {
        public string Message { get; set; }

        public MessageBox()
        {
            // Starts empty so Message is never null unless set so later.
            Message = string.Empty;
        }

        /// <summary>
        /// Copies only the message text.
        /// </summary>
        public override object Clone()
        {
            return new MessageBox() { Message = this.Message };
        }
    }
}
