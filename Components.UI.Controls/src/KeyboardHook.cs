using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Components.UI.Controls
{
    public class KeyboardHookEventArgs : EventArgs
    {
        public KeyboardHookEventArgs(Key key, Key systemKey, bool isRepeat, bool forceAppExit)
        {
            Key = key;
            SystemKey = systemKey;
            IsRepeat = isRepeat;
            ForceAppExit = forceAppExit;
        }

        /// <summary>Key.System while Alt is held; the key itself is then in <see cref="SystemKey"/>.</summary>
        public Key Key { get; private set; }

        public Key SystemKey { get; private set; }

        public bool IsRepeat { get; private set; }

        /// <summary>Ctrl+Alt+F4: the user forces the application to exit.</summary>
        public bool ForceAppExit { get; private set; }

        /// <summary>Set to keep the key from the focused application.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A low level keyboard hook for this process's desktop: reports every key press and release,
    /// whichever window has the focus, until disposed.
    /// </summary>
    public class KeyboardHook : IDisposable
    {
        private const int WH_KEYBOARD_LL = 13, WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
        private const int LLKHF_ALTDOWN = 0x20;

        [StructLayout(LayoutKind.Sequential)]
        private struct KBDLLHOOKSTRUCT
        {
            public int vkCode, scanCode, flags, time;
            public IntPtr dwExtraInfo;
        }

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        private readonly EventHandler<KeyboardHookEventArgs> _keyDown;
        private readonly EventHandler<KeyboardHookEventArgs> _keyUp;
        private readonly LowLevelKeyboardProc _proc;
        private readonly HashSet<Key> _down = new HashSet<Key>();
        private IntPtr _hook;

        public KeyboardHook(EventHandler<KeyboardHookEventArgs> keyDown, EventHandler<KeyboardHookEventArgs> keyUp)
        {
            _keyDown = keyDown;
            _keyUp = keyUp;
            _proc = HookProc;
            using (ProcessModule module = Process.GetCurrentProcess().MainModule)
                _hook = SetWindowsHookEx(WH_KEYBOARD_LL, _proc, GetModuleHandle(module.ModuleName), 0);
        }

        private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                int msg = wParam.ToInt32();
                KBDLLHOOKSTRUCT data = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));
                Key key = KeyInterop.KeyFromVirtualKey(data.vkCode);
                bool alt = (data.flags & LLKHF_ALTDOWN) != 0;
                bool down = msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN;
                if (down || msg == WM_KEYUP || msg == WM_SYSKEYUP)
                {
                    bool isRepeat = down && !_down.Add(key);
                    if (!down)
                        _down.Remove(key);
                    bool forceExit = down && key == Key.F4 && alt && (Keyboard.Modifiers & ModifierKeys.Control) != 0;
                    KeyboardHookEventArgs args = new KeyboardHookEventArgs(alt ? Key.System : key, alt ? key : Key.None, isRepeat, forceExit);
                    EventHandler<KeyboardHookEventArgs> handler = down ? _keyDown : _keyUp;
                    if (handler != null)
                        handler(this, args);
                    if (args.Handled)
                        return new IntPtr(1);
                }
            }
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        public void Dispose()
        {
            if (_hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hook);
                _hook = IntPtr.Zero;
            }
        }
    }
}
