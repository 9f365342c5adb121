using Components.UI.Config;
using Components.UI.Controls;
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
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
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

        public static readonly DependencyProperty ClipCurrentTimeProperty =
            DependencyProperty.Register("ClipCurrentTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipCurrentTimeChanged));

        public static readonly DependencyProperty PlaylistCurrentTimeProperty =
            DependencyProperty.Register("PlaylistCurrentTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_PlaylistCurrentTimeChanged));

        public static readonly DependencyProperty ClipCurrentEmbeddedTimeProperty =
            DependencyProperty.Register("ClipCurrentEmbeddedTime",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipCurrentEmbeddedTimeChanged));

        public static readonly DependencyProperty ClipClipInProperty =
            DependencyProperty.Register("ClipClipIn",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipInOutChanged));

        public static readonly DependencyProperty ClipClipOutProperty =
            DependencyProperty.Register("ClipClipOut",
            typeof(double), typeof(DDR), new PropertyMetadata(DP_ClipInOutChanged));

        private static ClipModel[] _itemsToCut = null;
        private ClipModel _autoPlayClip = null;
        private static KeyValuePair<DDR, Preset>? _presetToUpdate = null;
        private static DDR _ddrToCut = null;
        /// <summary>
        /// Number of frames left off the end when showing progress.
        /// </summary>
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

        public static readonly DependencyProperty Is4x2TransitionListProperty = 
            DependencyProperty.Register("Is4x2TransitionList", typeof(bool), typeof(DDR),
            new PropertyMetadata(false, DP_TransitionsLayoutChanged));

        /// <summary>
        /// Static constructor: subscribes once per process to the switcher's panel
        /// connect/disconnect event, shared by every DDR instance, which is why the panel state and
        /// its timer are static.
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
                        // The timer is stopped before Dispose so no further callback is scheduled;
                        // the delegate states are then blanked so neither media display stays
                        // assigned to a DDR while the panel is gone.
                        DisplayGeminiTimeCodeTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        
                        DisplayGeminiTimeCodeTimer.Dispose();
                        DisplayGeminiTimeCodeTimer = null;
                        var shortcuts = Shortcuts.Shortcuts.GetShortcuts();
                        shortcuts.SetState("media_delegate", string.Empty, "Me");
                        shortcuts.SetState("media2_delegate", string.Empty, "Me");
                    }
                }
            };
        }

        private bool _onLeftSide = true;
        private readonly int SkinnyPresetDockMouseHitWidth = 95,
                        WidePresetDockMouseHitWidth = 140;
        private int _presetDockHitWidth = 200;
        private BlockingCollection<string[]> _addFilesQueue = new BlockingCollection<string[]>();

        public DDR()
        {
            // Mandatory for Databinding
            DataContext = null;

            InitializeComponent();

            /// If this is in Designer mode, abort now
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The list box is taken out of the grid at start and the loading indicator shown
            // instead; it is expected to be put back once the playlist is ready.
            if (PlaylistGrid.Children.Contains(MyListBox))
                PlaylistGrid.Children.Remove(MyListBox);
            ThePlaylistLoadingIndicator.Visibility = Visibility.Visible;

            if (!HasPresetDock)
            {
                ThePresetDockGrid.Visibility = Visibility.Collapsed;
                PresetDock_Slideout.Visibility = Visibility.Collapsed;

                Clip_Player.Margin = new Thickness(0);
            }
            // Set explicitly so the layout-changed callback is not relied on for the default
            // value; the default is already false.
            SetValue(Is4x2TransitionListProperty, false);

            FrameworkElementFactory factory = new FrameworkElementFactory
                (typeof(DDRItemsPanel));

            factory.SetValue(DDRItemsPanel.IsItemsHostProperty, true);

            factory.SetValue(DDRItemsPanel.ItemWidthProperty, 178d);
            factory.SetValue(DDRItemsPanel.ItemHeightProperty, 144d);
            factory.SetValue(Panel.MarginProperty, new Thickness(0, 0, 10, 0));

            ItemsPanelTemplate template = new ItemsPanelTemplate();
            template.VisualTree = factory;
            MyListBox.ItemsPanel = template;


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

            // Clip in/out are one-way because they only drive the display here; the times above
            // are two-way so scrubbing writes back to the playing preset.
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

            // Entry 0 is the program row; M/E rows follow sorted by default name at indices
            // starting from 1, matching AutoPlaySwitcherIndex where 0 means program.
            AutoPlaySwitcherRowCombobox.AddMenuItem(LocalizedString.GetStringResource("PgmAllCaps"), null, true, null, 0);
            ObjectDataProvider _colDataSource = TryFindResource("TheColumnListSource") as ObjectDataProvider;
            var OrderedKeys = ColumnList.GetColumnList().Where(x => x.Type == Constants.ColumnType.ME).OrderBy(x => x.DefaultName).ToArray();
            for (int i = 0; i < OrderedKeys.Length; i++)
            {
                AutoPlaySwitcherRowCombobox.AddMenuItem(OrderedKeys[i].DefaultName, null, true, null, i + 1).SetBinding
                    (HeaderedItemsControl.HeaderProperty, new Binding("ColumnList[" + OrderedKeys[i].Id + "].CustomLongName") { Source = _colDataSource });
            }

            var shortcuts = Shortcuts.Shortcuts.GetShortcuts();

            shortcuts.SetState("lcd_media_gemini", string.Empty);
            shortcuts.SetState("lcd_media2_gemini", string.Empty);

            shortcuts.AttachToStateChange("media_delegate", OnMediaDelegateChanged);
            shortcuts.AttachToStateChange("media2_delegate", OnMediaDelegateChanged);

            // The keys are seeded with empty text so the dictionary always carries both displays,
            // even for the one this DDR does not drive.
            _concurrentDict.TryAdd("lcd_media_gemini", string.Empty);
            _concurrentDict.TryAdd("lcd_media2_gemini", string.Empty);

            _lcdTimer.Interval = TimeSpan.FromMilliseconds(_interval);
            _lcdTimer.Tick += (timerSender, timerArgs) =>
            {
                if (DDR.GeminiConnected)
                {
                    bool noPlayingClip = Model.PlayingClip == null;

                    _sbClipName.Append(noPlayingClip ? string.Empty : Model.PlayingClip.DisplayIndex.ToString())
                                .Append(" ").Append(noPlayingClip ? string.Empty : Model.PlayingClip.Alias);

                    _sbTimeCode1.Append(TheTimeCodeDisplay.OutputString); // Current Time
                    _sbTimeCode2.Append(TimeCodeDisplay2.OutputString); // Project Time
                    _sbClipComment.Append("Comment: ").Append(noPlayingClip ? string.Empty : Model.PlayingClip.Comment);

                    // The 80-character line is built as fixed-width fields: name 14 + space 1 +
                    // current time 13 + project time 12 + comment 40 = 80, so each field always
                    // starts at the same column on the panel display.
                    _sbLcdTimer.Append(ControlsHelper.TruncateAndPadRightByteLength(_sbClipName.ToString(), 14))
                                .Append(" ")
                                .Append(_sbTimeCode1.ToString().PadRight(13))
                                .Append(_sbTimeCode2.ToString().PadRight(12))
                                .Append(ControlsHelper.TruncateAndPadRightByteLength(_sbClipComment.ToString(), 40));

                    // Only a changed line is queued; the queue holds at most 2 entries and Add
                    // blocks when full, so pushing every 155 ms tick regardless would stall the UI
                    // thread once the consumer falls behind.
                    if (string.CompareOrdinal(_sbLcdTimer.ToString(), _sbPreviousLcdDisplay.ToString()) != 0)
                    {
                        _sbPreviousLcdDisplay.Length = 0;
                        _sbPreviousLcdDisplay.Append(_sbLcdTimer);

                        // _geminiPlaya is a flag set, so one DDR can feed both media displays at
                        // once; each flag is tested on its own rather than with an else.
                        if ((_geminiPlaya & _geminiMediaPlaya.Media) == _geminiMediaPlaya.Media)
                            _concurrentDict["lcd_media_gemini"] = ControlsHelper.Truncate(_sbLcdTimer.ToString(), 80);

                        if ((_geminiPlaya & _geminiMediaPlaya.Media2) == _geminiMediaPlaya.Media2)
                            _concurrentDict["lcd_media2_gemini"] = ControlsHelper.Truncate(_sbLcdTimer.ToString(), 80);

                        // The same shared dictionary instance is queued each time, so the consumer
                        // sees whichever values are current when it takes it, not a snapshot from
                        // this tick.
                        _lcdDisplayBlkColl.Add(_concurrentDict);
                    }
                    // The builders are reused across ticks to avoid allocations, so they must be
                    // emptied here even when nothing was sent, or the next tick would append to
                    // stale text.
                    _sbLcdTimer.Length = 0;
                    _sbClipName.Length = 0;
                    _sbTimeCode1.Length = 0;
                    _sbTimeCode2.Length = 0;
                    _sbClipComment.Length = 0;

                    return;
                }
                // When the panel is already connected at the switcher level but this flag is still
                // false (for example the connect event fired before this control existed), the
                // tick performs the connect step itself.
                if (Switcher.Switcher.IsGeminiConnected)
                    GeminiHasConnected();

            };
        }
        private static void GeminiHasConnected()
        {
            // Both the connect event and the UI timer tick can call this; the flag makes the
            // second call a no-op so only one timer is created.
            if (GeminiConnected)
                return;

            GeminiConnected = true;
            // The timer is one-shot (period Infinite); ProcessDDRTimeCodes is responsible for
            // rescheduling it if it should keep running.
            DisplayGeminiTimeCodeTimer = new Timer(ProcessDDRTimeCodes, null, _interval, Timeout.Infinite);
            // Clearing the previous line forces the next tick to send a full update to a freshly
            // connected panel even if the text is unchanged.
            _sbPreviousLcdDisplay.Clear();
            // After a short delay the current delegate states are read back and set again with the
            // final argument true, so listeners attached since the connect receive the current
            // owner of each media display.
            Task.Delay(555).ContinueWith(_ =>
            {
                var ddrOne = Shortcuts.Shortcuts.GetShortcuts().GetState("media_delegate") as string;
                var ddrTwo = Shortcuts.Shortcuts.GetShortcuts().GetState("media2_delegate") as string;
                Shortcuts.Shortcuts.GetShortcuts().SetState("media_delegate", ddrOne, "Me", true);
                Shortcuts.Shortcuts.GetShortcuts().SetState("media2_delegate", ddrTwo, "Me", true);
            });
        }

        /// <summary>
        /// The finalizer may run on the finalizer thread; CompleteAdding marks the shared static
        /// queue as finished, which ends adding for every DDR, not only this one.
        /// </summary>
        ~DDR()
        {
            if (DisplayGeminiTimeCodeTimer != null)
            {
                DisplayGeminiTimeCodeTimer.Dispose();
            }
            if (_lcdTimer != null)
            {
                if (_lcdTimer.IsEnabled)
                    _lcdTimer.Stop();
                _lcdTimer = null;
            }
            if (_lcdDisplayBlkColl != null)
            {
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

        public DDRModel Model
        {
            get { return _Model; }
            // Handlers are detached from the old model before the swap so a replaced model cannot
            // keep raising events into this control.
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
                    // Presets are rebuilt before subscribing to CollectionChanged, so the initial
                    // fill is not also handled as a change notification.
                    UpdatePresets(null, 0);
                    value.Presets.CollectionChanged += Presets_CollectionChanged;
                    AttachHandlersToShortcuts();
                    Model.SelectionChanged += Model_SelectionChanged;
                }

                NotifyPropertyChanged("Model");
            }
        }

        private void Model_SelectionChanged(object sender, DDRModel.SelectionChangedEventArgs e)
        {
            // Selection changes raised by this control are ignored to avoid reapplying its own
            // selection to the list box.
            if (e.Caller == this)
                return;

            MyListBox.SelectItems(e.Clips);
        }

        public int DDRIndex
        {
            get { return _ddrIndex; }
            set 
            {
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                // In the simulator product no model is requested, so Model stays null there.
                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Simulator)
                {
                    return;
                }

                _ddrIndex = value;
                var numPresets = Preset_Dock.NumPresets;

                // The model arrives asynchronously and possibly off the UI thread, hence every
                // handler body below is marshalled with InvokeIfNecessary before touching controls
                // or the model.
                AllDDRsModel.GetModelAsync(value, numPresets, false, (ddrModel) =>
                {
                    ddrModel.DDRSwitchedOffMainRequested += (c, d) =>
                    {
                        NetUtilities.InvokeIfNecessary(() =>
                        {
                            if (ddrModel.PlayingPreset != null)
                            {
                                // Off-main is only handled when the playing preset autoplays onto
                                // a switcher row (index 0 means no row) or the DDR is currently on
                                // output.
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

                        // Called once by hand so the view reflects a preset that was already
                        // playing before the handler was attached.
                        DDRModel_PlayingPresetChanged(Model, null);

                        var simInputs = ColumnList.GetColumnList(Constants.ColumnType.VCLP_SIM_DDR_1).OrderBy(x => x.ColumnIndex).ToList();

                        if (simInputs != null)
                        {
                            // Only DDRs whose index has a matching simulated input column
                            // subscribe; higher indices silently get no simulated input updates.
                            if (Model.DDRIndex <= simInputs.Count - 1)
                            {
                                var col = simInputs[Model.DDRIndex];
                                if (col != null)
                                {
                                    col.SimInpData.Twin.SimulatedInputDataChanged += DDRIncSimInpDataChanged;
                                }
                            }
                        }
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
        /// Bounded to 2 entries; Add blocks the caller while the queue is full.
        /// </summary>
        private static BlockingCollection<ConcurrentDictionary<string, string>> _lcdDisplayBlkColl = new BlockingCollection<ConcurrentDictionary<string, string>>(2);
        private static ConcurrentDictionary<string, string> _concurrentDict = new ConcurrentDictionary<string, string>();
        private DispatcherTimer _lcdTimer = new DispatcherTimer();
        private StringBuilder _sbLcdTimer = new StringBuilder(80);
        private StringBuilder _sbTimeCode1 = new StringBuilder(13);
        private StringBuilder _sbTimeCode2 = new StringBuilder(12);
        private StringBuilder _sbClipName = new StringBuilder(14);
        private StringBuilder _sbClipComment = new StringBuilder(40);

        private static Timer DisplayGeminiTimeCodeTimer = null;
        /// <summary>
        /// Milliseconds; used both for the UI tick that builds the display line and for the
        /// one-shot panel timer.
        /// </summary>
        private static int _interval = 155;
        private static StringBuilder _sbPreviousLcdDisplay = new StringBuilder(80);

        private MenuItem addToPublishMenuItem;
        private MenuItem addToBuffersMenuItem;
        private string _contentTypes;
        private bool _canSetPresetBinThumbnail = false;

        private bool _sendSelectionToMacroDisabled = false;

        DDR._geminiMediaPlaya _geminiPlaya = DDR._geminiMediaPlaya.None;
        public static bool GeminiConnected = false;
        public static bool showMe = true;
    }

}
