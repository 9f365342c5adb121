/*
 * Describes the 3Play Mini on top of ThreePlayBaseConfig, selected by Name "3PXD440HDMI" or
 * ProductType.PRODUCT_3PLAY_MINI. Apart from a settable input count starting at 4, every value is
 * constant. Its format set is the narrowest of the 3Play configs: it supports only 30p at 1080 and
 * 720, progressive SD and NTSC-J. It is the only config here with interlaced SD turned off.
 */
using System;
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    public class ThreePlay440HDMIConfig : ThreePlayBaseConfig
    {
        private int _numInputs = 4; //needed anyway

        /// <summary>
        /// Overrides ThreePlayBaseConfig's NumInputs with a plain get and set over _numInputs. New
        /// instances from a later lookup start again at 4.
        /// </summary>
        public override Int32 NumInputs
        {
            get { return _numInputs; }
            set { _numInputs = value; }
        }

        public override string Name
        {
            get { return "3PXD440HDMI"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_3PLAY_MINI; }
        }

        /// <summary>
        /// VerboseName is "3Play Mini", while the Name key is "3PXD440HDMI" and GenericName is the
        /// shared "3Play".
        /// </summary>
        public override string VerboseName
        {
            get { return "3Play Mini"; }
        }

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

        public override bool Supports4kp60
        {
            get { return false; }
        }

        public override bool Supports4kp30
        {
            get { return false; }
        }

        public override bool Supports1440_60p
        {
            get { return false; }
        }

        /// <summary>
        /// Only the 30p rates are on at 1080 and 720, while 60p and 24p are off. The independent
        /// per-format flags of ProductConfig allow this mix.
        /// </summary>
        public override bool Supports1080_60p
        {
            get { return false; }
        }

        public override bool Supports1080_30p
        {
            get { return true; }
        }

        public override bool Supports1080_24p
        {
            get { return false; }
        }

        public override bool Supports720_30p
        {
            get { return true; }
        }

        public override bool Supports720_24p
        {
            get { return false; }
        }

        /// <summary>
        /// This is the one config here that reports progressive SD but not interlaced SD.
        /// </summary>
        public override bool SupportsProgressiveSd
        {
            get { return true; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return false; }
        }

        public override bool SupportsNtscJ
        {
            get { return true; }
        }

        /// <summary>
        /// ProductID, UpdateVersion and UpdateLevel are plain strings of digits; parse them before
        /// any numeric comparison.
        /// </summary>
        public override string ProductID
        {
            get { return "58"; }
        }

        public override string UpdateVersion
        {
            get { return "83"; }
        }

        public override string UpdateLevel
        {
            get { return "1"; }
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
        /// KVM is off, as it is for ThreePlay440Config.
        /// </summary>
        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// The launcher script and images match the other 3Play configs.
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
