/*
 * Drives timed studio automation from a prompter's playback position on a dedicated background
 * thread. SetCommandList loads the commands, datalink segments and frame buffers and groups
 * commands into time zones; UpdateTime stores the current position and wakes the thread. On each
 * wake the thread finds the datalink segment and command zone that hold that time. Entering the
 * first segment resets switcher and buffer state. The thread then rewrites cue names for the
 * datalink state, runs heading automation, and fires each command's shortcuts, buffer loads and
 * DDR hand-offs. OnDdrStopped completes those hand-offs, and _cmdListLock guards the shared lists
 * between callers and the thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Framework.UI;
using Framework.Publishing;
using Framework.UI.Video.DataLink;
using Processing.FuzzyCommands.CLR;
namespace Components.UI.LiveStory {
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;

    class AutomationEngine : INotifyPropertyChanged {
        public AutomationEngine() {
            // Seeds DDR indexes 0 to 4 with null, meaning no after-media shortcuts are pending;
            // OnDdrStopped returns early for any index that has no entry.
            for (int i = 0; i < 5; ++i) {
                _ddrAfterMediaShortcuts[i] = null;
            }
            // Background, so the thread does not keep the process alive; it starts at once and
            // then waits for UpdateTime signals.
            _automationThread = new Thread(SafeThreadProc) { IsBackground = true, Name = "Automation thread" };
            _automationThread.Start();
        }
        ~AutomationEngine() {
            // Sets the exit flag so SafeThreadProc and ThreadProc stop looping on their next
            // check.
            Exit();
        }

        /// <summary>
        /// The same collection that UpdateZones reorders in place by time, so bound views see moves
        /// rather than a replaced list.
        /// </summary>
        public ObservableCollection<AutomationCommand> Commands { get { return _commandList; } }

        /// <summary>
        /// Gates command processing and, on entering the first segment, the full reset of initial
        /// buffers and all DSKs.
        /// </summary>
        public bool DoComments {
            get {
                return _doComments;
            }
            set {
                if (value != _doComments) {
                    _doComments = value;
                    NotifyPropertyChanged("DoComments");
                }
            }
        }

        /// <summary>
        /// Gates PerformHeadingAutomation and, when comments are off, the lighter first-segment
        /// reset of buffer 1 and main DSK2.
        /// </summary>
        public bool DoHeadings {
            get {
                return _doHeadings;
            }
            set {
                if (value != _doHeadings) {
                    _doHeadings = value;
                    NotifyPropertyChanged("DoHeadings");
                }
            }
        }

        /// <summary>
        /// While false, command zones are skipped, heading automation returns early, and the
        /// blocking waits in EnsureBufferHasFile and WaitWithProgress end early.
        /// </summary>
        public bool IsPlaying {
            get {
                return _isPlaying;
            }

            set {
                if (value != _isPlaying) {
                    _isPlaying = value;
                    NotifyPropertyChanged("IsPlaying");
                }
            }
        }

        /// <summary>
        /// The thread is not joined; it ends when it next sees _exit. ThreadProc tests _updateEvent
        /// for null before waiting, because it is cleared here.
        /// </summary>
        public void Exit() {
            _exit = true;
            _automationThread = null;
            if (_updateEvent != null) {
                _updateEvent.Dispose();
                _updateEvent = null;
            }
        }

        /// <summary>
        /// Only stores the position and wakes the worker; the worker treats the time as new only if
        /// it is greater than the last one it processed.
        /// </summary>
        public void UpdateTime(long time) {
            _time = time;
            _updateEvent.Set();
        }

        /// <summary>
        /// Replaces all automation data: commands and datalink zones under the lock, then zones
        /// rebuilt from the sorted commands, then the initial buffer map.
        /// </summary>
        public void SetCommandList(PrompterLayoutUpdateEventArgs e) {
            // Both flags are cleared so the running loop skips buffer setup and shortcuts while
            // the lists are rebuilt.
            bool comments = _doComments, headings = _doHeadings;
            _doComments = false;
            _doHeadings = false;
            lock (_cmdListLock) {
                _currentCommandZone = null;
                _currentDatalinkZone = null;
                // -1 marks no position yet; the current zones are cleared so the worker looks both
                // up again on its next wake.
                _time = -1;
                _commandList.Clear();
                foreach (AutomationCommand cmd in e.CommandList) {
                    _commandList.Add(cmd);
                }

                _datalinkZoneList.Clear();
                foreach (Zone dataLinkZone in e.DatalinkZones) {
                    // Keyed by start time, so a later zone with the same start replaces an earlier
                    // one.
                    _datalinkZoneList[dataLinkZone.StartTime] = dataLinkZone;
                }

                _frameBuffers = e.Buffers;
            }
            UpdateZones();

            // Read by the worker on entering the first datalink segment: buffer number to file
            // name, each passed to EnsureBufferHasFile.
            _initialBufferMap = e.InitialBuffers;

            // restore command/heading state
            _doComments = comments;
            _doHeadings = headings;
        }
        /// <summary>
        /// One per engine, so one engine's Exit leaves the others' events alone.
        /// </summary>
        private AutoResetEvent _updateEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards the command, zone and datalink lists and the current zones; WaitWithProgress
        /// waits on it, so it must be held there.
        /// </summary>
        private object _cmdListLock = new object();
        private ObservableCollection<AutomationCommand> _commandList = new ObservableCollection<AutomationCommand>();
        /// <summary>
        /// Command zones keyed by start time, built by UpdateZones.
        /// </summary>
        private Dictionary<long, Zone> _zoneList = new Dictionary<long, Zone>();
        private Dictionary<long, Zone> _datalinkZoneList = new Dictionary<long, Zone>();
        /// <summary>
        /// Last position from UpdateTime; -1 before any.
        /// </summary>
        private long _time = -1;
        private bool _doComments = true;
        private bool _doHeadings = true;
        private string _defaultTitlePath = string.Empty;
        /// <summary>
        /// Written into the islogged attribute of every shortcut batch.
        /// </summary>
        private bool _logShortcuts = false;
        /// <summary>
        /// Switcher IDs already cued in the current segment. PerformHeadingAutomation shows the
        /// title only the first time an ID appears, and the list is cleared at the first segment
        /// and on ShowSegment.
        /// </summary>
        private List<string> _segmentCueNames = new List<string>();
        /// <summary>
        /// DDR index to the shortcuts to send when that DDR stops; null means none pending.
        /// ThreadProc fills it and OnDdrStopped empties it.
        /// </summary>
        private Dictionary<int, List<XElement>> _ddrAfterMediaShortcuts = new Dictionary<int, List<XElement>>();
        private Dictionary<int, string> _initialBufferMap = new Dictionary<int, string>();
        public event System.EventHandler<WaitProgressEventArgs> WaitProgress;


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the DDR index boxed as sender after a zone's commands run, when a command
        /// asks to pause scrolling for its DDR.
        /// </summary>
        public EventHandler PauseForDdr;
        private Thread _automationThread;
        private bool _exit = false;
        private Zone _currentCommandZone = null;
        private Zone _currentDatalinkZone = null;
        private bool _isPlaying = false;
        private DataLinkStateData _DataLinkState = DataLinkStateData.GetDataLinkStateData();
        private List<FrameBufferItem> _frameBuffers = null;
        private CommandInterpreter _commandInterpreter = null;
        /// <summary>
        /// Input ID to the description set by commands; preferred over the column comment when
        /// filling SCRIPT_CueDescription, and reset at the first segment.
        /// </summary>
        private Dictionary<string, string> _inputDescriptions = new Dictionary<string, string>();

        /// <summary>
        /// Restarts ThreadProc after any exception, which is logged, until Exit is called; each
        /// restart builds a new interpreter and looks up the default title again.
        /// </summary>
        private void SafeThreadProc() {
            while (!_exit) {
                ExceptionLogger.PerformActionAndLogExceptions(ThreadProc);
            }
        }
        private void ThreadProc() {
            _commandInterpreter = new CommandInterpreter("LiveStory", "LiveStory");
            // Default title search: a named live graphics file, then any file of that type, then a
            // named CG file, then any CG file; the first non-blank result is used.
            _defaultTitlePath = _commandInterpreter.FindFile("Slanted Broadcast.livegfx");
            if (string.IsNullOrWhiteSpace(_defaultTitlePath)) {
                _defaultTitlePath = _commandInterpreter.FindFile(".livegfx");
            }
            if (string.IsNullOrWhiteSpace(_defaultTitlePath)) {
                _defaultTitlePath = _commandInterpreter.FindFile("Aero Lower Third.cgxml", DirectoryProperties.ShortcutType.CG);
            }
            if (string.IsNullOrWhiteSpace(_defaultTitlePath)) {
                _defaultTitlePath = _commandInterpreter.FindFile(".cgxml", DirectoryProperties.ShortcutType.CG);
            }

            // last starts at the current time, so after a restart the current position counts as
            // already seen and fires no commands until time moves forward.
            long last = _time;
            bool haveNew = false;
            while (!_exit) {
                // Waits up to 500 ms, so _exit is rechecked at least that often even without
                // updates.
                if (_updateEvent != null && _updateEvent.WaitOne(500)) {
                    // Only forward movement counts as new: seeking back or repeating a time
                    // re-evaluates zones but fires no command shortcuts.
                    haveNew = _time > last;
                    last = _time;
                    lock (_cmdListLock) {
                        // check to see if we've entered a new segment
                        if (_currentDatalinkZone?.ContainsTime(last) != true) {
                            // The first zone whose [start, end) range holds the time; null if the
                            // time falls between segments.
                            _currentDatalinkZone = _datalinkZoneList.Values.FirstOrDefault(z => z.ContainsTime(last));
                            // process the new segment if found
                            if (_currentDatalinkZone != null) {
                                // make sure all the layer 1 buffers are in their locations
                                if (_datalinkZoneList.Values.First() == _currentDatalinkZone) {
                                    // Entering the first segment resets the show: cued IDs,
                                    // aliases, descriptions, initial buffers and DSKs.
                                    _segmentCueNames.Clear();
                                    // With headings on, buffer 1 is added with no file name, so
                                    // EnsureBufferHasFile loads the default title unless the
                                    // buffer already holds a title.
                                    if (DoHeadings && !_initialBufferMap.ContainsKey(1)) {
                                        _initialBufferMap.Add(1, string.Empty);
                                    }
                                    if (DoComments) {
                                        _commandInterpreter.RemoveAllAliases();
                                        _inputDescriptions = new Dictionary<string, string>();
                                        foreach (KeyValuePair<int, string> kvp in _initialBufferMap) {
                                            EnsureBufferHasFile(kvp.Key, false, kvp.Value);
                                        }
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog("livestory_stop_all_dsk_timers");
                                        string shortcut;
                                        ShortcutEventArgs eventArgs;
                                        shortcut = "bfr1_title_select_anim_preset";
                                        eventArgs = new ShortcutEventArgs();
                                        eventArgs.ShortcutName = shortcut;
                                        eventArgs.SetValue("preset", 12);
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);

                                        // Takes every main DSK off, numbered from 1 to the
                                        // switcher's count; the ME loop below does the same for
                                        // each ME's DSKs, named v1, v2 and so on.
                                        int iDskMainCount = Switcher.Switcher.iMain_num_dsks;
                                        for (int iDskMainNr = 1; iDskMainNr <= iDskMainCount; iDskMainNr++) {
                                            string sMainDsk = String.Format("main_dsk{0}_take_directional", iDskMainNr);
                                            Shortcuts.GetShortcuts().TriggerShortcutNoLog(sMainDsk, false);
                                        };

                                        // Also make sure the ME look ahead DSK's are off
                                        ColumnList columnList = ColumnList.GetColumnList(Constants.ColumnType.PisteNumber);
                                        for (int i = 0; i < columnList.Count; i++) {
                                            Column column = columnList[i];
                                            string meName = String.Format("v{0}", i + 1);
                                            int iDskCount = Switcher.Switcher.iME_num_dsks;
                                            for (int iDsk = 1; iDsk <= iDskCount; iDsk++) {
                                                string sMerge = String.Format("{0}_dsk{1}_take_directional", meName, iDsk);
                                                Shortcuts.GetShortcuts().TriggerShortcutNoLog(sMerge, false);
                                            }
                                        };

                                    } else if (DoHeadings) {
                                        // Headings only: buffer 1 is prepared with the default
                                        // title and only main DSK2 is taken off.
                                        _commandInterpreter.RemoveAllAliases();
                                        _inputDescriptions = new Dictionary<string, string>();
                                        EnsureBufferHasFile(1, false);
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog("livestory_stop_all_dsk_timers");
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog("main_dsk2_take_directional", false);

                                        string shortcut;
                                        ShortcutEventArgs eventArgs;
                                        shortcut = "bfr1_title_select_anim_preset";
                                        eventArgs = new ShortcutEventArgs();
                                        eventArgs.ShortcutName = shortcut;
                                        eventArgs.SetValue("preset", 12);
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
                                    }
                                }

                                // set datalink info
                                bool haveNewCueName = false;
                                // The cue name is rewritten in place to the input's alias or the
                                // column's long name. The description comes from a
                                // command-supplied description or the column comment. An input
                                // with no switcher ID or no matching column leaves both as they
                                // are.
                                if (_currentDatalinkZone.DatalinkPairs.ContainsKey("SCRIPT_CueName")) {
                                    haveNewCueName = true;
                                    string sCueName = _currentDatalinkZone.DatalinkPairs["SCRIPT_CueName"];
                                    if (!string.IsNullOrWhiteSpace(sCueName)) {
                                        InputData input = _commandInterpreter.FindInput(sCueName);
                                        string switcherId = input.SwitcherId;
                                        if (!string.IsNullOrEmpty(switcherId)) {
                                            Column column = ColumnList.GetColumnList().GetColumnByName(switcherId);
                                            if (column != null) {
                                                if (_inputDescriptions.ContainsKey(switcherId)) {
                                                    _currentDatalinkZone.DatalinkPairs["SCRIPT_CueDescription"] = _inputDescriptions[switcherId];
                                                } else {
                                                    _currentDatalinkZone.DatalinkPairs["SCRIPT_CueDescription"] = column.Comment;
                                                }
                                                if (!String.IsNullOrEmpty(input.Alias)) {
                                                    _currentDatalinkZone.DatalinkPairs["SCRIPT_CueName"] = input.Alias;
                                                } else {
                                                    _currentDatalinkZone.DatalinkPairs["SCRIPT_CueName"] = column.CustomLongName;
                                                }
                                            }
                                        }
                                    }
                                }

                                // trigger heading automation if playing and necessary
                                if (_doHeadings && _isPlaying) {
                                    // only do heading automation from heading switching
                                    PerformHeadingAutomation();
                                }

                                // The datalink state is updated only when the segment carries a
                                // cue name.
                                if (haveNewCueName && _currentDatalinkZone != null) {
                                    _DataLinkState.SetKeys(_currentDatalinkZone.DatalinkPairs);
                                }
                            }
                        }

                        // Commands run only while playing with comments on, and only once the time
                        // has left the current command zone, so a zone fires once per entry;
                        // continue releases the lock and goes back to waiting.
                        if (!_isPlaying || !_doComments || _currentCommandZone?.ContainsTime(last) == true) {
                            continue;
                        }
                        _currentCommandZone = _zoneList.Values.FirstOrDefault(z => z.ContainsTime(last));

                        // trigger command shortcuts
                        if (_currentCommandZone != null && haveNew) {
                            // Index of the last command in the zone that asks to pause for its
                            // DDR; -1 if none.
                            int ddrStopped = -1;
                            foreach (AutomationCommand acmd in _currentCommandZone.Commands) {
                                if (acmd.SetsInputAlias)
                                    _commandInterpreter.AssignInputAlias(acmd.InputID, acmd.InputAlias);

                                if (acmd.SetsInputDesc && !String.IsNullOrEmpty(acmd.InputID))
                                    _inputDescriptions[acmd.InputID] = acmd.InputDesc;

                                // send shortcuts that can be done while media is loading first
                                int ddrIndex = acmd.DdrIndex;
                                // A negative DdrIndex means the command uses no DDR.
                                if (ddrIndex > -1) {
                                    // wait for previous media to stop
                                    if (_ddrAfterMediaShortcuts.ContainsKey(ddrIndex) && _ddrAfterMediaShortcuts[ddrIndex] != null && _ddrAfterMediaShortcuts[ddrIndex].Count > 0) {
                                        // The DDR still has shortcuts pending, so it is stopped
                                        // and the thread waits for OnDdrStopped to send them and
                                        // clear the entry. After at most about 100 ms (10 sleeps
                                        // of 10 ms) the pending shortcuts are dropped instead.
                                        string ddrStop = string.Format("ddr{0}_stop", ddrIndex);
                                        Shortcuts.GetShortcuts().TriggerShortcutNoLog(ddrStop);
                                        int count = 10;
                                        while (_ddrAfterMediaShortcuts[ddrIndex] != null) {
                                            count--;
                                            Thread.Sleep(10);
                                            if (count < 1) {
                                                _ddrAfterMediaShortcuts[ddrIndex] = null;
                                            }
                                        }
                                    }
                                    // The new media's shortcuts are stored for OnDdrStopped to
                                    // send when this DDR stops.
                                    _ddrAfterMediaShortcuts[ddrIndex] = acmd.AfterMediaShortcuts;
                                    if (acmd.DdrPauseScroll) {
                                        ddrStopped = acmd.DdrIndex;
                                    }
                                }
                                // Blocking load, so the shortcuts below run after the buffer has
                                // started and finished loading, or after about 500 ms.
                                if (acmd.BufferLoad) {
                                    EnsureBufferHasFile(acmd.BufferIndex, true, acmd.Filename);
                                }
                                // Shortcuts are sent in batches: those before a delayed shortcut
                                // go first, then the delay, then the rest.
                                XElement shortcutsXml = new XElement("shortcuts",
                                    new XAttribute("sender", "livestory"), new XAttribute("islogged", _logShortcuts));
                                foreach (XElement shortcutXml in acmd.Shortcuts) {
                                    int iDelay = 0;
                                    XAttribute attrDelay = shortcutXml.Attribute("delay");
                                    if (attrDelay != null) {
                                        // A missing or unparsable delay gives 0, and values are
                                        // clamped to 0–1000 ms; for example delay="2500" sleeps
                                        // 1000 ms.
                                        int.TryParse(attrDelay.Value, out iDelay);
                                        iDelay = Math.Max(0, Math.Min(iDelay, 1000));
                                    }
                                    if (iDelay > 0) {
                                        // Example: A, B with delay 200, C sends [A], sleeps 200
                                        // ms, then sends [B, C] below.
                                        if (shortcutsXml.HasElements) {
                                            Shortcuts.GetShortcuts().SendXmlDirectly(shortcutsXml.ToString());
                                            shortcutsXml.RemoveNodes();
                                        }
                                        Thread.Sleep(iDelay);
                                    }
                                    shortcutsXml.Add(shortcutXml);
                                }
                                if (shortcutsXml.HasElements) {
                                    Shortcuts.GetShortcuts().SendXmlDirectly(shortcutsXml.ToString());
                                }
                            }
                            // Raised once per zone, after all its commands have run.
                            if (ddrStopped > -1 && PauseForDdr != null) {
                                PauseForDdr(ddrStopped, System.EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads fileName into frame buffer bufferNumber (1-based) with the
        /// framebuffer_preset_assign shortcut. Returns false when there are no buffers, the number
        /// is out of range, the buffer has no data item, or no existing file is found. Returns true
        /// when the buffer already holds the file, already holds a title and no name was given, or
        /// the assign was sent.
        /// </summary>
        private bool EnsureBufferHasFile(int bufferNumber, bool blockForLoad = true, string fileName = null) {
            if (_frameBuffers == null || _frameBuffers.Count < 1 || bufferNumber < 1 || bufferNumber > _frameBuffers.Count) {
                return false;
            }
            // This special name is treated as no name, so the default title path applies below.
            if (fileName == "##NEWTEKDEFAULTTITLE##.livegfx") {
                fileName = string.Empty;
            }
            FrameBufferItem bufferItem = _frameBuffers[bufferNumber - 1];
            if (bufferItem == null || bufferItem.FbDataItem == null) {
                return false;
            }
            // A blank name only asks for some title in the buffer, so one already there is kept.
            if (bufferItem.FbDataItem.IsTitle && string.IsNullOrWhiteSpace(fileName)) {
                return true;
            }
            // If no file name was specified the file is not a title,
            // so assign the default title instead.
            if (string.IsNullOrEmpty(fileName)) {
                fileName = _defaultTitlePath;
            }
            if (string.IsNullOrWhiteSpace(fileName) || !System.IO.File.Exists(fileName)) {
                return false;
            }
            // Already loaded under an equivalent path, so nothing is sent.
            if (IoPathUtilities.ComparePaths(bufferItem.FbDataItem.Filename, fileName) == 0) {
                return true;
            }

            Shortcuts shortcuts = Shortcuts.GetShortcuts();
            ShortcutEventArgs eventArgs = new ShortcutEventArgs();
            eventArgs.ShortcutName = "framebuffer_preset_assign";
            eventArgs.SetValue("index", bufferNumber);
            eventArgs.SetValue("preset_index", 0);
            eventArgs.SetValue("filename", fileName);
            eventArgs.SetValue("select", true);
            eventArgs.SetValue("anim_preset", 12);
            shortcuts.TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
            int index = bufferNumber - 1;
            string oldFile = _frameBuffers[index].FbDataItem.Filename;
            // Polls every 10 ms for up to 50 rounds (about 500 ms) for the buffer to start
            // loading; once it does, waits without limit until loading ends, then stops. Stopping
            // playback ends both waits.
            if (blockForLoad) {
                bool hasIntro = false;
                // wait up to 500ms for file to change
                for (int count = 0; count < 50; ++count) {
                    if (hasIntro || !_isPlaying) {
                        break;
                    }
                    if (bufferItem.IsLoading) {
                        while (_isPlaying && bufferItem.IsLoading) {
                            Thread.Sleep(10);
                        }
                        hasIntro = true;
                    } else {
                        Thread.Sleep(10);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a progress indicator over a wait of about milliseconds, in 50 ms steps.
        /// Monitor.Wait releases _cmdListLock during each step, so the caller must hold the lock,
        /// and SetCommandList can take it meanwhile. ProgressValue runs from 0 toward 1: for 10000
        /// ms each step adds 50/10000 = 0.005 over 200 steps. Stopping playback ends the wait
        /// early, and a final event hides the indicator.
        /// </summary>
        private void WaitWithProgress(int milliseconds) {
            // At least 1, so the increment below never divides by zero.
            int waitMs = Math.Max(1, milliseconds);
            WaitProgressEventArgs eventArgs = new WaitProgressEventArgs() { ProgressValue = 0, WaitVisible = true };
            WaitProgress?.Invoke(this, eventArgs);
            float progressIncrement = 50.0f / waitMs;
            while (_isPlaying && waitMs > 0) {
                Monitor.Wait(_cmdListLock, 50);
                waitMs -= 50;
                eventArgs.ProgressValue += progressIncrement;
                WaitProgress?.Invoke(this, eventArgs);
            }
            eventArgs.WaitVisible = false;
            eventArgs.ProgressValue = 0;
            WaitProgress?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Acts on the current segment's RunType flags. ShowTitle plays an animated title from
        /// buffer 1 over main DSK2, and ShowSegment clears the cued IDs. CueName cuts the
        /// background to the cued input with an auto transition, and shows the title the first time
        /// that input is cued in the segment.
        /// </summary>
        private void PerformHeadingAutomation() {
            // trigger heading switching
            if (_currentDatalinkZone == null || !_doHeadings || !_isPlaying) {
                return;
            }
            Shortcuts shortcuts = Shortcuts.GetShortcuts();
            StateType runType = _currentDatalinkZone.RunType;
            if (runType.HasFlag(StateType.ShowTitle) && IsPlaying && EnsureBufferHasFile(1)) {
                // show title
                shortcuts.TriggerShortcutNoLog("main_dsk2_positioning_enable", false);
                shortcuts.TriggerShortcutNoLog("main_dsk2_select_named_input", "bfr1");
                FrameBufferItem bufferItem = _frameBuffers[0];
                // Only animated titles are played: DSK2 goes off at preset 12, then after 50 ms on
                // at preset 16, is held for 10 s (shown as progress), and goes off again at preset
                // 12.
                if (bufferItem != null && bufferItem.FbDataItem != null && bufferItem.FbDataItem.IsAnimated) {
                    string dskAutoShortcut = "main_dsk2_take_directional";
                    ShortcutEventArgs dskEventArgs = new ShortcutEventArgs(dskAutoShortcut, false);
                    string shortcut;
                    ShortcutEventArgs eventArgs;
                    shortcut = "bfr1_title_select_anim_preset";
                    eventArgs = new ShortcutEventArgs();
                    eventArgs.ShortcutName = shortcut;
                    dskEventArgs.SetValue(false);
                    shortcuts.TriggerShortcutNoLog(dskAutoShortcut, dskEventArgs);
                    eventArgs.SetValue("preset", 12);
                    shortcuts.TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
                    Thread.Sleep(50);

                    dskEventArgs.SetValue(true);
                    shortcuts.TriggerShortcutNoLog(dskAutoShortcut, dskEventArgs);
                    eventArgs.SetValue("preset", 16);
                    shortcuts.TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
                    WaitWithProgress(10000);

                    dskEventArgs.SetValue(false);
                    shortcuts.TriggerShortcutNoLog(dskAutoShortcut, dskEventArgs);
                    eventArgs.SetValue("preset", 12);
                    shortcuts.TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
                }
            }
            bool haveNewCueName = false;
            if (runType.HasFlag(StateType.ShowSegment)) {
                _segmentCueNames.Clear();
            }
            // Reads SCRIPT_CueName after ThreadProc may already have rewritten it to the alias or
            // the column's long name.
            if (runType.HasFlag(StateType.CueName) && _currentDatalinkZone?.DatalinkPairs.ContainsKey("SCRIPT_CueName") == true) {
                haveNewCueName = false;
                string sCueName = _currentDatalinkZone.DatalinkPairs["SCRIPT_CueName"];
                if (!string.IsNullOrWhiteSpace(sCueName)) {
                    InputData input = _commandInterpreter.FindInput(sCueName);
                    string switcherId = input.SwitcherId;
                    if (!string.IsNullOrEmpty(switcherId)) {
                        // Adding the ID marks it as cued for this segment; only then is the title
                        // shown below.
                        if (!_segmentCueNames.Contains(switcherId)) {
                            _segmentCueNames.Add(switcherId);
                            haveNewCueName = true;
                        }
                        if (input.IsPtzPreset) {
                            // set the ptz speed for the camera to 0 before loading the preset since some older cameras don't work correctly
                            shortcuts.TriggerShortcut(string.Format("{0}_set_preset_speed", input.ShortcutPrefix), 0);

                            // recall preset
                            shortcuts.TriggerShortcut(string.Format("{0}_load_from_emem", input.ShortcutPrefix), input.PtzPresetIndex);
                        }
                        // Cuts the input to the background row and runs an auto transition on
                        // every cue, even a repeated one.
                        shortcuts.TriggerShortcutNoLog("main_b_row_named_input", switcherId);
                        shortcuts.TriggerShortcutNoLog("main_background_auto");

                        if (haveNewCueName && EnsureBufferHasFile(1)) {
                            shortcuts.TriggerShortcutNoLog("main_dsk2_positioning_enable", false);
                            shortcuts.TriggerShortcutNoLog("main_dsk2_select_named_input", "bfr1");
                            ShortcutEventArgs eventArgs = new ShortcutEventArgs();
                            eventArgs.ShortcutName = "livestory_timed_dsk";
                            eventArgs.SetValue("dskprefix", "main_dsk2");
                            eventArgs.SetValue("auto", true);
                            shortcuts.TriggerShortcutNoLog(eventArgs.ShortcutName, eventArgs);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sorts _commandList by Time in place with Move and groups commands into zones keyed by
        /// start time. Each zone ends at the next command's time, and the last ends at
        /// long.MaxValue. Example: times 0, 0, 5 give zone 0 with two commands and end 5 (the first
        /// sets end 0, the second raises it to 5), and zone 5 ending at long.MaxValue.
        /// </summary>
        private void UpdateZones() {
            _currentCommandZone = null;
            _zoneList.Clear();
            // OrderBy is a stable sort, so commands with equal times keep their relative order.
            List<AutomationCommand> cmds = new List<AutomationCommand>(_commandList);
            cmds = cmds.OrderBy((AutomationCommand i) => i.Time).ToList();
            for (int i = 0; i < cmds.Count; i++) {
                // Moving each sorted item to index i leaves items 0..i in sorted order.
                _commandList.Move(_commandList.IndexOf(cmds[i]), i);
            }
            for (int i = 0; i < _commandList.Count; i++) {
                AutomationCommand cmd = _commandList[i];
                AutomationCommand nextCmd = i + 1 < _commandList.Count ? _commandList[i + 1] : null;
                long nextTime = nextCmd == null ? long.MaxValue : nextCmd.Time;
                if (_zoneList.ContainsKey(cmd.Time)) {
                    _zoneList[cmd.Time].Commands.Add(cmd);
                    _zoneList[cmd.Time].EndTime = nextTime;
                } else {
                    Zone zone = new Zone();
                    zone.Commands.Add(cmd);
                    zone.StartTime = cmd.Time;
                    zone.EndTime = nextTime;
                    _zoneList[zone.StartTime] = zone;
                }
            }
        }

        /// <summary>
        /// Sends the pending after-media shortcuts for a DDR that stopped, then clears the entry,
        /// which also ends ThreadProc's wait for this DDR. Only elements with a name attribute are
        /// sent; negative, unknown or empty entries do nothing.
        /// </summary>
        public void OnDdrStopped(int ddrIndex) {
            if (ddrIndex < 0 || !_ddrAfterMediaShortcuts.ContainsKey(ddrIndex)) {
                return;
            }
            if (_ddrAfterMediaShortcuts[ddrIndex] == null || _ddrAfterMediaShortcuts[ddrIndex].Count < 1) {
                return;
            }
            XElement shortcutsXml = new XElement("shortcuts",
            new XAttribute("sender", "livestory"), new XAttribute("islogged", _logShortcuts));
            foreach (XElement shortcutXml in _ddrAfterMediaShortcuts[ddrIndex]) {
                if (shortcutXml.Attribute("name") != null) {
                    shortcutsXml.Add(shortcutXml);
                }
            }
            Shortcuts.GetShortcuts().SendXmlDirectly(shortcutsXml.ToString());
            _ddrAfterMediaShortcuts[ddrIndex] = null;
        }

        /// <summary>
        /// Callers pass the name explicitly; otherwise CallerMemberName supplies the calling
        /// member's name.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
