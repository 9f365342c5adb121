using System;
using System.Windows.Threading;

namespace Components.UI.Controls.Utilities
{
    /// <summary>
    /// Runs an action on a dispatcher once calls stop coming (Debounce) or at most once per interval (Throttle).
    /// </summary>
    public class DebounceDispatcher
    {
        private DispatcherTimer _timer;
        private DateTime _timerStarted = DateTime.UtcNow.AddYears(-1);

        /// <summary>Runs <paramref name="action"/> <paramref name="interval"/> ms after the last call; each call restarts the wait.</summary>
        public void Debounce(int interval, Action<object> action, object param = null, DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null)
        {
            Stop();
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority, (s, e) =>
            {
                if (_timer == null)
                    return;
                Stop();
                action.Invoke(param);
            }, disp ?? Dispatcher.CurrentDispatcher);
            _timer.Start();
        }

        /// <summary>Runs <paramref name="action"/> at the end of the interval that began with the first call; calls inside it only refresh the parameter's action.</summary>
        public void Throttle(int interval, Action<object> action, object param = null, DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null)
        {
            Stop();
            DateTime now = DateTime.UtcNow;
            if (now.Subtract(_timerStarted).TotalMilliseconds < interval)
                interval -= (int)now.Subtract(_timerStarted).TotalMilliseconds;
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority, (s, e) =>
            {
                if (_timer == null)
                    return;
                Stop();
                action.Invoke(param);
            }, disp ?? Dispatcher.CurrentDispatcher);
            _timer.Start();
            _timerStarted = now;
        }

        private void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
        }
    }
}
