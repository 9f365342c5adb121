using System.Linq;
using Microsoft.Win32;

namespace Framework.UI.Video
{
    /// <summary>
    /// The product's version information as the installer records it in the registry key the
    /// program also reads its locale from (HKLM\Software\ZennoNia\Version).
    /// </summary>
    public static class ZennoNiaProductInfo
    {
        private const string VersionKey = @"Software\ZennoNia\Version\";

        /// <summary>The key's values as "name=value" pairs joined by "; ", or "" when the key is absent.</summary>
        public static string VersionInfo
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(VersionKey))
                {
                    if (key == null)
                        return string.Empty;
                    return string.Join("; ", key.GetValueNames().Select(n => n + "=" + key.GetValue(n)));
                }
            }
        }
    }
}
