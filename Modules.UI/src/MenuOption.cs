/*
 * Lists menu option identifiers without explicit values, so each member's number is its position:
 * TabsFollowPreview is 0 and AuxDefaultPreview is 20; reordering or inserting members changes
 * those numbers.
 */
namespace Modules.UI
{
    public enum MenuOption
    {
        TabsFollowPreview,
        TabsFollowVirtualInputs,
        TabsFollowAllDelegates,
        ShareMediaBuffersFolder,
        EnableKeyboardShortcuts,
        LockMouseToPrimaryMonitor,
        ViewportBkgdSwitching,
        TallyWatermarkSwitching,
        EnableMeAutoplayOut,
        ExtendPlay,
        TallyAutomation,
        DDRAutomation,
        AudioLevelsAutomation,
        IncapacitateAllHotspotsAutomation,
        OutputOnlyHotspots,
        BoostNonNative0,
        BoostNonNative6,
        BoostNonNative10,
        BoostNonNative20,
        AuxDefaultProgram,
        AuxDefaultPreview
    }
}
