using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Framework.UI
{
    /// <summary>
    /// An action with an argument that runs on the UI thread once a delay has passed since the
    /// last Defer call, with the argument of that call.
    /// </summary>
    public class DeferAction<T> : IDisposable
    {
        private readonly Action<T> _action;
        private readonly Dispatcher _dispatcher;
        private readonly Timer _timer;
        private T _value;
        private bool _deferring;

        public DeferAction(Action<T> action)
        {
            _action = action;
            _dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
            _timer = new Timer(s => Fire());
        }

        private void Fire()
        {
            T value;
            lock (_timer)
            {
                value = _value;
                _deferring = false;
            }
            _dispatcher.BeginInvoke(_action, value);
        }

        /// <summary>
        /// Runs the action with this value after the delay, replacing any pending run.
        /// </summary>
        public void Defer(TimeSpan delay, T value)
        {
            lock (_timer)
            {
                _value = value;
                _deferring = delay >= TimeSpan.Zero;
                _timer.Change(delay, TimeSpan.FromMilliseconds(-1));
            }
        }

        /// <summary>
        /// Whether a run is pending.
        /// </summary>
        public bool IsCurrentlyDeferring()
        {
            lock (_timer)
                return _deferring;
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
