using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace Components.UI.Controls.Utilities
{
    /// <summary>
    /// The system's open-file dialog, shown modally; one at a time.
    /// </summary>
    public static class Win32OpenFileDialogUtil
    {
        public static bool IsGetOpenFileNameAlreadyOpened { get; private set; }

        /// <summary>
        /// Shows the dialog; the chosen files go to onOk, a cancel calls onCancel
        /// when given. Does nothing while another such dialog is open.
        /// </summary>
        public static void ShowOpenFileDialog(string title, string initialDirectory, string filter, bool multiselect, Action<List<string>> onOk, Action onCancel, Window owner)
        {
            if (IsGetOpenFileNameAlreadyOpened)
                return;
            var dialog = new OpenFileDialog { Title = title, InitialDirectory = initialDirectory, Filter = filter, Multiselect = multiselect };
            IsGetOpenFileNameAlreadyOpened = true;
            bool? result;
            try
            {
                result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            }
            finally
            {
                IsGetOpenFileNameAlreadyOpened = false;
            }
            if (result == true)
                onOk?.Invoke(dialog.FileNames.ToList());
            else
                onCancel?.Invoke();
        }
    }
}
