namespace Framework.UI.Video.Macros
{
	/// <summary>
	/// A named source of macro events whose firing can be switched off for all of its kind.
	/// </summary>
	public interface IMacroEventTrigger
	{
		string Name { get; set; }

		bool IsGloballyEnabled { get; set; }
	}
}
