/*
 * Static helpers for a macro configuration manager: they resolve gesture conflicts, list gestures
 * that can't be bound, map macros to and from a flat row index, and push state to registered
 * manager components, web interfaces and editors. All methods share static collections:
 * Controllers is a list of top-level macros or folders, each with one level of Children.
 * GotoNextGestureConflictFromLastSelected ties the conflict helpers together: GetGestureMatch
 * finds the conflicted slot, ContainsGestureMatch and SetCurrentIndex choose the next conflicting
 * row, and GetIndexOfItem and GetItemAtIndex turn it into a controller to select. The nonbindable
 * helpers fill NonbindableGestures, which IsNonBindableGesture later scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Components.UI.Shortcuts;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Macros.Input;
using Components.UI.Macros.Controls;

namespace Components.UI.Macros
{
    public sealed partial class ConfigurationManager
    {
        /// <summary>
        /// Numbering starts at 1, so Xlsx is 2, Json 3 and JavaScript 4; the default value 0
        /// matches no named member.
        /// </summary>
        private enum ExportFileFormat { Xdm = 1, Xlsx, Json, JavaScript }

        /// <summary>
        /// Builds one value from every enabled Surface gesture and writes it to both the
        /// surface_macro and surface_delete_macro shortcut states. With none enabled, both get an
        /// empty string; with one, its Value; with several, distinct values joined by "|", so
        /// values A, B, A give "A|B".
        /// </summary>
        private static void UpdateGestureListState()
        {
            string surfaceValue = string.Empty;
            List<Gesture> enabledSurfaceGestures = Gestures.Where(item => item.IsEnabled && item.Type == GestureType.Surface).ToList();
            if (enabledSurfaceGestures.Count > 0)
            {
                List<string> surfaceValues = new List<string>();
                if (enabledSurfaceGestures.Count > 1)
                {
                    foreach (Gesture surfaceGesture in enabledSurfaceGestures)
                    {
                        if (!surfaceValues.Contains(surfaceGesture.Value) && surfaceGesture.IsEnabled)
                            surfaceValues.Add(surfaceGesture.Value);
                    }
                    if (surfaceValues.Count > 0)
                        surfaceValue = string.Join("|", surfaceValues.ToArray());
                }
                else if (enabledSurfaceGestures[0].IsEnabled)
                    surfaceValue = enabledSurfaceGestures[0].Value;
            }
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState("surface_macro", surfaceValue, "macros", true);
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState("surface_delete_macro", surfaceValue, "macros", true);
        }
        /// <summary>
        /// Linear scan of NonbindableGestures: the type must match exactly, but the value is
        /// compared ignoring case.
        /// </summary>
        internal static bool IsNonBindableGesture(Gesture gesture)
        {
            foreach (Gesture NonbindableGesture in NonbindableGestures)
            {
                if (gesture.Type == NonbindableGesture.Type && string.Compare(gesture.Value, NonbindableGesture.Value, true) == 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the text form used for keyboard gestures: the Key enum name alone without
        /// modifiers, else the modifier flags' string with commas turned into plus signs, followed
        /// by "+" and the key, so Control with Key.S gives "Control+S".
        /// </summary>
        private static string GetKeyboardString(ModifierKeys modifiers, Key key)
        {
            string _key = Enum.GetName(typeof(Key), key);
            if (modifiers == ModifierKeys.None)
                return _key;
            return modifiers.ToString().Trim().Replace(',', '+') + "+" + _key;
        }
        /// <summary>
        /// Returns the item's flat index, counting every top-level controller and then each of its
        /// children, whether expanded or not. For Controllers [A with a1, a2; B], A is 0, a1 is 1,
        /// a2 is 2 and B is 3; null or an unknown item gives -1.
        /// </summary>
        private static int GetIndexOfItem(MacroController item)
        {
            int result = -1;
            if (item == null)
                return result;
            foreach (MacroController controller in Controllers)
            {
                result++;
                if (controller == item)
                    return result;
                foreach (MacroController child in controller.Children)
                {
                    result++;
                    if (child == item)
                        return result;
                }
            }

            return -1;
        }
        /// <summary>
        /// Inverse of GetIndexOfItem over the same flat layout with one level of children. Index 0
        /// or any negative index returns the first controller, and an index past the end returns
        /// null. For [A with a1, a2; B], index 2 gives childIndex 2 - 0 = 2, so Children[1] is a2;
        /// index 3 skips A's two children, moves currentIndex to 2, then matches B at 3.
        /// </summary>
        private static MacroController GetItemAtIndex(int index)
        {
            if (Controllers == null || Controllers.Count <= 0)
                return null;
            if (index == 0 || index <= -1)
                return Controllers[0];
            int currentIndex = -1;
            foreach(MacroController controller in Controllers)
            {
                currentIndex++;
                if (index == currentIndex)
                    return controller;
                if (controller.Children.Count > 0)
                {
                    // An index inside this controller's child range is resolved here; otherwise
                    // the children are skipped so the next top-level item lands on the right
                    // number.
                    if (index <= (currentIndex + controller.Children.Count))
                    {
                        int childIndex = index - currentIndex;
                        return controller.Children[childIndex - 1];
                    }
                    else
                        currentIndex += controller.Children.Count;
                }
            }
            return null;
        }
        /// <summary>
        /// Like GetIndexOfItem, but children count only when their parent is expanded, giving the
        /// row position on screen. For [A with a1, a2; B], B is 3 when A is expanded and 1 when
        /// collapsed.
        /// </summary>
        private static int GetPositionalOffsetIndex(MacroController controller)
        {
            int result = -1;
            if (controller == null)
                return result;

            foreach(MacroController item in Controllers)
            {
                result++;
                if (item == controller)
                    return result;
                if (item.IsExpanded)
                {
                    foreach(MacroController child in item.Children)
                    {
                        result++;
                        if (child == controller)
                            return result;
                    }
                }
            }
            // When the controller isn't found, this returns the last visible row's index, not -1;
            // only a null controller or an empty list gives -1.
            return result;
        }
        /// <summary>
        /// Marks the key as nonbindable under each of the eleven listed modifier combinations,
        /// using GetKeyboardString so entries match the gesture text form.
        /// </summary>
        private static void AddNonBindableComboForAllModifiers(Key key)
        {
            foreach (ModifierKeys modifier in new ModifierKeys[] { ModifierKeys.None, ModifierKeys.Alt, ModifierKeys.Alt | ModifierKeys.Control, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Windows, ModifierKeys.Control, ModifierKeys.Control | ModifierKeys.Shift, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Windows, ModifierKeys.Shift, ModifierKeys.Shift | ModifierKeys.Windows, ModifierKeys.Windows })
            {
                NonbindableGestures.Add(new Gesture(GestureType.Keyboard, GetKeyboardString(modifier, key)));
            }
        }
        /// <summary>
        /// Wraps a key mapping as a read-only, parented macro with one command at time code 0, and
        /// uses the mapping's shortcut as both its default and primary keyboard gesture.
        /// </summary>
        private static MacroController CreateItemFromMapping(KeyMapping mapping)
        {
            MacroController result = new MacroController(mapping.Identifier, false) { Name = mapping.Alias, Type = ElementType.Macro, IsReadOnly = true, IsLooped = false, IsFavorite = false, IsHidden = false, IsParented = true, Playspeed = -1 };
            result.Commands.Add(new ShortcutEntry { Key = mapping.Shortcut, Value = mapping.Value, TimeCode = 0 });
            result.DefaultGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
            result.PrimaryGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());

            return result;
        }
        private static void AddToNonbindable(KeyMapping mapping)
        {
            NonbindableGestures.Add(new Gesture(GestureType.Keyboard, mapping.GetKeyboardShortcut()));
        }
       
        /// <summary>
        /// Both handlers are declared as null first so each lambda can unsubscribe the other.
        /// Losing focus closes the dialog; the handlers are already removed by then, so the Closing
        /// event raised by Close does not run them again.
        /// </summary>
        private static ConfirmationDialog CreateDeleteDialog(string title, string message)
        {
            ConfirmationDialog dialog = new ConfirmationDialog(title, message);

            CancelEventHandler closingHandler = null;
            EventHandler deactivateHandler = null;
            closingHandler = delegate (object sender, CancelEventArgs args)
            {
                dialog.Closing -= closingHandler;
                dialog.Deactivated -= deactivateHandler;
            };
            deactivateHandler = delegate (object sender, EventArgs args)
            {
                dialog.Closing -= closingHandler;
                dialog.Deactivated -= deactivateHandler;
                dialog.Close();
            };
            dialog.Closing += closingHandler;
            dialog.Deactivated += deactivateHandler;

            return dialog;
        }        
        /// <summary>
        /// Runs synchronously on the UI thread. The focused element is made non-focusable for a
        /// moment so keyboard focus can move to the main window, then set back before the window is
        /// activated.
        /// </summary>
        private static void ForceWindowFocus()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IInputElement focusedElement = Keyboard.FocusedElement;
                if (focusedElement != null)
                    focusedElement.Focusable = false;
                Keyboard.Focus(Application.Current.MainWindow);
                if (focusedElement != null)
                    focusedElement.Focusable = true;
                Application.Current?.MainWindow?.Activate();
            });
        }
        /// <summary>
        /// Selects the next item that shares the last selected item's conflicted gesture, wrapping
        /// to the first match when none comes after it. Nothing happens when there is no selection,
        /// no conflicted slot matches the type and text, or the only match is the selected item.
        /// </summary>
        public static void GotoNextGestureConflictFromLastSelected(GestureType type, string gestureText)
        {
            int currentIndex = -1;
            int selectedIndex = -1;
            MacroController selectedItem = LastSelectedItem;
            Gesture match = GetGestureMatch(selectedItem, type, gestureText);
            if (selectedItem != null && match != null)
            {
                selectedIndex = GetIndexOfItem(selectedItem);
                foreach (MacroController controller in Controllers)
                {
                    if (!controller.IsHidden && controller != selectedItem)
                    {

                        if (ContainsGestureMatch(controller, match))
                        {
                            int index = GetIndexOfItem(controller);
                            // The index passed in is the flat index from GetIndexOfItem, so
                            // SetCurrentIndex compares candidates in the same numbering as
                            // selectedIndex.
                            SetCurrentIndex(ref currentIndex, ref selectedIndex, ref index);
                        }
                        if (controller.Children.Count > 0)
                        {
                            foreach (MacroController child in controller.Children)
                            {
                                if (!child.IsHidden && controller != selectedItem && ContainsGestureMatch(child, match))
                                {
                                    int index = GetIndexOfItem(child);
                                    SetCurrentIndex(ref currentIndex, ref selectedIndex, ref index);
                                }
                            }
                        }
                    }
                }
                // currentIndex is still -1 when no other item matched. It can also equal
                // selectedIndex; both cases leave the selection unchanged.
                if (currentIndex != -1 && currentIndex != selectedIndex)
                {
                    MacroController selectItem = GetItemAtIndex(currentIndex);
                    if (selectItem != null)
                    {
                        ClearSelections();
                        ForceSelect(selectItem, false);
                        LastSelectedItem = selectItem;
                        UpdateTransportControls();
                        // A parented item may sit in a collapsed folder, so the folder is expanded
                        // to make the selection visible.
                        if (selectItem.IsParented)
                        {
                            MacroController controller = FindParent(selectItem);
                            if (!controller.IsExpanded)
                                controller.ForceExpand();
                        }
                        if (ScrollRequest != null)
                        {
                            // SingleOrDefault gives null when no folder contains the item, so this
                            // scroll step only runs for items that sit inside a folder.
                            MacroController sFolder = Controllers.SingleOrDefault(x => x.Children.Contains(selectItem));
                            if (sFolder != null)
                            {
                                int itemIndex = sFolder.Children.IndexOf(selectItem);
                                SelectFolder(sFolder, true);
                                Select(selectItem, false);
                                // The scroll position passed is the item's index within its
                                // folder, not its flat index.
                                ScrollRequest((double)itemIndex, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks the four gesture slots in the order primary, secondary, alternate, second
        /// alternate. It returns the first slot that is marked conflicted and whose type and
        /// user-friendly text match exactly, case included. It returns null for a null controller
        /// or empty text.
        /// </summary>
        private static Gesture GetGestureMatch(MacroController controller, GestureType type, string gestureText)
        {
            Gesture result = null;
            if (controller == null || string.IsNullOrEmpty(gestureText))
                return result;

            if (controller.PrimaryGesture.IsConflicted && controller.PrimaryGesture.Type == type && controller.PrimaryGesture.UserFriendlyValue == gestureText)
                return controller.PrimaryGesture;
            if (controller.SecondaryGesture.IsConflicted && controller.SecondaryGesture.Type == type && controller.SecondaryGesture.UserFriendlyValue == gestureText)
                return controller.SecondaryGesture;
            if (controller.AlternateGesture.IsConflicted && controller.AlternateGesture.Type == type && controller.AlternateGesture.UserFriendlyValue == gestureText)
                return controller.AlternateGesture;
            if (controller.SecondAlternateGesture.IsConflicted && controller.SecondAlternateGesture.Type == type && controller.SecondAlternateGesture.UserFriendlyValue == gestureText)
                return controller.SecondAlternateGesture;

            return result;
        }
        /// <summary>
        /// A match needs the candidate's own slot to be conflicted as well, since this reuses
        /// GetGestureMatch with the gesture's user-friendly text.
        /// </summary>
        private static bool ContainsGestureMatch(MacroController controller, Gesture gesture)
        {
            return GetGestureMatch(controller, gesture.Type, gesture.UserFriendlyValue) != null;
        }
        /// <summary>
        /// Keeps the smallest candidate index above selectedIndex, or else the smallest one
        /// overall, so the search wraps around. With selected 3 and matches 1, 5, 7 in that order:
        /// 1 is taken first, 5 replaces it because 1 is before the selection, and 7 is ignored
        /// because 5 is closer. With only 1 and 2, the result stays 1.
        /// </summary>
        private static void SetCurrentIndex(ref int currentIndex, ref int selectedIndex, ref int index)
        {
            if (currentIndex == -1)
            {
                currentIndex = index;
                return;
            }
            if (index > selectedIndex)
            {
                if (currentIndex == selectedIndex || (currentIndex > selectedIndex && index < currentIndex) || (currentIndex < selectedIndex))
                {
                    currentIndex = index;
                    return;
                }
            }
            else if (index < selectedIndex && currentIndex < selectedIndex && index < currentIndex)
                currentIndex = index;
        }
        private static List<MacroController> GetConflictedControlsFromGesture(Gesture gesture)
        {
            return GetConflictedControlsFromGestureCollection(gesture, Controllers);
        }
        /// <summary>
        /// Recursive; hidden controllers are skipped along with their children. A controller counts
        /// when any slot is the given gesture under == or has the same type and Value. Because of
        /// the else-if chain, children are searched only when their parent did not match, so a
        /// matching folder adds itself but none of its children.
        /// </summary>
        private static List<MacroController> GetConflictedControlsFromGestureCollection(Gesture gesture, IEnumerable<MacroController> collection)
        {
            List<MacroController> results = new List<MacroController>();
            foreach (MacroController controller in collection)
            {
                if (controller.IsHidden)
                    continue;
                if (controller.PrimaryGesture == gesture || controller.SecondaryGesture == gesture || controller.AlternateGesture == gesture || controller.SecondAlternateGesture == gesture)
                    results.Add(controller);
                else if (controller.PrimaryGesture.Type == gesture.Type && controller.PrimaryGesture.Value == gesture.Value)
                    results.Add(controller);
                else if (controller.SecondaryGesture.Type == gesture.Type && controller.SecondaryGesture.Value == gesture.Value)
                    results.Add(controller);
                else if (controller.AlternateGesture.Type == gesture.Type && controller.AlternateGesture.Value == gesture.Value)
                    results.Add(controller);
                else if (controller.SecondAlternateGesture.Type == gesture.Type && controller.SecondAlternateGesture.Value == gesture.Value)
                    results.Add(controller);
                else if (controller.Children.Count > 0)
                {
                    List<MacroController> childResults = GetConflictedControlsFromGestureCollection(gesture, controller.Children);
                    if (childResults.Count > 0)
                        results.AddRange(childResults);
                }
            }
            return results;
        }
        /// <summary>
        /// Event handler that saves without the flag passed as true elsewhere; the sender and
        /// arguments are ignored.
        /// </summary>
        private static void OnSaveForExit(object sender, EventArgs e)
        {
            Save(false);
        }
        /// <summary>
        /// Registering the same component twice has no effect.
        /// </summary>
        public static void RegisterComponentManager(IMacroManagerComponent eventManager)
        {
            if (!ManagerComponents.Contains(eventManager))
                ManagerComponents.Add(eventManager);
        }
        /// <summary>
        /// Returns the distinct names of manager components whose macro events refer to any of the
        /// given controllers by Identifier. The result is empty for null or empty input. The inner
        /// loop stops at the first hit, and a component whose name is already listed is skipped, so
        /// each name appears once.
        /// </summary>
        private static List<string> GetManagerWhichContainController(List<MacroController> controllers)
        {
            List<string> result = new List<string>();
            if(controllers != null && controllers.Count>0)
            {
                List<Guid> controllerIds = controllers.Select(item => item.Identifier).ToList();
                foreach (IMacroManagerComponent component in ManagerComponents)
                {
                    if (result.Contains(component.Name))
                        continue;
                    foreach(IMacroEventComponent eventComponent in component.MacroEvents)
                    {
                        if (controllerIds.Contains(eventComponent.ID))
                        {
                            result.Add(component.Name);
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Only a new interface gets the current page, built before it is added; a duplicate
        /// registration sends no update.
        /// </summary>
        public static void RegisterWebInterface(IMacroWebInterface webInterface)
        {
            if(!WebInterfaceComponents.Contains(webInterface))
            {
                string xml = GetPageUpdates().ToString();
                WebInterfaceComponents.Add(webInterface);
                webInterface.UpdatePage(xml);
            }
        }
        /// <summary>
        /// The page XML is built once and the same string is sent to every registered interface.
        /// </summary>
        public static void UpdateWebInterfaces()
        {
            string xml = GetPageUpdates().ToString();
            foreach(IMacroWebInterface webInterface in WebInterfaceComponents)
            {
                webInterface.UpdatePage(xml);
            }
        }
        /// <summary>
        /// Applies one visibility value to every open editor.
        /// </summary>
        public static void SetVisibility(Visibility value)
        {
            foreach (MacroExplorerController controller in Editors)
                controller.Visibility = value;
        }
    }
}
