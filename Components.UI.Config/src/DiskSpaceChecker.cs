using System.IO;

namespace Components.UI.Config {
    public static class DiskSpaceChecker {
        /// <summary>
        /// Reads the space of a drive ("e:\"): the bytes free to the user, the size and the bytes
        /// free in all. A drive that is not ready throws an IOException.
        /// </summary>
        public static void QueryDiskSpace(string drive, ref ulong freeBytesAvailable, ref ulong totalBytes, ref ulong totalFreeBytes) {
            var info = new DriveInfo(drive);
            freeBytesAvailable = (ulong)info.AvailableFreeSpace;
            totalBytes = (ulong)info.TotalSize;
            totalFreeBytes = (ulong)info.TotalFreeSpace;
        }
    }
}
