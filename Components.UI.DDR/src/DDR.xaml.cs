/*
 * Implements a WPF playback deck whose dependency properties bind to the playing preset of a
 * DDRModel, which becomes the DataContext when assigned. Setting DDRIndex fetches that model
 * asynchronously, assigns it through Model (which hooks preset and selection events) and then
 * subscribes to its events on the UI thread. Static Gemini state drives an LCD feed: each
 * instance's timer builds a fixed-width line and queues changed text through a shared dictionary
 * on a bounded collection. DDRSwitchedOnMain and DDRSwitchedOffMain seek, play, stop or pause for
 * auto-play. Static fields are shared by every instance.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.DDR.Interfaces;
using Components.UI.DDR.Models;
using Components.UI.Services;
using Components.UI.Switcher;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Localization;
using Framework.Win32Utilities;
using FrameWork.Versions.CLR;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Constants = Components.UI.Switcher.Interfaces.Constants;

namespace Components.UI.DDR
{
    /// <summary>
    /// Interaction logic for DDR.xaml
    /// </summary>
    public partial class DDR : UserControl, IHasDeck, I_TabWithPresets, INotifyPropertyChanged, IDDRSwitchedOnOffMain
    {
        private static object ServiceContext = new object();

        /// <summary>
        /// Bound two-way in the constructor to PlayingPreset.CurrentTime, so writes to this
        /// property flow back into the model's playing preset.
        /// </summary>
        public static readonly DependencyProperty ClipCurrentTimeProperty =
            DependencyProperty.Register("ClipCurrentTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipCurrentTimeChanged));

        /// <summary>
        /// Bound two-way in the constructor to PlayingPreset.ProjectTime, the position within the
        /// whole playlist rather than the clip.
        /// </summary>
        public static readonly DependencyProperty PlaylistCurrentTimeProperty =
            DependencyProperty.Register("PlaylistCurrentTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_PlaylistCurrentTimeChanged));

        /// <summary>
        /// Bound two-way in the constructor to PlayingPreset.CurrentEmbeddedTime.
        /// </summary>
        public static readonly DependencyProperty ClipCurrentEmbeddedTimeProperty =
            DependencyProperty.Register("ClipCurrentEmbeddedTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipCurrentEmbeddedTimeChanged));

        /// <summary>
        /// In and out points are bound one-way from the playing clip and share one change callback,
        /// so a change to either edge triggers the same handling.
        /// </summary>
        public static readonly DependencyProperty ClipClipInProperty =
            DependencyProperty.Register("ClipClipIn",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipInOutChanged));

        public static readonly DependencyProperty ClipClipOutProperty =
            DependencyProperty.Register("ClipClipOut",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipInOutChanged));

        /// <summary>
        /// Static, so this field is held once for every DDR instance rather than per deck; the same
        /// holds for the other static fields here.
        /// </summary>
        private static ClipModel[] _itemsToCut = null;
        private ClipModel _autoPlayClip = null;
        private static KeyValuePair<DDR, Preset>? _presetToUpdate = null;
        private static DDR _ddrToCut = null;
        public const int PROGRESS_FRAMES_SKIPPED_AT_END = 3;
        private static bool _dropOnDDR = false;
        internal static bool _isDragging = false;   // Is a drag handler currently active?

        // For Menus
        private int _ddrIndex;

        // For scrubbing
        private bool _movingScrubbar;
        private DateTime _moveScrubEnded;
        private bool scrubButtonMouseDown;
        private DateTime scrubButtonMouseDownTime;

        // For click or drag behavior
        private bool _playingBeforeScrubbing;
        private ClipModel _selectingItemOnMouseUp;
        private bool _mouseDown;
        private Point _mouseDownPos;

        // For auto-scroll 
        private KeyValuePair<ClipPanel, Rect>[] _itemsBounds;
        private DateTime _lastAutoScrollTime;
        private ScrollViewer _scrollViewer;

        // For drag & drop 
        private ClipPanel[] _draggingItems; // Array of panels being dragged (either one or all selected)
        internal int? _dropIndex;           // Current drop index
        private string _shortcutsPrefix;    //Prefix name for shortcuts to distinguish ddrs 1 and 2

        private bool m_Loaded;            //Flag to indicate whether control has been loaded or not

        /// <summary>
        /// Read and written under lock(this) by the off-main handlers; a single-argument
        /// DDRSwitchedOffMain call within 200 ms of this time is ignored. Starting at MinValue
        /// means the first call is never throttled.
        /// </summary>
        private DateTime _lastOffMainHandled = DateTime.MinValue;

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable<ClipModel>), typeof(DDR));

        public static readonly DependencyProperty SupportsAutoPlayFeatureProperty =
            DependencyProperty.Register("SupportsAutoPlayFeature", typeof(bool), typeof(DDR),
            new PropertyMetadata
                (true));

        public static readonly DependencyProperty HasAutoplayProperty =
            DependencyProperty.Register("HasAutoplay", typeof(bool), typeof(DDR),
            new PropertyMetadata
                (true));

        public static readonly DependencyProperty SkipTransitionEnabledProperty =
            DependencyProperty.Register("SkipTransitionEnabled", typeof(bool), typeof(DDR),
            new PropertyMetadata
                (true));

        public static readonly DependencyProperty ShowEmbeddedTimecodeProperty =
            DependencyProperty.Register("ShowEmbeddedTimecode", typeof(bool), typeof(DDR),
            new PropertyMetadata
                (true));

        /// <summary>
        /// Defaults to false with a change callback; the constructor also sets it to false
        /// explicitly.
        /// </summary>
        public static readonly DependencyProperty Is4x2TransitionListProperty = 
            DependencyProperty.Register("Is4x2TransitionList", typeof(bool), typeof(DDR),
            new PropertyMetadata(false, DP_TransitionsLayoutChanged));

        /// <summary>
        /// Runs once per type, so the GeminiChanged handler is registered once for all decks. A
        /// Connect event starts the shared Gemini state; any other event tears it down, but only if
        /// it was connected.
        /// </summary>
        static DDR()
        {
            /// If this is in Designer mode, bail now
            if (Application.Current?.MainWindow != null && DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
            {
                return;
            }

            Switcher.Switcher.GeminiChanged += (s, e) =>
            {
                if (e.GeminiConnected == GeminiEventArgs.Geminis.Connect)
                {
                    GeminiHasConnected();
                    return;
                }

                if (GeminiConnected)
                {
                    GeminiConnected = false;
                    if (DisplayGeminiTimeCodeTimer != null)
                    {
                        // The timer is suspended before it is disposed so no further
                        // ProcessDDRTimeCodes callback is scheduled.
                        DisplayGeminiTimeCodeTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        
                        DisplayGeminiTimeCodeTimer.Dispose();
                        DisplayGeminiTimeCodeTimer = null;
                        // Both media delegate states are reset to empty with the "Me" source, and
                        // only when a timer existed to tear down.
                        var shortcuts = Shortcuts.Shortcuts.GetShortcuts();
                        shortcuts.SetState("media_delegate", string.Empty, "Me");
                        shortcuts.SetState("media2_delegate", string.Empty, "Me");
                    }
                }
            };
        }

        /// <summary>
        /// Only a change to false acts, calling ShiftToRight; setting it back to true just stores
        /// the flag.
        /// </summary>
        private bool _onLeftSide = true;
        private readonly int SkinnyPresetDockMouseHitWidth = 95,
                        WidePresetDockMouseHitWidth = 140;
        private int _presetDockHitWidth = 200;
        private BlockingCollection<string[]> _addFilesQueue = new BlockingCollection<string[]>();
        /// <summary>
        /// Incremented in the constructor and decremented in the finalizer; reaching zero releases
        /// the shared Gemini timer and completes the LCD queue.
        /// </summary>
        private static int _liveInstanceCount = 0;

        /// <summary>
        /// Builds the visual parts, sets up bindings that resolve once Model sets the DataContext,
        /// and starts the per-instance LCD timer.
        /// </summary>
        public DDR()
        {
            Interlocked.Increment(ref _liveInstanceCount);

            // Mandatory for Databinding
            DataContext = null;

            InitializeComponent();

            /// If this is in Designer mode, abort now
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Detaches the list box from the playlist grid and shows the loading indicator; the
            // Contains check limits Remove to the case where it is a child.
            if (PlaylistGrid.Children.Contains(MyListBox))
                PlaylistGrid.Children.Remove(MyListBox);
            ThePlaylistLoadingIndicator.Visibility = Visibility.Visible;

            // When the preset dock feature is off, both dock parts are collapsed and the player's
            // margin drops to zero so it fills the space.
            if (!HasPresetDock)
            {
                ThePresetDockGrid.Visibility = Visibility.Collapsed;
                PresetDock_Slideout.Visibility = Visibility.Collapsed;

                Clip_Player.Margin = new Thickness(0);
            }
            SetValue(Is4x2TransitionListProperty, false);

            // The items panel is built in code: a DDRItemsPanel acting as items host with fixed
            // 178 by 144 items and a 10-unit right margin.
            FrameworkElementFactory factory = new FrameworkElementFactory
                (typeof(DDRItemsPanel));

            factory.SetValue(DDRItemsPanel.IsItemsHostProperty, true);

            factory.SetValue(DDRItemsPanel.ItemWidthProperty, 178d);
            factory.SetValue(DDRItemsPanel.ItemHeightProperty, 144d);
            factory.SetValue(Panel.MarginProperty, new Thickness(0, 0, 10, 0));

            ItemsPanelTemplate template = new ItemsPanelTemplate();
            template.VisualTree = factory;
            MyListBox.ItemsPanel = template;


            // These bindings have no Source, so they resolve against DataContext and stay empty
            // until the Model setter assigns a model.
            SetBinding(ClipCurrentTimeProperty, new Binding
            {
                Path = new PropertyPath("PlayingPreset.CurrentTime"),
                Mode = BindingMode.TwoWay
            });

            SetBinding(PlaylistCurrentTimeProperty, new Binding
            {
                Path = new PropertyPath("PlayingPreset.ProjectTime"),
                Mode = BindingMode.TwoWay
            });

            SetBinding(ClipCurrentEmbeddedTimeProperty, new Binding
            {
                Path = new PropertyPath("PlayingPreset.CurrentEmbeddedTime"),
                Mode = BindingMode.TwoWay
            });

            SetBinding(ClipClipInProperty, new Binding
            {
                Path = new PropertyPath("PlayingPreset.PlayingClip.ClipIn"),
                Mode = BindingMode.OneWay
            });

            SetBinding(ClipClipOutProperty, new Binding
            {
                Path = new PropertyPath("PlayingPreset.PlayingClip.ClipOut"),
                Mode = BindingMode.OneWay
            });

            // The scrub bar spans the playing clip's file, with its in and out points marked.
            ScrubBar.SetBinding(RangeBase.MaximumProperty, new Binding("PlayingPreset.PlayingClip.Duration"));
            ScrubBar.SetBinding(Components.UI.Controls.ScrubBar.InPointProperty, new Binding("PlayingPreset.PlayingClip.ClipIn"));
            // The out point uses SafeClipOut rather than the ClipOut bound to ClipClipOutProperty.
            ScrubBar.SetBinding(Components.UI.Controls.ScrubBar.OutPointProperty, new Binding("PlayingPreset.PlayingClip.SafeClipOut"));

            // Entry 0 is the program row; ME columns follow at indexes 1..n in default-name order,
            // so with three ME columns they get 1, 2 and 3.
            AutoPlaySwitcherRowCombobox.AddMenuItem(LocalizedString.GetStringResource("PgmAllCaps"), null, true, null, 0);
            ObjectDataProvider _colDataSource = TryFindResource("TheColumnListSource") as ObjectDataProvider;
            var OrderedKeys = ColumnList.GetColumnList().Where(x => x.Type == Constants.ColumnType.ME).OrderBy(x => x.DefaultName).ToArray();
            for (int i = 0; i < OrderedKeys.Length; i++)
            {
                // Each header is bound to the column's CustomLongName through the data provider,
                // so a renamed column shows its custom name in place of the default one.
                AutoPlaySwitcherRowCombobox.AddMenuItem(OrderedKeys[i].DefaultName, null, true, null, i + 1).SetBinding
                    (HeaderedItemsControl.HeaderProperty, new Binding("ColumnList[" + OrderedKeys[i].Id + "].CustomLongName") { Source = _colDataSource });
            }

            var shortcuts = Shortcuts.Shortcuts.GetShortcuts();

            // Both LCD states are cleared and both media delegate states watched, whichever deck
            // this instance is.
            shortcuts.SetState("lcd_media_gemini", string.Empty);
            shortcuts.SetState("lcd_media2_gemini", string.Empty);

            shortcuts.AttachToStateChange("media_delegate", OnMediaDelegateChanged);
            shortcuts.AttachToStateChange("media2_delegate", OnMediaDelegateChanged);

            // TryAdd leaves an existing value in place, so a second deck does not reset text the
            // first deck already wrote to the shared dictionary.
            _concurrentDict.TryAdd("lcd_media_gemini", string.Empty);
            _concurrentDict.TryAdd("lcd_media2_gemini", string.Empty);

            // Ticks every 155 ms. While Gemini is connected it composes an 80-column line: 14
            // bytes of index and alias, a space, 13 and 12 columns of timecode and 40 bytes of
            // comment, since 14+1+13+12+40 = 80.
            _lcdTimer.Interval = TimeSpan.FromMilliseconds(_interval);
            _lcdTimer.Tick += (timerSender, timerArgs) =>
            {
                // When the static flag is off but the switcher reports a connection, the tick
                // calls GeminiHasConnected, catching a connection that the event did not deliver.
                if (DDR.GeminiConnected)
                {
                    bool noPlayingClip = Model.PlayingClip == null;

                    _sbClipName.Append(noPlayingClip ? string.Empty : Model.PlayingClip.DisplayIndex.ToString())
                                .Append(" ").Append(noPlayingClip ? string.Empty : Model.PlayingClip.Alias);

                    _sbTimeCode1.Append(TheTimeCodeDisplay.OutputString); // Current Time
                    _sbTimeCode2.Append(TimeCodeDisplay2.OutputString); // Project Time
                    _sbClipComment.Append("Comment: ").Append(noPlayingClip ? string.Empty : Model.PlayingClip.Comment);

                    _sbLcdTimer.Append(ControlsHelper.TruncateAndPadRightByteLength(_sbClipName.ToString(), 14))
                                .Append(" ")
                                .Append(_sbTimeCode1.ToString().PadRight(13))
                                .Append(_sbTimeCode2.ToString().PadRight(12))
                                .Append(ControlsHelper.TruncateAndPadRightByteLength(_sbClipComment.ToString(), 40));

                    // Only text that differs from the last line sent is queued, so an idle display
                    // produces no traffic.
                    if (string.CompareOrdinal(_sbLcdTimer.ToString(), _sbPreviousLcdDisplay.ToString()) != 0)
                    {
                        _sbPreviousLcdDisplay.Length = 0;
                        _sbPreviousLcdDisplay.Append(_sbLcdTimer);

                        // The _geminiPlaya flags choose which LCD key or keys receive the line;
                        // with None neither is written, though the dictionary is still queued.
                        if ((_geminiPlaya & _geminiMediaPlaya.Media) == _geminiMediaPlaya.Media)
                            _concurrentDict["lcd_media_gemini"] = ControlsHelper.Truncate(_sbLcdTimer.ToString(), 80);

                        if ((_geminiPlaya & _geminiMediaPlaya.Media2) == _geminiMediaPlaya.Media2)
                            _concurrentDict["lcd_media2_gemini"] = ControlsHelper.Truncate(_sbLcdTimer.ToString(), 80);

                        // The same dictionary instance is added each time, so a consumer reads its
                        // values as they are when taken, not as they were when queued; with
                        // capacity two, Add waits while two entries are pending.
                        _lcdDisplayBlkColl.Add(_concurrentDict);
                    }
                    // The builders are emptied for reuse on the next tick; only the static
                    // previous-line builder keeps its contents.
                    _sbLcdTimer.Length = 0;
                    _sbClipName.Length = 0;
                    _sbTimeCode1.Length = 0;
                    _sbTimeCode2.Length = 0;
                    _sbClipComment.Length = 0;

                    return;
                }
                if (Switcher.Switcher.IsGeminiConnected)
                    GeminiHasConnected();

            };
        }
        /// <summary>
        /// Does nothing if already connected. Otherwise sets the flag, starts the shared timer and
        /// clears the previous line so the next tick resends the display even if its text has not
        /// changed.
        /// </summary>
        private static void GeminiHasConnected()
        {
            if (GeminiConnected)
                return;

            GeminiConnected = true;
            // Due after 155 ms with an infinite period, so the timer fires once and does not
            // repeat on its own.
            DisplayGeminiTimeCodeTimer = new Timer(ProcessDDRTimeCodes, null, _interval, Timeout.Infinite);
            _sbPreviousLcdDisplay.Clear();
            // After 555 ms both media delegate states are written back with their current values
            // and a final true argument, re-applying them once the connection is set up.
            Task.Delay(555).ContinueWith(_ =>
            {
                var ddrOne = Shortcuts.Shortcuts.GetShortcuts().GetState("media_delegate") as string;
                var ddrTwo = Shortcuts.Shortcuts.GetShortcuts().GetState("media2_delegate") as string;
                Shortcuts.Shortcuts.GetShortcuts().SetState("media_delegate", ddrOne, "Me", true);
                Shortcuts.Shortcuts.GetShortcuts().SetState("media2_delegate", ddrTwo, "Me", true);
            });
        }

        /// <summary>
        /// The finalizer may run on the finalizer thread; the shared static timer and queue are
        /// only released when the last DDR instance is finalized.
        /// </summary>
        ~DDR()
        {
            // Decrement returns the new count, so only the finalizer that brings it to zero
            // releases the shared timer and completes the queue.
            bool lastInstance = Interlocked.Decrement(ref _liveInstanceCount) == 0;
            if (lastInstance && DisplayGeminiTimeCodeTimer != null)
            {
                DisplayGeminiTimeCodeTimer.Dispose();
                DisplayGeminiTimeCodeTimer = null;
            }
            if (_lcdTimer != null)
            {
                if (_lcdTimer.IsEnabled)
                    _lcdTimer.Stop();
                _lcdTimer = null;
            }
            if (lastInstance && _lcdDisplayBlkColl != null)
            {
                // CompleteAdding lets consumers waiting on the collection finish once it is
                // drained instead of waiting forever.
                _lcdDisplayBlkColl.CompleteAdding();
            }
        }

        private object _lookForSimilarThumbnailReferenceCount = 0;

        public event EventHandler<NearEndPlaylistEventArgs> NearEndOfPlaylist;

        /// <summary>
        /// A lock to ensure only one DDR will manage transcoding at a time
        /// </summary>
        private static object m_transcodingLock = new object();

        public static readonly DependencyProperty MultiSelectProperty =
            DependencyProperty.Register("MultiSelect", typeof(bool), typeof(DDR));

        public event PropertyChangedEventHandler PropertyChanged;

        private ClipModel[] _cachedItems;

        private DDRModel _Model;

        /// <summary>
        /// Unhooks the old model's events, sets DataContext so every binding re-resolves, processes
        /// all presets, hooks the new model and reattaches shortcut handlers. The Model reads
        /// before the assignment still refer to the old model.
        /// </summary>
        public DDRModel Model
        {
            get { return _Model; }
            set
            {
                if (Model != null)
                {
                    Model.Presets.CollectionChanged -= Presets_CollectionChanged;
                    Model.SelectionChanged -= Model_SelectionChanged;
                }

                _Model = value;
                DataContext = value;

                if (value != null)
                {
                    UpdatePresets(null, 0);
                    value.Presets.CollectionChanged += Presets_CollectionChanged;
                    AttachHandlersToShortcuts();
                    Model.SelectionChanged += Model_SelectionChanged;
                }

                NotifyPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Events this deck raised carry it as Caller and are skipped, so mirroring a selection
        /// into the list box does not loop back.
        /// </summary>
        private void Model_SelectionChanged(object sender, DDRModel.SelectionChangedEventArgs e)
        {
            if (e.Caller == this)
                return;

            MyListBox.SelectItems(e.Clips);
        }

        /// <summary>
        /// True for the HLC deck (DDR_HLC), whose model drives HLC playback.
        /// </summary>
        protected virtual bool IsHlcPlayback
        {
            get { return false; }
        }

        /// <summary>
        /// Ignored in designer mode and in the simulator product, where _ddrIndex is not even
        /// stored. The model is fetched asynchronously, so all UI work inside the callback goes
        /// through InvokeIfNecessary.
        /// </summary>
        public int DDRIndex
        {
            get { return _ddrIndex; }
            set 
            {
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Simulator)
                {
                    return;
                }

                _ddrIndex = value;
                var numPresets = Preset_Dock.NumPresets;

                AllDDRsModel.GetModelAsync(value, numPresets, IsHlcPlayback, (ddrModel) =>
                {
                    ddrModel.DDRSwitchedOffMainRequested += (c, d) =>
                    {
                        NetUtilities.InvokeIfNecessary(() =>
                        {
                            if (ddrModel.PlayingPreset != null)
                            {
                                // An off-main request is handled only when the playing preset
                                // auto-plays to a switcher row (nonzero index) or the deck is on
                                // output; me is true in the first case.
                                if ( ddrModel.PlayingPreset.AutoPlaySwitcherIndex != 0 || ddrModel.IsCurrentlyOnOutput)
                                {
                                    // Currently playing from main ddr list
                                    DDRSwitchedOffMain(false, ddrModel.PlayingPreset.AutoPlaySwitcherIndex != 0);
                                }
                            }
                        });
                    };

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        // The model is assigned first so that the subscriptions below target the
                        // new instance; the direct PlayingPresetChanged call then syncs state that
                        // no event will report.
                        Model = ddrModel;

                        // communicate the context types to the model
                        Model.UpdateContentTypes(ContentTypes);
                        Model.Name = this.Name;
                        Model.SkipTransitionEnabled = SkipTransitionEnabled;
                        Model.DDRIndex = value;

                        if (!string.IsNullOrEmpty(ShortcutsPrefix))
                        {
                            Model.ShortcutPrefix = ShortcutsPrefix;
                        }


                        Model.ThumbnailChanged += ClipThumbnailChanged;

                        Model.PlayinPresetChanged += DDRModel_PlayingPresetChanged;
                        Model.PlayingClipChanging += DDRModel_PlayingClipChanging;

                        Model.ClipsAddStarted += DDRModel_ClipsAddStarted;
                        Model.ClipsAdded += DDRModel_ClipsAdded;

                        DDRModel_PlayingPresetChanged(Model, null);

                        // Simulated inputs are ordered by column index and picked by DDRIndex; the
                        // bound check means DDRIndex 1 needs at least two such columns.
                        var simInputs = ColumnList.GetColumnList(Constants.ColumnType.VCLP_SIM_DDR_1).OrderBy(x => x.ColumnIndex).ToList();

                        if (simInputs != null)
                        {
                            if (Model.DDRIndex <= simInputs.Count - 1)
                            {
                                var col = simInputs[Model.DDRIndex];
                                if (col != null)
                                {
                                    col.SimInpData.Twin.SimulatedInputDataChanged += DDRIncSimInpDataChanged;
                                }
                            }
                        }
                        // MainDDR is set last, after every handler is attached.
                        ddrModel.MainDDR = this;
                    });
                });
            }
        }
        private bool _userDraggingScrollbar = false;

        private static volatile object m_ddrLock = new object();

        private FrameworkElement _bgPanel = null;
        private ClipPanel _bgPanelClip = null;

        /// <summary>
        /// Capacity 2 bounds how many LCD updates can be pending for the consumer; Add waits when
        /// it is full.
        /// </summary>
        private static BlockingCollection<ConcurrentDictionary<string, string>> _lcdDisplayBlkColl = new BlockingCollection<ConcurrentDictionary<string, string>>(2);
        private static ConcurrentDictionary<string, string> _concurrentDict = new ConcurrentDictionary<string, string>();
        private DispatcherTimer _lcdTimer = new DispatcherTimer();
        /// <summary>
        /// The capacities match the column widths the LCD line uses: 80 in total, 13 and 12 for the
        /// timecodes, 14 for the name and 40 for the comment.
        /// </summary>
        private StringBuilder _sbLcdTimer = new StringBuilder(80);
        private StringBuilder _sbTimeCode1 = new StringBuilder(13);
        private StringBuilder _sbTimeCode2 = new StringBuilder(12);
        private StringBuilder _sbClipName = new StringBuilder(14);
        private StringBuilder _sbClipComment = new StringBuilder(40);

        private static Timer DisplayGeminiTimeCodeTimer = null;
        /// <summary>
        /// Shared by the per-instance DispatcherTimer and the static one-shot Timer.
        /// </summary>
        private static int _interval = 155;
        private static StringBuilder _sbPreviousLcdDisplay = new StringBuilder(80);

        private MenuItem addToPublishMenuItem;
        private MenuItem addToBuffersMenuItem;
        private string _contentTypes;
        private bool _canSetPresetBinThumbnail = false;

        private bool _sendSelectionToMacroDisabled = false;

        /// <summary>
        /// Bit flags tested against Media and Media2 when the LCD line is written; the default None
        /// selects neither key.
        /// </summary>
        DDR._geminiMediaPlaya _geminiPlaya = DDR._geminiMediaPlaya.None;
        public static bool GeminiConnected = false;
        public static bool showMe = true;

        // Members below come from DDR.OtherProgramShortcuts.xaml.cs, whose AttachHandlersToShortcuts is another program's (see the csproj).
		private void DDRIncSimInpDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
		{
			// Reads the first comma-separated field of Active_Input_Value as a number: below 0.5
			// selects Incomming and 0.5 or more selects Local, assigned only when it differs. For
			// example "0.7,..." gives Local.
			SimulatedInputData simInpData = sender as SimulatedInputData;
			if (simInpData == null)
				return;

			Column c = simInpData.TheeColumn;
            Dictionary<eSimInpDataChanged, IValueWrapper> current = e.DataChanged;

                ValueWrapper<String> v;
				if (current.TryGetWrappedValue<eSimInpDataChanged, String>(eSimInpDataChanged.Active_Input_Value, out v))
				{
					double val = Convert.ToDouble((v.Value.Split(',')[0]));

					// either change the active source or do not change it and continue as usual
					if (c.DdrActiveSource != Column.ActiveSource.Incomming && val < 0.5)
						c.DdrActiveSource   = Column.ActiveSource.Incomming;
					else if (c.DdrActiveSource != Column.ActiveSource.Local && val >= 0.5)
						c.DdrActiveSource   = Column.ActiveSource.Local;
				}
		}

        #region Properties
		public String ShortName
		{ get; set; }

		/// <summary>
		/// A new value goes to the model, if any, and to Transport, then is announced; an equal
		/// value or designer mode does nothing. A prefix "X" makes Ctrl+A send "X_select_clips".
		/// </summary>
		public String ShortcutsPrefix
		{
			get
			{
				return _shortcutsPrefix;
			}

			set
			{
				if (DesignerProperties.GetIsInDesignMode(this))
					return;
				
				if (_shortcutsPrefix != value)
				{
					_shortcutsPrefix    = value;
					
					if (Model != null)
                        Model.ShortcutPrefix = value;

                    Transport.ShortcutsPrefix    = value;
					NotifyPropertyChanged("ShortcutsPrefix");
				}
			}
		}

		public bool SupportsAutoPlayFeature
		{
			get
			{
				return (bool) this.GetValue(SupportsAutoPlayFeatureProperty);
			}
			set
			{
				this.SetValue(SupportsAutoPlayFeatureProperty, value);
			}
		}

		public bool HasAutoplay
		{
			get
			{
				return (bool)this.GetValue(HasAutoplayProperty);
			}
			set
			{
				this.SetValue(HasAutoplayProperty, value);
			}
		}

		public bool SkipTransitionEnabled
		{
			get
			{
				return (bool)this.GetValue(SkipTransitionEnabledProperty);
			}
			set
			{
				this.SetValue(SkipTransitionEnabledProperty, value);
			}
		}

		public IEnumerable<ClipModel> SelectedItems
		{
			get
			{
				return (IEnumerable<ClipModel>)GetValue(SelectedItemsProperty);
			}
			set
			{
				SetValue(SelectedItemsProperty, value);
			}
		}

		public bool ShowEmbeddedTimecode
		{
			get
			{
				return (bool)GetValue(ShowEmbeddedTimecodeProperty);
			}

			set
			{
				SetValue(ShowEmbeddedTimecodeProperty, value);
			}
		}

		/// <summary>
		/// Besides storing the value, forwards it to the model and turns the embedded timecode on
		/// when the lowercased text contains "clips"; for example "Clips,Stills" gives true, and
		/// null counts as empty, giving false.
		/// </summary>
		public String ContentTypes
		{
			get
			{
				return _contentTypes;
			}

			set
			{
				_contentTypes = value;

				if (Model != null)
					Model.UpdateContentTypes(value);

				ShowEmbeddedTimecode = (value ?? "").ToLower().Contains("clips");
			}
		}

		public bool MultiSelect
		{
			get
			{
				return (bool)GetValue(MultiSelectProperty); }

				set
				{ SetValue(MultiSelectProperty, value); }
		}

		public bool OnLeftSide
		{
			get
			{
				return _onLeftSide;
			}

			set
			{
				if (_onLeftSide == value)
					return;

				_onLeftSide = value;

				if (!value)
					ShiftToRight();
			}
		}

		/// <summary>
		/// True unless the setting equals "false" in any case; a missing setting therefore counts
		/// as true.
		/// </summary>
		public bool HasPresetDock
		{
			get { return !String.Equals(Access.Setting("/features/preset_docks"), "false", StringComparison.OrdinalIgnoreCase); }
		}
        #endregion

		public bool CanPlayVideo
		{ get; set; }

		public bool IsReadyForShortcuts
		{ get; set; }
		public bool SuppressAutoScroll
		{ get; set; }

		public ToggleButton TransitionButton
		{ get; set; }

		public ClipModel PlaylistItemRightClicked
		{ get; set; }

		#region Public Methods
		/// <summary>
		/// Does nothing before load. Otherwise it waits 100 ms at Background priority, then sets
		/// logical and keyboard focus; the timer stops itself on its first tick, so it runs once.
		/// </summary>
		public void FocusListBox()
		{
			if (m_Loaded)
			{
				DispatcherTimer t = new DispatcherTimer(DispatcherPriority.Background);
				t.Interval = TimeSpan.FromMilliseconds(100);

				t.Tick += delegate(object tickSender, EventArgs args)
				{
					MyListBox.Focus();
					Keyboard.Focus(MyListBox);
					((DispatcherTimer)tickSender).Stop();
				};

				t.Start();
			}
		}

		/// <summary>
		/// Marks the deck on output, then acts only if the playing preset auto-plays and auto-play
		/// is not already running.
		/// </summary>
		public void DDRSwitchedOnMain(bool extendPlay)
		{
			if (Model == null)
				return;

			Model.IsCurrentlyOnOutput   = true;

			if (Model.PlayingPreset == null || !Model.PlayingPreset.AutoPlayEnabled || Model.IsAutoPlaying)
				return;

			// Extended play on a multi-clip preset restarts the preset at zero and ends extended
			// play. Otherwise, a scrub position within three frames of the out point (3 divided by
			// the display's frame rate) also restarts unless the preset is single-clip.
			if (Model.IsPerformingExtendedPlay && !Model.PlayingPreset.SingleClipEnabled)
			{
				Model.Seek(Model.PlayingPreset, 0, true);
				Model.IsPerformingExtendedPlay = false;
			}
			else if (!Model.IsPerformingExtendedPlay || !Model.PlayingPreset.SingleClipEnabled)
			{
				if (Math.Abs(ScrubBar.Value - ScrubBar.OutPoint) <= 3 / TheTimeCodeDisplay.FrameRate)
				{
					if (!Model.PlayingPreset.SingleClipEnabled)
						Model.Seek(Model.PlayingPreset, 0, true);
				}
			}
			// When the selected clip is a bound transition and nothing is playing, or the playing
			// clip is paused, the selection index moves back by one before play starts.
			if (Model.CurrentPreset != null && Model.CurrentPreset.SelectedClip != null && Model.CurrentPreset.SelectedClip.IsBoundTransition)
			{
				if (Model.PlayingClip == null || Model.PlayingClip.IsPaused)
				{
					Model.CurrentPreset.SelectedClipIndex--;
				}
			}
			Model.IsPerformingExtendedPlay = extendPlay;
			TransportPlay();
		}

		/// <summary>
		/// Returns without acting unless there is a playing preset with auto-play on and auto-play
		/// in is not active; it also returns within 200 ms of the last off-main handled.
		/// </summary>
		public void DDRSwitchedOffMain(bool extendPlay = false)
		{
			DateTime lastOff;
			lock (this)
				lastOff = _lastOffMainHandled;

			if (Model == null || Model.PlayingPreset == null || !Model.PlayingPreset.AutoPlayEnabled || Model.AutoPlayInActivated || (DateTime.Now - lastOff).TotalMilliseconds < 200)
				return;
			DDRSwitchedOffMain(extendPlay && !Model.AutoPlayInActivated, false);
		}

		/// <summary>
		/// Takes and clears the pending auto-play clip under the lock so it is consumed once, and
		/// stamps the time when auto-play in was active.
		/// </summary>
		public void DDRSwitchedOffMain(bool extendPlay, bool me)
		{
			ClipModel playingClip = null;
			lock (this)
			{
				playingClip = _autoPlayClip;
				_autoPlayClip = null;

				if (Model != null && Model.AutoPlayInActivated)
					_lastOffMainHandled = DateTime.Now;
			}

			bool wasInController = false;
			if (Model != null)
			{
				// Whether the deck was on air is captured before IsCurrentlyOnOutput is recomputed
				// from the main switcher's program row; a deck that was not on air only clears its
				// flags.
				bool autoPlayed = me || Model.IsCurrentlyOnOutput;
				wasInController = Model.AutoPlayInActivated;
				if (!me)
					Model.IsCurrentlyOnOutput = Model.MainSwitcherPane != null && Model.ColumnIndex == Model.MainSwitcherPane.ColumnIndexOnProgramRow;

                Model.IsAutoPlaying         = false;
                Model.AutoPlayInActivated   = false;
                Model.AutoPlayOutActivated  = false;

                if (!autoPlayed)
                    return;
            }

            if (Model == null || Model.PlayingPreset == null)
                return;

            // Extended play is kept only if the model is still playing; a single-clip preset
            // without it stops transport.
            Model.IsPerformingExtendedPlay = extendPlay && Model.IsPlaying;
			if (!Model.IsPerformingExtendedPlay && Model.PlayingPreset.SingleClipEnabled)
				TransportStop();

			if (Model == null || Model.PlayingPreset == null || Model.PlayingClip == null)
				return;
			// only switch if it wasn't set off in the manager (would unecasarily go into playlist recalculation, loosing animation)
			if (!wasInController)
				Model.SwitchOffAutoplay(true);

			if (!Model.IsPerformingExtendedPlay)
			{
				// Example: TransitionSpeed 1, preset Speed 50 and clip Speed 100 give max(0.1, 1)
				// × 0.5 × 1 × 1 = 0.5 seconds.
				double secondsToPause = Math.Max(0.1, Model.AutoPlayInActivated ? Model.ShowONTransitionSpeed : Model.TransitionSpeed) * (Model.PlayingPreset.Speed / 100d) *
					(Model.AutoPlayInActivated ? Model.PlayingPreset.ShowOnReplaySpeed / 100d : 1) * (Model.PlayingClip.Speed / 100d);

                if (!Model.PlayingPreset.SingleClipEnabled || Model.PlayingPreset.CurrentTime >= Model.PlayingPreset.PlayingClip.SafeClipOut - secondsToPause || Model.PlayingPreset.SingleClipEnabled || Model.PlayingPreset.ProjectTime >= Model.PlayingPreset.ProjectDuration - secondsToPause)
				{
					// A multi-clip preset rebuilds its playlist only when auto-play was switched
					// off in the controller. DoTransport receives the clip taken from
					// _autoPlayClip, and the model is then paused.
					if (wasInController && !Model.PlayingPreset.SingleClipEnabled)
						Model.UpdatePlaylist(Model.PlayingPreset);

					if (Model.PlayingPreset.SingleClipEnabled || wasInController)
						Model.DoTransport(0, true, false, playingClip);

                    Model.Pause();
				}
			}
		}
		#endregion

		public TimeCodeDisplay GetTimeCodeDisplay()
		{
			return TheTimeCodeDisplay;
		}

		public void RefreshOutput()
		{ }

		public bool Contains(ClipModel pli)
		{
			return false;
		}

		/// <summary>
		/// Resends the playing preset's playlist through UpdatePlaylist; does nothing without a
		/// model.
		/// </summary>
		public void SendXMLList()
		{
			if (Model == null)
				return;

			Model.UpdatePlaylist(Model.PlayingPreset);
		}

		#region UpdateTimeCode
		public void UpdateTimeCode(double time)
		{
			ScrubBar.Minimum = 0;
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Returns null for a null item or one whose DataContext is not a ClipModel.
		/// </summary>
		public static ClipModel GetClipFromListViewItem(ListViewItem item)
		{
			return item?.DataContext as ClipModel;
		}
		#endregion

		#region Override / Event Handling
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			// Ctrl+A is forwarded only while the list box itself has keyboard focus, sending "-1"
			// to the select-clips macro; the event is not marked handled, so the list box still
			// receives the key.
			if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && Keyboard.FocusedElement == MyListBox)
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_select_clips", "-1");
		}

		private void NotifyPropertyChanged(String property)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion

		#region Control_Loaded
		/// <summary>
		/// Runs once per instance. The context menu gets this control's name scope so names used
		/// inside it resolve.
		/// </summary>
		void Control_Loaded(object sender, RoutedEventArgs e)
		{
			if (DesignerProperties.GetIsInDesignMode(this)) //Return if we are in the VS Designer
				return;

			//Don't try to repeat this more than once
			if (m_Loaded)
				return;

			m_Loaded                    = true;

			NameScope.SetNameScope(TheContextMenu, NameScope.GetNameScope(this));

			// Without "clips" in the content types the speed controls are hidden, shrunk and
			// disabled.
			CanPlayVideo                = ContentTypes.ToLower().Contains("clips");

			if(!CanPlayVideo)
			{
				Speed_BG_Shape_Off      .Visibility = Visibility.Collapsed;
				SpeedSliderGrid         .Visibility = Visibility.Collapsed;
				
				TheSpeedSlider          .Width      = 10;
                TheSpeedSlider          .Visibility = Visibility.Collapsed;
                TheSpeedSlider          .IsEnabled  = false;
            }

			// Dock presets are looked up by name "Preset0", "Preset1" and so on up to
			// MaxNumPresets; a name that is not found leaves a null slot that is skipped.
			var Presets = new Preset[PresetDock.MaxNumPresets];

			for (int i = 0; i < PresetDock.MaxNumPresets; i++)
			{
				var name                = "Preset" + i;
				Presets[i]              = (Preset)Preset_Dock.FindName(name);
				if (Presets[i] == null)
					continue;

				Presets[i].SetAncestorTab(this);
				Presets[i].LoadThumbnailFromDisk();
				Presets[i].Deleted      += DDR_PresetDeleted;
				Presets[i].PreviewExport+= DDR_PreviewExport;
				Presets[i].Imported     += DDR_Import;
			}

			//Restore our selected preset
			if (Model != null)
			{
				//Update switcher bins
				for (int i = 0; i < Model.Presets.Count; i++)
				{
					UpdatePresetBin(i);
				}
			}

			string data             = null;
			// The saved index for this tab, keyed by the lowercased Name, selects the preset
			// directly from the array; a slot that was not found gives null.
			Preset_Dock.SelectedPreset      = Presets[SessionHandler.GetSessionHandler().LoadTabElement(Name.ToLower(), ref data)];

			// restore countdown
			if (String.Equals(SessionHandler.GetSessionHandler().GetAttribute(Name.ToLower() + "_is_countdown"), "false", StringComparison.OrdinalIgnoreCase))
				TheTimeCodeDisplay.IsCountdown = false;

			SessionHandler.GetSessionHandler().SaveForExit += delegate(object save_sender, EventArgs save_args)
			{
				SessionHandler.GetSessionHandler().SetAttribute(Name.ToLower() + "_is_countdown", TheTimeCodeDisplay.IsCountdown.ToString(), false);
			};
			
		}

		/// <summary>
		/// Links a dock panel to its preset model once: nothing happens if either index is out of
		/// range, the bin is already initialized, or the panel has no file name.
		/// </summary>
		private void UpdatePresetBin(int index)
		{
			var dockPresetPanel     = index < Preset_Dock.NumPresets ? Preset_Dock.GetPreset(index) : null;
			var presetModel         = Model == null || index >= Model.Presets.Count ? null : Model.Presets[index];
			if (presetModel == null || presetModel.BinInitialized || dockPresetPanel == null || String.IsNullOrEmpty(dockPresetPanel.Filename))
				return;

            // Two-way bindings keep the panel's on-disk flag and name tag in step with the model's
            // Enabled and Name.
            dockPresetPanel     .SetBinding(Preset.ExistsOnDiskProperty,    new Binding("Enabled"){Source = presetModel, Mode = BindingMode.TwoWay});
            dockPresetPanel     .SetBinding(Preset.NametagProperty,         new Binding("Name")   {Source = presetModel, Mode = BindingMode.TwoWay});
            
            // The bin directory is the preset file path without its extension, so "a/b.xml" gives
            // "a/b"; BinInitialized stops this from running again.
            presetModel         .Directory                    = Path.Combine(Path.GetDirectoryName(dockPresetPanel.Filename), Path.GetFileNameWithoutExtension(dockPresetPanel.Filename));
            presetModel         .BinInitialized               = true;
        }

        /// <summary>
        /// Without arguments it walks every preset from dock slot 0; for inserted presets
        /// startIndex shifts each item to its dock slot.
        /// </summary>
        private void UpdatePresets(IList<PresetModel> items = null, int startIndex = 0)
		{
			if (Model == null)
				return;

			if (items == null)
				items = Model.Presets;

			for (int index = 0; index < items.Count; index++)
			{
				var dockIndex       = index + startIndex;
				PresetModel item    = items[index];

				var dockPresetPanel = dockIndex < Preset_Dock.NumPresets ? Preset_Dock.GetPreset(dockIndex) : null;

				// make sure at least one preset is marked "enabled"
				if (item == Model.Presets[0])
				{
					if (!Model.Presets.Any(x => x.Enabled))
						Model.Presets[index].Enabled = true;
				}
				// make sure the preset has a name (used to be precluded by always loading the xml right away)
				if (String.IsNullOrEmpty(item.Name))
					item.Name = (dockIndex + 1).ToString();

				// grab the required info from the preset if active
				if (dockPresetPanel != null)
				{
					UpdatePresetBin(dockIndex);
				}
			}
		}

		void Presets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are handled; a change without new items, such as a removal, is
			// ignored. NewStartingIndex aligns the added presets with their dock slots.
			if (e.NewItems == null)
				return;

			UpdatePresets(e.NewItems.Cast<PresetModel>().ToArray(), e.NewStartingIndex);
		}
		#endregion


		private void SelectAngle(ClipModel clip, String path)
		{
			if (Model == null)
				return;

            Model.SelectAngle(clip, path);
        }

		/// <summary>
		/// The shortcut value is an angle index into the selected clip's angles, so "1" picks the
		/// second one. At least two angles are needed, the index must be in range, and its path
		/// must be non-empty and exist on disk.
		/// </summary>
		private void SelectAngleIndexHandler(object sender, ShortcutEventArgs e)
		{
			if (Model == null)
				return;

			if (Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null)
				return;

			var clip = Model.CurrentPreset.SelectedClip;
			var angles = GetAngles(clip);
			if (angles.Count < 2)
				return;

			var index = Convert.ToInt32(e.Value);
			if (index < 0 || index >= angles.Count || angles[index] == null || String.IsNullOrEmpty(angles[index].Path) || !File.Exists(angles[index].Path))
				return;

			// The root panel is marked as having no thumbnail before the angle is switched.
			ClipPanel panel = GetRootPanelFromItem(clip);
			if (panel != null)
			{
				panel.HasThumbnail = false;
			}

			SelectAngle(clip, angles[index].Path);
		}
    }

}
