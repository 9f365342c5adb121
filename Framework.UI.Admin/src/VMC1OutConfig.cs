/*
 * Fixes one product's settings as constant overrides of ProductConfig, with no fields, so every
 * read returns the same literal.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VMC1OutConfig : ProductConfig
    {
        /// <summary>
        /// As in VMC1InConfig, all three names return one identical string, which matches the
        /// ProductType member's name.
        /// </summary>
        public override string Name => "VMC1OUT";
        public override ProductType ProductType => ProductType.VMC1OUT;
        public override string VerboseName => "VMC1OUT";
        public override string GenericName => "VMC1OUT";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => false;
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
        /// <summary>
        /// ProductID is the only version string set here, and UpdateVersion and UpdateLevel are the
        /// same as in VMC1InConfig.
        /// </summary>
        public override string ProductID => "78";
        public override string UpdateVersion => "??";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => false;
        /// <summary>
        /// This is the only path set in this class. VMC1InConfig leaves its launcher path empty,
        /// and this is the one non-identity setting where the pair differ.
        /// </summary>
        public override string LauncherScriptPath => "VMC1 OUT.xml";
        public override string AppSplashPath => string.Empty;
        public override string BrandingPath => string.Empty;
    }
}
