/*
 * Connects named shortcut triggers and state-change notifications from the shared shortcut service
 * to this switcher view model's handlers, and writes T-bar positions that arrive through those
 * shortcuts into the outgoing switcher data. InitializeShortCuts builds the per-switcher shortcut
 * names and row descriptors stored on TheSwitcherPaneData and in ListOfSwitcherRows before
 * attaching handlers to them, so TheSwitcherPaneData must already be set when it runs. SetTBar
 * matches incoming key/value pairs against the names InitializeShortCuts generated. It then writes
 * background, DSK and FTB positions into OutSimInpData inside a single BeginChanges/FinishChanges
 * bracket on SwitcherOutXmlMsg. RowASelection and RowBSelection turn the outgoing A and B source
 * ids into column indexes.
 */
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls.Entities;
using Components.UI.VideoControls.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane
    {
        #region M and VM
        /// <summary>
        /// Registers every shortcut this pane reacts to. One handler often serves several names, so
        /// that handler is called for each of them. Each call appends new SwitcherRow objects to
        /// ListOfSwitcherRows.
        /// </summary>
        public void InitializeShortCuts()
        {

            // This first group builds names from ShortcutPrefix. The T-bar and row names further
            // down are built from SwitcherName instead.
            shortCuts.AttachToShortcut( ShortcutPrefix + "_undo", new EventHandler<ShortcutEventArgs>( OnShortcutUndo ) );
            shortCuts.AttachToShortcut( ShortcutPrefix + "_redo", new EventHandler<ShortcutEventArgs>( OnShortcutRedo ) );
            shortCuts.AttachToShortcut( ShortcutPrefix + "_save", new EventHandler<ShortcutEventArgs>( OnShortcutSave ) );
            // Both the plain delegate trigger and the delegate_flags trigger go to
            // OnShortcutDelSelChanged.
            shortCuts.AttachToShortcut( ShortcutPrefix + "_delegate", new EventHandler<ShortcutEventArgs>( OnShortcutDelSelChanged ) );
            shortCuts.AttachToShortcut( ShortcutPrefix + "_delegate_flags", new EventHandler<ShortcutEventArgs>( OnShortcutDelSelChanged ) );
            // These subscribe to state changes (FeedbackEventArgs), not triggers.
            // "virtualinputs_delegate" has no prefix, so every switcher instance listens to the
            // same state.
            shortCuts.AttachToStateChange( ShortcutPrefix + "_delegate", new EventHandler<FeedbackEventArgs>( OnShortcutStateChanged ) );
            shortCuts.AttachToStateChange( "virtualinputs_delegate", new EventHandler<FeedbackEventArgs>( OnShortcutStateChanged ) );
            // All four DSK direction states share one handler. SetTBar later reads the state named
            // "<dsk key>_direction" through shortCuts.GetState.
            shortCuts.AttachToStateChange( ShortcutPrefix + "_dsk1_direction", new EventHandler<FeedbackEventArgs>( OnDskDirectionStateChanged ) );
            shortCuts.AttachToStateChange( ShortcutPrefix + "_dsk2_direction", new EventHandler<FeedbackEventArgs>( OnDskDirectionStateChanged ) );
            shortCuts.AttachToStateChange( ShortcutPrefix + "_dsk3_direction", new EventHandler<FeedbackEventArgs>( OnDskDirectionStateChanged ) );
            shortCuts.AttachToStateChange( ShortcutPrefix + "_dsk4_direction", new EventHandler<FeedbackEventArgs>( OnDskDirectionStateChanged ) );

            // The strip names are fixed, so each instance subscribes to the same four
            // "stripN_delegate" states.
            string[] stripNames = { "strip1", "strip2", "strip3", "strip4" };

            foreach ( string stripName in stripNames )
            {
                shortCuts.AttachToStateChange( $"{stripName}_delegate", new EventHandler<FeedbackEventArgs>( OnGeminiStripDelegateStateChanged ) );
            }


            // These six names are the keys SetTBar compares against. The main switcher uses the
            // literal "main" and any other switcher uses its lowercased SwitcherName. For example,
            // a SwitcherName whose string is "ME1" gives "me1_background", "me1_dsk1" and so on.
            TheSwitcherPaneData.BKGD_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_background";
            TheSwitcherPaneData.DSK1_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_dsk1";
            TheSwitcherPaneData.DSK2_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_dsk2";
            TheSwitcherPaneData.DSK3_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_dsk3";
            TheSwitcherPaneData.DSK4_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_dsk4";
            TheSwitcherPaneData.FTB_DSK_ShortCutName = ( IsMain ? "main" : SwitcherName.ToString().ToLower() ) + "_ftb";

            // Each row carries two shortcut names, a named-input name and a plain row name. These
            // are built from TheSwitcherPaneData.SwitcherName without lowercasing, unlike the
            // T-bar keys above.
            TheSwitcherPaneData.SwitcherRowA = new SwitcherRow
            {
                RowNamedInput = TheSwitcherPaneData.SwitcherName + "_a_row_named_input",
                RowInput = TheSwitcherPaneData.SwitcherName + "_a_row",
                RowIndex = 0
            };
            // Rows are appended in A, B, C, D order. They must all be in the list before the
            // ForEach below attaches their names.
            ListOfSwitcherRows.Add( TheSwitcherPaneData.SwitcherRowA );
            shortCuts.AttachToShortcut( ShortcutPrefix + "_a_select_color_group",
                ( o, e ) =>
                {
                } );

            TheSwitcherPaneData.SwitcherRowB = new SwitcherRow
            {
                RowNamedInput = TheSwitcherPaneData.SwitcherName + "_b_row_named_input",
                RowInput = TheSwitcherPaneData.SwitcherName + "_b_row",
                RowIndex = 1
            };
            ListOfSwitcherRows.Add( TheSwitcherPaneData.SwitcherRowB );
            shortCuts.AttachToShortcut( ShortcutPrefix + "_b_select_color_group",
                ( o, e ) =>
                {
                } );

            // Only a non-main switcher gets rows C and D (RowIndex 2 and 3). The main switcher
            // ends up with two rows.
            if ( !IsMain )
            {
                TheSwitcherPaneData.SwitcherRowC = new SwitcherRow
                {
                    RowNamedInput = TheSwitcherPaneData.SwitcherName + "_c_row_named_input",
                    RowInput = TheSwitcherPaneData.SwitcherName + "_c_row",
                    RowIndex = 2
                };
                ListOfSwitcherRows.Add( TheSwitcherPaneData.SwitcherRowC );

                shortCuts.AttachToShortcut( ShortcutPrefix + "_c_select_color_group",
                    ( o, e ) =>
                    {
                    } );

                TheSwitcherPaneData.SwitcherRowD = new SwitcherRow
                {
                    RowNamedInput = TheSwitcherPaneData.SwitcherName + "_d_row_named_input",
                    RowInput = TheSwitcherPaneData.SwitcherName + "_d_row",
                    RowIndex = 3
                };
                ListOfSwitcherRows.Add( TheSwitcherPaneData.SwitcherRowD );

                shortCuts.AttachToShortcut( ShortcutPrefix + "_d_select_color_group",
                    ( o, e ) =>
                    {

                    } );
            }

            // Runs after every row exists and before the row shortcuts are attached.
            SetupSwtBtnShrtCt2SrcNameMappings();

            // Both names of each row go to OnShortcutButtonTriggerChanged. On the main switcher
            // only rows A and B are in the list, so only their names are attached here.
            ListOfSwitcherRows.ForEach( switcherRow =>
            {
                if ( switcherRow != null )
                {
                    shortCuts.AttachToShortcut( switcherRow.RowNamedInput, OnShortcutButtonTriggerChanged );
                    shortCuts.AttachToShortcut( switcherRow.RowInput, OnShortcutButtonTriggerChanged );
                }
            } );

            // The value and tbar_pos_reset names for background, each DSK and FTB all go to
            // OnShortcutTBarValueChanged.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_background_value", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_background_tbar_pos_reset", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk1_value", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk2_value", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk3_value", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk4_value", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_ftb_value", OnShortcutTBarValueChanged );

            // The background "goto top" name has no "_background" part. Only the DSKs and FTB get
            // "goto bottom" names below.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_goto_top", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk1_goto_top", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk2_goto_top", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk3_goto_top", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk4_goto_top", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_ftb_goto_top", OnShortcutTBarValueChanged );

            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk1_goto_bottom", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk2_goto_bottom", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk3_goto_bottom", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk4_goto_bottom", OnShortcutTBarValueChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_ftb_goto_bottom", OnShortcutTBarValueChanged );

            // Speed names exist for background and the four DSKs. FTB has none.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_background_tbar_speed", OnShortcutSetTBarSpeedChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk1_tbar_speed", OnShortcutSetTBarSpeedChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk2_tbar_speed", OnShortcutSetTBarSpeedChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk3_tbar_speed", OnShortcutSetTBarSpeedChanged );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_dsk4_tbar_speed", OnShortcutSetTBarSpeedChanged );

            // Row-button names are attached for all four letters, including C and D on the main
            // switcher where those rows were not created.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_a_row_button", new EventHandler<ShortcutEventArgs>( OnShortcutRowButton ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_b_row_button", new EventHandler<ShortcutEventArgs>( OnShortcutRowButton ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_c_row_button", new EventHandler<ShortcutEventArgs>( OnShortcutRowButton ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_d_row_button", new EventHandler<ShortcutEventArgs>( OnShortcutRowButton ) );

            // The FTB names are read from TheSwitcherPaneData properties. They must hold their
            // final values before this call, because the registration uses whatever string is
            // present now.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.FTBAuto, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.FTBAutoDirectional, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.FTBTake, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.FTBTakeDirectional, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.FTBAutoReverse, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );

            // The main switcher gets the fixed compact-row name. Any other switcher instead routes
            // LIVESET_ZOOM_DURATION to the FTB handler.
            if ( IsMain )
            {
                shortCuts.AttachToShortcut( "compact_row_named_input", new EventHandler<ShortcutEventArgs>( OnShortcutCompactRow ) );
            }
            else
            {
                shortCuts.AttachToShortcut( TheSwitcherPaneData.LIVESET_ZOOM_DURATION, new EventHandler<ShortcutEventArgs>( OnShortcutFTBChanged ) );
            }

            // Load and cut both go to OnShortCutLoadCompBin.
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_load_compbin", OnShortCutLoadCompBin);
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_cut_compbin", OnShortCutLoadCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_save_compbin", OnShortCutSaveToCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_delete_compbin", OnShortCutDeleteCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_rename_compbin", OnShortCutRenameCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_open_compbin", OnShortCutOpenCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_close_compbin", OnShortCutCloseCompBin );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_comp_speed", OnShortcutCompSpeed );

            // These two names come from members of this class rather than from
            // TheSwitcherPaneData.
            shortCuts.AttachToShortcut( CopyToPreGalvavik, OnShortCutCopyToPreGalvavik );
            shortCuts.AttachToShortcut( LoadFromPreGalvavik, OnShortCutLoadFromPreGalvavik );
            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_delegate_overlays", OnShortcutDelOverlaysChanged );

            shortCuts.AttachToShortcut( TheSwitcherPaneData.SwitcherName + "_reset_to_defaults", OnResetToDefaultChanged );
        }

        /// <summary>
        /// Resolves the outgoing A-row source id (OutSimInpData.SourceASource) to its column
        /// through _columnList and returns that column's ColumnIndex.
        /// </summary>
        public int RowASelection()
        {
            int indexToBlack = _columnList.GetColumnByName( "Black" ).ColumnIndex;
            int columnIndexOutSimIncSourceSelectionA = _columnList.GetColumnByInternalSwitcherModuleId( TheSwitcherPaneData.OutSimInpData.SourceASource ).ColumnIndex;

            return columnIndexOutSimIncSourceSelectionA;
        }

        /// <summary>
        /// Same lookup as RowASelection, using SourceBSource.
        /// </summary>
        public int RowBSelection()
        {
            int indexToBlack = _columnList.GetColumnByName( "Black" ).ColumnIndex;
            int columnIndexOutSimIncSourceSelectionB = _columnList.GetColumnByInternalSwitcherModuleId( TheSwitcherPaneData.OutSimInpData.SourceBSource ).ColumnIndex;

            return columnIndexOutSimIncSourceSelectionB;
        }

        /// <summary>
        /// The setter raises the change notification on every assignment, even when the same
        /// instance is assigned again. The shortcut names and rows written by InitializeShortCuts
        /// live on whichever instance was current when it ran.
        /// </summary>
        public SwitcherPaneData TheSwitcherPaneData
        {
            get => _switcherPaneData;
            set
            {
                _switcherPaneData = value;
                NotifyPropertyChanged( "TheSwitcherPaneData" );
            }
        }

        /// <summary>
        /// Entry point for shortcut-driven T-bar moves. It ignores every call until
        /// Switcher.bFinishedLoading is true. After a successful pass it calls DeferSaveToPreset,
        /// so each accepted move leads to a preset save request.
        /// </summary>
        public void SetTBar( bool holdAtBottom, params KeyValuePair<string, double>[] plist )
        {
            if ( !Switcher.bFinishedLoading )
            {
                return;
            }

            SetTBar( plist );
            DeferSaveToPreset();
        }
        /// <summary>
        /// Performs the actual write without the loading check or the preset save, so internal
        /// callers take those on themselves.
        /// </summary>
        internal void SetTBar( KeyValuePair<string, double>[] plist )
        {
            // Returns before BeginChanges, so no change bracket is left open when there is no
            // outgoing data.
            if ( TheSwitcherPaneData.OutSimInpData == null )
            {
                return;
            }

            // Every write in the loop below falls between BeginChanges and FinishChanges. A
            // `continue` that skips one pair still reaches FinishChanges.
            SwitcherOutXmlMsg.BeginChanges();

            double dsk1TbarLoc, dsk2TbarLoc, dsk3TbarLoc, dsk4TbarLoc;
            // The four DSK flags are snapshotted before the loop. The background branch may call
            // ConfigureUpdateWithTransition, but DSK pairs later in the same array still test
            // these snapshot values, not any updated ones.
            int DSK1TBarUpdateWithTransition = TheSwitcherPaneData.OutSimInpData.DSK1TBarUpdateWithTransition;
            int DSK2TBarUpdateWithTransition = TheSwitcherPaneData.OutSimInpData.DSK2TBarUpdateWithTransition;
            int DSK3TBarUpdateWithTransition = TheSwitcherPaneData.OutSimInpData.DSK3TBarUpdateWithTransition;
            int DSK4TBarUpdateWithTransition = TheSwitcherPaneData.OutSimInpData.DSK4TBarUpdateWithTransition;

            // Only the background branch sets this flag, and it only affects DSK pairs that come
            // after the background pair. The order of pairs in plist therefore matters.
            bool handlingTBarAtTopButFromBottom = false;

            // Each pair is matched against the six generated names and unmatched keys are ignored.
            // A repeated key is processed again, so the last pair wins.
            foreach ( var PList in plist )
            {
                if ( PList.Key.Equals( TheSwitcherPaneData.BKGD_DSK_ShortCutName ) )
                {
                    // In LiveSet mode the value goes straight to the first LiveSet entry. LiveSet
                    // must hold at least one item, because First() throws on an empty sequence.
                    if ( SwitcherPaneMode == SwitcherConfigurationMode.LiveSet )
                    {
                        TheSwitcherPaneData.LiveSet.First().TransitionPosition = PList.Value;
                    }
                    else
                    {
                        // The outgoing position is written only when it differs from the incoming
                        // reported background position. When the two are equal nothing is written,
                        // but CheckIfCSManHandlingTBar still runs.
                        if ( TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl != PList.Value )
                        {
                            // A direct position is sent with speed 0, barrier "-1.0" and smooth
                            // "0" as strings. The DSK branches use numeric -1 and 0 for the same
                            // fields.
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = PList.Value;
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0;
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "-1.0";
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0";

                            // All four conditions must hold: Dsk mode, a value of exactly 1,
                            // CheckIfBKGDTBarAtBottom(1) returning true, and
                            // Versioning.TransitionWithBGKD. Only then do later DSK pairs in this
                            // call reverse their values and is the upstream mode configured.
                            if ( SwitcherPaneMode == SwitcherConfigurationMode.Dsk && PList.Value == 1 && CheckIfBKGDTBarAtBottom( PList.Value ) && Versioning.TransitionWithBGKD )
                            {
                                handlingTBarAtTopButFromBottom = true;
                                TheSwitcherPaneData.OutSimInpData.ConfigureUpdateWithTransition( eUpstreamModeOriginatingFrom.BGKDSnappedBackToTop );

                            }
                        }
                    }
                    // Runs for every background pair, including LiveSet mode and the
                    // unchanged-value case.
                    CheckIfCSManHandlingTBar( PList.Value );
                }
                else if ( PList.Key.Equals( TheSwitcherPaneData.DSK1_DSK_ShortCutName ) )
                {
                    // When the snapshot flag is non-zero the whole branch is skipped, including
                    // CheckIfCSManHandlingTBar.
                    if ( DSK1TBarUpdateWithTransition == 0 )
                    {
                        int? dskDir = (int?)shortCuts.GetState( PList.Key + "_direction" );
                        dsk1TbarLoc = PList.Value;
                        // The current outgoing DSK1 position is read before it is overwritten and
                        // serves as the threshold for reversal.
                        double tbarPosAfterBackgroundTBarRelease = TheSwitcherPaneData.OutSimInpData.DSK1TBarPosition;

                        // Reversal applies only when the incoming value is above the current
                        // position. For example, with the current position at 0.3, an incoming 0.8
                        // becomes 0.2 and is written. An incoming 0.6 becomes 0.4, which is at or
                        // above 0.3, so the pair is dropped by `continue` and nothing is written
                        // for it.
                        if ( ( TheSwitcherPaneData.OutSimInpData.ShouldDskInRossModeAndNOTInTransitionWithBackgroundTBarValuesBeReversed( PList.Key ) || handlingTBarAtTopButFromBottom ) && dsk1TbarLoc > tbarPosAfterBackgroundTBarRelease )
                        {
                            var dsk1ReverseDirectionloc = 1.0 - dsk1TbarLoc;
                            if ( dsk1ReverseDirectionloc >= tbarPosAfterBackgroundTBarRelease )
                            {
                                continue;
                            }
                            else if ( dsk1ReverseDirectionloc == 0 )
                            {
                                GrabTbar( new List<string>() { "dsk1" } );
                            }

                            dsk1TbarLoc = dsk1ReverseDirectionloc;
                        }

                        // The position is written directly with speed 0, barrier -1 and smooth 0.
                        // The DSK1 animation (index 1) is then set to smoothness -1 and speed
                        // 1000.
                        TheSwitcherPaneData.OutSimInpData.DSK1TBarPosition = dsk1TbarLoc;
                        TheSwitcherPaneData.OutSimInpData.DSK1TBarSpeed = 0;
                        TheSwitcherPaneData.OutSimInpData.DSK1TBarBarrier = -1;
                        TheSwitcherPaneData.OutSimInpData.DSK1TBarSmooth = 0;

                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex( 1, -1 );
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex( 1, 1000 );

                        // Receives the raw incoming value, not the possibly reversed one that was
                        // written.
                        CheckIfCSManHandlingTBar( PList.Value );
                    }
                }
                else if ( PList.Key.Equals( TheSwitcherPaneData.DSK2_DSK_ShortCutName ) )
                {
                    // Same gating, reversal and writes as DSK1, using DSK2's snapshot flag, its
                    // current position as the threshold, and animation index 2.
                    if ( DSK2TBarUpdateWithTransition == 0 )
                    {
                        int? dskDir = (int?)shortCuts.GetState( PList.Key + "_direction" );
                        dsk2TbarLoc = PList.Value;
                        double tbarPosAfterBackgroundTBarRelease = TheSwitcherPaneData.OutSimInpData.DSK2TBarPosition;

                        if ( ( TheSwitcherPaneData.OutSimInpData.ShouldDskInRossModeAndNOTInTransitionWithBackgroundTBarValuesBeReversed( PList.Key ) || handlingTBarAtTopButFromBottom ) && dsk2TbarLoc > tbarPosAfterBackgroundTBarRelease )
                        {
                            var dsk2ReverseDirectionloc = 1.0 - dsk2TbarLoc;
                            if ( dsk2ReverseDirectionloc >= tbarPosAfterBackgroundTBarRelease )
                            {
                                continue;
                            }
                            else if ( dsk2ReverseDirectionloc == 0 )
                            {
                                GrabTbar( new List<string>() { "dsk2" } );
                            }

                            dsk2TbarLoc = dsk2ReverseDirectionloc;
                        }

                        TheSwitcherPaneData.OutSimInpData.DSK2TBarPosition = dsk2TbarLoc;
                        TheSwitcherPaneData.OutSimInpData.DSK2TBarSpeed = 0;
                        TheSwitcherPaneData.OutSimInpData.DSK2TBarBarrier = -1;
                        TheSwitcherPaneData.OutSimInpData.DSK2TBarSmooth = 0;

                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex( 2, -1 );
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex( 2, 1000 );

                        CheckIfCSManHandlingTBar( PList.Value );
                    }
                }
                else if ( PList.Key.Equals( TheSwitcherPaneData.DSK3_DSK_ShortCutName ) )
                {
                    // Same logic as DSK1 for DSK3, with animation index 3.
                    if ( DSK3TBarUpdateWithTransition == 0 )
                    {
                        int? dskDir = (int?)shortCuts.GetState( PList.Key + "_direction" );
                        dsk3TbarLoc = PList.Value;
                        double tbarPosAfterBackgroundTBarRelease = TheSwitcherPaneData.OutSimInpData.DSK3TBarPosition;

                        if ( ( TheSwitcherPaneData.OutSimInpData.ShouldDskInRossModeAndNOTInTransitionWithBackgroundTBarValuesBeReversed( PList.Key ) || handlingTBarAtTopButFromBottom ) && dsk3TbarLoc > tbarPosAfterBackgroundTBarRelease )
                        {
                            var dsk3ReverseDirectionloc = 1.0 - dsk3TbarLoc;
                            if ( dsk3ReverseDirectionloc >= tbarPosAfterBackgroundTBarRelease )
                            {
                                continue;
                            }
                            else if ( dsk3ReverseDirectionloc == 0 )
                            {
                                GrabTbar( new List<string>() { "dsk3" } );
                            }

                            dsk3TbarLoc = dsk3ReverseDirectionloc;
                        }

                        TheSwitcherPaneData.OutSimInpData.DSK3TBarPosition = dsk3TbarLoc;
                        TheSwitcherPaneData.OutSimInpData.DSK3TBarSpeed = 0;
                        TheSwitcherPaneData.OutSimInpData.DSK3TBarBarrier = -1;
                        TheSwitcherPaneData.OutSimInpData.DSK3TBarSmooth = 0;

                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex( 3, -1 );
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex( 3, 1000 );


                        CheckIfCSManHandlingTBar( PList.Value );
                    }
                }
                else if ( PList.Key.Equals( TheSwitcherPaneData.DSK4_DSK_ShortCutName ) )
                {
                    // Same logic as DSK1 for DSK4, with animation index 4.
                    if ( DSK4TBarUpdateWithTransition == 0 )
                    {
                        int? dskDir = (int?)shortCuts.GetState( PList.Key + "_direction" );
                        dsk4TbarLoc = PList.Value;
                        double tbarPosAfterBackgroundTBarRelease = TheSwitcherPaneData.OutSimInpData.DSK4TBarPosition;

                        if ( ( TheSwitcherPaneData.OutSimInpData.ShouldDskInRossModeAndNOTInTransitionWithBackgroundTBarValuesBeReversed( PList.Key ) || handlingTBarAtTopButFromBottom ) && dsk4TbarLoc > tbarPosAfterBackgroundTBarRelease )
                        {
                            var dsk4ReverseDirectionloc = 1.0 - dsk4TbarLoc;
                            if ( dsk4ReverseDirectionloc >= tbarPosAfterBackgroundTBarRelease )
                            {
                                continue;
                            }
                            else if ( dsk4ReverseDirectionloc == 0 )
                            {
                                GrabTbar( new List<string>() { "dsk4" } );
                            }

                            dsk4TbarLoc = dsk4ReverseDirectionloc;
                        }

                        TheSwitcherPaneData.OutSimInpData.DSK4TBarPosition = dsk4TbarLoc;
                        TheSwitcherPaneData.OutSimInpData.DSK4TBarSpeed = 0;
                        TheSwitcherPaneData.OutSimInpData.DSK4TBarBarrier = -1;
                        TheSwitcherPaneData.OutSimInpData.DSK4TBarSmooth = 0;

                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex( 4, -1 );
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex( 4, 1000 );

                        CheckIfCSManHandlingTBar( PList.Value );
                    }
                }
                else if ( PList.Key.Equals( TheSwitcherPaneData.FTB_DSK_ShortCutName ) )
                {
                    // FTB has no transition gate and no reversal. The lambda is invoked
                    // immediately, so the position and zero speed are written in place before the
                    // check below.
                    new Action( () =>
                    {
                        TheSwitcherPaneData.OutSimInpData.FTBTBarPosition = PList.Value;
                        TheSwitcherPaneData.OutSimInpData.FTBTBarSpeed = 0;
                    } )();

                    // Runs for every FTB pair, using the same raw value that was just written.
                    CheckIfCSManHandlingTBar( PList.Value );
                }
            }

            // Closes the bracket opened by BeginChanges once all pairs have been processed,
            // including any that were skipped.
            SwitcherOutXmlMsg.FinishChanges();
        }
        #endregion M and VM

    }
}
