namespace Components.UI.Shortcuts
{
	/// <summary>
	/// How a fired shortcut reaches its handlers. Default and None take the shortcut's own
	/// default processing. Asynchronous and NonInteractiveFIFO are queued and run in firing order
	/// (on the thread the hub was made on, when it has a synchronization context). ByPass skips
	/// the filters. Local and NoAsyncNoEvent are not handed to the macro recorder. All others run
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
		NonInteractiveFIFO,
		Local,
		ByPass,
		DontBypassDelegate,
		Fire,
		Preview,
		Now,
		NoAsyncNoEvent,
		AUTO = Default,
		Normal = Default,
		Async = Asynchronous,
		ProcessNow = Now
	}
}
