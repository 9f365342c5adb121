using System;
using System.Collections.Generic;

namespace Modules2.Replay.WPF
{
	/// <summary>
	/// EventArgs to give with ClipsAdded event.
	/// Contains the list of clips added and the list of
	/// the angles of those clips (same index for both lists)
	/// </summary>
	public class ClipsAddedEventArgs : EventArgs
	{
		/// <summary>
		/// The lists are stored as given, not copied, so ClipAngles[i] must stay paired with
		/// ClipsAdded[i].
		/// </summary>
		public ClipsAddedEventArgs(List<Clip> clipsAdded, List<int> clipAngles)
		{
			ClipsAdded = clipsAdded;
			ClipAngles = clipAngles;
		}

		public List<Clip> ClipsAdded
		{
			get;
			set;
		}

		public List<int> ClipAngles
		{
			get;
			set;
		}
	}
}
