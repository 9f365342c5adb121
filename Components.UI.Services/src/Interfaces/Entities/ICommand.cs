namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// A named command of a shortcut provider; its full shortcut name is the provider's prefix
	/// followed by the name.
	/// </summary>
	public interface ICommand
	{
		IShortcutProvider Provider { get; }
		string Name { get; }

		void Perform(ICommandState state);
		void UpdateState(ICommandState state);
	}
}
