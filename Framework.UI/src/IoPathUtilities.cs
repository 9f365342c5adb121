using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Framework.UI
{
    /// <summary>
    /// File path helpers: comparing, copying, file system kind and finding a file that moved to
    /// another drive.
    /// </summary>
    public static class IoPathUtilities
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

        /// <summary>
        /// Compares two paths as Windows does: without regard to case, to '/' or '\' and to a
        /// trailing separator. 0 when they name the same path.
        /// </summary>
        public static int ComparePaths(string path1, string path2)
        {
            return string.Compare(Normalize(path1), Normalize(path2), StringComparison.OrdinalIgnoreCase);
        }

        private static string Normalize(string path)
        {
            return path == null ? null : path.Replace('/', '\\').TrimEnd('\\');
        }

        /// <summary>
        /// A UNC path: one that starts with two backslashes (\\server\share).
        /// </summary>
        public static bool PathIsUNC(string path)
        {
            return path != null && path.StartsWith(@"\\", StringComparison.Ordinal);
        }

        /// <summary>
        /// Whether the volume holding the path is formatted NTFS. A network share is asked only
        /// when checkNetworkShares is set; otherwise it counts as not NTFS.
        /// </summary>
        public static bool DriveIsNTFS(string path, bool checkNetworkShares = false)
        {
            if (string.IsNullOrEmpty(path) || (PathIsUNC(path) && !checkNetworkShares))
                return false;
            string root = Path.GetPathRoot(path);
            if (string.IsNullOrEmpty(root))
                return false;
            if (!root.EndsWith(@"\"))
                root += @"\";
            var fileSystem = new StringBuilder(32);
            uint serial, maxLength, flags;
            return GetVolumeInformation(root, null, 0, out serial, out maxLength, out flags, fileSystem, fileSystem.Capacity)
                && fileSystem.ToString() == "NTFS";
        }

        /// <summary>
        /// The path when the file exists, else the same path below the root of another ready
        /// drive where it exists (a removable drive that came back with another letter), else
        /// null.
        /// </summary>
        public static string FindFilePathAmongDrives(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (File.Exists(path))
                return path;
            string root = Path.GetPathRoot(path);
            if (string.IsNullOrEmpty(root) || PathIsUNC(path))
                return null;
            string relative = path.Substring(root.Length).TrimStart('\\', '/');
            return DriveInfo.GetDrives()
                .Where(d => d.IsReady)
                .Select(d => Path.Combine(d.RootDirectory.FullName, relative))
                .FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Copies a directory and everything below it, creating the destination.
        /// </summary>
        public static void CopyDirectory(string sourceDirectory, string destinationDirectory, bool overwrite)
        {
            Directory.CreateDirectory(destinationDirectory);
            foreach (string file in Directory.GetFiles(sourceDirectory))
                File.Copy(file, Path.Combine(destinationDirectory, Path.GetFileName(file)), overwrite);
            foreach (string directory in Directory.GetDirectories(sourceDirectory))
                CopyDirectory(directory, Path.Combine(destinationDirectory, Path.GetFileName(directory)), overwrite);
        }
    }
}
