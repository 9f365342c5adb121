// Stand-in for FrameWork.Win32Utilities.Utilities (engine Win32 helpers): debug output, the physical
// disk number of a drive letter, and the record level kept in a media file's hidden data stream.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace FrameWork.Win32Utilities
{
    public static class Utilities
    {
        private const string RecordLevelStream = "record_level";

        public static void FrameworkDebugOutput(string text, string category = null)
        {
            Trace.WriteLine(text, category);
        }

        /// <summary>The number of the physical disk that holds the drive, or -1.</summary>
        public static int GetDriveNumber(char driveLetter)
        {
            using (SafeFileHandle volume = CreateFile(@"\\.\" + driveLetter + ":", 0, 3, IntPtr.Zero, 3, 0, IntPtr.Zero))
            {
                if (volume.IsInvalid)
                    return -1;
                var number = new STORAGE_DEVICE_NUMBER();
                int returned;
                if (!DeviceIoControl(volume, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, out number, Marshal.SizeOf(number), out returned, IntPtr.Zero))
                    return -1;
                return number.DeviceNumber;
            }
        }

        /// <summary>
        /// No special hardware is present under the stand-in: the board/dongle probe of the engine
        /// always answers false here.
        /// </summary>
        public static bool HasZennoNiaHardware()
        {
            return false;
        }

        /// <summary>The text of the file's hidden record stream, or "" when it has none.</summary>
        public static string GetHiddenStream(string fileName)
        {
            try
            {
                using (var reader = new StreamReader(new FileStream(StreamPath(fileName), FileMode.Open, FileAccess.Read)))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>The record level kept with the file, or -1.</summary>
        public static int GetRecordLevel(string fileName)
        {
            int level;
            return int.TryParse(GetHiddenStream(fileName).Trim(), out level) ? level : -1;
        }

        public static void SetRecordLevel(string fileName, int level)
        {
            using (var writer = new StreamWriter(new FileStream(StreamPath(fileName), FileMode.Create, FileAccess.Write)))
                writer.Write(level);
        }

        // On Windows an NTFS alternate data stream of the file, reached through the \\?\ form.
        private static string StreamPath(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            return (Path.DirectorySeparatorChar == '\\' ? @"\\?\" + full : full) + ":" + RecordLevelStream;
        }

        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x2D1080;

        [StructLayout(LayoutKind.Sequential)]
        private struct STORAGE_DEVICE_NUMBER
        {
            public int DeviceType;
            public int DeviceNumber;
            public int PartitionNumber;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint code, IntPtr inBuffer, int inSize, out STORAGE_DEVICE_NUMBER outBuffer, int outSize, out int returned, IntPtr overlapped);
    }
}
