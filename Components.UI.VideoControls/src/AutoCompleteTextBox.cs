using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A text box that offers the DataProvider's matches for the text at the caret in a list under
    /// itself. Up/Down pick a match, Return or Tab take it, Escape drops the list. A provider that
    /// is also an IAutoMultipartDataProvider or IAutoAppendDataProvider decides how a match is put
    /// into the text; otherwise the match replaces it.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        private readonly Popup _popup = new Popup();
        private readonly ListBox _list = new ListBox();
        private bool _applying;

        public AutoCompleteTextBox()
        {
            _popup.PlacementTarget = this;
            _popup.Placement = PlacementMode.Bottom;
            _popup.StaysOpen = false;
            _popup.Child = _list;
            _list.PreviewMouseLeftButtonUp += (s, e) => Accept();
            _popup.Closed += (s, e) => AutoCompleting = false;
        }

        public AutoCompleteTextBox(string text) : this()
        {
            Text = text;
        }

        public IAutoCompleteDataProvider DataProvider { get; set; }

        /// <summary>
        /// True while the list of matches is shown.
        /// </summary>
        public bool AutoCompleting { get; private set; }

        public bool SelectAllOnFocus { get; set; } = true;

        public new bool SpellCheck
        {
            get { return System.Windows.Controls.SpellCheck.GetIsEnabled(this); }
            set { System.Windows.Controls.SpellCheck.SetIsEnabled(this, value); }
        }

        public VerticalAlignment VerticalTextAlignment
        {
            get { return VerticalContentAlignment; }
            set { VerticalContentAlignment = value; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_applying || DataProvider == null || !IsKeyboardFocused)
                return;

            List<string> items = (DataProvider.GetItems(Text, CaretIndex) ?? Enumerable.Empty<string>()).ToList();
            _list.ItemsSource = items;
            AutoCompleting = items.Count > 0;
            _popup.IsOpen = AutoCompleting;
            if (AutoCompleting)
                _list.SelectedIndex = 0;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (AutoCompleting)
            {
                switch (e.Key)
                {
                    case Key.Down:
                        _list.SelectedIndex = System.Math.Min(_list.SelectedIndex + 1, _list.Items.Count - 1);
                        e.Handled = true;
                        return;
                    case Key.Up:
                        _list.SelectedIndex = System.Math.Max(_list.SelectedIndex - 1, 0);
                        e.Handled = true;
                        return;
                    case Key.Return:
                    case Key.Tab:
                        Accept();
                        e.Handled = true;
                        return;
                    case Key.Escape:
                        _popup.IsOpen = false;
                        e.Handled = true;
                        return;
                }
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (SelectAllOnFocus)
                SelectAll();
        }

        private void Accept()
        {
            var match = _list.SelectedItem as string;
            _popup.IsOpen = false;
            if (match == null)
                return;

            _applying = true;
            int caret = CaretIndex;
            if (DataProvider is IAutoMultipartDataProvider multipart)
                Text = multipart.GetText(Text, match, ref caret);
            else if (DataProvider is IAutoAppendDataProvider append)
            {
                Text = Text + append.GetAppendText(Text, match);
                caret = Text.Length;
            }
            else
            {
                Text = match;
                caret = Text.Length;
            }
            CaretIndex = caret;
            _applying = false;
        }
    }
}
