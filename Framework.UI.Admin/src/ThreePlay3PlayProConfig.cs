/*
 * Describes the 3Play PRO product on top of ThreePlayBaseConfig: a mutable input count starting at
 * 6, plus constant feature, format and path values. Its flags match ThreePlay3P1 except for the
 * input count, the keys and names, and UsingMatroxSdiCard. Among the configs here, it is the only
 * one that turns UsingMatroxSdiCard on.
 */
using System;
using FrameWork.Versions.Base.CLR;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    public class ThreePlay3PlayProConfig : ThreePlayBaseConfig
    {
        /// <summary>
        /// Each new instance starts at 6 inputs. Values set later are not validated and do not
        /// carry over to instances from later lookups.
        /// </summary>
        private int _numInputs = 6;

        /// <summary>
        /// Overrides ThreePlayBaseConfig's NumInputs with a get and set backed by _numInputs.
        /// </summary>
        public override Int32 NumInputs
        {
            get { return _numInputs; }
            set { _numInputs = value; }
        }

        public override string Name
        {
            // The lookup key "3PLAYPRO" must match exactly, including case.
            get { return "3PLAYPRO"; }
        }

        public override ProductType ProductType
        {
            get { return ProductType.PRODUCT_3PLAYPRO; }
        }

        public override string VerboseName
        {
            get { return "3Play PRO"; }
        }

        public override string GenericName
        {
            get { return "3Play"; }
        }

        public override bool UsesTimecodePanel
        {
            get { return true; }
        }

        public override bool UsesExportMedia
        {
            get { return true; }
        }

        public override bool UsesImportMedia
        {
            get { return true; }
        }

        public override bool UsesSocialMedia
        {
            get { return true; }
        }

        public override bool RequiresLatestSessionType
        {
            get { return false; }
        }

        public override bool UsesAnimationStoreCreator
        {
            get { return false; }
        }

        /// <summary>
        /// Every HD and 4K format flag is true; progressive SD is the only format flag left false.
        /// </summary>
        public override bool Supports4kp60
        {
            get { return true; }
        }

        public override bool Supports4kp30
        {
            get { return true; }
        }

        public override bool Supports1440_60p
        {
            get { return true; }
        }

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

        public override bool SupportsInterlacedSd
        {
            get { return true; }
        }

        public override bool SupportsProgressiveSd
        {
            get { return false; }
        }

        public override bool SupportsNtscJ
        {
            get { return true; }
        }

        public override string ProductID
        {
            get { return "??"; }
        }

        public override string UpdateVersion
        {
            get { return "??"; }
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
            get { return true; }
        }

        /// <summary>
        /// Changes the base ProductConfig value false to true. This is a fixed answer and reads no
        /// registry, unlike NC1IOConfig's Matrox check.
        /// </summary>
        public override bool UsingMatroxSdiCard
        {
            get { return true; }
        }

        /// <summary>
        /// The launcher script and images are identical to those of the other 3Play configs.
        /// </summary>
        public override string LauncherScriptPath
        {
            get { return "3Play.xml"; }
        }

        public override string AppSplashPath
        {
            get { return "Images/3PLAY_AppSplashScreen.bmp"; }
        }

        public override string BrandingPath
        {
            get { return "Images/3PLAY_Horizontal.PNG"; }
        }
    }
}
