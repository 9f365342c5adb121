/*
 * Gives fixed product settings for one product type by overriding ProductConfig. These cover
 * identity strings, feature switches, supported video formats, the minimum screen size, and the
 * paths of its launcher script and images. Every member returns a constant, so instances hold no
 * state and behave the same. Among the configs shown, this one alone enables the 4K and 1440 modes
 * and overrides SupportsHevc, and it is the only one that always reports KVM support.
 */
namespace Framework.UI.Admin
{
    #region Using Directives

    using FrameWork.Versions.Base.CLR;
    #endregion

    /// <summary>
    /// Internal, so only code in this assembly can create it.
    /// </summary>
    internal class VMC1Config : ProductConfig
    {
        /// <summary>
        /// Name is the short identifier. VerboseName and GenericName are display texts, and here
        /// both are the same.
        /// </summary>
        public override string Name
        {
            get
            {
                return "VMC1";
            }
        }

        /// <summary>
        /// Ties these settings to one ProductType enum value.
        /// </summary>
        public override ProductType ProductType
        {
            get
            {
                return ProductType.TCVOB_VMC1;
            }
        }

        public override string VerboseName
        {
            get
            {
                return "VMC";
            }
        }

        public override string GenericName
        {
            get
            {
                return "VMC";
            }
        }

        /// <summary>
        /// All the feature switches from here down to UsesAnimationStoreCreator are on, as in every
        /// config shown.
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
        /// Returns true for 4K at both 60 and 30 frames, unlike every other config shown.
        /// </summary>
        public override bool Supports4kp60
        {
            get
            {
                return true;
            }
        }

        public override bool Supports4kp30
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 1440 60p is also true only here.
        /// </summary>
        public override bool Supports1440_60p
        {
            get
            {
                return true;
            }
        }

        public override bool Supports1080_60p
        {
            get
            {
                return true;
            }
        }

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
        /// Progressive SD is off while interlaced SD is on; NTSC-J below is off as well.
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

        public override bool SupportsNtscJ
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ProductID, UpdateVersion and UpdateLevel are strings returned as fixed literals with no
        /// parsing. UpdateLevel has the same two-character text in every config shown.
        /// </summary>
        public override string ProductID
        {
            get { return "75"; }
        }

        public override string UpdateVersion
        {
            get { return "43"; }
        }

        public override string UpdateLevel
        {
            get { return "??"; }
        }

        /// <summary>
        /// Together with MinimumResY this sets a minimum of 1600 by 1050 pixels, the same in all
        /// configs shown.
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
        /// A constant true; most of the other configs instead check the OS version on every read.
        /// </summary>
        public override bool SupportsKvm
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// No other config shown overrides SupportsHevc.
        /// </summary>
        public override bool SupportsHevc
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A bare file name; nothing here resolves it or checks that the file exists.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "VMC1.xml"; }
        }

        public override string AppSplashPath
        {
            // Uses the generic splash image, while the other configs shown use the plain splash
            // path.
            get { return "Images/GenericAppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/GenericZennoNiaLogo.PNG"; }
        }
    }
}
