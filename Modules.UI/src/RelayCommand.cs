/*
 * Implements WPF ICommand by handing Execute and CanExecute to delegates supplied by the caller,
 * in a typed form and an object-based form. Both forms tie CanExecuteChanged to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own schedule. The object
 * form also keeps a private event, which lets callers force a re-query through
 * RaiseCanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace Modules.UI
{
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Predicate<T> _canExecute;
        readonly Action<T> _execute;

        #endregion // Fields

        #region Constructors

        public RelayCommand(Action<T> execute) : this(execute, null)
        {
            _execute = execute;
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        /// <summary>
        /// With no predicate the command is always enabled. Otherwise the parameter is cast to T,
        /// so a parameter of another type throws InvalidCastException, and a null parameter throws
        /// when T is a non-nullable value type.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        #endregion // ICommand Members

        #region Events

        public event EventHandler CanExecuteChanged
        {
            // Subscribers go straight to the WPF requery event, so this class keeps no handler
            // list of its own.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion // Events
    }

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Predicate<object> _canExecute;
        readonly Action<object> _execute;
        private event EventHandler CanExecuteChangedInternal;

        #endregion // Fields

        #region Constructors

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
            _execute = execute;
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion // ICommand Members

        #region Events

        /// <summary>
        /// Occurs when changes occur that affect whether
        /// the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Each handler is added to both events: the global requery event reaches it whenever
            // WPF re-evaluates commands, and the private event reaches it when
            // RaiseCanExecuteChanged is called. Remove has to undo both so the two stay matched.
            add 
            { 
                CommandManager.RequerySuggested += value;
                CanExecuteChangedInternal += value; 
            }
            remove 
            { 
                CommandManager.RequerySuggested -= value;
                CanExecuteChangedInternal -= value;	 
            }
        }

        #endregion // Events

        public void RaiseCanExecuteChanged()
        {
            // Only handlers attached through CanExecuteChanged are called, and the Raise extension
            // does nothing when there are none.
            CanExecuteChangedInternal.Raise(this);
        }
    }
}
