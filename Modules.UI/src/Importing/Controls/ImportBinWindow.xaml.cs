namespace Modules.UI.Importing.Controls
{
    using System;
    using System.Windows;
    using Modules.UI.Importing.ViewModels;

    /// <summary>
    /// The import list: one ImportItemControl per item of the import queue, in a scrolling list.
    /// </summary>
    public partial class ImportBinWindow : Window
    {
        private static ImportBinWindow _open;

        public ImportBinWindow()
        {
            InitializeComponent();
            DataContext = new ImportConfiguration();
            Loaded += (s, e) => _open = this;
            Closed += (s, e) => { if (_open == this) _open = null; };
        }

        /// <summary>Scrolls the open import window to the item's row; does nothing when no window is open.</summary>
        public static void TriggerScrollViewerChange(ImportItem item)
        {
            ImportBinWindow window = _open;
            if (window == null)
                return;
            window.Dispatcher.BeginInvoke(new Action(() =>
                (window.ItemsList.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView()));
        }
    }
}
