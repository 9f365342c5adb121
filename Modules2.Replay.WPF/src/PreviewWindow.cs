using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// What one preview window shows: its editable name, whether its heads-up display is shown and
    /// its tally (-1 off, 0 preview, 1 program, 2 both).
    /// </summary>
    public class PreviewWindowModel : ObservableObject
    {
        private string m_name = string.Empty;
        private bool m_hud_visible = true;
        private int m_live_on = -1;

        public string Name
        {
            get { return m_name; }
            set { if (m_name != value) { m_name = value; OnPropertyChanged("Name"); } }
        }

        public bool IsHudVisible
        {
            get { return m_hud_visible; }
            set { if (m_hud_visible != value) { m_hud_visible = value; OnPropertyChanged("IsHudVisible"); } }
        }

        public int LiveOn
        {
            get { return m_live_on; }
            set { if (m_live_on != value) { m_live_on = value; OnPropertyChanged("LiveOn"); } }
        }
    }

    /// <summary>
    /// The area of a preview window the video is drawn into.
    /// </summary>
    public class PreviewWindowArea : Border
    {
    }

    /// <summary>
    /// Base of the replay preview windows: a preview area, a heads-up display, a configuration
    /// gear shown while the mouse is over the window (or while it is checked) and a display name
    /// edited in place. Derived views name their parts through the overridden properties.
    /// </summary>
    public class PreviewWindow : UserControl
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PreviewWindowModel), typeof(PreviewWindow),
                new PropertyMetadata(null, OnModelChanged));

        public PreviewWindowModel Model
        {
            get { return (PreviewWindowModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>The window shows a case output: no heads-up display.</summary>
        public bool IsCaseDisplay { get; set; }

        public virtual FrameworkElement PreviewArea { get { return null; } }
        public virtual FrameworkElement HudArea { get { return null; } }
        public virtual ToggleButton ConfigurationButton { get { return null; } }
        public virtual Storyboard MouseEnterStoryboard { get { return null; } }
        public virtual Storyboard MouseLeaveStoryboard { get { return null; } }

        /// <summary>
        /// Adds the names of the controls that collapse with the heads-up display; false when the
        /// window has none.
        /// </summary>
        public virtual bool GetCollapsibleControls(List<string> names)
        {
            return false;
        }

        protected virtual void UpdateView(bool updateAll)
        {
        }

        /// <summary>
        /// Hooks the mouse to the gear storyboards; call once the overridden properties are set.
        /// </summary>
        protected void SetSubControlEvents()
        {
            MouseEnter += (s, e) => { if (MouseEnterStoryboard != null) MouseEnterStoryboard.Begin(this); };
            MouseLeave += (s, e) => HideGear();
        }

        protected void OnConfigButtonToggled(object sender, RoutedEventArgs e)
        {
            if (!IsMouseOver)
                HideGear();
        }

        protected void EnterDisplayNameEditMode(object sender, MouseButtonEventArgs e)
        {
            TextBox edit = FindName("DisplayNameControlText") as TextBox;
            if (edit == null || Model == null)
                return;
            edit.Text = Model.Name;
            edit.Visibility = Visibility.Visible;
            SetNameLabelVisibility(Visibility.Collapsed);
            edit.Focus();
            edit.SelectAll();
        }

        protected void DisplayNameEditModeKeyPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                LeaveDisplayNameEditMode(sender as TextBox, true);
            else if (e.Key == Key.Escape)
                LeaveDisplayNameEditMode(sender as TextBox, false);
        }

        protected void DisplayNameEditModeLostFocus(object sender, RoutedEventArgs e)
        {
            LeaveDisplayNameEditMode(sender as TextBox, true);
        }

        private void LeaveDisplayNameEditMode(TextBox edit, bool commit)
        {
            if (edit == null || edit.Visibility != Visibility.Visible)
                return;
            edit.Visibility = Visibility.Collapsed;
            if (commit && Model != null)
                Model.Name = edit.Text;
            ShowDisplayName();
            SetNameLabelVisibility(Visibility.Visible);
        }

        private void SetNameLabelVisibility(Visibility visibility)
        {
            FrameworkElement label = FindName("DisplayNameControl") as FrameworkElement;
            if (label != null)
                label.Visibility = visibility;
        }

        private void ShowDisplayName()
        {
            TextBlock label = FindName("DisplayNameControl") as TextBlock;
            if (label != null)
                label.Text = (Model != null) ? Model.Name : string.Empty;
        }

        private void HideGear()
        {
            if (MouseLeaveStoryboard != null && (ConfigurationButton == null || ConfigurationButton.IsChecked != true))
                MouseLeaveStoryboard.Begin(this);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PreviewWindow window = (PreviewWindow)d;
            window.ShowDisplayName();
            window.UpdateView(true);
        }
    }
}
