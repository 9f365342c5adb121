namespace Components.UI.Shortcuts
{
	/// <summary>
	/// Sees every fired shortcut before its handlers; it may change the arguments, return other
	/// ones, or set Handled to drop the shortcut.
	/// </summary>
	public abstract class Filter
	{
		public abstract ShortcutEventArgs FilterShortcut(ShortcutEventArgs args);
	}
}
