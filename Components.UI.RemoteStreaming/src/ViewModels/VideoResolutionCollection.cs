/*
 * Offers the fixed list of standard resolutions as a read-only collection of six shared static
 * instances, from 854x480 up to 3840x2160. Every new collection wraps the same objects, so a
 * change to one instance's size shows in all of them.
 */
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public sealed class VideoResolutionCollection : ReadOnlyCollection<VideoResolution>
    {
        /// <summary>
        /// SD is NTSC only and SDPAL is PAL only; QHD and UQHD are created disabled.
        /// </summary>
        public static readonly VideoResolution SD   =   new VideoResolution(854, 480, true, false, true);
        public static readonly VideoResolution SDPAL = new VideoResolution(768, 576, true, true, false);
        public static readonly VideoResolution HD   =   new VideoResolution(1280, 720, true, true, true);
        public static readonly VideoResolution FHD  =   new VideoResolution(1920, 1080, true, true, true);
        public static readonly VideoResolution QHD  =   new VideoResolution(2560, 1440, false, true, true);       
        public static readonly VideoResolution UQHD =   new VideoResolution(3840, 2160, false, true, true);

        /// <summary>
        /// The array order here is the enumeration order of the collection.
        /// </summary>
        public VideoResolutionCollection() : base(new[] { SD, SDPAL, HD, FHD, QHD, UQHD }) { }
    }
}
