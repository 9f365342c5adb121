// Stand-in for FrameWork.Communication4.CLR.ManagedEvent and ICallbackInterface: the change callback of
// a state record. The store sets the event's handle when another writer changes the record; the
// waiter then calls Changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Google.ProtocolBuffers;

namespace FrameWork.Communication4.CLR
{
    public interface ICallbackInterface
    {
    }

    public class ManagedEvent : ICallbackInterface
    {
        private readonly IntPtr m_handle = NativeUtilities.CreateEvent(IntPtr.Zero, false, false, null);

        public IntPtr GetEventHandle()
        {
            return m_handle;
        }

        public virtual void Changed<T>(StateData<T> data) where T : IBuilderLite
        {
        }

        /// <summary>
        /// Waits for one of the events or the cancel event (index events.Count); uint.MaxValue waits
        /// for ever. Returns the index of the set event, or WaitHandle.WaitTimeout.
        /// </summary>
        public static int WaitForMultipleEvents(List<IntPtr> events, IntPtr cancelEvent, uint timeoutMs)
        {
            WaitHandle[] handles = events.Concat(new[] { cancelEvent }).Select(h => (WaitHandle)NativeUtilities.Get(h)).ToArray();
            return WaitHandle.WaitAny(handles, timeoutMs == uint.MaxValue ? Timeout.Infinite : (int)Math.Min(timeoutMs, int.MaxValue));
        }
    }
}
