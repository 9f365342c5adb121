using System.Globalization;
using System.Resources;

namespace Framework.UI.Localization
{
    /// <summary>
    /// Looks up the program's texts by key for the current UI culture. The texts are the string
    /// resources "Framework.UI.Localization.Strings" of this assembly and of its satellite
    /// assemblies (one per culture, installed beside the program); a key that no culture on the
    /// fallback chain holds reads as the key itself.
    /// </summary>
    public static class LocalizedString
    {
        private static readonly ResourceManager ms_resources = new ResourceManager("Framework.UI.Localization.Strings", typeof(LocalizedString).Assembly);

        private static string Find(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            try
            {
                return ms_resources.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
            catch (MissingSatelliteAssemblyException)
            {
                return null;
            }
        }

        public static bool DoesStringResourceExist(string key)
        {
            return Find(key) != null;
        }

        public static string GetStringResource(string key)
        {
            return Find(key) ?? key;
        }

        /// <summary>
        /// "{Key}" gives the text of Key; any other text is returned as it is.
        /// </summary>
        public static string GetStringResourceIfInsideCurlies(string text)
        {
            if (text != null && text.Length > 2 && text[0] == '{' && text[text.Length - 1] == '}')
                return GetStringResource(text.Substring(1, text.Length - 2));
            return text;
        }
    }
}
