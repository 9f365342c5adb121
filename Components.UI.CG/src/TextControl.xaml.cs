/*
 * Provides an in-place editor for a TextLine: clicking the selection grid or calling
 * OpenInputPopup shows a popup holding a newly built AutoCompleteTextBox seeded with the line's
 * text, sized either for a single line or for a paragraph. Key handlers close the popup on Return,
 * Tab and Escape, and on Up and Down for single lines, moving focus where needed. Closing the
 * popup unloads the text box, and its Unloaded handler writes the box's text back to TextLine,
 * raises the bubbling TextUpdated event and ends the editing state. IsEditing, inputbox and
 * inputpopup are the state shared by these steps, and the popup instance is reused across edits. A
 * width drag resizes the control and reports the final width through WidthUpdated.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Interop;

using Framework.UI;
using Framework.UI.Localization;

using Components.UI.Controls;
using Components.UI.Config;

using Processing.Text.CLR;
using Components.UI.VideoControls;

namespace Components.UI.CG {
    public partial class TextControl : UserControl {

        /// <summary>
        /// Both dependency properties default to false; UseDataLink is read only when an editor is
        /// built, so changing it later affects the next edit, not the open one.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(bool), typeof(TextControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty UseDataLinkProperty = DependencyProperty.Register("UseDataLink", typeof(bool), typeof(TextControl), new PropertyMetadata(false));

        /// <summary>
        /// Line being edited; OpenInputPopup does nothing while it is null, and the key handlers
        /// read its IsParagraph flag, so it must be set before editing starts.
        /// </summary>
        public TextLine TextLine;

        /// <summary>
        /// Guards OpenInputPopup against opening a second editor; set when the popup opens and
        /// cleared by CloseInputPopup.
        /// </summary>
        private bool _IsEditing = false;

        /// <summary>
        /// Recreated on each edit and set back to null once its text has been committed in
        /// PopupClosed.
        /// </summary>
        private AutoCompleteTextBox inputbox;
        /// <summary>
        /// Created on the first edit and kept afterwards; only its child grid and placement are
        /// replaced on later edits.
        /// </summary>
        private Popup inputpopup;

        public bool Selected {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public bool UseDataLink {
            get { return (bool)GetValue(UseDataLinkProperty); }
            set { SetValue(UseDataLinkProperty, value); }
        }

        public TextControl() {
            InitializeComponent();

            // Null checks cover the case where the loaded markup does not provide these named
            // elements.
            if (HighlightRect != null) {
                this.HighlightRect.MouseEnter += new MouseEventHandler(Rectangle_MouseEnter);
                this.HighlightRect.MouseLeave += new MouseEventHandler(Rectangle_MouseLeave);
                this.HighlightRect.MouseLeftButtonUp += new MouseButtonEventHandler(Rectangle_MouseClick);
            }

            // Clicks on both elements go to the same handler, but only a Grid sender opens the
            // editor there.
            if (SelectedGrid != null) {
                this.SelectedGrid.MouseLeftButtonUp += new MouseButtonEventHandler(Rectangle_MouseClick);            
            }
        }

        /// <summary>
        /// Can only be changed from inside the control, so callers use OpenInputPopup and
        /// CloseInputPopup to switch it.
        /// </summary>
        public bool IsEditing {
            get { return _IsEditing; }
            private set { _IsEditing = value; }
        }

        /// <summary>
        /// Hover sets both Tag and Stroke; Tag carries a brush next to the visible stroke, and
        /// MouseLeave resets both to transparent.
        /// </summary>
        private void  Rectangle_MouseEnter(object sender, MouseEventArgs e) {
            Rectangle rect = sender as Rectangle;
            if (rect != null) {
                rect.Tag = Brushes.Black;
                rect.Stroke = Brushes.White;                
            }
        }

        private void Rectangle_MouseLeave(object sender, MouseEventArgs e) {
            Rectangle rect = sender as Rectangle;
            if (rect != null) {
                rect.Tag = Brushes.Transparent;
                rect.Stroke = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Senders that are not a Grid fall through, so only the selection grid opens the editor,
        /// with no preset text, caret at 0 and all text selected.
        /// </summary>
        private void Rectangle_MouseClick(object sender, MouseEventArgs e) {
            if (sender is Grid) {
                this.OpenInputPopup(String.Empty, 0, true);
            }
        }

        /// <summary>
        /// press replaces the line's text when non-empty; otherwise the box starts with
        /// TextLine.Text. With SelectAll false the caret goes to CursorPos, e.g. press "a" and
        /// CursorPos 1 gives text "a" with the caret after it.
        /// </summary>
        public void OpenInputPopup(string press, int CursorPos, bool SelectAll) {
            if (TextLine == null) {
                return;
            }

            if (!IsEditing) {
                this.IsEditing = true;

                // Add text input box
                inputbox = null;
                // Because inputbox was set to null just before, this branch runs on every opening,
                // so each edit gets a new text box and grid built from the current TextLine.Text.
                if (inputbox == null) {
                    inputbox = new AutoCompleteTextBox(TextLine.Text);
                    inputbox.SpellCheck = true;
                    inputbox.VerticalTextAlignment = VerticalAlignment.Top;
                    inputbox.SelectAllOnFocus = false;
                    // Without a data link the box gets no data provider to complete from.
                    if (!UseDataLink) {
                        inputbox.DataProvider = null;
                    }

                    // Fix Asian input popup position
                    PropertyInfo pi = typeof(System.Globalization.CultureInfo).GetProperty("UserDefaultCulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty);
                    // pi is null when the runtime has no such non-public static property; the box
                    // then keeps its default language and flow direction.
                    if (pi != null) {
                        var ci = pi.GetValue(null, null) as System.Globalization.CultureInfo;
                        if (ci != null && ci.IetfLanguageTag != null) {
                            inputbox.Language = XmlLanguage.GetLanguage(ci.IetfLanguageTag);
                            // Flow direction follows the user's default culture, so a
                            // right-to-left culture such as Arabic makes the box right-to-left.
                            inputbox.FlowDirection = ci.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                        }
                    }

                    inputbox.FontSize = 24;
                    inputbox.Background = Brushes.Transparent;
                    inputbox.Foreground = Brushes.Black;
                    inputbox.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    inputbox.FontStyle = FontStyles.Normal;
                    inputbox.TextChanged += new TextChangedEventHandler(InputBox_TextChanged);
                    inputbox.KeyDown += new KeyEventHandler(OnKeyDown);
                    inputbox.PreviewKeyDown += new KeyEventHandler(OnPreviewKeyDown);
                    // Committing is tied to Unloaded rather than to the popup's Closed event: when
                    // the popup closes its child leaves the visual tree, and PopupClosed then
                    // receives the text box as sender.
                    inputbox.Unloaded += new RoutedEventHandler(PopupClosed);

                    // Paragraphs get a fixed 500 by 300 box that wraps, scrolls and accepts
                    // Return; single lines only get a minimum width of 200 and stay on one line.
                    if (TextLine.IsParagraph) {
                        inputbox.MinWidth = inputbox.MaxWidth = inputbox.Width = 500;
                        inputbox.MinHeight = inputbox.MaxHeight = inputbox.Height = 300;
                        
                        inputbox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                        inputbox.TextWrapping = TextWrapping.Wrap;
                        inputbox.AcceptsReturn = true;
                    } else {
                        inputbox.MinWidth = 200;
                        inputbox.TextWrapping = TextWrapping.NoWrap;
                        inputbox.AcceptsReturn = false;
                    }
                    
                    Grid grid = new Grid();
                    grid.Background = Brushes.White;
                    grid.Children.Add(inputbox);
                    
                    // The popup is kept between edits, so handlers on it are removed before being
                    // added to keep exactly one subscription each time.
                    if (inputpopup == null) {
                        inputpopup = new Popup();
                    }
                    inputpopup.PlacementTarget = this;
                    inputpopup.Opened -= new EventHandler(Components.UI.Controls.AsiaPopupFix.PopupOpened);
                    inputpopup.Opened += new EventHandler(Components.UI.Controls.AsiaPopupFix.PopupOpened);
                    inputpopup.Child = grid;
                    // With StaysOpen false a click outside closes the popup, which commits the
                    // text through the same Unloaded path as the keys do.
                    inputpopup.StaysOpen = false;
                }

                // An empty or null press keeps the line's current text in the box.
                if (!string.IsNullOrEmpty(press)) {
                    inputbox.Text = press;
                }

                if (SelectAll) {
                    inputbox.SelectAll();
                } else {
                    inputbox.Select(0, 0);
                    inputbox.CaretIndex = CursorPos;
                }

                // Focus is requested after opening, once the box is part of the displayed popup.
                inputpopup.IsOpen = true;
                // Removing first keeps a single Closed handler on the reused popup.
                inputpopup.Closed -= new EventHandler(ActivateMainWindowOnPopupClosed);                
                inputpopup.Closed += new EventHandler(ActivateMainWindowOnPopupClosed);
                
                inputbox.Focus();
            }
        }

        /// <summary>
        /// Also runs from PopupClosed after the popup has already closed; setting IsOpen to false
        /// again there has no further effect.
        /// </summary>
        public void CloseInputPopup() {
            if (inputpopup != null) {
                inputpopup.IsOpen = false;
            }
            this.IsEditing = false;
        }

        /// <summary>
        /// sender is the unloaded text box. Its text becomes the line's text before TextUpdated is
        /// raised, so listeners see the new value; IsEditing is then cleared so the next open
        /// builds a fresh editor.
        /// </summary>
        private void PopupClosed(object sender, EventArgs e) {
            var tb = sender as AutoCompleteTextBox;
            if (tb != null) {
                if (TextLine != null) {
                    this.TextLine.Text = tb.Text;
                    RaiseTextUpdatedEvent();
                    inputbox = null;
                    CloseInputPopup();
                }
            }
        }

        private void ActivateMainWindowOnPopupClosed(object sender, EventArgs e) {
            // This fix a bug where clicking on the Actual Editors Text box of a 
            // TextControl would yield an error: No WindowTransitionStoryboard found for this window
            // This seems to happens if no child elements in the editors are focussable
            if (Application.Current != null && Application.Current.MainWindow != null) {
                Application.Current.MainWindow.Activate();
            }
        }

        /// <summary>
        /// Runs before OnKeyDown. Marking a key handled here keeps normally registered KeyDown
        /// handlers, including OnKeyDown, from receiving it.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e) {
            var tb = sender as AutoCompleteTextBox;
            
            bool shiftDown = Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift);
            bool ctrlDown = Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl);

            if (tb != null) {
                //// Force on enter key (if not parent is grid / popup)
                if (e.Key == System.Windows.Input.Key.Return || e.Key == Key.Return) {
                    if (!shiftDown && !ctrlDown) {
                        // While the box is autocompleting, Return is left to the box, e.g. to
                        // accept a suggestion.
                        if (!inputbox.AutoCompleting) {
                            // Plain Return is marked handled even when the box is not inside a
                            // popup grid, so it never reaches OnKeyDown.
                            e.Handled = true;
                            // The editor is recognised by its shape: the box sits directly in a
                            // Grid whose parent is a Popup, as built in OpenInputPopup.
                            if (tb.Parent.GetType() == typeof(Grid)) {
                                var g = tb.Parent as Grid;
                                if (g != null) {
                                    if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                        e.Handled = true;
                                        var p = g.Parent as Popup;
                                        if (p != null) {
                                            // Closing the popup triggers the commit in
                                            // PopupClosed; focus then returns to this control.
                                            p.IsOpen = false;
                                            this.Focus();
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                //// Force on up/down (if not parent is grid / popup)
                switch (e.Key) {
                    case Key.Up:
                        // Up and Down end a single-line edit, like Return; in a paragraph they
                        // move the caret inside the box.
                        if (!TextLine.IsParagraph) {
                            if (!inputbox.AutoCompleting){
                                if (tb.Parent.GetType() == typeof(Grid)) {
                                    var g = tb.Parent as Grid;
                                    if (g != null) {
                                        if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                            e.Handled = true;
                                            var p = g.Parent as Popup;
                                            if (p != null) {
                                                p.IsOpen = false;
                                                this.Focus();
                                            }
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case Key.Down:
                        if (!TextLine.IsParagraph) {
                            if (!inputbox.AutoCompleting) {
                                if (tb.Parent.GetType() == typeof(Grid)) {
                                    var g = tb.Parent as Grid;
                                    if (g != null) {
                                        if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                            e.Handled = true;
                                            var p = g.Parent as Popup;
                                            if (p != null) {
                                                p.IsOpen = false;
                                                this.Focus();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles keys only when the box is not autocompleting. Plain Return is already consumed
        /// by OnPreviewKeyDown, so Return arrives here mainly together with Shift or Ctrl.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            var tb = sender as AutoCompleteTextBox;
            
            bool shiftDown = Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift);
            bool ctrlDown = Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl);

            if (tb != null) {
                if (!tb.AutoCompleting) {
                    switch (e.Key) {
                        case Key.Return:
                            // In a paragraph, Shift+Return or Ctrl+Return inserts a line break at
                            // the caret. With caret 3 in "abcdef" the text becomes "abc" + NewLine
                            // + "def", and the caret moves past the break, to 5 where NewLine is
                            // two characters.
                            if (TextLine.IsParagraph && (shiftDown | ctrlDown)) {
                                if (tb.CaretIndex > -1) {
                                    int idx = tb.CaretIndex;
                                    tb.Text = tb.Text.Insert(idx, Environment.NewLine);
                                    tb.CaretIndex = idx + Environment.NewLine.Length;
                                }
                                return;
                            }
                            // In a single line, Return with a modifier closes and commits the
                            // edit.
                            if (tb.Parent != null) {
                                if (tb.Parent.GetType() == typeof(Grid)) {
                                    var g = tb.Parent as Grid;
                                    if (g != null) {
                                        if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                            e.Handled = true;
                                            var p = g.Parent as Popup;
                                            if (p != null) {
                                                p.IsOpen = false;
                                                this.Focus();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Tab commits and moves focus to the next element; Shift+Tab does the same
                        // toward the previous one. Focus goes to this control first so the move is
                        // relative to it rather than to the closing popup.
                        case Key.Tab:
                            if (!shiftDown) {
                                if (tb.Parent != null) {
                                    if (tb.Parent.GetType() == typeof(Grid)) {
                                        var g = tb.Parent as Grid;
                                        if (g != null) {
                                            if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                                e.Handled = true;
                                                var p = g.Parent as Popup;
                                                if (p != null) {
                                                    p.IsOpen = false;
                                                    this.Focus();
                                                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            } else if (shiftDown) {
                                if (tb.Parent != null) {
                                    if (tb.Parent.GetType() == typeof(Grid)) {
                                        var g = tb.Parent as Grid;
                                        if (g != null) {
                                            if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                                e.Handled = true;
                                                var p = g.Parent as Popup;
                                                if (p != null) {
                                                    p.IsOpen = false;
                                                    this.Focus();
                                                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Escape cancels by restoring the box's text to TextLine.Text before
                        // closing; the commit in PopupClosed then writes back the unchanged text
                        // and still raises TextUpdated.
                        case Key.Escape:
                            if (tb.Parent != null) {
                                if (tb.Parent.GetType() == typeof(Grid)) {
                                    var g = tb.Parent as Grid;
                                    if (g != null) {
                                        if (g.Parent != null && g.Parent.GetType() == typeof(Popup)) {
                                            e.Handled = true;
                                            tb.Text = TextLine.Text;                                                
                                            var p = g.Parent as Popup;
                                            if (p != null) {
                                                p.IsOpen = false;
                                                this.Focus();
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Once the text is non-empty the explicit width is cleared so the box sizes to its
        /// content; a paragraph box stays at 500 because its MinWidth and MaxWidth are both 500.
        /// </summary>
        private void InputBox_TextChanged(object sender, TextChangedEventArgs e) {
            TextBox textBox = (TextBox)sender;
            if (textBox != null && textBox.Text != "") {
                textBox.Width = double.NaN;
            }
        }

        /// <summary>
        /// An automatic width (NaN) is replaced by ActualWidth before the change is added, and the
        /// result is clamped at 0, e.g. ActualWidth 120 with a change of -150 gives 0.
        /// </summary>
        private void Width_DragDelta(object sender, DragDeltaEventArgs e) {
            this.Width = Math.Max(0, (double.IsNaN(this.Width) ? this.ActualWidth : this.Width) + e.HorizontalChange);
        }

        /// <summary>
        /// Width is reported once when the drag ends, not on every delta.
        /// </summary>
        private void Width_DragCompleted(object sender, DragCompletedEventArgs e) {
            RaiseWidthUpdatedEvent();
        }

        /// <summary>
        /// Event
        /// </summary>
        public event RoutedEventHandler TextUpdated {
            add { this.AddHandler(TextUpdatedEvent, value); }
            remove { this.RemoveHandler(TextUpdatedEvent, value); }
        }

        /// <summary>
        /// Bubbles, so any ancestor can react to committed text without referencing this control.
        /// </summary>
        public static readonly RoutedEvent TextUpdatedEvent =
            EventManager.RegisterRoutedEvent("TextUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextControl));

        /// <summary>
        /// Raised only from PopupClosed, after TextLine.Text has been updated.
        /// </summary>
        void RaiseTextUpdatedEvent() {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TextControl.TextUpdatedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Event
        /// </summary>
        public event RoutedEventHandler WidthUpdated {
            add { this.AddHandler(WidthUpdatedEvent, value); }
            remove { this.RemoveHandler(WidthUpdatedEvent, value); }
        }

        /// <summary>
        /// Bubbles like TextUpdated; listeners read the new value from the control's Width.
        /// </summary>
        public static readonly RoutedEvent WidthUpdatedEvent =
            EventManager.RegisterRoutedEvent("WidthUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextControl));

        /// <summary>
        /// Raised once a width drag completes.
        /// </summary>
        void RaiseWidthUpdatedEvent() {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TextControl.WidthUpdatedEvent);
            RaiseEvent(newEventArgs);
        }        

    }

}
