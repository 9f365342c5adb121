using System;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
	/// <summary>
	/// The source now on a switcher input; null when the input is about to change.
	/// </summary>
	public class SourceChangedEventArgs : EventArgs
	{
		public SourceChangedEventArgs(int switcherIndex, ISourceBase source)
		{
			SwitcherIndex = switcherIndex;
			Source = source;
		}

		public int SwitcherIndex { get; private set; }
		public ISourceBase Source { get; private set; }
	}
}
