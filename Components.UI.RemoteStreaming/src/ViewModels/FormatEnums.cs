/*
 * BroadcastFormat uses distinct powers of two (1, 2, 4, 8), while H264Profile numbers from zero.
 */
namespace Components.UI.RemoteStreaming.ViewModels
{
    public enum BroadcastFormat
    {
        NTSC = 1,
        NTSCJ = 2,
        PAL = 4,
        Custom = 8,
    }

    public enum H264Profile
    {
        Baseline = 0,
        Main = 1,
        High = 2,
        HevcMain = 3,
    }
}
