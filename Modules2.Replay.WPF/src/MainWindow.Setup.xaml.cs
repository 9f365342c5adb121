using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Video;
using Framework.UI.Video.WebServer;
using Modules2.Replay.WPF.Workspaces;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The window's set-up: spreadsheets, dashboard, workspaces, tags, bookmarks, web page
    /// states, and the handlers that keep them in step with the model.
    /// </summary>
    public partial class MainWindow
    {
        private const string WindowCategory = "replay_window";

        private void NotifyPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>The distinct words of a search text (split at white space).</summary>
        private static List<string> GetSearchWords(string text)
        {
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        }

        /// <summary>A clip matches the search when each word is in its id or one of its angle names.</summary>
        private bool ClipMatchesFilter(Clip clip)
        {
            if (!IsFiltering || clip == null) return true;
            string id = clip.ID.ToString(CultureInfo.InvariantCulture);
            return m_FilterTextWords.All(word => id.Contains(word)
                || clip.Aliases.Any(alias => alias != null && alias.ToLowerInvariant().Contains(word)));
        }

        private void OnAppOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AutoAdvanceTags": AutoAdvanceTags = m_Cereal.AutoAdvanceTags; break;
                case "IsTagsExpanded": IsTagsExpanded = m_Cereal.IsTagsExpanded; break;
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            AttachFileListAndConfigureSdiOutputs();
            UpdateMacroStateIndicator();
            UpdatePreviewMonitors(true, true);
        }

        #region Headphones
        /// <summary>The headphone level (dB) saved in the session; it is saved again at exit.</summary>
        private void SetupHeadPhonesVolume()
        {
            SessionHandler sh = SessionHandler.GetSessionHandler();
            double volume;
            if (!double.TryParse(sh.GetAttribute("headphone_volume", WindowCategory), NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                volume = DB_DEFAULT;
            HeadPhoneVolume = volume;
            sh.SaveForExit += (s, e) => sh.SetAttribute("headphone_volume", HeadPhoneVolume.ToString(CultureInfo.InvariantCulture), WindowCategory, true);
        }

        private void SetExtOutAudioLevels()
        {
            AudioMixer mixer = m_controller_main != null ? m_controller_main.GetAudioMixer() : null;
            if (mixer != null)
                mixer.SetHeadphoneVolume(HeadPhoneVolume);
        }
        #endregion Headphones

        #region Timecode
        /// <summary>One timecode input config per recorded input, over the timecode inputs record.</summary>
        private void SetupTimecodeInputConfigs()
        {
            Framework.UI.Video.Timecode.Configuration inputs = new Framework.UI.Video.Timecode.Configuration("Timecode.Input.configuration");
            using (var change = new RootViewModel.ChangeBlock(inputs))
            {
                do
                {
                    while (inputs.Inputs.Count < m_recorded_inputs_count)
                        inputs.AddDefaultItemToList("Inputs", null);
                } while (!inputs.Owner.ChangedAndSync(change));
            }
            for (int i = 0; i < m_recorded_inputs_count; i++)
                m_TimecodeInputConfigList.Add(new TimecodeInputConfig(i, inputs.Inputs[i], m_ProductionClockModel));
        }

        /// <summary>The production clock choice, shown only when embedded timecode is used.</summary>
        private void InitTimecodeConfig()
        {
            if (m_ProductionClockModel == null)
            {
                ProductionClockCombo.Visibility = Visibility.Collapsed;
                TimecodeReference.Visibility = Visibility.Collapsed;
                return;
            }
            ProductionClockCombo.ItemsSource = m_ProductionClockModel.SourceDescriptions;
            ProductionClockCombo.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
                new Binding("ClockType") { Source = m_ProductionClockModel, Mode = BindingMode.TwoWay });
        }
        #endregion Timecode

        #region Spreadsheets
        /// <summary>
        /// One clip grid and one playlist grid per output, each on a tab. Clip columns: ID, In,
        /// Out, Duration, then one per camera; playlist columns: ID, Name, In, Out.
        /// </summary>
        private void InitSpreadsheets()
        {
            int outputs = m_main_model.NumOutputs;
            m_clip_spreadsheets = new ReplayDataGrid[outputs];
            m_playlist_spreadsheets = new ReplayDataGrid[outputs];
            m_clip_grid_selections = new ClipGridSelection[outputs];
            m_playlist_grid_selections = new PlaylistGridSelection[outputs];
            for (int i = 0; i < outputs; i++)
            {
                ReplayDataGrid clips = NewGrid();
                clips.Columns.Add(TextColumn("ID", "ID"));
                clips.Columns.Add(TextColumn("In", "[InTC]"));
                clips.Columns.Add(TextColumn("Out", "[OutTC]"));
                clips.Columns.Add(TextColumn("Duration", "[Duration]"));
                for (int c = 0; c < m_num_camera_columns; c++)
                    clips.Columns.Add(TextColumn(string.Format(CultureInfo.InvariantCulture, "Cam {0}", c + 1), string.Format(CultureInfo.InvariantCulture, "Aliases[{0}]", c)));
                clips.ItemsSource = m_main_model.Output(i).Clips;
                AttachClipDrag(clips);
                m_clip_spreadsheets[i] = clips;
                m_clip_grid_selections[i].m_empty = true;
                ClipsTabs.Items.Add(new TabItem { Header = OutputName(i), Content = clips });

                ReplayDataGrid playlist = NewGrid();
                playlist.Columns.Add(TextColumn("ID", "ID"));
                playlist.Columns.Add(TextColumn("Name", "Alias"));
                playlist.Columns.Add(TextColumn("In", "InTC"));
                playlist.Columns.Add(TextColumn("Out", "OutTC"));
                m_playlist_spreadsheets[i] = playlist;
                m_playlist_grid_selections[i].m_empty = true;
                PlaylistTabs.Items.Add(new TabItem { Content = playlist });
            }
            ClipsTabs.SelectedIndex = PlaylistTabs.SelectedIndex = m_main_model.ActiveOutput;
        }

        /// <summary>
        /// Dragging a clip's In, Out or Duration cell sideways moves that value a frame per pixel
        /// (AdjustClipValue; the negative percentage marks a drag by frames, not to a position).
        /// </summary>
        private void AttachClipDrag(ReplayDataGrid grid)
        {
            Clip clip = null;
            int column = -1;
            double last_x = 0;
            grid.PreviewMouseLeftButtonDown += (s, e) =>
            {
                DataGridCell cell = WpfUtilities.FindVisualParent<DataGridCell>(e.OriginalSource as DependencyObject);
                column = cell != null ? cell.Column.DisplayIndex : -1;
                clip = column >= 1 && column <= 3 ? cell.DataContext as Clip : null;
                last_x = e.GetPosition(grid).X;
            };
            grid.PreviewMouseMove += (s, e) =>
            {
                if (clip == null || e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                    return;
                double x = e.GetPosition(grid).X;
                if (Math.Abs(x - last_x) < 1)
                    return;
                if (!grid.IsMouseCaptured)
                    grid.CaptureMouse();
                AdjustClipValue(clip, column, x - last_x, Math.Round(x - last_x), -1);
                last_x = x;
                e.Handled = true;
            };
            grid.PreviewMouseLeftButtonUp += (s, e) =>
            {
                clip = null;
                grid.ReleaseMouseCapture();
            };
        }

        private static ReplayDataGrid NewGrid()
        {
            return new ReplayDataGrid { AutoGenerateColumns = false, SelectionUnit = DataGridSelectionUnit.CellOrRowHeader, CanUserAddRows = false };
        }

        private static DataGridTextColumn TextColumn(string header, string path)
        {
            return new DataGridTextColumn { Header = header, Binding = new Binding(path) { Mode = BindingMode.OneWay } };
        }

        private static string OutputName(int output)
        {
            return ((char)('A' + output)).ToString();
        }

        /// <summary>
        /// The clip grids show only the clips matching the search while filtering; the active
        /// output's search tab is checked while a search is on.
        /// </summary>
        private void UpdateSearchTabBinding()
        {
            foreach (ReplayDataGrid grid in m_clip_spreadsheets)
                grid.Items.Filter = item => ClipMatchesFilter(item as Clip);
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != "FilterText" && e.PropertyName != "IsFiltering") return;
                for (int i = 0; i < m_clip_spreadsheets.Length; i++)
                {
                    m_IsSearchTabChecked[i] = IsFiltering && i == m_main_model.ActiveOutput;
                    m_clip_spreadsheets[i].Items.Refresh();
                }
            };
        }

        /// <summary>Each playlist tab shows the name of the playlist its output has now.</summary>
        private void UpdatePlaylistNameDataBinding()
        {
            for (int i = 0; i < m_playlist_spreadsheets.Length; i++)
            {
                OutputModel output = m_main_model.Output(i);
                TabItem tab = (TabItem)PlaylistTabs.Items[i];
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Playlist.Name") { Source = output });
                m_playlist_spreadsheets[i].ItemsSource = output.Playlist;
            }
        }

        private void RefreshDeferredPlaybackItem()
        {
            if (m_DeferredPlaybackItemForRefresh == null) return;
            m_DeferredPlaybackItemForRefresh = null;
            m_clip_spreadsheets[m_main_model.ActiveOutput].Items.Refresh();
            PlaybackController playa = m_controller_main.GetActivePlaya();
            if (playa != null)
                playa.RefreshProject();
        }

        private void OnClipAdded(object sender, ClipsAddedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                int active = m_main_model.ActiveOutput;
                m_clip_spreadsheets[active].SelectAndFocusRows(e.ClipsAdded);
                m_clip_grid_selections[active].m_clip = e.ClipsAdded[0];
                m_clip_grid_selections[active].m_col = 0;
                m_clip_grid_selections[active].m_empty = false;
            }));
        }

        private void OnPlaylistItemAdded(object sender, PlaylistAddedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                int active = m_main_model.ActiveOutput;
                m_playlist_spreadsheets[active].SelectAndFocusRows(e.PlaylistItemAdded);
                m_playlist_grid_selections[active].m_item = e.PlaylistItemAdded[0];
                m_playlist_grid_selections[active].m_col = 0;
                m_playlist_grid_selections[active].m_empty = false;
            }));
        }
        #endregion Spreadsheets

        #region Dashboard
        /// <summary>
        /// The output previews with their heads-up displays (one per output, named by letter), each
        /// output's overlay (DSK) preview and the input previews (one per recorded input) with their
        /// preview handler; the angle previews shortcut.
        /// </summary>
        private void InitDashboard()
        {
            for (int i = 0; i < m_main_model.NumOutputs; i++)
            {
                m_OutputPreviewModels[i] = new PreviewWindowModel { Name = OutputName(i) };
                OutputVideoPreview preview = new OutputVideoPreview { OutputNumber = i, Model = m_OutputPreviewModels[i] };
                preview.Models.Main = m_main_model;
                preview.Models.Output = m_main_model.Output(i);
                preview.Models.Hud = m_main_model.Output(i).HUD;
                m_PlaybackPreviewWindows.Add(preview);
                m_PreviewHandler.Add(preview);
                OutputPreviewsPanel.Children.Add(preview);
            }
            UpdateOutputTallies();
            m_DSKPreviewModels = new PreviewWindowModel[m_main_model.NumOutputs];
            for (int i = 0; i < m_main_model.NumOutputs; i++)
            {
                m_DSKPreviewModels[i] = new PreviewWindowModel { Name = "DSK " + OutputName(i) };
                DSKInputVideoPreview preview = new DSKInputVideoPreview { Model = m_DSKPreviewModels[i] };
                m_DSKPreviewWindows.Add(preview);
                m_PreviewHandler.Add(preview);
                OutputPreviewsPanel.Children.Add(preview);
            }
            for (int i = 0; i < m_recorded_inputs_count; i++)
            {
                m_InputPreviewModels[i] = new PreviewWindowModel { Name = string.Format(CultureInfo.InvariantCulture, "Cam {0}", i + 1) };
                InputVideoPreview preview = new InputVideoPreview(m_InputPreviewModels[i]);
                m_PreviewHandler.Add(preview);
                AnglePreviewsPanel.Children.Add(preview);
            }
            Shortcuts.GetShortcuts().AttachToShortcut("show_angle_preview", OnShowAnglePreviewTriggered);
        }

        private void OnShowAnglePreviewClick(object sender, RoutedEventArgs e)
        {
            ShowAnglePreviews();
        }

        /// <summary>The input (angle) previews show while the menu item is checked.</summary>
        private void ShowAnglePreviews()
        {
            AnglePreviewsPanel.Visibility = ShowAnglePreview.IsChecked ? Visibility.Visible : Visibility.Collapsed;
            UpdatePreviewMonitors(true, false);
        }

        /// <summary>Each output preview's tally, as the preview sets it (the TallyOutputs option decides).</summary>
        private void UpdateOutputTallies()
        {
            foreach (OutputVideoPreview preview in m_PlaybackPreviewWindows)
                preview.UpdateTally(preview.Models.Output);
        }

        private void PushToProgramComplete(object sender, PushToProgramDoneEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateOutputTallies();
                UpdatePlaylistNameDataBinding();
                AddTallyStatesToWebPage();
            }));
        }

        private void PropertyChanged_MainModel(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ActiveOutput") return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ClipsTabs.SelectedIndex = PlaylistTabs.SelectedIndex = m_main_model.ActiveOutput;
                m_LastActiveClipsTab = m_main_model.ActiveOutput;
            }));
        }

        private void PropertyChanged_Output(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OnProgram":
                case "OnPreview":
                case "TallyFlags":
                    Dispatcher.BeginInvoke(new Action(() => { UpdateOutputTallies(); AddTallyStatesToWebPage(); }));
                    break;
                case "Playlist":
                    Dispatcher.BeginInvoke(new Action(UpdatePlaylistNameDataBinding));
                    break;
            }
        }

        /// <summary>An output's overlay (DSK) preview shows on air (tally 1) while its fader is on or fading on.</summary>
        private void PropertyChanged_DSKFader(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "State") return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                for (int i = 0; i < m_main_model.NumOutputs; i++)
                {
                    FaderData fader = m_main_model.GetOverlays().GetDSKOnOutput(i).Fader;
                    if (fader == sender)
                        m_DSKPreviewModels[i].LiveOn = fader.State == FaderState.On || fader.State == FaderState.FadingOn ? 1 : -1;
                }
            }));
        }
        #endregion Dashboard

        #region Workspaces
        /// <summary>
        /// The workspaces each screen can show: the outputs, and the inputs (clip angles). Every
        /// VGA screen starts on the outputs, the case display on the inputs.
        /// </summary>
        private void InitWorkspaces()
        {
            m_InputWorkspaces.Add(new WorkspaceBase("Inputs", m_InputPreviewModels, true));
            for (int i = 0; i < m_VgaScreenList.Count; i++)
            {
                m_VgaWorkspacesDictionary[i] = new List<WorkspaceBase>
                {
                    new WorkspaceBase("Outputs", m_OutputPreviewModels, false),
                    new WorkspaceBase("Inputs", m_InputPreviewModels, true),
                };
                m_VgaScreenList[i].Workspace = m_VgaWorkspacesDictionary[i][0];
            }
            if (m_CaseScreen != null)
            {
                m_CaseDisplayWorkspaces.Add(new WorkspaceBase("Inputs", m_InputPreviewModels, true));
                m_CaseScreen.Workspace = m_CaseDisplayWorkspaces[0];
            }
        }

        /// <summary>Under Workspaces, one menu per multiview screen listing its workspaces (the shown one checked).</summary>
        private void InitWorkspacesMenu()
        {
            for (int i = 0; i < m_VgaScreenList.Count; i++)
            {
                VGAScreen screen = m_VgaScreenList[i];
                MenuItem screen_menu = new MenuItem { Header = string.Format(CultureInfo.InvariantCulture, "Multiview {0}", i + 1) };
                List<MenuItem> items = new List<MenuItem>();
                foreach (WorkspaceBase workspace in m_VgaWorkspacesDictionary[i])
                {
                    MenuItem item = new MenuItem { Header = workspace.Title, IsCheckable = true, IsChecked = screen.Workspace == workspace };
                    WorkspaceBase shown = workspace;
                    item.Click += (s, e) =>
                    {
                        screen.Workspace = shown;
                        foreach (MenuItem other in items)
                            other.IsChecked = other == s;
                        UpdatePreviewMonitors(true, false);
                    };
                    items.Add(item);
                    screen_menu.Items.Add(item);
                }
                m_VgaWorkspacesMenuDictionary[i] = items;
                m_VgaWorkspacesMenuList.Add(screen_menu);
                WorkspacesMenu.Items.Add(screen_menu);
            }
            WorkspacesMenu.IsEnabled = m_VgaScreenList.Count > 0;
        }

        /// <summary>The previews are placed anew once a display change is over.</summary>
        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            if (m_lockMonitorResolutionChanged) return;
            m_lockMonitorResolutionChanged = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdatePreviewMonitors(true, true);
                m_lockMonitorResolutionChanged = false;
            }));
        }

        /// <summary>
        /// Developer mode: a 1600 x 1050 window with a border; otherwise the window fills the
        /// screen without one.
        /// </summary>
        private void SetWindowMode(bool dev_mode)
        {
            if (dev_mode)
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                ResizeMode = ResizeMode.CanResize;
                WindowState = WindowState.Normal;
                Width = DEVMODE_WIDTH + DEVMODE_WINDOWBORDER_WIDTH;
                Height = DEVMODE_HEIGHT + DEVMOVE_WINDOWBORDER_HEIGHT;
            }
            else
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Maximized;
            }
        }
        #endregion Workspaces

        /// <summary>
        /// Playlist items can take a transition when the feature is on: cut, fade and the
        /// configured transition file.
        /// </summary>
        private void InitTransitionPerPlayListItem()
        {
            if (!Support_PLTransition)
            {
                m_PlaylistTransition.Visibility = Visibility.Collapsed;
                return;
            }
            m_PresetList.Add(new Onyx_TransitionPreset { IsCut = true });
            m_PresetList.Add(new Onyx_TransitionPreset { IsFade = true });
            string transition = Application.Current.Properties["transition"] as string;
            if (!string.IsNullOrEmpty(transition))
                m_PresetList.Add(new Onyx_TransitionPreset { Path = transition });
            m_PlaylistTransition.ItemsSource = m_PresetList;
        }

        #region Tags
        /// <summary>The tags saved in the session ("tags": count, tag0...) become the current tags.</summary>
        private void SetTagsHighlighting()
        {
            SessionHandler sh = SessionHandler.GetSessionHandler();
            Tags tags = new Tags();
            int count;
            int.TryParse(sh.GetAttribute("count", "tags"), out count);
            for (int i = 0; i < count; i++)
                tags.Add(sh.GetAttribute("tag" + i, "tags"));
            CurrentTag = tags;
        }

        private void RefreshActiveTagsUI()
        {
            if (TagsList == null) return;
            TagsList.ItemsSource = m_current_tag;
            TagsList.Visibility = m_current_tag != null && m_current_tag.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion Tags

        /// <summary>
        /// Bookmarks: "bookmark_set" (value: the bookmark number) keeps the active output's
        /// current timecode (live: the recording's live point, as its heads-up view shows),
        /// "bookmark_goto" cues the active output at a kept one. They are kept in the session.
        /// </summary>
        private void SetUpBookMarks()
        {
            Shortcuts.GetShortcuts().AttachToShortcut("bookmark_set", (s, e) =>
            {
                OutputModel output = m_main_model.Output(m_main_model.ActiveOutput);
                double seconds = output.ActiveMode == OutputModel.Mode.eLive ? m_main_model.TotalSecondsRecorded : output.HUD.CurrentItemTimecode;
                string timecode = TimeCodeUtilities.ConvertSecondsToString(seconds, output.HUD.CurrentItemFrameRate);
                SessionHandler.GetSessionHandler().SetAttribute(BookmarkName(e), timecode, "bookmarks", true);
            });
            Shortcuts.GetShortcuts().AttachToShortcut("bookmark_goto", (s, e) =>
            {
                string timecode = SessionHandler.GetSessionHandler().GetAttribute(BookmarkName(e), "bookmarks");
                if (!string.IsNullOrEmpty(timecode))
                    Dispatcher.BeginInvoke(new Action(() => { GoToTimeCode(timecode, -1); m_controller_main.GetActivePlaya().Recue(true); }));
            });
        }

        private static string BookmarkName(ShortcutEventArgs e)
        {
            return "bookmark" + Convert.ToString(e.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The case display's colour levels saved in the session ("case_display": brightness,
        /// contrast), set on the display.
        /// </summary>
        private void SetUpCaseDisplayProcamps()
        {
            if (m_CaseScreen == null) return;
            Display display = DisplayManager.AttachedDisplays.FirstOrDefault(d => d.IsCaseDisplay());
            if (display == null) return;
            SessionHandler sh = SessionHandler.GetSessionHandler();
            double brightness, contrast;
            if (!double.TryParse(sh.GetAttribute("brightness", "case_display"), NumberStyles.Float, CultureInfo.InvariantCulture, out brightness))
                brightness = 0.0;
            if (!double.TryParse(sh.GetAttribute("contrast", "case_display"), NumberStyles.Float, CultureInfo.InvariantCulture, out contrast))
                contrast = 1.0;
            m_displayController[1] = new ComputerDisplayController(display.DeviceName);
            m_displayController[1].SetProcamp(brightness, contrast);
        }

        #region Web page
        /// <summary>
        /// The web page's shortcut states: the full list now, then each change (queued by
        /// OnUpdateStateWebPage) as its own page and in the shortcut states record.
        /// </summary>
        private void AddShortcutStatesToWebPage()
        {
            m_shortcut_pgDic.UpdatePage("shortcut_states", Shortcuts.GetShortcuts().GetShortcutStatesInfo().ToString());
            Thread thread = new Thread(() =>
            {
                foreach (FeedbackEventArgs state in _ShortcutStatesFc4Queue.GetConsumingEnumerable())
                    ProcessUpdateStateWebPage(state);
            });
            thread.Name = "Modules2.Replay.UpdatePageProcessor";
            thread.IsBackground = true;
            thread.Start();
        }

        private void OnUpdateStateWebPage(object sender, FeedbackEventArgs e)
        {
            _ShortcutStatesFc4Queue.Add(e);
        }

        private void ProcessUpdateStateWebPage(FeedbackEventArgs state)
        {
            m_shortcut_pgDic.UpdatePage("state." + state.ShortcutName, ShortcutsServer.GenerateShortcutStateTag(state));
            lock (_ShortcutStatesFc4Lock)
            {
                using (var change = new RootViewModel.ChangeBlock(_shortcutStateConfiguration))
                {
                    do
                    {
                        ShortcutEntry entry = _shortcutStateConfiguration.Entries.FirstOrDefault(x => x != null && x.Name == state.ShortcutName);
                        if (entry == null)
                        {
                            _shortcutStateConfiguration.AddDefaultItemToList("Entries", null);
                            entry = _shortcutStateConfiguration.Entries.Last();
                        }
                        entry.Name = state.ShortcutName;
                        entry.Sender = state.SenderName ?? "null";
                        entry.Type = state.Value == null ? "" : state.Value.GetType().ToString();
                        entry.Value = state.Value == null ? "" : state.Value.ToString();
                    } while (!_shortcutStateConfiguration.Owner.ChangedAndSync(change));
                }
            }
        }

        /// <summary>The web page's tally: each output's program and preview state.</summary>
        private void AddTallyStatesToWebPage()
        {
            m_tally_states_xml = new XElement("Data", Enumerable.Range(0, m_main_model.NumOutputs).Select(i => new XElement("output",
                new XAttribute("index", i), new XAttribute("name", OutputName(i)),
                new XAttribute("program", m_main_model.Output(i).OnProgram), new XAttribute("preview", m_main_model.Output(i).OnPreview))));
            m_shortcut_pgDic.UpdatePage(PageDictionary.TALLY, m_tally_states_xml.ToString());
        }
        #endregion Web page

        private void OnMacrosStateChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(UpdateMacroStateIndicator));
        }
    }
}
