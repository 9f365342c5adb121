using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Framework.UI
{
    /// <summary>
    /// Reads a native zero-terminated UTF-8 string.
    /// </summary>
    public static class Utf8
    {
        /// <summary>Null for a null pointer.</summary>
        public static string Utf8ToString(IntPtr p)
        {
            if (p == IntPtr.Zero)
                return null;
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0)
                n++;
            byte[] bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
