/*
 * Turns mouse, keyboard and drag-and-drop input on one import item into calls on
 * ImportConfiguration. The bound ImportItem is kept in ViewModel, taken from the DataContext on
 * load and on every DataContextChanged. Input handlers are attached once in OnLoaded. A
 * left-button press arms a MouseLeave hook, so moving the pointer out with the button down starts
 * a drag through ConfigureDrag. Releasing the button first removes that hook.
 */
namespace Modules.UI.Importing.Controls
{
    using System;
    using System.ComponentModel;
    using Modules.UI.Importing.ViewModels;
    using Components.UI.Controls;

    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Input;
    using System.Windows;

    public partial class ImportItemControl : UserControl
    {
        public ImportItem ViewModel { get; set; }
        public ImportItemControl()
        {
            // Design mode gets no handlers, so the designer never runs selection or drag logic.
            if (!DesignerProperties.GetIsInDesignMode(this)) Loaded += OnLoaded;
            InitializeComponent();
        }
        /// <summary>
        /// Compares the pointer position, relative to element, with its rendered size, edges
        /// included. For example, at width 100, X of 100 counts as over the control and 100.5 does
        /// not.
        /// </summary>
        private bool IsMouseOverControl(UIElement element)
        {
            Point pos = Mouse.GetPosition(element);
            if (pos.X < 0 || pos.X > element.RenderSize.Width)
                return false;
            else if (pos.Y < 0 || pos.Y > element.RenderSize.Height)
                return false;
            else
                return true;
        }
        protected override void OnInitialized(EventArgs e)
        {
            // DataContextChanged is attached here, before load, so ViewModel follows every later
            // change of context.
            if (!DesignerProperties.GetIsInDesignMode(this)) DataContextChanged += OnDataContextChanged;
            base.OnInitialized(e);
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing means reloading the control does not attach a second copy of each
            // handler below.
            Loaded -= OnLoaded;

            AllowDrop = true;

            PreviewKeyDown += OnPreviewKeyDown;

            LayoutRoot.MouseLeftButtonDown += OnMouseLeftButtonDown;
            // The release uses the tunnelling preview event, so it is seen before any child
            // element can handle it.
            LayoutRoot.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;

            PreviewDragEnter += OnPreviewDragEnter;
            PreviewDragLeave += OnPreviewDragLeave;
            PreviewDragOver += OnPreviewDragOver;
            PreviewDrop += OnPreviewDrop;

            Unloaded += OnUnloaded;

            // Picks up a DataContext set before the change handler was attached, and keeps a
            // ViewModel that was already assigned.
            if (ViewModel == null && (this.DataContext != null && this.DataContext is ImportItem))
                ViewModel = this.DataContext as ImportItem;
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MouseLeave -= OnMouseLeave;

            // A plain click on an already selected item narrows the selection to this item. This
            // happens on release, not press, so a press and drag on a multi-selection keeps every
            // selected item in the drag.
            if (ViewModel != null && ViewModel.IsSelected && Keyboard.Modifiers == ModifierKeys.None)
            {
                ImportConfiguration.RemoveSelections();
                ImportConfiguration.SelectItem(ViewModel);
            }
        }
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ViewModel != null)
            {
                // Delete removes the selection only while the comment field is not being edited,
                // so that text editing keeps the key.
                if (!ViewModel.IsCommentFieldInEdit && e.Key == Key.Delete && Keyboard.Modifiers == ModifierKeys.None)
                    ImportConfiguration.DeleteSelections();
            }
        }
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // if somehow we get into this state make sure it doesn't hurt.
            MouseLeave -= OnMouseLeave;
            // Removing before adding guarantees exactly one subscription.
            MouseLeave += OnMouseLeave;

            if (ViewModel != null)
            {
                if (!ViewModel.IsSelected)
                {
                    // Modifiers are compared for equality. With Ctrl and Shift held together on an
                    // unselected item, neither call runs, the item stays unselected and the hook
                    // is removed.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                        ImportConfiguration.SelectItem(ViewModel);
                    else if (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == ModifierKeys.Control)
                        ImportConfiguration.MultiselectItem(ViewModel);

                    // If selection was cancelled by the multiselect toggle, unbind
                    if (!ViewModel.IsSelected)
                    {
                        MouseLeave -= OnMouseLeave;
                        return;
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    ImportConfiguration.MultiselectItem(ViewModel);

                    // If selection was cancelled by the multiselect toggle, unbind
                    if (!ViewModel.IsSelected)
                    {
                        MouseLeave -= OnMouseLeave;
                        return;
                    }
                }
            }
            else
            {
                MouseLeave -= OnMouseLeave;
                return;
            }
        }
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            MouseLeave -= OnMouseLeave;
            if (ViewModel != null)
            {
                // The control itself is passed as the drag source.
                ImportConfiguration.ConfigureDrag(this);
            }
            e.Handled = true;
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // ViewModel is cleared first, so a context that is not an ImportItem leaves it
                // null.
                if (ViewModel != null) ViewModel = null;
                if (this.DataContext is ImportItem) ViewModel = this.DataContext as ImportItem;
            }
            else ViewModel = null;
        }
        private void OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            if (ViewModel != null && ImportConfiguration.IsImportData(e.Data))
            {
                Point pos = e.GetPosition(this);

                ImportConfiguration.ResetHighlights();
                ViewModel.IsTopbarVisible = ViewModel.IsBottombarVisible = false;
                // The pointer's half picks the insertion marker. On an item 40 high, Y of 15 shows
                // the top bar and Y of 25 shows the bottom bar.
                if (pos.Y < RenderSize.Height / 2.0)
                    ViewModel.IsTopbarVisible = true;
                else
                    ViewModel.IsBottombarVisible = true;
            }
            else
                e.Effects = DragDropEffects.None;

            // Handling the event here keeps it from reaching the controls behind.
            e.Handled = true;    
        }
        private void OnPreviewDragLeave(object sender, DragEventArgs e)
        {
            ImportConfiguration.ResetHighlights();
        }
        private void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            if (ViewModel != null && ImportConfiguration.IsImportData(e.Data))
            {
                Point pos = e.GetPosition(this);

                // Runs again on every move, so the marker follows the pointer across the midpoint,
                // and resetting first leaves only one marker in view.
                ImportConfiguration.ResetHighlights();
                ViewModel.IsTopbarVisible = ViewModel.IsBottombarVisible = false;
                if (pos.Y < RenderSize.Height / 2.0)
                    ViewModel.IsTopbarVisible = true;
                else
                    ViewModel.IsBottombarVisible = true;
            }
            else
                e.Effects = DragDropEffects.None;

            e.Handled = true;    
        }
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            // Hands ImportConfiguration the bound item as the drop target, together with the
            // dragged data.
            ImportConfiguration.DoDragDrop(ViewModel, e.Data);
            e.Handled = true;
        }
    }
}
