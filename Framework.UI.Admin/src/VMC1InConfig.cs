/*
 * Fixes one product's settings as constant overrides of ProductConfig, with no fields, so each
 * read returns the same literal.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VMC1InConfig : ProductConfig
    {
        /// <summary>
        /// Name, VerboseName and GenericName all return the same string, which also matches the
        /// ProductType member's name.
        /// </summary>
        public override string Name => "VMC1IN";
        public override ProductType ProductType => ProductType.VMC1IN;
        public override string VerboseName => "VMC1IN";
        public override string GenericName => "VMC1IN";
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
        /// Apart from its names, ProductType and this ProductID, the class differs from
        /// VMC1OutConfig only in leaving LauncherScriptPath empty. Every flag and size is the same.
        /// </summary>
        public override string ProductID => "77";
        public override string UpdateVersion => "??";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        /// <summary>
        /// SupportsHevc is not overridden here, so its value comes from ProductConfig.
        /// </summary>
        public override bool SupportsKvm => false;
        public override string LauncherScriptPath => string.Empty;
        public override string AppSplashPath => string.Empty;
        public override string BrandingPath => string.Empty;
    }
}
