/*
 * Defines one product's settings as literal overrides of ProductConfig, with no fields, so each
 * read always returns the same value.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VS100Config : ProductConfig
    {
        public override string Name => "VS100";
        public override ProductType ProductType => ProductType.VS100;
        public override string VerboseName => "TalkShow VS-100";
        public override string GenericName => "TalkShow";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => false;
        public override bool UsesSocialMedia => false;
        /// <summary>
        /// VS4000Config shares this GenericName but leaves RequiresLatestSessionType false, so this
        /// flag is one of the settings that separate the two.
        /// </summary>
        public override bool RequiresLatestSessionType => true;
        public override bool UsesAnimationStoreCreator => false;
        public override bool Supports4kp60 => false;
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false;
        /// <summary>
        /// 1080p60 is off while the lower 1080 and 720 rates stay on, whereas VS4000Config enables
        /// it.
        /// </summary>
        public override bool Supports1080_60p => false;
        public override bool Supports1080_30p => true;
        public override bool Supports1080_24p => true;
        public override bool Supports720_30p => true;
        public override bool Supports720_24p => true;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => true;
        /// <summary>
        /// This is the only class shown with SupportsNtscJ set to true.
        /// </summary>
        public override bool SupportsNtscJ => true;
        public override string ProductID => "57";
        public override string UpdateVersion => "79";
        public override string UpdateLevel => "1";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => false;
        /// <summary>
        /// It shares this launcher script with VS4000Config, but unlike that class it also sets
        /// splash and branding images.
        /// </summary>
        public override string LauncherScriptPath => "TalkShow.xml";
        public override string AppSplashPath => "Images/AppSplashScreen.bmp";
        public override string BrandingPath => "Images/GenericZennoNiaLogo.PNG";
    }
}
