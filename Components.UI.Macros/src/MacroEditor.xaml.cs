/*
 * Shows a controller's shortcut commands as rows of a 21-column string DataTable in a grid and
 * writes edits back to the controller. When the window loads or is shown, the table is filled from
 * Controller.Commands, and each absolute TimeCode becomes a per-row delay. UpdateCommandsFromData
 * reverses this by adding the delays back up into absolute times. Apply copies the rebuilt
 * commands into Controller.Reference, and into OriginalCommands for OK; Cancel restores Reference
 * from OriginalCommands and hides the window. Undo and redo keep string snapshots of every row,
 * and the itemsSerializing flag marks the times the editor rewrites the table or command list
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Framework.UI;

using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;

namespace Components.UI.Macros
{
    public partial class MacroEditor : Window
    {
        /// <summary>
        /// Set while this class rewrites the table or the command list itself.
        /// OnCommandsCollectionChanged and OnDataGridTargetUpdated skip their work while it is
        /// true, and Undo and Redo refuse to start.
        /// </summary>
        bool itemsSerializing = false;
        /// <summary>
        /// Set only by OnOKButtonClicked, for one Apply pass that also replaces OriginalCommands;
        /// Apply resets it to false at the end.
        /// </summary>
        bool UpdateOriginals = false;
        /// <summary>
        /// The row item that was current when a cell edit ended; OnDataGridTargetUpdated waits for
        /// a binding update on that same item before taking an undo snapshot.
        /// </summary>
        object currentEditCell;

        /// <summary>
        /// Backing table of the grid, created in CreateDataTable; it stays null until the window
        /// has loaded, which is why several handlers check it first.
        /// </summary>
        DataTable ItemSource;
        MacroEditorController Controller;
        public MacroEditor() : this(new MacroEditorController()) {}
        /// <summary>
        /// Exposes the recording state as a dependency property so XAML can bind to it; the record,
        /// stop, apply and cancel handlers keep it in step with the transport.
        /// </summary>
        public static readonly DependencyProperty IsRecordingPropProperty = DependencyProperty.Register (
           "IsRecordingProp", typeof(bool), typeof(MacroEditor), new PropertyMetadata(false));
        public bool IsRecordingProp
        {
            get => (bool)GetValue(IsRecordingPropProperty);
            set => SetValue(IsRecordingPropProperty, value);
        }
        /// <summary>
        /// Each entry is a full snapshot, one list of cell strings per table row. After SaveUndo
        /// the top of undoStack matches the table, so Undo needs at least two entries to have an
        /// earlier state to go back to.
        /// </summary>
        Stack<List<List<string>>> undoStack = new Stack<List<List<string>>>();
        Stack<List<List<string>>> redoStack = new Stack<List<List<string>>>();
        /// <summary>
        /// In the designer no controller is attached and no Loaded handler is wired, so only the
        /// XAML is initialized.
        /// </summary>
        public MacroEditor(MacroEditorController controller)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
                Controller = controller;
                DataContext = controller;
            }
            InitializeComponent();
        }
        
        void CreateDataTable()
        {
            //only create it once.
            if (MacroDataGrid.ItemsSource is not null)
               return;
            // Three fixed columns plus nine Key/Value pairs give 3 + 2 × 9 = 21 columns.
            // UpdateCommandsFromData and GetDataRowFromItem index into this layout by position.
            int numberEntriesMax = 9;
            ItemSource = new DataTable();
            ItemSource.DefaultView.AllowEdit = true;
            ItemSource.DefaultView.AllowNew = true;
            ItemSource.DefaultView.AllowDelete = true;
            // Columns added by name alone get the string type, so every cell holds either a string
            // or DBNull.
            ItemSource.Columns.Add("Delay (Frames)");
            ItemSource.Columns.Add("Shortcut");
            ItemSource.Columns.Add("Value");
            for (int i = 0; i < numberEntriesMax; i++)
            {
                ItemSource.Columns.Add($"Key {i}");
                ItemSource.Columns.Add($"Value {i}");
            }
            // Fills the rows from Controller.Commands and starts the undo history before the grid
            // is bound to the view.
            ResetDataGrid();
            MacroDataGrid.ItemsSource = ItemSource.DefaultView;
            MacroDataGrid.RowEditEnding += OnDataGridRowEditEnding;            
        }

        #region Undo/Redo handling

        /// <summary>
        /// Snapshots every row as strings, where null, DBNull and non-string values become empty
        /// strings, and pushes the result. Any new snapshot discards the redo history, because redo
        /// only applies straight after an undo.
        /// </summary>
        void SaveUndo()
        {            
            redoStack = new Stack<List<List<string>>>();
            var currentList = new List<List<string>>();
            foreach (DataRow dataRow in ItemSource.Rows)
            {
                var list = new List<string>();
                foreach (var item in dataRow.ItemArray)
                {                    
                    if(item is null || item.GetType() == typeof(DBNull))
                        list.Add(string.Empty);
                    else if(item.GetType() == typeof(string))
                    {
                        string str = item as string;
                        if (string.IsNullOrEmpty(str))
                        {
                            list.Add(string.Empty);
                            continue;
                        }
                        list.Add(str);
                    }
                    else
                        list.Add(string.Empty);
                }
                currentList.Add(list);
            }
            undoStack.Push(currentList);
        }

        /// <summary>
        /// Moves the current snapshot to the redo stack and restores the one beneath it. The bottom
        /// snapshot, taken by ResetDataGrid, is not popped here. Example: with snapshots A (load),
        /// B and C, Undo shows B and leaves C on redo.
        /// </summary>
        void Undo()
        {
            if (itemsSerializing || undoStack.Count < 2)
                return;
            itemsSerializing = true;
            redoStack.Push(undoStack.Pop());
            UpdateGridFromList(undoStack.Peek());
            CompleteOperation();
        }

        /// <summary>
        /// Restores the latest undone snapshot and pushes it back as the current one, so a
        /// following Undo returns to the state before it.
        /// </summary>
        void Redo()
        {
            if (itemsSerializing || redoStack.Count < 1)
                return;
            itemsSerializing = true;
            var currentList = redoStack.Pop();
            UpdateGridFromList(currentList);
            undoStack.Push(currentList);
            CompleteOperation();
        }
        /// <summary>
        /// Resizes the table to the snapshot's row count, appending or trimming at the end, then
        /// writes each cell string back by position.
        /// </summary>
        void UpdateGridFromList(List<List<string>> currentList)
        {
            while (ItemSource.Rows.Count < currentList.Count)
                ItemSource.Rows.Add(new object[] { ItemSource.NewRow(), 1 });
            while (ItemSource.Rows.Count > currentList.Count)
                ItemSource.Rows.RemoveAt(ItemSource.Rows.Count - 1);
            for(int index = 0; index < currentList.Count; index++)
            {
                List<string> strList = currentList[index];
                DataRow row = ItemSource.Rows[index];
                // A row whose width differs from the snapshot ends the restore at this row,
                // leaving earlier rows written, and clears itemsSerializing.
                if (row.ItemArray.Length != strList.Count)
                {
                    if (ItemSource.Rows.Count == 0)
                        ItemSource.Rows.InsertAt(ItemSource.NewRow(), 1);
                    itemsSerializing = false;
                    return;
                }
                for (int idx = 0; idx < row.ItemArray.Length; idx++)
                {
                    row[idx] = strList[idx];
                }
            }
            // An empty snapshot still leaves one blank row to type into; InsertAt with a position
            // past the end appends the row.
            if (ItemSource.Rows.Count == 0)
                ItemSource.Rows.InsertAt(ItemSource.NewRow(), 1);
        }

        /// <summary>
        /// Clears the busy flag, enables Apply and rebuilds Controller.Commands from the restored
        /// table, so the command list matches what the grid shows.
        /// </summary>
        void CompleteOperation()
        {
            itemsSerializing = false;
            Controller.IsApplyEnabled = true;
            UpdateCommandsFromData();
        }
        #endregion

        #region Command list / data source handling
        /// <summary>
        /// Reloads the table from Controller.Commands and starts a fresh undo history whose only
        /// snapshot is the loaded state.
        /// </summary>
        void ResetDataGrid()
        {
            itemsSerializing = true;
            undoStack = new Stack<List<List<string>>>();
            redoStack = new Stack<List<List<string>>>();

            double lastFrame = 0;
            ItemSource.Rows.Clear();
            foreach (var command in Controller.Commands)
            {
                // Loading stops at the first command without a key, and commands after it are not
                // shown.
                if (string.IsNullOrEmpty(command.Key))
                    break;

                DataRow row = GetDataRowFromItem(command, lastFrame);
                ItemSource.Rows.Add(row);
                // Each row's delay is measured from the previous command's absolute time. Example:
                // times 2, 5 and 9 give delays 2, 3 and 4.
                lastFrame = Math.Abs(command.TimeCode);                
            }
            // An empty command list still gives one blank row for editing.
            if(ItemSource.Rows.Count == 0)
                ItemSource.Rows.Add(ItemSource.NewRow());

            itemsSerializing = false;
            SaveUndo();
        }

        /// <summary>
        /// Returns the largest TimeCode, or 0 when the list is empty or every TimeCode is negative,
        /// because the search starts at 0.
        /// </summary>
        double GetTotalTime()
        {
            double total = 0.0;
            for (int i = Controller.Commands.Count - 1; i >= 0; i--)
            {
                ShortcutEntry command = Controller.Commands[i];
                if (command.TimeCode > total)
                {
                    total = command.TimeCode;
                }

            }
            return total;
        }
        /// <summary>
        /// Rebuilds Controller.Commands from the table by adding up the delays. Example: delays 5,
        /// empty and 2.5 give TimeCodes 5, 5 and 7.5. A row with an empty Shortcut adds no command,
        /// but its delay still moves lastTime on for later rows.
        /// </summary>
        void UpdateCommandsFromData()
        {
            // The clear and the adds below raise CollectionChanged; this flag makes
            // OnCommandsCollectionChanged ignore them, so the grid is not rebuilt from its own
            // output.
            itemsSerializing = true;
            Controller.Commands.Clear();
            double lastTime = 0.0;
            for (int row = 0; row < ItemSource.Rows.Count; row++)
            {
                double frames = 0.0;
                int index = 0;
                object[] arr = ItemSource.Rows[row].ItemArray;
                var command = new ShortcutEntry();
                //add to last time
                FixedConvert.ToDoubleTry(arr[index] is not null && arr[index].GetType() != typeof(DBNull) ? arr[index].ToString() : "0", out frames);
                command.TimeCode = frames + lastTime;
                lastTime = command.TimeCode;

                index ++;
                // Shortcut and argument keys are trimmed, while values are kept as typed,
                // including multi-line text entered with Shift+Enter.
                command.Key = arr[index] is not null && arr[index].GetType() != typeof(DBNull) ? arr[index].ToString().Trim() : string.Empty;
                index ++;
                if (!string.IsNullOrEmpty(command.Key))
                {
                    command.Value = arr[index] is not null && arr[index].GetType() != typeof(DBNull) ? arr[index].ToString() : string.Empty;
                    index ++;
                    // The arr.Length-2 bound matches the one in GetDataRowFromItem. With 21
                    // columns, index runs 3, 5, …, 17, so both methods use the same pairs. Pairs
                    // with empty keys are still added as arguments.
                    for (; index < arr.Length-2; index += 2)
                    {
                        string key = arr[index] is not null && arr[index].GetType() != typeof(DBNull) ? arr[index].ToString().Trim() : string.Empty;
                        string val = arr[index+1] is not null && arr[index+1].GetType() != typeof(DBNull) ? arr[index+1].ToString() : string.Empty;
                        command.EntryCollection.Add(new ShortcutArg(key, val));
                    }
                    Controller.Commands.Add(command);
                }
            }
            itemsSerializing = false;
        }

        /// <summary>
        /// Builds an unattached row for one command. The delay is |TimeCode| minus lastTime,
        /// clamped at 0 and rounded to two places away from zero, and left empty when the
        /// difference is exactly 0. Example: TimeCode 7.456 after 5 gives "2.46".
        /// </summary>
        DataRow GetDataRowFromItem(ShortcutEntry command, double lastTime)
        {
            int i = 0;
            string val = "invalid shortcut";
            DataRow rw = ItemSource.NewRow();
            string strtime = string.Empty;
            double difference = Math.Abs(command.TimeCode) - lastTime;
            if (difference != 0)
            {
                difference = difference <= 0.0 ? 0.0 : difference;
                strtime = FixedConvert.ToString(Math.Round(difference, 2, MidpointRounding.AwayFromZero));                
            }
            // A command without a key is shown as "invalid shortcut" rather than as an empty cell.
            if (!string.IsNullOrEmpty(command.Key))
            {
                val = command.Key.Trim(' ');
            }

            // A row narrower than the three fixed columns is returned unfilled.
            if (rw is null || rw.ItemArray.Length < 3)
                return rw;            
            rw[i++] = strtime;
            rw[i++] = val.Trim(' ');
            rw[i++] = command.Value;
            
            // Arguments are written as Key/Value pairs from column 3 onward; a pair that would
            // pass the Length - 2 bound is dropped without error.
            if(command.EntryCollection.Count != 0)
            {
                foreach(var argvalue in command.EntryCollection)
                {
                    if(i < rw.ItemArray.Length - 2)
                    {
                        rw[i++] = argvalue.Key.Trim(' ');
                        rw[i++] = argvalue.Value;
                    }
                }
            }

            return rw;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Runs once, since it unsubscribes itself. The Commands handler attached here is also
        /// managed by OnIsVisibleChanged, which removes it before adding it again so it is not
        /// attached twice.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            IsVisibleChanged += OnIsVisibleChanged;
            Controller.Commands.CollectionChanged += OnCommandsCollectionChanged;
            
            TransportControls.PlayClicked += OnPlayClicked;
            TransportControls.StopClicked += OnStopClicked;
            TransportControls.RecordClicked += OnRecordButtonClicked;
            // Lets the four transport buttons take keyboard focus.
            TransportControls.Loop_Toggle_Button.Focusable =
            TransportControls.Play_Toggle_Button.Focusable =
            TransportControls.Stop_Toggle_Button.Focusable =
            TransportControls.Rec_Toggle_Button.Focusable = true;

            MacroDataGrid.ContextMenuOpening += OnDataGridContextMenuOpening;

            CreateDataTable();
            MacroDataGrid.CellEditEnding += OnDataGridCellEditEnding;            

            Controller.LoadDefaults(SessionHandler.GetSessionHandler());
            Controller.IsPlayingChanged += OnControllerIsPlayingChanged;
            Controller.IsRecordingChanged += OnControllerIsRecordingChanged;
            Controller.TransportControl.HitTestVisibilityChanged += OnHitTestVisibilityChanged;            
        }

        /// <summary>
        /// Cancels the button's event and drives recording through ConfigurationManager. When the
        /// transport reports recording, Record(true) is called; otherwise recording stops and the
        /// result is applied straight away.
        /// </summary>
        void OnRecordButtonClicked(object sender, CancelEventArgs e)
        {

            e.Cancel = true;
            if (ConfigurationManager.TransportController.IsRecording)
            {
                ConfigurationManager.Record(true);
                IsRecordingProp = true;
                return;
            }
            
            ConfigurationManager.Stop();
            IsRecordingProp = false;
            OnApplyButtonClicked(this, null);
            //after it has been stopped.
        }

        void OnRedoMenuItemClicked(object sender, RoutedEventArgs e)
        {
            Redo();
        }

        void OnUndoMenuItemClicked(object sender, RoutedEventArgs e)
        {
            Undo();
        }

        void OnTransportControlLoaded(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.UpdateTransportControls();
        }

        /// <summary>
        /// Shift+Enter inserts a line break at the caret and marks the key handled, so the grid
        /// does not commit the edit; a plain Enter is left for the grid.
        /// </summary>
        void OnValueKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox cell)
                return;

            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    int startPosition = cell.CaretIndex;
                    cell.Text = cell.Text.Insert(startPosition, "\r\n");
                    cell.CaretIndex = startPosition + "\r\n".Length;
                    e.Handled = true;
                }

                return;
            }
        }

        /// <summary>
        /// While a TextBox or TextBlock has focus (compared by exact type, so subclasses don't
        /// match), only Tab, Escape and Enter are acted on. Every other key then returns early, so
        /// Ctrl shortcuts and Delete don't touch the grid while typing.
        /// </summary>
        void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Type focusType = Keyboard.FocusedElement is not null ? Keyboard.FocusedElement.GetType() : null;
            if (focusType is not null)
            {
                if (focusType == typeof(TextBox) || focusType == typeof(TextBlock))
                {
                    switch (e.Key)
                    {
                        case Key.Tab:
                            MacroDataGrid.CommitEdit();
                            return;
                        case Key.Escape:
                            MacroDataGrid.CancelEdit();
                            return;
                        case Key.Return:
                            OnApplyButtonClicked(this, null);
                            return;
                    }
                    return;
                }
            }
            // While the transport is recording a macro or a gesture, each key is also passed to
            // the input handler, and processing continues below.
            if (Controller.TransportControl.IsRecording
                || Controller.TransportControl.IsRecordingPrimaryGesture
                || Controller.TransportControl.IsRecordingSecondaryGesture)
                Macros.InputHandler.ProcessKeyCombo(e);

            // Alt+Space and F10 are marked handled, so they go no further than this window.
            if (e.Key == Key.System)
            {
                ModifierKeys modifiers = Keyboard.Modifiers;
                Key systemKey = e.SystemKey;
                if ((modifiers == ModifierKeys.Alt && systemKey == Key.Space) || systemKey == Key.F10)
                    e.Handled = true;
            }

            // Delete and Backspace clear the selected cells (not the rows) and apply at once; only
            // Backspace is marked handled.
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                if (ItemSource is not null)
                    DeleteSelected();

                //eat it
                e.Handled = e.Key == Key.Back;
                OnApplyButtonClicked(this, null);
                return;
            }

            // Escape outside an edit box discards changes and hides the window, the same as
            // Cancel.
            if (e.Key == Key.Escape)
            {
                OnCancelButtonClicked(this, e);
                e.Handled = true;
            }

            // The remaining shortcuts need Ctrl: X, C, V, I, Z and Y. Ctrl+Shift+V inserts rows
            // before pasting, while plain Ctrl+V pastes over the existing cells.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                return;

            if (e.Key == Key.X)
            {
                OnCutMenuItemClicked(this, new RoutedEventArgs());
                return;
            }

            if (e.Key == Key.C)
            {
                OnCopyMenuItemClicked(this, new RoutedEventArgs());
                return;
            }

            if (e.Key == Key.V)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    OnInsertPasteMenuItemClicked(this, new RoutedEventArgs());
                    return;
                }
                OnPasteMenuItemClicked(this, new RoutedEventArgs());
                return;
            }

            if (e.Key == Key.I)
            {
                OnInsertMenuItemClicked(this, new RoutedEventArgs());
                return;
            }            

            if (e.Key == Key.Z)
            {
                OnUndoMenuItemClicked(this, new RoutedEventArgs());
                return;
            }

            if (e.Key == Key.Y)
            {
                OnRedoMenuItemClicked(this, new RoutedEventArgs());
                return;
            }
        }

        /// <summary>
        /// Empties each selected cell and saves one undo snapshot for the whole batch. The column's
        /// display index is used as the table column index, so this expects the grid to show
        /// columns in table order.
        /// </summary>
        void DeleteSelected()
        {
            Controller.IsApplyEnabled = true;
            if (MacroDataGrid.SelectedCells.Count > 0)
            {
                itemsSerializing = true;
                foreach (DataGridCellInfo info in MacroDataGrid.SelectedCells)
                {
                    if (info.IsValid && info.Item is DataRowView item)
                    {                        
                        DataRow row = item.Row;
                        int index = ItemSource.Rows.IndexOf(row);
                        int column = info.Column.DisplayIndex;
                        if (index >= 0 && column >= 0 && ItemSource.Rows.Count > index && ItemSource.Columns.Count > column)
                        {
                            ItemSource.Rows[index][column] = string.Empty;
                            MacroDataGrid.UpdateLayout();
                        }
                    }
                }
                itemsSerializing = false;
                SaveUndo();
            }
        }
        /// <summary>
        /// Publishes the edited commands to Controller.Reference and saves the configuration. When
        /// nothing was edited (IsApplyEnabled is false) and OK was not pressed, Reference is
        /// refilled from OriginalCommands instead.
        /// </summary>
        void OnApplyButtonClicked(object sender, RoutedEventArgs e)
        {
            TransportController transportController = Controller.TransportControl;
            if (transportController.IsRecording || transportController.IsPlaying)
            {
                ConfigurationManager.Stop();
                IsRecordingProp = false;
            }            

            // Copied before OriginalCommands may be cleared below, so this fallback list survives
            // the clear.
            var actualCommands = new ObservableCollection<ShortcutEntry>(Controller.OriginalCommands);
            // Reference.Commands is rebuilt between DereferenceCollectionChange and
            // ReferenceCollectionChange; Cancel, Play and Stop use the same pairing.
            Controller.DereferenceCollectionChange();            
            Controller.Reference.Commands.Clear();
            if (UpdateOriginals)
                Controller.OriginalCommands.Clear();
            if (Controller.IsApplyEnabled || UpdateOriginals)
            {
                UpdateCommandsFromData();
                actualCommands = Controller.Commands;
            }
            // Each command is copied with trimmed keys, so Reference and OriginalCommands get new
            // entry and argument objects. Entries with empty keys are dropped.
            foreach (ShortcutEntry item in actualCommands)
            {
                ShortcutEntry entry = new ShortcutEntry();
                entry.Key = item.Key.Trim(' ');
                entry.Value = item.Value;
                entry.TimeCode = item.TimeCode;
                foreach (ShortcutArg kvp in item.EntryCollection)
                {
                    var kvp2 = new ShortcutArg(kvp.Key.Trim(' '), kvp.Value);
                    entry.EntryCollection.Add(kvp2);
                }

                if (!string.IsNullOrEmpty(entry.Key))
                {
                    if (UpdateOriginals)
                        Controller.OriginalCommands.Add(entry);
                    Controller.Reference.Commands.Add(entry);
                }
            }
            // Apply is disabled again until the next edit, and UpdateOriginals lasts only for this
            // one pass.
            Controller.IsApplyEnabled = false;
            ConfigurationManager.UpdateTransportControls();
            ConfigurationManager.Save(false);
            Controller.ReferenceCollectionChange();
            UpdateOriginals = false;
        }
        
        /// <summary>
        /// Restores Reference.Commands from OriginalCommands using the same entry objects, clears
        /// Apply, hides the window and serializes the controller to the session.
        /// </summary>
        void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            TransportController transportController = Controller.TransportControl;
            if (transportController.IsRecording || transportController.IsPlaying)
            {
                ConfigurationManager.Stop();
                IsRecordingProp = false;
            }
            Controller.DereferenceCollectionChange();
            Controller.Reference.Commands.Clear();
            foreach (ShortcutEntry item in Controller.OriginalCommands)
                Controller.Reference.Commands.Add(item);
            Controller.ReferenceCollectionChange();
            Controller.IsApplyEnabled = false;
            Visibility = Visibility.Collapsed;
            Controller.Serialize(SessionHandler.GetSessionHandler());
            ConfigurationManager.UpdateTransportControls();
        }
        
        /// <summary>
        /// Apply runs first with UpdateOriginals set, so OriginalCommands takes the edited list.
        /// Cancel then restores Reference from those new originals and hides the window.
        /// </summary>
        void OnOKButtonClicked(object sender, RoutedEventArgs e)
        {
            UpdateOriginals = true;
            OnApplyButtonClicked(this, e);
            OnCancelButtonClicked(this, e);
            e.Handled = true;
        }

        void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            OnCancelButtonClicked(this, e);
            e.Handled = true;
        }
        /// <summary>
        /// Starting a text edit counts as a change, so Apply becomes available before anything is
        /// typed.
        /// </summary>
        void OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            if (e.EditingElement is TextBox)
            {
                Controller.IsApplyEnabled = true;
            }
        }

        /// <summary>
        /// Mirrors outside changes to Controller.Commands into the grid; changes made while
        /// itemsSerializing is set come from this editor and are skipped.
        /// </summary>
        void OnCommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (itemsSerializing)
                return;
            // For each added command with a key, the delay is measured from the command before it.
            // Example: a previous time of 10 and a new time of 12.5 give "2.5". A command at index
            // 0 with a non-negative time uses its own time, so its delay is empty.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach(var value in e.NewItems)
                {
                    if(value is ShortcutEntry)
                    {
                        var newitem = (ShortcutEntry)value;
                        if (!string.IsNullOrEmpty(newitem.Key))
                        {
                            double lastFrame = newitem.TimeCode;
                            int index = Controller.Commands.IndexOf(newitem);
                            if(index >= 1)
                            {
                                lastFrame = Controller.Commands[index-1].TimeCode;
                            }
                            lastFrame = lastFrame <= 0.0 ? 0 : lastFrame;
                            var row = GetDataRowFromItem(newitem, lastFrame);
                            // The row is added later on the dispatcher, after the current
                            // collection change has finished; selection, scrolling and the undo
                            // snapshot happen at that point too.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ItemSource.Rows.Add(row);
                                MacroDataGrid.SelectedIndex = ItemSource.Rows.IndexOf(row);
                                MacroDataGrid.ScrollIntoView(MacroDataGrid.SelectedItem);
                                Controller.IsApplyEnabled = true;
                                SaveUndo();
                            }));
                        }
                    }
                }

            }
            else
            {
                // Any change other than Add rebuilds every row and changes the command objects.
                // While the table has no rows yet, a command's TimeCode is set to 0. For each
                // later command whose time is below the largest other TimeCode, that largest value
                // is added to it.
                ItemSource.Clear();
                foreach(ShortcutEntry command in Controller.Commands)
                {
                    double lastFrame = 0.0;
                    if (ItemSource.Rows.Count != 0)
                    {
                        for (int i = Controller.Commands.Count - 1; i >= 0; i--)
                        {
                            ShortcutEntry item = Controller.Commands[i];
                            if (item == command)
                                continue;
                            if (item.TimeCode > lastFrame)
                            {
                                lastFrame = item.TimeCode;
                            }

                        }
                        if (command.TimeCode < lastFrame)
                        {
                            command.TimeCode += lastFrame;
                        }
                    }
                    else
                        command.TimeCode = 0.0;

                    if (!string.IsNullOrEmpty(command.Key))
                    {
                        DataRow row = GetDataRowFromItem(command, lastFrame);
                        // The row goes below the selected row. With no selected cells the index is
                        // set past the end, which makes InsertAt append. Each inserted row saves
                        // its own undo snapshot.
                        int index = MacroDataGrid.SelectedIndex;
                        if(MacroDataGrid.SelectedCells is not null && MacroDataGrid.SelectedCells.Count == 0)
                        {
                            index = ItemSource.Rows.Count + 1;
                        }
                        index ++;
                        ItemSource.Rows.InsertAt(row, index);
                        MacroDataGrid.SelectedIndex = ItemSource.Rows.IndexOf(row);
                        MacroDataGrid.ScrollIntoView(MacroDataGrid.SelectedItem);
                        Controller.IsApplyEnabled = true;
                        SaveUndo();
                    }
                }
            }
        }
        /// <summary>
        /// Showing the window reloads the grid from Controller.Commands and clears Apply. The
        /// handler is removed before it is added, so it stays attached once however often the
        /// window is shown. Hiding detaches it, so changes made while hidden are picked up by the
        /// next reload.
        /// </summary>
        void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(Visibility == Visibility.Visible)
            {
                //we are opening it for edit
                ResetDataGrid();
                Controller.IsApplyEnabled = false;
                Controller.Commands.CollectionChanged -= OnCommandsCollectionChanged;
                Controller.Commands.CollectionChanged += OnCommandsCollectionChanged;
            }
            else
            {
               Controller.Commands.CollectionChanged -= OnCommandsCollectionChanged;
            }
        }

        /// <summary>
        /// Committing a row applies at once, so Reference follows each edit without pressing Apply.
        /// </summary>
        void OnDataGridRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                Controller.IsApplyEnabled = true;
                OnApplyButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Second half of edit tracking: when a binding update arrives for the item recorded by
        /// OnDataGridCellEditEnding, the new value is in the table, and one snapshot is saved.
        /// </summary>
        void OnDataGridTargetUpdated(object sender, DataTransferEventArgs e)
        {
            if(sender is not DataGrid grid || currentEditCell is null)
                return;
            if (currentEditCell == grid.CurrentItem)
            {
                currentEditCell = null;
                if (!itemsSerializing)
                    SaveUndo();
            }
        }
        /// <summary>
        /// Records the edited item before its value is written back, so OnDataGridTargetUpdated can
        /// match it, then applies on commit.
        /// </summary>
        void OnDataGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if(sender is DataGrid dataGrid)
            {
                currentEditCell = dataGrid.CurrentItem;
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    Controller.IsApplyEnabled = true;
                    OnApplyButtonClicked(this, null);
                }
            }
        }

        /// <summary>
        /// Cut and Copy need a selection, and both paste items need text on the clipboard. The menu
        /// is opened here and the event is marked handled.
        /// </summary>
        void OnDataGridContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            CutMenuItem.IsEnabled = CopyMenuItem.IsEnabled = MacroDataGrid.SelectedCells.Count > 0;
            PasteMenuItem.IsEnabled = InsertPasteMenuItem.IsEnabled = Clipboard.ContainsText();
            if(MacroDataGrid?.ContextMenu is not null)
                MacroDataGrid.ContextMenu.IsOpen = true;

            e.Handled = true;
        }

        /// <summary>
        /// The grid takes mouse input only while Reference is neither playing nor recording and the
        /// transport itself is hit-test visible; the two handlers below repeat the same rule.
        /// </summary>
        void OnControllerIsPlayingChanged(object sender, EventArgs e)
        {
            MacroDataGrid.IsHitTestVisible = !Controller.Reference.IsPlaying && !Controller.Reference.IsRecording && Controller.TransportControl.IsHitTestVisible;
        }

        void OnControllerIsRecordingChanged(object sender, EventArgs e)
        {
            MacroDataGrid.IsHitTestVisible = !Controller.Reference.IsPlaying && !Controller.Reference.IsRecording && Controller.TransportControl.IsHitTestVisible;
        }
        /// <summary>
        /// Queued on the dispatcher, so the transport's state is read after the current work on the
        /// UI thread finishes.
        /// </summary>
        void OnHitTestVisibilityChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                MacroDataGrid.IsHitTestVisible = !Controller.Reference.IsPlaying && !Controller.Reference.IsRecording && Controller.TransportControl.IsHitTestVisible;
            }));
        }

        /// <summary>
        /// Copies the selection to the clipboard without headers, then clears it through the delete
        /// handler and saves an undo snapshot. A copy that throws is ignored, and the delete still
        /// runs.
        /// </summary>
        void OnCutMenuItemClicked(object sender, RoutedEventArgs e)
        {
            MacroDataGrid.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
            try
            {
                ApplicationCommands.Copy.Execute(null, MacroDataGrid);
            }
            catch { }

            OnDeleteMenuItemClicked(sender, e);
            SaveUndo();
            Controller.IsApplyEnabled = true;
            // Calls from OnPreviewKeyDown pass new RoutedEventArgs() with no RoutedEvent, so
            // Handled is set only for real menu events.
            if (e.RoutedEvent is not null)
                e.Handled = true;
        }

        void OnCopyMenuItemClicked(object sender, RoutedEventArgs e)
        {
            MacroDataGrid.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
            try
            {
                ApplicationCommands.Copy.Execute(null, MacroDataGrid);
            }
            catch { }

            if (e.RoutedEvent is not null)
                e.Handled = true;
        }

        /// <summary>
        /// Finds the cell container at a display column of a row. If the row has no cell presenter
        /// yet, its template is applied. If the cell has no container, the column is scrolled into
        /// view and the lookup is tried again. Returns null when either step still finds nothing.
        /// </summary>
        public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer is not null)
            {
                DataGridCellsPresenter presenter = WpfUtilities.FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter is null)
                {
                    rowContainer.ApplyTemplate();
                    presenter = WpfUtilities.FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter is not null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell is null)
                    {
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
            }

            return null;
        }
        /// <summary>
        /// Pastes parsed clipboard rows over the grid, starting at the topmost selected row and the
        /// leftmost selected column, or at row 0, column 0 when nothing is selected.
        /// </summary>
        void OnPasteMenuItemClicked(object sender, RoutedEventArgs e)
        {
            List<string[]> tokens = MacroClipboardHelper.ParseClipboardData();
            // A null parse result ends the paste with no change to the grid.
            if (tokens == null)
            {
                if (e.RoutedEvent is not null)
                    e.Handled = true;
                return;
            }

            // Both start one past the end, so any selected cell lowers them; if nothing lowers
            // them, they fall back to 0 below.
            int numColumns = MacroDataGrid.Columns.Count;
            int firstRow = MacroDataGrid.Items.Count;
            //find the destination column and row
            foreach (DataGridCellInfo cellInfo in MacroDataGrid.SelectedCells)
            {
                if (cellInfo.Column is not null && cellInfo.Item is not null)
                {
                    int idx = MacroDataGrid.Items.IndexOf(cellInfo.Item);
                    if (idx < firstRow)
                        firstRow = idx;

                    if (cellInfo.Column.DisplayIndex < numColumns)
                        numColumns = cellInfo.Column.DisplayIndex;
                }
            }

            if (numColumns == MacroDataGrid.Columns.Count)
                numColumns = 0;
            if (firstRow == MacroDataGrid.Items.Count)
                firstRow = 0;

            int rowStart = Math.Max(0, firstRow);
            int rowCount = MacroDataGrid.Items.Count - 1;

            // For several rows, empty rows are appended until rowCount (Items.Count - 1) reaches
            // rowStart + tokens.Count. Example: rowStart 2, three token rows and four items give
            // rowCount 3, and two rows are added until it is 5.
            if(tokens.Count > 1)
            {
                //ensure we have the destination rows available including the first
                while(rowCount < rowStart + tokens.Count)
                {
                    ItemSource.Rows.Add(ItemSource.NewRow());
                    rowCount = MacroDataGrid.Items.Count - 1;
                }
            }
            else
            {
                // For one row, rowCount is raised so the loop covers rowStart, and a row is
                // appended when pasting into the last item.
                rowCount ++;
                if(rowStart == MacroDataGrid.Items.Count - 1)
                {
                    ItemSource.Rows.Add(ItemSource.NewRow());
                }
            }

            int columnCount = Math.Max(0, numColumns);
            // numRows holds a column bound: pasting stops before the last display column, and
            // tokens past it are dropped. Example: start column 1 with a token row of three values
            // fills columns 1, 2 and 3.
            int numRows = MacroDataGrid.Columns.Count - 1;
            int tokenList = 0;

            itemsSerializing = true;
            int lastRow = 0;
            for (int row = rowStart; row < rowCount; ++row)
            {
                if(tokenList >= tokens.Count)
                    break;
                lastRow = row;
                //erase the first row on first tier
                if(row == rowStart)
                {
                    // The starting cell of the first row is emptied before the tokens are written
                    // over it.
                    DataGridColumn col = MacroDataGrid.ColumnFromDisplayIndex(columnCount);
                    col.OnPastingCellClipboardContent(MacroDataGrid.Items[row], string.Empty);
                }

                for (int colIndex = 0, column = columnCount; column < numRows && colIndex < tokens[tokenList].Length; ++column, ++colIndex)
                {
                    DataGridColumn col = MacroDataGrid.ColumnFromDisplayIndex(column);
                    // Values go through each column's paste method, which writes them into the
                    // bound row as a user paste would.
                    col.OnPastingCellClipboardContent(MacroDataGrid.Items[row], tokens[tokenList][colIndex]);
                }
                ++tokenList;
            }
            //select the new rows 
            MacroDataGrid.SelectedCells.Clear();
            object selectedItem = MacroDataGrid.Items[lastRow];
            DataGridRow cellContainer = MacroDataGrid.ItemContainerGenerator.ContainerFromIndex(lastRow) as DataGridRow;
            if (cellContainer is null)
            {
                MacroDataGrid.ScrollIntoView(selectedItem);
                cellContainer = MacroDataGrid.ItemContainerGenerator.ContainerFromIndex(lastRow) as DataGridRow;
            }
            if (cellContainer is not null)
            {
                DataGridCell cell = GetCell(MacroDataGrid, cellContainer, columnCount);
                if (cell is not null)
                {
                    DataGridCellInfo info = new DataGridCellInfo(cell);
                    MacroDataGrid.SelectedCells.Add(info);
                    cell.Focus();
                }
            }

            itemsSerializing = false;
            Controller.IsApplyEnabled = true;
            if (e.RoutedEvent is not null)
                e.Handled = true;
        }

        /// <summary>
        /// Makes room for the clipboard rows, then pastes into it. One blank row per token row is
        /// inserted at the topmost selected row, or appended when that row is past the table. The
        /// first cell of each new row is selected, so OnPasteMenuItemClicked starts at the first
        /// new row and column 0.
        /// </summary>
        void OnInsertPasteMenuItemClicked(object sender, RoutedEventArgs e)
        {
            List<string[]> tokens = MacroClipboardHelper.ParseClipboardData();
            if (tokens == null)
            {
                if (e.RoutedEvent is not null)
                    e.Handled = true;
                return;
            }

            itemsSerializing = true;
            Controller.IsApplyEnabled = true;
            int firstRow = MacroDataGrid.Items.Count;
            foreach (DataGridCellInfo cellInfo in MacroDataGrid.SelectedCells)
            {
                if (cellInfo.Column is not null && cellInfo.Item is not null)
                {
                    int idx = MacroDataGrid.Items.IndexOf(cellInfo.Item);
                    if (idx < firstRow)
                        firstRow = idx;
                }
            }
            if (firstRow == MacroDataGrid.Items.Count) //recover
                firstRow = 0;
            //expand the grid
            if (firstRow < ItemSource.Rows.Count)
            {
                // Inserting again and again at the same index stacks the new rows there and pushes
                // the old rows down.
                for (int idx = 0; idx < tokens.Count; idx++)
                    ItemSource.Rows.InsertAt(ItemSource.NewRow(), firstRow);
            }
            else
            {
                for (int idx = 0; idx < tokens.Count; idx++)
                    ItemSource.Rows.Add(ItemSource.NewRow());
            }

            MacroDataGrid.SelectedCells.Clear();
            for (int idx = firstRow; idx < firstRow + tokens.Count; idx++)
            {
                object selectedItem = MacroDataGrid.Items[idx];
                DataGridRow cellContainer = MacroDataGrid.ItemContainerGenerator.ContainerFromIndex(idx) as DataGridRow;
                if (cellContainer is null)
                {
                    MacroDataGrid.ScrollIntoView(selectedItem);
                    cellContainer = MacroDataGrid.ItemContainerGenerator.ContainerFromIndex(idx) as DataGridRow;
                }
                if (cellContainer is not null)
                {
                    DataGridCell cell = GetCell(MacroDataGrid, cellContainer, 0);
                    if (cell is not null)
                    {
                        DataGridCellInfo info = new DataGridCellInfo(cell);
                        MacroDataGrid.SelectedCells.Add(info);
                        cell.Focus();
                    }
                }
            }

            OnPasteMenuItemClicked(sender, e);
        }
        /// <summary>
        /// Adds a blank row above the selected row, or at the end when nothing is selected or the
        /// index is past the table. A blank row has no shortcut, so it adds no command until one is
        /// typed.
        /// </summary>
        void OnInsertMenuItemClicked(object sender, RoutedEventArgs e)
        {
            if (ItemSource is null)
                return;
            Controller.IsApplyEnabled = true;
            var row = ItemSource.NewRow();
            if (MacroDataGrid.SelectedIndex != -1 || MacroDataGrid.SelectedItems.Count != 0)
            {
                int idx = MacroDataGrid.SelectedIndex;
                if(idx < ItemSource.Rows.Count)
                    ItemSource.Rows.InsertAt(row, idx);
                else
                    ItemSource.Rows.Add(row);
            }
            else
                ItemSource.Rows.Add(row);
        }

        /// <summary>
        /// Deletes whole rows. When only cells are selected, their rows are first added to
        /// SelectedItems, so selecting any cell of a row removes that row.
        /// </summary>
        void OnDeleteRowMenuItemClicked(object sender, RoutedEventArgs e)
        {
            if (ItemSource is null)
                return;
            itemsSerializing = true;
            if (MacroDataGrid.SelectedItems.Count < 1)
            {
                foreach (DataGridCellInfo info in MacroDataGrid.SelectedCells)
                {
                    if (info.IsValid && info.Item is DataRowView item)
                    {                        
                        //build it from cells
                        DataRow row = item.Row;
                        int index = ItemSource.Rows.IndexOf(row);
                        object rowitem = MacroDataGrid.Items[index];
                        if(rowitem is not null && ! MacroDataGrid.SelectedItems.Contains(rowitem))
                            MacroDataGrid.SelectedItems.Add(rowitem);
                    }
                }
            }
            Controller.IsApplyEnabled = true;
            // Rows are collected first and removed afterwards, so SelectedItems does not change
            // while it is being walked.
            var list = new List<DataRow>();
            foreach (object item in MacroDataGrid.SelectedItems)
            {
                var idx = MacroDataGrid.Items.IndexOf(item);
                if (idx > -1 && idx < ItemSource.Rows.Count)
                    list.Add(ItemSource.Rows[idx]);
            }
            foreach (DataRow lstItem in list)
            {
                if (lstItem.ItemArray[0] is not null)
                    ItemSource.Rows.Remove(lstItem);
            }

            itemsSerializing = false;
            // One snapshot covers the whole deletion, then Controller.Commands is rebuilt from the
            // remaining rows.
            SaveUndo();
            UpdateCommandsFromData();
        }

        /// <summary>
        /// With no whole rows selected, this only empties the selected cells; with rows selected,
        /// it removes them. Either way Controller.Commands is rebuilt. The row-removal branch saves
        /// no undo snapshot here, while Cut saves one after calling this.
        /// </summary>
        void OnDeleteMenuItemClicked(object sender, RoutedEventArgs e)
        {
            if (ItemSource is null)
                return;
            Controller.IsApplyEnabled = true;
            if (MacroDataGrid.SelectedItems.Count < 1)
            {
                DeleteSelected();
                UpdateCommandsFromData();
                return;
            }
            var list = new List<DataRow>();
            foreach (object item in MacroDataGrid.SelectedItems)
            {
                int idx = MacroDataGrid.Items.IndexOf(item);
                if (idx > -1 && idx < ItemSource.Rows.Count)
                    list.Add(ItemSource.Rows[idx]);
            }
            foreach (DataRow lstItem in list)
            {
                if (lstItem.ItemArray[0] is not null)
                    ItemSource.Rows.Remove(lstItem);
            }
            UpdateCommandsFromData();
        }

        /// <summary>
        /// Plays what the grid shows rather than the saved originals: Reference is refilled with
        /// the commands rebuilt from the table, and then playback starts.
        /// </summary>
        void OnPlayClicked(object sender, CancelEventArgs e)
        {
            Controller.DereferenceCollectionChange();
            Controller.Reference.Commands.Clear();
            UpdateCommandsFromData();
            foreach (var item in Controller.Commands)
                Controller.Reference.Commands.Add(item);
            Controller.ReferenceCollectionChange();

            ConfigurationManager.Play();
            e.Cancel = true;
        }

        /// <summary>
        /// Stopping puts OriginalCommands back into Reference, replacing any unsaved list that Play
        /// pushed. The recording state is read before Stop ends it. If a recording was under way,
        /// Apply then runs to publish and save the edited list.
        /// </summary>
        void OnStopClicked(object sender, CancelEventArgs e)
        {
            bool isRecording = ConfigurationManager.IsRecording;
            ConfigurationManager.Stop();
            IsRecordingProp = false;
            Controller.DereferenceCollectionChange();
            Controller.Reference.Commands.Clear();
            foreach (var item in Controller.OriginalCommands)
                Controller.Reference.Commands.Add(item);
            Controller.ReferenceCollectionChange();
            e.Cancel = true;
            if (isRecording)
                OnApplyButtonClicked(this, null);
        }
        #endregion
    }
}
