using System.Windows;
using System.Windows.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The duration entry shown in a popup over an item. The text entry is hidden until the host
    /// shows it; the host reads it when the user presses a key.
    /// </summary>
    public class SetDuration_Dialog : UserControl
    {
        public readonly TextBox Optional_Text_Entry = new TextBox { Visibility = Visibility.Collapsed, VerticalContentAlignment = VerticalAlignment.Center };

        public SetDuration_Dialog()
        {
            Content = Optional_Text_Entry;
        }
    }
}
