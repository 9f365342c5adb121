namespace Components.UI.Shortcuts
{
	/// <summary>
	/// Named parameters of a shortcut, read as text.
	/// </summary>
	public interface IUnityShortcutEventArgs
	{
		string this[string name] { get; }
	}

	public static class UnityShortcuts
	{
		public const string ShowOnSwitcherParamName = "show_on_switcher";
	}
}
