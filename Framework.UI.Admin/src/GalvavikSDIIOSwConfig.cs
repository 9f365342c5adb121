/*
 * Supplies one product's fixed settings by overriding ProductConfig members with literal values:
 * identity names, a ProductType, feature switches, video format flags, a minimum screen size, and
 * launcher, splash and branding paths. Every member is expression-bodied and the class declares no
 * fields, so each read returns the same value.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    /// <summary>
    /// Software variant of the SDI IO module. Name gains _SW and ProductType differs, but
    /// GenericName is the same as SelrotoSDIIOConfig's, so the two share one generic label.
    /// </summary>
    class GalvavikSDIIOSwConfig : ProductConfig
    {
        public override string Name => "SELROTO_SDI_IO_SW";
        public override ProductType ProductType => ProductType.SelroToSDIIOSW;
        public override string VerboseName => "Galvavik SDI IO Software";
        public override string GenericName => "Selroto SDI IO";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => true;
        public override bool UsesSocialMedia => false;
        public override bool RequiresLatestSessionType => false;
        public override bool UsesAnimationStoreCreator => false;
        public override bool Supports4kp60 => false;
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false;
        /// <summary>
        /// Of the format flags, only the 1080 and 720 progressive rates and interlaced SD are on,
        /// the same set as SelrotoSDIIOConfig.
        /// </summary>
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
        public override bool SupportsKvm => true;
        public override bool SupportsHevc => true;
        public override string LauncherScriptPath => "NC1IO.xml";
        /// <summary>
        /// This splash path and VerboseName, along with Name and ProductType, are the only values
        /// that differ from SelrotoSDIIOConfig. Any other setting changed here leaves the two
        /// classes out of step unless it is changed in both.
        /// </summary>
        public override string AppSplashPath => "Images/Galvavik_SDI_IO_Software_Splash.bmp";
        public override string BrandingPath => string.Empty;
    }
}
