/*
 * Five auto-play action codes with explicit values zero to four.
 */
namespace Modules.UI
{
    public enum AutoPlayAction
    {
        DoNothing = 0,
        TurnOn = 1,
        TurnOff = 2,
        IsOn = 3,
        IsOff = 4
    }
}
