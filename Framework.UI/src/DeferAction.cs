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
        /// Runs the action with the default value after the delay, replacing any pending run.
        /// </summary>
        public void Defer(TimeSpan delay)
        {
            Defer(delay, default(T));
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

namespace Framework.UI
{
    /// <summary>
    /// DeferAction with three arguments: the action runs with the arguments of the last Defer call.
    /// </summary>
    public class DeferAction<T1, T2, T3> : IDisposable
    {
        private readonly DeferAction<Tuple<T1, T2, T3>> _deferAction;

        public DeferAction(Action<T1, T2, T3> action)
        {
            _deferAction = new DeferAction<Tuple<T1, T2, T3>>(t => action(t.Item1, t.Item2, t.Item3));
        }

        public void Defer(TimeSpan delay, T1 value1, T2 value2, T3 value3)
        {
            _deferAction.Defer(delay, Tuple.Create(value1, value2, value3));
        }

        public void Dispose()
        {
            _deferAction.Dispose();
        }
    }
}

namespace Framework.UI
{
    /// <summary>
    /// Runs an action once on the UI thread after a delay.
    /// </summary>
    public static class DeferOneTimeActionDelay
    {
        public static void DoDelayAction<T>(Action<T> action, T value, TimeSpan delay)
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
            System.Threading.Tasks.Task.Delay(delay).ContinueWith(t => dispatcher.BeginInvoke(action, value));
        }
    }
}
