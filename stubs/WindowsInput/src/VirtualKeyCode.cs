// Stand-in for WindowsInput.Native.VirtualKeyCode of the third-party input simulator library: the
// Win32 virtual key codes the program uses.
namespace WindowsInput.Native
{
    public enum VirtualKeyCode
    {
        UP = 0x26,
        RCONTROL = 0xA3,
    }
}
