/*
 * Gives fixed settings for one small product type by overriding ProductConfig: identity strings,
 * feature switches, video formats, minimum screen size, and file paths. Every member is a constant
 * except SupportsKvm, which reads the OS version each time it is called. Its format set is the
 * narrowest shown, with only the 30p modes at 1080 and 720 and progressive rather than interlaced
 * SD.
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
    internal class XD40HdmiConfig : ProductConfig
    {
        /// <summary>
        /// The short Name differs from the type's class name; code that looks a config up by Name
        /// must use this string.
        /// </summary>
        public override string Name
        {
            get
            {
                return "XDMINI";
            }
        }

        /// <summary>
        /// Ties these settings to one ProductType enum value.
        /// </summary>
        public override ProductType ProductType
        {
            get
            {
                return ProductType.TCXDMINI;
            }
        }

        public override string VerboseName
        {
            get
            {
                return "TriCaster Mini";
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
        /// The 4K, 1440 and 1080 60p modes are all off.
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
        /// At 1080 only 30p is on; 24p below is off.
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
                return false;
            }
        }

        /// <summary>
        /// At 720 likewise only 30p is on.
        /// </summary>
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
                return false;
            }
        }

        /// <summary>
        /// The only config shown that turns progressive SD on and interlaced SD off.
        /// </summary>
        public override bool SupportsProgressiveSd
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsInterlacedSd
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// NTSC-J is off.
        /// </summary>
        public override bool SupportsNtscJ
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ProductID and UpdateVersion are strings returned as literals with no parsing;
        /// UpdateLevel has the same text in every config shown.
        /// </summary>
        public override string ProductID
        {
            get { return "67"; }
        }

        public override string UpdateVersion
        {
            get { return "88"; }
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
        /// Evaluated on each read. A reported version of 6.1 gives false, and 10.0 gives true.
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
            get { return "TriCasterMini.xml"; }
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
