/*
 * Builds a single, lazily created list of switcher columns, one for each configured input, and
 * serves lookups on it. It walks the merged physical and simulated input list, creates a Column
 * for each recognised input kind and binds it to the matching entry in the shared input settings.
 * While building, it pads or trims the input settings and auto-color configuration lists so their
 * entries line up with the columns. It also wires color-picking sync, auto-color and procamp-reset
 * shortcuts, and appends a fixed Black column. GetColumnList creates the instance once through
 * ConstructColumnList and enables WPF collection synchronization on it; several lookups, such as
 * GetColumn, GetIndexOfFromType and the switcher button page helpers, go back to that singleton
 * even when called on a filtered copy. The static MyColumns list and the two static settings
 * objects are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using Color = System.Windows.Media.Color;
using Components.UI.Shortcuts;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces.Constants;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.AutoColor;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Instances come only from GetColumnList, which constructs the shared one, or from its
    /// type-filtered overload, which copies matching columns into a fresh list.
    /// </summary>
    public class ColumnList : ObservableCollection<Column>
    {
        #region |****************************** MEMBERS *********************************|
        public static List<Column> XD300_Columns;
        /// <summary>
        /// Column list assembled during construction; afterwards it holds the same columns as the
        /// singleton, ordered by ColumnIndex with Black last, and the name lookups read the audio
        /// column straight from it.
        /// </summary>
        private static List<Column> MyColumns;

        /// <summary>
        /// Set to the number of built columns for the singleton; in a filtered list it is counted
        /// up as each matching column is copied.
        /// </summary>
        public int NumColumns;
        /// <summary>
        /// Array snapshot of the singleton's columns in final order; the filtered lists built by
        /// GetColumnList(ColumnType) leave it unset.
        /// </summary>
        public Column[] Columns;
        /// <summary>
        /// Raised with a null sender and empty arguments after an auto-color enable, multicam or
        /// listen-only shortcut writes a new value into the auto-color configuration.
        /// </summary>
        public static event EventHandler AutoColorUpdated;

        /// <summary>
        /// Shared input settings; construction pads its PhysicalInputs and SimulatedInputs lists to
        /// match the columns and binds each column's Input to one of their entries.
        /// </summary>
        private static CombInputSettings m_InputSettings = new CombInputSettings("Switcher.input_settings", "Switcher.input_settings.UI");
        /// <summary>
        /// Shared auto-color configuration whose InputConfigs entries are indexed by physical input
        /// index and kept in step with column color-picking state.
        /// </summary>
        private static Configuration m_AutoColorConfig = new Configuration("AutoColor.configuration");
        #endregion

        #region |****************************** FUNCTIONS *******************************|
        /// <summary>
        /// Private, so every list is made by GetColumnList or its filtered overload.
        /// </summary>
        private ColumnList() { }

        /// <summary>
        /// Returns the column with the given id.
        /// </summary>
        /// <param name="columnId">The id of the column</param>
        public object this[string columnId]
        {
            // Delegates to GetColumnById, so the lookup ignores case and a null or empty id yields
            // null.
            get { return GetColumnById(columnId); }
            // Assignments through the indexer are accepted and discarded; the collection is not
            // changed.
            set { }
        }

        public static String GetStringResource(String key)
        {
            // Construction uses this for the audio column's display names.
            return Framework.UI.Localization.LocalizedString.GetStringResource(key);
        }

        /// <summary>
        /// Blocks the calling thread until input configuration is ready, then walks every merged
        /// input and returns a populated list, or null under the designer.
        /// </summary>
        private static ColumnList ConstructColumnList()
        {
             #region check if we are in vs2013 designer.
            // Designer detection only happens when a current application exists, the call is on
            // its dispatcher thread and a main window is set; in any other case construction
            // continues normally.
            if (Application.Current != null &&
               Application.Current.Dispatcher.CheckAccess() &&
               Application.Current.MainWindow != null &&
               System.ComponentModel.DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
            {
                // Returning null leaves the singleton unset, so the next GetColumnList call tries
                // construction again.
                return null;
            }
            #endregion


             #region wait for the inputladder to be done
            int timeWaited = 0;
            int TimeToWait = 10;
            // Polls every 10 ms with no upper limit, so the call does not return until the input
            // configuration flag becomes true; timeWaited only feeds the debug message.
            while (!InputConfiguration.HasSetupInputConfig)
            {
                System.Threading.Thread.Sleep(TimeToWait);
                timeWaited += TimeToWait;
            }

            #endregion
            // Logs the total polling delay, always a multiple of 10 ms, under a startup tag.
            Utilities.FrameworkDebugOutput(String.Format("ConstructColumnList() waited {0}ms.", timeWaited), "STARTUP");

            #region construct a new column list from scratch with the settings in the inputsets
            
            ColumnList columnList = null;
            {
                columnList = new ColumnList();
                // MyColumns is reassigned to a new list rather than cleared.
                MyColumns = new List<Column>();

                int SDICount = 0; // ddr index
                int switcherIndex = 0; // number of physical inputs in use
                int ColCount = 0; // number of simulated inputs in use
                // Maps each input's Type string to a column kind; an input whose Type is not one
                // of these keys makes the dictionary lookup throw KeyNotFoundException and aborts
                // construction.
                Dictionary<string, ColumnType> inputTypes = new Dictionary<string, ColumnType>()
                    {
                        { "hardware_input", ColumnType.HardwareInput },
                        { "ddr_raw", ColumnType.RawDdr },
                        { "ddr_simulatedinput", ColumnType.DDR },
                        { "ddr_physical", ColumnType.PhysicalDdr },
                        { "net_input", ColumnType.Network },
                        { "virtualinput", ColumnType.VirtualInput },
                        { "framebuffer", ColumnType.FrameBuffer },
                        { "previews", ColumnType.Previews },
                        { "audio", ColumnType.Audio }
                    };

                // Pairs each merged input with its position in the merged list; that position is
                // passed to the Column constructor, while the settings entry is found separately
                // through GetPhysicalInputIndex or GetSimulatedInputIndex.
                foreach (var input in SwitcherInputs.GetMergedPhyAndSimInputsList().Select((x, i) => new { Value = x, Index = i }))
                {
                    // Dispatches on the runtime type of the merged entry; entries that are none of
                    // the three handled types add no column.
                    switch (input.Value)
                    {
                        case PhysicalInputSwitcher _:
                            PhysicalInputSwitcher physIn = (PhysicalInputSwitcher)input.Value;

                            // A physical input with a null, empty or whitespace internal name is
                            // skipped, and the foreach moves on to the next merged input.
                            if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(physIn.InternalName))
                            {
                                continue;
                            }

                            // switcherPhysicalInputIndex is the merged-list position given to the
                            // column, while physicalInputIndex selects the entries in
                            // PhysicalInputs and in the auto-color InputConfigs.
                            int switcherPhysicalInputIndex = input.Index;
                            int physicalInputIndex = SwitcherInputs.GetPhysicalInputIndex(physIn);
                            int zeroBasedIndex = SwitcherInputs.GetPhysicalInputIndex(physIn);
                            string indexAsString = zeroBasedIndex.ToString();

                            // Physical input kinds outside the five cases below produce no column
                            // and do not advance switcherIndex.
                            switch (inputTypes[physIn.Type])
                            {
                                case ColumnType.HardwareInput:
                                    // Hardware columns keep the response name, command name and
                                    // IP-source flag from the input definition; the id is the
                                    // upper-cased internal name.
                                    Column phyCol = new Column(
                                        physIn.InternalName.ToUpper(),
                                        physIn.DefaultLongName,
                                        physIn.DefaultShortName,
                                        inputTypes[physIn.Type],
                                        switcherPhysicalInputIndex,
                                        indexAsString,
                                        physIn.ResponseName,
                                        physIn.CommandName,
                                        new[] { physIn.Alias },
                                        physIn.IsIPSource
                                    );
                                    // Records every audio input index attached to this input so
                                    // GetColumnByAudioNum can map audio back to the column.
                                    phyCol.AudioNums.AddRange(physIn.ListOfAudioInputs.Select(audInp => audInp.index));

                                    #region Update input settings for physical input to match column list
                                    // Padding happens inside a change block and is repeated until
                                    // ChangedAndSync reports success; the inner loop only adds
                                    // while the list is too short, so a retry adds nothing once
                                    // the count is reached.
                                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                    {
                                        do
                                        {
                                            // Grows PhysicalInputs until it has an entry at
                                            // SwitcherInputNumber; for example a column numbered 3
                                            // with two existing entries gets two defaults, leaving
                                            // four.
                                            for (; m_InputSettings.PhysicalInputs.Count <= phyCol.SwitcherInputNumber; )
                                            {
                                                m_InputSettings.AddDefaultItemToList("PhysicalInputs");
                                            }
                                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                    }

                                    // switcherIndex ends as one past the switcher number of the
                                    // last physical column handled; after the loop PhysicalInputs
                                    // is trimmed to that length.
                                    switcherIndex = phyCol.SwitcherInputNumber.Value + 1;
                                    phyCol.Input = m_InputSettings.PhysicalInputs[physicalInputIndex];
                                    // Binding the column to its settings entry and giving that
                                    // entry the lower-cased id as shortcut prefix ties the entry's
                                    // shortcuts to this column.
                                    m_InputSettings.PhysicalInputs[physicalInputIndex].ShortcutsPrefix = phyCol.Id.ToLower();
                                    #endregion

                                    #region Update auto-color settings for physical input to match column list

                                    // Auto-color entries are padded the same way as the input
                                    // settings, but outside any change block.
                                    MyColumns.Add(phyCol);

                                    for (; m_AutoColorConfig.InputConfigs.Count <= phyCol.SwitcherInputNumber; )
                                    {
                                        m_AutoColorConfig.AddDefaultItemToList("InputTypes");
                                    }

                                    // Copies color-picking state from the column's procamp into
                                    // its auto-color entry whenever it changes on the column side.
                                    phyCol.Input.Procamp.IsColorPickingChanged += (s, e) =>
                                    {
                                        m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking = phyCol.Input.Procamp.IsColorPicking;
                                    };

                                    // Set the color picking to whatever is stored in the settings file
                                    m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPickingChanged += (s, e) =>
                                    {
                                        // With the handler above this gives two-way syncing; both
                                        // lambdas capture physicalInputIndex, so they keep using
                                        // the entry chosen at construction.
                                        phyCol.Input.Procamp.IsColorPicking = m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking;
                                    };

                                    // Update the auto color columns when a shortcut changes them
                                    Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(phyCol.Id + "_autocolor_is_enabled", (sender, args) =>
                                    {
                                        // Shortcut values that are not bool are ignored, so
                                        // neither the config write nor the AutoColorUpdated event
                                        // happens for them.
                                        if (args.Value is bool)
                                        {
                                            // Writes only the auto-color entry at this column's
                                            // physical input index.
                                            m_AutoColorConfig.InputConfigs[physicalInputIndex].IsEnabled = (bool)args.Value;

                                            if (AutoColorUpdated != null)
                                            {
                                                AutoColorUpdated(null, EventArgs.Empty);
                                            }
                                        }
                                    });

                                    // Multicam shortcut follows the same pattern as the enable
                                    // shortcut, writing the Multicam flag.
                                    Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(phyCol.Id + "_autocolor_multicam_is_enabled", (sender, args) =>
                                    {
                                        if (args.Value is bool)
                                        {
                                            m_AutoColorConfig.InputConfigs[physicalInputIndex].Multicam = (bool)args.Value;

                                            if (AutoColorUpdated != null)
                                            {
                                                AutoColorUpdated(null, EventArgs.Empty);
                                            }
                                        }
                                    });

                                    // Listen-only shortcut writes IsListenOnly with the same bool
                                    // check and notification.
                                    Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(phyCol.Id + "_autocolor_listen_only_is_enabled", (sender, args) =>
                                    {
                                        if (args.Value is bool)
                                        {
                                            m_AutoColorConfig.InputConfigs[physicalInputIndex].IsListenOnly = (bool)args.Value;

                                            if (AutoColorUpdated != null)
                                            {
                                                AutoColorUpdated(null, EventArgs.Empty);
                                            }
                                        }
                                    });

                                    #endregion

                                    // Tops up the bound settings entry to eight hotspots;
                                    // hardware, physical DDR and raw DDR columns go through this,
                                    // network and framebuffer columns do not.
                                    SetupHWInputHotSpot(phyCol);

                                    break;

                                case ColumnType.Network:
                                    // Network columns pass false for the IP-source flag whatever
                                    // the input definition says.
                                    Column netCol = new Column(
                                        physIn.InternalName.ToUpper(),
                                        physIn.DefaultLongName,
                                        physIn.DefaultShortName,
                                        inputTypes[physIn.Type],
                                        switcherPhysicalInputIndex,
                                        indexAsString,
                                        physIn.ResponseName,
                                        physIn.CommandName,
                                        new[] { physIn.Alias },
                                        false
                                    );
                                    netCol.AudioNums.AddRange(physIn.ListOfAudioInputs.Select(audInp => audInp.index));

                                    #region Update input settings for network input to match column list
                                    // Network inputs share the PhysicalInputs list with hardware
                                    // inputs and are padded and bound in the same way.
                                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                    {
                                        do
                                        {
                                            for (; m_InputSettings.PhysicalInputs.Count <= netCol.SwitcherInputNumber; )
                                            {
                                                m_InputSettings.AddDefaultItemToList("PhysicalInputs");
                                            }
                                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                    }

                                    switcherIndex = netCol.SwitcherInputNumber.Value + 1;
                                    netCol.Input = m_InputSettings.PhysicalInputs[physicalInputIndex];
                                    m_InputSettings.PhysicalInputs[physicalInputIndex].ShortcutsPrefix = netCol.Id.ToLower();
                                    #endregion

                                    #region Update auto-color settings for network input to match column list
                                    MyColumns.Add(netCol);

                                    // Each network input adds exactly one default auto-color
                                    // entry, without padding to the column number and without
                                    // color-picking sync or auto-color shortcuts.
                                    m_AutoColorConfig.AddDefaultItemToList("InputTypes");
                                    #endregion

                                    break;

                                case ColumnType.PhysicalDdr:
                                    // Physical DDR columns carry empty response and command names.
                                    Column colDDR = new Column(
                                        physIn.InternalName.ToUpper(),
                                        physIn.DefaultLongName,
                                        physIn.DefaultShortName,
                                        inputTypes[physIn.Type],
                                        switcherPhysicalInputIndex,
                                        indexAsString,
                                        string.Empty,
                                        string.Empty,
                                        new[] { physIn.Alias },
                                        false
                                    );
                                    colDDR.AudioNums.AddRange(physIn.ListOfAudioInputs.Select(audInp => audInp.index));

                                    #region Update input settings for physical ddr inputs to match column list
                                    // The column joins MyColumns before its settings are padded;
                                    // its position there is later settled by sorting.
                                    MyColumns.Add(colDDR);
                                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                    {
                                        do
                                        {
                                            for (; m_InputSettings.PhysicalInputs.Count <= colDDR.SwitcherInputNumber; )
                                            {
                                                m_InputSettings.AddDefaultItemToList("PhysicalInputs");
                                            }
                                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                    }

                                    // Physical DDR columns advance switcherIndex like hardware
                                    // columns, so their settings entries survive the trimming
                                    // after the loop.
                                    switcherIndex = colDDR.SwitcherInputNumber.Value + 1;
                                    colDDR.Input = m_InputSettings.PhysicalInputs[physicalInputIndex];
                                    m_InputSettings.PhysicalInputs[physicalInputIndex].ShortcutsPrefix = colDDR.Id.ToLower();
                                    #endregion

                                    #region Update auto-color settings for physical ddr inputs to match column list

                                    for (; m_AutoColorConfig.InputConfigs.Count <= colDDR.SwitcherInputNumber; )
                                    {
                                        m_AutoColorConfig.AddDefaultItemToList("InputTypes");
                                    }

                                    colDDR.Input.Procamp.IsColorPickingChanged += (s, e) =>
                                        {
                                            m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking = colDDR.Input.Procamp.IsColorPicking;
                                        };

                                    // Set the color picking to whatever is stored in the settings file
                                    m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPickingChanged += (s, e) =>
                                        {
                                            colDDR.Input.Procamp.IsColorPicking = m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking;
                                        };

                                    #endregion


                                    SetupHWInputHotSpot(colDDR);

                                    break;

                                case ColumnType.RawDdr:
                                    // Raw DDR columns get no audio numbers.
                                    Column colDdrRaw = new Column(
                                        physIn.InternalName.ToUpper(),
                                        physIn.DefaultLongName,
                                        physIn.DefaultShortName,
                                        inputTypes[physIn.Type],
                                        switcherPhysicalInputIndex,
                                        indexAsString,
                                        string.Empty,
                                        string.Empty,
                                        new[] { physIn.Alias },
                                        false
                                    );

                                    #region Update input settings for raw ddr inputs to match column list
                                    // Raw DDR columns must already be in MyColumns when a DDR
                                    // simulated input is processed, because each DDR column claims
                                    // two of them as sources.
                                    MyColumns.Add(colDdrRaw);
                                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                    {
                                        do
                                        {
                                            for (; m_InputSettings.PhysicalInputs.Count <= colDdrRaw.SwitcherInputNumber; )
                                            {
                                                m_InputSettings.AddDefaultItemToList("PhysicalInputs");
                                            }
                                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                    }

                                    // Raw DDR settings entries get no ShortcutsPrefix, unlike the
                                    // other physical kinds.
                                    switcherIndex = colDdrRaw.SwitcherInputNumber.Value + 1;
                                    colDdrRaw.Input = m_InputSettings.PhysicalInputs[physicalInputIndex];
                                    #endregion

                                    #region Update auto-color settings for physical ddr inputs to match column list

                                    for (; m_AutoColorConfig.InputConfigs.Count <= colDdrRaw.SwitcherInputNumber; )
                                    {
                                        m_AutoColorConfig.AddDefaultItemToList("InputTypes");
                                    }

                                    colDdrRaw.Input.Procamp.IsColorPickingChanged += (s, e) =>
                                    {
                                        m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking = colDdrRaw.Input.Procamp.IsColorPicking;
                                    };

                                    // Set the color picking to whatever is stored in the settings file
                                    m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPickingChanged += (s, e) =>
                                    {
                                        colDdrRaw.Input.Procamp.IsColorPicking = m_AutoColorConfig.InputConfigs[physicalInputIndex].IsColorPicking;
                                    };
                                    #endregion

                                    SetupHWInputHotSpot(colDdrRaw);

                                    break;

                                case ColumnType.FrameBuffer:

                                    // Framebuffer columns get settings binding and a shortcut
                                    // prefix but no auto-color entry, color-picking sync or
                                    // hotspots.
                                    Column fbCol = new Column(
                                        physIn.InternalName.ToUpper(),
                                        physIn.DefaultLongName,
                                        physIn.DefaultShortName,
                                        inputTypes[physIn.Type],
                                        switcherPhysicalInputIndex,
                                        indexAsString,
                                        string.Empty,
                                        string.Empty,
                                        new[] { physIn.Alias },
                                        false
                                    );
                                    fbCol.AudioNums.AddRange(physIn.ListOfAudioInputs.Select(audInp => audInp.index));

                                    #region Update input settings for framebuffer inputs to match column list
                                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                    {
                                        do
                                        {
                                            for (; m_InputSettings.PhysicalInputs.Count <= fbCol.SwitcherInputNumber; )
                                            {
                                                m_InputSettings.AddDefaultItemToList("PhysicalInputs");
                                            }
                                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                    }

                                    switcherIndex = fbCol.SwitcherInputNumber.Value + 1;
                                    fbCol.Input = m_InputSettings.PhysicalInputs[physicalInputIndex];
                                    m_InputSettings.PhysicalInputs[physicalInputIndex].ShortcutsPrefix = fbCol.Id.ToLower();
                                    #endregion

                                    MyColumns.Add(fbCol);

                                    break;
                            }

                            break;

                        case SimulatedInputSwitcher _:
                            SimulatedInputSwitcher simIn = (SimulatedInputSwitcher)input.Value;
                            // Simulated inputs with a blank internal name add no column.
                            if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(simIn.InternalName))
                            {
                                int switcherSimulatedInputIndex = input.Index;

                                int simulatedInputIndex = SwitcherInputs.GetSimulatedInputIndex(simIn);
                                // Variables declared in the physical case share the switch block's
                                // scope, so they are reassigned here rather than redeclared.
                                zeroBasedIndex = SwitcherInputs.GetSimulatedInputIndex(simIn);

                                indexAsString = zeroBasedIndex.ToString();

                                // Simulated kinds other than virtual, previews and DDR add no
                                // column and do not advance ColCount.
                                switch (inputTypes[simIn.Type])
                                {
                                    case ColumnType.VirtualInput:
                                        Column vCol = new Column(
                                            simIn.InternalName.ToUpper(),
                                            simIn.DefaultLongName,
                                            simIn.DefaultShortName,
                                            inputTypes[simIn.Type],
                                            switcherSimulatedInputIndex,
                                            indexAsString,
                                            string.Empty,
                                            string.Empty,
                                            new[] { simIn.Alias },
                                            false
                                        );

                                        #region Update input settings for simulated inputs to match column list
                                        using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                        {
                                            do
                                            {
                                                // Grows SimulatedInputs until an entry exists at the
                                                // column's switcher number, retried under the change
                                                // block like the physical padding.
                                                for (; m_InputSettings.SimulatedInputs.Count <= vCol.SwitcherInputNumber; )
                                                {
                                                    m_InputSettings.AddDefaultItemToList("SimulatedInputs");
                                                }
                                            } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                        }

                                        // ColCount ends as one past the switcher number of the
                                        // last virtual or DDR column; SimulatedInputs is trimmed
                                        // to that length after the loop, and preview columns do
                                        // not update it.
                                        ColCount = vCol.SwitcherInputNumber.Value + 1;
                                        vCol.Input = m_InputSettings.SimulatedInputs[simulatedInputIndex];
                                        m_InputSettings.SimulatedInputs[simulatedInputIndex].ShortcutsPrefix = vCol.Id.ToLower();
                                        #endregion

                                        MyColumns.Add(vCol);
                                        break;

                                    case ColumnType.Previews:
                                        // When a preview input has no default long or short name,
                                        // the upper-cased internal name is shown instead; an empty
                                        // long name with internal name "pv1" gives "PV1".
                                        string longNameEnsured = string.IsNullOrEmpty(simIn.DefaultLongName) ? simIn.InternalName.ToUpper() : simIn.DefaultLongName;
                                        string shortNameEnsured = string.IsNullOrEmpty(simIn.DefaultShortName) ? simIn.InternalName.ToUpper() : simIn.DefaultShortName;
                                        // Preview columns are not bound to any settings entry and
                                        // get no shortcut prefix.
                                        Column pCol = new Column(
                                            simIn.InternalName.ToUpper(),
                                            longNameEnsured,
                                            shortNameEnsured,
                                            inputTypes[simIn.Type],
                                            switcherSimulatedInputIndex,
                                            indexAsString,
                                            responseName: null,
                                            commandName: null,
                                            aliases: null,
                                            false
                                        );

                                        MyColumns.Add(pCol);
                                        break;

                                    case ColumnType.DDR:
                                        # region "physInpCols" 
                                        // Only raw DDR columns already added are visible here, so
                                        // the raw DDR inputs that come before this DDR in the
                                        // merged list are the only possible sources.
                                        List<Column> physInpCols = ColumnList.MyColumns.Where(col => col.Type == ColumnType.RawDdr).ToList();
                                        #endregion

                                        Column colDDR = new Column(
                                            simIn.InternalName.ToUpper(),
                                            simIn.DefaultLongName,
                                            simIn.DefaultShortName,
                                            ColumnType.DDR,
                                            switcherSimulatedInputIndex,
                                            indexAsString,
                                            null,
                                            null,
                                            null,
                                            false
                                        );
                                        // The alias and audio numbers are added after construction
                                        // rather than through the constructor arguments, which are
                                        // null here.
                                        colDDR.Aliases.Add(simIn.Alias);
                                        colDDR.AudioNums.AddRange(simIn.ListOfAudioInputs.Select(audInp => audInp.index));

                                        #region Update input settings for ddr inputs to match column list
                                        using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                                        {
                                            do
                                            {
                                                for (; m_InputSettings.SimulatedInputs.Count <= colDDR.SwitcherInputNumber; )
                                                {
                                                    // New padding entries are created as
                                                    // DdrSimulatedInput so DDR columns get the
                                                    // DDR-specific settings type.
                                                    m_InputSettings.AddDefaultItemToList("SimulatedInputs", typeof(DdrSimulatedInput));
                                                }
                                            } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                                        }

                                        ColCount = colDDR.SwitcherInputNumber.Value + 1;

                                        // Runs after padding and before Input is assigned, because
                                        // it may swap the entry at the column's switcher number
                                        // for a DdrSimulatedInput and Input should see the
                                        // replacement.
                                        SetupColumnForDDR(colDDR);

                                        colDDR.Input = m_InputSettings.SimulatedInputs[simulatedInputIndex];
                                        // Each DDR claims the next two raw DDR columns in order
                                        // through SDICount: the first DDR gets raw DDR 0 and 1,
                                        // the second gets 2 and 3; with fewer than two unclaimed
                                        // raw DDR columns the list index throws
                                        // ArgumentOutOfRangeException.
                                        colDDR._DdrSourceA = physInpCols[SDICount++].SwitcherInputNumber;
                                        colDDR._DdrSourceB = physInpCols[SDICount++].SwitcherInputNumber;

                                        MyColumns.Add(colDDR);

                                        var ddrSimIn = colDDR.Input as DdrSimulatedInput;

                                        // SourceA and SourceB link the DDR settings entry to the
                                        // physical settings entries of its two raw DDR sources,
                                        // found by their switcher numbers.
                                        PhysicalInput srcA = m_InputSettings.PhysicalInputs[colDDR._DdrSourceA.Value];
                                        PhysicalInput srcB = m_InputSettings.PhysicalInputs[colDDR._DdrSourceB.Value];

                                        ddrSimIn.SourceA = srcA;
                                        ddrSimIn.SourceB = srcB;
                                        #endregion

                                        #region Update auto-color settings for ddr inputs to match column list

                                        // Update the auto color columns when a shortcut changes them
                                        Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(colDDR.Id + "_autocolor_is_enabled", (sender, args) =>
                                        {
                                            if (args.Value is bool)
                                            {
                                                // A DDR column's auto-color shortcuts write the same
                                                // value to both of its source entries, so the pair
                                                // is always enabled or disabled together.
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceA.Value].IsEnabled = (bool)args.Value;
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceB.Value].IsEnabled = (bool)args.Value;

                                                if (AutoColorUpdated != null)
                                                {
                                                    AutoColorUpdated(null, EventArgs.Empty);
                                                }
                                            }
                                        });

                                        Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(colDDR.Id + "_autocolor_multicam_is_enabled", (sender, args) =>
                                        {
                                            if (args.Value is bool)
                                            {
                                                // Same paired write for the multicam flag.
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceA.Value].Multicam = (bool)args.Value;
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceB.Value].Multicam = (bool)args.Value;

                                                if (AutoColorUpdated != null)
                                                {
                                                    AutoColorUpdated(null, EventArgs.Empty);
                                                }
                                            }
                                        });

                                        Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(colDDR.Id + "_autocolor_listen_only_is_enabled", (sender, args) =>
                                        {
                                            if (args.Value is bool)
                                            {
                                                // Same paired write for listen-only.
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceA.Value].IsListenOnly = (bool)args.Value;
                                                m_AutoColorConfig.InputConfigs[colDDR.DdrSourceB.Value].IsListenOnly = (bool)args.Value;

                                                if (AutoColorUpdated != null)
                                                {
                                                    AutoColorUpdated(null, EventArgs.Empty);
                                                }
                                            }
                                        });

                                        #endregion

                                        break;
                                }
                            }

                            break;

                        case AudioInput _:
                            AudioInput audioInput = (AudioInput)input.Value;
                            if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(audioInput.InternalName))
                            {
                                switch (inputTypes[audioInput.Type])
                                {
                                    case ColumnType.Audio:
                                        // The audio column uses -2 as its index and the localized
                                        // all-caps sound label for both names; it binds no
                                        // settings entry and sits outside the physical and
                                        // simulated counts.
                                        Column audioCol = new Column(
                                            audioInput.InternalName,
                                            GetStringResource("SoundAllCaps"),
                                            GetStringResource("SoundAllCaps"),
                                            inputTypes[audioInput.Type],
                                            -2,
                                            "-2",
                                            null,
                                            null,
                                            null,
                                            false
                                        );
                                        // These audio numbers let GetColumnByAudioNum find this
                                        // column.
                                        audioCol.AudioNums.AddRange(audioInput.ListOfAudioInputs.Select(audInp => audInp.index));
                                        MyColumns.Add(audioCol);
                                        break;
                                }
                            }

                            break;
                    }
                }

                // remove any extra inputs that may possibly exist in the input settings that aren't in the loaded columns
                while (m_InputSettings.PhysicalInputs.Count > switcherIndex)
                {
                    // Removes trailing PhysicalInputs entries past switcherIndex, one at a time
                    // from the end; with switcherIndex 6 and nine entries, entries 8, 7 and 6 go.
                    // If no physical column was built, switcherIndex stays 0 and the list is
                    // emptied.
                    m_InputSettings.RemoveFromList(m_InputSettings.PhysicalInputs.Count - 1, "PhysicalInputs");
                }
                while (m_InputSettings.SimulatedInputs.Count > ColCount)
                {
                    // Same trimming for SimulatedInputs using ColCount, which stays 0 when no
                    // virtual or DDR column exists.
                    m_InputSettings.RemoveFromList(m_InputSettings.SimulatedInputs.Count - 1, "SimulatedInputs");
                }

                #region Shortcut Creators

                // Sorting by ColumnIndex sets the final order of the list; Black is added after
                // sorting, so it is always last whatever its index.
                MyColumns = MyColumns.OrderBy(col => col.ColumnIndex).ToList();
                foreach (var col in MyColumns)
                {
                    // Only columns reporting ListensToShortcuts get a procamp reset shortcut named
                    // from their id.
                    if (col.ListensToShortcuts)
                    {
                        Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(col.Id + "_reset_procamp", (sender, args) =>
                        {

                            if (col.Input.Procamp != null)
                            {
                                // Restores the bound procamp to its defaults each time the
                                // shortcut fires.
                                col.Input.Procamp.RestoreDefaults();
                            }
                        }
                        );
                    }
                }
                #endregion

                // setup Black
                Column Black = new Column("Black", Framework.UI.Localization.Strings.Black, Framework.UI.Localization.Strings.Black, ColumnType.Other, -1, "-1", null, null, null, false);
                // Black uses -1 as its index and ColumnType.Other, and has no bound settings
                // entry.
                MyColumns.Add(Black);

                // Listen to property changes of every column
                foreach (var column in MyColumns)
                {
                    // Every column, Black included, reports its property changes to
                    // OnColumnPropertyChanged.
                    column.PropertyChanged += OnColumnPropertyChanged;
                }

                // Update the Column array
                columnList.NumColumns = MyColumns.Count();
                // The Columns array and the collection are filled from the same sorted list, so
                // positions in both match.
                columnList.Columns = MyColumns.ToArray();

                // Add columns to column list
                foreach (var c in columnList.Columns)
                {
                    // Columns are added one at a time through Add, each raising a
                    // CollectionChanged notification, before the list is returned to
                    // GetColumnList.
                    columnList.Add(c);                    
                }

                return columnList;
            }
            #endregion

        }

        /// <summary>
        /// Method created to add hotspots for the hw inputs that don't have as they we were added after the fact to the configuration file. Anbd also setups the aligment of the hotspots in the coulmns
        /// </summary>
        /// <param name="phyCol">The hw input column</param>
        private static void SetupHWInputHotSpot(Column phyCol)
        {
            // Indexes PhysicalInputs by the column's switcher number, so that entry must already
            // exist; construction pads the list before calling this.
            if (m_InputSettings.PhysicalInputs[phyCol.SwitcherInputNumber.Value] != null)
            {
                PhysicalInput phyInput = m_InputSettings.PhysicalInputs[phyCol.SwitcherInputNumber.Value];
                if (phyInput.HotSpots != null)
                {
                    using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                    {
                        do
                        {
                            // Adds hotspots until there are eight; existing hotspots keep their
                            // positions and only the added ones are placed.
                            for (; phyInput.HotSpots.Count < 8;)
                            {
                                phyInput.AddHotSpot();
                                // Spaces the eight positions 300/7, about 42.857 degrees, apart
                                // starting at 240 degrees: the first lands at 240, the second at
                                // about 197.14 and the eighth at -60, covering a 300 degree arc
                                // with the gap centred at the bottom.
                                var angle = 240 - (phyInput.HotSpots.Count - 1) * 42.857142857142854;
                                // Unit-circle coordinates with Y negated, so angles run
                                // counter-clockwise on a screen whose Y axis points down; the
                                // first hotspot at 240 degrees gets X = -0.5 and Y about 0.866.
                                phyInput.HotSpots.Last().X = (float)Math.Cos(angle * Math.PI / 180.0);
                                phyInput.HotSpots.Last().Y = -(float)Math.Sin(angle * Math.PI / 180.0);
                            }
                        } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                    }
                }
            }
                
        }


        private static void SetupColumnForDDR(Column simCol)
        {
            // Only entries that are not yet a DdrSimulatedInput are converted; one that already is
            // just gets its prefix and GenerateAlpha set below.
            if (!(m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value] is DdrSimulatedInput))
            {
                // Captures the old entry's data before it is removed, so the replacement can be
                // filled with the same values.
                var list = m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].GetData();

                m_InputSettings.RemoveFromList(simCol.SwitcherInputNumber.Value, "SimulatedInputs");
                // Removing and then inserting at the same index keeps every other entry's position
                // unchanged.
                m_InputSettings.InsertDefaultItemToList(simCol.SwitcherInputNumber.Value, "SimulatedInputs", typeof(DdrSimulatedInput));

                using (var txn = new RootViewModel.ChangeBlock(m_InputSettings))
                {
                    do
                    {
                        foreach (var o in list)
                        {
                            // Each captured data item is applied to the new entry, and
                            // ViewModelClass is set to the entry's actual type name so the stored
                            // type matches the DdrSimulatedInput now in the list.
                            m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].SetNewData(null, o);
                            m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].ViewModelClass = m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].GetType().AssemblyQualifiedName;
                        }
                    } while (!m_InputSettings.Owner.ChangedAndSync(txn));
                }
            }

            // Applied on every call, whether or not the entry was converted.
            m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].ShortcutsPrefix = simCol.Id.ToLower();

            // When old settings have been imported, the DDRs need GenerateAlpha.
            m_InputSettings.SimulatedInputs[simCol.SwitcherInputNumber.Value].GenerateAlpha = true;
        }

        /// <summary>
        /// Returns the column that in the grid space is located at index. 
        /// </summary>
        public Column GetColumn(int index)
        {
            // Searches the shared singleton, not this instance, so on a filtered list it can
            // return columns the list does not contain.
            Column tmpCol = ColumnList.GetColumnList().GetColumnByColumnIndex(index);
            if (tmpCol != null)
            {
                return tmpCol;
            }

            // When no column has this ColumnIndex, Black is returned only if the index equals
            // Black's own ColumnIndex; otherwise the result is null.
            if (index == ColumnList.GetColumnList().GetColumnByName("Black").ColumnIndex)
            {
                return ColumnList.GetColumnList().GetColumnByName("Black");
            }

            return null;
        }

        /// <summary>
        /// This function will return the switcher_input_number at the given index of the ColumnList 
        /// </summary>
        /// <returns>The switcher_input_number</returns>
        public int GetSwitcherInputNumber(int columnNumber)
        {
            // Looks up by grid ColumnIndex through GetColumn and returns -1 when no column sits
            // there.
            Column tmpCol = this.GetColumn(columnNumber);
            if (tmpCol != null)
            {
                return (int)tmpCol.SwitcherInputNumber;
            }
            return -1;
        }

        public int GetAudioNum(int columnNumber)
        {
            // Returns the AudioNum of the column at that grid index, or -1 when there is none.
            Column tmpCol = this.GetColumn(columnNumber);
            if (tmpCol != null)
            {
                return tmpCol.AudioNum;
            }
            return -1;
        }

        public Column GetColumnBySwitcherInputNumber(int switcherIndex, SwitcherType switType)
        {
            // Matches a column with the same switcher number and switcher type; for a physical
            // query it also matches a DDR simulated column that uses the number as source A or B.
            // The first match in list order, which is ColumnIndex order, wins.
            return this.FirstOrDefault(col => (col.SwitcherInputNumber == switcherIndex && col.SwitcherType == switType)
                                        ||
                                        (switType == SwitcherType.Physical && col.SwitcherType == SwitcherType.Simulated
                                            && col.Type == ColumnType.DDR
                                            && ((col.DdrSourceA != null && col.DdrSourceA == switcherIndex)
                                             || (col.DdrSourceB != null && col.DdrSourceB == switcherIndex))));
        }

        public Column GetColumnByPhysicalIndex(int switcherIndex)
        {
            // Same rule as GetColumnBySwitcherInputNumber with the query type fixed to physical.
            return this.FirstOrDefault(col => (col.SwitcherInputNumber == switcherIndex && col.SwitcherType == SwitcherType.Physical)
                                        ||
                                        (col.SwitcherType == SwitcherType.Simulated
                                            && col.Type == ColumnType.DDR
                                            && ((col.DdrSourceA != null && col.DdrSourceA == switcherIndex)
                                             || (col.DdrSourceB != null && col.DdrSourceB == switcherIndex))));
        }

        public Column GetColumnByAudioNum(int index)
        {
            // First column whose audio numbers include the index, or null.
            return this.Where<Column>(c => c.AudioNums.Contains(index)).FirstOrDefault();
        }

        /// <summary>
        /// this method updates all the column formatting for colors and reformates the namings
        /// </summary>
        public void UpdateColumn(int index)
        {
            // Out-of-range indices do nothing; in range, the whole collection is announced as
            // reset so bound views refresh every column, not only this one.
            if (index >= 0 && index < Count)
            {
                var args = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                OnCollectionChanged(args);
            }
        }

        /// <summary>
        /// sets the shortName of the input.
        /// </summary>
        public void CreateColumnShortName(int index, string newName)
        {
            // Indices at or past Count are ignored; the index is a position in this collection,
            // not a ColumnIndex.
            if (index < Count)
            {
                Items[index].CustomShortName = newName;
            }
        }

        /// <summary>
        /// sets the longname of the input
        /// </summary>
        public void CreateColumnLongName(int index, string newName)
        {
            if (index < Count)
            {
                Items[index].CustomLongName = newName;
            }
        }

        public int CountOfType(ColumnType ct)
        {
            // Counts matching columns in this instance, which may be a filtered list.
            int count = 0;

            foreach (Column c in Items)
            {
                if (c.Type == ct) count++;
            }

            return count;
        }

        public int GetIndexOfFromType(Column Col)
        {
            // Position of the column among the singleton's columns of the same type, in list
            // order; the third hardware column gives 2, and a column not in the singleton gives
            // -1.
            List<Column> list = ColumnList.GetColumnList().Where(col => col.Type.Equals(Col.Type)).ToList();

            return list.IndexOf(Col);
        }


        /// <summary>
        /// Gets the number the cell thats at colunm col in the grid
        /// </summary>
        public int GetColumnNumber(Column col)
        {
            // Null yields -1; otherwise the column's ColumnIndex, which need not equal its
            // position in the list.
            if (col == null)
                return -1;
            return col.ColumnIndex;
        }

        /// <summary>
        /// This method will get the index of a column by name
        /// </summary>
        public int GetColumnNumber(string columnName)
        {
            // Goes through the name lookup, so aliases, "Sound" and "black" resolve here too, and
            // an unknown name gives -1.
            Column tmp = GetColumnByName(columnName);
            if (tmp == null)
            {
                return -1;
            }
            else
            {
                return tmp.ColumnIndex;
            }
        }

        /// <summary>
        /// This method will get the index of a column by enum
        /// </summary>
        public int GetColumnNumber(SwitcherColumn column)
        {
            // Uses the enum member's name as the column name.
            return GetColumnNumber(column.ToString());
        }

        /// <summary>
        /// This method will get a column by name.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public Column GetColumnByName(string columnName)
        {
            // ColumnType.Count acts as "any type" in the overload below.
            return GetColumnByName(columnName, ColumnType.Count);
        }

        public Column GetColumnByName(string columnName, ColumnType type)
        {
            // "Sound" in any letter case is answered with the first audio column in MyColumns,
            // before any name matching.
            if (!string.IsNullOrEmpty(columnName) && columnName.Equals("Sound", StringComparison.OrdinalIgnoreCase))
            {
                return MyColumns.FirstOrDefault(col => col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Audio);
            }

            // With type Count any column answering to the name matches; otherwise the column's
            // type must also equal type. A null name skips the search.
            Column tmp = columnName == null ? null : this.FirstOrDefault(col => (type == ColumnType.Count && col.AnswersToName(columnName)) || ((type == col.Type) && col.AnswersToName(columnName)));
            if (tmp == null)
            {
                // "black" in any case falls back to the singleton's Black column when nothing in
                // this instance answered to it, which lets filtered lists resolve Black.
                if (!string.IsNullOrEmpty(columnName) && columnName.Equals("black", StringComparison.OrdinalIgnoreCase))
                {
                    tmp = ColumnList.GetColumnList().GetColumnByName("Black");
                }
            }

            return tmp;
        }

        /// <summary>
        /// This method will return the column with the given custom long name, (used by the datagrid). 
        /// </summary>
        public Column GetColumnByCustomLongName(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return null;
            }

            // The audio column's custom long name is checked first, ignoring case; this reads the
            // audio column from MyColumns and expects one to exist there.
            if (columnName.Equals(MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio)).CustomLongName, StringComparison.OrdinalIgnoreCase))
            {
                return MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio));
            }

            // Both sides are lower-cased, so the match ignores case like the audio check.
            return this.FirstOrDefault(col => col.CustomLongName.ToLower().Equals(columnName.ToLower()));
        }

        /// <summary>
        /// This method will return the column with the given custom short name, (used by the datagrid). 
        /// </summary>
        public Column GetColumnByCustomShortName(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return null;
            }

            // Same order as the long-name lookup: the audio column first, then any column by
            // case-insensitive custom short name.
            if (columnName.Equals(MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio)).CustomShortName, StringComparison.OrdinalIgnoreCase))
            {
                return MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio));
            }

            return this.FirstOrDefault(col => col.CustomShortName.ToLower().Equals(columnName.ToLower()));
        }

        /// <summary>
        /// Returns the column by the internal switcher module id
        /// </summary>
        public Column GetColumnByInternalSwitcherModuleId(string int_swit_mod_name)
        {
            if (!string.IsNullOrEmpty(int_swit_mod_name))
            {
                // The audio column's module id is checked first; a null or empty id skips both
                // checks and returns null.
                if (int_swit_mod_name.Equals(MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio)).SwitcherModuleId, StringComparison.OrdinalIgnoreCase))
                {
                    return MyColumns.FirstOrDefault(col => (col.Type == ColumnType.Audio));
                }
            }

            if (!string.IsNullOrEmpty(int_swit_mod_name))
            {
                // Any column whose SwitcherModuleId matches ignoring case; the first match wins.
                return this.FirstOrDefault(col => col.SwitcherModuleId.ToLower().Equals(int_swit_mod_name.ToLower()));
            }

            return null;
        }

        public Column GetColumnById(String id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            // Case-insensitive id match; the first match wins.
            return this.FirstOrDefault<Column>(col => col.Id.ToLower().Equals(id.ToLower()));
        }

        /// <summary>
        /// Returns the column at the given index
        /// </summary>
        public Column GetColumnByColumnIndex(int index)
        {
            // Matches ColumnIndex, not list position; returns the first column with that index or
            // null.
            return this.FirstOrDefault<Column>(col => col.ColumnIndex.Equals(index));
        }

        /// <summary>
        /// This method will return a Column of type RawDDR. This is used in the Transition Tab to setup the Transition types.
        /// </summary>
        public Column GetColumnDDRTransitionType(string int_swit_mod_name)
        {
            // Restricted to raw DDR columns, matched by module id ignoring case.
            return this.Where(Col => Col.Type == ColumnType.RawDdr).
                   FirstOrDefault(col => col.SwitcherModuleId.ToLower().Equals(int_swit_mod_name.ToLower()));
        }

        /// <summary>
        /// This method will return all columns of the given type.
        /// </summary>
        public List<Column> GetColumnByType(ColumnType Type)
        {
            // Returns a new List on each call, in list order.
            return this.Where(col => col.Type.Equals(Type)).ToList();
        }
        #endregion


        #region |****************************** EVENT HANDLERS **************************|
        public static void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only touches the singleton accessor and discards the result; no column data changes
            // here.
            ColumnList.GetColumnList();
        }
        #endregion

        public static CombInputSettings InputSettings
        {
            // Exposes the shared input settings that construction aligned with the columns.
            get { return m_InputSettings; }
        }

        public static Configuration AutoColorConfig
        {
            // Exposes the shared auto-color configuration that the columns' color-picking and
            // shortcut handlers write into.
            get { return m_AutoColorConfig; }
        }
        /// <summary>Returns a singleton with this columnist</summary>
        private static ColumnList m_ColumnListSingleton = null;
        /// <summary>
        /// Lock handed to WPF collection synchronization so bindings can reach the singleton from
        /// other threads under this lock.
        /// </summary>
        private static object ColumnListLockObject = new object();
        [System.Diagnostics.DebuggerStepThrough]
        public static ColumnList GetColumnList()
        {
            // The unbraced outer check guards the InvokeIfNecessary call, and the inner check
            // repeats the test inside it, so a list that appeared in between is not rebuilt.
            if (m_ColumnListSingleton == null)
            
            NetUtilities.InvokeIfNecessary(() => {
                if (m_ColumnListSingleton == null)
                {
                    m_ColumnListSingleton = ConstructColumnList();
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(m_ColumnListSingleton, ColumnListLockObject);
                }
            });

            // Returns null when construction declined to build under the designer.
            return m_ColumnListSingleton;
        }

        public static ColumnList GetColumnList(ColumnType ctype)
        {
            ColumnList colList_all = GetColumnList();
            // The filtered list is a new ColumnList holding the same Column objects; it has no
            // collection synchronization and its Columns array stays unset.
            ColumnList returnList_fil = new ColumnList();

            foreach (var col in colList_all)
            {
                if (col.Type == ctype)
                {
                    returnList_fil.Add(col);
                    // NumColumns is counted here because nothing else sets it for filtered lists.
                    returnList_fil.NumColumns++;
                }
            }

            return returnList_fil;
        }

        public static Components.UI.VideoControls.Entities.TeeSource GetTeeSourceBySwitcherNumber(int switcherNumber)
        {
            var cols = ColumnList.GetColumnList();
            // The column is located by a ColumnIndex equal to switcherNumber.
            var col = cols.FirstOrDefault(x => x.ColumnIndex == switcherNumber);
            if (col == null)
            {
                return null;
            }
            // Same-type columns come from the singleton in list order, which is ColumnIndex order.
            var sameTypeCols = cols.Where(x => x.Type == col.Type).ToList();
            if (!sameTypeCols.Contains(col))
            {
                return null;
            }
            // The tee index is the column's position among same-type columns; the second DDR
            // column yields a DDR tee source with index 1.
            var index = sameTypeCols.IndexOf(col);
            VideoControls.Entities.TeeSourceType teeSourceType = VideoControls.Entities.TeeSourceType.None;
            // Only hardware, DDR, network and framebuffer columns map to a tee source type; all
            // others return null below.
            switch (col.Type)
            {
                case UI.Switcher.Interfaces.Constants.ColumnType.HardwareInput:
                    teeSourceType = VideoControls.Entities.TeeSourceType.StinputBank;
                    break;
                case UI.Switcher.Interfaces.Constants.ColumnType.DDR:
                    teeSourceType = VideoControls.Entities.TeeSourceType.DDR;
                    break;
                case UI.Switcher.Interfaces.Constants.ColumnType.Network:
                    teeSourceType = VideoControls.Entities.TeeSourceType.Simulatedinput;
                    break;
                case UI.Switcher.Interfaces.Constants.ColumnType.FrameBuffer:
                    teeSourceType = VideoControls.Entities.TeeSourceType.FrameBuffer;
                    break;
            }
            if (teeSourceType == VideoControls.Entities.TeeSourceType.None)
            {
                return null;
            }


            return new VideoControls.Entities.TeeSource(teeSourceType, index);
        }

        #region |************************* Switcher Button Columns ******************|

        /// <summary>
        /// Page cache for this instance, keyed by page number and filled on first use.
        /// </summary>
        Dictionary<int, List<Column>> SwitcherBtnPages = new Dictionary<int, List<Column>>();

        public Dictionary<int, List<Column>> GetSwitcherBtnColumnListPages()
        {
            // Built only while the cache is empty, so later changes to the button order are not
            // reflected; an empty source order leaves it empty and it is rebuilt on every call.
            if (SwitcherBtnPages.Count == 0)
            {
                // Each page's names are resolved against the singleton by case-insensitive id; a
                // name with no matching column leaves a null entry in that page's list.
                SwitcherBtnPages = SwitcherInputs.ListOfInputSwitcherBtnOrder
                                       .Select(kp => new
                                       {
                                           pageNum = kp.Key,
                                           PageSwitcherBtn = kp.Value.Select(name => GetColumnList().FirstOrDefault(Col => name.ToLower().Equals(Col.Id.ToLower()))).ToList()
                                       })
                                       .ToDictionary(x => x.pageNum, x => x.PageSwitcherBtn);
            }
            return SwitcherBtnPages;
        }

        public List<Column> GetFlattenSwitcherBtnColumnListPages()
        {
            // Concatenates the pages in dictionary enumeration order, keeping nulls and repeats.
            return GetSwitcherBtnColumnListPages().SelectMany(x => x.Value).ToList<Column>();
        }

        public List<Column> GetSwitcherBtnColumnListForPage(Switcher.SwitBtnPage pg, bool IsSimpleUI = false)
        {
            var pages = GetSwitcherBtnColumnListPages();

            // Treats page keys as running from zero without gaps: any page number below the count
            // is looked up directly, and one at or past the count yields an empty list.
            if (pages == null || (int)pg >= pages.Count)
            {
                return new List<Column>();
            }
            else
            {
                // Returns the cached list itself, so a caller that changes it changes the cache.
                return pages[(int)pg];
            }
        }

        public List<Switcher.SwitBtnPage> GetSwitBtnPagesWhereColumnExist(Column col)
        {
            List<Switcher.SwitBtnPage> switPages = new List<Switcher.SwitBtnPage>();
            foreach (KeyValuePair<int, List<Column>> pagePair in GetSwitcherBtnColumnListPages())
            {
                if (pagePair.Value.Contains(col))
                {
                    // Each page key is cast back to a page enum value; a column on several pages
                    // yields several entries.
                    switPages.Add((Switcher.SwitBtnPage)pagePair.Key);
                }
            }
            return switPages;
        }

        public int GetIndexOfColumnFromPage(Switcher.SwitBtnPage pg, Column col)
        {
            var pages = GetSwitcherBtnColumnListPages();
            int p = (int)pg;
            // Returns -1 both when the page number is past the count and when the column is not on
            // that page.
            if (p < pages.Count)
            {
                return pages[p].IndexOf(col);
            }
            else
            {
                return -1; // not found
            }
        }
        #endregion

    }
}
