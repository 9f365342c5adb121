using System.Collections.Generic;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;

namespace Components.UI.Services.Services
{
	using Shortcuts = Components.UI.Shortcuts.Shortcuts;

	/// <summary>
	/// Joins shortcut providers to the shortcut hub: each command of a provider answers to the
	/// shortcut named by the provider chain's prefixes and the command name, e.g. main_background_take.
	/// </summary>
	public class ShortcutsService : IShortcutsService
	{
		private readonly Shortcuts _shortcuts;

		public ShortcutsService(Shortcuts shortcuts)
		{
			_shortcuts = shortcuts;
		}

		private class CommandState : ICommandState
		{
			public CommandState(object value, bool createdByDelegate)
			{
				Value = value;
				CreatedByDelegate = createdByDelegate;
			}

			public object Value { get; private set; }
			public bool CreatedByDelegate { get; private set; }
		}

		public void RegisterProvider(IShortcutProvider shortcutsProvider, bool children)
		{
			shortcutsProvider.ShortcutsService = this;
			shortcutsProvider.ShortcutsRegisterBegin();
			var prefix = GetShortcutName(shortcutsProvider);
			foreach (var command in shortcutsProvider.Commands)
			{
				var cmd = command;
				var name = Join(prefix, cmd.Name);
				_shortcuts.AttachToShortcut(name, (sender, e) => cmd.Perform(new CommandState(e.Value, e.CreatedByDelegate)));
				_shortcuts.AttachToStateChange(name, (sender, e) => cmd.UpdateState(new CommandState(e.Value, false)));
			}
			shortcutsProvider.ShortcutsRegisterEnd();

			if (children)
			{
				foreach (var child in shortcutsProvider.ShortcutProviderChildren)
				{
					child.ParentShortcutsProvider = shortcutsProvider;
					RegisterProvider(child, true);
				}
			}
		}

		public void AttachHandler(string shortcutName, CommandHandler handler)
		{
			_shortcuts.AttachToShortcut(shortcutName, (sender, e) => handler(new CommandState(e.Value, e.CreatedByDelegate)));
		}

		public void PerformCommand(IShortcutProvider shortcutsProvider, string command, ICommandState state)
		{
			PerformCommand(Join(GetShortcutName(shortcutsProvider), command), state);
		}

		public void PerformCommand(string shortcutName, ICommandState state)
		{
			var args = new ShortcutEventArgs(shortcutName, state == null ? null : state.Value);
			args.CreatedByDelegate = state != null && state.CreatedByDelegate;
			_shortcuts.TriggerShortcut(shortcutName, args);
		}

		public void TriggerCommand(IShortcutProvider shortcutProvider, string commandName, object value, bool macro = true)
		{
			TriggerCommand(Join(GetShortcutName(shortcutProvider), commandName), value, macro);
		}

		/// <summary>
		/// A command triggered with macro false is kept from the macro recorder. A ShortcutEventArgs
		/// value (named values) is fired as it is.
		/// </summary>
		public void TriggerCommand(string commandName, object value, bool macro = true)
		{
			_shortcuts.TriggerShortcut(commandName, value as ShortcutEventArgs ?? new ShortcutEventArgs(commandName, value), ShortcutProcessing.Default, macro);
		}

		public void SentToMacros(IShortcutProvider shortcutProvider, string commandName, object value)
		{
			_shortcuts.SendShortcutToMacro(Join(GetShortcutName(shortcutProvider), commandName), value);
		}

		public void UpdateState(IShortcutProvider shortcutProvider, string commandName, object value)
		{
			UpdateState(Join(GetShortcutName(shortcutProvider), commandName), value);
		}

		public void UpdateState(string commandName, object value)
		{
			_shortcuts.SetState(commandName, value);
		}

		/// <summary>
		/// The prefixes from the root provider down to this one, joined by '_'; empty prefixes
		/// are skipped.
		/// </summary>
		public string GetShortcutName(IShortcutProvider shortcutsProvider)
		{
			var prefixes = new List<string>();
			for (var provider = shortcutsProvider; provider != null; provider = provider.ParentShortcutsProvider)
			{
				if (!string.IsNullOrEmpty(provider.ShortcutPrefix))
					prefixes.Insert(0, provider.ShortcutPrefix);
			}
			return string.Join("_", prefixes);
		}

		private static string Join(string prefix, string name)
		{
			return string.IsNullOrEmpty(prefix) ? name : prefix + "_" + name;
		}
	}
}
