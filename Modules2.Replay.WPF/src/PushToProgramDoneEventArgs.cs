/*
 * Event data giving the source and target output indexes and an auto flag.
 */
using System;

namespace Modules2.Replay.WPF
{
	public class PushToProgramDoneEventArgs : EventArgs
	{
		public PushToProgramDoneEventArgs(int fromOutputIndex, int toOutputIndex, bool auto)
		{
			FromOutputIndex = fromOutputIndex;
			ToOutputIndex = toOutputIndex;
			Auto = auto;
		}

		public int FromOutputIndex
		{
			get;
			// Private setters make each value fixed once the constructor has run.
			private set;
		}

		public int ToOutputIndex
		{
			get;
			private set;
		}

		public bool Auto
		{
			get;
			private set;
		}
	}
}
