/*
 * Loads the video format list once, at type initialization, from an XML resource embedded in the
 * assembly. Each "format" element becomes an XDFormat, and two "Auto" entries are appended after
 * them. If loading fails, the exception is written to the console and Formats stays null. XDFormat
 * keeps the raw resolution, frame rate and encoding. Its settable Orientation swaps the effective
 * dimensions and aspect ratio, and SessionTag builds a display label from them.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Windows;
using System.IO;

namespace Framework.UI.Admin
{
    public static class XDFormats
    {
        #region Constructors

        static XDFormats()
        {
            try
            {
                // If the resource is missing, the null-conditional yields a null stream, the
                // StreamReader constructor throws, and the catch below handles it.
                XElement xDefFormats = XElement.Load(new StreamReader(Application.GetResourceStream(new Uri("pack://application:,,,/Framework.UI.Admin;component/XML/XD Formats.xml"))?.Stream));

                var formats = xDefFormats.Elements("format").Select(x => new XDFormat(x)).ToList();
                // Auto entries go last, NTSC first (false) and then PAL.
                formats.Add(new XDFormat(false));
                formats.Add(new XDFormat(true));

                // Assigned only when every step above succeeded.
                Formats = formats.ToArray();
            }
            catch (Exception x) { Console.WriteLine(x); }
        }

        #endregion

        #region Properties

        public static XDFormat[] Formats { get; private set; }

        #endregion
    }

    public class XDFormat
    {
        #region Fields

        private int _xRes;
        private int _yRes;

        #endregion

        #region Constructors

        public XDFormat(XElement format)
        {
            // A null element leaves every property at its default, so XRes and YRes stay 0.
            if (format == null)
                return;

            Name = (string)format.Attribute("format_name");
            ShortTag = (string)format.Attribute("short_tag");
            // Explicit int and bool casts of a missing attribute throw, which aborts the whole
            // load; string casts just give null.
            XRes = (int)format.Attribute("xres");
            YRes = (int)format.Attribute("yres");
            Interlaced = (bool)format.Attribute("interlaced");
            AspectRatio = (string)format.Attribute("aspect_ratio");
            Orientation = Orientation.Landscape;
            ColorSpace = (string)format.Attribute("color_space");
            // A missing is_psf gives false; any letter case of "true" gives true.
            IsPsF = string.Equals(a: "true", b: (string)format.Attribute("is_psf"), comparisonType: StringComparison.OrdinalIgnoreCase);

            FramerateNumerator = (int)format.Attribute("frame_rate_numerator");
            FramerateDenominator = (int)format.Attribute("frame_rate_denominator");
            // Rounds up, so 30000/1001 (29.97) gives 30 and 25/1 gives 25.
            Framerate = (int)Math.Ceiling((double)FramerateNumerator / FramerateDenominator);

            var enc_system = (string)format.Attribute("encoding_system");
            // Only the exact lowercase "ntsc" and "ntsc-j" are recognised; anything else,
            // including a missing attribute, becomes PAl.
            Encoding = enc_system == "ntsc" ? XDFormatEncoding.NTSC : enc_system == "ntsc-j" ? XDFormatEncoding.NTSC_J : XDFormatEncoding.PAl;
            IsPal = Encoding == XDFormatEncoding.PAl;
            IsNTSC = !IsPal;

            AudioLatency = (int)format.Attribute("audio_latency");

            // The suffix follows the encoding, not the interlaced attribute: 1080 with NTSC gives
            // "1080i", with PAL "1080p".
            SignalType = string.Format("{0}{1}", YRes, IsNTSC ? "i" : "p");

            // 720 and above is HD, so 486 or 576 is SD.
            HD = YRes >= 720;
            SD = !HD;
        }

        /// <summary>
        /// Sets no frame rate, so SessionTag returns an empty string, and SD and HD both stay
        /// false.
        /// </summary>
        public XDFormat(bool isPal)
        {
            Name = "Auto";
            ShortTag = "Auto";
            XRes = YRes = 0;

            IsPal = isPal;
            IsNTSC = !isPal;
            AspectRatio = "16:9";
            ColorSpace = "ccir_601";
            IsPsF = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Example: 1920x1080 landscape 16:9 at 30000/1001 interlaced gives "1080/59.94i". A
        /// portrait SD 720x486 at the same rate gives "486x720/59.94i (9:16)".
        /// </summary>
        public string SessionTag
        {
            get
            {
                if (FramerateDenominator <= 0 || FramerateNumerator <= 0)
                    return "";

                // Interlaced formats double the rate to the field rate.
                double fps = ((double)FramerateNumerator / FramerateDenominator) * (Interlaced ? 2 : 1);
                // PsF takes the suffix but does not change the fps doubling above.
                string iP = IsPsF ? "PsF" : (Interlaced ? "i" : "p");
                string aa = "";

                // The aspect suffix is added only for SD formats.
                if (SD)
                {
                    if (Orientation == Orientation.Square)
                        aa = " (1:1)";
                    else if (Orientation == Orientation.Portrait && AspectRatio.Contains(':'))
                        aa = " (" + AspectRatio.Split(':')[1] + ":" + AspectRatio.Split(':')[0] + ")";
                    else
                        aa = " (" + AspectRatio + ")";
                }

                var is_landscape_StandardAspectRatio = Orientation == Orientation.Landscape && (AspectRatio == "16:9" || AspectRatio == "4:3");
                // Width is shown unless the format is landscape 16:9 or 4:3.
                var show_head_aspect_ratio = Orientation != Orientation.Landscape || !is_landscape_StandardAspectRatio;

                // Compares raw resolution, so a rotated 3840x2160 keeps the prefix.
                var prefix4K = YRes == 2160 && XRes == 3840 ? "4K " : "";
                // "0.##" prints up to two decimals, so 60 becomes "60" and 59.94 stays "59.94".
                return string.Format("{0}{1}/{2:0.##}{3}{4}", prefix4K, show_head_aspect_ratio ? EffectiveXRes.ToString() + "x" + EffectiveYRes.ToString() : EffectiveYRes.ToString(), fps, iP, aa);
            }
        }

        /// <summary>
        /// Square uses _yRes for both sides, so 1920x1080 becomes 1080x1080.
        /// </summary>
        public int EffectiveXRes => Orientation switch
        {
            Orientation.Landscape => _xRes,
            Orientation.Portrait => _yRes,
            Orientation.Square => _yRes,
            _ => _xRes
        };

        public int EffectiveYRes => Orientation switch
        {
            Orientation.Landscape => _yRes,
            Orientation.Portrait => _xRes,
            Orientation.Square => _yRes,
            _ => _yRes
        };

        public int XRes
        {
            get => _xRes;
            private set => _xRes = value;
        }

        public int YRes
        {
            get => _yRes;
            private set => _yRes = value;
        }

        public string Name { get; private set;}
        public string ShortTag { get; private set;}
        public bool Interlaced { get; private set;}
        public string AspectRatio { get; private set;}

        /// <summary>
        /// Settable from outside; XML formats start Landscape, and a change alters SessionTag and
        /// the effective values.
        /// </summary>
        public Orientation Orientation { get; set; }

        public string ColorSpace { get; private set;}
        public int FramerateNumerator { get; private set; }
        public int FramerateDenominator { get; private set; }
        /// <summary>
        /// SessionTag ignores this value and reads the numerator and denominator instead.
        /// </summary>
        public int Framerate { get; set; }
        public bool IsPal { get; private set; }
        public bool IsNTSC { get; private set; }
        public XDFormatEncoding Encoding { get; private set; }
        public int AudioLatency { get; private set; }
        public string SignalType { get; private set; }
        public bool SD { get; private set; }
        public bool HD { get; private set; }
        public bool IsPsF { get; set; }

        public string SdiSessionTag => "SDI " + SessionTag;

        public string EffectiveAspectRatio
        {
            get
            {
                if (Orientation == Orientation.Square)
                    return "1:1";
                if (Orientation == Orientation.Portrait)
                {
                    // Only a two-part ratio is reversed, so "16:9" becomes "9:16"; any other text
                    // is returned unchanged.
                    var splits = AspectRatio.Split(':');
                    if (splits.Count() == 2)
                        return splits[1] + ":" + splits[0];
                    return AspectRatio;
                }
                    
                return AspectRatio;
            }
        }

        #endregion
    }

    public enum XDFormatEncoding
    {
        PAl,
        NTSC,
        NTSC_J
    }
    public enum Orientation
    {
        Landscape,
        Portrait,
        Square,
    }
}
