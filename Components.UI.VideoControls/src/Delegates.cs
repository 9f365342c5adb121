
/*
 * Two callback signatures: one reports router input and output counts with input names, and one
 * renames a hardware input.
 */
namespace Components.UI.VideoControls
{
    public delegate void RouterMappingsChangedDelegate(int inputN, int outputN, string[] inputNames);

    public delegate void RouterRenameInputDelegate(int hwInputNo, string swLongName, string swShortName, string audioLongName);
}
