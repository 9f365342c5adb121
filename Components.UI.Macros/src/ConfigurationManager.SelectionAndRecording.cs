/*
 * Handles selection, playback, recording and property edits for the macro tree held in the class's
 * shared static state: Controllers, HiddenControllers, SelectedFolder, SelectedItems,
 * LastSelectedItem, Favorites and TransportController. Selection calls such as Select and
 * SelectFolder change what is selected and then call UpdateTransportControls. That method merges
 * the whole selection into one enabled, mixed or disabled state for each transport button and
 * gesture field. Setters such as SetLooped, SetFavorite, SetDisabled, SetName and SetPlayspeed
 * write to every selected item. Each raises an Ignore*Changes flag so nested calls return at once,
 * and then calls Save(false). Gesture recording is two-step: a Record*Gesture call locks the
 * transport, and a CancelOrReset*Gesture call unlocks it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Framework.UI;
using Framework.UI.Localization;

namespace Components.UI.Macros;

public sealed partial class ConfigurationManager
{
    /// <summary>
    /// Moves the selection up by one row, starting from the newest selected item. The step is
    /// skipped when the row above is not a macro.
    /// </summary>
    public static void SelectPreviousItem()
    {
        // Shift is not in this test, so Shift+Up still moves. Control, Windows or Alt leave the
        // selection unchanged.
        if (Controllers.Count == 0 || Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || Keyboard.Modifiers.HasFlag(ModifierKeys.Windows) || Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
        {
            return;
        }

        MacroController mcontroller = LastSelectedItem;
        // If the end of SelectedItems differs from the anchor, as after a Control-click that
        // removed the anchor, the step starts from the newest selected item instead.
        if (SelectedItems.Count > 0 && SelectedItems.Last() != LastSelectedItem)
        {
            mcontroller = SelectedItems.Last();
        }

        if (mcontroller != null)
        {
            MacroController macroController = GetItemAtIndex(GetIndexOfItem(mcontroller) - 1);
            if (macroController != null && macroController.Type == ElementType.Macro)
            {
                Select(macroController);
            }
        }
    }

    /// <summary>
    /// Makes a folder the current one, or clears the current folder when given null. Passing a
    /// macro, or the folder that is already current, does nothing.
    /// </summary>
    public static void SelectFolder(MacroController controller, bool clearSelections = true)
    {
        // && binds tighter than ||, so this reads as "a non-null macro, or a non-null controller
        // that is already the selected folder". Null always goes on to the clearing branch.
        if (controller != null && controller.Type == ElementType.Macro || controller != null && SelectedFolder == controller)
        {
            return;
        }

        // The old folder is kept so it can be unselected only after the new one is selected and
        // assigned.
        MacroController oldfolder = SelectedFolder;
        if (clearSelections)
        {
            ClearSelections();
        }

        if (controller != null)
        {
            ForceSelect(controller, false);
            SelectedFolder = controller;
            if (oldfolder != null)
            {
                oldfolder.Unselect();
            }

            if (SelectedFolderChanged != null)
            {
                SelectedFolderChanged(null, EventArgs.Empty);
            }

            // forceSingleSelection is true here so that held modifier keys cannot turn the move to
            // the first child into an extend or toggle of the just-cleared selection.
            if (clearSelections && SelectedFolder.Children.Count > 0)
            {
                Select(SelectedFolder.Children.First(), true);
            }
        }
        else
        {
            SelectedFolder = null;
            if (SelectedFolderChanged != null)
            {
                SelectedFolderChanged(null, EventArgs.Empty);
            }
        }

        // Conflicts and transport state depend on the visible folder, so both are recomputed on
        // either branch.
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Page-up within the selected folder. currentOffset and pageSize are in child rows, and the
    /// result is clamped at 0.
    /// </summary>
    public static void SelectPreviousPage(double currentOffset, double pageSize)
    {
        if (Controllers.Count == 0 || SelectedFolder == null || SelectedFolder.Children.Count == 0)
        {
            return;
        }

        // The first press selects the top row of the visible page. A second press, when that row
        // is already selected, goes one page further up. Example: offset 20, page 10, selection at
        // 25 gives index 20; selection at 20 gives 10.
        double targetIndex = currentOffset;
        int lastSelectedIndex = ((SelectedItems.Count > 0) ? SelectedFolder.Children.IndexOf(SelectedItems.Last()) : 0);
        // With no anchor, or a selection that is not in this folder, the target stays at the
        // current offset.
        if (LastSelectedItem == null || lastSelectedIndex == -1)
        {
            lastSelectedIndex = 0;
        }
        else if (targetIndex == lastSelectedIndex)
        {
            targetIndex -= pageSize;
        }

        if (targetIndex < 0.0)
        {
            targetIndex = 0.0;
        }

        // The cast truncates, so a fractional offset such as 12.6 selects child 12.
        Select(SelectedFolder.Children.ElementAt((int)targetIndex));
    }

    /// <summary>
    /// Page-down within the selected folder. The target is the first row below the current page,
    /// and it is clamped to the last child.
    /// </summary>
    public static void SelectNextPage(double currentOffset, double pageSize)
    {
        if (Controllers.Count == 0 || SelectedFolder == null || SelectedFolder.Children.Count == 0)
        {
            return;
        }

        // Example: offset 20, page 10 gives 30. If child 30 is already selected, the target
        // becomes 40. With 35 children, either result is clamped to 34.
        double targetIndex = currentOffset + pageSize;
        int lastSelectedIndex = ((SelectedItems.Count > 0) ? SelectedFolder.Children.IndexOf(SelectedItems.Last()) : 0);
        // Without a valid anchor in this folder, the selection jumps to the first child, not to a
        // page.
        if (LastSelectedItem == null || lastSelectedIndex == -1)
        {
            targetIndex = 0.0;
        }
        else if (targetIndex == lastSelectedIndex)
        {
            targetIndex += pageSize;
        }

        if (targetIndex >= SelectedFolder.Children.Count)
        {
            targetIndex = SelectedFolder.Children.Count - 1;
        }

        Select(SelectedFolder.Children.ElementAt((int)targetIndex));
    }

    /// <summary>
    /// Plays the named macro with no shortcut arguments.
    /// </summary>
    public static void PlayByName(string name)
    {
        PlayByName(name, null);
    }

    /// <summary>
    /// Finds a controller by exact, case-sensitive name and plays it. The search covers top-level
    /// items and their direct children in Controllers first, then the same two levels in
    /// HiddenControllers. The first match wins. An empty or null name, or no match, does nothing.
    /// </summary>
    public static void PlayByName(string name, List<ShortcutArg> entries)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        MacroController macroController = null;
        foreach (MacroController item in Controllers)
        {
            // A top-level item is checked before its own children, so a folder whose name matches
            // is chosen over a child with the same name.
            if (item.Name == name)
            {
                macroController = item;
            }
            else
            {
                foreach (MacroController child in item.Children)
                {
                    if (child.Name == name)
                    {
                        macroController = child;
                        break;
                    }
                }
            }

            if (macroController != null)
            {
                break;
            }
        }

        // Hidden controllers are searched only when no visible one matched.
        if (macroController == null)
        {
            foreach (MacroController hiddenController in HiddenControllers)
            {
                if (hiddenController.Name == name)
                {
                    macroController = hiddenController;
                }
                else
                {
                    foreach (MacroController child in hiddenController.Children)
                    {
                        if (child.Name == name)
                        {
                            macroController = child;
                            break;
                        }
                    }
                }

                if (macroController != null)
                {
                    break;
                }
            }
        }

        if (macroController != null)
        {
            if (entries != null)
            {
                macroController.Play("macros", entries, true);
            }
            else
            {
                macroController.Play("macros", true);
            }

            // The transport is refreshed only for a selected item, because it shows state for the
            // selection only.
            if (macroController.IsSelected)
            {
                UpdateTransportControls();
            }
        }
    }

    /// <summary>
    /// Applies the loop flag to every selected, writable macro whose playspeed is above -1. The
    /// snapshot value of -1, and anything lower, is skipped.
    /// </summary>
    public static void SetLooped(bool islooped)
    {
        if (IgnoreLoopChanges)
        {
            return;
        }

        // While this flag is set, nested calls return at once, so the loop updates and the refresh
        // below run once per request.
        IgnoreLoopChanges = true;
        foreach (MacroController selectedItem in SelectedItems)
        {
            if (selectedItem.Type == ElementType.Macro && !selectedItem.IsReadOnly && selectedItem.Playspeed > -1.0)
            {
                selectedItem.IsLooped = islooped;
            }
        }

        UpdateTransportControls();
        IgnoreLoopChanges = false;
        // Save comes after the flag is cleared, so saving runs outside the guarded section.
        Save(false);
    }

    /// <summary>
    /// Rebuilds the transport bar from the current selection. The first selected item seeds every
    /// value, then each other item merges in. Capability flags are ORed, so one capable item
    /// enables the control. Tri-state values (loop, play, conflict) become null when items
    /// disagree. Texts and gesture types collapse to null or "None" when they differ.
    /// </summary>
    public static void UpdateTransportControls()
    {
        // IsUpdating makes nested calls, such as those raised by the Reset below, return without
        // rebuilding.
        if (IsUpdating)
        {
            return;
        }

        IsUpdating = true;
        List<MacroController> selection = null;
        object syncObject = SyncObject;
        bool lockTaken = false;
        // SelectedItems is copied under SyncObject so the merge runs on a fixed snapshot while
        // other code holding the same lock may change the list.
        try
        {
            Monitor.Enter(syncObject, ref lockTaken);
            selection = new List<MacroController>(SelectedItems);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(syncObject);
            }
        }

        // Reset runs before the merge, so with an empty selection and no recording the transport
        // is left in its reset state.
        TransportController.Reset();
        if (selection.Count > 0)
        {
            string playspeedText = string.Empty;
            string primaryGestureText = string.Empty;
            string secondaryGestureText = string.Empty;
            string alternateGestureText = string.Empty;
            string secondAlternateGestureText = string.Empty;
            GestureType primaryGestureType = GestureType.None;
            GestureType secondaryGestureType = GestureType.None;
            GestureType alternateGestureType = GestureType.None;
            GestureType secondAlternateGestureType = GestureType.None;
            bool? isLooped = false;
            bool? isPlaying = false;
            bool? isRecording = false;
            bool? primaryConflicted = false;
            bool? secondaryConflicted = false;
            bool? alternateConflicted = false;
            bool? secondAlternateConflicted = false;
            bool canPlay = false;
            bool canRecord = false;
            bool canLoop = false;
            bool anyWritable = false;
            bool canSetGesture = false;
            bool canSetSecondaryGesture = false;
            bool canSetAlternateGesture = false;
            bool canSetSecondAlternateGesture = false;
            MacroController macroController = selection[0];
            primaryGestureText = macroController.PrimaryGesture.UserFriendlyValue;
            secondaryGestureText = macroController.SecondaryGesture.UserFriendlyValue;
            alternateGestureText = macroController.AlternateGesture.UserFriendlyValue;
            secondAlternateGestureText = macroController.SecondAlternateGesture.UserFriendlyValue;
            primaryGestureType = macroController.PrimaryGesture.Type;
            secondaryGestureType = macroController.SecondaryGesture.Type;
            alternateGestureType = macroController.AlternateGesture.Type;
            secondAlternateGestureType = macroController.SecondAlternateGesture.Type;
            isLooped = macroController.IsLooped;
            isPlaying = macroController.IsPlaying;
            // Recording can always be stopped while a recording runs. Otherwise it can start only
            // for exactly one selected item that CanRecord.
            canRecord = IsRecording || ((macroController.CanRecord && SelectedItems.Count == 1) ? true : false);
            isRecording = IsRecording;
            primaryConflicted = macroController.IsPrimaryConflicted;
            secondaryConflicted = macroController.IsSecondaryConflicted;
            alternateConflicted = macroController.IsAlternateConflicted;
            secondAlternateConflicted = macroController.IsSecondAlternateConflicted;
            canPlay = macroController.CanPlay;
            canLoop = macroController.Type == ElementType.Macro && macroController.Playspeed > 0.0;
            anyWritable = !macroController.IsReadOnly;
            canSetGesture = macroController.Type == ElementType.Macro;
            canSetSecondaryGesture = macroController.Type == ElementType.Macro;
            canSetAlternateGesture = macroController.Type == ElementType.Macro;
            canSetSecondAlternateGesture = macroController.Type == ElementType.Macro;
            // Playspeed text has three forms: NaN becomes null (no speed), -1 becomes the
            // localized snapshot label, and anything else becomes a truncated percent, for example
            // 150.7 becomes "150%".
            if (double.IsNaN(macroController.Playspeed))
            {
                playspeedText = null;
            }
            else if (macroController.Playspeed == -1.0)
            {
                playspeedText = Strings.Snapshot;
            }
            else
            {
                playspeedText = $"{(int)macroController.Playspeed}%";
            }

            foreach (MacroController item in selection)
            {
                if (item == macroController)
                {
                    continue;
                }

                string itemPlayspeedText = string.Empty;
                if (!canPlay && item.CanPlay)
                {
                    canPlay = true;
                }

                if (!canLoop && !double.IsNaN(item.Playspeed) && item.Playspeed > 0.0)
                {
                    canLoop = true;
                }

                if (!anyWritable && !item.IsReadOnly)
                {
                    anyWritable = true;
                }

                if (!canSetGesture && item.Type == ElementType.Macro)
                {
                    canSetGesture = true;
                }

                if (!canSetSecondaryGesture && item.Type == ElementType.Macro)
                {
                    canSetSecondaryGesture = true;
                }

                if (!canSetAlternateGesture && item.Type == ElementType.Macro)
                {
                    canSetAlternateGesture = true;
                }

                if (!canSetSecondAlternateGesture && item.Type == ElementType.Macro)
                {
                    canSetSecondAlternateGesture = true;
                }

                bool? itemLooped = item.IsLooped;
                // This is the expanded form of a nullable equality test. Example: looped true and
                // looped false give null, which means mixed.
                if (!(isLooped.GetValueOrDefault() == itemLooped.GetValueOrDefault() && isLooped.HasValue == itemLooped.HasValue))
                {
                    isLooped = null;
                }

                bool? itemPlaying = item.IsPlaying;
                if (!(isPlaying.GetValueOrDefault() == itemPlaying.GetValueOrDefault() && isPlaying.HasValue == itemPlaying.HasValue))
                {
                    isPlaying = null;
                }

                bool? itemPrimaryConflicted = item.PrimaryGesture.IsConflicted;
                if (!(primaryConflicted.GetValueOrDefault() == itemPrimaryConflicted.GetValueOrDefault() && primaryConflicted.HasValue == itemPrimaryConflicted.HasValue))
                {
                    primaryConflicted = null;
                }

                bool? itemSecondaryConflicted = item.SecondaryGesture.IsConflicted;
                if (!(secondaryConflicted.GetValueOrDefault() == itemSecondaryConflicted.GetValueOrDefault() && secondaryConflicted.HasValue == itemSecondaryConflicted.HasValue))
                {
                    secondaryConflicted = null;
                }

                bool? itemAlternateConflicted = item.AlternateGesture.IsConflicted;
                if (!(alternateConflicted.GetValueOrDefault() == itemAlternateConflicted.GetValueOrDefault() && alternateConflicted.HasValue == itemAlternateConflicted.HasValue))
                {
                    alternateConflicted = null;
                }

                bool? itemSecondAlternateConflicted = item.SecondAlternateGesture.IsConflicted;
                if (!(secondAlternateConflicted.GetValueOrDefault() == itemSecondAlternateConflicted.GetValueOrDefault() && secondAlternateConflicted.HasValue == itemSecondAlternateConflicted.HasValue))
                {
                    secondAlternateConflicted = null;
                }

                if (double.IsNaN(item.Playspeed))
                {
                    itemPlayspeedText = null;
                }
                else if (item.Playspeed == -1.0)
                {
                    itemPlayspeedText = Strings.Snapshot;
                }
                else
                {
                    itemPlayspeedText = $"{(int)item.Playspeed}%";
                }

                // Once null, the playspeed text stays null. A single differing item, such as
                // "100%" beside "50%", disables the speed control below.
                if (playspeedText != null && itemPlayspeedText != playspeedText)
                {
                    playspeedText = null;
                }

                // "None" marks both "no gesture" and "selection disagrees". Once set, it stays
                // set, and it is shown as empty text further down.
                if (primaryGestureText != "None" && item.PrimaryGesture.UserFriendlyValue != primaryGestureText)
                {
                    primaryGestureText = "None";
                }

                if (primaryGestureType != GestureType.None && item.PrimaryGesture.Type != primaryGestureType)
                {
                    primaryGestureType = GestureType.None;
                }

                if (secondaryGestureText != "None" && item.SecondaryGesture.UserFriendlyValue != secondaryGestureText)
                {
                    secondaryGestureText = "None";
                }

                if (secondaryGestureType != GestureType.None && item.SecondaryGesture.Type != secondaryGestureType)
                {
                    secondaryGestureType = GestureType.None;
                }

                if (alternateGestureText != "None" && item.AlternateGesture.UserFriendlyValue != alternateGestureText)
                {
                    alternateGestureText = "None";
                }

                if (alternateGestureType != GestureType.None && item.AlternateGesture.Type != alternateGestureType)
                {
                    alternateGestureType = GestureType.None;
                }

                if (secondAlternateGestureText != "None" && item.SecondAlternateGesture.UserFriendlyValue != secondAlternateGestureText)
                {
                    secondAlternateGestureText = "None";
                }

                if (secondAlternateGestureType != GestureType.None && item.SecondAlternateGesture.Type != secondAlternateGestureType)
                {
                    secondAlternateGestureType = GestureType.None;
                }
            }

            TransportController.HasPrimaryLearnError = false;
            TransportController.HasSecondaryLearnError = false;
            TransportController.HasAlternateLearnError = false;
            TransportController.HasSecondAlternateLearnError = false;
            // True when every item loops or when the items disagree (null). False only when all
            // are definitely not looped. Playing below follows the same rule.
            TransportController.IsLooped = !(isLooped.GetValueOrDefault() == false & isLooped.HasValue);
            TransportController.IsPaused = false;
            TransportController.IsPlaying = !(isPlaying.GetValueOrDefault() == false & isPlaying.HasValue);
            bool isPrimaryConflicted;
            // A conflict is shown only when all selected items share the same gesture text. A
            // mixed or empty gesture never reports a conflict.
            if (!(primaryGestureText == "None"))
            {
                isPrimaryConflicted = !(primaryConflicted.GetValueOrDefault() == false & primaryConflicted.HasValue);
            }
            else
            {
                isPrimaryConflicted = false;
            }

            TransportController.IsPrimaryConflicted = isPrimaryConflicted;
            bool isSecondaryConflicted;
            if (!(secondaryGestureText == "None"))
            {
                isSecondaryConflicted = !(secondaryConflicted.GetValueOrDefault() == false & secondaryConflicted.HasValue);
            }
            else
            {
                isSecondaryConflicted = false;
            }

            TransportController.IsSecondaryConflicted = isSecondaryConflicted;
            bool isAlternateConflicted;
            if (!(alternateGestureText == "None"))
            {
                isAlternateConflicted = !(alternateConflicted.GetValueOrDefault() == false & alternateConflicted.HasValue);
            }
            else
            {
                isAlternateConflicted = false;
            }

            TransportController.IsAlternateConflicted = isAlternateConflicted;
            bool isSecondAlternateConflicted;
            if (!(secondAlternateGestureText == "None"))
            {
                isSecondAlternateConflicted = !(secondAlternateConflicted.GetValueOrDefault() == false & secondAlternateConflicted.HasValue);
            }
            else
            {
                isSecondAlternateConflicted = false;
            }

            TransportController.IsSecondAlternateConflicted = isSecondAlternateConflicted;
            // isRecording comes from the global IsRecording, so it always has a value, and this is
            // simply that flag.
            TransportController.IsRecording = isRecording.GetValueOrDefault() == true & isRecording.HasValue;
            TransportController.IsStopped = false;
            // Speed can be changed only if some item is writable and the items agree on a non-null
            // speed text.
            TransportController.CanChangePlayspeed = anyWritable && !string.IsNullOrEmpty(playspeedText);
            TransportController.CanCreateNewFolder = true;
            TransportController.CanCreateNewMacro = ((SelectedFolder != null && SelectedFolder.Type != ElementType.None) ? true : false);
            // Editing needs exactly one writable macro that is not playing.
            TransportController.CanEdit = selection.Count == 1 && !selection[0].IsReadOnly && selection[0].Type == ElementType.Macro && !selection[0].IsPlaying;
            TransportController.CanLoop = canLoop;
            TransportController.CanPaste = false;
            TransportController.CanPlay = canPlay;
            TransportController.CanRecord = canRecord;
            TransportController.CanSetGesture = canSetGesture;
            TransportController.CanSetSecondaryGesture = canSetSecondaryGesture;
            TransportController.CanSetAlternateGesture = canSetAlternateGesture;
            TransportController.CanSetSecondAlternateGesture = canSetSecondAlternateGesture;
            bool canStop;
            // Stop is enabled whenever something plays or play state is mixed. When nothing plays,
            // it follows the recording flag.
            if (isPlaying.GetValueOrDefault() == false & isPlaying.HasValue)
            {
                canStop = !(isRecording.GetValueOrDefault() == false & isRecording.HasValue);
            }
            else
            {
                canStop = true;
            }

            TransportController.CanStop = canStop;
            TransportController.GestureText = ((primaryGestureText == "None") ? string.Empty : primaryGestureText);
            TransportController.SecondaryGestureText = ((secondaryGestureText == "None") ? string.Empty : secondaryGestureText);
            TransportController.AlternateGestureText = ((alternateGestureText == "None") ? string.Empty : alternateGestureText);
            TransportController.SecondAlternateGestureText = ((secondAlternateGestureText == "None") ? string.Empty : secondAlternateGestureText);
            TransportController.GestureType = primaryGestureType;
            TransportController.SecondaryGestureType = secondaryGestureType;
            TransportController.AlternateGestureType = alternateGestureType;
            TransportController.SecondAlternateGestureType = secondAlternateGestureType;
            TransportController.Playspeed = playspeedText;
        }
        else if (IsRecording)
        {
            TransportController.IsRecording = IsRecording;
            TransportController.CanRecord = IsRecording;
        }

        IsUpdating = false;
    }

    /// <summary>
    /// Sets or clears the favorite flag on every selected item. Only enabled items whose parent is
    /// also enabled are put in Favorites, so a disabled item keeps its flag but leaves the list.
    /// </summary>
    public static void SetFavorite(bool isFavorite)
    {
        if (IgnoreFavoriteChanges)
        {
            return;
        }

        IgnoreFavoriteChanges = true;
        foreach (MacroController selectedItem in SelectedItems)
        {
            selectedItem.IsFavorite = isFavorite;
            if (isFavorite && !selectedItem.IsDisabled && !selectedItem.IsParentDisabled)
            {
                // Contains keeps Favorites free of duplicates when an item is already listed.
                if (!Favorites.Contains(selectedItem))
                {
                    Favorites.Add(selectedItem);
                }
            }
            else
            {
                Favorites.Remove(selectedItem);
            }
        }

        IgnoreFavoriteChanges = false;
        Save(false);
    }

    /// <summary>
    /// Disables or enables either the selected folder, when controller is that folder, or every
    /// selected item. In the second case, controller is used only for the comparison.
    /// </summary>
    public static void SetDisabled(MacroController controller, bool isDisabled)
    {
        if (IgnoreIsDisabledChanges)
        {
            return;
        }

        IgnoreIsDisabledChanges = true;
        if (controller == SelectedFolder)
        {
            controller.IsDisabled = isDisabled;
            foreach (MacroController child in controller.Children)
            {
                // Children inherit the folder's state through IsParentDisabled, and each favorite
                // child is added to or removed from Favorites to match.
                child.IsParentDisabled = controller.IsDisabled;
                if (child.IsFavorite)
                {
                    if (child.IsDisabled || child.IsParentDisabled)
                    {
                        RemoveFromFavorites(child);
                    }
                    else
                    {
                        AddToFavorites(child);
                    }
                }
            }
        }
        else
        {
            foreach (MacroController selectedItem in SelectedItems)
            {
                selectedItem.IsDisabled = isDisabled;
                if (selectedItem.IsFavorite)
                {
                    if (selectedItem.IsDisabled || selectedItem.IsParentDisabled)
                    {
                        RemoveFromFavorites(selectedItem);
                    }
                    else
                    {
                        AddToFavorites(selectedItem);
                    }
                }
            }
        }

        // Disabled items change which gestures count, so gestures are re-sorted and conflicts
        // recomputed before the transport refresh. The guard flag stays raised until the refresh
        // is done.
        Save(false);
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
        IgnoreIsDisabledChanges = false;
    }

    /// <summary>
    /// Renames every selected, enabled, writable child of the selected folder, then re-sorts the
    /// folder and scrolls to the last renamed child.
    /// </summary>
    public static void SetName(string name)
    {
        if (IgnoreNameChanges)
        {
            return;
        }

        IgnoreNameChanges = true;
        int copyNumber = -1;
        if (SelectedFolder != null)
        {
            int index = -1;
            MacroController targetController = null;
            foreach (MacroController child in SelectedFolder.Children)
            {
                if (!child.IsDisabled && !child.IsReadOnly && child.IsSelected)
                {
                    // The post-increment numbers duplicates: the first selected child gets the
                    // plain name and later ones get "name (1)", "name (2)" and so on, because copyNumber
                    // runs from -1 to 0 to 1.
                    if (copyNumber++ >= 0)
                    {
                        child.Name = $"{name} ({copyNumber})";
                    }
                    else
                    {
                        child.Name = name;
                    }

                    targetController = child;
                }
            }

            // Sorting may move the renamed children, so the scroll index is looked up after the
            // sort.
            SelectedFolder.SortChildren();
            Save(false);
            if (targetController != null)
            {
                index = SelectedFolder.Children.IndexOf(targetController);
                // The new index is passed as the event's sender, boxed as a double, not as a pixel
                // offset.
                ScrollRequest?.Invoke((double)index, EventArgs.Empty);
            }
        }

        IgnoreNameChanges = false;
    }

    /// <summary>
    /// Renames one controller found by id. It acts only when more than one item is selected, and
    /// skips read-only controllers and session folders.
    /// </summary>
    public static void SetName(string name, Guid id)
    {
        if (IgnoreNameChanges || SelectedItems.Count <= 1)
        {
            return;
        }

        MacroController macroController = Find(id);
        if (macroController != null && !macroController.IsReadOnly && macroController.Type != ElementType.SessionFolder)
        {
            MacroController parent = FindParent(macroController);
            // Re-sorting runs only when the name actually changes. A top-level controller is
            // sorted within Controllers itself.
            if (macroController.Name != name)
            {
                macroController.Name = name;
                if (parent != null)
                {
                    parent.SortChildren();
                }
                else
                {
                    SortControllerCollectionByName(Controllers);
                }
            }
        }

        // Save runs even when the id is not found or the name is unchanged.
        Save(false);
        IgnoreNameChanges = false;
    }

    /// <summary>
    /// Parses the playspeed text chosen in the transport and applies it to every enabled, writable,
    /// selected macro whose parent is enabled.
    /// </summary>
    public static void SetPlayspeed(string playspeed)
    {
        if (IgnorePlayspeedChanges || string.IsNullOrEmpty(playspeed))
        {
            return;
        }

        IgnorePlayspeedChanges = true;
        foreach (MacroController selectedItem in SelectedItems)
        {
            if (!selectedItem.IsDisabled && !selectedItem.IsParentDisabled && selectedItem.Type == ElementType.Macro && !selectedItem.IsReadOnly)
            {
                // The localized snapshot label maps to -1, the same value that
                // UpdateTransportControls turns back into that label.
                if (playspeed == Strings.Snapshot)
                {
                    selectedItem.Playspeed = -1.0;
                }
                else
                {
                    // "%" is stripped before parsing, so "150%" becomes 150.0. double.Parse uses
                    // the current culture and throws FormatException on any other text.
                    selectedItem.Playspeed = double.Parse(playspeed.Replace("%", ""));
                }
            }
        }

        UpdateTransportControls();
        IgnorePlayspeedChanges = false;
        Save(false);
    }

    /// <summary>
    /// Single-item form of SetFavorite, keyed by id, with the same Favorites membership rule. Save
    /// runs even when no controller matches.
    /// </summary>
    public static void SetFavorite(bool isFavorite, Guid id)
    {
        MacroController macroController = Find(id);
        if (macroController != null)
        {
            macroController.IsFavorite = isFavorite;
            if (isFavorite && !macroController.IsDisabled && !macroController.IsParentDisabled)
            {
                if (!Favorites.Contains(macroController))
                {
                    Favorites.Add(macroController);
                }
            }
            else
            {
                Favorites.Remove(macroController);
            }
        }

        Save(false);
    }

    /// <summary>
    /// Standard list selection. A plain click replaces the selection, Control toggles one item, and
    /// Shift selects the range from the anchor (LastSelectedItem) to the clicked item. Folders and
    /// other non-macro types are sent to SelectFolder.
    /// </summary>
    public static void Select(MacroController controller, bool forceSingleSelection = false)
    {
        if (controller.Type != ElementType.Macro)
        {
            SelectFolder(controller);
            return;
        }

        ModifierKeys modifierKeys = ModifierKeys.None;
        // The modifiers are read through NetUtilities.InvokeIfNecessary into a captured local, so
        // the value is available after the delegate runs.
        NetUtilities.InvokeIfNecessary(new Action(delegate
        {
            modifierKeys = Keyboard.Modifiers;
        }));
        if (forceSingleSelection)
        {
            modifierKeys = ModifierKeys.None;
        }

        if (modifierKeys == ModifierKeys.None)
        {
            ClearSelections();
        }

        // Selecting the last child asks the view to scroll, passing the child count as the sender.
        if (ScrollRequest != null && SelectedFolder != null && SelectedFolder.Children.Count > 0)
        {
            int childCount = SelectedFolder.Children.Count();
            if (SelectedFolder.Children.IndexOf(controller) == childCount - 1)
            {
                ScrollRequest.Invoke((double)childCount, EventArgs.Empty);
            }
        }

        // Only None, Control and Shift alone are handled. Any combination, such as Control+Shift,
        // matches no case and changes nothing beyond the transport refresh.
        switch (modifierKeys)
        {
            case ModifierKeys.None:
                ForceSelect(controller, false);
                LastSelectedItem = controller;
                break;
            case ModifierKeys.Control:
                LastSelectedItem = controller;
                // Toggling off the anchor moves the anchor to the newest remaining selection, or
                // to null when nothing is left selected.
                if (controller.IsSelected)
                {
                    controller.Unselect();
                    SelectedItems.Remove(controller);
                    LastSelectedItem = SelectedItems.LastOrDefault();
                }
                else
                {
                    ForceSelect(controller, false);
                }

                break;
            case ModifierKeys.Shift:
                {
                    // The anchor is not updated in this branch, so repeated Shift-clicks all
                    // measure from the same item. Example: anchor at 2, click at 5 selects 2
                    // through 5; a later click at 0 selects 0 through 2.
                    if (SelectedItems.Count > 0)
                    {
                        ClearSelections();
                        // An anchor left over from another folder cannot define a range, so it is
                        // dropped. The fallback below then selects just the clicked item.
                        if (LastSelectedItem != null && SelectedFolder?.Children.Count > 0 && !SelectedFolder.Children.Contains(LastSelectedItem))
                        {
                            LastSelectedItem = null;
                        }

                        if (LastSelectedItem != null && SelectedFolder?.Children.Count > 0)
                        {
                            ObservableCollection<MacroController> children = SelectedFolder.Children;
                            int anchorIndex = children.IndexOf(LastSelectedItem);
                            int clickedIndex = children.IndexOf(controller);
                            if (anchorIndex > clickedIndex)
                            {
                                for (int i = anchorIndex; i >= clickedIndex; i--)
                                {
                                    // The Count check keeps an index past the end of the list from
                                    // being used.
                                    if (children.Count > i)
                                    {
                                        ForceSelect(children[i], false);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = anchorIndex; i <= clickedIndex; i++)
                                {
                                    if (children.Count > i)
                                    {
                                        ForceSelect(children[i], false);
                                    }
                                }
                            }
                        }
                    }

                    // Covers a Shift-click with nothing selected yet, and the dropped-anchor case.
                    // The clicked item becomes both the selection and the new anchor.
                    if (SelectedItems.Count == 0 || LastSelectedItem == null)
                    {
                        ForceSelect(controller, false);
                        LastSelectedItem = controller;
                    }

                    break;
                }
        }

        // IgnoreSaveRequests is held true only while the transport controls are refreshed.
        IgnoreSaveRequests = true;
        UpdateTransportControls();
        IgnoreSaveRequests = false;
    }

    /// <summary>
    /// Toggles recording. If a recording is running, it stops the recording item, reveals and
    /// selects it, and scrolls to it. Otherwise it starts recording into the single selected item.
    /// With several or no items selected, nothing starts.
    /// </summary>
    public static void Record(bool append = false)
    {
        if (IsRecording)
        {
            if (RecordingItem != null)
            {
                RecordingItem.Stop();
                // The parent is expanded before scrolling so the item's row is visible at the
                // computed position.
                MacroController macroController = FindParent(RecordingItem);
                if (macroController != null && !macroController.IsExpanded)
                {
                    macroController.Expand();
                }

                ForceSelect(RecordingItem, false);
                LastSelectedItem = RecordingItem;
                int positionalOffsetIndex = GetPositionalOffsetIndex(RecordingItem);
                // The scroll offset is the item's positional index times 22.0, for example index 5
                // gives 110.
                ScrollRequest?.Invoke(positionalOffsetIndex * 22.0, EventArgs.Empty);
                RecordingItem = null;
            }
        }
        else if (SelectedItems.Count == 1)
        {
            RecordingItem = SelectedItems[0];
            RecordingItem.Record(append);
        }

        UpdateTransportControls();
    }

    /// <summary>
    /// With no modifiers held, creates a new macro at 100% speed, places it, selects only it and
    /// starts recording into it. With Shift held alone, it toggles recording of the current
    /// selection instead.
    /// </summary>
    public static void RecordNewMacro(string name = "Untitled Macro")
    {
        if (Keyboard.Modifiers == ModifierKeys.None)
        {
            MacroController macroController = new MacroController
            {
                Name = name,
                Type = ElementType.Macro,
                Playspeed = 100.0,
                IsParented = true
            };
            // All four gesture slots of the new macro are registered in the shared Gestures
            // collection, so conflict checks can see them.
            Gestures.Add(macroController.PrimaryGesture);
            Gestures.Add(macroController.SecondaryGesture);
            Gestures.Add(macroController.AlternateGesture);
            Gestures.Add(macroController.SecondAlternateGesture);
            // The new macro goes beside the anchor macro in the same parent, or inside the anchor
            // folder, provided that parent or folder is writable. Otherwise, or when nothing is
            // anchored, it goes to the session folder.
            if (LastSelectedItem != null)
            {
                if (LastSelectedItem.Type == ElementType.Macro)
                {
                    MacroController parent = FindParent(LastSelectedItem);
                    if (parent != null)
                    {
                        if (!parent.IsReadOnly)
                        {
                            parent.Children.Add(macroController);
                            // The new child inherits the parent's disabled state, so it is treated
                            // like its siblings.
                            macroController.IsParentDisabled = parent.IsDisabled;
                            if (!parent.IsExpanded)
                            {
                                parent.Expand();
                            }
                        }
                        else
                        {
                            AddItemToSessionFolder(macroController);
                        }
                    }
                    else
                    {
                        AddItemToSessionFolder(macroController);
                    }
                }
                else if (!LastSelectedItem.IsReadOnly)
                {
                    macroController.IsParentDisabled = LastSelectedItem.IsDisabled;
                    LastSelectedItem.Children.Add(macroController);
                    if (!LastSelectedItem.IsExpanded)
                    {
                        LastSelectedItem.Expand();
                    }
                }
                else
                {
                    AddItemToSessionFolder(macroController);
                }
            }
            else
            {
                AddItemToSessionFolder(macroController);
            }

            ClearSelections();
            if (ScrollRequest != null)
            {
                // This scroll uses a factor of 21.0 per positional index, for example index 5
                // gives 105.
                ScrollRequest(GetPositionalOffsetIndex(macroController) * 21.0, EventArgs.Empty);
            }

            // The selection is set directly, not through Select, so the current keyboard modifiers
            // cannot change it.
            macroController.Select();
            LastSelectedItem = macroController;
            SelectedItems.Add(macroController);
            macroController.Record(false);
            UpdateTransportControls();
        }
        else if (Keyboard.Modifiers == ModifierKeys.Shift)
        {
            Record();
        }
    }

    /// <summary>
    /// Starts capture of the primary gesture. The preparing call first clears every capture flag,
    /// so at most one slot is ever capturing.
    /// </summary>
    public static void RecordPrimaryGesture()
    {
        PrepareForGestureRecording();
        TransportController.IsRecordingPrimaryGesture = true;
    }

    public static void RecordSecondaryGesture()
    {
        PrepareForGestureRecording();
        TransportController.IsRecordingSecondaryGesture = true;
    }

    public static void RecordAlternateGesture()
    {
        PrepareForGestureRecording();
        TransportController.IsRecordingAlternateGesture = true;
    }

    public static void RecordSecondAlternateGesture()
    {
        PrepareForGestureRecording();
        TransportController.IsRecordingSecondAlternateGesture = true;
    }

    /// <summary>
    /// Ends inline editing on the selected items and turns off hit testing and every transport
    /// capability while a gesture is captured. CancelOrReset*Gesture or UpdateTransportControls
    /// later restores them.
    /// </summary>
    private static void PrepareForGestureRecording()
    {
        foreach (MacroController selectedItem in SelectedItems)
        {
            selectedItem.IsEditing = false;
        }

        TransportController.IsHitTestVisible = false;
        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        TransportController.CanLoop = false;
        TransportController.CanPlay = false;
        TransportController.CanRecord = false;
        TransportController.CanChangePlayspeed = false;
        TransportController.CanSetGesture = false;
        TransportController.CanSetSecondaryGesture = false;
        TransportController.CanSetAlternateGesture = false;
        TransportController.CanSetSecondAlternateGesture = false;
    }

    /// <summary>
    /// Serves two purposes. During primary-gesture capture it cancels the capture. Otherwise it
    /// clears the primary gesture of every selected item to an empty keyboard gesture. Either way,
    /// hit testing and all capture flags are restored, and gestures, conflicts and the transport
    /// are recomputed.
    /// </summary>
    public static void CancelOrResetPrimaryGesture()
    {
        TransportController.IsHitTestVisible = true;
        if (!TransportController.IsRecordingPrimaryGesture)
        {
            foreach (MacroController selectedItem in SelectedItems)
            {
                selectedItem.SetPrimaryGesture(new Gesture(GestureType.Keyboard, string.Empty));
            }
        }

        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Same cancel-or-clear rule as the primary form, applied to the secondary gesture slot.
    /// </summary>
    public static void CancelOrResetSecondaryGesture()
    {
        TransportController.IsHitTestVisible = true;
        if (!TransportController.IsRecordingSecondaryGesture)
        {
            foreach (MacroController selectedItem in SelectedItems)
            {
                selectedItem.SetSecondaryGesture(new Gesture(GestureType.Keyboard, string.Empty));
            }
        }

        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Same cancel-or-clear rule, applied to the alternate gesture slot.
    /// </summary>
    public static void CancelOrResetAlternateGesture()
    {
        TransportController.IsHitTestVisible = true;
        if (!TransportController.IsRecordingAlternateGesture)
        {
            foreach (MacroController selectedItem in SelectedItems)
            {
                selectedItem.SetAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
            }
        }

        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Same cancel-or-clear rule, applied to the second alternate gesture slot.
    /// </summary>
    public static void CancelOrResetSecondAlternateGesture()
    {
        TransportController.IsHitTestVisible = true;
        if (!TransportController.IsRecordingSecondAlternateGesture)
        {
            foreach (MacroController selectedItem in SelectedItems)
            {
                selectedItem.SetSecondAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
            }
        }

        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Gives each selected item a new gesture copied from its default for the primary slot, and
    /// empty keyboard gestures for the other three slots. Then it ends any gesture capture and
    /// recomputes gestures, conflicts and the transport.
    /// </summary>
    public static void ResetToDefaultGestures()
    {
        foreach (MacroController selectedItem in SelectedItems)
        {
            selectedItem.SetPrimaryGesture(new Gesture(selectedItem.DefaultGesture.Type, selectedItem.DefaultGesture.Value));
            selectedItem.SetSecondaryGesture(new Gesture(GestureType.Keyboard, string.Empty));
            selectedItem.SetAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
            selectedItem.SetSecondAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
        }

        TransportController.IsRecordingPrimaryGesture = false;
        TransportController.IsRecordingSecondaryGesture = false;
        TransportController.IsRecordingAlternateGesture = false;
        TransportController.IsRecordingSecondAlternateGesture = false;
        SortGestures();
        UpdateConflicts();
        UpdateTransportControls();
    }

    /// <summary>
    /// Adds an item to Favorites only if it and its parent are enabled and it is not already
    /// listed. The IsFavorite flag is left unchanged.
    /// </summary>
    public static void AddToFavorites(MacroController item)
    {
        if (!item.IsParentDisabled && !item.IsDisabled && !Favorites.Contains(item))
        {
            Favorites.Add(item);
        }
    }

    /// <summary>
    /// Removes only items still flagged as favorite. The flag itself is left set, so a later enable
    /// can add the item back.
    /// </summary>
    public static void RemoveFromFavorites(MacroController item)
    {
        if (item.IsFavorite && Favorites.Contains(item))
        {
            Favorites.Remove(item);
        }
    }

    /// <summary>
    /// Only re-sorts the gesture list through SortGestures.
    /// </summary>
    public static void MoveToNextConflict(MacroController sender)
    {
        SortGestures();
    }

    public static bool HasItemsToPaste()
    {
        return ClipboardItems.Count > 0;
    }

    /// <summary>
    /// Starts a drag of the current selection. Top-level folders and session folders, except the
    /// one being viewed, accept drops. Their children never do. The data is a copy of SelectedItems
    /// under the "Macros" format, so selection changes during the drag do not alter it.
    /// </summary>
    public static void ConfigureDrag(MacroItemControl control)
    {
        List<MacroController> data = new List<MacroController>(SelectedItems);
        if (data.Count <= 0)
        {
            return;
        }

        foreach (MacroController controller in Controllers)
        {
            if (controller != SelectedFolder && (controller.Type == ElementType.Folder || controller.Type == ElementType.SessionFolder))
            {
                controller.AllowDrops = true;
                foreach (MacroController child in controller.Children)
                {
                    child.AllowDrops = false;
                }
            }
            else
            {
                controller.AllowDrops = false;
                foreach (MacroController child in controller.Children)
                {
                    child.AllowDrops = false;
                }
            }
        }

        // DragDrop.DoDragDrop blocks until the drag ends. Copy, move, link and scroll effects are
        // all offered to the drop target.
        DragDrop.DoDragDrop(control, new DataObject("Macros", data), DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
    }
}
