using System;
using System.Threading;
using System.Windows.Threading;

namespace Components.UI.Controls
{
    /// <summary>
    /// Runs an action with a value after a delay, on the dispatcher that made it; a new Defer call replaces the pending one.
    /// </summary>
    public class DeferAction<T> : IDisposable
    {
        private readonly Action<T> _action;
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private Timer _timer;
        private T _value;

        public DeferAction(Action<T> action)
        {
            _action = action;
            _timer = new Timer(_ => _dispatcher.BeginInvoke(new Action(() => _action(_value))));
        }

        public void Defer(TimeSpan delay, T value = default(T))
        {
            Timer timer = _timer;
            if (timer == null)
                return;
            _value = value;
            timer.Change(delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>Runs the action with <paramref name="value"/> as soon as the dispatcher is free.</summary>
        public void Defe(T value)
        {
            Defer(TimeSpan.Zero, value);
        }

        public void Dispose()
        {
            Timer timer = _timer;
            _timer = null;
            if (timer != null)
                timer.Dispose();
        }
    }
}
