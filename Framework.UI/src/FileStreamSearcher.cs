using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Framework.UI
{
    /// <summary>
    /// Lists the NTFS streams of a file by their raw names: "::$DATA" for the main stream and
    /// ":name:$DATA" for each alternate stream.
    /// </summary>
    public static class FileStreamSearcher
    {
        private static readonly IntPtr InvalidHandle = new IntPtr(-1);

        public static IEnumerable<string> GetStreams(string path)
        {
            var streams = new List<string>();
            WIN32_FIND_STREAM_DATA data;
            IntPtr handle = FindFirstStreamW(path, 0, out data, 0);
            if (handle == InvalidHandle)
                return streams;
            try
            {
                do
                {
                    streams.Add(data.cStreamName);
                }
                while (FindNextStreamW(handle, out data));
            }
            finally
            {
                FindClose(handle);
            }
            return streams;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WIN32_FIND_STREAM_DATA
        {
            public long StreamSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 296)]
            public string cStreamName;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstStreamW(string lpFileName, int infoLevel, out WIN32_FIND_STREAM_DATA lpFindStreamData, int dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FindNextStreamW(IntPtr hFindStream, out WIN32_FIND_STREAM_DATA lpFindStreamData);

        [DllImport("kernel32.dll")]
        private static extern bool FindClose(IntPtr hFindFile);
    }
}
