/*
 * Holds the macro library as static state: top-level folders in Controllers, their child macros,
 * the registered gestures, favorites, the selection and a clipboard. The static constructor
 * creates the collections, opens three communication listeners and attaches shortcut handlers.
 * Load must then run once to read key mappings and either build a System Commands folder from them
 * or read system_macros.xdm; after that IsLoaded is set and queued listeners are notified. Cut,
 * copy, paste and clone move controllers between the selected folder and the clipboard, keep the
 * Gestures list in step, and end by re-sorting gestures, updating conflicts and calling Save.
 */
using Components.UI.Shortcuts;
using FrameWork.Communication3.CLR.Experimental;
using FrameWork.Versions.CLR;
using NeoSmart.AsyncLock;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Macros.Input;

namespace Components.UI.Macros
{
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;
    public sealed partial class ConfigurationManager
    {
        private const bool EnableOSCFolders = false;
        private const bool EnableSessionFolders = false;
        /// <summary>
        /// Compile-time constants, so any code that tests them is fixed when the assembly is built,
        /// not at run time.
        /// </summary>
        private const int MAX_COLUMNS = 19;

        /// <summary>
        /// Static lists of registered components; they start empty and are shared by every user of
        /// the manager.
        /// </summary>
        static List<IMacroManagerComponent> ManagerComponents = new List<IMacroManagerComponent>();
        static List<IMacroWebInterface> WebInterfaceComponents = new List<IMacroWebInterface>();

        /// <summary>
        /// UpdateSync is taken around the IsRecordingChanged notification, while SyncObject guards
        /// the recording and surface-play counters.
        /// </summary>
        static private object UpdateSync = new object();
        static private object SyncObject = new object();
        /// <summary>
        /// Set while Load runs, so that a second Load call made during loading returns at once
        /// instead of loading twice.
        /// </summary>
        static bool isLoading = false;
        static bool IsUpdating = false;
        /// <summary>
        /// True when ClipboardItems holds the original controllers taken out of a folder by Cut,
        /// not copies. Every clipboard operation checks it before clearing the list, so that those
        /// originals have their notification handlers removed.
        /// </summary>
        static bool AreCliboardItemsFromCut = false;
        static bool AreSessionFoldersEnabled = false;
        static bool _SendNotificationSystem = true;
        /// <summary>
        /// Reference counts behind IsPlaying, IsRecording and SurfacePlayCount; each setter raises
        /// or lowers its count by one and never leaves it below zero.
        /// </summary>
        static long _IsPlayingCount = 0;
        static int _IsRecordingCount = 0;
        static int _SurfacePlayCount = 0;

        static bool IgnoreNameChanges = false;
        static bool IgnoreLoopChanges = false;
        static bool IgnoreFavoriteChanges = false;
        static bool IgnorePlayspeedChanges = false;
        static bool IgnoreIsDisabledChanges = false;
        
        static MacroController RecordingItem;
        static MacroController SessionFolder;
        static MacroController LastSelectedItem;

        /// <summary>
        /// Every gesture of every loaded macro, kept sorted by SortGestures and checked by
        /// UpdateConflicts; cut, paste and clone must add or remove a controller's gestures here so
        /// conflict checks stay correct.
        /// </summary>
        static internal List<Gesture> Gestures;
        static List<MacroExplorerController> Editors;
        static List<MacroController> ClipboardItems;
        /// <summary>
        /// Gestures that may not be bound to a macro: default gestures of hidden system commands
        /// plus reserved keys, sorted by value during Load.
        /// </summary>
        static List<Gesture> NonbindableGestures;
        
        static CommunicationsServer OSCListener;
        static CommunicationsServer InputListener;
        static CommunicationsServer SurfaceListener;

        static object SyncPendingListeners = new object();
        /// <summary>
        /// Names of listeners that asked for a notice before loading finished; Load sends each one
        /// a macros_initialized message under SyncPendingListeners and then empties the list.
        /// </summary>
        static List<string> PendingListeners = new List<string>();

        static KeyboardConfiguration KeyboardConfiguration;
        static ObservableCollection<MacroController> HiddenControllers;

        static MacroController InteruptMacro;
        /// <summary>
        /// Created with an initial count of one, so only one holder can be inside it at a time.
        /// </summary>
        static SemaphoreSlim MessageProcessingSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Read once, when the type is initialised; the setting text is compared to "true" ignoring
        /// case.
        /// </summary>
        static readonly bool _supportsExcel = Access.Setting("/features/macro_excel").Equals("true", StringComparison.OrdinalIgnoreCase);

        public static event EventHandler IsPlayingChanged;
        public static event EventHandler IsRecordingChanged;
        internal static event EventHandler SelectedFolderChanged;
        internal static event EventHandler ControllersPlayingChanged;
        internal static event EventHandler ScrollRequest;

        public static string SessionName { get; private set; }
        /// <summary>
        /// True only when a drag holds both macros and folders.
        /// </summary>
        public static bool IsMixedDrag { get { return IsMacroDrag && IsFolderDrag; } }
        public static bool IsMacroDrag { get; private set; }
        public static bool IsFolderDrag { get; private set; }
        public static bool CanPaste { get; private set; }
        public static bool IsLoaded { get; private set; }

        /// <summary>
        /// True while at least one play is counted. Each start adds one to the count and each stop
        /// takes one away.
        /// </summary>
        public static bool IsPlaying
        {
            get
            {
                return Interlocked.Read(ref _IsPlayingCount) > 0;
            }
            // Assigning true adds one and false subtracts one. IsPlayingChanged fires only when
            // the boolean result flips, and ControllersPlayingChanged fires whenever the count
            // itself changes.
            internal set
            {
                int _val = -1;
                long _origInt = 0;
                bool _origBool = IsPlaying;
                long _newInt = 0;
                
                if (value) _val = 1;
                _origInt = Interlocked.Read(ref _IsPlayingCount);
                Interlocked.Add(ref _IsPlayingCount, _val);
                _newInt = Interlocked.Read(ref _IsPlayingCount);
                // Pulls the count back up if it went below zero. Example: with a count of 0,
                // assigning false gives -1; this loop restores 0, so _newInt equals _origInt and
                // neither event fires.
                while (_newInt < 0)
                {
                    Interlocked.Increment(ref _IsPlayingCount);
                    _newInt = Interlocked.Read(ref _IsPlayingCount);
                }
                if (IsPlayingChanged != null && IsPlaying != _origBool) IsPlayingChanged(null, EventArgs.Empty);
                if (ControllersPlayingChanged != null && _newInt != _origInt) ControllersPlayingChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read under SyncObject; true when at least one recording is counted.
        /// </summary>
        public static bool IsRecording
        {
            get
            {
                bool allowed = false;
                lock (SyncObject)
                {
                    allowed = _IsRecordingCount > 0;
                }
                return allowed;
            }
            // Same counting rule as IsPlaying: true adds one, false subtracts one, and a negative
            // result is reset to zero. The event fires only when the boolean value actually
            // changes.
            internal set
            {
                int _val = -1;
                bool _orig = IsRecording;
                if (value) _val = 1;
                lock (SyncObject)
                {
                    _IsRecordingCount += _val;
                    if (_IsRecordingCount < 0) _IsRecordingCount = 0;
                }
                lock (UpdateSync)
                {
                    if (IsRecording != _orig && IsRecordingChanged != null) IsRecordingChanged(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Counts surface-driven plays through SurfacePlayCount: true raises the count by one,
        /// false lowers it by one, and a result below zero is set back to zero. It reads true while
        /// the count is above zero.
        /// </summary>
        public static bool IsMacroWithSurfacePlaying
        {
            get
            {
                int _PlayCount = SurfacePlayCount;
                bool allow = (_PlayCount > 0);
                return allow;
            }
            set
            {
                int _PlayCount = SurfacePlayCount;
                if (value) ++SurfacePlayCount;
                else --SurfacePlayCount;
                if (SurfacePlayCount <= 0) SurfacePlayCount = 0;
            }
        }

        /// <summary>
        /// Reads and writes of the backing field go through SyncObject; the setter is private, so
        /// only IsMacroWithSurfacePlaying changes it.
        /// </summary>
        public static int SurfacePlayCount
        {
            get
            {
                int surfacePlay = 0;
                lock (SyncObject)
                {
                    surfacePlay = _SurfacePlayCount;
                }
                return surfacePlay;
            }
            private set
            {
                int _PlayCount = SurfacePlayCount;
                lock(SyncObject)
                {
                    _SurfacePlayCount = value;
                }
            }
        }

        public static bool IgnoreSaveRequests { get; set; }
        public static TransportController TransportController { get; private set; }
        public static MacroController SelectedFolder { get; private set; }
        public static ObservableCollection<MacroController> Favorites { get; private set; }
        public static ObservableCollection<MacroController> Controllers { get; private set; }
        public static ObservableCollection<MacroController> SelectedItems { get; private set; }

        public static bool IsParentedMacroDrag { get; private set; }
        
        public static bool AttemptedDrag
        {
            get; set;
        }

        /// <summary>
        /// Runs once, before the first use of ConfigurationManager. In the WPF designer it returns
        /// early, which leaves every collection and listener below unset.
        /// </summary>
        static ConfigurationManager()
        {
            if (Application.Current != null && Application.Current.Dispatcher.CheckAccess())
            {
                if (Application.Current.MainWindow != null && DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)) return;
            }

            IsLoaded = false;
            // Assigning false to counters that start at zero leaves them at zero, because each
            // setter clamps negative results.
            IsPlaying = false;
            IsRecording = false;

            TransportController = new TransportController();
            Gestures = new List<Gesture>();
            Editors = new List<MacroExplorerController>();
            ClipboardItems = new List<MacroController>();
            NonbindableGestures = new List<Gesture>();
            Favorites = new ObservableCollection<MacroController>();
            Controllers = new ObservableCollection<MacroController>();
            SelectedItems = new ObservableCollection<MacroController>();
            HiddenControllers = new ObservableCollection<MacroController>();

            // Three named communication servers: OSC traffic goes to its own handler, while input
            // and surface traffic share OnCommunicationsRecieved.
            OSCListener = new CommunicationsServer("Macros" + "|osc:listener");
            OSCListener.CommunicationsReceived += OnOSCCommunicationsReceived;

            InputListener = new CommunicationsServer("Macros" + "|input:listener");
            InputListener.CommunicationsReceived += OnCommunicationsRecieved;

            SurfaceListener = new CommunicationsServer("Macro" + "|surface:manager");
            SurfaceListener.CommunicationsReceived += OnCommunicationsRecieved;

            // Binds shortcut names to handlers. Triggering surface_macro wraps the shortcut's
            // string value in a Surface gesture and passes it to the input handler.
            Shortcuts sMgr = Shortcuts.GetShortcuts();
            sMgr.AttachToShortcut("play_macro_byname", OnMacroPlayShortcutTriggered);
            sMgr.AttachToShortcut("play_macro_byid", OnMacroPlayShortcutTriggered);
            sMgr.AttachToShortcut("play_normalized_macro", OnMacroPlayShortcutTriggered);
            sMgr.AttachToShortcut("continue_pausedmacro", OnContinuePausedMacro);
            sMgr.AttachToShortcut("stop_all_macros", OnStopAllMacrosShortcutTriggered);
            sMgr.AttachToShortcut("stop_macro_byname", OnStopMacroByNameShortcutTriggered);
            sMgr.AttachToShortcut("stop_macro_byid", OnStopMacroByIDShortcutTriggered);
            sMgr.AttachToShortcut("record_macro_byname", OnRecordMacroByNameShortcutTriggered);
            sMgr.AttachToShortcut("stop_record_macro", OnStopRecordMacroShortcutTriggered);
            sMgr.AttachToShortcut("macro_is_enabled_byname", OnMacroIsEnabledByNameTriggered);
            sMgr.AttachToShortcut("macro_is_enabled_byid", OnMacroIsEnabledByIdTriggered);
            sMgr.AttachToShortcut("get_macroid_byname", OnFindMacroIDByNameTriggered);
            sMgr.AttachToShortcut("surface_macro", (sender, e) => Macros.InputHandler.ProcessSurfaceKey(new Gesture(GestureType.Surface, e.Value as string)));

            // Hooks the session's exit save, so the handler runs when the session is saved for
            // exit.
            Components.UI.Config.SessionHandler.GetSessionHandler().SaveForExit += OnSaveForExit;
        }

        internal static void AddEditor(MacroExplorerController editor)
        {
            // Adds each editor at most once.
            if (!Editors.Contains(editor)) Editors.Add(editor);
        }

        /// <summary>
        /// Loads the key mappings and the macro library (see Load), for callers that load them
        /// once the main window is up.
        /// </summary>
        public static void LoadShortcutConfigurations()
        {
            Load();
        }

        /// <summary>
        /// Does nothing if already loaded or loading. When KeyboardConfiguration.TryLoad fails,
        /// IsLoaded stays false and isLoading is cleared, so a later call tries again.
        /// </summary>
        public static void Load()
        {
            if (IsLoaded || isLoading) return;
            // Runs before the path of system_macros.xdm is checked below, so a file moved in by
            // the cleanup is found by this same Load.
            DoConfigurationDirectoryCleanup();
            // Unlike the Excel setting, this comparison is case-sensitive, so only the exact text
            // "true" enables session folders.
            AreSessionFoldersEnabled = Access.Setting("/features/macro_sessions").Equals("true");
            isLoading = true;
            KeyboardConfiguration = null;

            if (KeyboardConfiguration.TryLoad(out KeyboardConfiguration))
            {
                KeyboardConfiguration.Sort();

                SessionName = SessionHandler.GetSessionHandler().GetSessionName();
                // machineDirectory is the common Macros directory; sessionDirectory and
                // sourceDirectory hold full file paths for session.xdm and system_macros.xdm.
                string machineDirectory = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.COMMON)  + "Macros";
                string sessionDirectory = Path.GetFullPath(Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), @"./session.xdm"));
                string sourceDirectory = Path.GetFullPath(Path.Combine(machineDirectory, @"./system_macros.xdm"));

                // With no saved library, the System Commands folder is built from the key
                // mappings. Otherwise LoadConfiguration reads the saved file instead.
                if (!File.Exists(sourceDirectory))
                {
                    MacroController SystemCommands = new MacroController(MacroController.SystemCommandIdentifier, false) { Name = "System Commands", Type = ElementType.SystemFolder, IsReadOnly = true };
                    foreach (KeyMapping mapping in KeyboardConfiguration)
                    {
                        MacroController child = CreateItemFromMapping(mapping);
                        // A mapping that is hidden and has no alias is kept out of the visible
                        // folder: its controller goes to HiddenControllers and its default gesture
                        // can no longer be bound. All four gesture slots are still registered for
                        // every mapping.
                        if (String.IsNullOrEmpty(mapping.Alias) && mapping.IsHidden)
                        {
                            HiddenControllers.Add(child);
                            NonbindableGestures.Add(child.DefaultGesture);
                        }
                        else
                            SystemCommands.Children.Add(child);
                        Gestures.Add(child.PrimaryGesture);
                        Gestures.Add(child.SecondaryGesture);
                        Gestures.Add(child.AlternateGesture);
                        Gestures.Add(child.SecondAlternateGesture);
                    }
                    Controllers.Add(SystemCommands);

                    if (AreSessionFoldersEnabled)
                        LoadSessionConfiguration(sessionDirectory);

                    MacroController controller = Controllers.FirstOrDefault();
                    if (controller != null) SelectFolder(controller, true);
                }
                else
                {
                    LoadConfiguration(sourceDirectory);
                }


                foreach (KeyMapping reserved in KeyboardConfiguration.ReservedKeys)
                {
                    AddToNonbindable(reserved);
                }

                // Orders non-bindable gestures by Value, ignoring case, and reduces each
                // comparison result to -1, 0 or 1. Example: "B" against "a" compares greater and
                // returns 1.
                NonbindableGestures.Sort(new Comparison<Gesture>((left, right) =>
                {
                    int comp = String.Compare(left.Value, right.Value, true);

                    if (comp != 0)
                    {
                        if (comp > 0)
                            return 1;
                        return -1;
                    }

                    return 0;
                }));

                // Add-on macros load after the base library, so the sorting and the conflict
                // update that follow include them.
                LoadAddOnMacros();

                SortControllersByName();
                SortGestures();
                UpdateConflicts();

                // IsLoaded is set before web interfaces and pending listeners are told, so
                // anything they call back into sees a loaded library.
                IsLoaded = true;
                UpdateWebInterfaces();
                lock (SyncPendingListeners)
                {
                    XElement message = new XElement("macros_initialized");
                    foreach (string listener in PendingListeners)
                        SendMessage(message, listener);
                    PendingListeners.Clear();
                }
            }
            else
            {
                IsLoaded = false;
            }
            isLoading = false;
        }

        /// <summary>
        /// Skips the write while saves are ignored or before loading has finished, unless Force is
        /// true.
        /// </summary>
        public static void Save(bool Force = false)
        {
            if ((IgnoreSaveRequests || !IsLoaded) && !Force) return;
            // Set for the length of the save so that saves triggered during serialization are
            // ignored. It is reset when the save ends, including when writing the temporary
            // files throws.
            IgnoreSaveRequests = true;
            try
            {
            // sessionDirectory is the session folder. machineDirectory is the full path of
            // system_macros.xdm, and tempSessionPath is that path with ".temp" added;
            // tempFolderPath is session.xdm plus ".temp".
            string sessionDirectory = SessionHandler.GetSessionHandler().GetDirectory();
            string machineDirectory = Path.GetFullPath(Path.Combine(DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.COMMON) + "Macros", @"./system_macros.xdm"));
            string sessionFile = Path.GetFullPath(Path.Combine(sessionDirectory, @"./session.xdm"));
            string tempSessionPath = machineDirectory + ".temp";
            string tempFolderPath = sessionFile + ".temp";

            // Two documents with the same Header root: one for the main library and one for
            // session folders.
            XElement configuration = new XElement("Header",
                new XAttribute("type", "text"),
                new XAttribute("ver", "1.1"));

            XElement sessions = new XElement("Header",
                 new XAttribute("type", "text"),
                 new XAttribute("ver", "1.1"));

            foreach (MacroController controller in Controllers)
            {
                // Children of the session folder go into the session document; every other
                // top-level controller goes into the main one. Controllers whose GetObjectData
                // returns null are left out.
                if (controller.Identifier == MacroController.SessionFolderIdentifier)
                {
                    if (controller.Children.Count > 0)
                    {
                        foreach (MacroController folder in controller.Children)
                        {
                            XElement element = folder.GetObjectData();
                            if (element != null)
                                sessions.Add(element);
                        }
                    }
                }
                else
                {
                    XElement element = controller.GetObjectData();
                    if (element != null) configuration.Add(element);
                }
            }

            string tempSessionRoot = Path.GetDirectoryName(tempSessionPath);
            string tempFolderRoot = Path.GetDirectoryName(tempFolderPath);
            // Each document is written to its temporary file first, and any old temporary file is
            // deleted beforehand. The session document is written only when session folders are
            // enabled.
            if (!Directory.Exists(tempSessionRoot))
                Directory.CreateDirectory(tempSessionRoot);
            if (File.Exists(tempSessionPath))
                File.Delete(tempSessionPath);
            File.WriteAllText(tempSessionPath, configuration.ToString(), Encoding.UTF8);

            if (AreSessionFoldersEnabled)
            {
                if (!Directory.Exists(tempFolderRoot))
                    Directory.CreateDirectory(tempFolderRoot);
                if (File.Exists(tempFolderPath))
                    File.Delete(tempFolderPath);
                File.WriteAllText(tempFolderPath, sessions.ToString(), Encoding.UTF8);
            }

            // Copies each temporary file over its target. An exception from either copy is caught
            // and ignored, so Save still goes on to update the web interfaces.
            try
            {
                File.Copy(tempSessionPath, machineDirectory, true);
                if (AreSessionFoldersEnabled)
                    File.Copy(tempFolderPath, sessionFile, true);
            }
            catch {}

            UpdateWebInterfaces();
            }
            finally
            {
                IgnoreSaveRequests = false;
            }
        }

        /// <summary>
        /// Moves system_macros.xdm from either of two fixed locations into the common Macros
        /// directory, but only while the target file does not exist yet. After a successful copy,
        /// the whole source directory is deleted recursively. Once one copy succeeds the target
        /// exists, so later entries are skipped; exceptions are caught and ignored.
        /// </summary>
        private static void DoConfigurationDirectoryCleanup()
        {
            List<string> directories = new List<string>();

            directories.Add(@"C:\IxteZo\Configuration\Macros\system_macros.xdm");
            directories.Add(Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"./ZennoNia/Macros/system_macros.xdm")));

            string destination = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.COMMON) + "Macros";
            string destinationFile = Path.Combine(destination, @"system_macros.xdm");

            foreach (string Directory in directories)
            {
                if (File.Exists(Directory) && !File.Exists(destinationFile))
                {
                    try
                    {
                        if (!System.IO.Directory.Exists(destination))
                            System.IO.Directory.CreateDirectory(destination);
                        File.Copy(Directory, destinationFile);
                        System.IO.Directory.Delete(Path.GetDirectoryName(Directory), true);
                    }
                    catch
                    {}
                }
            }
        }

        /// <summary>
        /// Builds the XML sent to web interfaces. There is one element per top-level controller,
        /// named after its lowercased ElementType, with name and identifier attributes, plus
        /// isreadonly only when true.
        /// </summary>
        private static XElement GetPageUpdates()
        {
            XElement output = new XElement("macros");
            foreach (MacroController controller in Controllers)
            {
                ElementType type = controller.Type;
                string name = controller.Name;
                Guid identifier = controller.Identifier;
                bool isReadOnly = controller.IsReadOnly;

                XElement element = new XElement(type.ToString().ToLower());
                element.Add(new XAttribute("name", name));
                element.Add(new XAttribute("identifier", identifier));
                if (controller.IsReadOnly)
                    element.Add(new XAttribute("isreadonly", controller.IsReadOnly));

                if (type.ToString().ToLower() == "macro")
                {
                    XElement gestureSet = new XElement("gestures");
                    XElement defaultGesture = new XElement("default");
                    defaultGesture.Add(new XAttribute("type", controller.DefaultGesture.Type));
                    defaultGesture.Add(new XAttribute("value", controller.DefaultGesture.Value));
                    gestureSet.Add(defaultGesture);
                    // Each gesture's index is its position in the list as found by IndexOf.
                    // Gestures with an empty value are left out, but the default gesture is always
                    // written.
                    foreach (Gesture gesture in controller.Gestures)
                    {
                        int index = controller.Gestures.IndexOf(gesture);
                        XElement gestureElement = new XElement("gesture");
                        gestureElement.Add(new XAttribute("type", gesture.Type));
                        gestureElement.Add(new XAttribute("value", gesture.Value));
                        gestureElement.Add(new XAttribute("index", index));
                        if (!String.IsNullOrEmpty(gesture.Value))
                            gestureSet.Add(gestureElement);
                    }
                }

                // Children are always written as macro elements, each with its default gesture and
                // its non-empty indexed gestures.
                if (controller.Children.Count > 0)
                {
                    foreach (MacroController child in controller.Children)
                    {
                        XElement childElement = new XElement("macro");
                        XElement childGestureSet = new XElement("gestures");
                        XElement childDefaultGesture = new XElement("default");
                        childElement.Add(new XAttribute("name", child.Name));
                        childElement.Add(new XAttribute("identifier", child.Identifier.ToString()));
                        if (child.IsReadOnly)
                            childElement.Add(new XAttribute("isreadonly", child.IsReadOnly));
                        childDefaultGesture.Add(new XAttribute("type", child.DefaultGesture.Type));
                        childDefaultGesture.Add(new XAttribute("value", child.DefaultGesture.Value));
                        childGestureSet.Add(childDefaultGesture);
                        foreach (Gesture gesture in child.Gestures)
                        {
                            int index = child.Gestures.IndexOf(gesture);
                            XElement gestureElement = new XElement("gesture");
                            gestureElement.Add(new XAttribute("type", gesture.Type));
                            gestureElement.Add(new XAttribute("value", gesture.Value));
                            gestureElement.Add(new XAttribute("index", index));
                            if (!String.IsNullOrEmpty(gesture.Value))
                                childGestureSet.Add(gestureElement);
                        }
                        childElement.Add(childGestureSet);
                        element.Add(childElement);
                    }
                }

                output.Add(element);
            }
            return output;
        }

        /// <summary>
        /// Acts on the current selection only, then refreshes the transport controls.
        /// </summary>
        public static void Play()
        {
            foreach (MacroController controller in SelectedItems)
            {
                controller.Play("macros", true);
            }
            UpdateTransportControls();
        }

        public static void Stop()
        {
            foreach (MacroController controller in SelectedItems)
            {
                controller.Stop();
            }
            UpdateTransportControls();
        }

        /// <summary>
        /// Stops every top-level controller and its direct children; nested levels below that are
        /// not walked here.
        /// </summary>
        public static void StopAll()
        {
            foreach (MacroController controller in Controllers)
            {
                controller.Stop();
                foreach (MacroController child in controller.Children)
                    child.Stop();
            }
        }

        /// <summary>
        /// The items are removed from the selected folder and become the clipboard's contents. If
        /// the previous clipboard held cut originals, their notification handlers are released
        /// before the list is dropped.
        /// </summary>
        public static void Cut()
        {
            if (AreCliboardItemsFromCut)
            {
                foreach (MacroController item in ClipboardItems)
                    item.RemoveNotificationHandler();
            }

            ClipboardItems.Clear();
            foreach (MacroController controller in SelectedItems)
            {
                controller.Unselect();
                controller.IsEditing = false;
                // Read-only items and anything that is not a macro are skipped; the rest of the
                // selection is still cut.
                if (controller.IsReadOnly) continue;
                if (controller.Type != ElementType.Macro) continue;
                controller.Stop();
                controller.IgnoreRemoveHandlers = false;
                // The cut controller leaves the folder, the gesture list, the interrupt slot and
                // the favorites. Paste later registers the gestures of a clone, so the cut item is
                // not counted twice.
                SelectedFolder.Children.Remove(controller);
                ClipboardItems.Add(controller);
                Gestures.Remove(controller.PrimaryGesture);
                Gestures.Remove(controller.SecondaryGesture);
                Gestures.Remove(controller.SecondAlternateGesture);
                Gestures.Remove(controller.AlternateGesture);
                if (InteruptMacro == controller)
                    InteruptMacro = null;
                if (controller.IsFavorite)
                    Favorites.Remove(controller);
            }
            SelectedItems.Clear();
            // Set even when every selected item was skipped; CanPaste reflects whether anything
            // was actually cut.
            AreCliboardItemsFromCut = true;
            CanPaste = (ClipboardItems.Count > 0);
            UpdateTransportControls();
            Save();
        }

        /// <summary>
        /// Clipboard items are copies made by Copy(), marked writable and unparented, so the
        /// originals stay in place. Nothing is saved, because the library is unchanged.
        /// </summary>
        public static void Copy()
        {
            if (AreCliboardItemsFromCut)
            {
                foreach (MacroController item in ClipboardItems)
                    item.RemoveNotificationHandler();
            }

            ClipboardItems.Clear();
            foreach (MacroController controller in SelectedItems)
            {
                MacroController copyableController = controller.Copy();
                copyableController.IsReadOnly = false;
                copyableController.IsParented = false;
                copyableController.IsParentDisabled = false;
                ClipboardItems.Add(copyableController);
            }
            AreCliboardItemsFromCut = false;
            CanPaste = (ClipboardItems.Count > 0);
        }

        /// <summary>
        /// Only one interrupt macro is kept: the previous one is reset before being replaced, and
        /// passing the current one does nothing.
        /// </summary>
        public static void SetInteruptMacro(MacroController controller)
        {
            if (InteruptMacro == controller) return;
            if (InteruptMacro != null)
                InteruptMacro.ResetInterupt();
            InteruptMacro = controller;
        }

        /// <summary>
        /// Needs clipboard content and a selected folder that is writable. Each clipboard item is
        /// cloned, so copied items can be pasted again; after a cut, the clipboard is emptied so
        /// cut items are pasted once.
        /// </summary>
        public static void Paste()
        {
            if (ClipboardItems.Count == 0 || SelectedFolder == null || SelectedFolder.IsReadOnly) return;

            ClearSelections();
            // This local list shadows the static Controllers property: here it is the clipboard
            // contents in reverse order, and the scroll request at the end also uses it.
            List<MacroController> Controllers = new List<MacroController>(ClipboardItems);
            Controllers.Reverse();
            foreach (MacroController controller in Controllers)
            {
                MacroController pasteController = controller.Clone(false);
                pasteController.IsReadOnly = false;
                // The pasted item is disabled through its parent if the target folder is disabled;
                // each of its gestures is registered and enabled.
                pasteController.IsParentDisabled = SelectedFolder.IsDisabled;
                foreach (Gesture gesture in pasteController.Gestures)
                {
                    Gestures.Add(gesture);
                    gesture.IsEnabled = true;
                }
                if (pasteController.IsFavorite) AddToFavorites(pasteController);
                // Pasted items become the new selection, and the last one pasted becomes
                // LastSelectedItem.
                ForceSelect(pasteController, false);
                LastSelectedItem = pasteController;
                SelectedFolder.Children.Add(pasteController);
            }

            if (AreCliboardItemsFromCut)
            {
                foreach (MacroController item in ClipboardItems)
                    item.RemoveNotificationHandler();
                ClipboardItems.Clear();
            }

            // Children are sorted after adding, so the reversed paste order does not decide where
            // items end up in the folder.
            SelectedFolder.SortChildren();
            CanPaste = (ClipboardItems.Count > 0);

            SortGestures();
            UpdateConflicts();
            UpdateTransportControls();
            Save();

            AreCliboardItemsFromCut = false;

            // The sender is a double index taken from the selected folder's children, not an
            // object; handlers of ScrollRequest must cast it.
            ScrollRequest?.Invoke((double)SelectedFolder.Children.IndexOf(Controllers.First()), EventArgs.Empty);
        }


        /// <summary>
        /// Duplicates the selected children of the selected folder by filling the clipboard and
        /// running Paste, then empties it again. Whatever the clipboard held before is lost.
        /// </summary>
        public static void CloneSelections()
        {
            if (AreCliboardItemsFromCut)
            {
                foreach (MacroController item in ClipboardItems)
                    item.RemoveNotificationHandler();
            }
            ClipboardItems.Clear();
            CanPaste = false;

            for (int i = 0; i < SelectedFolder.Children.Count; ++i)
            {
                MacroController controller = SelectedFolder.Children[i];
                if (controller.IsSelected)
                {
                    MacroController cloneController = controller.Clone(false);
                    // The clone's default gesture is cleared to an empty keyboard gesture, and its
                    // favorite change is ignored, so the duplicate does not keep the original's
                    // default key.
                    cloneController.IgnoreFavoriteChange = true;
                    cloneController.IsReadOnly = false;
                    cloneController.IsParented = false;
                    cloneController.IsParentDisabled = false;
                    cloneController.DefaultGesture.SetGesture(GestureType.Keyboard, String.Empty);
                    ClipboardItems.Add(cloneController);
                }
            }


            // Marked as not coming from a cut so Paste keeps the list; it is cleared right after
            // Paste returns.
            AreCliboardItemsFromCut = false;

            Paste();
            ClipboardItems.Clear();
            CanPaste = false;
        }

        /// <summary>
        /// Adds a copy of the selected folder as a new top-level folder and selects it. Its type is
        /// forced to Folder, so a clone of a system folder becomes an ordinary, writable folder.
        /// </summary>
        public static void CloneFolder()
        {
            if (AreCliboardItemsFromCut)
            {
                foreach (MacroController item in ClipboardItems)
                    item.RemoveNotificationHandler();
            }
            ClipboardItems.Clear();
            CanPaste = false;

            if (SelectedFolder != null)
            {
                MacroController cloneController = SelectedFolder.Clone(false);
                cloneController.Type = ElementType.Folder;
                cloneController.IsReadOnly = false;
                cloneController.IsParented = false;

                // Each child clone stops being a favorite, loses its default keyboard gesture and
                // takes its disabled state from the new folder. Its gestures are added to the
                // global list so conflict checks include them.
                foreach (MacroController child in cloneController.Children)
                {
                    child.IgnoreFavoriteChange = true;
                    child.IsFavorite = false;
                    child.IsReadOnly = false;
                    child.IsParented = false;
                    child.IsParentDisabled = cloneController.IsDisabled;
                    child.DefaultGesture.SetGesture(GestureType.Keyboard, String.Empty);
                    foreach (Gesture gesture in child.Gestures)
                    {
                        Gestures.Add(gesture);
                    }
                }

                Controllers.Add(cloneController);
                SelectFolder(cloneController, true);

                // Conflicts are reset before the gestures are re-sorted and checked again, so the
                // copied gestures are included in the new result.
                ResetConflicts();
                SortGestures();
                UpdateConflicts();

                UpdateTransportControls();
                Save();
            }

            AreCliboardItemsFromCut = false;
        }
    }
}
