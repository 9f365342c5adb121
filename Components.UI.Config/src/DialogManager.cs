using System.Windows;
using Microsoft.Win32;

namespace Components.UI.Config {
    /// <summary>
    /// Shows file dialogs owned by the main window, so they stay in front of it.
    /// </summary>
    public static class DialogManager {
        public static bool? ShowDialogEx(CommonDialog dialog) {
            Window owner = Application.Current?.MainWindow;
            return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
        }
    }
}
