using System;
using System.Windows.Input;

namespace Framework.UI.Commands
{
    /// <summary>
    /// A command that runs an action; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _action;
        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action action)
        {
            this._action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (this._action != null)
                this._action();
        }
    }

    /// <summary>
    /// A command that passes its parameter to an action; it can always execute.
    /// </summary>
    public class DelegateCommandWithParameter : ICommand
    {
        private readonly Action<object> _action;
        public event EventHandler CanExecuteChanged;

        public DelegateCommandWithParameter(Action<object> action)
        {
            this._action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (this._action != null)
                this._action(parameter);
        }
    }

    /// <summary>
    /// A command that passes its parameter, typed, to an action; it can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _action;
        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action<T> action)
        {
            this._action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter of the wrong type is passed on as default(T).
            if (this._action != null)
                this._action(parameter is T ? (T)parameter : default(T));
        }
    }
}
