namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// A command that calls its handler when performed and its state setter, if any, when its
	/// state is reported.
	/// </summary>
	public class Command : ICommand
	{
		private readonly CommandHandler _handler;
		private readonly CommandHandler _stateSetter;

		public Command(IShortcutProvider provider, string name, CommandHandler handler, CommandHandler stateSetter = null)
		{
			Provider = provider;
			Name = name;
			_handler = handler;
			_stateSetter = stateSetter;
			IsLogged = true;
		}

		/// <summary>
		/// isLogged false keeps the command's firings out of the log and the macros.
		/// </summary>
		public Command(IShortcutProvider provider, string name, CommandHandler handler, bool isLogged)
			: this(provider, name, handler)
		{
			IsLogged = isLogged;
		}

		public IShortcutProvider Provider { get; private set; }
		public string Name { get; private set; }
		public bool IsLogged { get; private set; }

		public void Perform(ICommandState state)
		{
			if (_handler != null) _handler(state);
		}

		public void UpdateState(ICommandState state)
		{
			if (_stateSetter != null) _stateSetter(state);
		}
	}
}
