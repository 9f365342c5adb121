/*
 * Describes the 3Play 3P1 product. Like the other 3Play configs, it derives from
 * ThreePlayBaseConfig and keeps a settable input count in an instance field; everything else is
 * constant. ProductConfigRetriever builds fresh instances on each lookup, so a value written to
 * NumInputs lasts only as long as that instance is kept. A later lookup returns a new instance
 * that starts again at 4.
 */
using System;
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    public class ThreePlay3P1 : ThreePlayBaseConfig
    {
        /// <summary>
        /// Every new instance starts at 4. The setter accepts any int, including zero or negative
        /// values, without checks.
        /// </summary>
        private int _numInputs = 4;

        /// <summary>
        /// Overrides ThreePlayBaseConfig's NumInputs with a plain get and set over _numInputs.
        /// </summary>
        public override Int32 NumInputs
        {
            get { return _numInputs; }
            set { _numInputs = value; }
        }

        public override string Name
        {
            get { return "3P1"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_3P1; }
        }

        public override string VerboseName
        {
            get { return "3Play 3P1"; }
        }

        /// <summary>
        /// "3Play" is shared with the other 3Play entries, so ProductName gives the same text for
        /// all of them.
        /// </summary>
        public override string GenericName
        {
            get { return "3Play"; }
        }

        public override bool UsesTimecodePanel
        {
            get { return true; }
        }

        public override bool UsesExportMedia
        {
            get { return true; }
        }

        public override bool UsesImportMedia
        {
            get { return true; }
        }

        public override bool UsesSocialMedia
        {
            get { return true; }
        }

        public override bool RequiresLatestSessionType
        {
            get { return false; }
        }

        public override bool UsesAnimationStoreCreator
        {
            get { return false; }
        }

        /// <summary>
        /// Every HD and 4K format is true, along with interlaced SD and NTSC-J; progressive SD is
        /// the only format flag set false.
        /// </summary>
        public override bool Supports4kp60
        {
            get { return true; }
        }

        public override bool Supports4kp30
        {
            get { return true; }
        }

        public override bool Supports1440_60p
        {
            get { return true; }
        }

        public override bool Supports1080_60p
        {
            get { return true; }
        }

        public override bool Supports1080_30p
        {
            get { return true; }
        }

        public override bool Supports1080_24p
        {
            get { return true; }
        }

        public override bool Supports720_30p
        {
            get { return true; }
        }

        public override bool Supports720_24p
        {
            get { return true; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        public override bool SupportsProgressiveSd
        {
            get { return false; }
        }

        public override bool SupportsNtscJ
        {
            get { return true; }
        }

        public override string ProductID
        {
            get { return "??"; }
        }

        public override string UpdateVersion
        {
            get { return "??"; }
        }

        public override string UpdateLevel
        {
            get { return "??"; }
        }

        /// <summary>
        /// The minimum screen size is 1600 by 1050.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1600; }
        }

        public override int MinimumResY
        {
            get { return 1050; }
        }

        /// <summary>
        /// Reports KVM support, unlike ThreePlay440Config and ThreePlay440HDMIConfig.
        /// </summary>
        public override bool SupportsKvm
        {
            get { return true; }
        }

        /// <summary>
        /// Uses the same launcher script and images as the other 3Play configs. For culture en-GB,
        /// the splash becomes Images\3PLAY_AppSplashScreen.en-GB.bmp on Windows.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "3Play.xml"; }
        }

        public override string AppSplashPath
        {
            get { return "Images/3PLAY_AppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/3PLAY_Horizontal.PNG"; }
        }
    }
}
