using System;

namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// Names the source that a switcher bus changed to.
	/// </summary>
	public class SourceChangeArgs : EventArgs
	{
		public SourceChangeArgs(string source)
		{
			Source = source;
		}

		public string Source { get; private set; }
	}
}
