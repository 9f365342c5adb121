namespace Components.UI.RemoteStreaming.Controls
{
    using Framework.UI;

    /// <summary>
    /// Asks, when signing out of a service, whether its page should be opened in the browser
    /// too (to end the session there); accepting answers yes.
    /// </summary>
    internal class BrowserPrompt : DialogModel
    {
        public override object Clone()
        {
            return new BrowserPrompt();
        }
    }
}
