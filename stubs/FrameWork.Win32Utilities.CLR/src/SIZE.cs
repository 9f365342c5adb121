// Stand-in for the engine's Win32 SIZE structure (width cx, height cy) of Framework.Win32Utilities.
namespace Framework.Win32Utilities
{
    public struct SIZE
    {
        public int cx;
        public int cy;
    }
}
