/*
 * Supplies the fixed description of the HLC100 model. Every member is a constant getter that
 * overrides ProductConfig, so an instance holds no state and any two instances give the same
 * answers. ProductConfigRetriever adds one to its catalogue and returns it when a caller asks for
 * Name "HLC100" or ProductType.PRODUCT_HLC100.
 */
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Overrides only abstract members of ProductConfig and none of its virtual ones. Values such
    /// as SupportsHevc (false), SupportsPremiumAccess (true) and VisualTheme (Theme.Default)
    /// therefore come from the base class.
    /// </summary>
    class HLC100Config : ProductConfig
    {

        /// <summary>
        /// ProductConfigRetriever.GetProductConfig(string) compares this value using ordinal,
        /// case-sensitive ==, so "hlc100" would not select this entry.
        /// </summary>
        public override string Name
        {
            get { return "HLC100"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_HLC100; }
        }

        /// <summary>
        /// VerboseName and GenericName differ in prefix only: "Lorvolin AV-HLC100" against
        /// "AV-HLC100".
        /// </summary>
        public override string VerboseName
        { get { return "Lorvolin AV-HLC100"; } }

        /// <summary>
        /// Once this config is selected, ProductConfigRetriever.ProductName returns this text.
        /// </summary>
        public override string GenericName
        {
            get { return "AV-HLC100"; }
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
            get { return true; }
        }
        public override bool UsesAnimationStoreCreator
        {
            get { return false; }
        }

        /// <summary>
        /// Among the HD and 4K flags, only the 1080 and 720 progressive rates are true; 4K and 1440
        /// are false.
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

        /// <summary>
        /// Standard definition is offered as interlaced only: progressive SD and NTSC-J both report
        /// false.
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
        /// The minimum screen size is 1600 by 900, a shorter height than the 1050 that most of the
        /// other products here use.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1600; }
        }

        public override int MinimumResY
        {
            get { return 900; }
        }

        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// The launcher script and both image paths are relative. For UI culture fr-FR,
        /// ProductConfig.AppSplashPathForThisCulture turns the splash path into
        /// Images\GenericAppSplashScreen.fr-FR.bmp on Windows.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "HLC100.xml"; }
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
