using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Framework.UI
{
    /// <summary>
    /// An action that runs on the UI thread once a delay has passed since the last Defer call;
    /// each Defer restarts the delay, so a burst of requests runs it once.
    /// </summary>
    public class DeferredAction : IDisposable
    {
        private readonly Action _action;
        private readonly Dispatcher _dispatcher;
        private readonly Timer _timer;

        public static DeferredAction Create(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            return new DeferredAction(action);
        }

        /// <summary>As Create(action), run on the given dispatcher (null: the application's).</summary>
        public static DeferredAction Create(Action action, Dispatcher dispatcher)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            return new DeferredAction(action, dispatcher);
        }

        private DeferredAction(Action action, Dispatcher dispatcher = null)
        {
            _action = action;
            _dispatcher = dispatcher ?? (Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
            _timer = new Timer(s => _dispatcher.BeginInvoke(_action));
        }

        /// <summary>
        /// Runs the action after the delay, dropping any earlier pending run.
        /// </summary>
        public void Defer(TimeSpan delay)
        {
            _timer.Change(delay, TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Runs the action now, dropping any pending run.
        /// </summary>
        public void Invoke()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _action();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
