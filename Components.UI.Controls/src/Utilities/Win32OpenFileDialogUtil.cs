using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace Components.UI.Controls.Utilities
{
    /// <summary>
    /// Shows the system open-file dialog and hands the chosen files to onSuccess, or calls
    /// onCancel when nothing is chosen. The call returns after the dialog closes.
    /// </summary>
    public static class Win32OpenFileDialogUtil
    {
        /// <summary>
        /// True while a dialog opened here is showing.
        /// </summary>
        public static bool IsGetOpenFileNameAlreadyOpened { get; private set; }

        public static void ShowOpenFileDialog(string title, string initialDirectory, string filter, bool multiselect, Action<List<string>> onSuccess, Action onCancel, Window owner)
        {
            var dialog = new OpenFileDialog { Title = title, InitialDirectory = initialDirectory, Filter = filter, Multiselect = multiselect };
            bool? chosen;
            IsGetOpenFileNameAlreadyOpened = true;
            try
            {
                chosen = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            }
            finally
            {
                IsGetOpenFileNameAlreadyOpened = false;
            }
            if (chosen == true)
                onSuccess?.Invoke(dialog.FileNames.ToList());
            else
                onCancel?.Invoke();
        }
    }
}
