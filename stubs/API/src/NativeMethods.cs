// Stand-in for API.NativeMethods, the engine's Win32 file helpers: a FileStream over CreateFile, which
// also opens NTFS alternate data streams ("clip.mov:stream"), and hard links.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace API
{
    public static class NativeMethods
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;

        public static FileStream CreateFileStream(string path, FileAccess access, FileMode mode, FileShare share)
        {
            uint desired = ((access & FileAccess.Read) != 0 ? GENERIC_READ : 0) | ((access & FileAccess.Write) != 0 ? GENERIC_WRITE : 0);
            SafeFileHandle handle = CreateFile(path, desired, (uint)share, IntPtr.Zero, (uint)mode, 0, IntPtr.Zero);
            if (handle.IsInvalid)
                throw new IOException("Cannot open " + path, Marshal.GetHRForLastWin32Error());
            return new FileStream(handle, access);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CreateHardLink(string fileName, string existingFileName, IntPtr securityAttributes);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);
    }
}
