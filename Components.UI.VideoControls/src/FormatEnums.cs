/*
 * Enums for the picture aspect ratio, the broadcast standard and the encoding system.
 */
namespace Components.UI.VideoControls
{
    public enum AspectRatioType
    {
        SixteenByNine = 0,
        FourByThree,
        EightByNine,
        ThirtyTwoByNine,
    }

    public enum BroadcastFormatType
    {
        /// <summary>
        /// These numbers differ from EncodingSystem: PAL is 4 here but Pal is 0 there, so a cast
        /// between the two enums does not match them.
        /// </summary>
        NTSC = 1,
        NTSCJ = 2,
        PAL = 4,
        Custom = 8,
        Ntsc = NTSC,
        Pal = PAL,
    }

    public enum EncodingSystem
    {
        Pal = 0,
        Ntsc,
        NtscJ,
    }
}
