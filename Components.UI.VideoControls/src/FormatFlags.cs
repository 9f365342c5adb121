/*
 * A bit-flag set of video formats, with one bit per format.
 */
using System;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Each value is its own power of two, so formats combine with |; Hd1080p | Hd720p gives 72,
    /// and None (0) means no format.
    /// </summary>
    [FlagsAttribute]
    public enum FormatFlags
    {
        None = 0,
        FourKp60 = 1,
        FourKp30 = 2,
        Hd1080p60 = 4,
        Hd1080p = 8,
        Hd1080p24 = 16,
        Hd1080i = 32,
        Hd720p = 64,
        Hd720p30 = 128,
        Hd720p24 = 256,
        Sd43 = 512,
        Sd = 1024,
        Hd1080psf30 = 2048,
        Hd1080psf24 = 4096,
        Hd1440p = 8192,
        Uhd3840x1080p = 16384,
        Uhd1920x2160p = 32768,
    }
}
