/*
 * Declares a node in a tree of shortcut providers, with a parent, a prefix, child providers,
 * commands, and callbacks that bracket registration.
 */
namespace Components.UI.Services.Interfaces.Entities
{
    public interface IShortcutProvider
    {
        //Services
        Services.IShortcutsService ShortcutsService { get; set; }

        //Enteties
        IShortcutProvider ParentShortcutsProvider { get; set; }
        string ShortcutPrefix { get; set; }
        IShortcutProvider[] ShortcutProviderChildren { get; }
        ICommand[] Commands { get; }

        //Callbacks
        void ShortcutsRegisterBegin();
        void ShortcutsRegisterEnd();
    }
}
