// Stand-in for the network video SDK's source finder (NDIlib.find_*). The stand-in has no network
// discovery: a finder is a handle to an empty, unmanaged source array, so callers see no sources.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NewTek
{
    public static class NDIlib
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct find_create_t
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool show_local_sources;
            public IntPtr p_groups;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct source_t
        {
            public IntPtr p_ndi_name;
            public IntPtr p_url_address;
        }

        private static readonly HashSet<IntPtr> ms_finders = new HashSet<IntPtr>();

        public static IntPtr find_create_v2(ref find_create_t settings)
        {
            IntPtr finder = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(source_t)));
            lock (ms_finders)
                ms_finders.Add(finder);
            return finder;
        }

        /// <summary>The sources found so far (none here); the array stays valid until the finder is destroyed.</summary>
        public static IntPtr find_get_current_sources(IntPtr finder, ref uint count)
        {
            count = 0;
            return finder;
        }

        public static void find_destroy(IntPtr finder)
        {
            lock (ms_finders)
            {
                if (ms_finders.Remove(finder))
                    Marshal.FreeHGlobal(finder);
            }
        }
    }
}
