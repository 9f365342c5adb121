/*
 * Gives one product's fixed settings as constant overrides of ProductConfig, so every property
 * read yields the same literal and nothing is computed or stored.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class Selroto2110IOConfig : ProductConfig
    {
        public override string Name => "SELROTO_2110_IO";
        /// <summary>
        /// Every capability flag, the minimum size and the three version strings match
        /// SelrotoSDIIOConfig. The two differ only in Name, ProductType, VerboseName, GenericName,
        /// the launcher script and the splash image.
        /// </summary>
        public override ProductType ProductType => ProductType.SelroTo2110IO;
        public override string VerboseName => "Galvavik 2110 IO Module";
        public override string GenericName => "Selroto 2110 IO";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => true;
        public override bool UsesSocialMedia => false;
        public override bool RequiresLatestSessionType => false;
        public override bool UsesAnimationStoreCreator => false;
        public override bool Supports4kp60 => false; 
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false; 
        public override bool Supports1080_60p => true;
        public override bool Supports1080_30p => true;
        public override bool Supports1080_24p => true;
        public override bool Supports720_30p => true; 
        public override bool Supports720_24p => true;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => true; 
        public override bool SupportsNtscJ => false;
        public override string ProductID => "XX";
        public override string UpdateVersion => "XX";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050; 
        /// <summary>
        /// KVM and HEVC support are both on, as in the two SDI classes.
        /// </summary>
        public override bool SupportsKvm => true;
        public override bool SupportsHevc => true;
        /// <summary>
        /// Unlike the two SDI classes, this class points at its own launcher script, so renaming
        /// NC1IO.xml does not affect it.
        /// </summary>
        public override string LauncherScriptPath => "NC1IO IP.xml";
        public override string AppSplashPath => "Images/Selroto_2110_IO_Splash.bmp";
        public override string BrandingPath => string.Empty;
    }
}
