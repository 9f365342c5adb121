/*
 * Drives the command editor's file import and export of macros through Windows Forms file dialogs.
 * Import reads an .xdm file or, when Excel support is on, an .xlsx sheet into macro controllers.
 * It merges each macro into the selected folder through ImportItem, replacing a matching entry: a
 * match by name hands its gestures and favorite flag to the new macro, while a match by identifier
 * passes on only the favorite flag. Export writes the selected folder or the selected items as
 * .xdm XML, .xlsx, .json or a .js script built from an embedded template. Both sides remember the
 * last directory and format in the session handler under CommandEditor_Settings, and both end by
 * handing keyboard focus back to the main window.
 */
namespace Components.UI.Macros
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Linq;

    using Components.UI.Config;
    using Components.UI.Macros;

    using Framework.UI.Localization;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using DateTime = System.DateTime;
    using Window = System.Windows.Window;

    /// <summary>
    /// Configuration Manager used to import and export command editor configurations.
    /// </summary>
    public sealed partial class ConfigurationManager
    {
        #region Public Methods and Operators

        /// <summary>
        /// Import configuration from a file.
        /// </summary>
        /// <remarks>
        /// Only a notice will be sent if there is a problem importing a file or folder.
        /// </remarks>
        public static void ImportConfiguration()
        {
            // Import writes into SelectedFolder, so with no folder or a read-only one there is
            // nowhere to put the result and the dialog is never shown.
            if (SelectedFolder == null || SelectedFolder.IsReadOnly)
            {
                return;
            }

            // The dialog allows a single file, and CheckPathExists makes it reject a path whose
            // folder does not exist.
            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.CheckPathExists = true;
            ofd.Filter = "XD Macros (.xdm)|*.xdm";
            ofd.Title = "Import... ";
            ofd.Multiselect = false;
            // With Excel support the dialog offers two filters and preselects the one last used;
            // FilterIndex is 1-based, so 1 is .xdm and 2 is .xlsx.
            if (_supportsExcel)
            {
                ofd.Filter = "XD Macros (.xdm)|*.xdm" + "| Spreadsheet (*.xlsx)|*.xlsx";
                var lastFormat = SessionHandler.GetSessionHandler().GetAttribute("LastImportFormat", "CommandEditor_Settings");
                // No stored format, as on first use, falls back to .xdm.
                if (string.IsNullOrEmpty(lastFormat))
                {
                    lastFormat = "xdm";
                }

                // The third argument makes the comparison ignore case, so a stored "XLSX" still
                // selects the spreadsheet filter.
                if (string.Compare(lastFormat, "xdm", true) == 0)
                {
                    ofd.FilterIndex = 1;
                }
                else if (string.Compare(lastFormat, "xlsx", true) == 0)
                {
                    ofd.FilterIndex = 2;
                }
                else
                {
                    // A stored format other than xdm or xlsx ends the import here, before the
                    // dialog opens and before the focus hand-back at the end of the method.
                    return;
                }
            }
            else
            {
                ofd.Filter = "XD Macros (.xdm)|*.xdm";
                ofd.DefaultExt = "xdm";
            }

            // The dialog opens in the last import directory, or else in Macros under the first
            // macros shortcut directory, joined by plain string concatenation rather than
            // Path.Combine.
            var lastDir = SessionHandler.GetSessionHandler().GetAttribute("LastImportDir", "CommandEditor_Settings");
            if (string.IsNullOrEmpty(lastDir))
            {
                lastDir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Macros) + "Macros";
            }

            ofd.InitialDirectory = lastDir;

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen filter is stored as the next default format; any other index leaves
                // the stored format as it was.
                if (_supportsExcel)
                {
                    switch (ofd.FilterIndex)
                    {
                        case 1:
                            SessionHandler.GetSessionHandler().SetAttribute("LastImportFormat", "xdm", "CommandEditor_Settings", false);
                            break;
                        case 2:
                            SessionHandler.GetSessionHandler().SetAttribute("LastImportFormat", "xlsx", "CommandEditor_Settings", false);
                            break;
                    }
                }

                var dirName = Path.GetDirectoryName(ofd.FileName);
                // The chosen file's directory becomes the next starting directory, whatever the
                // format.
                SessionHandler.GetSessionHandler().SetAttribute("LastImportDir", dirName, "CommandEditor_Settings", true);
                // Selections are cleared before ImportItem starts force-selecting the imported
                // macros.
                ClearSelections();

                // The file goes to the spreadsheet reader only when its lower-cased extension
                // contains xlsx and Excel support is on; any other file, whatever filter was
                // picked, is read as .xdm.
                if (Path.GetExtension(ofd.FileName.ToLower()).Contains("xlsx") && _supportsExcel)
                {
                    // Spreadsheet import passes uniqueByName true, so an existing macro with the
                    // same name is replaced. Top-level macros go into the current SelectedFolder,
                    // and a folder with children is merged into a top-level folder of the same
                    // name.
                    var controllers = ImportXlsx(ofd.FileName);
                    foreach (var ctrl in controllers)
                    {
                        if (ctrl.Type == ElementType.Macro)
                        {
                            ImportItem(ctrl, true);
                        }
                        else if (ctrl.Type == ElementType.Folder && ctrl.Children.Count > 0)
                        {
                            // Looks for a top-level folder whose name matches exactly and
                            // case-sensitively; if none exists, the imported folder itself is
                            // added and sorted into Controllers.
                            MacroController folder = null;
                            foreach (var child in Controllers)
                            {
                                if (child.Type == ElementType.Folder && string.Compare(child.Name, ctrl.Name) == 0)
                                {
                                    folder = child;
                                    break;
                                }
                            }
                            if (folder == null)
                            {
                                AddToControllersAndSort(ctrl);
                                folder = ctrl;
                            }

                            // ImportItem always targets SelectedFolder, so the destination folder
                            // is selected before its children are imported.
                            ConfigurationManager.SelectFolder(folder, true);
                            folder.Select();

                            foreach (MacroController child in ctrl.Children)
                            {
                                ImportItem(child, true);
                            }
                        }
                    }
                }
                else
                {
                    // The .xdm path matches existing macros by identifier. Folders are not
                    // recreated: the macros inside each imported folder are flattened into the
                    // current SelectedFolder, and folders with no children are skipped.
                    var controllers = ImportConfiguration(ofd.FileName);
                    foreach (var ctrl in controllers)
                    {
                        if (ctrl.Type == ElementType.Macro)
                        {
                            ImportItem(ctrl, false);
                        }
                        else if (ctrl.Type == ElementType.Folder && ctrl.Children.Count > 0)
                        {
                            foreach (var child in ctrl.Children)
                            {
                                ImportItem(child, false);
                            }
                        }
                    }
                }

                
                // Sorting, gesture conflict checks, transport refresh and the save run once after
                // all items are in place, not once per item.
                SelectedFolder.SortChildren();
                SortGestures();
                UpdateConflicts();
                UpdateTransportControls();
                Save(false);

                // The item's position in the folder is sent as the sender of ScrollRequest, cast
                // to double; IndexOf gives -1 if the item is not among SelectedFolder's children.
                if (LastSelectedItem != null)
                {
                    // Send the scroll request with the last item to be focused on.
                    ScrollRequest?.Invoke((double)SelectedFolder.Children.IndexOf(LastSelectedItem), EventArgs.Empty);
                }
            }

            // Force focus to the main window - Fix for gestures state key not returning
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The element that had focus is made non-focusable for a moment so
                            // Keyboard.Focus moves focus to the main window, then made focusable
                            // again. This also runs when the dialog is cancelled.
                            var previousFocus = Keyboard.FocusedElement;
                            if (previousFocus != null)
                            {
                                previousFocus.Focusable = false;
                            }

                            Keyboard.Focus(System.Windows.Application.Current.MainWindow);
                            if (previousFocus != null)
                            {
                                previousFocus.Focusable = true;
                            }

                            // Activate brings the main window forward; the null-conditional calls
                            // skip it when there is no application or main window.
                            System.Windows.Application.Current?.MainWindow?.Activate();
                        });
        }

        /// <summary>
        /// Set the time code attribute. Relative or absolute times are supported.
        /// </summary>
        /// <param name="lastTime">
        /// The last time.
        /// </param>
        /// <param name="timeString">
        /// The time string.
        /// </param>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <returns>
        /// New time code offset.
        /// </returns>
        private static double SetTimeFromString(double lastTime, string timeString, ref ShortcutEntry command)
        {
            // Returns the running offset for the next entry. Relative times are numbers scaled by
            // 1000 and added to lastTime: with lastTime 2000 and "1.5", TimeCode becomes 2000 +
            // 1.5 × 1000 = 3500, and 3500 is returned. An absolute time, marked by a leading @,
            // leaves TimeCode at 0 and returns lastTime unchanged, so it does not move the running
            // offset.
            var time = lastTime;
            timeString = timeString.Trim();
            // All three time fields are reset first, so nothing from an earlier value survives
            // whichever branch runs.
            command.TimeCode = 0;
            command.AbsDateTime = DateTime.MinValue;
            command.IsAbsTime = false;
            if (timeString.StartsWith("@"))
            {
                // TrimStart removes every leading @, not just one.
                timeString = timeString.TrimStart('@');
                command.IsAbsTime = true;

                // NoCurrentDateDefault gives a time-only string the date 1 January 0001 instead of
                // today. If parsing fails, IsAbsTime stays true while AbsDateTime stays MinValue.
                if (DateTime.TryParse(timeString, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out var dt))
                {
                    command.AbsDateTime = dt;
                }
            }
            else
            {
                var tmp = 0.0;
                // A string that does not parse, including an empty one, leaves tmp at 0, so
                // TimeCode equals lastTime. Parsing follows the current culture's number format.
                double.TryParse(timeString, out tmp);
                command.TimeCode = lastTime + (tmp * 1000);
                time = command.TimeCode;
            }

            return time;
        }

        /// <summary>
        /// Import an item.
        /// </summary>
        /// <param name="controller">
        /// Resulting controller item.
        /// </param>
        /// <param name="uniqueByName">
        /// Make item names unique.
        /// </param>
        /// <param name="forceSelection">
        /// Select the imported item.
        /// </param>
        private static void ImportItem(MacroController controller, bool uniqueByName, bool forceSelection = true)
        {
            // Only macros are merged, and only into a writable SelectedFolder; folders and other
            // element types are ignored here.
            if (SelectedFolder == null || SelectedFolder.IsReadOnly || controller.Type != ElementType.Macro)
            {
                return;
            }

            // An instance that is already in the folder is left untouched, so importing the same
            // object twice does nothing.
            if (!SelectedFolder.Children.Contains(controller))
            {
                if (uniqueByName)
                {
                    // Name matching: the first child with an equal name, compared ordinally and
                    // case-sensitively, is replaced. Its identifier, gestures and favorite state
                    // pass to the imported macro.
                    foreach (var child in SelectedFolder.Children)
                    {
                        if (child.Name == controller.Name)
                        {
                            controller.Identifier = child.Identifier;
                            controller.Gestures = child.Gestures;

                            // Gestures are copied into a separate list first because
                            // controller.Gestures was just assigned from child.Gestures and may be
                            // the very collection being added to below.
                            var gestures = new List<Gesture>();
                            foreach (var gesture in child.Gestures)
                            {
                                gestures.Add(gesture);
                            }

                            foreach (var gesture in gestures)
                            {
                                // Each gesture leaves the master Gestures list here. It is added
                                // back further down with the rest of the controller's gestures,
                                // now owned by the new macro.
                                Gestures.Remove(gesture);
                                gesture.Owner = controller;
                                if (!controller.Gestures.Contains(gesture))
                                {
                                    controller.Gestures.Add(gesture);
                                }
                            }

                            if (child.IsFavorite)
                            {
                                Favorites.Remove(child);
                                controller.IsFavorite = true;
                            }

                            // The matched child is removed and the loop exits at once, since the
                            // collection being enumerated has just changed; at most one existing
                            // entry is replaced.
                            SelectedFolder.Children.Remove(child);
                            break;
                        }
                    }
                }
                else
                {
                    // Identifier matching: the old entry's gestures are dropped from the master
                    // list rather than moved, so the imported macro keeps only the gestures it
                    // brought with it.
                    foreach (var child in SelectedFolder.Children)
                    {
                        if (child.Identifier == controller.Identifier)
                        {
                            var gestures = new List<Gesture>();
                            foreach (var gesture in child.Gestures)
                            {
                                gestures.Add(gesture);
                            }

                            foreach (var gesture in gestures)
                            {
                                Gestures.Remove(gesture);
                            }

                            if (child.IsFavorite)
                            {
                                Favorites.Remove(child);
                            }

                            // If either the old or the new entry was a favorite, the imported
                            // macro is marked as one.
                            if (child.IsFavorite || controller.IsFavorite)
                            {
                                controller.IsFavorite = true;
                            }

                            SelectedFolder.Children.Remove(child);
                            break;
                        }
                    }
                }

                // Add this controllers gestures to the master list.
                // Otherwise it will be lost on Save as it's added in the master list only on set_Gestures.
                foreach (var gesture in controller.Gestures)
                {
                    Gestures.Add(gesture); 
                }

                // Favorites receives the new controller in place of any entry removed above.
                if (controller.IsFavorite)
                {
                    Favorites.Add(controller);
                }

                // Selection happens before the controller joins the folder's children.
                if (forceSelection)
                {
                    ForceSelect(controller, true);
                }

                // The controller is appended at the end; ImportConfiguration sorts the folder once
                // all items are in.
                SelectedFolder.Children.Add(controller);
            }
        }

        /// <summary>
        /// Export a folder xml to a new or existing vml file.
        /// </summary>
        public static void ExportFolder()
        {
            // A missing or empty folder exports nothing, and the focus hand-back at the end is
            // skipped as well.
            if (SelectedFolder == null || SelectedFolder.Children.Count == 0)
            {
                return;
            }

            // The suggested file name is the folder name with invalid characters stripped, given
            // the default extension chosen below.
            var name = StripInvalidCharacters(SelectedFolder.Name);
            var sfd = new System.Windows.Forms.SaveFileDialog();

            sfd.Title = LocalizedString.GetStringResource("ExportMacroOparenSCparen");
            // Neither an overwrite prompt nor an existence check is used, so any name is accepted;
            // the .xdm, .json and .js writers delete an existing file at that path before writing.
            sfd.OverwritePrompt = false;
            sfd.CheckFileExists = false;

            var lastDir = SessionHandler.GetSessionHandler().GetAttribute("LastExportDir", "CommandEditor_Settings");
            if (string.IsNullOrEmpty(lastDir))
            {
                lastDir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Macros) + "Macros";
            }

            sfd.InitialDirectory = lastDir;

            // The ExportFileFormat values serve as 1-based positions in this filter string, so the
            // enum and the order Xdm, Xlsx, JSON, JavaScript must stay in step.
            if (_supportsExcel)
            {
                sfd.Filter = "XD Macros (*.xdm)|*.xdm" + "| Spreadsheet (*.xlsx)|*.xlsx" + "| JSON (*.json)|*.json" + "| JavaScript (*.js)|*.js";
                var lastFormat = SessionHandler.GetSessionHandler().GetAttribute("LastExportFormat", "CommandEditor_Settings");
                if (string.IsNullOrEmpty(lastFormat))
                {
                    lastFormat = "xdm";
                }

                if (string.Compare(lastFormat, "xdm", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Xdm;
                    sfd.DefaultExt = "xdm";
                }
                else if (string.Compare(lastFormat, "xlsx", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Xlsx;
                    sfd.DefaultExt = "xlsx";
                }
                else if (string.Compare(lastFormat, "json", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Json;
                    sfd.DefaultExt = "json";
                }
                else if (string.Compare(lastFormat, "js", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.JavaScript;
                    sfd.DefaultExt = "js";
                }
                else
                {
                    // An unrecognised stored format ends the export before the dialog is shown.
                    return;
                }
            }
            else
            {
                sfd.Filter = "XD Macros (.xdm)|*.xdm";
                sfd.DefaultExt = "xdm";
            }

            // ChangeExtension replaces whatever follows the last dot, so a folder named "a.b"
            // suggests "a.xdm".
            sfd.FileName = Path.ChangeExtension(name, sfd.DefaultExt);

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var dirName = Path.GetDirectoryName(sfd.FileName);
                SessionHandler.GetSessionHandler().SetAttribute("LastExportDir", dirName, "CommandEditor_Settings", true);

                // Each branch records its format as the next default. Without Excel support,
                // FilterIndex stays at its default of 1, the .xdm position.
                switch (sfd.FilterIndex)
                {
                    case (int)ExportFileFormat.Xdm:
                        // Create a new XML document with a version and header element.
                        var macroXml = new XElement("header", new XAttribute("type", "text"), new XAttribute("ver", "1.1"));

                        SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "xdm", "CommandEditor_Settings", true);

                        // Clone this folder so that we don't modify its locking and mac values.
                        var clone = SelectedFolder.Clone(false);
                        // The folder clone is made writable, enabled and typed as a plain Folder,
                        // so the file never carries the folder's lock or a special folder type.
                        if (clone != null)
                        {
                            clone.IsReadOnly = false;
                            clone.IsDisabled = false;
                            clone.Type = ElementType.Folder;

                            // The folder element becomes the parent of every child element, and
                            // the children are read from SelectedFolder itself rather than from
                            // the clone.
                            var element = clone.GetObjectData();
                            macroXml.Add(element);

                            foreach (var child in SelectedFolder.Children)
                            {
                                // Each child is cloned and unlocked, and a default gesture that
                                // has a value is reset to an empty keyboard gesture on the clone
                                // only.
                                var macroController = child.Clone(false);
                                macroController.IsReadOnly = false;
                                if (!string.IsNullOrEmpty(macroController.DefaultGesture.UserFriendlyValue))
                                {
                                    macroController.DefaultGesture.SetGesture(GestureType.Keyboard, string.Empty);
                                }

                                foreach (var macroChild in macroController.Children)
                                {
                                    macroChild.IsReadOnly = false;
                                }

                                // Children whose GetObjectData returns null are left out of the
                                // file.
                                var obj = macroController.GetObjectData();
                                if (obj != null)
                                {
                                    element.Add(obj);
                                }
                            }

                            // The directory is created if the chosen path does not exist yet.
                            if (!Directory.Exists(dirName))
                            {
                                Directory.CreateDirectory(dirName);
                            }

                            if (File.Exists(sfd.FileName))
                            {
                                File.Delete(sfd.FileName);
                            }

                            // XElement.ToString produces no XML declaration, so the file starts
                            // directly with the header element, written as UTF-8.
                            File.WriteAllText(sfd.FileName, macroXml.ToString(), Encoding.UTF8);
                        }

                        break;

                    case (int)ExportFileFormat.Xlsx:
                        SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "xlsx", "CommandEditor_Settings", true);
                        // The spreadsheet writer receives the folder's direct children themselves,
                        // not clones.
                        ExportXlsx(sfd.FileName, SelectedFolder.Children.ToList());
                        break;

                    case (int)ExportFileFormat.Json:
                        {
                            SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "json", "CommandEditor_Settings", true);
                            // GatherExportControllers fills one shared list through ref, called
                            // once for each child of the folder.
                            List<MacroController> macroControllers = new List<MacroController>();
                            foreach (var controller in SelectedFolder.Children)
                            {
                                GatherExportControllers(ref macroControllers, controller);
                            }

                            // The path is forced to end in .json; an empty file name falls back to
                            // Macros.json, a path relative to the working directory.
                            ExportJson(Path.ChangeExtension(string.IsNullOrEmpty(sfd.FileName) ? "Macros" : sfd.FileName, ".json"), macroControllers);
                        }
                        break;
                    
                    case (int)ExportFileFormat.JavaScript:
                        {
                            SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "js", "CommandEditor_Settings", true);
                            List<MacroController> macroControllers = new List<MacroController>();
                            foreach (var controller in SelectedFolder.Children)
                            {
                                GatherExportControllers(ref macroControllers, controller);
                            }

                            // Same as the JSON branch, but the collected controllers go into the
                            // script template with a .js extension.
                            ExportJavaScript(Path.ChangeExtension(string.IsNullOrEmpty(sfd.FileName) ? "Macros" : sfd.FileName, ".js"), macroControllers);
                        }

                        break;
                }
            }

            // Force focus to the main window - Fix for gestures state key not returning
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Same focus hand-back as after import; it runs whether or not the user saved.
                    var previousFocus = Keyboard.FocusedElement;
                    if (previousFocus != null)
                    {
                        previousFocus.Focusable = false;
                    }

                    Keyboard.Focus(System.Windows.Application.Current.MainWindow);
                    if (previousFocus != null)
                    {
                        previousFocus.Focusable = true;
                    }

                    System.Windows.Application.Current?.MainWindow?.Activate();
                });
        }

        /// <summary>
        /// Export a file from one or more selected shortcuts.
        /// </summary>
        public static void Export()
        {
            // Exports the current selection, and the first selected item's name suggests the file
            // name.
            if (SelectedItems.Count == 0)
            {
                return;
            }

            var name = StripInvalidCharacters(SelectedItems[0].Name);
            var sfd = new System.Windows.Forms.SaveFileDialog();

            sfd.Title = LocalizedString.GetStringResource("ExportMacroOparenSCparen");
            sfd.OverwritePrompt = false;
            sfd.CheckFileExists = false;

            var lastDir = SessionHandler.GetSessionHandler().GetAttribute("LastExportDir", "CommandEditor_Settings");
            if (string.IsNullOrEmpty(lastDir))
            {
                lastDir = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Macros) + "Macros";
            }

            sfd.InitialDirectory = lastDir;

            if (_supportsExcel)
            {
                sfd.Filter = "XD Macros (*.xdm)|*.xdm" + "| Spreadsheet (*.xlsx)|*.xlsx" + "| JSON (*.json)|*.json" + "| JavaScript (*.js)|*.js";
                var lastFormat = SessionHandler.GetSessionHandler().GetAttribute("LastExportFormat", "CommandEditor_Settings");
                if (string.IsNullOrEmpty(lastFormat))
                {
                    lastFormat = "xdm";
                }

                if (string.Compare(lastFormat, "xdm", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Xdm;
                    sfd.DefaultExt = "xdm";
                }
                else if (string.Compare(lastFormat, "xlsx", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Xlsx;
                    sfd.DefaultExt = "xlsx";
                }
                else if (string.Compare(lastFormat, "json", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.Json;
                    sfd.DefaultExt = "json";
                }
                else if (string.Compare(lastFormat, "js", true) == 0)
                {
                    sfd.FilterIndex = (int)ExportFileFormat.JavaScript;
                    sfd.DefaultExt = "js";
                }
                else
                {
                    return;
                }
            }
            else
            {
                sfd.Filter = "XD Macros (.xdm)|*.xdm";
                sfd.DefaultExt = "xdm";
            }

            sfd.FileName = Path.ChangeExtension(name, sfd.DefaultExt);

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var dirName = Path.GetDirectoryName(sfd.FileName);
                SessionHandler.GetSessionHandler().SetAttribute("LastExportDir", dirName, "CommandEditor_Settings", true);

                switch (sfd.FilterIndex)
                {
                    case (int)ExportFileFormat.Xdm:
                        SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "xdm", "CommandEditor_Settings", true);

                        // Create a new XML document with a version and header element.
                        var macroXml = new XElement("header", new XAttribute("type", "text"), new XAttribute("ver", "1.1"));
                        foreach (var selectedItem in SelectedItems)
                        {
                            // Clone this folder so that we don't modify its locking and mac values.
                            var clone = selectedItem.Clone(true);

                            // Each selected item is cloned with true and made writable. Session
                            // and search folders become plain folders, and every clone becomes a
                            // direct child of the header element.
                            clone.IsReadOnly = false;
                            if (clone.Type == ElementType.SessionFolder || clone.Type == ElementType.Search)
                            {
                                clone.Type = ElementType.Folder;
                            }

                            // As in ExportFolder, a default gesture that has a value is cleared on
                            // the clone only.
                            if (!string.IsNullOrEmpty(clone.DefaultGesture.UserFriendlyValue))
                            {
                                clone.DefaultGesture.SetGesture(GestureType.Keyboard, string.Empty);
                            }

                            foreach (var child in clone.Children)
                            {
                                child.IsReadOnly = false;
                            }

                            var element = clone.GetObjectData();
                            if (element != null)
                            {
                                macroXml.Add(element);
                            }
                        }

                        if (!Directory.Exists(dirName))
                        {
                            Directory.CreateDirectory(dirName);
                        }

                        if (File.Exists(sfd.FileName))
                        {
                            File.Delete(sfd.FileName);
                        }

                        File.WriteAllText(sfd.FileName, macroXml.ToString(), Encoding.UTF8);
                        break;

                    case (int)ExportFileFormat.Xlsx:
                        SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "xlsx", "CommandEditor_Settings", true);
                        // The spreadsheet writer receives the selected items themselves.
                        ExportXlsx(sfd.FileName, SelectedItems.ToList());
                        break;
                    case (int)ExportFileFormat.Json:
                        {
                            SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "json", "CommandEditor_Settings", true);
                            List<MacroController> macroControllers = new List<MacroController>();
                            // Each selected item, folder or macro, is passed to
                            // GatherExportControllers, which adds to the one list.
                            foreach (var controller in SelectedItems)
                            {
                                GatherExportControllers(ref macroControllers, controller);
                            }

                            ExportJson(Path.ChangeExtension(string.IsNullOrEmpty(sfd.FileName) ? "Macros" : sfd.FileName, ".json"), macroControllers);
                        }
                        break;

                    case (int)ExportFileFormat.JavaScript:
                        {
                            SessionHandler.GetSessionHandler().SetAttribute("LastExportFormat", "js", "CommandEditor_Settings", true);
                            List<MacroController> macroControllers = new List<MacroController>();
                            foreach (var controller in SelectedItems)
                            {
                                GatherExportControllers(ref macroControllers, controller);
                            }

                            ExportJavaScript(Path.ChangeExtension(string.IsNullOrEmpty(sfd.FileName) ? "Macros" : sfd.FileName, ".js"), macroControllers);
                        }

                        break;
                }
            }

            // Force focus to the main window - Fix for gestures state key not returning
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Same focus hand-back as in the other dialog methods, run whether or not the user
                // saved.
                var previousFocus = Keyboard.FocusedElement;
                if (previousFocus != null)
                {
                    previousFocus.Focusable = false;
                }

                Keyboard.Focus(System.Windows.Application.Current.MainWindow);
                if (previousFocus != null)
                {
                    previousFocus.Focusable = true;
                }

                System.Windows.Application.Current?.MainWindow?.Activate();
            });
        }

        /// <summary>
        /// Exports controller objects to JavaScript (.js) file.
        /// </summary>
        /// <param name="fileName">
        /// Filename and path of the JavaScript file.
        /// </param>
        /// <param name="controllers">
        /// Controllers to include in the script.
        /// </param>
        public static void ExportJavaScript(string fileName, List<MacroController> controllers)
        {
            // A null or empty path writes nothing.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Write JavaScript file
            dynamic data = GetJsonData(controllers);
            // GetJsonData runs outside the try, so its exceptions reach the caller instead of
            // becoming a notification.
            try
            {
                // The script template is read from the macros_export.js resource of this assembly
                // through a pack URI; if no stream comes back, nothing is written and no message
                // is shown.
                var resource = System.Windows.Application.GetResourceStream(new Uri(Path.Combine("pack://application:,,,/Components.UI.Macros;component/", "macros_export.js")))?.Stream;
                if (resource != null)
                {
                    using (var reader = new StreamReader(resource))
                    {
                        var script = reader.ReadToEnd();
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                        // Every {JSON} placeholder in the template is replaced with
                        // data.ToString(), the same text ExportJson writes to its file.
                        File.WriteAllText(fileName, script.Replace("{JSON}", data.ToString()));
                    }
                }
            }
            catch
            {
                // Any failure inside the try, whether reading the template, deleting or writing,
                // is reported as a notification and not rethrown.
                NotificationSystem.Instance.AddMessage("Failed to export one or more macros to JavaScript (.js) file");
            }
        }

        /// <summary>
        /// Exports controller objects to JSON (.json) file.
        /// </summary>
        /// <param name="fileName">
        /// Filename and path of the JSON file.
        /// </param>
        /// <param name="controllers">
        /// Controllers to include in JSON.
        /// </param>
        public static void ExportJson(string fileName, List<MacroController> controllers)
        {
            // A null or empty path writes nothing.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Write JSON file
            dynamic data = GetJsonData(controllers);
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                // The file content is exactly data.ToString(), with no template around it.
                File.WriteAllText(fileName, data.ToString());
            }
            catch
            {
                // Failures in deleting or writing are shown as a notification instead of being
                // thrown.
                NotificationSystem.Instance.AddMessage("Failed to export one or more macros to JSON (.json) file");
            }
        }
        #endregion
    }
}
