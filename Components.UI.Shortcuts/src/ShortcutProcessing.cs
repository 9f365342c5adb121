namespace Components.UI.Shortcuts
{
	/// <summary>
	/// How a fired shortcut reaches its handlers. Asynchronous is posted to the thread the hub was
	/// made on; ByPass skips the filters; Local is not sent to the macro recorder; the others run
	/// the handlers before TriggerShortcut returns.
	/// </summary>
	public enum ShortcutProcessing
	{
		None,
		Default,
		Immediate,
		Sequential,
		Mixed,
		Asynchronous,
		Local,
		ByPass,
		Fire,
		AUTO = Default,
		Async = Asynchronous
	}
}
