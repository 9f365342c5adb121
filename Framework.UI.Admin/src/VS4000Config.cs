/*
 * Describes the VS4000 product as constant overrides of ProductConfig, found by
 * ProductConfigRetriever under Name "VS4000" or ProductType.PRODUCT_VS4000. Media import is its
 * only enabled feature flag, and it supports 1080 and 720 progressive plus interlaced SD. Its
 * minimum screen size of 1024 by 768 is the smallest of the configs here. It is the only one whose
 * launcher path names a .js file rather than an .xml file.
 */
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Overrides no virtual member of ProductConfig, so SupportsHevc is false and VisualTheme is
    /// Theme.Default.
    /// </summary>
    class VS4000Config : ProductConfig
    {

        public override string Name
        {
            get { return "VS4000"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_VS4000; }
        }

        /// <summary>
        /// VerboseName is "ZennoNia VS4000", while GenericName is "TriCaster".
        /// </summary>
        public override string VerboseName
        { get { return "ZennoNia VS4000"; } }

        /// <summary>
        /// "TriCaster" equals ProductConfigRetriever.ProductName's fallback text. ProductName
        /// therefore gives "TriCaster" both when this config is selected and when nothing is
        /// selected in a folder without the VMC1, Verdi or Vectar markers.
        /// </summary>
        public override string GenericName
        {
            get { return "TriCaster"; }
        }

        public override bool UsesTimecodePanel
        {
            get { return false; }
        }
        public override bool UsesExportMedia
        {
            get { return false; }
        }
        public override bool UsesImportMedia
        {
            get { return true; }
        }
        public override bool UsesSocialMedia
        {
            get { return false; }
        }
        public override bool RequiresLatestSessionType
        {
            get { return false; }
        }
        public override bool UsesAnimationStoreCreator
        {
            get { return false; }
        }

        public override bool Supports4kp60
        {
            get { return false; }
        }
        public override bool Supports4kp30
        {
            get { return false; }
        }
        public override bool Supports1440_60p
        {
            get { return false; }
        }
        /// <summary>
        /// Supports every 1080 and 720 progressive rate but no 4K or 1440 format.
        /// </summary>
        public override bool Supports1080_60p
        {
            get { return true; }
        }
        public override bool Supports1080_30p
        {
            get { return true; }
        }
        public override bool Supports1080_24p
        {
            get { return true; }
        }
        public override bool Supports720_30p
        {
            get { return true; }
        }
        public override bool Supports720_24p
        {
            get { return true; }
        }

        public override bool SupportsProgressiveSd
        {
            get { return false; }
        }

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        public override bool SupportsNtscJ
        {
            get { return false; }
        }

        public override string ProductID
        {
            get { return "XX"; }
        }
        public override string UpdateVersion
        {
            get { return "XX"; }
        }
        public override string UpdateLevel
        {
            get { return "??"; }
        }

        /// <summary>
        /// 1024 by 768 is the lowest minimum here; the next lowest is HLC100Config's 1600 by 900.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1024; }
        }

        public override int MinimumResY
        {
            get { return 768; }
        }

        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// Names a JavaScript file, where every other product here with a launcher script names an
        /// .xml file.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "vs4000_launcher.js"; }
        }

        /// <summary>
        /// Shares the generic splash and logo images with HLC100Config and TC1Config.
        /// </summary>
        public override string AppSplashPath
        {
            get { return "Images/GenericAppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/GenericZennoNiaLogo.PNG"; }
        }
    }
}
