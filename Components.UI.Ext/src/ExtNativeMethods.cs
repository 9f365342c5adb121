/*
 * Declares kernel32 imports for opening files and for creating, setting and closing event handles.
 * CreateFileStream opens a path through CreateFile and wraps the returned handle in a FileStream,
 * raising an IOException when the handle is invalid.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.ComponentModel;

namespace Components.UI.Ext
{
    public class ExtNativeMethods
    {
        /// <summary>
        /// SetLastError lets the parameterless Win32Exception below read the failure code of this
        /// call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CreateFile")]
        public static extern SafeFileHandle CreateFile(
           string lpFileName,
           FileAccess dwDesiredAccess,
           FileShare dwShareMode,
           IntPtr lpSecurityAttributes,
           FileMode dwCreationDisposition,
           int dwFlagsAndAttributes,
           IntPtr hTemplateFile
        );

        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        internal static extern bool SetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        public static FileStream CreateFileStream(string path, FileAccess access, FileMode mode, FileShare share)
        {
            // FileMode values CreateNew through Truncate line up with CreateFile's creation
            // dispositions, but Append has no counterpart, so it is opened or created instead.
            if (mode == FileMode.Append)
            {
                mode = FileMode.OpenOrCreate;
            }
            
            var handle = CreateFile(path, access, share, IntPtr.Zero, mode, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                // The Win32Exception built here carries the last error set by CreateFile, so
                // nothing may run between the two calls.
                throw new IOException("Could not open file stream.", new Win32Exception());
            }
            return new FileStream(handle, access);
        }
    }
}
