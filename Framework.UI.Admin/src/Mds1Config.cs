/*
 * Describes the MD-S1 model as constant overrides of ProductConfig, with no fields and no logic.
 * ProductConfigRetriever picks it out of its catalogue by Name "MDS1" or by
 * ProductType.PRODUCT_MDS1. It enables the timecode panel, media import and social media, and
 * reports every listed video format as supported.
 */
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Of ProductConfig's virtual members, it overrides only SupportsPremiumAccess, changing the
    /// base value true to false. Every other virtual member keeps its base default.
    /// </summary>
    class Mds1Config : ProductConfig
    {

        public override string Name
        {
            get { return "MDS1"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_MDS1; }
        }

        /// <summary>
        /// VerboseName carries the "ZennoNia" prefix; GenericName is just "MD-S1".
        /// </summary>
        public override string VerboseName
        { get { return "ZennoNia MD-S1"; } }

        /// <summary>
        /// After this config is selected, ProductConfigRetriever.ProductName yields "MD-S1" rather
        /// than the prefixed VerboseName.
        /// </summary>
        public override string GenericName
        {
            get { return "MD-S1"; }
        }

        public override bool UsesTimecodePanel
        {
            get { return true; }
        }
        public override bool UsesExportMedia
        {
            get { return false; }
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
        /// Every format flag in this class returns true, from 4K 60p down through progressive SD,
        /// interlaced SD and NTSC-J.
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

        public override bool SupportsProgressiveSd
        {
            get { return true; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        public override bool SupportsNtscJ
        {
            get { return true; }
        }

        public override string ProductID
        {
            get { return "XX"; }
        }
        public override string UpdateVersion
        {
            get { return "XX"; }
        }
        public override string UpdateLevel
        {
            get { return "??"; }
        }

        public override int MinimumResX
        {
            get { return 1600; }
        }

        /// <summary>
        /// The minimum screen size is 1600 by 1050.
        /// </summary>
        public override int MinimumResY
        {
            get { return 1050; }
        }

        public override bool SupportsKvm
        {
            get { return false; }
        }

        public override bool SupportsPremiumAccess
        {
            get { return false; }
        }

        /// <summary>
        /// Names the same launcher script path, "NC1IO.xml", as NC1IOConfig, so the two products
        /// point at one script name.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "NC1IO.xml"; }
        }

        /// <summary>
        /// For UI culture en-US, AppSplashPathForThisCulture maps this to
        /// Images\MDS1_Splash.en-US.png on Windows.
        /// </summary>
        public override string AppSplashPath
        {
            get { return "Images/MDS1_Splash.png"; }
        }

        /// <summary>
        /// The empty string means this product gives no branding image path, unlike HLC100Config
        /// and TC1Config.
        /// </summary>
        public override string BrandingPath
        {
            get { return string.Empty; }
        }
    }
}
