using System;
using System.Collections.Generic;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// One target a delegate can forward to, named by its shortcut prefix.
	/// </summary>
	public class DelegateOption
	{
		public DelegateOption(string prefix, bool canBeMultiSelected)
		{
			Prefix = prefix;
			CanBeMultiSelected = canBeMultiSelected;
		}

		public string Prefix { get; private set; }
		public bool IsSelected { get; set; }
		/// <summary>
		/// False for an option that is only ever selected on its own.
		/// </summary>
		public bool CanBeMultiSelected { get; private set; }
	}

	public class DelegateSelectionChangedArgs : EventArgs
	{
		public DelegateSelectionChangedArgs(IEnumerable<DelegateOption> oldSelection, IEnumerable<DelegateOption> newSelection)
		{
			OldSelection = oldSelection;
			NewSelection = newSelection;
		}

		public IEnumerable<DelegateOption> OldSelection { get; private set; }
		public IEnumerable<DelegateOption> NewSelection { get; private set; }
	}
}
