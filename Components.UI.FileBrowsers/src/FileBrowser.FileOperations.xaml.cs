/*
 * Handles the file browser's disk operations: adding a media location through a folder picker,
 * opening a native file-open dialog, registering locations under the DVDISOBURN category, deleting
 * selected files, and renaming files. Deletion starts in a confirmation dialog and runs
 * RemoveLBSelectedItems, which deletes from disk first and only then drops list items and cached
 * per-folder entries for the files that really went. Deletion and renaming both look up
 * ListFileType by extension to also handle a sibling .png icon and a folder named from a
 * #basename# template. Many disk and dialog errors are caught and swallowed, so a failure shows up
 * only as a file left in place or a false return.
 */
#nullable enable
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Styles;
using Components.UI.WindowedControls;
using ConcurrentCollections;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Framework.UI.Video;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using ListBox = System.Windows.Controls.ListBox;
using Application = System.Windows.Application;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;

namespace Components.UI.FileBrowsers
{
    using static Components.UI.Config.DirectoryProperties;
    using static Components.UI.Controls.ControlsHelper;
    using static FileBrowser.eCameFrom;

    public partial class FileBrowser
    {
        /// <summary>
        /// Lets the user pick a folder and either jumps to an existing tree node for it or
        /// registers it as a new DVDISOBURN location and loads its media.
        /// </summary>
        private void AddLocation_Button_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until the browser reports it has finished loading.
            if (!LoadedProperly()) return;

#pragma warning disable CA1416
            try
            {
                using (var fd = new FolderBrowserDialog())
                {
                    fd.ShowNewFolderButton = false;
                    fd.RootFolder = System.Environment.SpecialFolder.MyComputer;
                    fd.Description = "Add Media Location...";

                    // Paired with TurnOnRCntrl in the cancel branch below; the OK branch does not
                    // call TurnOnRCntrl here.
                    LetGoOfRCntrl(this, MultiSelect);
                    // The WPF window's Win32 handle is wrapped in OldWindow so the WinForms dialog
                    // is owned by this window.
                    var hwnd = new WindowInteropHelper((this)).Handle;
                    if (fd.ShowDialog(new OldWindow(hwnd)) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Drive roots are kept as they are and other folders get a trailing
                        // backslash: "D:\" stays "D:\", while "D:\Videos" becomes "D:\Videos\".
                        var strDirectory = Path.GetPathRoot(fd.SelectedPath)!.Equals(fd.SelectedPath) ? fd.SelectedPath : fd.SelectedPath + "\\";
                        #region
                        // Compares case-insensitively against the selected path with a backslash
                        // appended, checking every category except DVDISOBURN; a match selects
                        // that existing node and stops.
                        if ((DictCategoryMappedToDirectory!.Where(dict => dict.Key != ShortcutType.DVDISOBURN)).Any(kv => kv.Value.Any(dir => string.Equals(dir, fd.SelectedPath + "\\", StringComparison.OrdinalIgnoreCase))))
                        {
                            //see if we are under one of the top nodes just select it instead then


                            Components.UI.Controls.TreeViewHelper.SelectItem(treeView1, GetTreeViewItemFromPath(strDirectory)!);
                            // Returning here skips the system-attribute check, the DVDISOBURN
                            // lookup and the final ForceRepaint.
                            return;
                        }
                        #endregion
                        //need to do the following to ensure it has the attribute system eventhough system drives might have it as well
                        if (
                             ((new DirectoryInfo(fd.SelectedPath).Attributes).HasFlag(FileAttributes.System))
                             && !DriveInfo.GetDrives().Any(dr => dr.Name.Equals(strDirectory) && dr.DriveType == DriveType.Removable)
                           )
                        { return; }


                        #region
                        // Checks whether a DVDISOBURN entry already has the selected path as a key
                        // in its per-expander file map; if so, the matching tree node is selected
                        // and nothing is added.
                        if ((LookUpMotherListByCategory != null) && LookUpMotherListByCategory.Contains(ShortcutType.DVDISOBURN) && (LookUpMotherListByCategory[ShortcutType.DVDISOBURN].Any(ccc => ccc.TheFilesPerExpander.ContainsKey(fd.SelectedPath))))
                        {
                            // Repeats the same search as the condition above to get the matching
                            // entry itself.
                            var ccc = LookUpMotherListByCategory[ShortcutType.DVDISOBURN].FirstOrDefault(ccc => ccc.TheFilesPerExpander.ContainsKey(fd.SelectedPath));
                            if ((ccc != null) && !string.IsNullOrEmpty(ccc.TreeViewItemName) && (null != ccc.TheFilesPerExpander))
                            {
                                // The entry's TreeViewItemName is compared against node Tags below
                                // to find its tree node.
                                var KeyMap = ccc.TreeViewItemName;

                                if (treeView1.Items != null && treeView1.Items.Count > 0)
                                {
                                    // Scans each top-level node and uses its first child to tell
                                    // which category that branch holds.
                                    for (var i = 0; i < treeView1.Items.Count; ++i)
                                    {
                                        var Tvi = (TreeViewItem)treeView1.Items[i];
                                        if (Tvi.Items != null && Tvi.Items.Count > 0)
                                        {
                                            if ((ShortcutType.DVDISOBURN).Equals(this.GetCategoryFromTreeViewItem<TreeViewWithRoot>((TreeViewItem)Tvi.Items[0])))
                                            {
                                                // Child Tags are cast to string, so this search
                                                // expects every child under the DVDISOBURN branch to
                                                // carry a string Tag.
                                                var TheTVI = Tvi.Items.Cast<TreeViewItem>().FirstOrDefault(item => ((string)item.Tag).Equals(KeyMap));
                                                if (TheTVI != null)
                                                {
                                                    var strSelectedFilePath = fd.SelectedPath;
                                                    var strSelectedFolder = Path.GetDirectoryName(strSelectedFilePath) ?? strSelectedFilePath;
                                                    var fb = ccc.TheFilesPerExpander.Where(kv => kv.Key.Equals(strSelectedFolder) || Path.GetDirectoryName(kv.Key).Equals(strSelectedFolder));
                                                    var iCounter = 0;
                                                    fb.Any(kv => { ++iCounter; return kv.Key.Equals(strSelectedFilePath); });
                                                    // When FolderName already equals the node's Tag,
                                                    // that folder is current, so the node is left as it
                                                    // is.
                                                    if (FolderName.Equals(TheTVI.Tag))
                                                        break;
                                                    TreeViewHelper.SelectItem(treeView1, TheTVI);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Returns once an entry was found, whether or not a tree node
                                // matched, so a known DVDISOBURN path is never added twice.
                                return;
                            }
                        }
                        #endregion

                        // FolderName drops any trailing backslash, while ProcessNewMedia and
                        // AddMedia get the path exactly as the dialog returned it.
                        CurrentCategory = DirectoryProperties.ShortcutType.DVDISOBURN; FolderName = fd.SelectedPath.TrimIfEndsWith("\\");
                        // ClearControls runs before the new media is processed, so the lists are
                        // emptied before this location is loaded.
                        ClearControls(true, false);
                        ProcessNewMedia(CurrentCategory, fd.SelectedPath);
                        // AddMedia records the location in DictCategoryMappedToDirectory only
                        // after ProcessNewMedia has run.
                        AddMedia(eCameFrom.CameFromAddMediaDlg, fd.SelectedPath);
                    }
                    else { TurnOnRCntrl(this, MultiSelect); }
                    // Runs after both an accepted and a cancelled dialog, but not after the early
                    // returns above.
                    ForceRepaint();
                }
            }
            catch (Exception) { }
#pragma warning restore CA1416
        }

        /// <summary>
        /// Marks the routed event handled and opens the file dialog, passing the enum name of
        /// SpecialFolder.MyComputer as the start directory text.
        /// </summary>
        private void AddFileBrowser(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            OpenBrowser(System.Environment.SpecialFolder.MyComputer.ToString());
        }
        /// <summary>
        /// Shows the native open-file dialog filtered to every known media extension and sends the
        /// chosen files through Ok_Button as if it had been clicked.
        /// </summary>
        private void OpenBrowser(string dir)
        {
            if (!LoadedProperly()) return;
            var sbExt = new StringBuilder(1000);
            CategoryExtensions!.Values.ForEach(lstExt => lstExt.ForEach(ext => { sbExt.Append('*').Append(ext).Append(';'); }));
            sbExt.Append("\0");

            // Topmost is saved here and restored at the end, after the dialog has closed.
            var topmost = Topmost;

            // Callback for chosen files: replaces _listOfSelectedItems with them and raises
            // Ok_Button's Click, so a selection goes down the same path as a normal OK.
            System.Action<List<string>> LoadIt = (List<string> files) =>
            {
                _listOfSelectedItems!.Clear();
                _listOfSelectedItems!.AddRange((files).ConvertAll(filename => filename));
                Ok_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            };
            // This local delegate hides the ClearControls method within this method and only
            // re-enables RCntrl when the dialog ends without a choice.
            System.Action ClearControls = () =>
            {
                TurnOnRCntrl(this, MultiSelect);
            };

            bool somethingSelected = false;
            var strMessage = LocalizedString.GetStringResource("SelectSingleFile");
            // In multiple-selection mode the prompt asks for several files and somethingSelected
            // is passed as true to the dialog helper.
            if (_selectMode == System.Windows.Controls.SelectionMode.Multiple)
            {
                strMessage = LocalizedString.GetStringResource("SelectMultipleFiles");
                somethingSelected = true;
            }

            LetGoOfRCntrl(this, MultiSelect);
            try
            {
                // The main window ignores hit testing while the dialog call runs and is made
                // hit-testable again when the call returns normally.
                Application.Current.MainWindow.IsHitTestVisible = false;
                Win32OpenFileDialogUtil.ShowOpenFileDialog(strMessage, dir, "Media Files|" + sbExt.ToString(), somethingSelected, LoadIt, ClearControls, null);
                Application.Current.MainWindow.IsHitTestVisible = true;
            }
            catch
            {
            }
            ForceRepaint();

            Topmost = topmost;
        }
        /// <summary>
        /// Appends each path to the DVDISOBURN directory list, creating the list if the category is
        /// missing and skipping paths already present (case-sensitive match).
        /// </summary>
        private void AddMedia(eCameFrom camefrom, params string[] Path)
        {
            // An empty path array leaves the dictionary unchanged.
            if (Path.Count() == 0) return;
            try
            {
                foreach (var ePath in Path)
                {
                    // Paths from the constructor, and drive roots from the dialog, are stored as
                    // given; a root such as "E:\" already ends with a backslash.
                    if ((camefrom == CameFromConstructor) || ((camefrom == CameFromAddMediaDlg) && (System.IO.Path.GetPathRoot(ePath).Equals(ePath))))
                    {
                        if (!DictCategoryMappedToDirectory!.ContainsKey(DirectoryProperties.ShortcutType.DVDISOBURN))
                        { DictCategoryMappedToDirectory.Add(DirectoryProperties.ShortcutType.DVDISOBURN, new List<string>() { ePath }); }
                        else
                        {
                            if (!(DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].Contains(ePath)))
                                DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].
                                    Insert(DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].Count(), ePath);
                        }
                    }
                    else if ((camefrom == CameFromAddMediaDlg))
                    {
                        if (!DictCategoryMappedToDirectory!.ContainsKey(DirectoryProperties.ShortcutType.DVDISOBURN))
                        { DictCategoryMappedToDirectory.Add(DirectoryProperties.ShortcutType.DVDISOBURN, new List<string>() { ePath + "\\" }); }
                        else
                        {
                            if (!(DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].Contains(ePath + "\\")))
                                DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].
                                    Insert(DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.DVDISOBURN].Count(), ePath + "\\");
                        }

                    }
                }
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Asks for confirmation before deleting every file selected across all expanders; the
        /// Delete button runs the deletion and closes the dialog.
        /// </summary>
        private void DeleteFiles(object sender, RoutedEventArgs e)
        {
            // _ignoreEnter stays set while the dialog is open.
            _ignoreEnter = true;
            var cd = new CustomizableDialog() { Focusable = true };
            cd.Alert_Stack.Visibility = System.Windows.Visibility.Visible;
            cd.Dialog_Alert1.Text = LocalizedString.GetStringResource("YouCannotUndoThisOperationPeriod");
            // The count shown is the sum of selected items over every expander's ListBox.
            cd.Dialog_Alert2.Text = string.Format(LocalizedString.GetStringResource("AreYouSureYouWantToDeleteTheseOparenCparenFiles"), _listOfExpanders!.Sum(ex => (ex.Content as ListBox)!.SelectedItems.Count));
            cd.Dialog_Title.Content = LocalizedString.GetStringResource("DeleteFileOparenSCparen");
            cd.SizeToContent = SizeToContent.Height;
            cd.Dialog_Message.Visibility = System.Windows.Visibility.Collapsed;
            cd.Button_1.Content = LocalizedString.GetStringResource("Cancel");
            cd.Button_2.Content = LocalizedString.GetStringResource("Delete");
            cd.Button_2.IsDefault = true;
            cd.Button_1.IsCancel = true;
            cd.Width = 325;
            cd.Height = 150;
            cd.Owner = this;
            cd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var displayMode = DisplayManager.PrimaryDisplay.CurrentDisplayMode;
            // Caps the dialog at 70% of the primary display height, e.g. 756 pixels on a
            // 1080-pixel display.
            cd.MaxHeight = displayMode.Height - displayMode.Height * .3;
            cd.Button_2.Click += (zender, ee) =>
            {
                // Files are deleted and the lists updated before the dialog closes.
                RemoveLBSelectedItems();
                // Queued at Background priority so Ok_Button is re-enabled only if some ListBox
                // still has a selection after the removals above.
                Ok_Button.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { if ((null != _listOfExpanders) && (_listOfExpanders.Count() > 0)) Ok_Button.IsEnabled = _listOfExpanders.Any(ex => (ex.Content as ListBox).SelectedItems != null && (ex.Content as ListBox).SelectedItems.Count != 0); }));
                ee.Handled = true; ((FrameworkElement)zender).FindSpecificParentOrTemplatedParentAndDoAction<Window>(window =>
                {
                    // Sets DialogResult on the window owning the button, which ends ShowDialog;
                    // the try/catch absorbs a failure to set it.
                    if ((!window.DialogResult.HasValue) || (!window.DialogResult.Value))
                    {
                        try { window.DialogResult = true; } catch { }
                    }
                });
            };
            _ = cd.ShowDialog();
            // After the dialog closes, _ignoreEnter stays true only if Return is still held down
            // at that moment.
            _ignoreEnter = System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return);

        }
        /// <summary>
        /// Deletes the selected files and their companion files from disk, then removes from the
        /// lists and the per-folder cache only the files that were really deleted.
        /// </summary>
        private void RemoveLBSelectedItems()
        {
            var ListOfFilesThatWereActuallyDeleted = new List<string>();

            var AllItemsWereSelected = false;
            // Computed before anything is removed, so it records whether every ListBox had all its
            // items selected, which decides the full reset at the end.
            AllItemsWereSelected = _listOfExpanders!.TrueForAll(ex => (ex.Content as ListBox).Items.Count == (ex.Content as ListBox).SelectedItems.Count);
            var WorkListOfExpanders = _listOfExpanders!.Where(ex => (ex.Content as ListBox).SelectedItems.Count > 0).Select(Ex => Ex.Content as ListBox).ToList();
            foreach (var tb in WorkListOfExpanders)
                tb.SelectedItems.Cast<FileIconSource>().All(listboxitems => { _listOfDeletedFiles!.Add(listboxitems.Filename); return true; });
            WorkListOfExpanders.Clear();
            WorkListOfExpanders = null;
            _listOfDeletedFiles!.ForEach(deletedFile =>
            {
                try
                {
                    // Missing or read-only files are skipped and so never reach the deleted list,
                    // which keeps their list items below.
                    if (File.Exists(deletedFile) && ((File.GetAttributes(deletedFile) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly))
                    {
                        var strExtension = Path.GetExtension(deletedFile.ToLower());
                        // For a .mov file, every file named "<name>.mov.*" in the same folder is
                        // deleted, then the .mov itself if it is still there; if that last delete
                        // fails, the file is not recorded as deleted.
                        if (strExtension.Equals(".mov"))
                        {
                            var strSelectedFolder = Path.GetDirectoryName(deletedFile)!;
                            var strFileName = Path.GetFileName(deletedFile);
                            var strFilesTheMovDependsOn = Directory.EnumerateFiles(strSelectedFolder, strFileName + ".*");
                            foreach (var stru in strFilesTheMovDependsOn)
                            {
                                try { File.Delete(stru); } catch (Exception) { }
                            }
                            if (File.Exists(deletedFile)) File.Delete(deletedFile);
                        }
                        else { File.Delete(deletedFile); }

                        // Only reached when the delete above did not throw; any exception in this
                        // block skips this file and leaves it recorded as failed.
                        ListOfFilesThatWereActuallyDeleted.Add(deletedFile);

                        if (ListFileType != null && ListFileType.Count > 0)
                        {
                            // The first ListFileType entry whose suffix matches the lowercased
                            // extension handles the companion files, and the loop stops there.
                            foreach (var fiType in ListFileType)
                            {
                                if ((fiType != null) && (fiType.suffix == strExtension))
                                {
                                    // A sibling icon with the same name but a .png extension is
                                    // deleted when the type has pngicon set; failures are ignored.
                                    if ((fiType.pngicon) && (File.Exists(Path.ChangeExtension(deletedFile, ".png")))) { try { File.Delete(Path.ChangeExtension(deletedFile, ".png")); } catch (Exception) { } }
                                    if (string.IsNullOrEmpty(fiType.directoryname)) { break; }
                                    var basefilename = Path.GetFileNameWithoutExtension(deletedFile);
                                    var strSelectedFolder = Path.GetDirectoryName(deletedFile) + "\\";
                                    // The companion folder name comes from the template with
                                    // #basename# replaced, e.g. "#basename#_data" for
                                    // "C:\V\clip.mp4" gives "C:\V\clip_data".
                                    var targetfolder = strSelectedFolder + fiType.directoryname.Replace("#basename#", basefilename);
                                    if (!Directory.Exists(targetfolder)) { break; }
                                    // The companion folder is deleted with all its contents; a
                                    // failure is ignored and the file still counts as deleted.
                                    try { Directory.Delete(targetfolder, true); break; } catch (Exception) { break; }
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
            });

            // Files that were selected but not recorded as deleted, whether missing, read-only or
            // throwing, keep their list items below.
            var FilesFailedToDelete = _listOfDeletedFiles.Except(ListOfFilesThatWereActuallyDeleted).ToList();

            var ListBoxesWithSelection = _listOfExpanders!.Where(ex => (ex.Content as ListBox).SelectedItems.Count > 0).Select(Ex => Ex.Content as ListBox).ToList();
            for (var i = 0; i < ListBoxesWithSelection.Count; ++i)
            {
                // The selection is copied to a list first because items are removed from the
                // ItemsSource while looping.
                var lst = ListBoxesWithSelection[i].SelectedItems.Cast<FileIconSource>().ToList();
                var lb = ListBoxesWithSelection[i].ItemsSource as ThreadSafeObservableCollection<FileIconSource>;
                foreach (var WBUS in lst)
                {
                    // Filenames are compared case-sensitively with the failed list.
                    if (!FilesFailedToDelete.Any(filepath => filepath.Equals(WBUS.Filename)))
                    {
                        if (!lb!.IsDisposed)
                            lb.Remove(WBUS);
                        var FileFolder = Path.GetDirectoryName(WBUS.Filename);
                        // IsCaptureFolder is true when the file's folder name equals _capture.
                        var IsCaptureFolder = Path.GetFileName(FileFolder).Equals(_capture);

                        // Builds a suffix of a space plus the lowercase drive letter, e.g. " c"
                        // for "C:\Capture\a.mp4", used to form the cache key below.
                        var CurrentRoot = $" {(Path.GetPathRoot(WBUS.Filename))!.First().ToString().ToLower()}";

                        // For files in a Stills folder under Capture, the parent folder is used
                        // instead, and the _capture check is repeated on it.
                        if (FileFolder.Contains("\\Stills\\") && FileFolder.Contains("\\Capture\\"))
                        {
                            FileFolder = Path.GetDirectoryName(FileFolder);
                            IsCaptureFolder = Path.GetFileName(FileFolder!).Equals(_capture);
                        }
                        // The cache is only touched for capture folders when the current tree item
                        // has entries in LookUpMotherListByTreeViewItemName.
                        if (FileFolder.IsNOTNullOrEmptyOrEmptySpace() && IsCaptureFolder && (LookUpMotherListByTreeViewItemName != null) && LookUpMotherListByTreeViewItemName.Contains(CurrentTreeViewItemName!))
                        {
                            CatTVINameFilesPerExpander? ccc = LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName!]!.FirstOrDefault(ccc => ccc!.TheCat == CurrentCategory);
                            if (ccc != null && ccc.TheFilesPerExpander != null)
                            {
                                var v = ccc.TheFilesPerExpander;
                                // The drive-suffixed key, e.g. "C:\Capture c", is tried first, and
                                // the plain folder key only if that key is absent or lacks the
                                // file.
                                if (v.TryGetValue(FileFolder + CurrentRoot, out HashSet<string>? vv) && vv!.Any(filePath => filePath.Equals(WBUS.Filename)))
                                {
                                    if (v[FileFolder + CurrentRoot].Remove(WBUS.Filename))
                                    {
                                        FileIconSource? wbusFound = null;
                                        if (null != _listOfRecordingsGrabWBUSL)
                                        {
                                            _listOfRecordingsGrabWBUSL!.OfType<ThreadSafeObservableCollection<FileIconSource>>().ForEach(WBUSL =>
                                            {
                                                if (!WBUSL.IsDisposed)
                                                {
                                                    // Any leaves wbusFound set to the last item it
                                                    // visited, which is the matching item when it
                                                    // returns true; that item is then removed.
                                                    if (WBUSL.Any(item => { wbusFound = item; return item.Filename.Equals(WBUS.Filename); }))
                                                        WBUSL.Remove(wbusFound!);
                                                }
                                            });
                                        }
                                    }
                                }
                                else if (v.TryGetValue(FileFolder!, out HashSet<string>? vvv) && vvv!.Any(filePath => filePath.Equals(WBUS.Filename)))
                                {
                                    if (v[FileFolder!].Remove(WBUS.Filename))
                                    {
                                        FileIconSource? wbusFound = null;
                                        if (null != _listOfRecordingsGrabWBUSL)
                                        {
                                            _listOfRecordingsGrabWBUSL!.OfType<ThreadSafeObservableCollection<FileIconSource>>().ForEach(WBUSL =>
                                            {
                                                if (!WBUSL.IsDisposed)
                                                {
                                                    if (WBUSL.Any(item => { wbusFound = item; return item.Filename.Equals(WBUS.Filename); }))
                                                        WBUSL.Remove(wbusFound!);
                                                }
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Clears each ListBox's selection after its deleted items are gone.
                ListBoxesWithSelection[i].SelectedItem = null;

            }
            ListBoxesWithSelection.Clear();
            ListBoxesWithSelection = null;

            _listOfDeletedFiles!.Clear();
            _listOfSelectedItems!.Clear();
            // When every item in every ListBox was selected, the controls are fully reset instead
            // of leaving empty lists.
            if (AllItemsWereSelected) ClearControls(true, true);
        }
        /// <summary>
        /// Moves a file to the given destination path and then moves its .png icon and #basename#
        /// folder to match; returns false only for empty arguments or a failed main move.
        /// </summary>
        private bool RenameFile(string strFilePath, string strNewFileName)
        {
            if (string.IsNullOrEmpty(strFilePath) || string.IsNullOrEmpty(strNewFileName)) return false;
            try { new FileInfo(strFilePath).MoveTo(strNewFileName); }
            catch (Exception) { return false; }
            if (ListFileType != null && ListFileType.Count > 0)
            {
                // The extension is taken from the old path, lowercased, to find the ListFileType
                // entry, and only the first matching entry is used.
                var strExtension = Path.GetExtension(strFilePath.ToLower());
                foreach (var fiType in ListFileType)
                {
                    if ((fiType != null) && (fiType.suffix == strExtension))
                    {
                        // The icon move is attempted only when the old .png exists, and a failure
                        // is ignored.
                        if ((fiType.pngicon) && (File.Exists(Path.ChangeExtension(strFilePath, ".png")))) { try { File.Move(Path.ChangeExtension(strFilePath, ".png"), Path.ChangeExtension(strNewFileName, ".png")); } catch { } }
                        if (string.IsNullOrEmpty(fiType.directoryname)) { break; }
                        var basefilenameSelected = Path.GetFileNameWithoutExtension(strFilePath);
                        var theFolder = Path.GetDirectoryName(strFilePath) + "\\";
                        // The old and new companion folder names both sit in the old file's folder
                        // and differ only in the #basename# replacement.
                        var targetfolderSelected = theFolder + fiType.directoryname.Replace("#basename#", basefilenameSelected);
                        var basefilenameNew = Path.GetFileNameWithoutExtension(strNewFileName);
                        var targetfolderNew = theFolder + fiType.directoryname.Replace("#basename#", basefilenameNew);
                        if (!Directory.Exists(targetfolderSelected)) { break; }
                        // A failed folder move is ignored, so the method still returns true after
                        // the main file has moved.
                        try { Directory.Move(targetfolderSelected, targetfolderNew); break; } catch { break; }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Walks every descendant of obj depth-first, passing depth plus one to each level of
        /// children.
        /// </summary>
        private void PrintVisualTree(int depth, DependencyObject obj)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); ++i)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                PrintVisualTree(depth + 1, child);
            }
        }
    }
}
#pragma warning restore CA1416
#nullable disable
