/*
 * Gives one product's settings as constant overrides of ProductConfig, with no fields or logic, so
 * every property read returns the same literal.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VS4000Config : ProductConfig
    {
        public override string Name => "VS4000";
        public override ProductType ProductType => ProductType.VS4000;
        public override string VerboseName => "TalkShow VS-4000";
        /// <summary>
        /// GenericName matches VS100Config, so both classes report the same generic label.
        /// </summary>
        public override string GenericName => "TalkShow";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => false;
        public override bool UsesSocialMedia => false;
        /// <summary>
        /// Unlike VS100Config, RequiresLatestSessionType is false here.
        /// </summary>
        public override bool RequiresLatestSessionType => false;
        public override bool UsesAnimationStoreCreator => false;
        public override bool Supports4kp60 => false;
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false;
        /// <summary>
        /// 1080p60 is on here but off in VS100Config, while the other 1080 and 720 rates match.
        /// </summary>
        public override bool Supports1080_60p => true;
        public override bool Supports1080_30p => true;
        public override bool Supports1080_24p => true;
        public override bool Supports720_30p => true;
        public override bool Supports720_24p => true;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => true;
        /// <summary>
        /// SupportsNtscJ is false here, though VS100Config enables it.
        /// </summary>
        public override bool SupportsNtscJ => false;
        public override string ProductID => "74";
        public override string UpdateVersion => "??";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600; 
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => false;
        /// <summary>
        /// The launcher script is the same file VS100Config uses. Splash and branding are left
        /// empty, whereas VS100Config sets both.
        /// </summary>
        public override string LauncherScriptPath => "TalkShow.xml";
        public override string AppSplashPath => string.Empty;
        public override string BrandingPath => string.Empty;
    }
}
