/*
 * Four enums number the video and audio input slots and the video and audio output slots. Each
 * puts its first slot at 0, uses None = -1 for no slot, and ends with Count.
 */
using System.Windows;

namespace Components.UI.VideoControls
{
    public enum TeeInID_Video
    {
        None = -1,
        NDI_1 = 0,
        NDI_2,
        NDI_3,
        NDI_4,
        NDI_5,
        NDI_6,
        NDI_7,
        NDI_8,
        NDI_9,
        /// <summary>
        /// Count follows NDI_9, so it is 9, the number of video input slots; a loop from 0 while
        /// below Count visits each slot.
        /// </summary>
        Count,
        // Names other parts use: the last input slot, and no input found.
        InLast = NDI_9,
        Ext_NotFound = None
    }
    public enum TeeInID_Audio
    {
        None = -1,
        NDI_1 = 0,
        NDI_2,
        NDI_3,
        NDI_4,
        NDI_5,
        NDI_6,
        NDI_7,
        NDI_8,
        NDI_9,
        Count,
        InLast = NDI_9
    }
    public enum TeeOutID_Video
    {
        None = -1,
        Swit_1 = 0,
        Swit_2,
        Swit_3,
        Swit_4,
        Swit_5,
        Swit_6,
        Swit_7,
        Swit_8,
        Swit_9,
        ExtHWOut1,
        ExtHWOut2,
        ExtHWOut3,
        ExtHWOut4,
        ExtHWOut5,
        ExtHWOut6,
        ExtHWOut7,
        ExtHWOut8,
        /// <summary>
        /// Count is 17: nine Swit slots at 0 to 8, then eight ExtHWOut slots at 9 to 16.
        /// </summary>
        Count
    }
    public enum TeeOutID_Audio
    {
        None = -1,
        AudCtrl_1 = 0,
        AudCtrl_2,
        AudCtrl_3,
        AudCtrl_4,
        AudCtrl_5,
        AudCtrl_6,
        AudCtrl_7,
        AudCtrl_8,
        AudCtrl_9,
        Count
    }
}
