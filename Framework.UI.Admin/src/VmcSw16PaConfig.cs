/*
 * Provides one product's fixed settings as constant overrides of ProductConfig, with no fields.
 * Every feature switch is on, and it matches VmcSw16Config except where noted below.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VmcSw16PaConfig : ProductConfig
    {
        public override string Name => "VMC_SW_16_PA";
        public override ProductType ProductType => ProductType.VMC_SW_16_PA;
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
        /// ProductID and UpdateVersion equal VmcSw16Config's values, so Name and ProductType are
        /// what separate the two classes.
        /// </summary>
        public override string ProductID => "75";
        public override string UpdateVersion => "43";
        public override string UpdateLevel => "??";
        public override bool ShowWatermarkWhenUnregistered => true;
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => true;
        public override bool AllowsSessionsOnSystemDrive => true;
        /// <summary>
        /// EnablePremiumAccessInLauncher is overridden only in the two PA classes. VmcSw16Config
        /// takes its value from ProductConfig.
        /// </summary>
        public override bool EnablePremiumAccessInLauncher => true;
        public override bool SupportsHevc => true;
        /// <summary>
        /// The launcher script differs from VmcSw16Config's, so each of the two products has its
        /// own script file.
        /// </summary>
        public override string LauncherScriptPath => "VMC_SW_16_PA.xml";
        public override string AppSplashPath => "Images/GenericAppSplashScreen.bmp";
        public override string BrandingPath => "Images/GenericZennoNiaLogo.PNG";
    }
}
