/*
 * Declares one product's fixed settings as literal overrides of ProductConfig, with no fields, so
 * each read returns the same value.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VSE2Config : ProductConfig
    {
        public override string Name => "VSE2";
        public override ProductType ProductType => ProductType.VSE2;
        public override string VerboseName => "ZennoNia VSE2";
        public override string GenericName => "VSE2";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => false;
        public override bool UsesSocialMedia => false;
        public override bool RequiresLatestSessionType => false;
        /// <summary>
        /// Apart from the three VMC_SW classes, this is the only class shown that sets
        /// UsesAnimationStoreCreator to true.
        /// </summary>
        public override bool UsesAnimationStoreCreator => true;
        public override bool Supports4kp60 => false;
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false;
        /// <summary>
        /// Every video format flag is false, which makes this the only class shown with no format
        /// enabled.
        /// </summary>
        public override bool Supports1080_60p => false;
        public override bool Supports1080_30p => false;
        public override bool Supports1080_24p => false;
        public override bool Supports720_30p => false;
        public override bool Supports720_24p => false;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => false;
        public override bool SupportsNtscJ => false;
        public override string ProductID => "47";
        /// <summary>
        /// UpdateVersion and UpdateLevel are both set to plain numbers here, rather than the "??"
        /// most other classes use.
        /// </summary>
        public override string UpdateVersion => "1";
        public override string UpdateLevel => "1";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => false;
        /// <summary>
        /// All three paths are empty, and SupportsHevc is not overridden, so that flag is inherited
        /// from ProductConfig.
        /// </summary>
        public override string LauncherScriptPath => string.Empty;
        public override string AppSplashPath => string.Empty;
        public override string BrandingPath => string.Empty;
    }
}
