/*
 * Returns one product's fixed settings as literal, expression-bodied overrides of ProductConfig,
 * with no fields or logic. It switches off every media, social and timecode feature and leaves all
 * three paths empty.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class Mds1Config : ProductConfig
    {
        public override string Name => "MDS";
        public override ProductType ProductType => ProductType.MDS1;
        public override string VerboseName => "MDS1";
        public override string GenericName => "MDS";
        public override bool UsesTimecodePanel => false;
        public override bool UsesExportMedia => false;
        public override bool UsesImportMedia => false;
        public override bool UsesSocialMedia => false;
        public override bool RequiresLatestSessionType => false;
        public override bool UsesAnimationStoreCreator => false;

        public override bool Supports4kp60 => false;
        public override bool Supports4kp30 => false;
        public override bool Supports1440_60p => false;
        /// <summary>
        /// The five 1080 and 720 progressive formats are on. Unlike the SDI, 2110 and VMC1 classes,
        /// interlaced SD is also off here.
        /// </summary>
        public override bool Supports1080_60p => true;
        public override bool Supports1080_30p => true;
        public override bool Supports1080_24p => true;
        public override bool Supports720_30p => true;
        public override bool Supports720_24p => true;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => false;
        public override bool SupportsNtscJ => false;
        public override string ProductID => "80";
        public override string UpdateVersion => "??";
        public override string UpdateLevel => "??";
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        /// <summary>
        /// SupportsHevc, AllowsSessionsOnSystemDrive, ShowWatermarkWhenUnregistered and
        /// EnablePremiumAccessInLauncher are not overridden, so their values are inherited from
        /// ProductConfig.
        /// </summary>
        public override bool SupportsKvm => false;
        public override string LauncherScriptPath => string.Empty;
        public override string AppSplashPath => string.Empty;
        public override string BrandingPath => string.Empty;
    }
}
