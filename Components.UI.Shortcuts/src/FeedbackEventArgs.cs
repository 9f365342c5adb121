using System;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// A shortcut's state as reported to its listeners.
	/// </summary>
	public class FeedbackEventArgs : EventArgs
	{
		public string ShortcutName { get; set; }
		public object Value { get; set; }
		public string SenderName { get; set; }
	}
}
