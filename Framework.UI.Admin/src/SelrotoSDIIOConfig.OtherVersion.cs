/*
 * Declares one product's settings as literal overrides of ProductConfig: names, feature switches,
 * video format flags, screen size and file paths. Each property always returns the same value, and
 * the class holds no fields.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class SelrotoSDIIOConfig : ProductConfig
    {
        public override string Name => "SELROTO_SDI_IO";
        public override ProductType ProductType => ProductType.SelroToSDIIO;
        public override string VerboseName => "Galvavik SDI IO Module";
        public override string GenericName => "Selroto SDI IO";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => true;
        public override bool UsesSocialMedia => false;
        public override bool RequiresLatestSessionType => false;
        public override bool UsesAnimationStoreCreator => false;
        /// <summary>
        /// Of the format flags, 4K, 1440p, progressive SD and SupportsNtscJ are off. The 1080 and
        /// 720 progressive rates and interlaced SD are on.
        /// </summary>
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
        /// <summary>
        /// ProductID, UpdateVersion and UpdateLevel return the same strings as Selroto2110IOConfig
        /// and GalvavikSDIIOSwConfig, so these three values alone do not tell the three products
        /// apart. Name and ProductType do.
        /// </summary>
        public override string ProductID => "XX";
        public override string UpdateVersion => "XX";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600; 
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => true;
        public override bool SupportsHevc => true;
        /// <summary>
        /// GalvavikSDIIOSwConfig uses the same launcher script, so renaming NC1IO.xml affects both the
        /// hardware and software SDI products.
        /// </summary>
        public override string LauncherScriptPath => "NC1IO.xml";
        /// <summary>
        /// This is the only path whose value differs from GalvavikSDIIOSwConfig, which points at
        /// its own software splash image.
        /// </summary>
        public override string AppSplashPath => "Images/Galvavik_SDI_IO_Splash.bmp";
        public override string BrandingPath => string.Empty;
    }
}
