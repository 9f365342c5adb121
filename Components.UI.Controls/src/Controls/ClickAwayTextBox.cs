using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.UI.Controls
{
    public class FinishedEditingEventArgs : EventArgs
    {
        public FinishedEditingEventArgs(bool valueChanged)
        {
            ValueChanged = valueChanged;
        }

        /// <summary>False when the edit was cancelled (Escape) or left the text as it was.</summary>
        public bool ValueChanged { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A text box that ends its edit when the user presses Enter, clicks elsewhere or moves focus away;
    /// Escape restores the text it had when the edit began. Either way FinishedEditing is raised.
    /// </summary>
    public class ClickAwayTextBox : TextBox
    {
        private string _textAtStart;
        private bool _editing;

        public event EventHandler<FinishedEditingEventArgs> FinishedEditing;

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (_editing)
                return;
            _editing = true;
            _textAtStart = Text;
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (_editing && !IsMouseOver)
                Finish(false);
            base.OnPreviewMouseDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Finish(false);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                Finish(false);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                Finish(true);
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        private void Finish(bool cancel)
        {
            if (!_editing)
                return;
            _editing = false;
            if (Mouse.Captured == this)
                ReleaseMouseCapture();
            if (cancel)
                Text = _textAtStart;
            FinishedEditing?.Invoke(this, new FinishedEditingEventArgs(!string.Equals(Text, _textAtStart)));
            if (IsKeyboardFocusWithin)
                Keyboard.ClearFocus();
        }
    }

    /// <summary>A text box that selects all its text when clicked or focused, so typing replaces it.</summary>
    public class ClickSelectTextBox : TextBox
    {
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }
    }

    /// <summary>A label that turns into a text box while it is edited (BeginLabelEdit / EndLabelEdit, or a double click).</summary>
    public class EditableLabel : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableLabel),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((EditableLabel)d).OnTextChanged(e)));
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(EditableLabel),
            new PropertyMetadata(false, (d, e) => ((EditableLabel)d).OnIsEditingChanged((bool)e.NewValue)));

        private readonly TextBlock _label = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly ClickAwayTextBox _box = new ClickAwayTextBox { Visibility = Visibility.Collapsed };

        public event DependencyPropertyChangedEventHandler TextChanged;

        public EditableLabel()
        {
            Grid grid = new Grid();
            grid.Children.Add(_label);
            grid.Children.Add(_box);
            _box.FinishedEditing += (s, e) =>
            {
                if (e.ValueChanged)
                    SetCurrentValue(TextProperty, _box.Text);
                IsEditing = false;
            };
            _label.MouseLeftButtonDown += (s, e) =>
            {
                if (e.ClickCount == 2)
                    BeginLabelEdit();
            };
            Content = grid;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public void BeginLabelEdit()
        {
            IsEditing = true;
        }

        public void EndLabelEdit()
        {
            IsEditing = false;
        }

        private void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            _label.Text = (string)e.NewValue;
            TextChanged?.Invoke(this, e);
        }

        private void OnIsEditingChanged(bool editing)
        {
            _label.Visibility = editing ? Visibility.Collapsed : Visibility.Visible;
            _box.Visibility = editing ? Visibility.Visible : Visibility.Collapsed;
            if (editing)
            {
                _box.Text = Text;
                _box.Focus();
                _box.SelectAll();
            }
            else if (_box.IsKeyboardFocusWithin)
                Keyboard.ClearFocus();
        }
    }
}
