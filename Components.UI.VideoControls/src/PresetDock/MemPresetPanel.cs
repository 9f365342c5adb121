using Components.UI.Controls;
using Components.UI.VideoControls.PresetDock;
using Framework.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.VideoControls.PresetDock
{
    /// <summary>
    /// Interaction logic for MemPresetPanel.xaml
    /// </summary>
    public partial class MemPresetPanel : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Dependency Properties

        //
        // Columns
        //
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns",
            typeof(int),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                3,
                OnDimensionsChanged
            )
        );

        public int Columns {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        //
        // Rows
        //
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            "Rows",
            typeof(int),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                3,
                OnDimensionsChanged
            )
        );

        public int Rows {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        //
        // Model
        //
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model",
            typeof(MemPresetDockModel),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                null,
                OnModelChanged
            )
        );

        public MemPresetDockModel Model {
            get { return (MemPresetDockModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        //
        // HasContextMenu
        //
        public static readonly DependencyProperty HasContextMenuProperty = DependencyProperty.Register(
            "HasContextMenu",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasContextMenu {
            get { return (bool)GetValue(HasContextMenuProperty); }
            set { SetValue(HasContextMenuProperty, value); }
        }

        //
        // HasGear
        //
        public static readonly DependencyProperty HasGearProperty = DependencyProperty.Register(
            "HasGear",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                false
            )
        );

        public bool HasGear {
            get { return (bool)GetValue(HasGearProperty); }
            set { SetValue(HasGearProperty, value); }
        }

        //
        // HasSnapshot
        //
        public static readonly DependencyProperty HasSnapshotProperty = DependencyProperty.Register(
            "HasSnapshot",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                false
            )
        );

        public bool HasSnapshot {
            get { return (bool)GetValue(HasSnapshotProperty); }
            set { SetValue(HasSnapshotProperty, value); }
        }

        //
        // HasRenameMenuItem
        //
        public static readonly DependencyProperty HasRenameMenuItemProperty = DependencyProperty.Register(
            "HasRenameMenuItem",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasRenameMenuItem {
            get { return (bool)GetValue(HasRenameMenuItemProperty); }
            set { SetValue(HasRenameMenuItemProperty, value); }
        }

        //
        // HasImportMenuItem
        //
        public static readonly DependencyProperty HasImportMenuItemProperty = DependencyProperty.Register(
            "HasImportMenuItem",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasImportMenuItem {
            get { return (bool)GetValue(HasImportMenuItemProperty); }
            set { SetValue(HasImportMenuItemProperty, value); }
        }

        //
        // HasExportMenuItem
        //
        public static readonly DependencyProperty HasExportMenuItemProperty = DependencyProperty.Register(
            "HasExportMenuItem",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasExportMenuItem {
            get { return (bool)GetValue(HasExportMenuItemProperty); }
            set { SetValue(HasExportMenuItemProperty, value); }
        }

        //
        // HasDefaultMenuItem
        //
        public static readonly DependencyProperty HasDefaultMenuItemProperty = DependencyProperty.Register(
            "HasDefaultMenuItem",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasDefaultMenuItem {
            get { return (bool)GetValue(HasDefaultMenuItemProperty); }
            set { SetValue(HasDefaultMenuItemProperty, value); }
        }

        //
        // HasClearMenuItem
        //
        public static readonly DependencyProperty HasClearMenuItemProperty = DependencyProperty.Register(
            "HasClearMenuItem",
            typeof(bool),
            typeof(MemPresetPanel),
            new PropertyMetadata(
                true
            )
        );

        public bool HasClearMenuItem {
            get { return (bool)GetValue(HasClearMenuItemProperty); }
            set { SetValue(HasClearMenuItemProperty, value); }
        }
        #endregion

        public MemPresetPanel()
        {
            // DataContext is cleared so the panel does not inherit its parent's context; it is set
            // only from Model in OnModelChanged.
            DataContext = null;
            InitializeComponent();
        }

        /// <summary>
        /// When true, presets can be loaded even if they are empty.
        /// </summary>
        public bool LoadOnEmptyPresets { get; set; }

        #region Handlers
        /// <summary>
        /// Called when save button is clicked on a memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnSaveClicked(object sender, RoutedEventArgs e)
        {
            // The sender is a template element whose DataContext is the MemPreset for that grid
            // cell.
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessSaveRequested(memPreset);
            // Marking the event handled keeps the click from bubbling to the cell's
            // MouseLeftButtonDown, which would also load or save the preset.
            e.Handled = true;
        }

        /// <summary>
        /// Determines whether Clicking on the MemPreset also Opens the Popup.  Prevents the popup from
        /// being shown when the user is clicking the Settings Button.  If set to '0', that feature is not enabled
        /// and the 'StaysOpen' property shouldn't be modified.
        /// </summary>
        public int KeepPopupOpenMS { get; set; }

        // Number of gear clicks whose StaysOpen restore has not yet run, and the value to restore.
        private int pendingPopupRestores;
        private bool savedStaysOpen;

        /// <summary>
        /// Called when gear button is clicked, regardless of the HasSnapshot property in the memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnGearClicked(object sender, RoutedEventArgs e)
        {
            // A Popup ancestor is searched for only when KeepPopupOpenMS is positive; zero or less
            // leaves StaysOpen untouched, as the KeepPopupOpenMS summary requires.
            Popup popup = KeepPopupOpenMS <= 0 ? null : ControlsHelper.FindSpecificParent<Popup>(this);
            bool staysOpen = false;
            if (popup != null)
            {
                // The prior StaysOpen value is captured so it can be restored afterwards; forcing
                // it true keeps the enclosing popup from closing while the gear request is
                // handled.
                staysOpen = pendingPopupRestores++ == 0 ? popup.StaysOpen : savedStaysOpen;
                savedStaysOpen = staysOpen;
                popup.StaysOpen = true;
            }

            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessGearRequested(memPreset);

            // Handled stops the gear click from also reaching the cell's load/save handler.
            e.Handled = true;

            if (popup != null)
            {
                // The restore runs on a pool thread so the UI thread is not blocked for the delay.
                // With KeepPopupOpenMS = 500, StaysOpen stays true for about half a second after
                // the click and then reverts.
                Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(KeepPopupOpenMS);
                    // Popup is a dispatcher-bound object, so the restore is marshalled back to the
                    // UI thread rather than set from the pool thread.
                    NetUtilities.InvokeIfNecessary(() => { if (--pendingPopupRestores == 0) popup.StaysOpen = savedStaysOpen; });
                });
            }
        }

        /// <summary>
        /// Called when 'Default' is clicked via extended context menu command of memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnDefaultPresetClicked(object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessDefaultRequested(memPreset);
            e.Handled = true;
        }

        /// <summary>
        /// Called when 'Import' is clicked via extended context menu command of memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnImportPresetClicked(object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessImportRequested(memPreset);
            e.Handled = true;
        }

        /// <summary>
        /// Called when 'Export' is clicked via extended context menu command of memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnExportPresetClicked(object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessExportRequested(memPreset);
            e.Handled = true;
        }

        /// <summary>
        /// Called when 'Clear' is clicked via extended context menu command of memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnClearPresetClicked(object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            (this.DataContext as MemPresetDockModel).ProcessClearRequested(memPreset);
            e.Handled = true;
        }

        /// <summary>
        /// Decides whether a left click loads the preset; memPreset must not be null because
        /// IsEmpty is read directly.
        /// </summary>
        private bool CanLoadPreset(MemPreset memPreset)
        {
            // If our LoadOnEmptyPresets property is true, we can always load a preset.
            if (LoadOnEmptyPresets)
            {
                return true;
            }

            // Otherwise, only if the preset is not empty.
            return !memPreset.IsEmpty;
        }

        /// <summary>
        /// Called when a memory preset button is clicked.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnMemPresetMouseDown(object sender, MouseButtonEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;

            // A cell whose DataContext is not a MemPreset is ignored, but the event is still
            // marked handled below.
            if (memPreset != null)
            {
                if (CanLoadPreset(memPreset))
                {
                    (this.DataContext as MemPresetDockModel).ProcessLoadRequested(memPreset);
                }
                else if (HasSnapshot)
                {
                    // If we can't load the preset and HasSnapshot is true, then it's safe to request a
                    // save.  Otherwise, just eat the Click event.
                    (this.DataContext as MemPresetDockModel).ProcessSaveRequested(memPreset);
                }
            }
            // The click is always consumed, including when a preset is neither loaded nor saved.
            e.Handled = true;
        }

        /// <summary>
        /// Called when a memory preset button is right-clicked.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnMemPresetRightMouseDown(object sender, MouseButtonEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;
            // Opening is driven through IsContextMenuOpen, which the ContextMenu binds TwoWay, so
            // the menu closing sets the flag back to false.
            memPreset.IsContextMenuOpen = true;
            // Handling the preview event stops the default right-click handling from continuing to
            // the cell.
            e.Handled = true;
        }

        /// <summary>
        /// Called when 'Rename' is clicked via extended context menu command of memory preset.
        /// </summary>
        /// <param name="sender">Object sending this event.</param>
        /// <param name="e">Event Args.</param>
        private void OnRenamePresetClicked(object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = (sender as FrameworkElement).DataContext as MemPreset;

            //Find the ClickAwayTextBox associated with this Memory Preset.
            ClickAwayTextBox clickAwayTextBox = GetClickAwayTextBoxForMemPreset(memPreset);

            //If Found, make it visible and focus it.
            if (clickAwayTextBox != null)
            {
                // The box starts Collapsed in the template and is shown only while renaming;
                // OnTextEntryFinishedEditing collapses it again.
                clickAwayTextBox.Visibility = Visibility.Visible;
                clickAwayTextBox.Focus();
                // Keyboard.Focus is called as well as Focus so that typing goes straight into the
                // box.
                Keyboard.Focus(clickAwayTextBox);
                // A LostFocus handler is attached on every rename and removes itself when it runs,
                // so SpoofRenameShortcut is called once for the captured preset.
                RoutedEventHandler onLostFocus = null;
                onLostFocus = (lostFocusSender, lostFocusArgs) => { clickAwayTextBox.LostFocus -= onLostFocus; Model.SpoofRenameShortcut(memPreset); };
                clickAwayTextBox.LostFocus += onLostFocus;

                // The event is marked handled only when a text box was found; otherwise the click
                // continues to route.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns null when the preset has no generated container, for example when it lies beyond
        /// Rows * Columns, or when its template holds no ClickAwayTextBox.
        /// </summary>
        private ClickAwayTextBox GetClickAwayTextBoxForMemPreset(MemPreset memPreset)
        {
            ClickAwayTextBox clickAwayTextBox = null;

            // Containers exist only for items currently in the ItemsControl, so a preset outside
            // VisibileMemPresets yields null here.
            ContentPresenter contentPresenter = TheItemsControl.ItemContainerGenerator.ContainerFromItem(memPreset) as ContentPresenter;
            if (contentPresenter != null)
            {
                IEnumerable<ClickAwayTextBox> clickAwayTextBoxes = contentPresenter.FindVisualChildren<ClickAwayTextBox>();
                if (clickAwayTextBoxes.Count() > 0)
                {
                    // Each item template holds a single ClickAwayTextBox, so the first match is
                    // the one belonging to this preset.
                    clickAwayTextBox = clickAwayTextBoxes.First();
                }
            }

            return clickAwayTextBox;
        }

        /// <summary>
        /// Called when 'FinishedEditing' is raised from the ClickAwayTextBox.
        /// </summary>
        /// <param name="sender">The ClickAwayTextBox that took the text.</param>
        /// <param name="e">Event Args</param>
        public void OnTextEntryFinishedEditing(Object sender, FinishedEditingEventArgs e)
        {
            // Only ClickAwayTextBox senders are collapsed; any other sender is ignored.
            if (sender is ClickAwayTextBox)
            {
                (sender as ClickAwayTextBox).Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Called when the 'DataContext' generated from binding to 'Model' is changed.
        /// </summary>
        /// <param name="sender">The object found in the 'Model' binding.</param>
        /// <param name="e">Event Args.</param>
        private static void OnModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MemPresetPanel thisMemPresetPanel = sender as MemPresetPanel;
            // The panel's DataContext follows Model, which is what the click handlers cast to
            // MemPresetDockModel; bindings inside the item template instead see each MemPreset as
            // their DataContext.
            thisMemPresetPanel.DataContext = thisMemPresetPanel.Model;

            if (null != thisMemPresetPanel.PropertyChanged)
            {
                // VisibileMemPresets is computed on demand, so the ItemsControl only refreshes
                // when this notification is raised; a new Model would otherwise leave the old
                // preset list displayed.
                thisMemPresetPanel.PropertyChanged(thisMemPresetPanel, new PropertyChangedEventArgs("VisibileMemPresets"));
            }
        }

        /// <summary>
        /// Called when the 'Columns' or 'Rows' generated from binding to their counterparts is changed.
        /// </summary>
        /// <param name="sender">The object generated from binding.</param>
        /// <param name="e">Event Args</param>
        private static void OnDimensionsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MemPresetPanel thisMemPresetPanel = sender as MemPresetPanel;

            if (null != thisMemPresetPanel.PropertyChanged)
            {
                // Changing Rows or Columns changes how many presets VisibileMemPresets takes, so
                // the list must be re-requested as well as the UniformGrid resized.
                thisMemPresetPanel.PropertyChanged(thisMemPresetPanel, new PropertyChangedEventArgs("VisibileMemPresets"));
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Yields at most Rows * Columns presets; with the default 3 x 3 that is the first 9, and
        /// fewer if the model holds fewer. A zero Rows or Columns yields none, and without a Model
        /// the result is an empty list.
        /// </summary>
        public IEnumerable<MemPreset> VisibileMemPresets {
            get {
                if (null == Model) {
                    return new List<MemPreset>();
                }
                //The List of MemPreset Objects isn't a live CollectionViewSource,
                //so we just need to generate it upon request of it.
                return Model.MemPresets.Take(Rows * Columns);
            }
        }
        #endregion
    }
}
