using System;
using Google.ProtocolBuffers;
using FrameWork.Communication4.CLR;

namespace Framework.UI.Video
{
	#region VmStateData Class
	/// <summary>
	/// The class in the interface between a HMI client App and a remote protocol
	/// buffer owner.
	/// </summary>
	public class VmStateData<TBuilder> : VmStateDataBase<TBuilder, ManagedEvent>, IVmStateData
								where TBuilder : IBuilderLite
	{
		#region Callbacks
		// This callback is invoked when the remote protocol buffer has changed.
		public event EventHandler DataChanged;

		// Method to FireData Changed
		public void TriggerDataChanged()
		{
			// Local subscribers run first, then the managed event's own Changed. The cast result
			// is used without a null check.
			if (DataChanged != null) { DataChanged(this, EventArgs.Empty); }
			
			(GetCallback() as ManagedEvent).Changed(this);
		}
		#endregion

		// FC4 Communication Event Wait Threading
		VmStateEventThreader VmStateEventThreader = VmStateEventThreader.GetVmStateEventThreader();

		/// <summary>
		/// Each instance adds its callback event to the shared threader on construction.
		/// </summary>
		public VmStateData(string fcName)
			: base(fcName)
		{
			VmStateEventThreader.AddWaitEvent(GetCallback() as ManagedEvent, this);
		}

		public VmStateData(string fcName, ManagedEvent callback)
			: base(fcName, callback)
		{
			VmStateEventThreader.AddWaitEvent(GetCallback() as ManagedEvent, this);
		}

		/// <summary>
		/// Unregisters from the finalizer; the wait thread holds this object weakly, so the
		/// finalizer runs once nothing else refers to it.
		/// </summary>
		~VmStateData()
		{
			VmStateEventThreader.RemoveWaitEvent(GetCallback() as ManagedEvent);
		}

		public void StartWatchingForDataChanges()
		{
		}

		#region iStateData Methods
		bool IVmStateData.Sync()
		{
			return Sync();
		}

		bool IVmStateData.SyncNeeded()
		{
			return SyncNeeded();
		}

		bool IVmStateData.ChangedAndSync()
		{
			return ChangedAndSync();
		}

		bool IVmStateData.RequiresRestoreDefaults()
		{
			return RequiresRestoreDefaults();
		}
		#endregion
	}
	#endregion
}
