using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Linq;
using Google.ProtocolBuffers;
using FrameWork.Communication4.CLR;

namespace Framework.UI.Video
{
	/// <summary>
	/// Single process-wide instance that spreads change events over wait threads of at most seven
	/// events each.
	/// </summary>
	public class VmStateEventThreader
	{
		// A singleton design pattern is used because there is no reason for there to be more than one static instance.
		// FC4 has a limited number of events available (7), so we need to use those limited events efficiently.
		static VmStateEventThreader _VmStateEventThread = null;
		static object _InstanceCreationLock = new object();
		public static VmStateEventThreader GetVmStateEventThreader()
		{
			// Double-checked creation under a lock gives a single instance even when first use
			// races.
			if (_VmStateEventThread == null)
			{
				lock (_InstanceCreationLock)
				{
					if (_VmStateEventThread == null)
					{
						_VmStateEventThread = new VmStateEventThreader();
					}
				}
			}
			return _VmStateEventThread;
		}

		/// <summary>
		/// This class bundles events and data that can be owned by one event wait thread in the wait event thread class.
		/// </summary>
		public class EventBatch
		{
			const int MaxBatchSize = 7;
			object ListLock = new object();
			List<ManagedEvent> Events = new List<ManagedEvent>();
			List<object> StateDataObjects = new List<object>();
			Thread EventWaitThread;
			IntPtr CancelEvent = IntPtr.Zero;
			
			/// <summary>
			/// The wait thread and its cancel event are created on the first call, even if that add
			/// is then refused because the batch is full.
			/// </summary>
			public bool AddWaitEvent(ManagedEvent mevent, object stateData)
			{
				// Create the wait thread and cancel event upon the first call to AddWaitEvent.
				if (CancelEvent == IntPtr.Zero && EventWaitThread == null)
				{
					// Cancel event to use when new wait events are added.
					CancelEvent = NativeUtilities.CreateEvent(IntPtr.Zero, false, false, null);

					// Launch thread to wait for event.
					EventWaitThread = new Thread(WaitForDataChange);

					// Allow the program to exit if the parent thread exits.
					EventWaitThread.IsBackground = true;

					EventWaitThread.Name = "VmStateEventThread Wait for Event";

					// Start the thread.
					EventWaitThread.Start();
				}

				// Add the event and the stateData to the eventwatchthread list if the event is not already
				// in the list.
				lock (ListLock)
				{
					// A full batch returns false so the caller tries another batch; a duplicate
					// event returns true without adding its state data again.
					if (Events.Count >= MaxBatchSize || StateDataObjects.Count >= MaxBatchSize) { return false; }
					if (Events.Contains(mevent)) { return true;	}
					Events.Add(mevent);
					// Held weakly, so a state data object that is no longer used can be finalized and
					// remove its event.
					StateDataObjects.Add(new WeakReference(stateData));
					// Wakes the wait thread so it picks up the new event list.
					NativeUtilities.SetEvent(CancelEvent);
					return true;
				}
			}
			
			public bool RemoveWaitEvent(ManagedEvent mevent)
			{
				// Cancel event if the provided event is in the list.
				if (Events.Contains(mevent))
				{
					lock (ListLock)
					{
						int index = Events.IndexOf(mevent);
						if (index >= 0)
						{
							Events.RemoveAt(index);
							// Events and StateDataObjects stay index-aligned; always remove from
							// both together.
							StateDataObjects.RemoveAt(index);
							NativeUtilities.SetEvent(CancelEvent);
							return true;
						}
					}
				}
				return false;
			}

			// Entry for EventWaitThread
			private void WaitForDataChange()
			{
				while (true)
				{
					// Create a copy of the events list to ensure the events stay in scope
					// during the wait.  The WaitFor methods aren't aware of callback scope.
					List<ManagedEvent> eventList; 
					List<object> dataList;
					lock (ListLock)
					{
						eventList = new List<ManagedEvent>(Events);
						dataList = new List<object>(StateDataObjects);
					}
					// The cancel handle is passed after the events. Any index at or past the event
					// count is treated as a wake-up and just rebuilds the lists.
					int eventIndex = ManagedEvent.WaitForMultipleEvents(eventList.Select(e => e.GetEventHandle()).ToList(), CancelEvent, uint.MaxValue);

					// MaxValue is the only method that seems to work for a never timeout.
					if (eventIndex < dataList.Count())
					{
						// Call the event specific callback with the provided state data object.
						object stateDataObject = ((WeakReference)dataList[eventIndex]).Target;
						// Found by name through reflection, so any state object exposing
						// TriggerDataChanged works.
						MethodInfo methodInfo = stateDataObject?.GetType().GetMethod("TriggerDataChanged");
						if (methodInfo != null) { methodInfo.Invoke(stateDataObject, new object[]{}); }
					}
				}
			}
		}
		
		// The EventWaitThread only supports a limited number of events (MaxBatchSize) with only one wait handle.
		// The EventWatchThreader manages an EventBatch list that manages the wait thread and the events.
		private VmStateEventThreader() {}
		List<EventBatch> _EventBatches = new List<EventBatch>();
		/// <summary>
		/// Null events are refused. Otherwise the event goes to the first batch with room, or to a
		/// new batch.
		/// </summary>
		public bool AddWaitEvent(ManagedEvent mevent, object stateData)
		{
			if (mevent == null) { return false; }

			lock (_EventBatches)
			{
			// Try to add to existing EventBatch... return true on success.
			bool result = false;
			foreach (var batch in _EventBatches)
			{
				result = batch.AddWaitEvent(mevent, stateData);
				if (result)	{ break; }
			}

			// Create a new EventBatch if necessary.
			if (!result)
			{
				var batch = new EventBatch();
				result = batch.AddWaitEvent(mevent, stateData);
				_EventBatches.Add(batch);
			}
			return result;
			}
		}
		
		public bool RemoveWaitEvent(ManagedEvent mevent)
		{
			bool canceled = false;
			lock (_EventBatches)
			{
			foreach (var batch in _EventBatches)
			{
				// Every batch is tried, so an event present in several batches is removed from all
				// of them.
				canceled = batch.RemoveWaitEvent(mevent) || canceled;
			}
			}
			return canceled;
		}
	}
}
