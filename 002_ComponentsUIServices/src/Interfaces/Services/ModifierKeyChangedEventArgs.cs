using System;

namespace Components.UI.Services.Interfaces.Services
{
	public class ModifierKeyChangedEventArgs : EventArgs
	{
		public ModifierKeyChangedEventArgs(string modifierKey, bool value)
		{
			ModifierKey = modifierKey;
			Value = value;
		}

		public string ModifierKey { get; private set; }
		public bool Value { get; private set; }
	}
}
