/*
 * Describes the TC1 product as constant overrides of ProductConfig, found by
 * ProductConfigRetriever under Name "TC1" or ProductType.PRODUCT_TC1. It turns on every feature
 * flag, including RequiresLatestSessionType and UsesAnimationStoreCreator, and every HD and 4K
 * format. Its minimum screen size, 1920 by 1080, is the largest among the configs here.
 */
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    class TC1Config : ProductConfig
    {

        public override string Name
        {
            get { return "TC1"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_TC1; }
        }

        /// <summary>
        /// Name, VerboseName and GenericName are all "TC1", so ProductName gives the same text as
        /// the lookup key.
        /// </summary>
        public override string VerboseName
        { get { return "TC1"; } }

        public override string GenericName
        {
            get { return "TC1"; }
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
            get { return true; }
        }
        public override bool UsesAnimationStoreCreator
        {
            get { return true; }
        }

        /// <summary>
        /// All 4K, 1440, 1080 and 720 progressive rates return true.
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

        /// <summary>
        /// Progressive SD and NTSC-J are the only format flags left false; interlaced SD is true.
        /// </summary>
        public override bool SupportsProgressiveSd
        {
            get { return false; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        public override bool SupportsNtscJ
        {
            get { return false; }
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
        /// At 1920 by 1080, this minimum is larger in both dimensions than the 1600 by 1050 most
        /// other products use.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1920; }
        }

        public override int MinimumResY
        {
            get { return 1080; }
        }

        public override bool SupportsKvm
        {
            get { return true; }
        }

        /// <summary>
        /// Overrides the base false. Together with SupportsKvm, this product reports both
        /// capabilities.
        /// </summary>
        public override bool SupportsHevc
        {
            get { return true; }
        }

        /// <summary>
        /// Has its own launcher script but shares the generic splash and logo images with
        /// HLC100Config and VS4000Config.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "TC1.xml"; }
        }

        public override string AppSplashPath
        {
            get { return "Images/GenericAppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/GenericZennoNiaLogo.PNG"; }
        }
    }
}
