using System.ComponentModel;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Where the production clock comes from: the timecode embedded in input N (value N-1), or
    /// the computer's clock. The descriptions are the names shown and saved in the session.
    /// </summary>
    public enum ClockSourceType
    {
        [Description("Input 1")] eInput1,
        [Description("Input 2")] eInput2,
        [Description("Input 3")] eInput3,
        [Description("Input 4")] eInput4,
        [Description("Input 5")] eInput5,
        [Description("Input 6")] eInput6,
        [Description("Input 7")] eInput7,
        [Description("Input 8")] eInput8,
        [Description("System Clock")] eSystemclock,
    }

    /// <summary>
    /// The frame-rate code of a recording index header (IndexLoader.GetFrameRate maps it).
    /// </summary>
    public enum FrameRateValueType
    {
        Unknown,
        Fps23_976,
        Fps24,
        Fps25,
        Fps29_97,
        Fps30,
        Fps50,
        Fps59_94,
        Fps60,
    }

    /// <summary>
    /// The transition fader's state as read from its position and speed feedback.
    /// </summary>
    public enum FaderState
    {
        Unknown,
        Off,
        On,
        FadingOn,
        FadingOff,
    }
}
