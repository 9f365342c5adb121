// Stand-in for the third-party input simulator library (WindowsInput.InputSimulator and its keyboard):
// presses and releases keys through the Win32 keyboard input call.
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput
{
    public interface IKeyboardSimulator
    {
        IKeyboardSimulator KeyDown(VirtualKeyCode keyCode);
        IKeyboardSimulator KeyUp(VirtualKeyCode keyCode);
    }

    public class InputSimulator
    {
        public InputSimulator()
        {
            Keyboard = new KeyboardSimulator();
        }

        public IKeyboardSimulator Keyboard { get; private set; }

        private sealed class KeyboardSimulator : IKeyboardSimulator
        {
            private const uint KEYEVENTF_EXTENDEDKEY = 0x1;
            private const uint KEYEVENTF_KEYUP = 0x2;

            public IKeyboardSimulator KeyDown(VirtualKeyCode keyCode)
            {
                keybd_event((byte)keyCode, 0, KEYEVENTF_EXTENDEDKEY, 0);
                return this;
            }

            public IKeyboardSimulator KeyUp(VirtualKeyCode keyCode)
            {
                keybd_event((byte)keyCode, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
                return this;
            }

            [DllImport("user32.dll")]
            private static extern void keybd_event(byte virtualKey, byte scanCode, uint flags, uint extraInfo);
        }
    }
}
