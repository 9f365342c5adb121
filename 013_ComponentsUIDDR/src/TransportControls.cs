using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Components.UI.Styles;
using Framework.UI.Commands;
using ShortcutManager = Components.UI.Shortcuts.Shortcuts;

namespace Components.UI.DDR
{
    /// <summary>
    /// The deck's play and stop buttons. They trigger the deck's "_play" and "_stop" shortcuts, so
    /// macros and panels see the same commands. Pausing stays set while a scrub holds the deck,
    /// until postPauseTimer runs out.
    /// </summary>
    public class TransportControls : StackPanel
    {
        /// <summary>
        /// A one-shot timer that StartCountdown (re)starts and AbortCountdown stops.
        /// </summary>
        public class Countdown
        {
            private readonly DispatcherTimer _timer;

            public event EventHandler Elapsed;

            public Countdown(TimeSpan interval)
            {
                _timer = new DispatcherTimer { Interval = interval };
                _timer.Tick += (s, e) =>
                {
                    _timer.Stop();
                    Elapsed?.Invoke(this, EventArgs.Empty);
                };
            }

            public void StartCountdown()
            {
                _timer.Stop();
                _timer.Start();
            }

            public void AbortCountdown()
            {
                _timer.Stop();
            }
        }

        public readonly Countdown postPauseTimer = new Countdown(TimeSpan.FromMilliseconds(500));
        public readonly Countdown scrobbleSeekTimer = new Countdown(TimeSpan.FromMilliseconds(250));

        public TransportControls()
        {
            Orientation = Orientation.Horizontal;
            TransportPlay = new DelegateCommand(() => Trigger("_play"));
            Children.Add(new OnyxButton { Content = "Play", Command = TransportPlay });
            Children.Add(new OnyxButton { Content = "Stop", Command = new DelegateCommand(() => Trigger("_stop")) });
            postPauseTimer.Elapsed += (s, e) => Pausing = false;
        }

        public string ShortcutsPrefix { get; set; }

        public bool Pausing { get; set; }

        /// <summary>
        /// The play rate a scrub that starts from pause runs at.
        /// </summary>
        public double GoFasterRate { get; set; } = 2.0;

        public ICommand TransportPlay { get; private set; }

        private void Trigger(string command)
        {
            if (!string.IsNullOrEmpty(ShortcutsPrefix))
                ShortcutManager.GetShortcuts().TriggerShortcut(ShortcutsPrefix + command);
        }
    }
}
