/*
 * Turns macro controllers into a JSON object or an .xlsx workbook, and creates, deletes, selects,
 * plays and stops items held in the manager's shared static state. GetJsonData and ExportXlsx only
 * read the controllers they are given; ExportXlsx writes one worksheet per controller, with
 * command rows and then footer rows of settings. The creation, deletion and reset methods change
 * SelectedFolder, SelectedItems, Controllers or Gestures, then refresh dependent state through
 * calls such as SortGestures, UpdateConflicts and UpdateTransportControls, and finally call
 * Save(false). Keyboard navigation methods do nothing while Control, Windows or Alt is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Macros.Controls;
using Components.UI.Shortcuts;
using Framework.UI.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NeoSmart.AsyncLock;
using System.IO;
using System.Data;
using System.Windows.Input;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Runtime.InteropServices;




namespace Components.UI.Macros
{
    public sealed partial class ConfigurationManager
    {
        #region Json Methods


        /// <summary>
        /// Returns a JSON object containing a list of all macros
        /// </summary>
        /// <param name="controllers"></param>
        /// <returns></returns>
        public static JObject GetJsonData(List<MacroController> controllers)
        {
            // Assigning properties through the dynamic JObject creates JSON properties, so the
            // result has the shape {"macros":[{"name":...,"commands":[...]}]}; an empty list gives
            // {"macros":[]}.
            dynamic jsonObject = new JObject();
            jsonObject.macros = new JArray();

            foreach (MacroController macro in controllers)
            {
                dynamic macroObject = new JObject();
                macroObject.name = macro.Name;
                macroObject.commands = new JArray();
                // Reset to zero for each macro and passed by ref, so each command's GetJsonObject
                // call sees whatever value the previous command in the same macro left there,
                // never a value from another macro.
                double shortcutTime = 0.0;

                foreach (ShortcutEntry command in macro.Commands)
                {
                    macroObject.commands.Add(command.GetJsonObject(ref shortcutTime));
                }

                jsonObject.macros.Add(macroObject);
            }

            return jsonObject;
        }



        #endregion





        #region Excel methods


        /// <summary>
        /// Exports the configurations to an excel spreadsheet (.xlsx) file
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="configList"></param>
        public static void ExportXlsx(string filepath, List<MacroController> configList)
        {
            // The bare catch covers every step of building and writing the workbook; any failure
            // becomes a single notification and nothing is rethrown, so the caller cannot tell
            // success from failure.
            try
            {
                // Create a spreadsheet document
                using (SpreadsheetDocument spreadSheet = SpreadsheetDocument.Create(filepath, SpreadsheetDocumentType.Workbook))
                {
                    // Create the workbook
                    WorkbookPart workbookPart = spreadSheet.AddWorkbookPart();
                    Workbook workbook1 = new Workbook();
                    // Declares the "r" prefix for the relationships namespace, which the Sheet
                    // elements' Id attributes use to point at their worksheet parts.
                    workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

                    // Add Sheets collection to the Workbook
                    Sheets sheets = new Sheets();

                    // Add new Sheet to Sheets collection for each worksheet, exported as a configuration
                    workbook1.Append(sheets);

                    // Add Workbook data to WorkbookPart
                    workbookPart.Workbook = workbook1;


                    // Holds the lower-cased names already given out in this workbook, so duplicate
                    // detection ignores case, as Excel sheet names do.
                    List<string> sheetNameList = new List<string>();
                    // Create a new sheet, named after the control's name for each collection
                    for (int i = 0; i < configList.Count; i++)
                    {
                        // One-based sheet number, also used to build the relationship id "rId{n}"
                        // that links the Sheet entry to its WorksheetPart.
                        uint sheetId = (uint)(i + 1);
                        MacroController targetMacroController = configList[i];


                        string sheetName = SafeSheetName(targetMacroController.Name);
                        string uniqueSheetName = sheetName;

                        //append number to sheet name, if removing dups
                      

                        int dupCheckNo = 2;
                        // Suffixes start at 2 again for each controller and count up until a free
                        // name is found. Example: three macros named "Test" become sheets "Test",
                        // "Test 2" and "Test 3". Names longer than 29 characters are cut to 29
                        // first, so a single-digit suffix such as " 2" keeps the name within 31
                        // characters.
                        while(sheetNameList.Contains(uniqueSheetName.ToLower()))
                        {
                            if(sheetName.Length > 29)
                            {
                                //Shorten
                                sheetName = sheetName.Remove(29);
                            }

                            uniqueSheetName = string.Format("{0} {1}", sheetName, dupCheckNo.ToString());
                            dupCheckNo++;
                        }

                        // Stores the final name in lower case so later controllers compare against
                        // it without regard to case.
                        sheetNameList.Add(uniqueSheetName.ToLower());

                        // Id must equal the id given to AddNewPart below, or the sheet entry would
                        // point at no worksheet part.
                        Sheet sheet = new Sheet()

                        {
                            Name = uniqueSheetName,
                            SheetId = sheetId,
                            Id = string.Format("rId{0}", sheetId)
                        };
                        sheets.Append(sheet);

                        // Add new Worksheet to WorkBookPart
                        WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>(string.Format("rId{0}", sheetId));
                        Worksheet worksheet = new Worksheet();
                        SheetData sheetData = new SheetData();

                        // Tracks the previous plain timecode within this sheet only; the
                        // absolute-time and relative-time branches never update it.
                        double lastRecordedTime = 0.0;

                        // Create Worksheet Content
                        for (int j = 0; j < targetMacroController.Commands.Count(); j++)
                        {
                            List<string> colData = new List<string>();

                            ShortcutEntry currentEntry = targetMacroController.Commands[j];

                            string commandTime = "";

                            // Each command's time is written in one of three formats: an absolute
                            // time in the current culture's long time pattern (so the text depends
                            // on the machine's culture), a relative TimeSpan in its default string
                            // form, or seconds elapsed since the previous plain timecode.
                            if(currentEntry.IsAbsTime)
                            {
                                // Absolute time
                                var ci = System.Globalization.CultureInfo.CurrentCulture;
                                if (currentEntry.AbsDateTime.Year == DateTime.MinValue.Year)
                                {
                                    commandTime = currentEntry.AbsDateTime.ToString(ci.DateTimeFormat.LongTimePattern);
                                }
                                else
                                {
                                    commandTime = currentEntry.AbsDateTime.ToString(ci.DateTimeFormat.LongTimePattern);
                                }

                            }
                            else if (currentEntry.IsRelativeTimeSpan)
                            {
                                // Relative time since the last event
                                commandTime = currentEntry.RelativeTimeSpan.ToString();
                            }
                            else
                            {
                                // Time since the last event
                                double timecode = Math.Max(0, currentEntry.TimeCode - lastRecordedTime);
                                // Example: timecodes 1500 and 4250 give 1.5 and 2.75. Negative
                                // differences are clamped to 0, but the smaller timecode still
                                // becomes the new reference.
                                lastRecordedTime = currentEntry.TimeCode;
                                // Divides by 1000, rounds to five decimals, and prints at least
                                // one decimal and at most five, so 0 is written as "0.0" and 2.75
                                // as "2.75".
                                commandTime = string.Format("{0:0.0####}", Math.Round(timecode / 1000.0, 5));
                            }

                            // Column layout: A holds the time, B the key, C the value, and each
                            // argument adds a key/value pair from column D onward.
                            colData.Add(commandTime);
                            colData.Add(currentEntry.Key ?? "");
                            colData.Add(currentEntry.Value ?? "");

                            //Add arguements to the list if they are present
                            foreach (var command in currentEntry.EntryCollection)
                            {
                                colData.Add(command.Key ?? "");
                                colData.Add(command.Value ?? "");
                            }

                            


                            // Row indexes are one-based and there is no header row, so command j
                            // goes to sheet row j + 1.
                            sheetData.Append(CreateContentRow(j + 1, colData));
                        }

                        //insert empty break line
                        var rowBreakLine = new List<string>();

                        // SheetData holds only the command rows at this point. Example: with 3
                        // commands, the blank separator goes to row 4, and the footer rows start
                        // at row 5.
                        int footerRowCount = sheetData.Count() + 1;
                        rowBreakLine = new List<string>();
                        rowBreakLine.Add("");
                        sheetData.Append(CreateContentRow(footerRowCount, rowBreakLine));

                        footerRowCount++;


                        // The playspeed row is left out when Playspeed is NaN. A value of -1 is
                        // written as "snapshot"; any other value is written with two decimals and
                        // a literal percent sign, so 100 becomes "100.00%".
                        if (!double.IsNaN(targetMacroController.Playspeed))
                        {
                            var rowPlaySpeed = new List<string>();
                            rowPlaySpeed.Add("playspeed");
                            if (targetMacroController.Playspeed == -1)
                            {
                                rowPlaySpeed.Add("snapshot");
                            }
                            else
                            {
                                rowPlaySpeed.Add(string.Format("{0:0.#0}%", targetMacroController.Playspeed));
                            }

                            
                            sheetData.Append(CreateContentRow(footerRowCount, rowPlaySpeed));

                            footerRowCount++;
                        }




                        // The looped, disabled and favorite rows are always written, each as the
                        // text "true" or "false" in column B.
                        var rowLooped = new List<string>();
                        rowLooped.Add("looped");
                        rowLooped.Add(targetMacroController.IsLooped ? "true" : "false");
                        sheetData.Append(CreateContentRow(footerRowCount, rowLooped));

                        
                        footerRowCount++;



                        var rowDisabled = new List<string>();
                        rowDisabled.Add("disabled");
                        rowDisabled.Add(targetMacroController.IsDisabled ? "true" : "false");
                        sheetData.Append(CreateContentRow(footerRowCount, rowDisabled));

                        
                        footerRowCount++;

                        var rowFavorite = new List<string>();
                        rowFavorite.Add("favorite");
                        rowFavorite.Add(targetMacroController.IsFavorite ? "true" : "false");
                        sheetData.Append(CreateContentRow(footerRowCount, rowFavorite));



                        footerRowCount++;


                        // One trigger row is written for each gesture with a non-empty Value. The
                        // index is the gesture's one-based position in the full Gestures list, so
                        // it counts skipped empty gestures too. For example, if only the second
                        // gesture is set, its row shows 2.
                        foreach (Gesture gesture in targetMacroController.Gestures)
                        {
                            if (!string.IsNullOrEmpty(gesture.Value))
                            {
                                var rowTriggerMeta = new List<string>();
                                rowTriggerMeta.Add("trigger");
                                int gesture_index = targetMacroController.Gestures.IndexOf(gesture) + 1;
                                rowTriggerMeta.Add(gesture_index.ToString());
                                rowTriggerMeta.Add(gesture.Type.ToString());
                                rowTriggerMeta.Add(gesture.Value.ToString());

                                
                                sheetData.Append(CreateContentRow(footerRowCount, rowTriggerMeta));

                                footerRowCount++;
                            }
                        }

                        // The rows are attached to the worksheet, and the worksheet to its part,
                        // only after every row for this controller has been built.
                        worksheet.Append(sheetData);
                        worksheetPart.Worksheet = worksheet;
                    }
                }

                

                
            }
            catch
            {
                NotificationSystem.Instance.AddMessage("Failed to export one or more macros to spreadsheet (.xlsx) file");
            }
        }

        /// <summary>
        /// Always builds exactly MAX_COLUMNS cells. Missing values are padded with empty strings,
        /// and values past MAX_COLUMNS are dropped. Cells use inline strings, so no shared string
        /// table part is needed.
        /// </summary>
        private static Row CreateContentRow(int rowIndex, List<string> data)
        {
            Row contentRow = new Row()
            {
                RowIndex = (uint)rowIndex
            };

            for (int j = 0; j < MAX_COLUMNS; j++)
            {
                string valueContents = string.Empty;
                if (j < data.Count)
                {
                    valueContents = data[j];
                }

                // Column letters come from 'A' plus the offset, which gives single letters only.
                // Example: rowIndex 5 and j = 2 give reference "C5".
                char column = Convert.ToChar(Convert.ToInt32('A') + j);
                string cellReference = column.ToString() + rowIndex.ToString();

                Cell contentCell = new Cell()
                {
                    CellReference = cellReference, // Column reference
                    DataType = CellValues.InlineString, // Cell data type
                    InlineString = new InlineString()
                    {
                        Text = new Text() { Text = valueContents ?? "" } // Text value
                    }
                };

                contentRow.Append(contentCell);
            }

            return contentRow;
        }

        /// <summary>
        /// Cleans the sheet name
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        private static string SafeSheetName(string sheetName)
        {
            // Removes the seven characters Excel forbids in sheet names. Example: "Intro [v2]/A"
            // becomes "Intro v2A".
            char[] invalidSheetChars = { '[', ']', '*', '?', ':', '/', '\\' };
            if (!string.IsNullOrWhiteSpace(sheetName))
            {
                foreach (var invalidChar in invalidSheetChars)
                {
                    string c = new string(invalidChar, 1);
                    if (sheetName.Contains(invalidChar))
                    {
                        sheetName = sheetName.Replace(c, "");
                    }
                }
            }

            // Covers null, blank input, and names made only of forbidden characters, such as "[]",
            // which are empty after stripping.
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheetName = "Untitled Macro";
            }

            // Excel limits sheet names to 31 characters, so longer names are cut at that length
            // before the duplicate check runs.
            if (sheetName.Length > 31)
            {
                sheetName = sheetName.Remove(31);
            }


            return sheetName;

        }

        /// <summary>
        /// Returns the filename with invalid characters removed
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string StripInvalidCharacters(string fileName)
        {
            // Removes every character the platform reports as invalid in file names; a null
            // fileName throws at the Contains call. Example on Windows: "a:b?.xlsx" becomes
            // "ab.xlsx".
            var invalidChars = Path.GetInvalidFileNameChars();

            foreach (var invalidChar in invalidChars)
            {
                string c = new string(invalidChar, 1);
                if (fileName.Contains(invalidChar))
                {
                    fileName = fileName.Replace(c, "");
                }
            }

            return fileName;
        }

        /// <summary>
        /// Recursively gather all exportable macros and add them to a list
        /// </summary>
        /// <param name="controllerList"></param>
        /// <param name="controller"></param>
        private static void GatherExportControllers(ref List<MacroController> controllerList, MacroController controller)
        {
            // Check that the selected controller is a macro and not another folder type

            if (controller.Type == ElementType.SessionFolder || controller.Type == ElementType.None)
            {
                // Controllers of type SessionFolder or None are treated as containers and recursed
                // into in child order. Every other type, including Folder, is added to the list as
                // it stands.
                foreach (MacroController child in controller.Children)
                {
                    GatherExportControllers(ref controllerList, child);
                }
            }
            else
            {
                controllerList.Add(controller);
            }

        }

        #endregion


        #region Sorting on initialisation

 

        /// <summary>
        /// Resets all four gestures of each Macro-type child of the selected folder. The sort,
        /// conflict update, transport refresh and save run even when no folder is selected.
        /// </summary>
        public static void ResetShortcuts()
        {
            if (SelectedFolder != null &&  SelectedFolder.Children.Count > 0)
            {
                foreach (MacroController item in SelectedFolder.Children)
                {
                    if (item.Type == ElementType.Macro)
                    {
                        item.ResetPrimaryGesture();
                        item.ResetSecondaryGesture();
                        item.ResetAlternateGesture();
                        item.ResetSecondAlternateGesture();
                    }
                }
            }

            SortGestures();
            UpdateConflicts();
            UpdateTransportControls();
            Save(false);
        }

        #endregion Sorting

        #region Methods


        /// <summary>
        /// Creates a new macro and displays it to the selected macro manager. If no
        /// folder is selected, this method does nothing.
        /// </summary>
        /// <param name="name">The name of the new macro</param>
        public static void CreateNewMacro(string name="Untitled Macro")
        {
            // Only a child of the selected folder can be created; with no folder selected, nothing
            // changes and nothing is saved.
            if (SelectedFolder != null)
            {
                // Create the new macro object
                MacroController item = new MacroController()
                {
                    Name = name,
                    Type = ElementType.Macro,
                    Playspeed = 100.0,
                    IsParented = true
                };

                // Copies the folder's disabled state at creation time, so a macro created in a
                // disabled folder starts out marked as parent-disabled.
                item.IsParentDisabled = SelectedFolder.IsDisabled;

                // All four gesture objects of the new macro are added to the shared Gestures
                // collection alongside those of existing macros.
                Gestures.Add(item.PrimaryGesture);
                Gestures.Add(item.SecondaryGesture);
                Gestures.Add(item.AlternateGesture);
                Gestures.Add(item.SecondAlternateGesture);

                SelectedFolder.Children.Add(item);
                Select(item, true);
                item.SelectAndEdit();
                UpdateTransportControls();
                Save(false);
            }
        }

        /// <summary>
        /// Appends to the top-level Controllers and then re-sorts by name, so a new folder takes
        /// its alphabetical place instead of staying at the end.
        /// </summary>
        private static void AddToControllersAndSort(MacroController item)
        {
            Controllers.Add(item);
            SortControllerCollectionByName(Controllers);
            
        }

        /// <summary>
        /// Besides adding the item, copies the session folder's disabled state to it and expands
        /// the folder if it is collapsed.
        /// </summary>
        private static void AddItemToSessionFolder(MacroController item)
        {
            SessionFolder.Children.Add(item);
            item.IsParentDisabled = SessionFolder.IsDisabled;
            if (!SessionFolder.IsExpanded)
            {
                SessionFolder.Expand();
            }
            
        }

       

        /// <summary>
        /// Clears all selections
        /// </summary>
        public static void ClearSelections()
        {
            // The selected folder is not visually unselected, but it is still removed from
            // SelectedItems by the Clear below.
            foreach (MacroController item in SelectedItems)
            {
                if (item != SelectedFolder)
                {
                    item.Unselect();
                }
            }

            SelectedItems.Clear();

        }

        /// <summary>
        /// Plays a macro, based on its ID.
        /// </summary>
        /// <param name="id">The Controller ID.</param>
        public static void PlayByID(Guid id)
        {
            PlayByID(id, null, false);
        }

        /// <summary>
        /// Plays a macro, based on its ID.
        /// </summary>
        /// <param name="id">The Controller ID.</param>
        /// <param name="entries">The Argument List to be included.</param>
        /// <param name="isLogged">Determines whether or not the macro play event is logged</param>
        public static void PlayByID(Guid id, List<ShortcutArg> entries, bool isLogged = false)
        {
            // An unknown id does nothing. A null argument list uses the Play overload without
            // arguments. The transport controls are refreshed only when the played controller is
            // selected.
            MacroController controller = Find(id);
            if (controller != null)
            {
                if(entries != null)
                {
                    controller.Play("macros", entries, isLogged);
                }
                else
                {
                    controller.Play("macros", isLogged);
                }

                if (controller.IsSelected)
                {
                    UpdateTransportControls();
                }
            }
        }

        /// <summary>
        /// Stops a macro, based on its ID.
        /// </summary>
        /// <param name="id">The Controller ID.</param>
        public static void StopByID(Guid id)
        {
            // Same lookup rules as PlayByID: an unknown id is ignored, and the transport controls
            // refresh only for a selected controller.
            MacroController controller = Find(id);
            if (controller != null)
            {
                controller.Stop();

                if (controller.IsSelected)
                {
                    UpdateTransportControls();
                }
            }
        }

        /// <summary>
        /// Creates a new folder, adds it to the sorted controllers and selects it.
        /// </summary>
        /// <param name="name">The name of the new folder</param>
        public static void CreateNewFolder(string name="Untitled Folder")
        {
            // Create the new folder object

            MacroController item = new MacroController()
            {
                Name = name,
                Type = ElementType.Folder,
                IsReadOnly = false
            };

            // IsReadOnly is false, so DeleteSelections can remove this folder later; it is added
            // to the sorted top-level list and then selected.
            AddToControllersAndSort(item);
            SelectFolder(item, true);
            item.SelectAndEdit();
            UpdateTransportControls();
            Save(false);
        }

        /// <summary>
        /// Deletes the selected items, ignoring the multiselection. This method should be
        /// used by the context menu or toolbar.
        /// </summary>
        public static void DeleteSelections(Window owner)
        {

            // With nothing selected, the request falls through to folder deletion.
            if (SelectedItems.Count == 0)
            {
                // Try the legacy method
                DeleteSelectedFolder(owner);
                return;
            }

            // Requires a selected folder whose type is not None; otherwise nothing is deleted and
            // focus is not forced.
            if (SelectedFolder != null && SelectedFolder.Type != ElementType.None)
            {

                string title = "Delete Macro(s)";
                string message = "Are you sure you want to delete the selected item ?";

                if (SelectedItems.Count > 1) { message = "Are you sure you want to delete the selected items ?"; }

                // Collects the names of managers that use any selected item and appends them to
                // the confirmation text, one per line, with singular or plural wording chosen from
                // the selection count.
                var managerList = GetManagerWhichContainController(new List<MacroController>(SelectedItems));

                if(managerList.Count > 0)
                {
                    message += "\r\n\r\n";
                    if (SelectedItems.Count > 1)
                    {
                        message += "Macros have been detected being used elsewhere in the system.\r\n\r\n";
                    }
                    else
                    {
                        message += "The Selected Macro has been detected being used elsewhere in the system.\r\n\r\n";
                    }


                    foreach(var managerName in managerList)
                    {
                        message += managerName + "\r\n";
                    }
                }


                ConfirmationDialog dialog = CreateDeleteDialog(title, message);
                dialog.Owner = owner;
                if (dialog.ShowDialog() == true)
                {
                    // Conflicts are reset before removal and recomputed after it, so conflict
                    // state never refers to deleted items.
                    ResetConflicts();


                    // Walks the selection from last to first. Every item goes through DeleteMacro,
                    // but read-only items stay in the folder and are not deleted.
                    for (int i = SelectedItems.Count - 1; i >= 0; i--)
                    {
                        MacroController item = SelectedItems[i];

                        //Remove from Processors
                        DeleteMacro(item);

                        // Check that this is not the session folder
                        if (!item.IsReadOnly)
                        {
                            // Delete the item object
                            SelectedFolder.Children.Remove(item);
                            item.Delete();
                        }
                    }

                    ClearSelections();
                    SortGestures();
                    UpdateConflicts();
                    UpdateTransportControls();
                    Save(false);



                }

                // Runs whether the dialog was confirmed or cancelled.
                ForceWindowFocus();
            
            }

        }

        public static void DeleteSelectedFolder(Window owner)
        {
            if (SelectedFolder != null && SelectedFolder != null && SelectedFolder.Type != ElementType.None)
            {

                string dialogTitle = "Delete Folder";

                string name = SelectedFolder.Name;
                int childCount = SelectedFolder.Children.Count;
                string dialogMessage = string.Format("Are you sure you want to delete \"{0}\" ?", SelectedFolder.Name);


                // Looks for usages among all children of the folder, but the names are added to
                // the message only in the session-folder branch or when the folder has children.
                var managerList = GetManagerWhichContainController(new List<MacroController>(SelectedFolder.Children));


                // A session folder gets different wording, stating that only its macros can be
                // deleted. The actual removal is left to DeleteFolder.
                if (SelectedFolder.Type == ElementType.SessionFolder)
                {
                    dialogTitle = "Delete Macro(s)";
                    dialogMessage = string.Format("Only the macro(s) contained within \"{0}\" can be deleted. Do you want to continue?", name);

                    if (managerList.Count > 0)
                    {
                        dialogMessage += "\r\n\r\nMacros have been detected being used elsewhere in the system.\r\n\r\n";
                        foreach (var resource in managerList)
                        {
                            dialogMessage += resource + "\r\n";
                        }
                    }
                }
                else if (childCount > 0)
                {
                    // Example: a folder "Intro" with 3 children shows "Deleting "Intro" will also
                    // delete 3 macro(s). Do you want to continue?".
                    dialogMessage = string.Format("Deleting \"{0}\" will also delete {1} macro(s). Do you want to continue?", name, childCount);



                    if (managerList.Count > 0)
                    {
                        dialogMessage += "\r\n\r\n";

                        if(childCount == 1)
                        {
                            dialogMessage += "The Selected Macro has been detected being used elsewhere in the system.\r\n\r\n";
                        }
                        else
                        {
                            dialogMessage += "Macros have been detected being used elsewhere in the system.\r\n\r\n";
                        }


                        foreach (var resource in managerList)
                        {
                            dialogMessage += resource + "\r\n";
                        }
                    }

                }


                ConfirmationDialog dialog = CreateDeleteDialog(dialogTitle, dialogMessage);
                dialog.Owner = owner;
                if(dialog.ShowDialog() == true)
                {
                    DeleteFolder(SelectedFolder);
                }

                ForceWindowFocus();
            }
        }

        /// <summary>
        /// Selects all items in the selected macro manager.
        /// </summary>
        public static void SelectAll()
        {
            // Does nothing when there are no controllers or the selected folder is empty.
            // Otherwise it clears the selection and then selects every child in order.
            if (Controllers.Count == 0) return;

            if (SelectedFolder != null &&  SelectedFolder.Children.Count > 0)
            {
                // Clear all selections
                ClearSelections();

                // Loop through every item.
                foreach (MacroController item in SelectedFolder.Children)
                {
                    item.Select();
                    SelectedItems.Add(item);
                }

                // Remember the first item as the last selected item
                LastSelectedItem = SelectedFolder.Children.First();

                // Scroll to the last item.
                if (ScrollRequest != null)
                {
                    // The target index is passed as the sender argument, cast to double. Example:
                    // with 5 children the handler receives 4.0.
                    ScrollRequest((double)(SelectedFolder.Children.Count - 1), EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Selects the first item if a macro is selected.
        /// </summary>
        public static void SelectFirstItem()
        {
            // Does nothing while Control, Windows or Alt is held; Select is called with false.
            if (Controllers.Count == 0 || Keyboard.Modifiers.HasFlag(ModifierKeys.Control)
                || Keyboard.Modifiers.HasFlag(ModifierKeys.Windows) || Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            if (SelectedFolder != null && SelectedFolder.Children.Count > 0)
            {
                Select(SelectedFolder.Children.First(), false);
            }
        }

        /// <summary>
        /// Selects the last item if a macro is selected.
        /// </summary>
        public static void SelectLastItem()
        {
            // Same modifier guard as SelectFirstItem, but selects the folder's last child.
            if (Controllers.Count == 0 || Keyboard.Modifiers.HasFlag(ModifierKeys.Control)
                || Keyboard.Modifiers.HasFlag(ModifierKeys.Windows) || Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            if (SelectedFolder != null && SelectedFolder.Children.Count > 0)
            {
                Select(SelectedFolder.Children.Last(), false);
            }
        }

        /// <summary>
        /// Selects the next item if a macro is selected.
        /// </summary>
        public static void SelectNextItem()
        {
            if (Controllers.Count == 0 || Keyboard.Modifiers.HasFlag(ModifierKeys.Control)
                || Keyboard.Modifiers.HasFlag(ModifierKeys.Windows) || Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            // Starts from LastSelectedItem unless the last entry in SelectedItems is a different
            // item, in which case that entry is used. This is the case after SelectAll, for
            // example.
            MacroController currentMacro = LastSelectedItem;

            if (SelectedItems.Count > 0 && SelectedItems.Last() != LastSelectedItem)
            {
                currentMacro = SelectedItems.Last();
            }

            // Get the current index and add 1
            if (currentMacro != null)
            {
                // Example: a current item at index 2 requests index 3. A null result at the end,
                // or an item that is not a Macro, leaves the selection unchanged.
                MacroController nextSelection = GetItemAtIndex(GetIndexOfItem(currentMacro) + 1);
                if (nextSelection != null && nextSelection.Type == ElementType.Macro)
                {
                    // Select the item
                    Select(nextSelection, false);
                }
            }
        }

        #endregion
    }
}
