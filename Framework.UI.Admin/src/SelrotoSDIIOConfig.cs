/*
 * Describes the 3Play SDI-I/O product as constant overrides of ProductConfig, keyed in
 * ProductConfigRetriever by Name "VIZSDIIO" and ProductType.PRODUCT_VIZSDIIO. Its feature flags,
 * format flags, update strings, screen size, KVM and HEVC answers and launcher script all match
 * Selroto2110IOConfig. The differences are the two keys, VerboseName and the splash image, so a
 * change meant for both classes has to be made in each.
 */
using FrameWork.Versions.Base.CLR;
using Framework.UI.Admin;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Catalogue entry for the SDI-I/O variant. Name "VIZSDIIO" is also the name of a separate
    /// class, GalvavikSDIIOSwConfig, that is listed earlier in the catalogue; with the last-match rule,
    /// this entry wins if both have this Name.
    /// </summary>
    class SelrotoSDIIOConfig : ProductConfig
    {
        /// <summary>
        /// This text differs from the class name, so callers must pass "VIZSDIIO" exactly, in upper
        /// case.
        /// </summary>
        public override string Name
        {
            get { return "VIZSDIIO"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_VIZSDIIO; }
        }

        public override string VerboseName
        { get { return "3Play SDI-I/O"; } }

        /// <summary>
        /// "3Play" is shared with the other 3Play entries, so ProductName alone cannot tell them
        /// apart; VerboseName carries the distinguishing text.
        /// </summary>
        public override string GenericName
        {
            get { return "3Play"; }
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
            get { return false; }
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
        /// Supports 1080 and 720 progressive at 60p, 30p and 24p. It has no 4K, 1440 or progressive
        /// SD support.
        /// </summary>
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
            get { return false; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        /// <summary>
        /// NTSC-J is reported as supported, alongside interlaced SD.
        /// </summary>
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
        /// Overrides the base false for SupportsHevc using expression-bodied syntax.
        /// </summary>
        public override bool SupportsHevc => true;

        public override string LauncherScriptPath
        {
            get { return "SelroTo_Startup.xml"; }
        }

        /// <summary>
        /// For UI culture it-IT, AppSplashPathForThisCulture gives Images\VIZSDIIO_splash.it-IT.bmp
        /// on Windows.
        /// </summary>
        public override string AppSplashPath
        {
            get { return "Images/VIZSDIIO_splash.bmp"; }
        }

        public override string BrandingPath
        {
            get { return string.Empty; }
        }
    }
}
