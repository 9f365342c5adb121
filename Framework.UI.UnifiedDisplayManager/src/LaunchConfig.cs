using System.Linq;

namespace Framework.UI.UnifiedDisplayManager
{
    /// <summary>
    /// Static config values to be set before UnifiedDisplayManager.Display() is called.
    /// It is recommended to set these values at application runtime before any instance of a class referencing UnifiedDisplayManager.Display() is called.
    /// <example>
    /// Set config in application App.xaml.cs constructor. (This configuration will be applied on any WPF screen or multiple screen application):
    /// public App()
    /// {
    ///     UnifiedDisplayManager.LaunchConfig.DisableUdm = true;
    /// }
    /// </example>
    /// </summary>
    public static class LaunchConfig
    {
        /// <summary>
        /// Disable UnifiedDisplayManager from launching on first use. This will force compatability mode.
        /// </summary>
        public static bool DisableUdm { get; set; }        
    }
}
