/*
 * Supplies one product's fixed settings as literal overrides of ProductConfig, with no fields, so
 * every read returns the same value. It turns on more features than any non-VMC_SW class shown.
 */
using FrameWork.Versions.Base.CLR;


namespace Framework.UI.Admin
{
    class VmcSw16Config : ProductConfig
    {
        public override string Name => "VMC_SW_16";
        public override ProductType ProductType => ProductType.VMC_SW_16;
        public override string VerboseName => "VMC";
        public override string GenericName => "VMC";
        /// <summary>
        /// All six feature switches are on here, unlike every non-VMC_SW class shown.
        /// </summary>
        public override bool UsesTimecodePanel => true;
        public override bool UsesExportMedia => true;
        public override bool UsesImportMedia => true;
        public override bool UsesSocialMedia => true;
        public override bool RequiresLatestSessionType => true;
        public override bool UsesAnimationStoreCreator => true;
        /// <summary>
        /// Every format is on except progressive SD and SupportsNtscJ, which are off as in all the
        /// VMC_SW classes.
        /// </summary>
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
        public override string ProductID => "75";
        public override string UpdateVersion => "43";
        public override string UpdateLevel => "??";
        /// <summary>
        /// ShowWatermarkWhenUnregistered and AllowsSessionsOnSystemDrive are overridden only in the
        /// VMC_SW classes. Everywhere else they come from ProductConfig.
        /// </summary>
        public override bool ShowWatermarkWhenUnregistered => true;
        public override int MinimumResX => 1600;
        public override int MinimumResY => 1050;
        public override bool SupportsKvm => true;
        public override bool AllowsSessionsOnSystemDrive => true;
        public override bool SupportsHevc => true;
        /// <summary>
        /// The class differs from VmcSw16PaConfig only in Name, ProductType, this launcher path,
        /// and the EnablePremiumAccessInLauncher override it does not declare.
        /// </summary>
        public override string LauncherScriptPath => "VMC_SW_16.xml";
        public override string AppSplashPath => "Images/GenericAppSplashScreen.bmp";
        public override string BrandingPath => "Images/GenericZennoNiaLogo.PNG";
    }
}
