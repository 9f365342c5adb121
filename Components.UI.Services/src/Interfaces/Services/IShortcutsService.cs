/*
 * Declares a shortcut registry that registers providers, optionally with their children, and
 * attaches handlers by shortcut name. Commands are performed, triggered, sent to macros or updated
 * in state, either through a provider or by name alone.
 */
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IShortcutsService
    {
        void RegisterProvider(IShortcutProvider shortcutsProvider, bool children);

        void AttachHandler(string shortcutName, CommandHandler handler);

        void PerformCommand(IShortcutProvider shortcutsProvider, string command, ICommandState state);
        void PerformCommand(string shortcutName, ICommandState state);

        /// <summary>
        /// Here value defaults to null and macro to true, while the name-only overload requires
        /// value.
        /// </summary>
        void TriggerCommand(IShortcutProvider shortcutProvider, string commandName, object value = null, bool macro = true);
        void TriggerCommand(string commandName, object value, bool macro = true);

        void SentToMacros(IShortcutProvider shortcutProvider, string commandName, object value);

        void UpdateState(IShortcutProvider shortcutProvider, string commandName, object value);
        void UpdateState(string commandName, object value);

        string GetShortcutName(IShortcutProvider shortcutsProvider);
    }
}
