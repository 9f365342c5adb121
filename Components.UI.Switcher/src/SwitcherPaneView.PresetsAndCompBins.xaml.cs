/*
 * Handles DSK positioning, preset saving, memory preset loading and the composition bin window for
 * a switcher pane. When positioning opens, a DSK layer's priority and look-ahead preview are set;
 * when it closes they are restored. Both happen inside a BeginChanges/FinishChanges pair. State
 * changes call DeferSaveToPreset, which queues a delayed save and marks it pending in
 * StartedSaveOnVirtualIndex. ForcePresetSaveIfPending runs a pending save at once and clears that
 * mark back to -1. Memory preset loads hold IsLoadingPreset, so no save is queued meanwhile. The
 * comp bin window is built on demand, placed beside its toggle button and shown modally, while
 * shortcut handlers step through it, load an item and close it.
 */
namespace Components.UI.Switcher
{
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.Services;
    using Components.UI.Shortcuts;
    using Components.UI.Switcher.Interfaces.Constants;
    using Components.UI.Switcher.Interfaces.Models;
    using Components.UI.Switcher.Interfaces.Views;
    using Components.UI.Switcher.Models;
    using Components.UI.VideoControls;
    using Components.UI.VideoControls.PresetDock;
    using Framework.UI;
    using Framework.UI.Localization;
    using Processing.Text;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Xml.Linq;

    /// <summary>
    /// Interaction logic for SwitcherPaneView.xaml
    /// </summary>
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView,
        ISwitcherView,
        ISwitcherPaneShortCuts,
        IVirtualInput,
        ISwticherViewPane
    {
        /// <summary>
        /// DSK_PositioningOpened
        /// </summary>
        /// <param name="sender">Sends notification that a Dsk has opened.</param>
        /// <param name="e">The event's information.</param>
        private void DSK_PositioningOpened(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the event is raised by anything other than a
            // DskModel.
            DskModel dsk = (DskModel)sender;
            string dskPrefix = dsk.LayerPrefix.ToString();
            int layer = dsk.LayerIndex;

            // Nothing is changed unless the T-bar position reported for this layer is exactly 0,
            // so a key whose T-bar has moved keeps its current preview and priority.
            if (0 != m_ViewModel.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(layer))
            {
                return;
            }

            // The layer is recorded so DSK_PositioningClosed can tell that this handler forced it
            // (ForcedDSKIndex != -1) and then reset it to -1.
            m_ViewModel.ForcedDSKIndex = layer;

            // Every change between here and FinishChanges is bracketed as one group; each exit
            // path of both positioning handlers calls FinishChanges, so the pair stays balanced.
            SwitcherOutXmlMsg.BeginChanges();

            m_ViewModel.TheSwitcherPaneData.OutSimInpData.SetupLookAheadPreview4DskKey(dskPrefix,
                layer, true, false, false);

            // The main pane writes layer priority into the PREVIEW simulated input data and other
            // panes into ME_PREVIEW; the close handler picks the same target, so it restores the
            // value set here.
            var simInptPriority = IsMain ? Switcher.AllSimulatedInputData[eSimInpDataType.PREVIEW] :
                Switcher.AllSimulatedInputData[eSimInpDataType.ME_PREVIEW];

            // While positioning is open the layer sits at PositioningHandler.MAX_ZINDEX; on close
            // it returns to the key's own Positioning.ZIndex.
            simInptPriority.SetDskLayerPriorityByIndex(layer,
                PositioningHandler.MAX_ZINDEX, false);

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// DSK_PositioningClosed
        /// </summary>
        /// <param name="sender">Sends notification that a Dsk has closed.</param>
        /// <param name="e">The event's information.</param>
        private void DSK_PositioningClosed(object sender, EventArgs e)
        {
            DskModel dsk = (DskModel)sender;
            // The selected delegates come back as one piped string, and the test below is a plain
            // substring match of the key's prefix against it.
            string delegates = m_ViewModel.GetPipedSelectedDelegates();
            string dskPrefix = dsk.LayerPrefix.ToString();
            int layer = dsk.LayerIndex;

            SwitcherOutXmlMsg.BeginChanges();

            var simInptPriority = IsMain ? Switcher.AllSimulatedInputData[eSimInpDataType.PREVIEW] :
                Switcher.AllSimulatedInputData[eSimInpDataType.ME_PREVIEW];

            // The priority is restored before the delegate check, so it is put back even on the
            // early-return path.
            simInptPriority.SetDskLayerPriorityByIndex(layer,
                dsk.Positioning.ZIndex, false);

            // When the key is among the selected delegates its look-ahead preview is left as it
            // is; only the batch is finished, and ForcedDSKIndex keeps its value on this path.
            if (delegates.Contains(dskPrefix))
            {
                SwitcherOutXmlMsg.FinishChanges();
                return;
            }

            var shortcuts = Shortcuts.GetShortcuts();
            var state = shortcuts.GetState(SwitcherName.ToString() + "_delegate");

            // The fourth argument passes whether the open handler forced this layer, read from
            // ForcedDSKIndex before it is reset below.
            m_ViewModel.TheSwitcherPaneData.OutSimInpData.SetupLookAheadPreview4DskKey(dskPrefix,
                layer, false, m_ViewModel.ForcedDSKIndex != -1, false);

            SwitcherOutXmlMsg.FinishChanges();

            // Reset after FinishChanges so the flag passed above reflects the state from the open
            // handler.
            m_ViewModel.ForcedDSKIndex = -1;
        }

        /// <summary>
        /// Gets or sets the RowNamedInputSuffix
        /// </summary>
        public String RowNamedInputSuffix
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the RowInputSuffix
        /// </summary>
        public String RowInputSuffix
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the AllRowOptions
        /// </summary>
        public List<RowOptions_Control> AllRowOptions
        {
            get
            {
                // Each read builds a new four-element list in row order 1 to 4, so loops that
                // index it repeatedly allocate a list per access.
                return new List<RowOptions_Control>()
                {
                    _rowOptions1,
                    _rowOptions2,
                    _rowOptions3,
                    _rowOptions4
                };
            }
        }

        /// <summary>
        /// GetRowAForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <returns>Returns the specified property value.</returns>
        [DebuggerStepThrough]
        public static Brush GetRowAForeground(DependencyObject obj)
        {
            // The cast returns null for an unset reference value and throws if the stored value is
            // not a Brush; the B, C and D accessors below follow the same pattern.
            return (Brush)obj.GetValue(RowAForegroundProperty);
        }

        /// <summary>
        /// SetRowAForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <param name="value">The value we're setting</param>
        [DebuggerStepThrough]
        public static void SetRowAForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(RowAForegroundProperty, value);
        }

        /// <summary>
        /// GetRowBForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <returns>Returns the specified property value.</returns>
        [DebuggerStepThrough]
        public static Brush GetRowBForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(RowBForegroundProperty);
        }

        /// <summary>
        /// SetRowBForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <param name="value">The value we're setting</param>
        [DebuggerStepThrough]
        public static void SetRowBForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(RowBForegroundProperty, value);
        }

        /// <summary>
        /// GetRowCForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <returns>Returns the specified property value.</returns>
        [DebuggerStepThrough]
        public static Brush GetRowCForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(RowCForegroundProperty);
        }

        /// <summary>
        /// SetRowCForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <param name="value">The value we're setting</param>
        [DebuggerStepThrough]
        public static void SetRowCForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(RowCForegroundProperty, value);
        }

        /// <summary>
        /// GetRowDForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <returns>Returns the specified property value.</returns>
        [DebuggerStepThrough]
        public static Brush GetRowDForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(RowDForegroundProperty);
        }

        /// <summary>
        /// SetRowDForeground
        /// </summary>
        /// <param name="obj">The dependency object who owns this property.</param>
        /// <param name="value">The value we're setting</param>
        [DebuggerStepThrough]
        public static void SetRowDForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(RowDForegroundProperty, value);
        }

        /// <summary>
        /// Gets the ShortcutPrefix
        /// </summary>
        public String ShortcutPrefix => m_ViewModel.ShortcutPrefix;

        /// <summary>
        /// Gets the BackgroundLiveSet
        /// </summary>
        public Components.UI.LiveSetControls.LiveSet_Control BackgroundLiveSet
        {
            get
            {
                // Simple panes have no background LiveSet and return null, so callers must handle
                // null.
                if (!(IsSimple))
                {
                    return (LiveSet_BKGD_Toggle_Control.LiveSet);
                }
                return (null);
            }
        }

        /// <summary>
        /// Gets the BackgroundDsk
        /// </summary>
        public IDsk BackgroundDsk
        {
            get
            {
                // The first DSK is treated as the background key; First throws
                // InvalidOperationException if the DSK collection is empty.
                return (m_ViewModel.TheSwitcherPaneData.DSKs.First());
            }
        }

        /// <summary>
        /// Gets the AllDsks
        /// </summary>
        public IDsk[] AllDsks
        {
            get
            {
                // ToArray returns a new array on each read, so callers get a snapshot that later
                // changes to the collection do not affect.
                var retVal = m_ViewModel.TheSwitcherPaneData.DSKs.ToArray();
                return (retVal);
            }
        }

        /// <summary>
        /// Gets the OverlayDsks
        /// </summary>
        public IDsk[] OverlayDsks
        {
            get
            {
                // Skipping the first entry excludes the background key; for example, four DSKs
                // give AllDsks a length of 4 and OverlayDsks a length of 3.
                var retVal = m_ViewModel.TheSwitcherPaneData.DSKs.Skip(1).ToArray();
                return (retVal);
            }
        }

        /// <summary>
        /// Gets the FTB
        /// </summary>
        public IFTB FTB => ftb_Control;

        /// <summary>
        /// Gets or sets a value indicating whether the SwitcherPanel has completed it's loading...
        /// </summary>
        public Boolean bSwitcherPanelFinishedLoading
        {
            get;
            set;
        }

        /// <summary>
        ///  DeferSaveToPreset
        /// </summary>
        internal void DeferSaveToPreset()
        {
            // A save is only queued after all switcher presets and the switcher have loaded and
            // the deferred action exists; every nested guard below skips a save while the pane is
            // in a transient state such as a tab change, drag, preset load, mode change or PreGalvavik
            // transfer.
            if (Switcher.bLoadedAllSwitcherPreset && Switcher.bFinishedLoading && m_DeferSaveToPresetAction is not null)
            {
                if (!_ignoreSaveToPreset)
                {
                    if (!(SwitcherViewModel.IsMETabIndexChanging))
                    {
                        if (!(m_ViewModel.TheSwitcherPaneData.bDragModeEnabled))
                        {
                            if (!(m_ViewModel.TheSwitcherPaneData.IsLoadingPreset))
                            {
                                if (!m_ViewModel.TheSwitcherPaneData.IsModeChanging)
                                {
                                    if (!m_ViewModel.IsPreparingToSendPreGalvavik)
                                    {
                                        if (!m_ViewModel.IsSendingToPreGalvavik)
                                        {
                                            if (!m_ViewModel.IsTakingFromPreGalvavik)
                                            {
                                                // Recording the current VirtualInputIndex marks a
                                                // save as pending; any value other than -1 makes
                                                // IsCurrentlySavingPreset true and lets
                                                // ForcePresetSaveIfPending flush it.
                                                m_DeferSaveToPresetAction.Defer(TimeSpan.FromMilliseconds(3000.0));
                                                m_ViewModel.TheSwitcherPaneData.StartedSaveOnVirtualIndex = m_ViewModel.VirtualInputIndex;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ViewModelNotifyToSave(object sender, EventArgs e)
        {
            // View-model save requests go through the same guards as direct calls, so they are
            // also dropped during loads, drags, mode changes and PreGalvavik transfers.
            DeferSaveToPreset();
        }

        /// <summary>
        /// Gets whether we are currently Saving Preset
        /// </summary>
        /// <returns>Returns true if we are currently saving preset, false otherwise</returns>
        public bool IsCurrentlySavingPreset()
        {
            // Stays true from the moment DeferSaveToPreset queues a save until
            // ForcePresetSaveIfPending resets the index to -1.
            bool retVal = (m_ViewModel.TheSwitcherPaneData.StartedSaveOnVirtualIndex != -1);
            return (retVal);
        }

        /// <summary>
        /// VIMouseMove
        /// </summary>
        /// <param name="sender">Sends notification that a mouse movement has occured.</param>
        /// <param name="e">The event's information</param>
        public void VIMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse movement is ignored while SpecialKeyBoardFocusOn is set;
            // OnShortCutCompPresetFocusSelect sets it, and OnShortCutCompPresetSelect and
            // OnTimedEvent clear it.
            if (CompBinNotPopup != null && CompBinNotPopup.SpecialKeyBoardFocusOn)
            {
                return;
            }

            // Dock animation follows the mouse only over the slideout; anywhere else the animation
            // is cleared.
            if (PresetDock_Slideout_02.IsMouseOver)
            {
                Preset_Dock.OnPresetBinMouseMove(sender, e);
            }
            else
            {
                Preset_Dock.ClearDockAnim();
            }
        }

        /// <summary>
        /// VIMouseLeave
        /// </summary>
        /// <param name="sender">Sends notification that a mouse leave has occured.</param>
        /// <param name="e">The event's information</param>
        public void VIMouseLeave(object sender, MouseEventArgs e)
        {
            Preset_Dock.ClearDockAnim();
        }

        private void ViewModelUnLoadPreset(object sender, EventArgs e)
        {
            // Undo/redo state is replayed only when it exists and has child elements; clearing it
            // to null afterwards stops the same state from loading again on the next unload event.
            if ((m_ViewModel.xeUndoRedoPreset is not null) && m_ViewModel.xeUndoRedoPreset.HasElements)
            {
                // IgnMinXml and StartMinXml bracket the reload and the delegate look-ahead
                // processing, so both happen between the pair.
                SwitcherOutXmlMsg.IgnMinXml();
                LoadSwitcherXML(SwitcherViewModel.LoadSwitcherXml.FromUndoRedo, m_ViewModel.xeUndoRedoPreset, true);
                m_ViewModel.ProcessLookAheadCurrentDelegate();
                m_ViewModel.xeUndoRedoPreset = null;
                SwitcherOutXmlMsg.StartMinXml();
            }
        }

        /// <summary>
        /// ForcePresetSaveIfPending
        /// </summary>
        public void ForcePresetSaveIfPending()
        {
            // This does nothing until the switcher has finished loading, and nothing when no save
            // is pending (index -1).
            if (Switcher.bFinishedLoading)
            {
                if (-1 != m_ViewModel.TheSwitcherPaneData.StartedSaveOnVirtualIndex)
                {
                    if (m_DeferSaveToPresetAction is not null)
                    {
                        // The deferred action is re-deferred with a -1 millisecond span, and the
                        // save then runs synchronously through DirectPresetSave instead of waiting
                        // for the delay.
                        m_DeferSaveToPresetAction.Defer(TimeSpan.FromMilliseconds(-1));
                    }

                    DirectPresetSave();

                    // Clearing the pending mark after the save makes IsCurrentlySavingPreset
                    // return false again.
                    m_ViewModel.TheSwitcherPaneData.StartedSaveOnVirtualIndex = -1;
                }
            }
        }

        private void DirectPresetSave()
        {
            m_ViewModel.SaveToSessionAndMaybeToMemPreset(default(MemPreset), SwitcherViewModel.IsNewPreset.No);
        }

        private void ViewModelForcePresetSaveChanged(object sender, EventArgs e)
        {
            ForcePresetSaveIfPending();
        }

        /// <summary>
        /// LoadSession
        /// </summary>
        /// <param name="lsx">The source of why we're "LoadSwitcherXml"</param>
        public void LoadSession(SwitcherViewModel.LoadSwitcherXml lsx = SwitcherViewModel.LoadSwitcherXml.FromTCStart)
        {
            // When no session XML exists or it has no child elements, a fresh state is built from
            // the current pane and wrapped in an element named after the switcher, so both
            // branches reach the same FirstOrDefault call below.
            var switcherPresetState = m_ViewModel.RetrieveSessionXml();

            if ((switcherPresetState is null) || (!switcherPresetState.HasElements))
            {
                var name = m_ViewModel.SwitcherName.ToString();

                var saveNewState = m_ViewModel.SaveNewStateToPreset(SimulatedInputData.SaveSourceAsInputName.Yes);

                switcherPresetState = new XElement(name, saveNewState);
            }

            // Only the first child element of the session root is loaded.
            LoadSwitcherXML(lsx, switcherPresetState.Elements().FirstOrDefault(), true);
        }

        private void SetupColorGroupAndMacroLogging()
        {
            // PreGalvavik panes turn off colour groups and macro logging on every row; all other pane
            // types turn them on.
            if (m_ViewModel.SwitcherPaneType == eSwitcherPaneType.PreGalvavik)
            {
                FXViewDisableColorGroupsForCurrent();
                FXViewDisableMacroLogging();

                // PreGalvavik panes clear HasColorGroup on all four row option controls; each loop
                // pass reads AllRowOptions again, which builds a new list each time.
                for (int ii = 0; ii < AllRowOptions.Count(); ii++)
                {
                    AllRowOptions[ii].HasColorGroup = false;
                }
            }
            else
            {
                FXViewEnableColorGroupsForCurrent();
                FXViewEnableMacroLogging();

                for (int ii = 0; ii < AllRowOptions.Count(); ii++)
                {
                    AllRowOptions[ii].HasColorGroup = true;
                }
            }
        }

        private void bimbo_LayoutUpdated(object sender, EventArgs e)
        {
            if (CompTglBtn is not null)
            {
                // The button label is replaced with the localized "PresetAllCaps" text the first
                // time its content differs from _preset; the handler then unsubscribes itself, so
                // until then it runs on every layout pass.
                if (ControlsHelper.NotEquals((string)CompTglBtn.Content, _preset))
                {
                    CompTglBtn.Content = LocalizedString.GetStringResource("PresetAllCaps");
                    CompTglBtn.LayoutUpdated -= bimbo_LayoutUpdated;
                }
            }
        }

        private void bimbo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the transition to visible matters; this handler is attached only when
            // CompWithKeys is true at window creation.
            if (!(bool)e.NewValue) return;

            if (sender is BinCombo bcSender)
            {
                bcSender.Focusable = true;
                Keyboard.Focus(bcSender);
            }
        }

        private void BinCombo_SelectionChanged(object sender, EventArgs e)
        {
            // Selections before the pane has loaded are ignored entirely, including the delayed
            // reset below.
            if (!m_Loaded) return;

            ListView lv = sender as ListView;

            if (lv != null)
            {
                if (lv.SelectedIndex != -1)
                {
                    // A load is triggered only while the left mouse button is down, so
                    // keyboard-driven selection changes in the list do not load a bin here.
                    bool isLeftMouseDown = Mouse.LeftButton == MouseButtonState.Pressed;

                    if (isLeftMouseDown)
                    {
                        // Bin numbers start at 1, so list index 0 loads bin 1 and index 15 loads
                        // bin 16.
                        int idx = lv.SelectedIndex + 1;
                        String shortname = this.ShortcutPrefix + "_load_compbin";

                        // The load shortcut is wrapped in SWITCHER_BEGIN_CHANGES and
                        // SWITCHER_FINISH_CHANGES; its third argument is false while the ME tab
                        // index is changing.
                        m_ShortCuts.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES,
                            new ShortcutEventArgs(), true);

                        m_ShortCuts.TriggerShortcut(shortname, new ShortcutEventArgs(shortname, idx),
                            !(SwitcherViewModel.IsMETabIndexChanging));

                        m_ShortCuts.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_FINISH_CHANGES,
                            new ShortcutEventArgs(), true);
                    }
                }
            }

            // After 555 ms the selection is cleared on the UI thread, so clicking the same item
            // again raises SelectionChanged again; the re-entry caused by the reset finds index -1
            // and skips the load.
            Task.Delay(555).ContinueWith(_ =>
            {
                NetUtilities.InvokeIfNecessary(new Action(() =>
                {
                    lv.SelectedIndex = -1;
                }));
            });
        }

        private void Preset_Dock_DockOpening(object sender, EventArgs e)
        {
            // Opening the preset dock closes the comp bin window if it is showing, so both are not
            // open together.
            if (CompBinNotPopup is not null)
            {
                if (CompBinNotPopup.IsVisible)
                CompBinNotPopup.Close();
            }
        }

        private void BinNotPopup_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_ViewModel is not null)
            {
                // Each chained assignment stores the same snapshot in the pane data and in
                // Composition; one snapshot keeps source names and one does not, and both are
                // taken before CompStart.
                m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetStateWithNames = m_ViewModel.Composition.SaveCurrentPresetStateWithNames = m_ViewModel.BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.Yes, false);
                m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetState = m_ViewModel.Composition.SaveCurrentPresetState = m_ViewModel.BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.No, false);
                m_ViewModel.Composition.CompStart();
            }
        }

        private void BinNotPopup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_ViewModel is not null)
            {
                // A composition still in Start status when the window closes is aborted, and its
                // snapshots are dropped.
                if (m_ViewModel.Composition.CompositionActinStatus == CompositionEventArgs.CompositionAction.Start)
                {
                    m_ViewModel.Composition.CompAbort();
                    m_ViewModel.Composition.SaveCurrentPresetStateWithNames = null;
                    m_ViewModel.Composition.SaveCurrentPresetState = null;
                }

                // The pane-data snapshots and item selection animations are cleared on every
                // close, whatever the composition status.
                ControlsHelper.ForEach(m_ViewModel.TheSwitcherPaneData.CompDataItems, cdi =>
                {
                    cdi.AnimateSelection = false;
                });

                m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetStateWithNames = null;
                m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetState = null;
            }
        }

        private void BinCombo_ContextMenuOpening(object sender, RoutedEventArgs e)
        {
        }

        private void BinCombo_ContextMenuClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void BinCombo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_ViewModel is not null)
            {
                var compWithKeys = m_ViewModel.TheSwitcherPaneData.CompWithKeys;
            }
        }

        private void BinCombo_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_ViewModel is not null)
            {
                var compWithKeys = m_ViewModel.TheSwitcherPaneData.CompWithKeys;
            }
        }

        private void SaveToCompBinItem(object sender)
        {
            // Only CompDataItem senders are handled; the save shortcut takes the item's own Index,
            // with no offset.
            if (sender is not CompDataItem cdi) return;

            m_ShortCuts.TriggerShortcut(ShortcutPrefix + "_save_compbin", cdi.Index);
        }

        private void BinCombo_AliasEdited(object sender)
        {
            if (sender is not CompDataItem cdi) return;

            // The rename is sent to the macro system with "index" and "alias" values, and then a
            // preset save is queued through the usual guards.
            var args = new ShortcutEventArgs { ShortcutName = ShortcutPrefix + "_rename_compbin" };
            args.SetValue("index", cdi.Index);
            args.SetValue("alias", cdi.Alias);
            Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + "_rename_compbin", args);
            DeferSaveToPreset();
        }

        private void CompBinItemUpdateRequestChanged(object sender, CompBinItemUpdateRequestEventArgs e)
        {
            CompDataItem cdi = e.cdi;
            SaveToCompBinItem(cdi);
        }

        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // The null check runs on the timer's thread; the close and the flag reset are
            // marshalled to the UI thread through InvokeIfNecessary.
            if (CompBinNotPopup == null)
            {
                return;
            }

            NetUtilities.InvokeIfNecessary(new Action(() =>
            {
                if (CompBinNotPopup.IsVisible)
                {
                    CompBinNotPopup.Close();
                }

                CompBinNotPopup.SpecialKeyBoardFocusOn = false;
            }));
        }

        private void OpenCompBin(object sender, EventArgs e)
        {
            // The window is opened only when none exists, or when one with ShowActivated set has
            // not loaded; BeginInvoke queues the open on the dispatcher instead of running it
            // inside this handler.
            if ((CompBinNotPopup == null ||
                (CompBinNotPopup.ShowActivated && (!CompBinNotPopup.IsLoaded))))
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OpenCompBinNotPopup();
                }));
            }
        }

        private void CloseCompBin(object sender, EventArgs e)
        {
            if (CompBinNotPopup != null)
            {
                if (CompBinNotPopup.IsVisible)
                {
                    CompBinNotPopup.Close();
                }
            }
        }

        private void OnShortCutCompPresetFocusSelect(object sender, ShortcutEventArgs e)
        {
            // A null or zero value is ignored; only the sign of the value matters below, so -1
            // steps to the previous item and 3 steps to the next item by one.
            if (e.Value == null || (0 == (int)e.Value))
            {
                return;
            }

            if (CompBinNotPopup != null)
            {
                if (!CompBinNotPopup.SpecialKeyBoardFocusOn)
                {
                    CompBinNotPopup.SpecialKeyBoardFocusOn = true;
                }
            }

            m_CompItemPrevNextDirection = (int)e.Value;

            // If the window is not loaded, its open shortcut is triggered; TraverseCompBins then
            // returns without moving if the window is still not loaded.
            if (CompBinNotPopup == null || (!CompBinNotPopup.IsLoaded))
            {
                m_ShortCuts.TriggerShortcut(SwitcherName.ToString() + "_open_compbin");
            }

            TraverseCompBins();
            _CloseCompBinWindow.Start();
        }

        private void TraverseCompBins()
        {
            if (CompBinNotPopup == null || (!CompBinNotPopup.IsLoaded))
            {
                return;
            }

            // When the window lacks keyboard focus it is focused, and a single Up key-down is
            // simulated through m_InputSimulator.
            if (!CompBinNotPopup.IsKeyboardFocused)
            {
                CompBinNotPopup.Focusable = true;
                Keyboard.Focus(CompBinNotPopup);
                m_InputSimulator.Keyboard.KeyDown(WindowsInput.Native.VirtualKeyCode.UP);
            }

            ListView lv = CompBinNotPopup.TheItemsControl;

            if (lv != null)
            {
                ItemCollection lvItems = lv.Items;

                if (lvItems != null)
                {
                    // The move is one step in the direction of the stored sign.
                    if (Math.Sign(m_CompItemPrevNextDirection) == -1)
                    {
                        lvItems.MoveCurrentToPrevious();
                    }
                    else
                    {
                        lvItems.MoveCurrentToNext();
                    }

                    // Moving past position 16 wraps to the first item, and moving before the first
                    // item (position -1) wraps to the last. For example, stepping back from item 0
                    // gives -1 and lands on the last item.
                    if (lvItems.CurrentPosition == 16)
                    {
                        lvItems.MoveCurrentToFirst();
                    }
                    else if (lvItems.CurrentPosition == -1)
                    {
                        lvItems.MoveCurrentToLast();
                    }

                    Object currItem = lvItems.CurrentItem;

                    if (currItem != null && (lv.ItemContainerGenerator != null))
                    {
                        // Focus moves to the current item's container only if one has been
                        // generated for it; otherwise only the collection's current position
                        // changes.
                        if (lv.ItemContainerGenerator.ContainerFromItem(currItem) is ListViewItem item)
                        {
                            item.Focus();
                            Keyboard.Focus(item);
                        }
                    }
                }

                // The close timer is stopped after each move, and the caller starts it again right
                // after this returns.
                _CloseCompBinWindow.Stop();
            }
        }

        private void OnShortCutCompPresetSelect(object sender, ShortcutEventArgs e)
        {
            if (CompBinNotPopup != null)
            {
                if (CompBinNotPopup.IsVisible)
                {
                    // The collection's current item is the one chosen by keyboard traversal; it is
                    // null when nothing is current, and then nothing is loaded.
                    CompDataItem compDataItem = (CompDataItem)CompBinNotPopup.TheItemsControl.Items.CurrentItem;

                    if (compDataItem != null)
                    {
                        // Unlike the mouse path, which adds 1 to the list index, this load passes
                        // the item's Index directly.
                        m_ShortCuts.TriggerShortcut(SwitcherName.ToString() + "_load_compbin", compDataItem.Index);
                        _CloseCompBinWindow.Start();
                        CompBinNotPopup.SpecialKeyBoardFocusOn = false;
                    }
                }
            }
        }

        private void CompTglBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenCompBinNotPopup();
        }

        private void OpenCompBinNotPopup()
        {
            if (CompBinNotPopup == null || !(CompBinNotPopup.IsLoaded))
            {
                // A new window is built whenever none exists or the previous one is not loaded;
                // items are a fixed 100 by 56, and the grid size comes from the pane's comp bin
                // column and row counts.
                CompBinNotPopup = new CompBinWindow
                {
                    HasComboAddButton = false,
                    HasComboClearButton = false,
                    ShowBinItemSelection = false,
                    ClosePopupOnClick = false,
                    BinItemWidth = 100,
                    BinItemHeight = 56,
                    BinColumns = TheSwitcherPane.CompBinNumCol,
                    BinRows = TheSwitcherPane.CompBinNumRow
                };

                CompBinNotPopup.ViewModel = m_ViewModel;
                // Handlers are attached to each new instance, so every window created here gets
                // the same save, rename, selection, load and close wiring.
                CompBinNotPopup.BrowseClicked += SaveToCompBinItem;
                CompBinNotPopup.AliasEdited += BinCombo_AliasEdited;

                if (m_ViewModel.TheSwitcherPaneData.CompWithKeys)
                {
                    CompBinNotPopup.IsVisibleChanged += bimbo_IsVisibleChanged;
                }

                CompBinNotPopup.Focusable = true;
                Keyboard.Focus(CompBinNotPopup);

                CompBinNotPopup.TheItemsControl.SelectionChanged += BinCombo_SelectionChanged;
                CompBinNotPopup.Loaded += BinNotPopup_Loaded;
                CompBinNotPopup.Closing += BinNotPopup_Closing;

                // The toggle button's checked state follows the window's IsVisible one way, so it
                // unchecks when the window closes.
                CompTglBtn.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsVisible")
                {
                    Source = CompBinNotPopup,
                    Mode = BindingMode.OneWay
                });

                // SetWindowLocation also shows the window with ShowDialog, which blocks here until
                // the window closes; if it returns early, the window is created but not shown.
                SetWindowLocation();
            }
        }

        private void SetWindowLocation()
        {
            // Placement and display need the toggle button to be in a presentation source, and the
            // main window as well (checked below).
            if (PresentationSource.FromVisual(CompTglBtn) is not null)
            {
                CompBinNotPopup.WindowStartupLocation = WindowStartupLocation.Manual;

                double screenWidth = SystemParameters.PrimaryScreenWidth;
                double screenHeight = SystemParameters.PrimaryScreenHeight;
                // PointToScreen returns device pixels; TransformFromDevice converts them to
                // device-independent units to match SystemParameters.PrimaryScreenHeight.
                Point pUpperLeft = CompTglBtn.PointToScreen(new Point(0, 0));
                PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);

                if (source is not null)
                {
                    Point pUpperLeftTransformed = source.CompositionTarget.TransformFromDevice.Transform(pUpperLeft);

                    Point pUpperLeftScreen = new Point
                    {
                        X = pUpperLeftTransformed.X,
                        Y = pUpperLeftTransformed.Y
                    };

                    // The window is pulled up so it fits on the primary screen. For example, a top
                    // of 900 with a height of 300 on a 1080 screen gives 1200 > 1080, so Top
                    // becomes 780.
                    if ((pUpperLeftScreen.Y + CompBinNotPopup.Height) > screenHeight)
                    {
                        CompBinNotPopup.Top = screenHeight - CompBinNotPopup.Height;
                    }
                    else
                    {
                        CompBinNotPopup.Top = pUpperLeftScreen.Y;
                    }

                    // The window's right edge lines up with the button's left edge; for example, X
                    // = 500 and Width = 400 give Left = 100.
                    CompBinNotPopup.Left = pUpperLeftScreen.X - CompBinNotPopup.Width;
                    CompBinNotPopup.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Gets a value of whether we're currently showing Liveset Presets or AllReady
        /// </summary>
        public Boolean IsPresetXml => true;

        private void MemPresetDockModel_MemPresetImportFinished(object sender, MemPresetEventArgs e)
        {
            if (e.MemPreset is not null)
            {
                var xeMemPreset = e.MemPreset.LoadXmlFromPreset();

                // A missing configmode element counts as not LiveSet; otherwise its value is
                // lowercased and compared with _liveset.
                var isLiveSetFrontEnd = (xeMemPreset.Element("configmode") is null ? false : xeMemPreset.Element("configmode").Value.ToLower().Equals(_liveset));

                // The main pane rejects a LiveSet front-end preset by clearing the imported preset
                // and posting a high-priority notification.
                if (IsMain & isLiveSetFrontEnd)
                {
                    e.MemPreset.Clear();
                    NotificationSystem.Instance.AddMessage("Failed to load eMem.", PriorityLevel.High);
                }
            }
        }

        private void OnMemPresetDefault(object sender, MemPresetEventArgs e)
        {
            Components.UI.VideoControls.PresetDock.MemPreset memPreset = e.MemPreset;
            // The current state is saved into the given memory preset, flagged as a new preset.
            m_ViewModel.SaveToSessionAndMaybeToMemPreset(memPreset, SwitcherViewModel.IsNewPreset.Yes);
        }

        private void OnMemPresetLoad(object sender, MemPresetEventArgs e)
        {
            OnSelectMemPresetShortcut(e.MemPreset.Index);
        }

        private void OnSelectMemPresetShortcut(int MemPresetIndex)
        {
            // IsLoadingPreset stays true for the whole load, so any DeferSaveToPreset call made
            // during it is skipped; it is reset at the end.
            m_ViewModel.TheSwitcherPaneData.IsLoadingPreset = true;

            _currentMemPreset = Preset_Dock.Model.MemPresets.ElementAt(MemPresetIndex);
            XElement memPreset = null;

            if (_currentMemPreset is not null)
            {
                memPreset = _currentMemPreset.LoadXmlFromPreset();

                if (memPreset is not null)
                {
                    // When every source in the preset is named, the session is saved before the
                    // load replaces the current state.
                    if (m_ViewModel.AreAllSourcesNamed(memPreset))
                    {
                        m_ViewModel.SaveSession(SwitcherViewModel.IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes);
                    }

                    var loadTryResult = LoadSwitcherXML(SwitcherViewModel.LoadSwitcherXml.FromMemoryPreset,
                        memPreset, true);

                    // On a successful load the comp bins are cleared, re-imported for this preset
                    // index, copied into the comp memory presets, and given their aliases from the
                    // preset XML; then the session is saved again.
                    if (loadTryResult)
                    {
                        m_ViewModel.ClearTheCompBins();
                        m_ViewModel.ImportCompBinItems(MemPresetIndex);
                        m_ViewModel.CopyCompBinItemsToCompMemPresets(m_ViewModel);
                        m_ViewModel.LoadExtraData4CompBinAliases(memPreset);
                        m_ViewModel.SaveSession(SwitcherViewModel.IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes);

                        // A preset still showing its default thumbnail gets a new thumbnail,
                        // created 255 ms later on the dispatcher.
                        if (_currentMemPreset.ThumbnailImage.UriSource.AbsoluteUri.Equals(_currentMemPreset.DefaultThumbUri))
                        {
                            Task.Delay(255).ContinueWith(_ =>
                            {
                                return (Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    m_ViewModel.CreateMemPresetThumbnail(_currentMemPreset);
                                })));
                            });
                        }
                    }
                    else
                    {
                        // A preset that fails to load is cleared.
                        _currentMemPreset.Clear();
                    }
                }
            }

            m_ViewModel.TheSwitcherPaneData.IsLoadingPreset = false;
        }

        /// <summary>
        /// Gets or sets the VirtualInputsContainer
        /// </summary>
        public IVirtualInputsContainer VirtualInputsContainer { get; set; }

        /// <summary>
        /// Gets or sets the Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets the ActiveInputSources
        /// </summary>
        IInputSource[] IVirtualInput.ActiveInputSources
        {
            get
            {
                // In LiveSet mode the count is the first LiveSet's SourcesCount, or 0 when its
                // Info is null; in any other mode it is 2. For example, a LiveSet with 5 sources
                // yields the first 5 input sources, while other modes yield the first 2.
                int skipVal = m_ViewModel.TheSwitcherPaneData.FXMIXModel.Mode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet ?
                    (m_ViewModel.TheSwitcherPaneData.LiveSet.First().Info == null ?
                    0 : m_ViewModel.TheSwitcherPaneData.LiveSet.First().Info.SourcesCount) : (2);

                // Take returns fewer items without error when InputSources is shorter than the
                // count.
                var activeInputSources = ((IVirtualInput)this).InputSources.Take(skipVal);

                return (activeInputSources.ToArray());
            }
        }
    }
}
