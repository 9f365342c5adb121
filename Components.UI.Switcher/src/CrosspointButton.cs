/*
 * A toggle button whose checked state follows an IsSelected property, so that a selected button
 * stays checked. Changing IsSelected sets IsChecked to match. Once a button is selected, pressing
 * or clicking it cannot uncheck it. ColumnId holds the string that the owning row compares against
 * its current selection.
 */
using System.Windows;
using System.Windows.Controls;
using Components.UI.Styles;

namespace Components.UI.Switcher
{
    public class CrosspointButton : OnyxToggleButton
    {
        /// <summary>
        /// Defaults to false. Each change is pushed straight into IsChecked by the callback below.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CrosspointButton), new PropertyMetadata(false, OnIsSelectedPropertyChanged));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrosspointButton btn = d as CrosspointButton;
            btn.IsChecked = (bool)e.NewValue;
        }
        public static readonly DependencyProperty ColumnIdProperty = DependencyProperty.Register("ColumnId", typeof(string), typeof(CrosspointButton), null);
        public string ColumnId
        {
            get { return (string)GetValue(ColumnIdProperty); }
            set { SetValue(ColumnIdProperty, value); }
        }

        /// <summary>
        /// This override replaces the base behaviour instead of extending it. A selected button is
        /// forced back to checked whenever its pressed state changes.
        /// </summary>
        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            if (IsSelected)
                IsChecked = true;
        }

        /// <summary>
        /// A button that is already selected keeps its checked state when clicked.
        /// </summary>
        protected override void OnToggle()
        {
            if (!IsSelected)
                base.OnToggle();
        }
    }
}
