/*
 * Keeps ConfigurationManager's macro tree (Controllers), its flat Gestures list, Favorites and
 * selection state in step while configurations and add-ons load, folders and macros are moved or
 * deleted, and shortcuts fire. Loading parses header XML into MacroController trees and registers
 * the four gestures (primary, secondary, alternate, second alternate) of the macros it reads. It
 * then reconciles the system-command folder with KeyboardConfiguration. SortGestures keeps
 * Gestures ordered by Value using ordinal, case-insensitive comparison, and both the adjacency
 * scan in UpdateConflicts and the binary search in TriggerFromGesture depend on that order.
 * DeleteFolder shows the sequence an edit needs: reset conflicts, sort gestures, recompute
 * conflicts, refresh transport controls, then Save. External XML messages are parsed and handed to
 * ProcessCommunications on a background task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Macros.Input;
using Components.UI.Shortcuts;
using FrameWork.Communication3.CLR;
using FrameWork.Communication3.CLR.Experimental;
using Framework.UI;
using NeoSmart.AsyncLock;

namespace Components.UI.Macros {
    #region - /* Configuration Manager Class */
    /// <summary>
    /// Static class for working with settings and structures
    /// </summary>
    public sealed partial class ConfigurationManager {
        #region - /* Management Methods */
        /// <summary>
        /// Complete the drop action for a drag and drop inside a folder
        /// </summary>
        /// <param name="control">The control that is being dropped onto</param>
        /// <param name="dragItems">The collection of items being dropped into this folder</param>
        public static void CompleteDrag(FolderItemControl control, ref List<MacroController> dragItems) {
            // Only folders and session folders accept a drop, so dropping onto a macro does
            // nothing.
            if (control.Controller.Type == ElementType.Folder || control.Controller.Type == ElementType.SessionFolder) {
                // Working on a copy leaves the caller's list untouched while items move between
                // folders; the ref argument is only read.
                List<MacroController> processedMacros = new List<MacroController>(dragItems);
                MacroController controller = control.Controller;
                foreach (MacroController item in processedMacros) {
                    // The dragged items are taken to be in the currently selected folder.
                    // Collection.Remove on an item that isn't there simply returns false.
                    ConfigurationManager.SelectedFolder.Children.Remove(item);
                }
                ConfigurationManager.SelectedFolder.SortChildren();
                // Selecting the drop target makes it SelectedFolder, so the Add calls below go
                // into the target folder.
                ConfigurationManager.SelectFolder(controller, true);
                // Reversing means the last item processed, and so the final LastSelectedItem, is
                // the first dragged item. Dragging [m1, m2, m3] adds m3, m2, m1 and leaves m1 as
                // the focus.
                processedMacros.Reverse();
                ClearSelections();
                // Selections were cleared just before, so after this loop exactly the dropped
                // macros are selected.
                foreach (MacroController macro in processedMacros) {
                    ForceSelect(macro);
                    LastSelectedItem = macro;
                    ConfigurationManager.SelectedFolder.Children.Add(macro);
                }
                ConfigurationManager.SelectedFolder.SortChildren();
                Save(false);
                if (LastSelectedItem != null) {
                    // The scroll target is the focused item's index after the final sort, passed
                    // as the sender argument cast to Double.
                    ScrollRequest?.Invoke((Double)ConfigurationManager.SelectedFolder.Children.IndexOf(LastSelectedItem), EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Delete a folder and all of the children inside of it that aren't read only
        /// </summary>
        /// <param name="item"></param>
        private static void DeleteFolder(MacroController item) {
            // System folders are never deleted here, and a null argument is ignored.
            if (item == null || item.Type == ElementType.SystemFolder) {
                return;
                //Ignore trying to delete the system macros (can't delete read only)
            }
            // Walking backward lets RemoveAt drop the current child without shifting the indexes
            // still to be visited.
            for (Int32 i = item.Children.Count - 1; i >= 0; i--) {
                MacroController tmp = item.Children[i];
                // DeleteMacro is called for every child but does nothing for read-only ones.
                // Read-only children therefore keep their gestures and stay in the folder.
                DeleteMacro(tmp);
                if (!tmp.IsReadOnly) {
                    item.Children.RemoveAt(i);
                    tmp.Delete();
                }
            }
            ClearSelections();
            // Only a plain Folder that ended up empty is removed from the root. Session folders,
            // and folders still holding read-only children, remain with whatever is left in them.
            if (item.Type == ElementType.Folder && item.Children.Count == 0) {
                // Selection moves to the entry after SelectedFolder; when that would run past the
                // end, it falls back to Count - 2. Example: four root entries with SelectedFolder
                // at index 3 give idx 4, which becomes 2.
                Int32 idx = Controllers.IndexOf(SelectedFolder) + 1;
                if (idx >= Controllers.Count) {
                    idx = Controllers.Count - 2;
                }
                SelectFolder(Controllers[idx], true);
                Controllers.Remove(item);
                item.Delete();
            }
            // Removing gestures can change conflicts. So flags are reset, the list is resorted so
            // equal values sit together, conflicts are recomputed, transport controls are
            // refreshed and the result is saved.
            ConfigurationManager.ResetConflicts();
            ConfigurationManager.SortGestures();
            ConfigurationManager.UpdateConflicts();
            ConfigurationManager.UpdateTransportControls();
            Save(false);
        }
        /// <summary>
        /// In addition to deleting the macro should be removed from all of the gestures that follow
        /// </summary>
        /// <param name="item"></param>
        private static void DeleteMacro(MacroController item) {
            // Read-only macros keep their gestures and favorite status. The macro is not removed
            // from any collection or deleted here; DeleteFolder does that after this call.
            if (item != null && !item.IsReadOnly) {
                // All four gesture slots are unregistered, so the macro can no longer be triggered
                // or reported as a conflict.
                Gestures.Remove(item.PrimaryGesture);
                Gestures.Remove(item.SecondaryGesture);
                Gestures.Remove(item.AlternateGesture);
                Gestures.Remove(item.SecondAlternateGesture);
                Favorites.Remove(item);
                // Clears the interrupt slot so it does not keep pointing at a removed macro.
                if (InteruptMacro == item) {
                    InteruptMacro = null;
                }
                // Focus falls back to the last entry in SelectedItems, or to null when that is
                // empty.
                if (LastSelectedItem == item) {
                    LastSelectedItem = SelectedItems.LastOrDefault();
                }
            }
        }
        /// <summary>
        /// Sort a collection by name (useful when an item has been renamed)
        /// </summary>
        /// <param name="collection"></param>
        private static void SortControllerCollectionByName(ObservableCollection<MacroController> collection) {
            // The string keys "0" and "1" put system folders first, then session folders, then
            // plain folders, then everything else. Ties go by Name, then TimeCreated. Example:
            // [Folder B, SystemFolder, Macro A] sorts to [SystemFolder, Folder B, Macro A].
            List<MacroController> sortedList = collection.OrderBy((controller) => {
                return controller.Type == ElementType.SystemFolder ? "0" : "1";
            }).ThenBy((controller) => {
                return controller.Type == ElementType.SessionFolder ? "0" : "1";
            }).ThenBy((controller) => {
                return controller.Type == ElementType.Folder ? "0" : "1";
            }).ThenBy((controller) => {
                return controller.Name;
            }).ThenBy((controller) => {
                return controller.TimeCreated;
            }).ToList();
            // Items are moved in place instead of the collection being rebuilt, so only entries
            // whose index differs produce a remove and an insert notification. Items are placed in
            // sorted order, so every index before the current target already holds its final item.
            foreach (MacroController controller in sortedList) {
                Int32 c1Idx = collection.IndexOf(controller);
                Int32 c2Idx = sortedList.IndexOf(controller);
                if (c1Idx != c2Idx) { 
                    // The controller is flagged with IgnoreRemoveHandlers before the RemoveAt and
                    // Insert pair that repositions it.
                    controller.IgnoreRemoveHandlers = true;
                    collection.RemoveAt(c1Idx);
                    collection.Insert(c2Idx, controller); 
                }
            }
        }
        /// <summary>
        /// Forces the controller to be selected (and added to the selection list)
        /// Use setAsLastSelected to determine if it should be the focused item that will be scrolled into view
        /// </summary>
        /// <param name="controller">The controller to force select</param>
        /// <param name="setAsLastSelected">A true/false value indicating whether it should be set as the last selected item in the list</param>
        private static void ForceSelect(MacroController controller, Boolean setAsLastSelected = false) {
            // A null controller is ignored.
            if (controller == null) {
                return;
            }
            // Only macros are tracked in SelectedItems, at most once each. Folders still have
            // Select called on them.
            if (controller.Type == ElementType.Macro && !SelectedItems.Contains(controller)) {
                SelectedItems.Add(controller);
            }
            controller.Select();
            // When setAsLastSelected is false, the current focus item is kept; CompleteDrag relies
            // on this and sets LastSelectedItem itself.
            if (setAsLastSelected) {
                LastSelectedItem = controller;
            }
        }
        /// <summary>
        /// Will re-sort the gesture list so that it is in alphabetical order
        /// </summary>
        internal static void SortGestures() {
            // Sorting a copied array and refilling the list gives the ordinal, case-insensitive
            // order by Value that UpdateConflicts and TriggerFromGesture assume. Array.Sort is
            // unstable, so gestures with equal values keep no fixed relative order.
            Gesture[] gestureArray = Gestures.ToArray();
            Array.Sort(gestureArray, (left, right) => { return String.Compare(left.Value, right.Value, StringComparison.OrdinalIgnoreCase); });
            Gestures.Clear();
            Gestures.AddRange(gestureArray);
        }
        /// <summary>
        /// Properly sorts items per a heap sort algorithm (a merge sort or quick sort is more desireable, but they are both slower)
        /// </summary>
        /// <param name="collection">The list being sorted</param>
        /// <param name="heapSize">The size of the entire list</param>
        /// <param name="index">The index we are starting from</param>
        private static void HeapSortItems(List<Gesture> collection, Int32 heapSize, Int32 index) {
            // With 0-based indexes, the children of index are 2*index+1 and 2*index+2. For index 0
            // they are 1 and 2; for index 3 they are 7 and 8.
            Int32 left = ((index + 1) * 2) - 1;
            Int32 right = (index + 1) * 2;
            Int32 largest = 0;
            // Children at or beyond heapSize are ignored, so only the first heapSize entries form
            // the heap. Values are compared case-insensitively under the current culture.
            if (left < heapSize && String.Compare(collection[left].Value, collection[index].Value, true) > 0) {
                largest = left;
            } else {
                largest = index;
            }
            if (right < heapSize && String.Compare(collection[right].Value, collection[largest].Value, true) > 0) {
                largest = right;
            }
            // When a child is larger, it swaps up and the sift continues from that child's slot,
            // restoring the max-heap order below index. Recursion depth is at most the heap
            // height.
            if (largest != index) {
                Gesture swap = collection[index];
                collection[index] = collection[largest];
                collection[largest] = swap;
                HeapSortItems(collection, heapSize, largest);
            }
        }
        /// <summary>
        /// Update the conflicts for every gesture that is currently set
        /// </summary>
        public static void UpdateConflicts() {
            // Every flag is cleared first, so only gestures found in a duplicate run end up
            // conflicted.
            ResetConflicts();
            List<Gesture> collidedItems = new List<Gesture>();
            List<Gesture> tmpCollection = new List<Gesture>();
            // i always points one past current. The scan relies on Gestures being sorted so that
            // equal values are adjacent.
            Int32 i = 1;
            while (i < Gestures.Count) {
                Gesture current = Gestures[i - 1];
                Gesture next = null;
                tmpCollection.Clear();
                // A disabled or empty current gesture is skipped on its own, so empty values never
                // conflict.
                if (current.IsEnabled && !String.IsNullOrEmpty(current.Value)) {
                    tmpCollection.Add(current);
                    // The run grows while enabled neighbours compare equal. Disabled neighbours
                    // are passed over without ending it. The first enabled, different value ends
                    // the run and becomes the next current, because i already points past it.
                    do {
                        next = Gestures[i];
                        i++;
                        if (next.IsEnabled) {
                            if (String.Compare(current.Value, next.Value, true) != 0) {
                                break;
                            } else {
                                tmpCollection.Add(next);
                            }
                        }
                    } while (i < Gestures.Count);
                    // A run counts as a conflict only with two or more enabled gestures. Example:
                    // sorted values "", "A", "a", "B", all enabled, give the run "A", "a"; both
                    // are marked conflicted, while "" and "B" stay normal.
                    if (tmpCollection.Count > 1) {
                        collidedItems.AddRange(tmpCollection);
                    }
                } else {
                    i++;
                }
            }
            foreach (Gesture g in collidedItems) {
                // ForceNotification is raised only around the IsConflicted assignment and lowered
                // again straight after.
                g.ForceNotification = true;
                g.IsConflicted = true;
                g.ForceNotification = false;
            }
            // Runs once, after all flags have been set.
            UpdateGestureListState();
        }
        /// <summary>
        /// Reset the conflicts for every gesture so that they are all marked as Normal state
        /// </summary>
        private static void ResetConflicts() {
            // Clears every flag without raising ForceNotification, unlike the setting loop in
            // UpdateConflicts.
            for (Int32 i = Gestures.Count - 1; i >= 0; i--) {
                Gestures[i].IsConflicted = false;
            }
        }
        /// <summary>
        /// Load a configuration from file
        /// </summary>
        /// <param name="fileLocation">The location of the file to load data from</param>
        private static void LoadConfiguration(String fileLocation) {
            // Any exception during loading is swallowed, including a missing or malformed file.
            // Whatever was added to Controllers and Gestures before the failure stays.
            try {
                XElement header = XElement.Load(fileLocation);
                // The session file is session.xdm in the session handler's directory, and its path
                // is worked out before the root element is checked.
                String sessionFileLocation = Path.GetFullPath(Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), "./session.xdm"));
                // A root element other than Header loads nothing from the file, but the
                // uncategorized-folder and selection steps below still run.
                if (String.Compare(header.Name.LocalName, "Header", StringComparison.OrdinalIgnoreCase) == 0) {
                    if (IsOldFileType(header)) {
                        LoadOldConfiguration(ref header);
                    } else {
                        LoadNewConfiguration(ref header);
                    }
                    // This runs before the count check. When nothing was loaded, there is no
                    // system folder yet and the call does nothing.
                    UpdateControlsFromMappings();
                    // An empty result means a fresh configuration, so a read-only System Commands
                    // folder is built from KeyboardConfiguration. Mappings that are aliased or not
                    // hidden are shown in it. Hidden mappings with no alias go to
                    // HiddenControllers, and their default gesture is marked non-bindable.
                    if (Controllers.Count == 0) {
                        MacroController folder = new MacroController(MacroController.SystemCommandIdentifier, false) { Name = "System Commands", Type = ElementType.SystemFolder, IsReadOnly = true };
                        foreach (KeyMapping mapping in ConfigurationManager.KeyboardConfiguration) {
                            MacroController controller = CreateItemFromMapping(mapping);
                            if (!String.IsNullOrEmpty(mapping.Alias) || !mapping.IsHidden) {
                                folder.Children.Add(controller);
                            } else {
                                HiddenControllers.Add(controller);
                                NonbindableGestures.Add(controller.DefaultGesture);
                            }
                            // The four gestures of every mapping are registered, whether it is
                            // shown or hidden.
                            Gestures.Add(controller.PrimaryGesture);
                            Gestures.Add(controller.SecondaryGesture);
                            Gestures.Add(controller.AlternateGesture);
                            Gestures.Add(controller.SecondAlternateGesture);
                        }
                        Controllers.Add(folder);
                        // Runs again now that Find can reach the new folder, syncing its children
                        // with the mappings.
                        UpdateControlsFromMappings(); //Update all mappings with their first available shortcut
                        if (ConfigurationManager.AreSessionFoldersEnabled) {
                            LoadSessionConfiguration(sessionFileLocation);
                        }
                    } else if (ConfigurationManager.SessionFolder == null) {
                        ConfigurationManager.SessionFolder = new MacroController(MacroController.SessionFolderIdentifier, false) { Name = SessionName, Type = ElementType.SessionFolder, IsReadOnly = false };
                        if (Controllers.Count == 1) {
                            Controllers.Add(ConfigurationManager.SessionFolder);
                        } else {
                            Controllers.Insert(1, ConfigurationManager.SessionFolder);
                        }
                        LoadSessionConfiguration(sessionFileLocation);
                    }
                }
                // Macros sitting directly at the root move into a new Uncategorized Macros folder,
                // which is appended only if it received any. Iterating a copy allows removal from
                // Controllers inside the loop.
                MacroController nameless = new MacroController() { Name = "Uncategorized Macros", Type = ElementType.Folder, IsReadOnly = false };
                foreach (MacroController controller in new List<MacroController>(ConfigurationManager.Controllers)) {
                    if (controller.Type == ElementType.Macro) {
                        nameless.Children.Add(controller);
                        ConfigurationManager.Controllers.Remove(controller);
                    }
                }
                if (nameless.Children.Count > 0) {
                    ConfigurationManager.Controllers.Add(nameless);
                }
                // The first root entry, whatever its type, becomes the selected folder. With no
                // entries, nothing is selected.
                MacroController firstMacro = ConfigurationManager.Controllers.FirstOrDefault();
                if (firstMacro != null) {
                    SelectFolder(firstMacro, true);
                }
            } catch { 
                //Ignore the error
            }
        }
        /// <summary>
        /// Merges add-on macro files into the tree, then deletes add-ons that were loaded before
        /// but no longer appear in any file. When the add-on folder is missing, nothing happens and
        /// earlier add-ons are kept.
        /// </summary>
        private static void LoadAddOnMacros() {
            // The add-on folder is the first Macros shortcut directory plus /Macros/Addons. Only
            // top-level *.xdm files are read.
            String addonsPath = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Macros) + "/Macros/Addons";
            if (Directory.Exists(addonsPath)) {
                //Add all currently loaded addons to the list (for when we are done to see if we should delete any)
                List<MacroController> currentControllers = GetPreviousAddons();
                // Every parsed top-level element and each of its direct children is recorded here.
                // Their identifiers decide which previous add-ons survive the cleanup at the end.
                List<MacroController> flaggedAddons = new List<MacroController>(); 
                String[] addons = Directory.GetFiles(addonsPath, "*.xdm", SearchOption.TopDirectoryOnly);
                if (addons.Length > 0) {
                    foreach (String addon in addons) {
                        //Load macro control xml
                        try {
                            XElement header = XElement.Load(addon);
                            // Only new-format files with a Header root and at least one Element
                            // are used; old-format add-on files are skipped whole. Each file has
                            // its own try, so one bad file does not stop the others.
                            if (String.Compare(header.Name.LocalName, "Header", StringComparison.OrdinalIgnoreCase) == 0 && !IsOldFileType(header) && header.HasElement("Element")) {
                                //Each element is a macrocontroller to parse
                                foreach (XElement element in header.Elements("Element")) {
                                    //Use a temporary macro controller so we don't add stuff to the config that we don't need to
                                    MacroController macro = MacroController.Parse(element, true);
                                    // Parse is called with true here; a null result skips the
                                    // element.
                                    if (macro != null) {
                                        flaggedAddons.Add(macro);
                                        //Check if the category already exists
                                        if (Find(macro.Identifier) != null) {
                                            // An existing category is reused, not duplicated. It
                                            // is marked as an add-on, and only children not found
                                            // anywhere in the tree by identifier are attached,
                                            // with their gestures and favorites registered.
                                            MacroController parent = Find(macro.Identifier);
                                            parent.IsAddOn = true;
                                            for (Int32 i = 0; i < macro.Children.Count; i++) {
                                                MacroController ctrlr = macro.Children[i];
                                                flaggedAddons.Add(ctrlr);
                                                if (Find(ctrlr.Identifier) == null) {
                                                    AddGestures(ref ctrlr);
                                                    parent.Children.Add(ctrlr);
                                                    ctrlr.IsAddOn = true;
                                                    if (ctrlr.IsFavorite) {
                                                        Favorites.Add(ctrlr);
                                                    }
                                                } else {
                                                    // A child that already exists somewhere in the tree
                                                    // is only flagged, keeping its current gestures and
                                                    // favorite state.
                                                    Find(ctrlr.Identifier).IsAddOn = true;
                                                }
                                            }
                                        } else {
                                            //Category doesn't already exist
                                            macro.IsAddOn = true;
                                            // A new category that is itself a macro registers its
                                            // own gestures. For a folder, the children are handled
                                            // one by one below.
                                            if (macro.Type == ElementType.Macro) {
                                                //The controller is a macro and not a folder
                                                AddGestures(ref macro);
                                            }
                                            // Children already in the tree are flagged and take
                                            // the file's favorite setting. New children are
                                            // flagged and have their gestures registered.
                                            for (Int32 i = 0; i < macro.Children.Count; i++) {
                                                MacroController ctrlr = macro.Children[i];
                                                flaggedAddons.Add(ctrlr);
                                                if (Find(ctrlr.Identifier) != null) {
                                                    MacroController existing = Find(ctrlr.Identifier);
                                                    existing.IsAddOn = true;
                                                    existing.IsFavorite = ctrlr.IsFavorite;
                                                    if (existing.IsFavorite && !Favorites.Contains(existing)) {
                                                        Favorites.Add(existing);
                                                    }
                                                } else {
                                                    ctrlr.IsAddOn = true;
                                                    AddGestures(ref ctrlr);
                                                    if (ctrlr.IsFavorite) {
                                                        Favorites.Add(ctrlr);
                                                    }
                                                }
                                            }
                                            // The new category is attached at the root after its
                                            // children have been processed.
                                            Controllers.Add(macro);
                                        }
                                    }
                                }
                            }
                        } catch {
                            //Just leave the error for now
                        }
                    }
                }
                //Remove old addon macro's
                foreach (MacroController item in currentControllers) {
                    //Check if there is a flagged addon with the same id
                    if (flaggedAddons.Where((addon) => { return addon.Identifier == item.Identifier; }).FirstOrDefault() == null) {
                        // Matching is by identifier. A previous add-on survives if any file still
                        // lists an entry with that identifier at top level or one level below.
                        ForceDelete(item);
                    }
                }                
            }            
        }
        /// <summary>
        /// Removes an item regardless of IsReadOnly. It unregisters gestures and favorites, clears
        /// the interrupt slot, stops playback or recording, deletes the item and detaches it from
        /// its parent or from the root.
        /// </summary>
        private static void ForceDelete(MacroController item) {
            // FindParent returns null for anything that is not a direct child of a root entry, and
            // such items are removed from Controllers.
            MacroController folder = FindParent(item);
            if (item.Type == ElementType.Macro) {
                Gestures.Remove(item.PrimaryGesture);
                Gestures.Remove(item.SecondaryGesture);
                Gestures.Remove(item.AlternateGesture);
                Gestures.Remove(item.SecondAlternateGesture);
                Favorites.Remove(item);
                if (InteruptMacro == item) {
                    InteruptMacro = null;
                }
                if (item.IsPlaying || item.IsRecording) {
                    item.Stop();
                }
            } else {
                // For a folder, only direct children have their gestures and favorites cleared;
                // nested folders are not walked.
                foreach (MacroController tmp in item.Children) {
                    Gestures.Remove(tmp.PrimaryGesture);
                    Gestures.Remove(tmp.SecondaryGesture);
                    Gestures.Remove(tmp.AlternateGesture);
                    Gestures.Remove(tmp.SecondAlternateGesture);
                    Favorites.Remove(tmp);
                    if (InteruptMacro == tmp) {
                        InteruptMacro = null;
                    }
                    if (tmp.IsPlaying || tmp.IsRecording) {
                        item.Stop();
                    }
                }
            }
            item.Delete();
            if (folder != null) {
                folder.Children.Remove(item);
            } else {
                Controllers.Remove(item);
            }
        }
        /// <summary>
        /// Collects add-on items at the root and one level below, de-duplicated by identifier.
        /// Deeper items are not considered. The empty-list check only skips the lookup; the result
        /// is the same either way.
        /// </summary>
        private static List<MacroController> GetPreviousAddons() {
            List<MacroController> addons = new List<MacroController>();
            foreach (MacroController item in Controllers) {
                if (addons.Count == 0 && item.IsAddOn) {
                    addons.Add(item);
                } else if (item.IsAddOn && !ListContainsItem(item.Identifier, ref addons)) {
                    addons.Add(item);
                }
                foreach (MacroController child in item.Children) {
                    if (addons.Count == 0 && child.IsAddOn) {
                        addons.Add(child);
                    } else if (child.IsAddOn && !ListContainsItem(child.Identifier, ref addons)) {
                        addons.Add(child);
                    }
                }
            }
            return addons;
        }
        /// <summary>
        /// Linear search by identifier; returns false for an empty list.
        /// </summary>
        private static Boolean ListContainsItem(Guid id, ref List<MacroController> list) {
            return list.Where((item) => { return item.Identifier == id; }).FirstOrDefault() != null;
        }
        /// <summary>
        /// For a macro, registers its own four gestures. For a folder, registers only those of its
        /// direct macro children, so nested folders add nothing. Favorites go through
        /// AddToFavorites.
        /// </summary>
        private static void AddGestures(ref MacroController control) {
            if (control.Type == ElementType.Macro) {
                Gestures.Add(control.PrimaryGesture);
                Gestures.Add(control.SecondaryGesture);
                Gestures.Add(control.AlternateGesture);
                Gestures.Add(control.SecondAlternateGesture);
                if (control.IsFavorite) {
                    AddToFavorites(control);
                }
            } else {
                foreach (MacroController child in control.Children) {
                    if (child.Type == ElementType.Macro) {
                        Gestures.Add(child.PrimaryGesture);
                        Gestures.Add(child.SecondaryGesture);
                        Gestures.Add(child.AlternateGesture);
                        Gestures.Add(child.SecondAlternateGesture);
                        if (child.IsFavorite) {
                            AddToFavorites(child);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Check to see if the header xml has the older properties sections
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        private static Boolean IsOldFileType(XElement header) {
            // The first Element whose Properties contains User, default or gesture decides the
            // format: User means old, default or gesture means new. Elements without a deciding
            // child are passed over, and a file with no deciding Element counts as new. Example:
            // Properties holding both User and default is old, because User is checked first.
            foreach (XElement element in header.Elements("Element")) {
                if (element.HasElement("Properties")) {
                    XElement properties = element.Element("Properties");
                    if (properties.HasElement("User")) {
                        return true;
                    }
                    if (properties.HasElement("default") || properties.HasElement("gesture")) {
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Load a configuration using the old/previous format of macro shortcut files
        /// </summary>
        /// <param name="header"></param>
        private static void LoadOldConfiguration(ref XElement header) {
            IEnumerable<XElement> elements = header.Elements("Element");
            if (elements != null && elements.Count() > 0) {
                foreach (XElement element in elements) {
                    // Elements missing the type, name or identifier attribute, or with no child
                    // elements, are skipped. There is no per-element try, so a parse exception
                    // reaches LoadConfiguration's catch and ends loading there.
                    if (element.HasAttribute("type") && element.HasAttribute("name") && element.HasAttribute("identifier") && element.HasElements) {
                        MacroController controller = MacroController.OldParse(element);
                        if (controller != null) {
                            // The system-command folder is always named System Commands, whatever
                            // name the file stored.
                            if (controller.Identifier == MacroController.SystemCommandIdentifier) {
                                controller.Name = "System Commands";
                            }
                            Controllers.Add(controller);
                            // Gestures are registered for a root macro or for the direct macro
                            // children of a root folder; deeper levels are not registered here.
                            if (controller.Type == ElementType.Macro) {
                                Gestures.Add(controller.PrimaryGesture);
                                Gestures.Add(controller.SecondaryGesture);
                                Gestures.Add(controller.AlternateGesture);
                                Gestures.Add(controller.SecondAlternateGesture);
                                if (controller.IsFavorite) {
                                    AddToFavorites(controller);
                                }
                            } else {
                                foreach (MacroController child in controller.Children) {
                                    if (child.Type == ElementType.Macro) {
                                        Gestures.Add(child.PrimaryGesture);
                                        Gestures.Add(child.SecondaryGesture);
                                        Gestures.Add(child.AlternateGesture);
                                        Gestures.Add(child.SecondAlternateGesture);
                                        if (child.IsFavorite) {
                                            AddToFavorites(child);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load a configuration using the new format for macro shortcut files
        /// </summary>
        /// <param name="header"></param>
        private static void LoadNewConfiguration(ref XElement header) {
            IEnumerable<XElement> elements = header.Elements("Element");
            if (elements != null && elements.Count() > 0) {
                foreach (XElement element in elements) {
                    // Each element is parsed under its own try, so one bad element is skipped and
                    // the rest still load.
                    try {
                        // Parse is called with false, unlike the add-on loader, which passes true.
                        MacroController controller = MacroController.Parse(element, false);
                        if (controller != null) {
                            Controllers.Add(controller);
                            // Uses the same one-level gesture registration as the old-format
                            // loader.
                            if (controller.Type == ElementType.Macro) {
                                Gestures.Add(controller.PrimaryGesture);
                                Gestures.Add(controller.SecondaryGesture);
                                Gestures.Add(controller.AlternateGesture);
                                Gestures.Add(controller.SecondAlternateGesture);
                                if (controller.IsFavorite) {
                                    AddToFavorites(controller);
                                }
                            } else {
                                foreach (MacroController child in controller.Children) {
                                    if (child.Type == ElementType.Macro) {
                                        Gestures.Add(child.PrimaryGesture);
                                        Gestures.Add(child.SecondaryGesture);
                                        Gestures.Add(child.AlternateGesture);
                                        Gestures.Add(child.SecondAlternateGesture);
                                        if (child.IsFavorite) {
                                            AddToFavorites(child);
                                        }
                                    }
                                }
                            }
                        }
                    } catch {
                        //Ignore the error for now
                    }
                }
            }
        }
        /// <summary>
        /// Load in the session macro file
        /// </summary>
        /// <param name="fileLocation">The location of the session macro file</param>
        private static void LoadSessionConfiguration(String fileLocation) {
            // Does nothing when session folders are off.
            if (AreSessionFoldersEnabled) {
                // Creates the session folder if it is missing. It goes second, after the first
                // root entry, or is appended when only one entry exists.
                if (ConfigurationManager.SessionFolder == null) {
                    ConfigurationManager.SessionFolder = new MacroController(MacroController.SessionFolderIdentifier, false) { Name = "Session Macros", Type = ElementType.SessionFolder, IsReadOnly = false };
                    if (Controllers.Count == 1) {
                        Controllers.Add(ConfigurationManager.SessionFolder);
                    } else {
                        Controllers.Insert(1, ConfigurationManager.SessionFolder);
                    }
                }
                if (File.Exists(fileLocation)) {
                    // _SendNotificationSystem is switched off while ImportConfiguration runs and
                    // switched back on afterwards.
                    ConfigurationManager._SendNotificationSystem = false;
                    List<MacroController> sessionControllers = ConfigurationManager.ImportConfiguration(fileLocation);
                    ConfigurationManager._SendNotificationSystem = true;
                    // A null import result adds nothing. Otherwise each imported item is attached
                    // under SessionFolder with its gestures registered.
                    if (sessionControllers != null) {
                        foreach (MacroController item in sessionControllers) {
                            LoadConfigurationItemRecursive(item, ConfigurationManager.SessionFolder.Children);
                        }
                    }
                }
                // The folder is always named Session Macros at the end, replacing a name such as
                // SessionName set by LoadConfiguration.
                ConfigurationManager.SessionFolder.Name = "Session Macros";
            }
        }
        /// <summary>
        /// Load in a macro control recursively
        /// </summary>
        /// <param name="controller">MacroController to load</param>
        /// <param name="parentCollection">Collection that needs to contain the loaded controller</param>
        private static void LoadConfigurationItemRecursive(MacroController controller, ObservableCollection<MacroController> parentCollection) {
            // A null controller or collection is ignored.
            if (controller == null || parentCollection == null) {
                return;
            }
            // Only macros register gestures; folders just pass through.
            if (controller.Type == ElementType.Macro) {
                Gestures.Add(controller.PrimaryGesture);
                Gestures.Add(controller.SecondaryGesture);
                Gestures.Add(controller.AlternateGesture);
                Gestures.Add(controller.SecondAlternateGesture);
                if (controller.IsFavorite) {
                    AddToFavorites(controller);
                }
            }
            // Each loaded item is marked as parented and as not disabled by its parent.
            controller.IsParented = true;
            controller.IsParentDisabled = false;
            foreach (MacroController child in controller.Children) {
                LoadConfigurationItemRecursive(child, controller.Children);
            }
            // The controller joins the parent collection only after its own subtree has been
            // handled.
            parentCollection.Add(controller);
        }
        /// <summary>
        /// Update the macro controllers with keyboard mappings
        /// </summary>
        private static void UpdateControlsFromMappings() {
            // Nothing happens when no System Commands folder can be found, which is the case for a
            // fresh configuration until LoadConfiguration builds it.
            MacroController systemCommandFolder = ConfigurationManager.Find(MacroController.SystemCommandIdentifier);
            if (systemCommandFolder != null) {
                foreach (KeyMapping mapping in ConfigurationManager.KeyboardConfiguration) {
                    Boolean found = false;
                    // A mapping with no alias, or a hidden one, gets a read-only hidden
                    // controller. It has one shortcut command at time code 0 and keyboard default
                    // and primary gestures from the mapping. It lives in HiddenControllers rather
                    // than the folder, and all four of its gestures are registered.
                    if (String.IsNullOrEmpty(mapping.Alias) || mapping.IsHidden) {
                        MacroController hiddenController = new MacroController(mapping.Identifier, false) { Name = mapping.Alias, Type = ElementType.Macro, IsReadOnly = true };
                        hiddenController.IsLooped = false;
                        hiddenController.IsFavorite = false;
                        hiddenController.IsHidden = false;
                        hiddenController.IsParented = true;
                        hiddenController.Playspeed = -1;
                        hiddenController.Commands.Add(new ShortcutEntry() { Key = mapping.Shortcut, Value = mapping.Value, TimeCode = 0.0 });
                        hiddenController.DefaultGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                        hiddenController.PrimaryGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                        ConfigurationManager.HiddenControllers.Add(hiddenController);
                        ConfigurationManager.Gestures.Add(hiddenController.PrimaryGesture);
                        ConfigurationManager.Gestures.Add(hiddenController.SecondaryGesture);
                        ConfigurationManager.Gestures.Add(hiddenController.AlternateGesture);
                        ConfigurationManager.Gestures.Add(hiddenController.SecondAlternateGesture);
                    }
                    // The loop runs backward so the RemoveAt below does not disturb indexes still
                    // to be scanned. Only the first child with the mapping's identifier is
                    // updated.
                    for (Int32 i = systemCommandFolder.Children.Count - 1; i >= 0; i--) {
                        MacroController controller = systemCommandFolder.Children[i];
                        if (controller.Identifier == mapping.Identifier) {
                            String newValue = mapping.GetKeyboardShortcut();
                            controller.Name = mapping.Alias;
                            controller.IsReadOnly = true;
                            // The command is rebuilt only when it is missing or its key differs
                            // from the mapping's shortcut.
                            if (controller.Commands.Count == 0 || controller.Commands[0].Key != mapping.Shortcut) {
                                controller.Commands.Clear();
                                controller.Commands.Add(new ShortcutEntry() { Key = mapping.Shortcut, Value = mapping.Value, TimeCode = 0.0 });
                            }
                            // When the mapping's shortcut has changed, the default gesture follows
                            // it. The primary gesture follows only if it still held the old
                            // default as a keyboard gesture. Example: default and primary both
                            // Ctrl+S with the mapping now Ctrl+Shift+S moves both; a primary of F5
                            // stays F5.
                            if (String.Compare(controller.DefaultGesture.Value, newValue, true) != 0) {
                                String tmpValue = controller.DefaultGesture.Value;
                                controller.DefaultGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                                if (String.Compare(controller.PrimaryGesture.Value, tmpValue, true) == 0 && controller.PrimaryGesture.Type == GestureType.Keyboard) {
                                    controller.PrimaryGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                                }
                            }
                            // A mapping that is now hidden or has no alias is taken out of the
                            // folder; a hidden controller for it was already created above.
                            if (String.IsNullOrEmpty(mapping.Alias) || mapping.IsHidden) {
                                systemCommandFolder.Children.RemoveAt(i);//Remove the item from the folder if it is hidden or no longer mapped
                            }
                            found = true;
                            break;
                        }
                    }
                    // A visible mapping with no matching child gets a new read-only macro, built
                    // the same way as the hidden ones but added to the folder.
                    if (!found && !String.IsNullOrEmpty(mapping.Alias) && !mapping.IsHidden) {
                        MacroController controller = new MacroController(mapping.Identifier, false) { Name = mapping.Alias, Type = ElementType.Macro, IsReadOnly = true };
                        controller.IsLooped = false;
                        controller.IsFavorite = false;
                        controller.IsHidden = false;
                        controller.IsParented = true;
                        controller.Playspeed = -1;
                        controller.Commands.Add(new ShortcutEntry() { Key = mapping.Shortcut, Value = mapping.Value, TimeCode = 0.0 });
                        controller.DefaultGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                        controller.PrimaryGesture.SetGesture(GestureType.Keyboard, mapping.GetKeyboardShortcut());
                        systemCommandFolder.Children.Add(controller);
                        ConfigurationManager.Gestures.Add(controller.PrimaryGesture);
                        ConfigurationManager.Gestures.Add(controller.SecondaryGesture);
                        ConfigurationManager.Gestures.Add(controller.AlternateGesture);
                        ConfigurationManager.Gestures.Add(controller.SecondAlternateGesture);
                    }
                }
                // A second pass removes folder children whose identifier matches no mapping,
                // unregistering their four gestures first.
                for (Int32 i = systemCommandFolder.Children.Count - 1; i >= 0; i--) {
                    Boolean found = false;
                    foreach (KeyMapping mapping in ConfigurationManager.KeyboardConfiguration) {
                        if (mapping.Identifier == systemCommandFolder.Children[i].Identifier) {
                            found = true;
                            break;
                        }
                    }
                    if (!found) {
                        ConfigurationManager.Gestures.Remove(systemCommandFolder.Children[i].PrimaryGesture);
                        ConfigurationManager.Gestures.Remove(systemCommandFolder.Children[i].SecondaryGesture);
                        ConfigurationManager.Gestures.Remove(systemCommandFolder.Children[i].AlternateGesture);
                        ConfigurationManager.Gestures.Remove(systemCommandFolder.Children[i].SecondAlternateGesture);
                        systemCommandFolder.Children.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Sort the controller alphabetically
        /// </summary>
        public static void SortControllersByName() {
            // Orders root entries by ElementType enum value, then by name case-insensitively.
            // List.Sort is unstable, so entries with the same type and name may swap.
            Int32 typeCompare = 0;
            List<MacroController> oldIndexesList = new List<MacroController>(ConfigurationManager.Controllers);
            List<MacroController> sortedList = new List<MacroController>(ConfigurationManager.Controllers);
            // The same reference compares as 0 without further checks.
            sortedList.Sort((left, right) => {
                if (left == right) {
                    return 0;
                }
                typeCompare = left.Type.CompareTo(right.Type);
                if (typeCompare != 0) {
                    return typeCompare;
                }
                return String.Compare(left.Name, right.Name, true);
            });
            // oldIdx comes from the snapshot and idx from the live collection, which shifts as
            // earlier entries move; the removal uses the live index.
            foreach (MacroController controller in sortedList) {
                Int32 oldIdx = oldIndexesList.IndexOf(controller);
                Int32 idx = ConfigurationManager.Controllers.IndexOf(controller);
                Int32 newIdx = sortedList.IndexOf(controller);
                if (oldIdx != newIdx) {
                    controller.IgnoreRemoveHandlers = true;
                    ConfigurationManager.Controllers.RemoveAt(idx);
                    ConfigurationManager.Controllers.Insert(newIdx, controller);
                }
                // Every root entry's children are sorted as well, whether or not the entry itself
                // moved.
                controller.SortChildren();
            }
        }
        /// <summary>
        /// Dispatch the packaged xml element to the specified destination
        /// </summary>
        /// <param name="element"></param>
        /// <param name="destination"></param>
        private static void SendMessage(XElement element, String destination) {
            // Serializes the element with formatting and sends it as a Communication3 Xml message.
            // The using block disposes the message after Send returns.
            using (var cmd = new FrameWork.Communication3.CLR.Xml(element.ToString(SaveOptions.None))) {
                cmd.Send(destination, 500);
            }
        }
        /// <summary>
        /// Trigger the corresponding controllers that matches the gesture specified
        /// </summary>
        /// <param name="gesture">The gesture to trigger corresponding controllers with</param>
        private static void TriggerFromGesture(Gesture gesture) {
            // An empty gesture value never triggers anything.
            if (String.IsNullOrEmpty(gesture.Value)) {
                return;
            }
            // Binary search over Gestures, which must already be in SortGestures order for a match
            // to be found.
            Int32 lowIdx = 0;
            Int32 highIdx = ConfigurationManager.Gestures.Count - 1;
            List<Gesture> triggerList = new List<Gesture>();
            while (lowIdx <= highIdx) {
                // The midpoint rounds halves away from zero, so low 0 and high 3 give 1.5, which
                // becomes 2.
                Int32 middleIdx = (Int32)Math.Round(((Double)(lowIdx + highIdx)) / 2.0, MidpointRounding.AwayFromZero);
                Gesture item = ConfigurationManager.Gestures[middleIdx];
                Int32 compareResult = String.Compare(gesture.Value, item.Value, StringComparison.OrdinalIgnoreCase);
                if (compareResult < 0) {
                    highIdx = middleIdx - 1;
                    continue;
                } else if (compareResult > 0) {
                    lowIdx = middleIdx + 1;
                    continue;
                } else if (compareResult == 0) {
                    // Each match takes the incoming IsRepeat flag before it is triggered.
                    item.IsRepeat = gesture.IsRepeat;
                    triggerList.Add(item);
                    // Neighbours are collected outward from the hit while their UserFriendlyValue
                    // matches. The scan is bounded by the current low and high indexes.
                    for (Int32 i = middleIdx - 1; i >= lowIdx; i--) {
                        item = ConfigurationManager.Gestures[i];
                        compareResult = String.Compare(gesture.UserFriendlyValue, item.UserFriendlyValue, StringComparison.OrdinalIgnoreCase);
                        if (compareResult != 0) {
                            break;
                        } else {
                            item.IsRepeat = gesture.IsRepeat;
                            triggerList.Add(item);
                        }
                    }
                    for (Int32 i = middleIdx + 1; i <= highIdx; i++) {
                        item = ConfigurationManager.Gestures[i];
                        compareResult = String.Compare(gesture.UserFriendlyValue, item.UserFriendlyValue, StringComparison.OrdinalIgnoreCase);
                        if (compareResult != 0) {
                            break;
                        } else {
                            item.IsRepeat = gesture.IsRepeat;
                            triggerList.Add(item);
                        }
                    }
                    // The search stops once the first hit and its neighbours have been gathered.
                    break;
                }
            }
            // All collected gestures fire. Transport controls are then refreshed once if any
            // selected macro is playing.
            if (triggerList.Count > 0) {
                foreach (Gesture g in triggerList) {
                    g.Trigger();
                }
                if (SelectedItems.Count > 0) {
                    foreach (MacroController selectedItem in SelectedItems) {
                        if (selectedItem.IsPlaying) {
                            ConfigurationManager.UpdateTransportControls();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Find a controller that has the name that is requested
        /// </summary>
        /// <param name="name">The name of the controller to find</param>
        /// <returns>Returns the MacroController that matches the name requested</returns>
        public static MacroController FindByName(String name) {
            // Searches the visible tree first, depth-first and case-insensitively, then
            // HiddenControllers. The first match wins, so a visible item takes precedence over a
            // hidden one with the same name.
            MacroController result = FindByName(name, ConfigurationManager.Controllers);
            if (result != null) {
                return result;
            }
            return FindByName(name, ConfigurationManager.HiddenControllers);
        }
        /// <summary>
        /// Recurses into an item's children before moving on to its next sibling; returns null when
        /// nothing matches.
        /// </summary>
        private static MacroController FindByName(String name, IEnumerable<MacroController> controllers) {
            MacroController result = null;
            foreach (MacroController item in controllers) {
                if (String.Compare(item.Name, name, true) == 0) {
                    return item;
                }
                if (item.Children.Count > 0) {
                    result = FindByName(name, item.Children);
                    if (result != null) {
                        return result;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Find a controller that has the id that is requested
        /// </summary>
        /// <param name="id">The id of the controller to find</param>
        /// <returns>Returns the MacroController that matches the id requested</returns>
        public static MacroController Find(Guid id) {
            // Delegates to each root entry's own Find and returns the first hit. HiddenControllers
            // are not searched here.
            MacroController found = null;
            foreach (MacroController item in Controllers) {
                found = item.Find(id);
                if (found != null) {
                    return found;
                }
            }
            return found;
        }
        /// <summary>
        /// Find the parent encapsulating the specified controller (can be null if it is at the root)
        /// </summary>
        /// <param name="controller">The controller to find the parent for</param>
        /// <returns>Returns the parent which contains the specified controller, if found</returns>
        private static MacroController FindParent(MacroController controller) {
            // Only root entries and their direct children are checked, matching by Identifier.
            // Root items and anything nested deeper give null.
            if (controller == null) {
                return null;
            }
            foreach (MacroController item in Controllers) {
                if (item.Children.Count > 0) {
                    foreach (MacroController child in item.Children) {
                        if (child.Identifier == controller.Identifier) {
                            return item;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Handle messages sent from external plugins (responsible for shortcut actions)
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">The data packaged with the event</param>
        private static void OnCommunicationsRecieved(Object sender, CommunicationsMessageEventArgs e) {
            // Parsing happens on the raising thread, and a malformed message is dropped silently.
            try {
                var xmlMessage = XElement.Parse(e.Message);
                // ProcessCommunications runs on a separate task, so exceptions thrown there are
                // not caught by this try.
                Task.Factory.StartNew((object message) => {
                    if (message is XElement) {
                        ProcessCommunications((XElement)message);
                    }
                }, xmlMessage, CancellationToken.None).ConfigureAwait(false);
            } catch {
                //ignore the error
            }
        }
        #endregion - /* Manangement Methods */
    }
    #endregion
}
