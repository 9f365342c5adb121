using Microsoft.Win32;
using System;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Modules.UI
{
    public class WindowsUtilities
    {
        #region Extra Help PopUp fix for Microsoft OLE function for controls that use CommonOpenFileDialog

        /// <summary>
        /// Fix for the Extra Help PopUp for all file dialogs in Framework and clients. It seems that the Extra Help Popup is dependent
        /// upon the registry values located here
        /// Microsoft\Windows\CurrentVersion\Explorer\ComDlg32\CIDSizeMRU. This checks all the values found within
        /// and removes those whose data starts with "Application.".
        /// </summary>
        public static void CleanFileDialogPositioning()
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\ComDlg32\CIDSizeMRU", true);
            if (rkey != null)
            {
                // CleanKey deletes values while it walks the value names, using the array
                // GetValueNames has already returned.
                CleanKey(rkey);
            }
        }

        private static void CleanKey(RegistryKey rkey)
        {
            foreach (string key in rkey.GetValueNames())
            {
                try
                {
                    // Non-binary values give null here, and decoding then throws; the empty catch
                    // skips them.
                    byte[] bytes = rkey.GetValue(key, "") as byte[];
                    // Data is decoded as UTF-16 and compared case-insensitively, so only entries
                    // whose text starts with "Application." are removed.
                    if (System.Text.Encoding.Unicode.GetString(bytes).StartsWith("Application.", StringComparison.OrdinalIgnoreCase)) rkey.DeleteValue(key);
                }
                catch { }
            }
        }
        #endregion
    }
}
