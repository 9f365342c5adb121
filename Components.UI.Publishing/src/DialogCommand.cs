/*
 * Wraps an Action as an ICommand that can always execute; Execute runs the action, or does nothing
 * when the action is null.
 */
using System;
using System.Windows.Input;

namespace Components.UI.Publishing
{
	public sealed class DialogCommand : ICommand
	{
		private readonly Action Action;

		public DialogCommand(Action action)
		{
			this.Action = action;
		}

		public void Execute(Object parameter)
		{
			if ( Action is not null )
			{
				Action();
			}
		}

		public Boolean CanExecute(Object parameter)
		{
			return true;
		}

		private event EventHandler CanExecuteChanged;

		event EventHandler ICommand.CanExecuteChanged
		{
			add { this.CanExecuteChanged += value; }
			remove { this.CanExecuteChanged -= value; }
		}
	}
}
