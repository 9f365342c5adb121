namespace Components.UI.Config {
    /// <summary>The video format of the switcher, as the engine reports it.</summary>
    public static class SwitcherProperties {
        /// <summary>False until the engine has reported a format.</summary>
        public static bool PropertiesSet { get; private set; }
        public static int FramerateNumerator { get; private set; }
        public static int FramerateDenominator { get; private set; }
        public static int XRes { get; private set; }
        public static int YRes { get; private set; }
        public static bool Interlaced { get; private set; }
        public static int AspectRatioX { get; private set; }
        public static int AspectRatioY { get; private set; }
        public static bool PAL { get; private set; }
        public static int NumberOfHardwareInputs { get; set; }

        /// <summary>Frames per second, e.g. 30000/1001 = 29.97.</summary>
        public static double Framerate {
            get { return FramerateDenominator == 0 ? 0.0 : (double)FramerateNumerator / FramerateDenominator; }
        }

        public static double AspectRatioDouble {
            get { return AspectRatioY == 0 ? 0.0 : (double)AspectRatioX / AspectRatioY; }
        }

        /// <summary>
        /// Takes the format the engine reports. The reserved value (0 from every caller) and the
        /// waveform pedestal and 75% vectorscope flags, which belong to the scopes, are not kept.
        /// </summary>
        public static void SetProperties(int framerateNumerator, int framerateDenominator, int xRes, int yRes, bool interlaced,
                                         int aspectRatioX, int aspectRatioY, int reserved, bool pal,
                                         bool waveformPedestal, bool vectorscope75) {
            FramerateNumerator = framerateNumerator;
            FramerateDenominator = framerateDenominator;
            XRes = xRes;
            YRes = yRes;
            Interlaced = interlaced;
            AspectRatioX = aspectRatioX;
            AspectRatioY = aspectRatioY;
            PAL = pal;
            PropertiesSet = true;
        }
    }
}
