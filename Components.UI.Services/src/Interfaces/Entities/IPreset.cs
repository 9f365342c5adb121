namespace Components.UI.Services.Interfaces.Entities
{
	public interface IPresetSource
	{
		string SwitcherId { get; }
		string ShortcutPrefix { get; }
	}

	public interface IPreset
	{
		int Index { get; }
		string Alias { get; }
		string Comment { get; }
		IPresetSource Source { get; }
	}
}
