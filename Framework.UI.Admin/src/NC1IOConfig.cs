/*
 * Describes the NC1 IO product for the admin UI. All members are constants except Name, which
 * comes from the registry. Each read of Name goes through the private IsMatrox property, which
 * opens HKLM\SOFTWARE\ZennoNia\Version anew. As a result, one instance can report "NC1IOSDI" or
 * "NC1IO" as that value changes, and ProductConfigRetriever.GetProductConfig(string) matches this
 * entry under whichever name the registry currently gives. ProductType, VerboseName and
 * GenericName stay the same in both cases.
 */
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;
using System;

namespace Framework.UI.Admin
{
    /// <summary>
    /// NC1 config for the SDI and the MF versions, determined by reading the registry.
    /// </summary>
    class NC1IOConfig : ProductConfig
    {

        /// <summary>
        /// Reads the registry on every call. With hardware_type "Matrox" the result is "NC1IOSDI".
        /// With the value missing, the key missing, any other value or any exception, the result is
        /// "NC1IO".
        /// </summary>
        public override string Name
        {
            get { return IsMatrox?"NC1IOSDI":"NC1IO"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_NC1IO; }
        }

        public override string VerboseName
        { get { return "ZennoNia NC1 IO"; } }

        /// <summary>
        /// GenericName is "NC1 Studio SDI" in both registry cases; only Name changes.
        /// </summary>
        public override string GenericName
        {
            get { return "NC1 Studio SDI"; }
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
        /// Supports the 1080 and 720 progressive rates and interlaced SD. It has no 4K, 1440,
        /// progressive SD or NTSC-J support.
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

        public override int MinimumResX
        {
            get { return 1600; }
        }

        public override int MinimumResY
        {
            get { return 1050; }
        }

        /// <summary>
        /// This is one of the few configs here reporting KVM support, alongside TC1Config,
        /// ThreePlay3P1 and ThreePlay3PlayProConfig.
        /// </summary>
        public override bool SupportsKvm
        {
            get { return true; }
        }

        /// <summary>
        /// Overrides the base ProductConfig value false for SupportsHevc.
        /// </summary>
        public override bool SupportsHevc
        {
            get { return true; }
        }

        /// <summary>
        /// Shares the launcher script name "NC1IO.xml" with Mds1Config.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "NC1IO.xml"; }
        }

        public override string AppSplashPath
        {
            get { return "Images/NC1IO_splash.bmp"; }
        }

        public override string BrandingPath
        {
            get { return string.Empty; }
        }

        // checks to see if the hardware type in the registry is Matrox
        private bool IsMatrox
        {
            get
            {
                try
                {
                    // Opens the key read-only because the second argument is false. OpenSubKey
                    // returns null when the key is absent, and that case falls through to false.
                    RegistryKey softwareVersion = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZennoNia\\Version", false);
                    if (softwareVersion != null)
                    {
                        var hardware_type = softwareVersion.GetValue("hardware_type");
                        if (hardware_type != null)
                        {
                            // Applies ToString first, so a non-string value is compared by its
                            // text form. The comparison is ordinal and case-sensitive, so "matrox"
                            // or a value with trailing spaces gives false.
                            return hardware_type.ToString() == "Matrox";
                        }
                    }
                    return false;
                }
                catch
                {
                    // Any failure, such as denied registry access, is swallowed and treated as not
                    // Matrox, so Name falls back to "NC1IO".
                    return false;
                }
            }
        }
    }
}
