/*
 * Gives fixed settings for one product type by overriding ProductConfig: identity strings, feature
 * switches, video formats, minimum screen size, and file paths. Every member is a constant except
 * SupportsKvm, which reads the OS version each time it is called. Apart from identity, IDs and
 * launcher path, its answers match those of the XD460 and XD860 configs.
 */
namespace Framework.UI.Admin
{
    #region Using Directives
    using System;

    using FrameWork.Versions.Base.CLR;
    #endregion

    /// <summary>
    /// Internal, so only code in this assembly can create it.
    /// </summary>
    internal class XD8000Config : ProductConfig
    {
        /// <summary>
        /// Name is the short identifier; VerboseName is the longer display text.
        /// </summary>
        public override string Name
        {
            get
            {
                return "XD8000";
            }
        }

        /// <summary>
        /// Ties these settings to one ProductType enum value.
        /// </summary>
        public override ProductType ProductType
        {
            get
            {
                return ProductType.TCXD8000;
            }
        }

        public override string VerboseName
        {
            get
            {
                return "TriCaster TCXD8000";
            }
        }

        public override string GenericName
        {
            get
            {
                return "TriCaster";
            }
        }

        /// <summary>
        /// All the feature switches down to UsesAnimationStoreCreator are on.
        /// </summary>
        public override bool UsesTimecodePanel
        {
            get
            {
                return true;
            }
        }

        public override bool UsesExportMedia
        {
            get
            {
                return true;
            }
        }

        public override bool UsesImportMedia
        {
            get
            {
                return true;
            }
        }

        public override bool UsesSocialMedia
        {
            get
            {
                return true;
            }
        }
        public override bool RequiresLatestSessionType
        {
            get
            {
                return true;
            }
        }

        public override bool UsesAnimationStoreCreator
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 4K, 1440 and 1080 60p are off.
        /// </summary>
        public override bool Supports4kp60
        {
            get
            {
                return false;
            }
        }

        public override bool Supports4kp30
        {
            get
            {
                return false;
            }
        }

        public override bool Supports1440_60p
        {
            get
            {
                return false;
            }
        }

        public override bool Supports1080_60p
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 1080 at 30p and 24p are on, and so are both 720 modes below.
        /// </summary>
        public override bool Supports1080_30p
        {
            get
            {
                return true;
            }
        }

        public override bool Supports1080_24p
        {
            get
            {
                return true;
            }
        }

        public override bool Supports720_30p
        {
            get
            {
                return true;
            }
        }

        public override bool Supports720_24p
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Interlaced SD only; progressive SD is off.
        /// </summary>
        public override bool SupportsProgressiveSd
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsInterlacedSd
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// NTSC-J is on.
        /// </summary>
        public override bool SupportsNtscJ
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Strings returned as literals with no parsing; UpdateLevel has the same text in every
        /// config shown.
        /// </summary>
        public override string ProductID
        {
            get { return "63"; }
        }

        public override string UpdateVersion
        {
            get { return "84"; }
        }

        public override string UpdateLevel
        {
            get { return "??"; }
        }

        /// <summary>
        /// Together with MinimumResY this sets a minimum of 1600 by 1050 pixels.
        /// </summary>
        public override int MinimumResX
        {
            get { return 1600; }
        }

        public override int MinimumResY
        {
            get { return 1050; }
        }

        /// <summary>
        /// Evaluated on each read, and true only when the reported major version is above 6. For
        /// example, 6.1 gives false and 10.0 gives true.
        /// </summary>
        public override bool SupportsKvm
        {
            get
            {
                return Environment.OSVersion.Version.Major > 6;
            }
        }

        /// <summary>
        /// Relative paths; nothing here checks that the files exist.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "TriCaster8000.xml"; }
        }

        public override string AppSplashPath
        {
            get { return "Images/AppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/GenericZennoNiaLogo.PNG"; }
        }
    }
}
