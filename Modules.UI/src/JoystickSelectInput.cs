namespace Modules.UI
{
    // The input-select button rows of the control surfaces. Their shortcut state is the index of
    // the lit button; Default lights none (-1, as when a selection is toggled off; the TCS rows
    // take 255 for that).

    public enum Tc1lJoystickSelectInput
    {
        Default = -1
    }

    public enum Cs8000JoystickSelectInput
    {
        Default = -1
    }

    public enum Cs850JoystickSelectInput
    {
        Default = -1
    }

    public enum Cs450SelectInput
    {
        Default = -1
    }

    public enum TcsJoystickSelectInput
    {
        Default = 255
    }
}
