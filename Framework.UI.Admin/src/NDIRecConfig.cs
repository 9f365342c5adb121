/*
 * Describes the IsoCorder product as constant overrides of ProductConfig. It has no state, and
 * ProductConfigRetriever finds it by Name "NDIRec" or ProductType.PRODUCT_NDIREC. None of the HD
 * or 4K format flags are set. Interlaced SD is its only supported video mode, and media import is
 * its only enabled media feature.
 */
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Overrides none of ProductConfig's virtual members, so SupportsHevc, SupportsPremiumAccess
    /// and the session helpers all keep their base behaviour.
    /// </summary>
    class NDIRecConfig : ProductConfig
    {

        public override string Name
        {
            get { return "NDIRec"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_NDIREC; }
        }

        public override string VerboseName
        { get { return "ZennoNia IsoCorder"; } }

        /// <summary>
        /// VerboseName and GenericName are identical, so ProductConfigRetriever.ProductName gives
        /// the full "ZennoNia IsoCorder" once this entry is selected.
        /// </summary>
        public override string GenericName
        {
            get { return "ZennoNia IsoCorder"; }
        }

        public override bool UsesTimecodePanel
        {
            get { return false; }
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
            get { return false; }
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
        /// Every HD rate at 1080 and 720 is false here, as are 4K and 1440.
        /// </summary>
        public override bool Supports1080_60p
        {
            get { return false; }
        }
        public override bool Supports1080_30p
        {
            get { return false; }
        }
        public override bool Supports1080_24p
        {
            get { return false; }
        }
        public override bool Supports720_30p
        {
            get { return false; }
        }
        public override bool Supports720_24p
        {
            get { return false; }
        }

        public override bool SupportsProgressiveSd
        {
            get { return false; }
        }

        /// <summary>
        /// Interlaced SD is the only format flag in this class that returns true.
        /// </summary>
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

        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// All three paths are empty strings, so this product names no launcher script, splash
        /// image or branding image.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return string.Empty; }
        }

        public override string AppSplashPath
        {
            get { return string.Empty; }
        }

        public override string BrandingPath
        {
            get { return string.Empty; }
        }
    }
}
