using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Framework.UI
{
    /// <summary>
    /// Reads a native UTF-8 string, zero-terminated or of a given byte length.
    /// </summary>
    public static class Utf8
    {
        /// <summary>Null for a null pointer. Without a length the string ends at the first zero byte.</summary>
        public static string Utf8ToString(IntPtr p, uint? length = null)
        {
            if (p == IntPtr.Zero)
                return null;
            int n = 0;
            if (length.HasValue)
                n = (int)length.Value;
            else
                while (Marshal.ReadByte(p, n) != 0)
                    n++;
            byte[] bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
