/*
 * Describes the 3PXD440 3Play model on top of ThreePlayBaseConfig, with a settable input count
 * starting at 4 and otherwise constant values. ProductConfigRetriever finds it by Name "3PXD440"
 * or ProductType.PRODUCT_3PLAY_CHAOS. It and ThreePlay440HDMIConfig are the two configs here whose
 * ProductID, UpdateVersion and UpdateLevel are digit strings rather than "XX" or "??".
 */
using System;
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    public class ThreePlay440Config : ThreePlayBaseConfig
    {
        /// <summary>
        /// Starts at 4 for each instance and can be changed through NumInputs; the value lives only
        /// as long as this instance does.
        /// </summary>
        private int _numInputs = 4;
        public override Int32 NumInputs
        {
            get { return _numInputs; }
            set { _numInputs = value; }
        }

        public override string Name
        {
            get { return "3PXD440"; }
        }

        public override ProductType ProductType
        {
            // The type value's text does not follow the Name, so a lookup by type must use
            // PRODUCT_3PLAY_CHAOS.
            get { return ProductType.PRODUCT_3PLAY_CHAOS; }
        }

        public override string VerboseName
        {
            get { return "3Play 3PXD440"; }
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

        /// <summary>
        /// 4K and 1440 formats are off. All 1080 and 720 progressive rates are on, plus interlaced
        /// SD and NTSC-J.
        /// </summary>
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

        /// <summary>
        /// ProductID, UpdateVersion and UpdateLevel are returned as strings, so any numeric
        /// comparison needs explicit parsing; string order would put "8" after "76".
        /// </summary>
        public override string ProductID
        {
            get { return "54"; }
        }

        public override string UpdateVersion
        {
            get { return "76"; } //because 83-6 and 80-6 can't be downgraded to by 83-7 because they don't support serial protocol.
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
        /// Reports no KVM support, while ThreePlay3P1 and ThreePlay3PlayProConfig report it as
        /// supported.
        /// </summary>
        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// Uses the same launcher script and images as the other 3Play configs.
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
