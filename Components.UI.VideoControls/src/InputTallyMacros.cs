using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Framework.UI.Video;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The State Change section of an input's config panel: one switch per tally macro of the
    /// input (the macros' names), and the reset of those macros.
    /// </summary>
    public class InputTallyMacros : UserControl
    {
        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(IInput), typeof(InputTallyMacros), new UIPropertyMetadata(null, OnInputChanged));

        private readonly ItemsControl _list = new ItemsControl();

        public InputTallyMacros()
        {
            var template = new DataTemplate();
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ContentControl.ContentProperty, new Binding("Key"));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("Value.IsEnabled") { Mode = BindingMode.TwoWay });
            template.VisualTree = check;
            _list.ItemTemplate = template;
            Content = _list;
        }

        public IInput Input
        {
            get { return (IInput)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// Turns every macro of the input off and clears its on and off events, as a session
        /// without saved macros has them; the global switches stay as they are.
        /// </summary>
        public void RestoreInputTallyMacrosToDefaults()
        {
            if (Input == null || Input.InputTallyMacrosS == null)
                return;
            foreach (var macro in Input.InputTallyMacrosS.Values)
            {
                macro.IsEnabled = false;
                macro.SelectedOnEvent = null;
                macro.SelectedOffEvent = null;
            }
            Input.AreAnyTallyEventsEnabled = Input.HotspotsEnabled;
            ShowMacros();
        }

        private void ShowMacros()
        {
            _list.ItemsSource = Input == null || Input.InputTallyMacrosS == null ? null : Input.InputTallyMacrosS.ToList();
        }

        private static void OnInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((InputTallyMacros)d).ShowMacros();
        }
    }
}
