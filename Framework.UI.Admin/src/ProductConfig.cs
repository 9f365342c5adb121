/*
 * Defines the contract every product description implements. Abstract members carry what each
 * product must supply: names, type, feature and video-format flags, update identifiers, minimum
 * screen size and file paths. Virtual members have defaults that a product overrides only where it
 * differs. The base session helpers return fixed values, except IsSessionNameUnique, which checks
 * the file system. AppSplashPathForThisCulture is the one member with real logic: it derives a
 * culture-specific splash path from AppSplashPath. ProductConfigRetriever creates the instances
 * and keeps the selected one.
 */
using System.Collections.Generic;
using System.Linq;
using FrameWork.Versions.Base.CLR;

namespace Framework.UI.Admin
{
    /// <summary>
    /// The product classes here derive from it directly, except the 3Play ones, which go through
    /// ThreePlayBaseConfig.
    /// </summary>
    public abstract class ProductConfig
    {
        public abstract string Name { get; }
        public abstract ProductType ProductType { get; }
        public abstract string VerboseName { get; }
        public abstract string GenericName { get; }
        public virtual int DefaultDPI
        {
            get { return -1; }
        }
        public virtual bool DefaultsTo4kp30
        {
            get { return false; }
        }
        /// <summary>
        /// SupportsInterlaced and Supports24p are separate from the abstract per-format flags such
        /// as SupportsInterlacedSd and Supports1080_24p. The base returns true for both, and
        /// nothing here ties them to those flags.
        /// </summary>
        public virtual bool SupportsInterlaced
        {
            get { return true; }
        }
        public virtual bool Supports24p
        {
            get { return true; }
        }
        public virtual bool EnablePremiumAccessInLauncher
        {
            get { return false; }
        }
        public virtual bool AllowsSessionsOnSystemDrive
        {
            get { return false; }
        }
        public virtual bool UsingMatroxSdiCard
        {
            get { return false; }
        }
        public virtual bool ShowWatermarkWhenUnregistered
        {
            get { return false; }
        }
        public virtual bool SupportLiveText
        {
            get { return true; }
        }
        public virtual bool ShowZennoNiaStore
        {
            get { return true; }
        }
        public virtual bool ShowLicenseAgreement
        {
            get { return true; }
        }
        public virtual bool CanRunVerdiConfigTool //would be launched from the TriCaster UI
        {
            get { return false; }
        }
        public virtual bool SupportsHevc
        {
            get { return false; }
        }
        public virtual bool SupportsPremiumAccess
        {
            get { return true; }
        }
        /// <summary>
        /// Every concrete product must implement the abstract flags that follow. They are
        /// independent of one another, so a product can support 1080 30p without 1080 24p, as
        /// ThreePlay440HDMIConfig does.
        /// </summary>
        public abstract bool UsesTimecodePanel { get; }
        public abstract bool UsesExportMedia { get; }
        public abstract bool UsesImportMedia { get; }
        public abstract bool UsesSocialMedia { get; }
        public abstract bool RequiresLatestSessionType { get; }
        public abstract bool UsesAnimationStoreCreator { get; }
        public abstract bool Supports4kp60 { get; }
        public abstract bool Supports4kp30 { get; }
        public abstract bool Supports1440_60p { get; }
        public abstract bool Supports1080_60p { get; }
        public abstract bool Supports1080_30p { get; }
        public abstract bool Supports1080_24p { get; }
        public abstract bool Supports720_30p { get; }
        public abstract bool Supports720_24p { get; }
        public abstract bool SupportsProgressiveSd { get; }
        public abstract bool SupportsInterlacedSd { get; }
        public abstract bool SupportsNtscJ { get; }


        /// <summary>
        /// The base version ignores all three arguments and returns false.
        /// </summary>
        public virtual bool CustomizeLauncherScript(string launcherPath, string sessionPath, string sessionName)
        {
            return false;
        }
        public virtual bool IsSessionNameUnique(string sessionPath, string sessionName)
        {
            // Uses plain concatenation rather than Path.Combine, so sessionPath must already end
            // with a separator. For example, "D:\Sessions\" plus "Show" tests D:\Sessions\Show\,
            // while "D:\Sessions" would test D:\SessionsShow\. The method returns true whenever
            // Directory.Exists is false, and Directory.Exists also returns false for invalid or
            // inaccessible paths.
            return !System.IO.Directory.Exists(sessionPath + sessionName + @"\");
        }
        public virtual bool CreateNewSession(string sessionPath, string sessionName)
        {
            return true;
        }
        /// <summary>
        /// Returns a new empty list on each call, so no caller shares the list with another.
        /// </summary>
        public virtual List<string> GetDiskSpanningPaths(string sessionPath, string sessionName)
        {
            return new List<string>();
        }
        public virtual bool AreAllSpannedDisksMounted(string sessionPath, string sessionName)
        {
            return true;
        }
        public virtual bool CanUseMultidrive()
        {
            return true;
        }
        public virtual bool LaunchDhcpLite()
        {
            return false;
        }
        public virtual Theme VisualTheme
        {
            //the Blend Color dialog needs to be shifted early so this is immutable
            get { return Theme.Default; }
        }
        /// <summary>
        /// Members without explicit values take the next integers, so Verdi is 1 and Mini4k is 2.
        /// </summary>
        public enum Theme
        {
            Default = 0,
            Verdi,
            Mini4k
        }
        /// <summary>
        /// The base palette name is "Onyx"; none of the products here override it.
        /// </summary>
        public virtual string UserInterfacePalette
        {
            get { return "Onyx"; }
        }
        public abstract string ProductID { get; }
        public abstract string UpdateVersion { get; }
        public abstract string UpdateLevel { get; }
        public abstract int MinimumResX { get; }
        public abstract int MinimumResY { get; }
        public abstract bool SupportsKvm { get; }
        public abstract string LauncherScriptPath { get; }
        public abstract string AppSplashPath { get; }
        /// <summary>
        /// Recomputed on every read from AppSplashPath and the current thread's UI culture, so it
        /// follows culture changes made on that thread.
        /// </summary>
        public string AppSplashPathForThisCulture
        {
            get
            {
                var directory = System.IO.Path.GetDirectoryName(AppSplashPath);
                var fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(AppSplashPath);
                // Under the invariant culture Name is "" and no culture part is inserted.
                var culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                var fileExt = System.IO.Path.GetExtension(AppSplashPath);

                // For example, AppSplashPath "Images/NC1IO_splash.bmp" with UI culture ja-JP
                // splits into Images, NC1IO_splash and .bmp. Path.Combine joins the first two with
                // the platform separator, giving Images\NC1IO_splash.ja-JP.bmp on Windows. Under
                // the invariant culture the same input gives Images\NC1IO_splash.bmp.
                return (System.IO.Path.Combine(directory, fileNameWithoutExt) + (culture.Length > 0 ? "." + culture : "") + fileExt);
            }
        }
        public abstract string BrandingPath { get; }

    }
}
