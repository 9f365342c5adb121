using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Components.UI.Macros
{
    /// <summary>
    /// Picks the macros run when something starts (on event) and stops (off event). Open shows a
    /// popup with "[none]" and every macro name for each; the choice is the macro's id.
    /// </summary>
    public class EventButton : ContentControl, INotifyPropertyChanged
    {
        public const string NoEvent = "[none]";

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly Popup _popup = new Popup { StaysOpen = false };
        private readonly ComboBox _onCombo = new ComboBox { DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        private readonly ComboBox _offCombo = new ComboBox { DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        private string _selectedOnEvent = NoEvent;
        private string _selectedOffEvent = NoEvent;

        public EventButton()
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "On" });
            panel.Children.Add(_onCombo);
            panel.Children.Add(new Label { Content = "Off" });
            panel.Children.Add(_offCombo);
            _popup.Child = new Border { Child = panel };
            _popup.PlacementTarget = this;
            Content = _popup;

            _onCombo.SelectionChanged += (s, e) => { if (_onCombo.SelectedItem != null) SelectedOnEvent = (string)_onCombo.SelectedValue; };
            _offCombo.SelectionChanged += (s, e) => { if (_offCombo.SelectedItem != null) SelectedOffEvent = (string)_offCombo.SelectedValue; };
        }

        public string SelectedOnEvent
        {
            get { return _selectedOnEvent; }
            set
            {
                if (_selectedOnEvent == value) return;
                _selectedOnEvent = value;
                NotifyPropertyChanged("SelectedOnEvent");
            }
        }

        public string SelectedOffEvent
        {
            get { return _selectedOffEvent; }
            set
            {
                if (_selectedOffEvent == value) return;
                _selectedOffEvent = value;
                NotifyPropertyChanged("SelectedOffEvent");
            }
        }

        public void Open()
        {
            var names = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(NoEvent, NoEvent) };
            if (ConfigurationManager.Controllers != null)
                names.AddRange(ConfigurationManager.Controllers.SelectMany(Leaves).Select(m => new KeyValuePair<string, string>(m.Identifier.ToString(), m.Name)));
            Fill(_onCombo, names, SelectedOnEvent);
            Fill(_offCombo, names, SelectedOffEvent);
            _popup.IsOpen = true;
        }

        private static void Fill(ComboBox combo, List<KeyValuePair<string, string>> names, string selected)
        {
            combo.ItemsSource = names;
            combo.SelectedValue = names.Any(n => n.Key == selected) ? selected : NoEvent;
        }

        // A controller with children is a folder; only the childless ones are macros.
        private static IEnumerable<MacroController> Leaves(MacroController controller)
        {
            if (controller == null) return Enumerable.Empty<MacroController>();
            if (controller.Children == null || controller.Children.Count == 0) return new[] { controller };
            return controller.Children.SelectMany(Leaves);
        }

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
