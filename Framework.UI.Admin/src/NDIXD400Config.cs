/*
 * Describes the NDI Connect PRO product as constant overrides of ProductConfig, and is one of the
 * catalogue entries ProductConfigRetriever searches. It is selected by Name "NDIXD400" or by
 * ProductType.PRODUCT_NDIVIEWER, a type value whose text differs from both the class and the Name.
 * Like NDIRecConfig, its only supported format is interlaced SD and its only enabled feature is
 * media import.
 */
using System;
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    class NDIXD400Config : ProductConfig
    {

        public override string Name
        {
            get { return "NDIXD400"; }
        }

        /// <summary>
        /// A lookup by type compares against PRODUCT_NDIVIEWER. If another catalogue entry returned
        /// the same value, whichever entry is added later would win.
        /// </summary>
        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_NDIVIEWER; }
        }

        public override string VerboseName
        { get { return "NDI ZennoNia Connect PRO"; } }

        /// <summary>
        /// This value keeps a trailing space, "ZennoNia Connect ". ProductName returns it
        /// unchanged, so any comparison against it must include the space.
        /// </summary>
        public override string GenericName
        {
            get { return "ZennoNia Connect "; }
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
        /// All HD and 4K rates are false; interlaced SD is the only format flag set.
        /// </summary>
        public override bool Supports1080_60p
        {
            get { return false; }
        }
        public override bool Supports1080_30p
        {
            get { return false; }
        }
        public override bool Supports1080_24p
        {
            get { return false; }
        }
        public override bool Supports720_30p
        {
            get { return false; }
        }
        public override bool Supports720_24p
        {
            get { return false; }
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
        /// The minimum screen size is 1600 by 1050.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1600; }
        }

        public override int MinimumResY
        {
            get { return 1050; }
        }

        public override bool SupportsKvm
        {
            get { return false; }
        }

        /// <summary>
        /// The launcher script is "NDIViewer.xml". The splash and branding paths below use
        /// String.Empty, which is the same value as string.Empty.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "NDIViewer.xml"; }
        }

        public override string AppSplashPath
        {
            get { return String.Empty; }
        }

        public override string BrandingPath
        {
            get { return String.Empty; }
        }
    }
}
