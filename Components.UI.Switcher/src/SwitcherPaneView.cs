/*
 * Connects a switcher pane's WPF controls to its view model and to the shortcut system. The
 * Initialized handler hooks the bank toggles, the previz send and get buttons, the Transition and
 * Take buttons and the T-bar input handlers, then sets the bank layout from the page count. The
 * Loaded handler runs the pane setup, can load a session, and looks up the crosspoint pane.
 * ConnectViewToViewModel stores the view model that most handlers read, then binds the preset
 * dock, composition events, rows, background and DSK controls, and row options. Many button
 * actions fire named shortcuts through m_ShortCuts, and flags stop the Initialized and Loaded
 * handlers from running twice.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls.PresetDock;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using FrameWork.Versions.Base.CLR;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Models;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Interaction logic for SwitcherPane.xaml
    /// </summary>
    public sealed partial class SwitcherPaneView
    {
        #region Event Handlers

        /// <summary>
        /// Switcher_Initialized
        /// <para>Type: Event Handler</para>
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void TheSwitcherPane_Initialized(object sender, EventArgs e)
        {
            // In design mode the handler returns early, so the designer never reads settings or
            // touches shortcuts or the Switcher.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The flag makes the body run once per instance, so none of the handlers below are
            // subscribed twice.
            if (m_Initialized)
            {
                return;
            }

            m_Initialized = true;

            Bank1 = bank1; //These must be assigned here and not in the viewmodel because the viewmodel is created before the XAML parses.
            Bank2 = bank2;
            Bank3 = bank3;

            // Only the main pane makes the bank strip visible and wires it; the page-count layout
            // at the end of this handler runs only while banks is visible.
            if (IsMain)
            {
                banks.Visibility = Visibility.Visible;

                // Each bank maps to a zero-based index: bank1 is 0, bank2 is 1 and bank3 is 2.
                // While Switcher.IgnoreBanks is set, a Checked event only updates the crosspoint
                // pane and is not sent to the switcher.
                bank1.Checked += (s, ee) =>
                {
                    if (!Switcher.IgnoreBanks)
                    {
                        Switcher.TriggerSwitcherBank(0);
                    }

                    // CpPane is looked up in the Loaded handler, so a bank checked before then
                    // skips this step.
                    if (CpPane != null)
                    {
                        CpPane.CpCurrentBank = 0;
                    }
                };

                bank2.Checked += (s, ee) =>
                {
                    if (!Switcher.IgnoreBanks)
                    {
                        Switcher.TriggerSwitcherBank(1);
                    }

                    if (CpPane != null)
                    {
                        CpPane.CpCurrentBank = 1;
                    }
                };

                bank3.Checked += (s, ee) =>
                {
                    if (!Switcher.IgnoreBanks)
                    {
                        Switcher.TriggerSwitcherBank(2);
                    }

                    if (CpPane != null)
                    {
                        CpPane.CpCurrentBank = 2;
                    }
                };

                // Marking the press handled stops the toggle button from acting on it, so clicking
                // the bank that is already checked cannot uncheck it.
                bank1.PreviewMouseLeftButtonDown += (s, ee) =>
                {
                    if (bank1.IsChecked.Value)
                    {
                        ee.Handled = true;
                    }
                };

                bank2.PreviewMouseLeftButtonDown += (s, ee) =>
                {
                    if (bank2.IsChecked.Value)
                    {
                        ee.Handled = true;
                    }
                };

                bank3.PreviewMouseLeftButtonDown += (s, ee) =>
                {
                    if (bank3.IsChecked.Value)
                    {
                        ee.Handled = true;
                    }
                };
            }

            // A non-blank crosspoint output setting sets HasCrosspoints, which later raises
            // ButtonRowHeight to 36.
            numCrosspointOutsStr = Access.Setting("/product/num_crosspoint_outputs");
            if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(numCrosspointOutsStr))
            {
                HasCrosspoints = true;
            }

            // Send fires the view model's CopyToPreGalvavik shortcut with
            // suspendShortCutProcessing set and then sets that shortcut's state to true. Nothing
            // happens until both the view model and the shortcuts exist.
            SendToPreviz.Click += (s, ee) =>
            {
                if (m_ViewModel != null && m_ShortCuts != null)
                {
                    string shortcutName = m_ViewModel.CopyToPreGalvavik;

                    m_ShortCuts.TriggerShortcut(shortcutName, new Shortcuts.ShortcutEventArgs(shortcutName, null), suspendShortCutProcessing:true);
                    m_ShortCuts.SetState(shortcutName, true);
                }
            };

            GetFromPreviz.PreviewMouseLeftButtonDown += (s, ee) =>
            {
            };

            // Get fires the LoadFromPreGalvavik shortcut in the same way, but it does not set a
            // shortcut state afterwards.
            GetFromPreviz.Click += (s, ee) =>
            {
                if (m_ViewModel != null && m_ShortCuts != null)
                {
                    string shortcutName = m_ViewModel.LoadFromPreGalvavik;

                    m_ShortCuts.TriggerShortcut(shortcutName, new Shortcuts.ShortcutEventArgs(shortcutName, null), suspendShortCutProcessing:true);
                }
            };

            // Holding either Shift key picks the pane data's FTBAutoReverse shortcut instead of
            // FTBAuto. Ctrl with Transition or Take, and the background toggle's FTBPressed event,
            // both run this action.
            FTBAction = () =>
            {
                if (m_ViewModel != null && m_ShortCuts != null)
                {
                    bool reversed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                    m_ShortCuts.TriggerShortcut(reversed ? m_ViewModel.TheSwitcherPaneData.FTBAutoReverse : m_ViewModel.TheSwitcherPaneData.FTBAuto);
                }
            };

            // The T-bar uses preview (tunnelling) events, so these handlers see mouse and key
            // input before the T-bar control handles it itself.
            Main_TBar.PreviewMouseUp += Tbar_MouseUp;
            Main_TBar.PreviewMouseDown += Tbar_MouseDown;
            Main_TBar.GotMouseCapture += Tbar_GotMouseCapture;
            Main_TBar.PreviewMouseLeftButtonDown += Main_TBar_MouseLeftButtonDown;
            Main_TBar.PreviewMouseLeftButtonUp += Main_TBar_MouseLeftButtonUp;
            Main_TBar.PreviewMouseRightButtonUp += Main_TBar_MouseRightButtonUp;
            // The zoom grid uses the ordinary bubbling events, so it only sees presses that inner
            // elements have not already handled.
            Zoom_Grid.MouseRightButtonDown += Zoom_Grid_MouseRightButtonDown;
            Zoom_Grid.MouseDown += Zoom_Grid_MouseDown;
            Main_TBar.LostMouseCapture += Tbar_LostMouseCapture;
            Main_TBar.PreviewKeyDown += Tbar_PreviewKeyDown;
            Main_TBar.PreviewKeyUp += Tbar_PreviewKeyUp;
            Main_TBar.PreviewMouseDoubleClick += Tbar_PreviewMouseDoubleClick;
            Main_TBar.PreviewMouseMove += Tbar_PreviewMouseMove;


            // When m_ShortCuts is not set yet, this pass skips the lighting state subscription.
            if (m_ShortCuts != null)
            {
                m_ShortCuts.AttachToStateChange("virtualinputs_delegate", HandleLightingForDelegateChanged);
            }

            // Ctrl takes precedence and runs FTBAction. Otherwise the shortcut name is
            // ShortcutPrefix plus "_auto", or plus "_reversed_auto" when Shift is held, and the
            // Alt state travels as the event Value. For example, with prefix P and Shift plus Alt
            // held, P_reversed_auto fires with Value true. m_ShortCuts must be set by the time the
            // button is used.
            _autoAction = () =>
                      {
                          bool reversed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                          Boolean altDown = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

                          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                          {
                              FTBAction();
                          }
                          else
                          {
                              m_ShortCuts.TriggerShortcut((reversed ? ShortcutPrefix + "_reversed_auto" : ShortcutPrefix + "_auto"), new Shortcuts.ShortcutEventArgs { SenderName = "ui.switcher", Value = altDown });
                          }


                      };

            // Running on the press and marking it handled keeps the button from going on to raise
            // Click for that mouse press. Click below then covers keyboard and other non-mouse
            // activation, so each activation runs the action once.
            Transition.PreviewMouseLeftButtonDown += (o, ee) =>
                                                     {
                                                         _autoAction();
                                                         ee.Handled = true;
                                                     };

            Transition.Click += (o, ee) => { _autoAction(); };


            // Ctrl again diverts to FTBAction. Otherwise ShortcutPrefix plus "_take" fires with
            // Preview processing, and BkgdHasTaken is then called.
            _takeAction = () =>
                      {
                          if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                          {
                              FTBAction();
                          }
                          else
                          {
                              m_ShortCuts.TriggerShortcut(ShortcutPrefix + "_take", new Shortcuts.ShortcutEventArgs { SenderName = "ui.switcher" }, Shortcuts.ShortcutProcessing.Preview);
                              BkgdHasTaken();
                          }
                      };

            // This uses the same pattern as Transition: a mouse press acts immediately and is
            // marked handled, so the Click handler below serves other forms of activation.
            Take.PreviewMouseLeftButtonDown += (o, ee) =>
                                                     {

                                                         _takeAction();

                                                         ee.Handled = true;
                                                     };

            Take.Click += (o, ee) => { _takeAction(); ee.Handled = true; };

            // RowOptionBindings copies ButtonRowHeight onto each row control.
            if (HasCrosspoints)
            {
                ButtonRowHeight = 36;
            }

            // The page count sets the bank layout. With 1 page the strip is collapsed and the top
            // spacer is set to zero height. With 2 pages bank3 is Hidden, so it keeps its layout
            // space but is not shown. With 3 or 4 pages all three banks are shown. Any other count
            // leaves the layout as the XAML set it.
            if (banks.Visibility == Visibility.Visible)
            {
                if (Switcher.NumberOfPages == 1)
                {
                    banks.Visibility = Visibility.Collapsed;
                    TopSpacer.Height = new GridLength(0.0);
                    
                }
                else if (Switcher.NumberOfPages == 2)
                {
                    BanksRow.Height = new GridLength(BankRowHeight);
                    bank1.Visibility = Visibility.Visible;
                    bank2.Visibility = Visibility.Visible;
                    bank3.Visibility = Visibility.Hidden;
                }

                else if (Switcher.NumberOfPages == 3)
                {
                    BanksRow.Height = new GridLength(BankRowHeight);
                    bank1.Visibility = Visibility.Visible;
                    bank2.Visibility = Visibility.Visible;
                    bank3.Visibility = Visibility.Visible;
                }

                else if (Switcher.NumberOfPages == 4)
                {
                    BanksRow.Height = new GridLength(BankRowHeight);
                    bank1.Visibility = Visibility.Visible;
                    bank2.Visibility = Visibility.Visible;
                    bank3.Visibility = Visibility.Visible;
                }

            }
        }

        /// <summary>
        /// RowOptionsBaseSetup
        /// <para>Type: Method</para>
        /// </summary>
        private void RowOptionBindings()
        {
            // Each of the first m_NumRows row controls gets the shared row height and is placed in
            // grid column 1, so m_RowControls must hold at least m_NumRows entries.
            for (int i = 0; i < m_NumRows; i++)
            {
                m_RowControls[i].Height = ButtonRowHeight;
                Grid.SetColumn(m_RowControls[i], 1);
            }

            // The column's width limits are bound to the first row control's MaxWidth and
            // MinWidth, so later changes to that control resize the whole column.
            if (m_RowControls.Count > 0)
            {
                Binding b1 = new Binding("MaxWidth");
                b1.Source = m_RowControls[0];
                RowsColumn.SetBinding(ColumnDefinition.MaxWidthProperty, b1);

                Binding b2 = new Binding("MinWidth");
                b2.Source = m_RowControls[0];
                RowsColumn.SetBinding(ColumnDefinition.MinWidthProperty, b2);
            }

            // On the main pane, index 0 is labelled with the localized PgmAllCaps string and every
            // later index with PrevAllCaps. Other panes use letters counted from 'A', so index 0
            // becomes "A" and index 2 becomes "C".
            for (int i = 0; i < AllRowOptions.Count(); i++)
            {
                AllRowOptions[i].RowLabel = IsMain ? ( i==0 ? 
                    LocalizedString.GetStringResource("PgmAllCaps") : 
                    LocalizedString.GetStringResource("PrevAllCaps")) : new String((Char)('A' + i), 1);
            }

        }

        /// <summary>
        /// AttachToShortcuts
        /// <para>Type: Method</para>
        /// </summary>
        private void AttachToShortcuts()
        {
            // Every pane follows the shift and ctrl change shortcuts. The copy shortcut names
            // differ between main and other panes but reach the same two handlers.
            m_ShortCuts.AttachToShortcut("cs_shift_changed", OnShortcutCSSHIFTChanged);
            m_ShortCuts.AttachToShortcut("cs_ctrl_changed", OnShortcutCSCTRLChanged);

            if (IsMain)
            {
                m_ShortCuts.AttachToShortcut("copy_main_to_previz", OnCopyMAME2PreGalvavik);
                m_ShortCuts.AttachToShortcut("copy_previz_to_main", OnCopyPreGalvavik2MAME);
            }
            else
            {
                m_ShortCuts.AttachToShortcut("copy_me_to_previz", OnCopyMAME2PreGalvavik);
                m_ShortCuts.AttachToShortcut("copy_previz_to_me", OnCopyPreGalvavik2MAME);
                // Only non-main panes follow me_preview_index.
                m_ShortCuts.AttachToShortcut("me_preview_index", OnMEIndexChanged);
            }
        }

        /// <summary>
        /// AttachToStates
        /// <para>Type: Method</para>
        /// <para>Usage: Lighting is handled via a state</para>
        /// </summary>
        private void AttachToStates()
        {
            m_ShortCuts.AttachToStateChange("virtualinputs_delegate", HandleLightingForDelegateChanged);
        }

        /// <summary>
        /// TheSwitcherPane_Loaded
        /// <para>Type: Event Handler</para>
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TheSwitcherPane_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (m_Loaded)
            {
                return;
            }

            m_Loaded = true;

            // Everything after this point reads the view model supplied through
            // ConnectViewToViewModel.
            if (m_ViewModel == null) { return; }

            bool TabletEdition = false;

            // A non-main pane whose ME tab has not yet been opened for the first time counts as
            // TabletEdition. Setup still runs for it, but the session load below is skipped.
            if (!IsMain && !Switcher.bMETabOpenedFirstTime)
            {
                TabletEdition = true;
            }

            SwitcherPaneViewSetup();
          
            if (!TabletEdition)
            {
                LoadSession(SwitcherViewModel.LoadSwitcherXml.FromTCStart);
            }

            Preset_Dock.DockOpenChanged += Preset_Dock_DockOpening;

            // The crosspoint pane is found by the logical name "CpPane1" under the parent window.
            // If no node has that name, CpPane stays null, and the bank handlers check for that.
            theRoot = ControlsHelper.GetParentWindow(this);
            CpPane = (CrosspointPane)LogicalTreeHelper.FindLogicalNode(theRoot, "CpPane1");
        }

        /// <summary>
        /// SwitcherPaneViewSetup
        /// <para>Type: Method</para>
        /// </summary>
        private void SwitcherPaneViewSetup()
        {
            // Setup runs once per pane, because it is only reached after the m_Loaded guard.
            Switcher.SwitcherEffectLoadedEvent += new EventHandler<SwitcherEffectLoaded>(Switcher_SwitcherEffectLoadedEvent);

            // Row foregrounds A to D are applied in order. Math.Min keeps the index inside both
            // arrays, so a pane with two row controls uses only the A and B brushes.
            Brush[] brushes = new Brush[] { GetRowAForeground(this), GetRowBForeground(this), GetRowCForeground(this), GetRowDForeground(this) };

            for (int i = 0; i < Math.Min(brushes.Count(), m_RowControls.Count()); i++)
            {
                m_RowControls[i].Foreground = brushes[i];
            }

            // The lambda reads m_ViewModel when it runs, not when it is created. It saves the
            // session as an existing preset and uses the source as the input name.
            m_DeferSaveToPresetAction = DeferredAction.Create(() => m_ViewModel.SaveSession(SwitcherViewModel.IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes) );

            Preset_Dock.Visibility = Visibility.Visible;

            Tab_Background_new.Visibility = Visibility.Visible;

            // The right-click handler on the main grid is attached for every product type except
            // kAtem2MeSuiteSoftPanel.
            if (Access.ProductType() != ProductType.kAtem2MeSuiteSoftPanel)
            {
                MainGrid.MouseRightButtonDown += OnMainGridMouseRightButtonDown;
            }
        }

        /// <summary>
        /// FinishProcessingIncXml
        /// <para>Type: Event Handler</para>
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">FinishedProcessingMsgsEventArgs</param>
        private void FinishedProcessingIncXml(object sender, FinishedProcessingMsgsEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Only outgoing processing with PreLoad set acts here. PreLoad is cleared inside a
            // BeginChanges bracket on the outgoing message, and the bracket is closed with
            // FinishChangesSilently rather than a normal finish.
            if (e.Direction == ProcessSourceChanges.xml_direction.Outgoing && m_ViewModel != null && m_ViewModel.TheSwitcherPaneData.OutSimInpData.PreLoad)
            {
                SwitcherOutXmlMsg.BeginChanges();
                m_ViewModel.TheSwitcherPaneData.OutSimInpData.PreLoad = false;
                SwitcherOutXmlMsg.FinishChangesSilently();

            }
        }

        #endregion


        /// <summary>
        /// ConnectViewToViewModel
        /// <para>Type: Method</para>
        /// </summary>
        /// <param name="svm">SwitcherViewModel</param>
        private void ConnectViewToViewModel(SwitcherViewModel svm)
        {
            // The view model is stored first because every step below, and most event handlers in
            // the pane, read m_ViewModel.
            m_ViewModel = svm;

            Preset_Dock.Model = m_ViewModel.MemPresetDockModel;
            // Each memory preset's thumbnail is refreshed with false as the dock model is
            // attached.
            m_ViewModel.MemPresetDockModel.MemPresets.ForEach(memPreset => memPreset.RefreshThumbnail(false));

            m_ViewModel.MemPresetDockModel.MemPresetLoadRequest += OnMemPresetLoad;
            m_ViewModel.MemPresetDockModel.MemPresetRequestDefault += OnMemPresetDefault;
            m_ViewModel.MemPresetDockModel.MemPresetImportFinished += MemPresetDockModel_MemPresetImportFinished;

            // Non-main panes link their look-ahead preview to the ME_PREVIEW data. The outgoing
            // side gets that data and the incoming side gets its Twin, and SetupLookAheadPreview
            // then runs on the outgoing side.
            if (!IsMain)
            {
                m_ViewModel.TheSwitcherPaneData.OutSimInpData.LookAheadPreview = Switcher.AllSimulatedInputData[eSimInpDataType.ME_PREVIEW];
                m_ViewModel.TheSwitcherPaneData.IncSimInpData.LookAheadPreview = Switcher.AllSimulatedInputData[eSimInpDataType.ME_PREVIEW].Twin;
            }

            m_ViewModel.TheSwitcherPaneData.OutSimInpData.SetupLookAheadPreview( false );

            // The composition is copied into the pane data before its three events are subscribed,
            // so the handlers belong to the same object the pane data holds.
            m_ViewModel.TheSwitcherPaneData.Composition = m_ViewModel.Composition;
            m_ViewModel.TheSwitcherPaneData.Composition.CompBinItemUpdateRequestChanged += CompBinItemUpdateRequestChanged;
            m_ViewModel.TheSwitcherPaneData.Composition.OpenCompBinChanged += OpenCompBin;
            m_ViewModel.TheSwitcherPaneData.Composition.CloseCompBinChanged += CloseCompBin;

            // The shortcut names are prefixed with the pane's SwitcherName; for example, a name X
            // attaches X_comp_preset_select.
            m_ShortCuts.AttachToShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_comp_preset_focus_select", OnShortCutCompPresetFocusSelect);
            m_ShortCuts.AttachToShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_comp_preset_select", OnShortCutCompPresetSelect);


            m_ViewModel.ConnectedToSwitcherView = true;
            m_ViewModel.ForcePresetSaveChanged += ViewModelForcePresetSaveChanged;
            m_ViewModel.NotifyViewToSave += ViewModelNotifyToSave;
            m_ViewModel.UnLoadPreset += ViewModelUnLoadPreset;
            m_ViewModel.BkgdHasTakenChanged += BkgdHasTakenChanged;

            // Rows 0 and 1 are always mapped, and rows 2 and 3 only on non-main panes. On those
            // panes both m_RowControls and ListOfSwitcherRows therefore need four entries.
            MapSwitcherRow(m_RowControls[0], m_ViewModel.ListOfSwitcherRows[0]);
            MapSwitcherRow(m_RowControls[1], m_ViewModel.ListOfSwitcherRows[1]);
            if (!IsMain)
            {
                MapSwitcherRow(m_RowControls[2], m_ViewModel.ListOfSwitcherRows[2]);
                MapSwitcherRow(m_RowControls[3], m_ViewModel.ListOfSwitcherRows[3]);
            }

            // The rows are mapped before these setup steps run, and macro logging is cleared
            // before it is prepared again.
            SourcesChangesSetup();

            BKGDSetup();
            DSKsSetup();
            RowOptionsSetup();

            TransitionDelegateMEChangedSetup();

            FXViewClearShortCutsMacroLogging();

            FXViewPrepareShortCutsMacroLogging();

        }

        /// <summary>
        /// MapSwitcherRow
        /// <para>Type: Method</para>
        /// </summary>
        /// <param name="TargetSwitcherRow">IViewSwitcherRow</param>
        /// <param name="SourceSwitcherRow">SwitcherRow</param>
        private void MapSwitcherRow(IViewSwitcherRow TargetSwitcherRow, SwitcherRow SourceSwitcherRow)
        {
            TargetSwitcherRow.ViewModelSwitcherRow = SourceSwitcherRow;
        }

        /// <summary>
        /// RowOptionsSetup
        /// <para>Type: Method</para>
        /// <para>Usage: Binds the group colour of each row</para>
        /// </summary>
        private void RowOptionsSetup()
        {
            // The check is only for a non-empty list, yet index 1 is always read, and indexes 2
            // and 3 on non-main panes. RowModels must therefore hold at least two models, or four
            // on non-main panes.
            if (m_ViewModel.TheSwitcherPaneData.RowModels.Count() > 0)
            {
                RowOptions_Control rowOptionsControl = AllRowOptions.ElementAt(0);
                RowOptionsModel model = m_ViewModel.TheSwitcherPaneData.RowModels[0];

                rowOptionsControl.Model = model;
                // PreGalvavik panes get row option models but no group colour binding; elsewhere the
                // colour follows the model one way.
                if (m_ViewModel.SwitcherPaneType != eSwitcherPaneType.PreGalvavik)
                {
                    m_RowControls[0].SetBinding(SwitcherButtonRow.GroupColorProperty, new Binding("GroupColor") { Source = model, Mode = BindingMode.OneWay });
                }

                rowOptionsControl = AllRowOptions.ElementAt(1);
                model = m_ViewModel.TheSwitcherPaneData.RowModels[1];

                rowOptionsControl.Model = model;
                if (m_ViewModel.SwitcherPaneType != eSwitcherPaneType.PreGalvavik)
                {
                    m_RowControls[1].SetBinding(SwitcherButtonRow.GroupColorProperty, new Binding("GroupColor") { Source = model, Mode = BindingMode.OneWay });
                }

                if (!IsMain)
                {
                    rowOptionsControl = AllRowOptions.ElementAt(2);
                    model = m_ViewModel.TheSwitcherPaneData.RowModels[2];

                    rowOptionsControl.Model = model;
                    if (m_ViewModel.SwitcherPaneType != eSwitcherPaneType.PreGalvavik)
                    {
                        m_RowControls[2].SetBinding(SwitcherButtonRow.GroupColorProperty, new Binding("GroupColor") { Source = model, Mode = BindingMode.OneWay });
                    }

                    rowOptionsControl = AllRowOptions.ElementAt(3);
                    model = m_ViewModel.TheSwitcherPaneData.RowModels[3];

                    rowOptionsControl.Model = model;
                    if (m_ViewModel.SwitcherPaneType != eSwitcherPaneType.PreGalvavik)
                    {
                        m_RowControls[3].SetBinding(SwitcherButtonRow.GroupColorProperty, new Binding("GroupColor") { Source = model, Mode = BindingMode.OneWay });
                    }
                }

            }
        }

        /// <summary>
        /// ResetColorGroupsToDefaults
        /// <para>Type: Method</para>
        /// </summary>
        internal void ResetColorGroupsToDefaults()
        {
            m_ViewModel.ResetColorGroupsToDefaults();
        }

        /// <summary>
        /// BKGDSetup
        /// <para>Type: Method</para>
        /// </summary>
        private void BKGDSetup()
        {

            // In simple mode a RockerDsk is created and inserted at child index 2 only if the grid
            // has none. Every call then binds it to the first DSK and returns, so the toggle
            // control path below is skipped.
            if (IsSimple)
            {
                if (gridgrid.Children.OfType<RockerDsk>().Count() == 0)
                {
                    this.RockerDsk = new RockerDsk();
                    BKGDControlSetup();
                    UpdateMode();
                    
                    gridgrid.Children.Insert(2, this.RockerDsk);
                }

                this.RockerDsk.Model = m_ViewModel.TheSwitcherPaneData.DSKs.First();
                SubscribeToBKGDEvents();

                return;
            }

            // The toggle control is built only once per grid. The main pane gives its DSK source
            // combobox to the first switcher view model, and other panes give it to every view
            // model after the first.
            if (gridgrid.Children.OfType<LiveSet_DSK_Toggle_Control>().Count() == 0)
            {
                LiveSet_BKGD_Toggle_Control = new LiveSet_DSK_Toggle_Control();
                
                if (IsMain)
                {
                    ControlsHelper.ForEach(Switcher.ListOfTheSwitcherViewModels.Take(1), SwitViewModel =>
                    {
                        SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(0).DSKSourceCombobox = LiveSet_BKGD_Toggle_Control.Dsk.DSK_Source_Combobox;
                    });
                }
                else
                {
                    ControlsHelper.ForEach(Switcher.ListOfTheSwitcherViewModels.Skip(1), SwitViewModel =>
                    {
                        SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(0).DSKSourceCombobox = LiveSet_BKGD_Toggle_Control.Dsk.DSK_Source_Combobox;
                    });
                }

                BKGDControlSetup();
                UpdateMode();
                
                gridgrid.Children.Insert(2, LiveSet_BKGD_Toggle_Control);

                // FTBPressed is subscribed only when the control is created, so repeated calls do
                // not add further handlers.
                LiveSet_BKGD_Toggle_Control.FTBPressed += (s, e) =>
                                                          {
                                                              FTBAction();
                                                          };
            }

            if (m_ViewModel.TheSwitcherPaneData.FXMIXModel != null) // not every FX/MIX model is present, so check against null
            {
                // ModeChanged is removed from the previous model before the swap, so the handler
                // stays attached only to the current FXMIX model.
                if (LiveSet_BKGD_Toggle_Control.Model != null)
                {
                    LiveSet_BKGD_Toggle_Control.Model.ModeChanged -= ModeChanged;
                }
                LiveSet_BKGD_Toggle_Control.Model = m_ViewModel.TheSwitcherPaneData.FXMIXModel;
                LiveSet_BKGD_Toggle_Control.Model.ModeChanged += ModeChanged;
            }

            // The background DSK always takes the first DSK model, whether or not an FXMIX model
            // was present.
            LiveSet_BKGD_Toggle_Control.Dsk.Model = m_ViewModel.TheSwitcherPaneData.DSKs.First();
            SubscribeToBKGDEvents();

            if (!IsMain)
            {
                // On non-main panes, the live set model and its InfoChanged handler are replaced
                // in the same remove-then-add way.
                if (LiveSet_BKGD_Toggle_Control.LiveSet.Model != null)
                {
                    LiveSet_BKGD_Toggle_Control.LiveSet.Model.InfoChanged -= LiveSet_InfoChanged;
                }
                LiveSet_BKGD_Toggle_Control.LiveSet.Model = m_ViewModel.TheSwitcherPaneData.LiveSet.First();
                LiveSet_BKGD_Toggle_Control.LiveSet.Model.InfoChanged += LiveSet_InfoChanged;
            }

            // Once the switcher has finished loading, the DSK progress bars are refreshed at index
            // 0 from the incoming background T-bar position.
            if (Switcher.bFinishedLoading)
            {
                m_ViewModel.UpdateDSKsPrgBar(0, m_ViewModel.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl.Value);
            }
        }

        /// <summary>
        /// SubscribeToBKGDEvents
        /// <para>Type: Method</para>
        /// </summary>
        internal void SubscribeToBKGDEvents()
        {
            // This list must stay matched with UnSubscribeToBKGDEvents, which removes the same
            // four handlers.
            BackgroundDsk.Transition.Changed += Transition_Changed;
            BackgroundDsk.TBar.TakePushed += DSK_TakePushed;
            BackgroundDsk.TBar.AutoTakePushed += TBar_AutoTakePushed;
            BackgroundDsk.Positioning.Changed += Positioning_Changed;
        }

        /// <summary>
        /// UnSubscribeToBKGDEvents
        /// <para>Type: Method</para>
        /// </summary>
        internal void UnSubscribeToBKGDEvents()
        {
            BackgroundDsk.Transition.Changed -= Transition_Changed;
            BackgroundDsk.TBar.TakePushed -= DSK_TakePushed;
            BackgroundDsk.TBar.AutoTakePushed -= TBar_AutoTakePushed;
            BackgroundDsk.Positioning.Changed -= Positioning_Changed;
        }

        /// <summary>
        /// Transition_Changed
        /// <para>Type: Event Handler</para>
        /// <para>Usage: Don't defer save to preset if switching ME Tabs</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Transition_Changed(object sender, TransitionChangeEventArgs e)
        {
            // While the ME tab index is changing, transition changes do not schedule a save to the
            // preset.
            if (!SwitcherViewModel.IsMETabIndexChanging)
            {
                DeferSaveToPreset();
            }
        }

        /// <summary>
        /// TBar_AutoTakePushed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBar_AutoTakePushed(object sender, TBarEventArgs e)
        {
            // This follows the same rule as Transition_Changed: an auto take pushed during an ME
            // tab change does not schedule a save.
            if (!SwitcherViewModel.IsMETabIndexChanging)
            {
                DeferSaveToPreset();
            }
        }
    }
}
