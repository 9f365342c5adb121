using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Components.UI.Config {
    /// <summary>
    /// What the store reads from the WPF application. A headless host (no WPF application, or
    /// no PresentationFramework at all) gets null.
    /// </summary>
    static class WpfApplication {
        public static string Property(string key) {
            try {
                return ReadProperty(key);
            }
            catch (FileNotFoundException) {
                return null;
            }
        }

        public static Dispatcher Dispatcher() {
            try {
                return ReadDispatcher();
            }
            catch (FileNotFoundException) {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string ReadProperty(string key) {
            return System.Windows.Application.Current?.Properties[key] as string;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dispatcher ReadDispatcher() {
            return System.Windows.Application.Current?.Dispatcher;
        }
    }
}
