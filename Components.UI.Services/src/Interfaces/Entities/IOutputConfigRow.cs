namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// One output row of the output configuration; a disabled output cannot be recorded.
	/// </summary>
	public interface IOutputConfigRow
	{
		bool IsDisabled { get; }
	}
}
