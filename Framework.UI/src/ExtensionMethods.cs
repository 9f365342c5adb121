using System.IO;

namespace Framework.UI
{
    /// <summary>
    /// File name helpers on path strings.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>The extension with its dot (".mov"), or empty when there is none.</summary>
        public static string GetFileExtension(this string path)
        {
            return Path.GetExtension(path);
        }

        public static string GetFileNameWithoutExtension(this string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>True for a non-blank path with no character a path cannot hold.</summary>
        public static bool IsFilePathValid(this string path)
        {
            return !string.IsNullOrWhiteSpace(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0;
        }
    }
}
