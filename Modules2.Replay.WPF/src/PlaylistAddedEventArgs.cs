/*
 * Event data carrying the added playlist items; the constructor stores the given list reference as
 * is, without copying.
 */
using System;
using System.Collections.Generic;

namespace Modules2.Replay.WPF
{
	public class PlaylistAddedEventArgs : EventArgs
	{
		public PlaylistAddedEventArgs(List<PlayListItem> playlistItemAdded)
		{

			PlaylistItemAdded = playlistItemAdded;
		}

		public List<PlayListItem> PlaylistItemAdded
		{
			get;
			set;
		}
	}
}
