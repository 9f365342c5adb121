using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using FrameWork.Versions.CLR;

namespace Framework.UI
{
    /// <summary>
    /// The lock-down of Windows on a dedicated machine: whether it applies, a keyboard hook that
    /// keeps the Esc key from other programs, and starting programs outside the application's job.
    /// </summary>
    public static class WindowsLock
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int VK_ESCAPE = 0x1B;
        private const uint CREATE_BREAKAWAY_FROM_JOB = 0x01000000;

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved, lpDesktop, lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcess(string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        private static IntPtr ms_hook = IntPtr.Zero;
        // Held so the hook delegate is not collected while installed.
        private static LowLevelKeyboardProc ms_hookProc;

        /// <summary>
        /// Windows is locked down when the setting /features/lock_windows is "true".
        /// </summary>
        public static bool ShouldWindowsBeLocked()
        {
            return string.Equals(Access.Setting("/features/lock_windows"), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The global keyboard hook is needed only on a locked machine; elsewhere the windows'
        /// own key events are used.
        /// </summary>
        public static bool ShouldKeyboardHookBeDisabled()
        {
            return !ShouldWindowsBeLocked();
        }

        /// <summary>
        /// Installs (true) or removes (false) a low-level keyboard hook that swallows the Esc key.
        /// </summary>
        public static void LockOutEscOnly(bool lockOut)
        {
            if (lockOut && ms_hook == IntPtr.Zero)
            {
                ms_hookProc = HookProc;
                using (Process process = Process.GetCurrentProcess())
                    ms_hook = SetWindowsHookEx(WH_KEYBOARD_LL, ms_hookProc, GetModuleHandle(process.MainModule.ModuleName), 0);
            }
            else if (!lockOut && ms_hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(ms_hook);
                ms_hook = IntPtr.Zero;
                ms_hookProc = null;
            }
        }

        private static IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // The first field of KBDLLHOOKSTRUCT is the virtual key code.
            if (nCode >= 0 && Marshal.ReadInt32(lParam) == VK_ESCAPE)
                return (IntPtr)1;
            return CallNextHookEx(ms_hook, nCode, wParam, lParam);
        }

        /// <summary>
        /// Starts a program outside the job object the application runs in, so it is not ended
        /// or restricted with it. The arguments are appended to the quoted program path as given.
        /// </summary>
        public static void StartBreakawayProcess(string fileName, string arguments)
        {
            var startupInfo = new STARTUPINFO();
            startupInfo.cb = Marshal.SizeOf(typeof(STARTUPINFO));
            PROCESS_INFORMATION processInfo;
            if (CreateProcess(null, "\"" + fileName + "\"" + arguments, IntPtr.Zero, IntPtr.Zero, false, CREATE_BREAKAWAY_FROM_JOB, IntPtr.Zero, null, ref startupInfo, out processInfo))
            {
                CloseHandle(processInfo.hThread);
                CloseHandle(processInfo.hProcess);
            }
        }
    }
}
