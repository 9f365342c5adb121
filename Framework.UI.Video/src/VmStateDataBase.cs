using System;
using Google.ProtocolBuffers;
using FrameWork.Communication4.CLR;

namespace Framework.UI.Video
{
	#region VmStateDataBase Class
	/// <summary>
	/// The class in the interface between a HMI client App and a remote protocol
	/// buffer owner.
	/// </summary>
	public class VmStateDataBase<TBuilder, TCallback> : StateData<TBuilder>
								where TBuilder : IBuilderLite
								where TCallback : ICallbackInterface, new()
	{
		public VmStateDataBase(string fcName)
			: base(fcName, Activator.CreateInstance(typeof(TBuilder)) as IBuilderLite, new TCallback())
		{ }

		public VmStateDataBase(string fcName, TCallback callback)
			: base(fcName, Activator.CreateInstance(typeof(TBuilder)) as IBuilderLite, callback)
		{ }

		public IBuilderLite GetBuilder()
		{
			// Returns null if the data is not a builder.
			return GetData() as IBuilderLite;
		}
	}
	#endregion
}
