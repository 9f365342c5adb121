// Stand-in for FrameWork.Communication4.CLR.NativeUtilities: Win32-style event handles, kept as
// managed wait handles in a table so they work wherever the stand-in runs.
using System;
using System.Collections.Generic;
using System.Threading;

namespace FrameWork.Communication4.CLR
{
    public static class NativeUtilities
    {
        private static readonly Dictionary<IntPtr, EventWaitHandle> ms_handles = new Dictionary<IntPtr, EventWaitHandle>();
        private static readonly Dictionary<string, IntPtr> ms_named = new Dictionary<string, IntPtr>();
        private static long ms_next;

        public static IntPtr CreateEvent(IntPtr attributes, bool manualReset, bool initialState, string name)
        {
            lock (ms_handles)
            {
                IntPtr handle;
                if (name != null && ms_named.TryGetValue(name, out handle))
                    return handle;
                handle = new IntPtr(++ms_next);
                ms_handles[handle] = new EventWaitHandle(initialState, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset);
                if (name != null)
                    ms_named[name] = handle;
                return handle;
            }
        }

        public static bool SetEvent(IntPtr handle)
        {
            EventWaitHandle wait = Get(handle);
            return wait != null && wait.Set();
        }

        internal static EventWaitHandle Get(IntPtr handle)
        {
            lock (ms_handles)
            {
                EventWaitHandle wait;
                return ms_handles.TryGetValue(handle, out wait) ? wait : null;
            }
        }
    }
}
