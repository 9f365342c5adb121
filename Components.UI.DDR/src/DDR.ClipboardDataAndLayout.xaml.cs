/*
 * Part of the DDR control. It keeps a per-control countdown flag in the session and defines
 * serializable snapshot classes for clips and presets. Each snapshot copies fields out of a model
 * and writes them back into an existing model, which is how clipboard contents are carried across.
 * The control's visual tree is built in code by InitializeComponent, which wires each element's
 * events and bindings to handlers and view-model paths. InitializeComponent has to run before any
 * of the layout fields are used, because it is the only place that assigns them.
 */
#region using
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Shapes;
using Components.UI.DDR.Interfaces;
using Components.UI.DDR.Models;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Macros;
using Components.UI.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Components.UI.WindowedControls;
using Components.UI.Styles;
using Framework.UI;
using Framework.UI.Localization;
using ICommand = System.Windows.Input.ICommand;
using MenuItem = System.Windows.Controls.MenuItem;
using TimeSpan = System.TimeSpan;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
using static Components.UI.DDR.Models.RootViewModel;
#endregion

namespace Components.UI.DDR
{
    public partial class DDR : UserControl,
        IHasDeck,
        I_TabWithPresets,
        System.ComponentModel.INotifyPropertyChanged,
        IDDRSwitchedOnOffMain
    {
        #region event handles
        
        /// <summary>
        /// The explicit interface property forwards to the control's own Tag, so both views read
        /// and write the same value.
        /// </summary>
        object IDDRSwitchedOnOffMain.Tag
        {
            get => this.Tag;
            set=>this.Tag = value;
        }

        /// <summary>
        /// The session key is the control's Name in lower case plus "_is_countdown", so a control
        /// named "DDR1" stores its flag under "ddr1_is_countdown". The value is the bool's text
        /// form, "True" or "False".
        /// </summary>
        private void SaveCountdownState(object save_sender, EventArgs save_args)
        {
            SessionHandler.GetSessionHandler().SetAttribute(this.Name.ToLower() + "_is_countdown",
                TheTimeCodeDisplay.IsCountdown.ToString(),
                false);
        }

        public class NearEndPlaylistEventArgs : EventArgs
        {
            /// <summary>
            /// Being nullable, null here means no transition speed was supplied.
            /// </summary>
            public double? TransitionSpeed { get; set; }

            public NearEndPlaylistEventArgs()
            {
            }
            
        }
        #endregion

        #region IFrameBufferClipboardItem classes

        /// <summary>
        /// A plain property snapshot of one clip, marked Serializable so it can be stored apart
        /// from the live ClipModel.
        /// </summary>
        [Serializable]
        public class ClipDataObject:IFrameBufferClipboardItem
        {
            /// <summary>
            /// Leaves every property at its default, so snapshots can be created empty and filled
            /// in afterwards.
            /// </summary>
            public ClipDataObject()
            {
                
            }
            /// <summary>
            /// A null clip returns at once and leaves every property at its default. Macro names
            /// are copied only when automation is true; otherwise they stay null.
            /// </summary>
            public ClipDataObject(ClipModel clip, bool automation = false)
            {
                if (clip == null)
                {
                    return;
                }

                Id = clip.Id;
                Path = clip.Path;
                Alias = clip.Alias;
                Comment = clip.Comment;
                Duration = clip.Duration;
                Framerate = clip.Framerate;
                StartTime = clip.StartTime;
                ClipIn = clip.ClipIn;
                ClipOut = clip.ClipOut;
                Speed = clip.Speed;
                ThumbnailPath = clip.ThumbnailPath;
                IsRecording = clip.IsRecording;
                Type = clip.Type;
                HasAudio = clip.HasAudio;
                TransitionAudioPath = clip.TransitionAudioPath;
                TransitionRevAudioPath = clip.TransitionRevAudioPath;
                AudioLevel = clip.AudioLevel;
                TransitionDuration = clip.TransitionDuration;
                
                // PresetDataObject always passes false here, so clips copied as part of a preset
                // carry no start or stop macro names.
                if (automation)
                {
                    StartMacroName = clip.StartMacroName;
                    StopMacroName = clip.StopMacroName;
                }
                FileExits = clip.FileExists;
            }
            

            /// <summary>
            /// Writes the snapshot back into an existing clip and then registers it with
            /// ClipInfoLoader and sets the thumbnail. Id and IsRecording are captured by the
            /// constructor but are not written back here.
            /// </summary>
            public void SetToClip(ClipModel clip)
            {
                if(clip==null)
                    return;

                // Items of type ddrdirectory keep the target clip's own path; every other type
                // takes the path from the snapshot.
                if (this.Type != DirectoryProperties.ShortcutType.ddrdirectory)
                {
                    clip.Path = this.Path;
                }

                clip.Alias = this.Alias;
                clip.Comment = this.Comment;
                clip.Duration = this.Duration;
                clip.Framerate = this.Framerate;
                clip.StartTime = this.StartTime;
                clip.ClipIn = this.ClipIn;
                clip.ClipOut = this.ClipOut;
                clip.Speed = this.Speed;
                clip.Type = this.Type;
                clip.HasAudio = this.HasAudio;
                clip.TransitionAudioPath = this.TransitionAudioPath;
                clip.TransitionRevAudioPath = this.TransitionRevAudioPath;
                clip.AudioLevel = this.AudioLevel;
                clip.TransitionDuration = this.TransitionDuration;
                // Macro names are assigned even when null, so restoring a snapshot taken without
                // automation clears the target's macros.
                clip.StartMacroName = this.StartMacroName;
                clip.StopMacroName = this.StopMacroName;
                clip.FileExists = this.FileExits;
                
                // This runs after every field is assigned, so the loader receives the restored
                // duration, frame rate, start time, type and audio flag.
                ClipInfoLoader.AddClip(clip,this.Duration,this.Framerate,this.StartTime,this.Type,this.HasAudio);

                clip.SetThumbnail(ThumbnailPath, true);
                
            }

            public Int32? Id { get; set; }

            public string MainAnglePath { get; set; }

            public string Path { get; set; }

            public string Alias { get; set; }
            
            public string Comment { get; set; }
            
            public double Duration { get; set; }

            public double Framerate { get; set; }

            public double StartTime { get; set; }

            public double ClipIn { get; set; }

            public double ClipOut { get; set; }

            public double Speed { get; set; }

            public string ThumbnailPath { get; set; }

            public bool IsRecording { get; set; }

            public DirectoryProperties.ShortcutType Type { get; set; }

            public bool HasAudio { get; set; }
            public bool IsValid { get; set; }

            public string TransitionAudioPath { get; set; }
            
            public string TransitionRevAudioPath { get; set; }

            public double TransitionDuration { get; set; }
            
            public double AudioLevel { get; set; }
            
            
            // these macro commands are used by automation
            public string StartMacroName { get; set; }

            public string StopMacroName { get; set; }

            public bool FileExits { get; set; }
        }


        /// <summary>
        /// A serializable snapshot of a whole preset: its clip snapshots plus loop, single-clip,
        /// speed and autoplay settings.
        /// </summary>
        [Serializable]
        public class PresetDataObject
        {
            public PresetDataObject()
            {
                
            }

            public ClipDataObject[] Clips { get; set; }

            public bool LoopEnabled { get; set; }

            public bool SingleClipEnabled { get; set; }

            public bool AutoPlayEnabled { get; set; }

            public double Speed { get; set; }

            public int AutoPlaySwitcherIndex { get; set; }

            public autoplay_transition_type_enum AutoPlayInTransitionType { get; set; }

            public autoplay_transition_type_enum AutoPlayOutTransitionType { get; set; }

            public int AutoPlayInSelectedTransitionIndex { get; set; }

            public int AutoPlayOutSelectedTransitionIndex { get; set; }

            public PresetDataObject(PresetModel preset)
            {
                if (preset == null)
                {
                    return;
                }
                // Each clip is captured with automation off, so macro names are not carried in a
                // preset snapshot.
                this.Clips = preset.Clips.Select(clip => new ClipDataObject(clip, false)).ToArray();
                this.LoopEnabled = preset.LoopEnabled;
                this.SingleClipEnabled = preset.SingleClipEnabled;
                this.AutoPlayEnabled = preset.AutoPlayEnabled;
                this.Speed = preset.Speed;
                this.AutoPlaySwitcherIndex = preset.AutoPlaySwitcherIndex;
                this.AutoPlayInTransitionType = preset.AutoPlayInTransitionType;
                this.AutoPlayOutTransitionType = preset.AutoPlayOutTransitionType;
                this.AutoPlayInSelectedTransitionIndex = preset.AutoPlayInSelectedTransitionIndex;
                this.AutoPlayOutSelectedTransitionIndex = preset.AutoPlayOutSelectedTransitionIndex;
            }

            /// <summary>
            /// Replaces a preset's clips and settings with this snapshot inside a ChangeBlock on
            /// the preset's owner. The body repeats until ChangedAndSync accepts the change block,
            /// and each pass redoes the whole replacement, including the finished callback.
            /// </summary>
            public void SetToPreset(DDRModel ddr, PresetModel preset, Action finished)
            {
                if (preset == null)
                {
                    return;
                }

                using (var undo = new ChangeBlock(preset.Owner))
                {
                    do
                    {
                        // Loading stays true while the clip list is emptied and refilled. It is
                        // cleared only once clip info has loaded or the load was skipped.
                        preset.Loading = true;
                        // Removes from the front until the list is empty. If a removal fails, the
                        // loop stops early instead of spinning.
                        while (preset.Clips.Count > 0)
                        {
                            if (!preset.RemoveClip(0))
                            {
                                break;
                            }
                        }
                        
                        // Adds one default clip per snapshot and fills it from the snapshot. If
                        // AddDefaultClip returns null the loop stops, so the preset can end up
                        // with fewer clips than the snapshot holds.
                        for (int i = 0; i < Clips.Length; i++)
                        {
                            if (preset.AddDefaultClip(preset.Clips) == null)
                            {
                                break;
                            }
                            Clips[i].SetToClip(preset.Clips[i]);
                        }

                        preset.ClipsInfoLoaded = false;

                        // Clip info is reloaded only for the preset being shown or played. In that
                        // case Loading is cleared and finished is invoked from the load callback;
                        // any other preset finishes at once.
                        if (preset == ddr.CurrentPreset || preset == ddr.PlayingPreset)
                        {
                            preset.LoadClipsInfo(preset.Clips, (clips) =>
                            {
                                preset.Loading = false;
                                finished?.Invoke();
                            });
                        }
                        else
                        {
                            preset.Loading = false;
                            finished?.Invoke();
                        }

                        // These settings are applied after finished may already have run, so a
                        // finished handler on the immediate branch sees the preset's old loop,
                        // speed and autoplay values.
                        preset.LoopEnabled = this.LoopEnabled;
                        preset.SingleClipEnabled = this.SingleClipEnabled;
                        preset.AutoPlayEnabled = this.AutoPlayEnabled;
                        preset.Speed = this.Speed;
                        preset.AutoPlaySwitcherIndex = this.AutoPlaySwitcherIndex;
                        preset.AutoPlayInTransitionType = this.AutoPlayInTransitionType;
                        preset.AutoPlayOutTransitionType = this.AutoPlayOutTransitionType;
                        preset.AutoPlayInSelectedTransitionIndex = this.AutoPlayInSelectedTransitionIndex;
                        preset.AutoPlayOutSelectedTransitionIndex = this.AutoPlayOutSelectedTransitionIndex;
                    }
                    while (!preset.Owner.ChangedAndSync(undo));
                }
            }
        }
        #endregion

        #region Layout

        /// <summary>
        /// Refers to this control itself; InitializeComponent assigns it.
        /// </summary>
        internal DDR UserControl;
        internal BeginStoryboard DimControls_BeginStoryboard1;
        internal BeginStoryboard DimControls_BeginStoryboard;
        internal DockPanel LayoutRoot;
        internal Grid ThePresetDockGrid;
        internal Components.UI.VideoControls.PresetDock.PresetDock Preset_Dock;
        internal Rectangle coverup1;
        internal Grid Clip_Player;
        internal Rectangle Tab_Background;
        internal Grid listGrid;
        internal Grid PlaylistGrid;
        internal LoadingAnimationTimerControl ThePlaylistLoadingIndicator;
        internal MyListView MyListBox;
        internal ContextMenu TheContextMenu;
        internal MenuItem SplitMenuItem;
        internal MenuItem audioLevelMenuItem;
        internal MenuItem TransitionSetDurationMenuItem;
        internal MenuItem SlowTransitionItem;
        internal MenuItem MediumTransitionItem;
        internal MenuItem FastTransitionItem;
        internal MenuItem StillSetDurationMenuItem;
        internal MenuItem SetSpeedMenuItem;
        internal MenuItem SelectAngleMenuItem;
        internal MenuItem ThumbnailMenuItem;
        internal MenuItem editTitleMenuItem;
        internal MenuItem eventTriggersMenuItem;
        internal MenuItem importMenuItem;
        internal MenuItem CancelTranscodeMenuItem;
        internal Grid dragGrid;
        internal Grid TranscodeProgressBar_grid;
        internal Grid TcAndScrubbar;
        internal Components.UI.Controls.ScrubBar ScrubBar;
        internal Grid Lower_Bar_MasterGrid;
        internal OnyxButton Add_Button;
        internal OnyxToggleButton Multi_Select_Toggle;
        internal Grid SetIn_TimeCode_SetOut_grid;
        internal OnyxButton IN_Point_button;
        internal Grid Master_Timecode_grid;
        internal Rectangle RO_rect;
        /// <summary>
        /// Both time-code displays share one grid cell, stacked in the same place, and each has its
        /// own user-input handler.
        /// </summary>
        internal TimeCodeDisplay TheTimeCodeDisplay;
        internal TimeCodeDisplay TimeCodeDisplay2;
        internal OnyxButton OUT_point_button;
        internal StackPanel TransportControls_stack;
        internal TransportControls Transport;
        internal OnyxToggleButton Loop_Button;
        internal Grid SpeedSliderGrid;
        internal System.Windows.Shapes.Path Speed_BG_Shape_Off;
        internal TextSlider TheSpeedSlider;
        internal OnyxToggleButton AutoPlay_toggle;
        internal StackPanel AutoPreset_stack;
        internal Grid ShowOnButtonGrid;
        internal OnyxToggleButton ShowOnButton;
        internal Grid AutoplaySettingGearGrid;
        internal OnyxButton AutoplaySettingsGearButton;
        internal CheckBox Single_Checkbox;
        internal Grid AutoplayCoverGrid;
        internal CheckBox Autoplay_Checkbox;
        internal Rectangle AutoplayCover;
        internal InfoWidget DDRInfoWidget;
        internal Button PresetDock_Slideout;
        internal EventButton EventTriggers_Popup;
        internal Popup AL_Popup;
        internal Grid AudioLevelOuterGrid;
        internal Grid grid;
        internal RowDefinition TopGapRow;
        internal RowDefinition VolumeSliderRow;
        internal RowDefinition BottomGapRow;
        internal RowDefinition dBTextRow;
        internal ColumnDefinition dbMarkinsColumn;
        internal ColumnDefinition VolumeSliderColumn;
        internal Rectangle BG_rect;
        internal Grid VolumeValue_grid;
        internal Rectangle divider;
        internal StackPanel dBValueStack;
        internal Grid dB_Markings;
        internal RowDefinition ZerodB;
        internal Rectangle divider_Copy;
        internal Rectangle divider_Copy1;
        internal Rectangle divider_Copy2;
        internal Rectangle divider_Copy3;
        internal Rectangle divider_Copy4;
        internal Rectangle divider_Copy5;
        /// <summary>
        /// Set in row 1, column 1 of the audio-level grid, beside the dB markings in column 0.
        /// </summary>
        internal RangeAnimator AL_Slider;
        internal Popup AutoPlayPopup;
        internal Grid Content_grid;
        internal Rectangle BG_rect3;
        internal Grid Header_grid;
        internal StackPanel Header_stack;
        internal HierarchicalCombo AutoPlaySwitcherRowCombobox;
        internal StackPanel Transition_stack;
        internal StackPanel TransitionInStack;
        internal Grid AutoPlayInTransitionsPanelGrid;
        internal Rectangle BG_rect1;
        internal WrapPanel AutoPlayInTransitionsPanel;
        internal StackPanel TransitionOutStack;
        internal Grid AutoPlayOutTransitionsPanelGrid;
        internal Rectangle BG_rect2;
        internal WrapPanel AutoPlayOutTransitionsPanel;

        /// <summary>
        /// Builds the tree in code. A DockPanel holds the preset dock, then Clip_Player, whose rows
        /// are the playlist (star), then scrub bar and time code (auto), then a lower bar of five
        /// auto columns: add, multi-select, in/time code/out, transport and autoplay. Bindings
        /// resolve against the DataContext's CurrentPreset, except MultiSelect, which binds to this
        /// control. The clip template factory is built first but attached to MyListBox only later,
        /// after its name and mouse handlers are set. Submenu items are created without headers,
        /// eight for audio level, five plus custom for still duration and six for speed.
        /// </summary>
        public void InitializeComponent()
        {
            UserControl = this;
            UserControl.MouseMove += DDRMouseMove;
            UserControl.MouseLeave += DDRMouseLeave;
            UserControl.Loaded += new RoutedEventHandler(Control_Loaded);

            // clip item template
            FrameworkElementFactory clipItemRoot = new FrameworkElementFactory(typeof(ClipPanel), "LayoutRoot");
            FrameworkElementFactory titleGear = new FrameworkElementFactory(typeof(OnyxToggleButton));
            titleGear.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(TitleGearMouseUp));
            // The gear sits in the tile's corner, not over the whole tile.
            titleGear.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            titleGear.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            clipItemRoot.AppendChild(titleGear);
            FrameworkElementFactory speaker = new FrameworkElementFactory(typeof(Grid));
            speaker.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseDownSpeaker));
            speaker.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MouseUpSpeaker));
            clipItemRoot.AppendChild(speaker);
            FrameworkElementFactory transcodeIcon = new FrameworkElementFactory(typeof(Grid));
            transcodeIcon.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(TranscodeClickIcon));
            clipItemRoot.AppendChild(transcodeIcon);
            FrameworkElementFactory transitionSpeaker = new FrameworkElementFactory(typeof(Grid));
            transitionSpeaker.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseDownSpeaker));
            transitionSpeaker.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MouseUpSpeaker));
            clipItemRoot.AppendChild(transitionSpeaker);

            DimControls_BeginStoryboard1 = new BeginStoryboard { Storyboard = new Storyboard() };
            DimControls_BeginStoryboard = new BeginStoryboard { Storyboard = new Storyboard() };

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, OnDDRMenuDelete));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, OnDDRMenuCut));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnDDRMenuCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnDDRMenuPaste));

            LayoutRoot = new DockPanel();
            Content = LayoutRoot;

            // preset dock
            ThePresetDockGrid = new Grid();
            Preset_Dock = new Components.UI.VideoControls.PresetDock.PresetDock();
            Preset_Dock.SetBinding(PresetDock.SelectedIndexProperty, new Binding("SelectedPresetIndex") { Mode = BindingMode.TwoWay });
            coverup1 = new Rectangle();
            ThePresetDockGrid.Children.Add(Preset_Dock);
            ThePresetDockGrid.Children.Add(coverup1);
            LayoutRoot.Children.Add(ThePresetDockGrid);

            // player
            Clip_Player = new Grid();
            Clip_Player.RowDefinitions.Add(new RowDefinition());
            Clip_Player.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Clip_Player.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            LayoutRoot.Children.Add(Clip_Player);

            Tab_Background = new Rectangle();
            Grid.SetRowSpan(Tab_Background, 3);
            Clip_Player.Children.Add(Tab_Background);

            // playlist
            listGrid = new Grid();
            Clip_Player.Children.Add(listGrid);

            PlaylistGrid = new Grid();
            ThePlaylistLoadingIndicator = new LoadingAnimationTimerControl();
            // The items' panels fill their tiles, so a press anywhere on a tile reaches them.
            MyListBox = new MyListView { SelectionMode = SelectionMode.Extended, AllowDrop = true, HorizontalContentAlignment = HorizontalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Stretch };
            // The factory's name only names the part in the template; FindRootPanel looks for the panel's own Name.
            clipItemRoot.SetValue(FrameworkElement.NameProperty, "LayoutRoot");
            clipItemRoot.SetValue(Panel.BackgroundProperty, System.Windows.Media.Brushes.Transparent);
            clipItemRoot.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(LayoutRoot_PreviewMouseLeftButtonDown));
            clipItemRoot.AddHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(LayoutRoot_PreviewMouseLeftButtonUp));
            clipItemRoot.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(LayoutRoot_MouseLeftButtonUp));
            clipItemRoot.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(LayoutRoot_MouseRightButtonDown));
            MyListBox.ItemTemplate = new DataTemplate { VisualTree = clipItemRoot };
            MyListBox.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("CurrentPreset.Clips"));
            MyListBox.SelectionChanged += new SelectionChangedEventHandler(MyListBox_SelectionChanged);
            MyListBox.MouseDown += new MouseButtonEventHandler(MyListBox_MouseDown);
            MyListBox.MouseDoubleClick += new MouseButtonEventHandler(MyListBox_MouseDoubleClick);
            MyListBox.MouseMove += new MouseEventHandler(MyListBox_MouseMove);
            MyListBox.SizeChanged += new SizeChangedEventHandler(MyListBox_SizeChanged);
            MyListBox.DragEnter += new DragEventHandler(MyListBox_DragEnter);
            PlaylistGrid.Children.Add(MyListBox);
            PlaylistGrid.Children.Add(ThePlaylistLoadingIndicator);
            listGrid.Children.Add(PlaylistGrid);

            TheContextMenu = new ContextMenu();
            TheContextMenu.Opened += new RoutedEventHandler(OnContextMenuOpened);
            MyListBox.ContextMenu = TheContextMenu;

            TheContextMenu.Items.Add(CreateMenuItem(OnDDRMenuCut));
            TheContextMenu.Items.Add(CreateMenuItem(OnDDRMenuCopy));
            TheContextMenu.Items.Add(CreateMenuItem(OnDDRMenuPaste));
            TheContextMenu.Items.Add(CreateMenuItem(OnDDRMenuDelete));

            SplitMenuItem = CreateMenuItem(OnDDRMenuSplit);
            TheContextMenu.Items.Add(SplitMenuItem);

            audioLevelMenuItem = new MenuItem();
            audioLevelMenuItem.SubmenuOpened += new RoutedEventHandler(OpenAudioLevelList);
            for (int i = 0; i < 8; i++)
            {
                audioLevelMenuItem.Items.Add(CreateMenuItem(OnSetAudioLevel));
            }
            TheContextMenu.Items.Add(audioLevelMenuItem);

            TransitionSetDurationMenuItem = new MenuItem();
            TransitionSetDurationMenuItem.SubmenuOpened += new RoutedEventHandler(OpenTransitionDurationMenu);
            SlowTransitionItem = CreateMenuItem(OnMenuSetTransDuration);
            MediumTransitionItem = CreateMenuItem(OnMenuSetTransDuration);
            FastTransitionItem = CreateMenuItem(OnMenuSetTransDuration);
            TransitionSetDurationMenuItem.Items.Add(SlowTransitionItem);
            TransitionSetDurationMenuItem.Items.Add(MediumTransitionItem);
            TransitionSetDurationMenuItem.Items.Add(FastTransitionItem);
            TransitionSetDurationMenuItem.Items.Add(CreateMenuItem(OnDDRMenuSetDuration));
            TheContextMenu.Items.Add(TransitionSetDurationMenuItem);

            StillSetDurationMenuItem = new MenuItem();
            StillSetDurationMenuItem.SubmenuOpened += new RoutedEventHandler(OpenStillDurationMenu);
            for (int i = 0; i < 5; i++)
            {
                StillSetDurationMenuItem.Items.Add(CreateMenuItem(OnMenuSetDuration));
            }
            StillSetDurationMenuItem.Items.Add(CreateMenuItem(OnDDRMenuSetDuration));
            TheContextMenu.Items.Add(StillSetDurationMenuItem);

            SetSpeedMenuItem = new MenuItem();
            SetSpeedMenuItem.SubmenuOpened += new RoutedEventHandler(OpenSpeedList);
            for (int i = 0; i < 6; i++)
            {
                SetSpeedMenuItem.Items.Add(CreateMenuItem(OnDDRMenuSetSpeed));
            }
            TheContextMenu.Items.Add(SetSpeedMenuItem);

            SelectAngleMenuItem = new MenuItem();
            TheContextMenu.Items.Add(SelectAngleMenuItem);

            ThumbnailMenuItem = CreateMenuItem(OnDDRMenuSetThumbnail);
            TheContextMenu.Items.Add(ThumbnailMenuItem);

            editTitleMenuItem = CreateMenuItem(MenuItem_Click);
            TheContextMenu.Items.Add(editTitleMenuItem);

            eventTriggersMenuItem = CreateMenuItem(EventTriggers_Click);
            TheContextMenu.Items.Add(eventTriggersMenuItem);

            TheContextMenu.Items.Add(CreateMenuItem(OnDDRMenuFileInfo));

            importMenuItem = CreateMenuItem(TranscodeClick);
            TheContextMenu.Items.Add(importMenuItem);

            CancelTranscodeMenuItem = CreateMenuItem(CancelTranscodeClick);
            TheContextMenu.Items.Add(CancelTranscodeMenuItem);

            dragGrid = new Grid { AllowDrop = true, Background = System.Windows.Media.Brushes.Transparent, Visibility = Visibility.Hidden };
            dragGrid.DragOver += new DragEventHandler(Canvas_DragOver);
            dragGrid.DragLeave += new DragEventHandler(dragGrid_DragLeave);
            dragGrid.Drop += new DragEventHandler(dragGrid_Drop);
            dragGrid.PreviewMouseDown += new MouseButtonEventHandler(dragGrid_MouseDown);
            listGrid.Children.Add(dragGrid);

            TranscodeProgressBar_grid = new Grid();
            TranscodeProgressBar_grid.ContextMenu = new ContextMenu();
            TranscodeProgressBar_grid.ContextMenu.Items.Add(CreateMenuItem(CancelAllTranscodingClicked));
            listGrid.Children.Add(TranscodeProgressBar_grid);

            // scrub bar
            TcAndScrubbar = new Grid();
            Grid.SetRow(TcAndScrubbar, 1);
            Clip_Player.Children.Add(TcAndScrubbar);

            ScrubBar = new Components.UI.Controls.ScrubBar();
            ((UIElement)ScrubBar).MouseLeftButtonUp += new MouseButtonEventHandler(ScrubBar_MouseLeftButtonUp);
            ScrubBar.ValueChangedByUser += new RoutedPropertyChangedEventHandler<double>(ScrubBar_ValueChanged);
            ((UIElement)ScrubBar).PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ScrubBar_PreviewMouseLeftButtonDown);
            ((UIElement)ScrubBar).PreviewMouseUp += new MouseButtonEventHandler(ScrubBar_PreviewMouseUp);
            ScrubBar.StartedScrubbing += new EventHandler(ScrubBarStartedScrubbing);
            ScrubBar.FinishedScrubbing += new EventHandler(ScrubBarFinishedScrubbing);
            TcAndScrubbar.Children.Add(ScrubBar);

            // lower bar
            Lower_Bar_MasterGrid = new Grid();
            for (int i = 0; i < 5; i++)
            {
                Lower_Bar_MasterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
            Grid.SetRow(Lower_Bar_MasterGrid, 2);
            Clip_Player.Children.Add(Lower_Bar_MasterGrid);

            Add_Button = new OnyxButton();
            ((ButtonBase)Add_Button).Click += new RoutedEventHandler(AddClicked);
            Grid.SetColumn(Add_Button, 0);
            Lower_Bar_MasterGrid.Children.Add(Add_Button);

            Multi_Select_Toggle = new OnyxToggleButton();
            Multi_Select_Toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("MultiSelect") { Source = this, Mode = BindingMode.TwoWay });
            Grid.SetColumn(Multi_Select_Toggle, 1);
            Lower_Bar_MasterGrid.Children.Add(Multi_Select_Toggle);

            SetIn_TimeCode_SetOut_grid = new Grid();
            SetIn_TimeCode_SetOut_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            SetIn_TimeCode_SetOut_grid.ColumnDefinitions.Add(new ColumnDefinition());
            SetIn_TimeCode_SetOut_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(SetIn_TimeCode_SetOut_grid, 2);
            Lower_Bar_MasterGrid.Children.Add(SetIn_TimeCode_SetOut_grid);

            IN_Point_button = new OnyxButton();
            ((ButtonBase)IN_Point_button).Click += new RoutedEventHandler(InOutButton_Clicked);
            Grid.SetColumn(IN_Point_button, 0);
            SetIn_TimeCode_SetOut_grid.Children.Add(IN_Point_button);

            Master_Timecode_grid = new Grid();
            Grid.SetColumn(Master_Timecode_grid, 1);
            SetIn_TimeCode_SetOut_grid.Children.Add(Master_Timecode_grid);

            RO_rect = new Rectangle();
            Master_Timecode_grid.Children.Add(RO_rect);

            TheTimeCodeDisplay = new TimeCodeDisplay();
            TheTimeCodeDisplay.TimeSetByUser += new EventHandler(OnUserTimeInput);
            Master_Timecode_grid.Children.Add(TheTimeCodeDisplay);

            TimeCodeDisplay2 = new TimeCodeDisplay();
            TimeCodeDisplay2.TimeSetByUser += new EventHandler(Timecode2_OnUserTimeInput);
            Master_Timecode_grid.Children.Add(TimeCodeDisplay2);

            OUT_point_button = new OnyxButton();
            ((ButtonBase)OUT_point_button).Click += new RoutedEventHandler(InOutButton_Clicked);
            Grid.SetColumn(OUT_point_button, 2);
            SetIn_TimeCode_SetOut_grid.Children.Add(OUT_point_button);

            // transport
            TransportControls_stack = new StackPanel { Orientation = Orientation.Horizontal };
            Grid.SetColumn(TransportControls_stack, 3);
            Lower_Bar_MasterGrid.Children.Add(TransportControls_stack);

            Transport = new TransportControls();
            TransportControls_stack.Children.Add(Transport);

            Loop_Button = new OnyxToggleButton();
            Loop_Button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("CurrentPreset.LoopEnabled"));
            TransportControls_stack.Children.Add(Loop_Button);

            SpeedSliderGrid = new Grid();
            Speed_BG_Shape_Off = new System.Windows.Shapes.Path();
            TheSpeedSlider = new TextSlider();
            TheSpeedSlider.SetBinding(TextSlider.ValueProperty, new Binding("CurrentPreset.Speed"));
            SpeedSliderGrid.Children.Add(Speed_BG_Shape_Off);
            SpeedSliderGrid.Children.Add(TheSpeedSlider);
            TransportControls_stack.Children.Add(SpeedSliderGrid);

            AutoPlay_toggle = new OnyxToggleButton();
            AutoPlay_toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("CurrentPreset.AutoPlayEnabled"));
            TransportControls_stack.Children.Add(AutoPlay_toggle);

            // auto play
            AutoPreset_stack = new StackPanel { Orientation = Orientation.Horizontal };
            Grid.SetColumn(AutoPreset_stack, 4);
            Lower_Bar_MasterGrid.Children.Add(AutoPreset_stack);

            ShowOnButtonGrid = new Grid();
            ShowOnButton = new OnyxToggleButton();
            ((ButtonBase)ShowOnButton).Click += new RoutedEventHandler(AutoPlayButtonClicked);
            ShowOnButtonGrid.Children.Add(ShowOnButton);
            AutoPreset_stack.Children.Add(ShowOnButtonGrid);

            AutoplaySettingGearGrid = new Grid();
            AutoplaySettingsGearButton = new OnyxButton();
            ((ButtonBase)AutoplaySettingsGearButton).Click += new RoutedEventHandler(AutoPlaySettingsClicked);
            AutoplaySettingGearGrid.Children.Add(AutoplaySettingsGearButton);
            AutoPreset_stack.Children.Add(AutoplaySettingGearGrid);

            Single_Checkbox = new CheckBox();
            Single_Checkbox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("CurrentPreset.SingleClipEnabled"));
            Single_Checkbox.Checked += new RoutedEventHandler(Single_Checkbox_Changed);
            Single_Checkbox.Unchecked += new RoutedEventHandler(Single_Checkbox_Changed);
            AutoPreset_stack.Children.Add(Single_Checkbox);

            AutoplayCoverGrid = new Grid();
            Autoplay_Checkbox = new CheckBox();
            Autoplay_Checkbox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("CurrentPreset.AutoPlayEnabled"));
            Autoplay_Checkbox.PreviewMouseDown += new MouseButtonEventHandler(OnAutoPlayMouseDown);
            AutoplayCover = new Rectangle();
            AutoplayCoverGrid.Children.Add(Autoplay_Checkbox);
            AutoplayCoverGrid.Children.Add(AutoplayCover);
            AutoPreset_stack.Children.Add(AutoplayCoverGrid);

            DDRInfoWidget = new InfoWidget();
            Grid.SetRowSpan(DDRInfoWidget, 3);
            Clip_Player.Children.Add(DDRInfoWidget);

            // The slide-out tab sits at the dock's side (ShiftToRight moves it right), not over the clip list.
            PresetDock_Slideout = new Button { HorizontalAlignment = HorizontalAlignment.Left };
            Clip_Player.Children.Add(PresetDock_Slideout);

            EventTriggers_Popup = new EventButton();
            Clip_Player.Children.Add(EventTriggers_Popup);

            // audio level popup
            AL_Popup = new Popup();
            AL_Popup.Closed += new EventHandler(Al_popup_closed);
            Clip_Player.Children.Add(AL_Popup);

            AudioLevelOuterGrid = new Grid();
            AL_Popup.Child = AudioLevelOuterGrid;

            grid = new Grid();
            TopGapRow = new RowDefinition();
            VolumeSliderRow = new RowDefinition();
            BottomGapRow = new RowDefinition();
            dBTextRow = new RowDefinition();
            grid.RowDefinitions.Add(TopGapRow);
            grid.RowDefinitions.Add(VolumeSliderRow);
            grid.RowDefinitions.Add(BottomGapRow);
            grid.RowDefinitions.Add(dBTextRow);
            dbMarkinsColumn = new ColumnDefinition();
            VolumeSliderColumn = new ColumnDefinition();
            grid.ColumnDefinitions.Add(dbMarkinsColumn);
            grid.ColumnDefinitions.Add(VolumeSliderColumn);
            AudioLevelOuterGrid.Children.Add(grid);

            BG_rect = new Rectangle();
            Grid.SetRowSpan(BG_rect, 4);
            Grid.SetColumnSpan(BG_rect, 2);
            grid.Children.Add(BG_rect);

            VolumeValue_grid = new Grid();
            Grid.SetRow(VolumeValue_grid, 3);
            Grid.SetColumnSpan(VolumeValue_grid, 2);
            divider = new Rectangle();
            dBValueStack = new StackPanel();
            VolumeValue_grid.Children.Add(divider);
            VolumeValue_grid.Children.Add(dBValueStack);
            grid.Children.Add(VolumeValue_grid);

            dB_Markings = new Grid();
            Grid.SetRow(dB_Markings, 1);
            Grid.SetColumn(dB_Markings, 0);
            ZerodB = new RowDefinition();
            dB_Markings.RowDefinitions.Add(ZerodB);
            divider_Copy = new Rectangle();
            divider_Copy1 = new Rectangle();
            divider_Copy2 = new Rectangle();
            divider_Copy3 = new Rectangle();
            divider_Copy4 = new Rectangle();
            divider_Copy5 = new Rectangle();
            dB_Markings.Children.Add(divider_Copy);
            dB_Markings.Children.Add(divider_Copy1);
            dB_Markings.Children.Add(divider_Copy2);
            dB_Markings.Children.Add(divider_Copy3);
            dB_Markings.Children.Add(divider_Copy4);
            dB_Markings.Children.Add(divider_Copy5);
            grid.Children.Add(dB_Markings);

            AL_Slider = new RangeAnimator();
            AL_Slider.FinishedEditing += new EventHandler(AudioLevelSliderFinished);
            Grid.SetRow(AL_Slider, 1);
            Grid.SetColumn(AL_Slider, 1);
            grid.Children.Add(AL_Slider);

            // auto play settings popup
            AutoPlayPopup = new Popup();
            Clip_Player.Children.Add(AutoPlayPopup);

            Content_grid = new Grid();
            AutoPlayPopup.Child = Content_grid;

            BG_rect3 = new Rectangle();
            Content_grid.Children.Add(BG_rect3);

            StackPanel settingsStack = new StackPanel();
            Content_grid.Children.Add(settingsStack);

            Header_grid = new Grid();
            Header_stack = new StackPanel { Orientation = Orientation.Horizontal };
            AutoPlaySwitcherRowCombobox = new HierarchicalCombo();
            AutoPlaySwitcherRowCombobox.SelectedItemChanged += new EventHandler(ShowOnSwitcherPaneChanged);
            Header_stack.Children.Add(AutoPlaySwitcherRowCombobox);
            CheckBox switcherPaneCheckBox = new CheckBox();
            switcherPaneCheckBox.Checked += new RoutedEventHandler(ShowOnSwitcherPaneChanged);
            switcherPaneCheckBox.Unchecked += new RoutedEventHandler(ShowOnSwitcherPaneChanged);
            Header_stack.Children.Add(switcherPaneCheckBox);
            Header_grid.Children.Add(Header_stack);
            settingsStack.Children.Add(Header_grid);

            Transition_stack = new StackPanel { Orientation = Orientation.Horizontal };
            settingsStack.Children.Add(Transition_stack);

            TransitionInStack = new StackPanel();
            AutoPlayInTransitionsPanelGrid = new Grid();
            BG_rect1 = new Rectangle();
            AutoPlayInTransitionsPanel = new WrapPanel();
            AddTransitionPresets(AutoPlayInTransitionsPanel);
            AutoPlayInTransitionsPanelGrid.Children.Add(BG_rect1);
            AutoPlayInTransitionsPanelGrid.Children.Add(AutoPlayInTransitionsPanel);
            TransitionInStack.Children.Add(AutoPlayInTransitionsPanelGrid);
            Transition_stack.Children.Add(TransitionInStack);

            TransitionOutStack = new StackPanel();
            AutoPlayOutTransitionsPanelGrid = new Grid();
            BG_rect2 = new Rectangle();
            AutoPlayOutTransitionsPanel = new WrapPanel();
            AddTransitionPresets(AutoPlayOutTransitionsPanel);
            AutoPlayOutTransitionsPanelGrid.Children.Add(BG_rect2);
            AutoPlayOutTransitionsPanelGrid.Children.Add(AutoPlayOutTransitionsPanel);
            TransitionOutStack.Children.Add(AutoPlayOutTransitionsPanelGrid);
            Transition_stack.Children.Add(TransitionOutStack);
        }

        /// <summary>
        /// Returns a menu item whose only setup is the click handler; header text is not set here.
        /// </summary>
        private static MenuItem CreateMenuItem(RoutedEventHandler click)
        {
            MenuItem item = new MenuItem();
            item.Click += click;
            return item;
        }

        /// <summary>
        /// Adds nine transition preset controls to the panel, all sharing one click handler. It is
        /// called once for the in panel and once for the out panel, so the handler gets eighteen
        /// possible senders and has to tell them apart by sender.
        /// </summary>
        private void AddTransitionPresets(Panel panel)
        {
            for (int i = 0; i < 9; i++)
            {
                Onyx_TransitionPreset preset = new Onyx_TransitionPreset();
                ((UIElement)preset).MouseLeftButtonDown += new MouseButtonEventHandler(AutoPlayTransitionSelected);
                panel.Children.Add(preset);
            }
        }

        #endregion
    }
}
