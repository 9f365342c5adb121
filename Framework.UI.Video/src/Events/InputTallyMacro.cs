using System;

namespace Framework.UI.Video.Events
{
	/// <summary>
	/// A tally macro of an input: the macros run when the input goes on and off air. Any change
	/// raises InputTallyMacroChanged so the owner can save it.
	/// </summary>
	public class InputTallyMacro
	{
		private bool _isEnabled;
		private bool _isEnabledGlobally;
		private string _selectedOnEvent;
		private string _selectedOffEvent;

		public event EventHandler InputTallyMacroChanged;

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { if (value != _isEnabled) { _isEnabled = value; Changed(); } }
		}

		public bool IsEnabledGlobally
		{
			get { return _isEnabledGlobally; }
			set { if (value != _isEnabledGlobally) { _isEnabledGlobally = value; Changed(); } }
		}

		public string SelectedOnEvent
		{
			get { return _selectedOnEvent; }
			set { if (value != _selectedOnEvent) { _selectedOnEvent = value; Changed(); } }
		}

		public string SelectedOffEvent
		{
			get { return _selectedOffEvent; }
			set { if (value != _selectedOffEvent) { _selectedOffEvent = value; Changed(); } }
		}

		private void Changed()
		{
			InputTallyMacroChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
