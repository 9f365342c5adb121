// Stand-in for FrameWork.Debug.CLR.DebugOut, the engine's debug output: writes to the trace listeners.
using System.Diagnostics;

namespace FrameWork.Debug.CLR
{
    public static class DebugOut
    {
        public static void FrameworkDebugOutput(string text, string category = null)
        {
            Trace.WriteLine(text, category);
        }
    }
}
