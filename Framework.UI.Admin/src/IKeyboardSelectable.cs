/*
 * Contract for keyboard-navigable items: a selection flag and moves to next, previous, first or
 * last, each returning a bool.
 */
namespace Framework.UI.Admin
{
    public interface IKeyboardSelectable
    {
        bool IsSelected { get; set; }

        bool SelectNext();

        bool SelectPrevious();

        bool SelectFirst();

        bool SelectLast();

        bool HandlesHorizontalKeyboard { get; }
    }
}
