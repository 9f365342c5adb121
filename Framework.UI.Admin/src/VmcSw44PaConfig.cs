/*
 * Declares one product's fixed settings as literal overrides of ProductConfig, with no fields.
 * Every flag and size matches VmcSw16PaConfig.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VmcSw44PaConfig : ProductConfig
    {
        public override string Name => "VMC_SW_44_PA";
        public override ProductType ProductType => ProductType.VMC_SW_44_PA;
        public override string VerboseName => "VMC";
        public override string GenericName => "VMC";
        public override bool UsesTimecodePanel => true;
        public override bool UsesExportMedia => true;
        public override bool UsesImportMedia => true;
        public override bool UsesSocialMedia => true;
        public override bool RequiresLatestSessionType => true;
        public override bool UsesAnimationStoreCreator => true;
        public override bool Supports4kp60 => true;
        public override bool Supports4kp30 => true;
        public override bool Supports1440_60p => true;
        public override bool Supports1080_60p => true;
        public override bool Supports1080_30p => true;
        public override bool Supports1080_24p => true;
        public override bool Supports720_30p => true;
        public override bool Supports720_24p => true;
        public override bool SupportsProgressiveSd => false;
        public override bool SupportsInterlacedSd => true;
        public override bool SupportsNtscJ => false;
        /// <summary>
        /// Unlike the two 16 classes, which return set values for ProductID and UpdateVersion, all
        /// three version strings are "??" here.
        /// </summary>
        public override string ProductID => "??";
        public override string UpdateVersion => "??";
        public override string UpdateLevel => "??";
        public override bool ShowWatermarkWhenUnregistered => true;
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => true;
        /// <summary>
        /// These two overrides appear in the opposite order to VmcSw16PaConfig. Overrides bind by
        /// name, so the order has no effect.
        /// </summary>
        public override bool EnablePremiumAccessInLauncher => true;
        public override bool AllowsSessionsOnSystemDrive => true;
        public override bool SupportsHevc => true;
        /// <summary>
        /// The launcher script and the version strings are the only settings besides Name and
        /// ProductType that differ from VmcSw16PaConfig.
        /// </summary>
        public override string LauncherScriptPath => "VMC_SW_44_PA.xml";
        public override string AppSplashPath => "Images/GenericAppSplashScreen.bmp";
        public override string BrandingPath => "Images/GenericZennoNiaLogo.PNG";
    }
}
