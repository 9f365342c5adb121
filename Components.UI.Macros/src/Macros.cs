/*
 * Declares a web page update contract and a delegate for shortcut recorder notifications.
 */
namespace Components.UI.Macros
{
    #region Interfaces
    public interface IMacroWebInterface
    {
        void UpdatePage(string xmlString);

        string PageName { get; }
    }
    #endregion

    internal delegate void ShortcutRecorderEventHandler(double delta, string shortcut);
}
