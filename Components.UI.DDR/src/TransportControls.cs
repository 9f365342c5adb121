using System.Windows.Controls;
using System.Windows.Input;
using Components.UI.Styles;
using Framework.UI.Commands;
using ShortcutManager = Components.UI.Shortcuts.Shortcuts;

namespace Components.UI.DDR
{
    /// <summary>
    /// The deck's play and stop buttons. They trigger the deck's "_play" and "_stop" shortcuts, so
    /// macros and panels see the same commands.
    /// </summary>
    public class TransportControls : StackPanel
    {
        public TransportControls()
        {
            Orientation = Orientation.Horizontal;
            TransportPlay = new DelegateCommand(() => Trigger("_play"));
            Children.Add(new OnyxButton { Content = "Play", Command = TransportPlay });
            Children.Add(new OnyxButton { Content = "Stop", Command = new DelegateCommand(() => Trigger("_stop")) });
        }

        public string ShortcutsPrefix { get; set; }

        public ICommand TransportPlay { get; private set; }

        private void Trigger(string command)
        {
            if (!string.IsNullOrEmpty(ShortcutsPrefix))
                ShortcutManager.GetShortcuts().TriggerShortcut(ShortcutsPrefix + command);
        }
    }
}
