namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// The value a command is performed with, and whether a control-surface delegate sent it.
	/// </summary>
	public interface ICommandState
	{
		object Value { get; }
		bool CreatedByDelegate { get; }
	}

	public delegate void CommandHandler(ICommandState state);
}
