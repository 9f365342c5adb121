/*
 * Presents a loaded .docx script in a scrolling rich text view and drives a PrompterNdiOutput that
 * renders the same script as a prompter feed and reports scroll position, layout, load progress
 * and tooltips back through events. Display settings such as font, size, margins, flips, eyeline
 * and speed are forwarded to the output whenever they change and written to the session under
 * "word_automation" once LateInit has set _isInitialized; LateInit restores them first and then
 * asks for the script to be reloaded. During playback OnTimeUpdated feeds the automation engine
 * and stops at either end, while RenderCallback keeps the on-screen viewer following the output
 * unless the user has scrolled by hand. DDR play-state changes pause and resume the output when
 * the engine has asked to wait for a clip. Reload loads the file on a background task, finishes on
 * the dispatcher and starts a file watcher that only flags changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.CG.GDI;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video.DataLink;
using Processing.Text.CLR;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Interaction logic for PrompterDisplay.xaml
    /// </summary>
    public partial class PrompterDisplay : UserControl, INotifyPropertyChanged, IAutomationLateInit
    {
        /// <summary>
        /// Raised by NotifyPropertyChanged from every notifying setter so XAML bindings pick up new
        /// values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Speeds between -0.15 and 0.15 count as stopped: a ScrollSpeed outside this band starts
        /// playback, and starting playback with a speed inside it replaces the speed with
        /// DefaultSpeed. Being static, it is shared by every instance.
        /// </summary>
        public static double DeadZoneValue = 0.15;
        /// <summary>
        /// Filled in the constructor only when automation is supported; LateInit searches it by GDI
        /// name to restore the saved font.
        /// </summary>
        public ObservableCollection<MappedFont> allfonts;
        /// <summary>
        /// Holds the SCRIPT_ data link keys that Reload fills from the document and that
        /// UnloadScript and failed loads blank out.
        /// </summary>
        DataLinkStateData _DataLinkState = DataLinkStateData.GetDataLinkStateData();
        const double DefaultSpeed = 0.3;
        string _docxFilename = string.Empty;
        bool _doHeadings = true;
        bool _doComments = true;
        AudioMixer4 _audioMixer;
        bool _isDocLoaded;
        bool _isEyelineOnRight;
        bool _isPlaying;
        bool _isScrollLocked = true;
        int _xres = 1280;
        int _yres = 720;
        int _leftMargin = 50;
        int _rightMargin = 50;
        double _scrollSpeed;
        MappedFont _selectedFont;
        int _prompterFontSize = 80;
        bool _isFlippedHorizontally;
        bool _isFlippedVertically;
        /// <summary>
        /// Pixel offset of the eyeline from the top of the output; the shift+double-click handler
        /// restores this same value.
        /// </summary>
        double _eyelineIndicatorPosition = 237;
        /// <summary>
        /// Initial value matches the default Yres; UpdateSpacing replaces it as soon as the
        /// eyeline, font or font size changes.
        /// </summary>
        int _topSpacing = 720;
        int _bottomSpacing = 720;
        bool _isLoading;
        int _loadProgress;
        bool _isFileChanged;
        const string _scutPrefix = "livestory";
        bool _isInitialized = false;
        /// <summary>
        /// Null until CreateNdiOutput runs and again after DestroyNdiOutput, so most members check
        /// it before forwarding a value.
        /// </summary>
        PrompterNdiOutput _ndiPrompter;
        /// <summary>
        /// Last position reported by the output through OnTimeUpdated; RenderCallback scrolls the
        /// viewer to it and OnTimeUpdated compares against it to detect direction.
        /// </summary>
        double _scrollPosition;
        /// <summary>
        /// Largest scroll offset, set from the content height in OnScrollContentSizeChanged and
        /// used as the forward stop point during playback.
        /// </summary>
        int _maxScroll;
        /// <summary>
        /// Offset inside the indicator grid where the drag began; null when no drag is in progress.
        /// </summary>
        Point? _indicatorClickPosition = null;
        SimpleWordDoc _wordDoc;
        /// <summary>
        /// DDR index to last known play state. The constructor seeds indexes 0 to 4, and
        /// SetDdrPlayState reads the stored entry before writing, so callers are expected to stay
        /// within the seeded indexes.
        /// </summary>
        Dictionary<int, bool> _ddrPlayStates = new Dictionary<int, bool>();
        AutomationEngine _automationEngine = new AutomationEngine();
        /// <summary>
        /// Section start offsets from the last layout update; NextSection and PreviousSection scan
        /// them as an ascending list.
        /// </summary>
        List<int> _sectionOffests = new List<int>();
        /// <summary>
        /// Starts at -1 so the first frame with any real position scrolls the viewer.
        /// </summary>
        double _lastScrollPosition = -1;
        /// <summary>
        /// Stays 0 until the content has been measured, which keeps RenderCallback from scrolling
        /// before there is anything to show.
        /// </summary>
        double _scrollHeight = 0;
        bool _shortcutsAttached = false;
        FileSystemWatcher _watcher;
        /// <summary>
        /// One-shot flag set by LayoutChanged so the ScrollChanged caused by a relayout does not
        /// push a stale offset to the output.
        /// </summary>
        bool _ignoreScrollEvents;

        /// <summary>
        /// Read once per instance. Anything other than "true", in any letter case, disables most of
        /// the control: the constructor returns before fonts and the render hook, and LateInit,
        /// Reload and UnloadScript return at once.
        /// </summary>
        bool _supports_automation = FrameWork.Versions.CLR.Access.Setting("/features/word_automation").Equals("true", StringComparison.OrdinalIgnoreCase);

        public PrompterDisplay()
        {
            // Seeds DDR indexes 0 to 4 as stopped so IsAnyDdrPlaying and the transition checks in
            // SetDdrPlayState have a previous state to compare with.
            for(int i=0; i<5; i++)
                _ddrPlayStates[i] = false;

            InitializeComponent();

            // Engine events are wired even when automation is off; OnSaveForExit removes them
            // again.
            _automationEngine.PauseForDdr += OnPauseForDdr;
            _automationEngine.WaitProgress += OnWaitProgressChanged;

            if (!_supports_automation)
                return;

            allfonts = new ObservableCollection<MappedFont>();
            foreach (MappedFont mf in FontHandler.Instance.FontCollection()) {
                allfonts.Add(mf);
            }

            // Runs RenderCallback once per rendered frame for as long as the control lives.
            CompositionTarget.Rendering += RenderCallback;
            AttachToShortcuts();
            
        }

        void OnColumnNameChanged(object sender, EventArgs e)
        {
            IsFileChanged = true;
        }

        /// <summary>
        /// Runs at most once. _isInitialized is set only at the end, so every setter called while
        /// restoring sees it false and does not write the value straight back to the session or,
        /// for ScrollSpeed, start playback.
        /// </summary>
        public void LateInit()
        {   
            if (_isInitialized)
                return;

            if (!_supports_automation)
                return;

            // subscribe to changes in col list
            foreach (Column col in ColumnList.GetColumnList())
            {
                // Any column rename marks the script as changed so the operator knows a reload is
                // due.
                col.LongNameChanged += OnColumnNameChanged;
                col.ShortNameChanged += OnColumnNameChanged;
            }

            var sh = SessionHandler.GetSessionHandler();
            // Tears down the output, watcher and engine when the session saves for exit.
            sh.SaveForExit += OnSaveForExit;

            // load font
            string fontName = sh.GetAttribute("SelectedFont", "word_automation");
            // With nothing stored the font falls back to Arial; the first font in allfonts whose
            // GDI name matches becomes the selection.
            if (string.IsNullOrEmpty(fontName))
                fontName = "Arial";

            foreach (MappedFont mf in allfonts) {
                if (mf.GDIName == fontName) {
                    SelectedFont = mf;
                    break;
                }
            }

            // Scratch values shared by the restore calls below; each Deserialize helper writes its
            // value only when it returns true, so a leftover value from an earlier read is never
            // applied.
            int intVal = 0;
            bool boolVal = false;
            double doubleVal = 0;
            string stringVal = string.Empty;

            // restore everything
            if (DeserializeInt("PrompterFontSize", "word_automation", ref intVal))
                PrompterFontSize = intVal;

            if (DeserializeBool("DoComments", "word_automation", ref boolVal))
                DoComments = boolVal;

            if (DeserializeBool("DoHeadings", "word_automation", ref boolVal))
                DoHeadings = boolVal;

            if (DeserializeBool("IsFlippedHorizontally", "word_automation", ref boolVal))
                IsFlippedHorizontally = boolVal;

            if (DeserializeBool("IsFlippedVertically", "word_automation", ref boolVal))
                IsFlippedVertically = boolVal;

            if (DeserializeInt("LeftMargin", "word_automation", ref intVal))
                LeftMargin = intVal;

            if (DeserializeInt("RightMargin", "word_automation", ref intVal))
                RightMargin = intVal;

            if (DeserializeDouble("EyelineIndicatorPosition", "word_automation", ref doubleVal))
                EyelineIndicatorPosition = doubleVal;

            // When a font name is stored it is resolved again through GDIFontHandler, replacing
            // the match found in allfonts above.
            if (DeserializeString("SelectedFont", "word_automation", ref stringVal))
                SelectedFont = GDIFontHandler.GetHandler().GetMapped(stringVal);

            if (DeserializeInt("PrompterFontSize", "word_automation", ref intVal))
                PrompterFontSize = intVal;

            // do last so that everything is setup when the script is loaded
            DocxFilename = sh.GetAttribute("current_script", "word_automation");

            // Text column width is the output width minus both margins, for example 1280 - 50 - 50
            // = 1180 with the defaults.
            ScrollStack.Width = Xres - LeftMargin - RightMargin;
            var margin = ScrollStack.Margin;
            margin.Right = RightMargin;
            margin.Left = LeftMargin;
            ScrollStack.Margin = margin;

            // A stored script path is handed to the shortcut system as livestory_reload_script;
            // without one an empty output is created so a prompter feed exists anyway.
            if (!string.IsNullOrEmpty(DocxFilename))
                Shortcuts.Shortcuts.GetShortcuts().TriggerShortcutNoLog("livestory_reload_script");
            else
                CreateNdiOutput();

            _isInitialized = true;
        }

        /// <summary>
        /// Pressing on the viewer during playback unlocks auto-follow so RenderCallback stops
        /// pulling the view back to the output position.
        /// </summary>
        private void TheScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ManualScroll();
        }

        private void TheScrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button while stopped relocks, so the next playback follows the output
            // again.
            if (!IsPlaying)
                IsScrollLocked = true;
        }

        private void TheScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ManualScroll();
        }

        private void TheScrollViewer_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // Touches that start within 70 pixels of the left edge are cancelled so they cannot
            // drag the view; other touches count as a manual scroll.
            if (e.ManipulationOrigin.X < 70.0)
            {
                e.Cancel(); // do not allow screen drag
                return;
            }

            ManualScroll();
        }
        /// <summary>
        /// Only has an effect while playing; OnScrollSyncButtonClick or starting playback sets the
        /// lock again.
        /// </summary>
        void ManualScroll()
        {
            if (IsPlaying)
                IsScrollLocked = false;
        }

        /// <summary>
        /// While stopped, the viewer drives the output position; while playing the output drives
        /// the viewer through RenderCallback, so pushing offsets back here would make the two
        /// fight.
        /// </summary>
        private void TheScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            if (_ignoreScrollEvents)
            {
                // Consumes the flag so only the first scroll event after a layout change is
                // skipped.
                _ignoreScrollEvents = false;
                return;
            }

            if (!_isPlaying)
                SetOutputPosition(e.VerticalOffset);
        }

        void SetOutputPosition(double position)
        {
            if (_ndiPrompter != null)
            {
                // The offset is truncated to an int, so 123.7 becomes 123.
                _ndiPrompter.Position = (int)position;
            }
        }

        /// <summary>
        /// Stored here and forwarded to the current output; CreateNdiOutput and Reload also pass it
        /// to each new output and word document.
        /// </summary>
        public AudioMixer4 AudioMixer
        {
            get
            {
                return _audioMixer;
            }
            set
            {
                if (_ndiPrompter != null)
                {
                    _ndiPrompter.AudioMixer = value;
                }

                _audioMixer = value;
            }
        }

        /// <summary>
        /// True as soon as one stored entry is playing; with every seeded entry false it returns
        /// false.
        /// </summary>
        public bool IsAnyDdrPlaying()
        {
            foreach(var i in _ddrPlayStates)
            {
                if (i.Value == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the incoming state with the stored previous one before overwriting it, and only
        /// reacts while an output exists, playback is on and DoComments is set.
        /// </summary>
        public void SetDdrPlayState(int ddrIndex, bool playState)
        {            
            if (_ndiPrompter != null)
            {
                // newPlayState holds the incoming state. _ddrPlayStates[ddrIndex] still holds the
                // old one until it is written further down.
                var newPlayState = playState;
                if (IsPlaying && DoComments) // only mess with _ndiPrompter if we are playing
                {
                    // react to the video we are waiting for
                    if (ddrIndex == DdrPauseIndex)
                    {
                        // Example: with DdrPauseIndex 2, DDR 2 going from playing to stopped
                        // resumes the output and clears the wait; DDR 2 starting instead halts the
                        // output.
                        if (_ddrPlayStates[ddrIndex] == true && newPlayState == false)
                        {
                            // resume playing
                            _ndiPrompter.IsPlaying = true;
                            DdrPauseIndex = -1;
                        }
                        else if (_ddrPlayStates[ddrIndex] == false && newPlayState == true)
                        {
                            // stop playing
                            _ndiPrompter.IsPlaying = false;
                        }
                    }

                    // Any DDR that just stopped is reported to the engine, whether or not it is
                    // the one being waited for.
                    if (newPlayState == false && _ddrPlayStates[ddrIndex] == true) // if this just stopped
                    {
                        _automationEngine.OnDdrStopped(ddrIndex);
                    }
                }   

            }

            // Stored every time, even with no output or while stopped, so the next call compares
            // against the real previous state.
            _ddrPlayStates[ddrIndex] = playState;

            if (_ndiPrompter != null)
            {
                // The clip progress on the output tracks whether any DDR is playing, independent
                // of play state.
                _ndiPrompter.IsClipProgressVisible = IsAnyDdrPlaying();
            }

            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                // The local bar shows only when a DDR plays, comments are on and the prompter is
                // playing; it is posted to the dispatcher because callers may be on another
                // thread.
                DdrProgressBar.Visibility = IsAnyDdrPlaying() && DoComments && IsPlaying ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// -1 means no DDR wait. OnPauseForDdr sets it; play-state changes, a resume, section jumps
        /// and GoToStart clear it.
        /// </summary>
        public int DdrPauseIndex
        {
            get;
            set;
        } = -1;

        /// <summary>
        /// Result of the last document load; Reload and UnloadScript reset it. It raises no change
        /// notification.
        /// </summary>
        public bool Error
        {
            get;
            set;
        }

        /// <summary>
        /// Reads 0 while there is no output. Setting it updates the local bar and, when present,
        /// the output as a float.
        /// </summary>
        public double ClipProgress
        {
            get
            {
                if (_ndiPrompter == null)
                    return 0;
                return (double) _ndiPrompter.ClipProgress;
            }
            set
            {
                DdrProgressBar.Value = value;
                if (_ndiPrompter != null)
                {
                    _ndiPrompter.ClipProgress = (float)value;
                }
            }
        }

        /// <summary>
        /// Has no null check, so it may only be used while an output exists.
        /// </summary>
        public double ShuttleSpeed
        {
            get
            {
                return (double)_ndiPrompter.ShuttleSpeed;
            }
            set
            {
                _ndiPrompter.ShuttleSpeed = (float)value;
            }
        }

        /// <summary>
        /// Only stores and notifies; loading happens in Reload, which reads this value.
        /// </summary>
        public string DocxFilename
        {
            get
            {
                return _docxFilename;
            }
            set
            {
                if (value != _docxFilename)
                {
                    _docxFilename = value;
                    NotifyPropertyChanged("DocxFilename");
                }
            }
        }

        /// <summary>
        /// Set from load progress events when loading finishes and cleared by UnloadScript.
        /// </summary>
        public bool IsDocLoaded
        {
            get
            {
                return _isDocLoaded;
            }
            set
            {
                if (value != _isDocLoaded)
                {
                    _isDocLoaded = value;
                    NotifyPropertyChanged("IsDocLoaded");
                }
            }
        }

        /// <summary>
        /// Follows the right-to-left flag reported when the output finishes loading.
        /// </summary>
        public bool IsEyelineOnRight
        {
            get
            {
                return _isEyelineOnRight;
            }
            set
            {
                if (value != _isEyelineOnRight)
                {
                    _isEyelineOnRight = value;
                    NotifyPropertyChanged("IsEyelineOnRight");
                }
            }
        }

        /// <summary>
        /// On a real change it clears the DDR wait, hides and zeroes the wait progress on the
        /// output, and forwards the state to the output and the engine.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                if (value != _isPlaying)
                {
                    _isPlaying = value;
                    DdrPauseIndex = -1; // reset when play state changes

                    if (_ndiPrompter != null)
                    {
                        _ndiPrompter.WaitProgress = 0;
                        _ndiPrompter.IsWaitProgressVisible = false;
                        _ndiPrompter.IsPlaying = _isPlaying;
                    }

                    if (_automationEngine != null)
                    {
                        _automationEngine.IsPlaying = _isPlaying;
                    }

                    if (_isPlaying)
                    {
                        // Example: starting playback with a speed of 0.1 sets the speed to 0.3
                        // first, because 0.1 lies inside the dead zone.
                        if (ScrollSpeed <= DeadZoneValue && ScrollSpeed >= -DeadZoneValue)
                        {
                            ScrollSpeed = DefaultSpeed;
                        }

                        // Starting playback always re-enables auto-follow, undoing any earlier
                        // manual scroll.
                        IsScrollLocked = true;
                    }

                    NotifyPropertyChanged("IsPlaying");
                }

                // Runs on every assignment, changed or not, so the DDR bar always matches the
                // current state.
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    DdrProgressBar.Visibility = IsAnyDdrPlaying() && DoComments && _isPlaying ? Visibility.Visible : Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// Forwarded to the automation engine and stored in the session once initialization has
        /// finished.
        /// </summary>
        public bool DoHeadings
        {
            get
            {
                return _doHeadings;
            }
            set
            {
                if (value != _doHeadings)
                {
                    _doHeadings = value;
                    if (_automationEngine != null)
                    {
                        _automationEngine.DoHeadings = _doHeadings;
                    }
                    NotifyPropertyChanged("DoHeadings");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("DoHeadings", _doHeadings.ToString(), "word_automation", true);
                }
            }
        }

        /// <summary>
        /// Also gates the DDR pause handling in SetDdrPlayState and the DDR progress bar.
        /// </summary>
        public bool DoComments
        {
            get
            {
                return _doComments;
            }
            set
            {
                if (value != _doComments)
                {
                    _doComments = value;
                    if (_automationEngine != null)
                    {
                        _automationEngine.DoComments = _doComments;
                    }
                    NotifyPropertyChanged("DoComments");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("DoComments", _doComments.ToString(), "word_automation", true);
                }
            }
        }

        /// <summary>
        /// While true and playing, RenderCallback moves the viewer to each new output position.
        /// </summary>
        public bool IsScrollLocked
        {
            get
            {
                return _isScrollLocked;
            }
            set
            {
                if (value != _isScrollLocked)
                {
                    _isScrollLocked = value;
                    NotifyPropertyChanged("IsScrollLocked");
                }
            }
        }

        /// <summary>
        /// After initialization any speed outside the dead zone starts playback, for example -0.5
        /// starts reverse scrolling; a speed inside the band does not stop it.
        /// </summary>
        public double ScrollSpeed
        {
            get
            {
                return _scrollSpeed;
            }
            set
            {
                if (value != _scrollSpeed)
                {
                    _scrollSpeed = value;
                    if (_ndiPrompter != null)
                        _ndiPrompter.Speed = _scrollSpeed;

                    if (_isInitialized)
                    {
                        if (_scrollSpeed < -DeadZoneValue || _scrollSpeed > DeadZoneValue)
                            IsPlaying = true;
                    }

                    NotifyPropertyChanged("ScrollSpeed");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("ScrollSpeed", FixedConvert.ToString(_scrollSpeed), "word_automation", false);
                }
            }
        }

        /// <summary>
        /// After initialization this also starts playback, since 0.3 lies outside the 0.15 dead
        /// zone.
        /// </summary>
        public void ResetSpeed()
        {
           ScrollSpeed = DefaultSpeed;
        }

        /// <summary>
        /// Only stores and notifies; the column width uses it the next time a margin changes or a
        /// script loads.
        /// </summary>
        public int Xres
        {
            get
            {
                return _xres;
            }
            set
            {
                if (value != _xres)
                {
                    _xres = value;
                    NotifyPropertyChanged("Xres");
                }
            }
        }

        /// <summary>
        /// Used by UpdateSpacing and for _maxScroll; changing it does not recompute either by
        /// itself.
        /// </summary>
        public int Yres
        {
            get
            {
                return _yres;
            }
            set
            {
                if (value != _yres)
                {
                    _yres = value;
                    NotifyPropertyChanged("Yres");
                }
            }
        }

        /// <summary>
        /// Recomputes spacing, forwards the margin, resizes the text column on the UI thread and
        /// stops playback through LayoutChanged. Example: Xres 1280, left 100, right 50 gives a
        /// 1130 pixel column.
        /// </summary>
        public int LeftMargin
        {
            get
            {
                return _leftMargin;
            }
            set
            {
                if (value != _leftMargin)
                {
                    _leftMargin = value;
                    UpdateSpacing();
                    if (_ndiPrompter != null)
                        _ndiPrompter.LeftMargin = _leftMargin;

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        var margin = ScrollStack.Margin;
                        margin.Left = _leftMargin;
                        ScrollStack.Width = Xres - _leftMargin - _rightMargin;
                        ScrollStack.Margin = margin;
                    });
                    LayoutChanged();
                    NotifyPropertyChanged("LeftMargin");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("LeftMargin", _leftMargin.ToString(), "word_automation", false);
                }
            }
        }

        /// <summary>
        /// Same sequence as LeftMargin, applied to the right side.
        /// </summary>
        public int RightMargin
        {
            get
            {
                return _rightMargin;
            }
            set
            {
                if (value != _rightMargin)
                {
                    _rightMargin = value;
                    UpdateSpacing();

                    if (_ndiPrompter != null)
                        _ndiPrompter.RightMargin = _rightMargin;

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        var margin = ScrollStack.Margin;
                        margin.Right = _rightMargin;
                        ScrollStack.Width = Xres - _leftMargin - _rightMargin;
                        ScrollStack.Margin = margin;
                    });
                    LayoutChanged();
                    NotifyPropertyChanged("RightMargin");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("RightMargin", _rightMargin.ToString(), "word_automation", false);
                }
            }
        }

        /// <summary>
        /// A null font or one without a GDI name is stored but not applied to the document or
        /// output and not written to the session.
        /// </summary>
        public MappedFont SelectedFont
        {
            get
            {
                return _selectedFont;
            }
            set
            {
                if (value != _selectedFont)
                {
                    _selectedFont = value;
                    UpdateSpacing();

                    // Filled inside the UI-thread block and read afterwards to decide whether
                    // there is a name to persist.
                    string selectedFontGdi = string.Empty;
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        if (_selectedFont != null && !string.IsNullOrEmpty(_selectedFont.GDIName))
                        {
                            selectedFontGdi = _selectedFont.GDIName;
                            if (_wordDoc != null && _wordDoc.Document != null)
                            {
                                _wordDoc.Document.FontFamily = new FontFamily(_selectedFont.WPFName);
                                _wordDoc.Document.FontStyle = SelectedFont.Style;
                            }

                            if (_ndiPrompter != null)
                            {
                                _ndiPrompter.PrompterFontFamily = new FontFamily(_selectedFont.WPFName);
                                _ndiPrompter.PrompterFontStyle = _selectedFont.Style;
                            }
                        }
                    });
                    LayoutChanged();
                    NotifyPropertyChanged("SelectedFont");
                    if (_isInitialized && !String.IsNullOrEmpty(selectedFontGdi))
                        SessionHandler.GetSessionHandler().SetAttribute("SelectedFont", selectedFontGdi, "word_automation", true);
                }
            }
        }

        /// <summary>
        /// Spacing depends on the font size, so it is recomputed before the new size reaches the
        /// document and the output.
        /// </summary>
        public int PrompterFontSize
        {
            get
            {
                return _prompterFontSize;
            }
            set
            {
                if (value != _prompterFontSize)
                {
                    _prompterFontSize = value;
                    UpdateSpacing();

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        if (_wordDoc != null && _wordDoc.Document != null)
                            _wordDoc.Document.FontSize = _prompterFontSize;
                    });

                    if (_ndiPrompter != null)
                    {
                        _ndiPrompter.PrompterFontSize = _prompterFontSize;
                    }
                    
                    LayoutChanged();
                    NotifyPropertyChanged("PrompterFontSize");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("PrompterFontSize", _prompterFontSize.ToString(), "word_automation", false);
                }
            }
        }

        /// <summary>
        /// Forwarded only to the output; the on-screen view is not mirrored.
        /// </summary>
        public bool IsFlippedHorizontally
        {
            get
            {
                return _isFlippedHorizontally;
            }
            set
            {
                if (value != _isFlippedHorizontally)
                {
                    _isFlippedHorizontally = value;

                    if (_ndiPrompter != null)
                        _ndiPrompter.IsFlippedHorizontally = _isFlippedHorizontally;

                    NotifyPropertyChanged("IsFlippedHorizontally");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("IsFlippedHorizontally", _isFlippedHorizontally.ToString(), "word_automation", true);
                }
            }
        }

        public bool IsFlippedVertically
        {
            get
            {
                return _isFlippedVertically;
            }
            set
            {
                if (value != _isFlippedVertically)
                {
                    _isFlippedVertically = value;

                    if (_ndiPrompter != null)
                        _ndiPrompter.IsFlippedVertically = _isFlippedVertically;

                    NotifyPropertyChanged("IsFlippedVertically");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("IsFlippedVertically", _isFlippedVertically.ToString(), "word_automation", true);
                }
            }
        }

        /// <summary>
        /// Moves the output cursor, stops playback and recomputes spacing. Its value is also added
        /// to positions in OnTimeUpdated and in the section jumps.
        /// </summary>
        public double EyelineIndicatorPosition
        {
            get
            {
                return _eyelineIndicatorPosition;
            }
            set
            {
                if (value != _eyelineIndicatorPosition)
                {
                    _eyelineIndicatorPosition = value;
                    if (_ndiPrompter != null)
                        _ndiPrompter.CursorPosition = (int)_eyelineIndicatorPosition;

                    LayoutChanged();
                    UpdateSpacing();

                    NotifyPropertyChanged("EyelineIndicatorPosition");
                    if (_isInitialized)
                        SessionHandler.GetSessionHandler().SetAttribute("EyelineIndicatorPosition", FixedConvert.ToString(_eyelineIndicatorPosition), "word_automation", false);
                }
            }
        }

        /// <summary>
        /// Derived by UpdateSpacing; BottomSpacing is always set to the rest of Yres.
        /// </summary>
        public int TopSpacing
        {
            get
            {
                return _topSpacing;
            }
            set
            {
                if (value != _topSpacing)
                {
                    _topSpacing = value;
                    NotifyPropertyChanged("TopSpacing");
                }
            }
        }

        public int BottomSpacing
        {
            get
            {
                return _bottomSpacing;
            }
            set
            {
                if (value != _bottomSpacing)
                {
                    _bottomSpacing = value;
                    NotifyPropertyChanged("BottomSpacing");
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (value != _isLoading)
                {
                    _isLoading = value;
                    NotifyPropertyChanged("IsLoading");
                }
            }
        }

        public int LoadProgress
        {
            get
            {
                return _loadProgress;
            }
            set
            {
                if (value != _loadProgress)
                {
                    _loadProgress = value;
                    NotifyPropertyChanged("LoadProgress");
                }
            }
        }

        /// <summary>
        /// Set by the file watcher, column renames and failed loads; RemoveFileWatcher clears it.
        /// </summary>
        public bool IsFileChanged
        {
            get
            {
                return _isFileChanged;
            }
            set
            {
                if (value != _isFileChanged)
                {
                    _isFileChanged = value;
                    NotifyPropertyChanged("IsFileChanged");
                }
            }
        }


        /// <summary>
        /// Copied into each layout update before the engine receives the command list.
        /// </summary>
        public ObservableCollection<FrameBufferItem> FrameBuffers
        {
            get { return (ObservableCollection<FrameBufferItem>)GetValue(FrameBuffersProperty); }
            set { SetValue(FrameBuffersProperty, value); }
        }

        /// <summary>
        /// The default collection in this metadata is one instance shared by every PrompterDisplay
        /// that does not set its own.
        /// </summary>
        public static readonly DependencyProperty FrameBuffersProperty =
            DependencyProperty.Register("FrameBuffers", typeof(ObservableCollection<FrameBufferItem>), typeof(PrompterDisplay), new PropertyMetadata(new ObservableCollection<FrameBufferItem>()));

        /// <summary>
        /// Removes the watcher first, then on the UI thread resets state, destroys the output,
        /// clears the document and data link keys, stores an empty script path and finally creates
        /// a fresh empty output.
        /// </summary>
        public void UnloadScript()
        {
            if (!_supports_automation)
                return;

            RemoveFileWatcher();

            NetUtilities.InvokeIfNecessary(() =>
            {
                LoadProgress = 0;
                IsLoading = false;
                Error = false;
                TheScrollViewer.ScrollToVerticalOffset(0);

                DestroyNdiOutput();

                _wordDoc = null;
                TheRichTextBox.Document = new FlowDocument();

                // reset
                _DataLinkState.SetKey("SCRIPT_ShowTitle", string.Empty);
                _DataLinkState.SetKey("SCRIPT_Title", string.Empty);
                _DataLinkState.SetKey("SCRIPT_ShowDescription", string.Empty);
                _DataLinkState.SetKey("SCRIPT_Heading1", string.Empty);

                DocxFilename = string.Empty;
                IsDocLoaded = false;
                SessionHandler.GetSessionHandler().SetAttribute("current_script", DocxFilename, "word_automation", true);

                CreateNdiOutput();
            });
        }

        /// <summary>
        /// After this the engine reference is null, so members that check it skip engine calls.
        /// </summary>
        private void OnSaveForExit(Object sender, EventArgs e)
        {
            DestroyNdiOutput();
            RemoveFileWatcher();
            if (_automationEngine != null)
            {
                _automationEngine.Exit();
                _automationEngine.PauseForDdr -= OnPauseForDdr;
                _automationEngine.WaitProgress -= OnWaitProgressChanged;
                _automationEngine = null;
            }
        }

        /// <summary>
        /// The engine passes the DDR index as a boxed int in sender; any other sender is ignored.
        /// </summary>
        void OnPauseForDdr(object sender, EventArgs e)
        {
            if (sender is int)
            {
                int ddrIndex = (int)sender;
                DdrPauseIndex = ddrIndex;
            }
        }

        /// <summary>
        /// Updates the output and the local wait bar; with no output neither is updated.
        /// </summary>
        public void OnWaitProgressChanged(object o, WaitProgressEventArgs e)
        {
            if (_ndiPrompter == null)
                return;

            _ndiPrompter.IsWaitProgressVisible = e.WaitVisible;
            _ndiPrompter.WaitProgress = e.ProgressValue;

            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                WaitProgressBar.Visibility = e.WaitVisible ? Visibility.Visible : Visibility.Collapsed;
                WaitProgressBar.Value = e.ProgressValue;
            });
        }

        /// <summary>
        /// Returns true and writes val only for a non-empty stored string; otherwise val is left
        /// untouched.
        /// </summary>
        bool DeserializeString(string attribute, string element, ref string val)
        {
            var strVal = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
            if (!string.IsNullOrEmpty(strVal))
            {
                val = strVal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts the "True" and "False" text that the setters write with ToString; a value like
        /// "yes" returns false and leaves val as it was.
        /// </summary>
        bool DeserializeBool(string attribute, string element, ref bool val)
        {
            bool boolVal = false;
            string strVal = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
            if (!string.IsNullOrEmpty(strVal) && bool.TryParse(strVal, out boolVal))
            {
                val = boolVal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Non-numeric or out-of-range text fails TryParse and leaves val unchanged.
        /// </summary>
        bool DeserializeInt(string attribute, string element, ref int val)
        {
            int intVal = 0;
            string strVal = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
            if (!string.IsNullOrEmpty(strVal) && int.TryParse(strVal, out intVal))
            {
                val = intVal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses FixedConvert, matching how ScrollSpeed and EyelineIndicatorPosition are written.
        /// </summary>
        bool DeserializeDouble(string attribute, string element, ref double val)
        {
            double doubleVal = 0;
            string strVal = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
            if (!string.IsNullOrEmpty(strVal) && FixedConvert.ToDoubleTry(strVal, out doubleVal))
            {
                val = doubleVal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag is set only once the shortcut system is available, so an early call while it is
        /// missing can be repeated later.
        /// </summary>
        void AttachToShortcuts()
        {
            if (_shortcutsAttached || !_supports_automation)
                return;

            var shortcuts = Shortcuts.Shortcuts.GetShortcuts();
            if (shortcuts == null)
                return;

             _shortcutsAttached = true;
        }

        /// <summary>
        /// The engine receives the position under the eyeline, for example time 1000 with eyeline
        /// 237 gives 1237.
        /// </summary>
        public void OnTimeUpdated(object sender, PrompterUpdateEventArgs e)
        {
            _automationEngine.UpdateTime(e.Time + (int)_eyelineIndicatorPosition);
            // Reverse playback stops once the position reaches 0 or less while still falling;
            // forward playback stops at _maxScroll, for example 3005 after 2990 with _maxScroll
            // 3000.
            if (_isPlaying && e.Time <= 0 && _scrollPosition > e.Time && _scrollSpeed < 0)
            {
                ScrollSpeed = 0;
                IsPlaying = false;
            }
            else if (_isPlaying && e.Time >= _maxScroll && _scrollPosition < e.Time && _scrollSpeed > 0)
            {
                ScrollSpeed = 0;
                IsPlaying = false;
            }
            // Kept for the next call's direction check and for RenderCallback.
            _scrollPosition = e.Time;
        }

        /// <summary>
        /// When loading ends the cursor side on the output and IsEyelineOnRight follow the
        /// right-to-left flag of the document.
        /// </summary>
        public void OnPrompterLoadProgress(object sender, PrompterLoadProgressEventArgs e)
        {
            IsLoading = e.IsLoading;
            LoadProgress = e.Progress;
            IsDocLoaded = !e.IsLoading;

            if (!e.IsLoading)
            {
                if (_ndiPrompter != null)
                {
                    _ndiPrompter.IsCursorOnRight = e.IsRightToLeft;
                }
                IsEyelineOnRight = e.IsRightToLeft;
            }
        }

        /// <summary>
        /// Copies both dictionaries so later changes to the event's collections do not affect the
        /// document.
        /// </summary>
        public void OnToolTipsUpdate(object sender, ToolTipsUpdateEventArgs e)
        {
            // update state error messages that show as tooltips
            if (_wordDoc != null)
            {
                _wordDoc.ToolTipText = new Dictionary<int, string>(e.ToolTipTextList);
                _wordDoc.StateErrors = new Dictionary<int, bool>(e.ParseErrors);
                _wordDoc.UpdateToolTips();
            }
        }

        /// <summary>
        /// Buffers are filled on the UI thread before the engine sees the command list; the section
        /// offsets are kept for section jumps.
        /// </summary>
        public void OnPrompterLayoutUpdated(object sender, PrompterLayoutUpdateEventArgs e)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                if (FrameBuffers != null)
                    e.Buffers = FrameBuffers.ToList();
            });

            if (_automationEngine != null)
            {
                _automationEngine.SetCommandList(e);
            }

            _sectionOffests = e.SectionLocations;
        }
        /// <summary>
        /// Scrolls only while playing and locked, after content has a height, and only when the
        /// position moved since the last frame.
        /// </summary>
        void RenderCallback(object sender, EventArgs e)
        {
            if (_isPlaying && _isScrollLocked && _scrollHeight > 0 && _lastScrollPosition != _scrollPosition)
            {
                _lastScrollPosition = _scrollPosition;
                TheScrollViewer.ScrollToVerticalOffset(_scrollPosition);
            }
        }

        /// <summary>
        /// Replaces any existing output, wires its four events and pushes every current setting.
        /// SelectedFont must be set by now because its WPF name is read without a check.
        /// </summary>
        void CreateNdiOutput()
        {
            if (_ndiPrompter != null)
                DestroyNdiOutput();
            
            _ndiPrompter = new PrompterNdiOutput("Teleprompter", null);

            _ndiPrompter.AudioMixer = _audioMixer;

            _ndiPrompter.PrompterUpdate += OnTimeUpdated;
            _ndiPrompter.PrompterLayoutUpdate += OnPrompterLayoutUpdated;
            _ndiPrompter.PrompterLoadProgress += OnPrompterLoadProgress;
            _ndiPrompter.ToolTipsUpdate += OnToolTipsUpdate;

            _ndiPrompter.CursorPosition = (int)_eyelineIndicatorPosition;
            _ndiPrompter.IsCursorVisible = true;
            _ndiPrompter.IsFlippedHorizontally = IsFlippedHorizontally;
            _ndiPrompter.IsFlippedVertically = IsFlippedVertically;
            _ndiPrompter.LeftMargin = LeftMargin;
            _ndiPrompter.RightMargin = RightMargin;
            _ndiPrompter.PrompterFontSize = PrompterFontSize;
            _ndiPrompter.IsClipProgressVisible = IsAnyDdrPlaying();

            _ndiPrompter.PrompterFontFamily = new FontFamily(SelectedFont.WPFName);
        }

        /// <summary>
        /// Events are removed before disposal so nothing from the old output reaches this control.
        /// </summary>
        void DestroyNdiOutput()
        {
            if (_ndiPrompter != null)
            {
                _ndiPrompter.PrompterUpdate -= OnTimeUpdated;
                _ndiPrompter.PrompterLayoutUpdate -= OnPrompterLayoutUpdated;
                _ndiPrompter.PrompterLoadProgress -= OnPrompterLoadProgress;
                _ndiPrompter.ToolTipsUpdate -= OnToolTipsUpdate;
                _ndiPrompter.Dispose();
                _ndiPrompter = null;
            }
        }

        /// <summary>
        /// Resets load state and checks that the file exists, builds a new output and document,
        /// then loads both on a background task and finishes on the dispatcher.
        /// </summary>
        public void Reload()
        {
            if (!_supports_automation)
                return;

            LoadProgress = 0;
            IsLoading = true;
            Error = false;

            // A missing file only raises a critical notification; the previous output stays in
            // place.
            if (!File.Exists(DocxFilename))
            {
                NotificationSystem.Instance.AddMessage("File does not exist: " + DocxFilename, PriorityLevel.Critical);
                IsLoading = false;

                return;

            }

            CreateNdiOutput();

            // Stops playback and returns the new output and the viewer to offset 0.
            GoToStart();

            NetUtilities.InvokeIfNecessary(() =>
            {
                // The document is created through the UI-thread helper before the background task
                // uses it.
                _wordDoc = new SimpleWordDoc(AudioMixer);
                _wordDoc.AudioMixer = _audioMixer;
            });

            // The task loads the name captured here even if DocxFilename changes while it runs.
            var docxFilename = DocxFilename; // local copy

            // Output first, then document, then spacing; the dispatcher block below needs both
            // loaded.
            Task.Run(() =>
            {
                _ndiPrompter.AudioMixer = _audioMixer;
                _ndiPrompter.Load(docxFilename);
                _wordDoc.Load(docxFilename, true);
                UpdateSpacing();

                this.Dispatcher.Invoke(() =>
                {
                    Error = _wordDoc.Error;

                    // Applies font settings, attaches the document, sets the column width and
                    // forces a layout pass so the output relayout and the viewer work from
                    // measured content.
                    if (!Error)
                    {
                        _wordDoc.Document.FontSize = PrompterFontSize;
                        _wordDoc.Document.FontFamily = new FontFamily(SelectedFont.WPFName);
                        _wordDoc.Document.FontStyle = SelectedFont.Style;

                        TheRichTextBox.Document = _wordDoc.Document;

                        ScrollStack.Width = Xres - LeftMargin - RightMargin;

                        ScrollStack.Measure(new Size(ScrollStack.ActualWidth, ScrollStack.ActualHeight));
                        ScrollStack.Arrange(new Rect(0.0, 0.0, ScrollStack.ActualWidth, ScrollStack.ActualHeight));
                        ScrollStack.UpdateLayout();

                        _ndiPrompter.LayoutChanged();

                        TheScrollViewer.ScrollToVerticalOffset(0);
                        SetOutputPosition(0);
                    }

                    // A failed load flags the file as changed, ends loading, blanks the data link
                    // keys and starts no watcher.
                    if (Error)
                    {
                        IsFileChanged = true;
                        IsLoading = false;

                        // reset 
                        _DataLinkState.SetKey("SCRIPT_ShowTitle", string.Empty);
                        _DataLinkState.SetKey("SCRIPT_Title", string.Empty);
                        _DataLinkState.SetKey("SCRIPT_ShowDescription", string.Empty);
                        _DataLinkState.SetKey("SCRIPT_Heading1", string.Empty);

                        return;
                    }

                    _DataLinkState.SetKey("SCRIPT_ShowTitle", _wordDoc.ShowTitle);
                    _DataLinkState.SetKey("SCRIPT_Title", _wordDoc.ShowTitle);
                    _DataLinkState.SetKey("SCRIPT_ShowDescription", _wordDoc.ShowDescription);
                    _DataLinkState.SetKey("SCRIPT_Heading1", _wordDoc.ShowDescription);


                    // The new output takes the current speed; the watcher starts only after a
                    // successful load.
                    _ndiPrompter.Speed = ScrollSpeed;
                    CreateFileWatcher(docxFilename);
                });
            });
        }
        
        /// <summary>
        /// Jumps to the first section start below the eyeline. Example: position 500 and eyeline
        /// 237 give 737; with offsets 0, 600, 1200 the target is 1200, so the view scrolls to 963.
        /// With no later section the position stays.
        /// </summary>
        public void NextSection()
        {
            if (_ndiPrompter == null)
                return;
            long position = _ndiPrompter.Position + (int)_eyelineIndicatorPosition;

            foreach (var offset in _sectionOffests)
            {
                if (offset > position)
                {
                    position = offset - (int)_eyelineIndicatorPosition;
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        TheScrollViewer.ScrollToVerticalOffset(position);
                        SetOutputPosition(position);
                    });
                    break;
                }
            }

            _ndiPrompter.WaitProgress = 0;
            _ndiPrompter.IsWaitProgressVisible = false;

            // A jump ends any DDR wait and restarts the output if playback is on.
            if (IsPlaying && DdrPauseIndex > -1 && _ndiPrompter.IsPlaying == false)
            {
                DdrPauseIndex = -1;
                _ndiPrompter.IsPlaying = true;
            }
        }

        /// <summary>
        /// Stops playback, clears the DDR wait and returns both the viewer and the output to offset
        /// 0.
        /// </summary>
        public void GoToStart()
        {
            if (_ndiPrompter == null)
                return;
            if (IsPlaying)
                IsPlaying = false;

            _ndiPrompter.WaitProgress = 0;
            _ndiPrompter.IsWaitProgressVisible = false;

            DdrPauseIndex = -1;

            NetUtilities.InvokeIfNecessary(() =>
            {
                TheScrollViewer.ScrollToVerticalOffset(0);
                SetOutputPosition(0);
            });
        }

        /// <summary>
        /// Scans offsets from the end for the first start above the eyeline. Example: position 963
        /// and eyeline 237 give 1200; since the test is strict, 1200 is skipped and 600 gives 363.
        /// Offset 0 maps to 0 instead of a negative value.
        /// </summary>
        public void PreviousSection()
        {
            if (_ndiPrompter == null)
                return;

            long position = _ndiPrompter.Position + (int)_eyelineIndicatorPosition;
            foreach (var offset in _sectionOffests.AsEnumerable().Reverse())
            {
                if (offset < position)
                {
                    position = offset == 0 ? 0 : offset - (int)_eyelineIndicatorPosition;
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        TheScrollViewer.ScrollToVerticalOffset(position);
                        SetOutputPosition(position);
                    });
                    break;
                }
            }

            _ndiPrompter.WaitProgress = 0;
            _ndiPrompter.IsWaitProgressVisible = false;

            if (IsPlaying && DdrPauseIndex > -1 && _ndiPrompter.IsPlaying == false)
            {
                DdrPauseIndex = -1;
                _ndiPrompter.IsPlaying = true;
            }
        }

        /// <summary>
        /// Lays the canvas out at xres by yres, renders it at 96 dpi in Pbgra32 and writes a PNG;
        /// any exception returns false.
        /// </summary>
        static bool RenderCanvasPng(ref Canvas canvas, string fileName, int xres, int yres)
        {
            try
            {
                canvas.Measure(new Size(xres, yres));
                canvas.Arrange(new Rect(0.0, 0.0, xres, yres));
                canvas.UpdateLayout();

                var renderTargetBitmap = new RenderTargetBitmap(xres, yres, 96.0, 96.0, PixelFormats.Pbgra32);
                renderTargetBitmap.Render(canvas);

                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                using (FileStream file = File.Create(fileName))
                {
                    pngBitmapEncoder.Save(file);
                }
            }
            catch
            {
                // clearly failed!
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shift plus double-click resets the eyeline to its default.
        /// </summary>
        void OnEyelineIndicatorMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                EyelineIndicatorPosition = 237;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Example: eyeline 237 plus font 80 gives 317, so with Yres 720 the top is 317 and the
        /// bottom 403. The clamp keeps the top between 1 and Yres - 1, so eyeline 700 gives 719 and
        /// 1.
        /// </summary>
        void UpdateSpacing()
        {
            var minSpacing = (int)EyelineIndicatorPosition + PrompterFontSize; // min spacing out at eyeline + font size
            TopSpacing = Math.Max(1, Math.Min(Yres - 1, minSpacing));
            BottomSpacing = Yres - TopSpacing;
            if (_ndiPrompter != null)
                _ndiPrompter.TopSpacing = TopSpacing;
        }

        /// <summary>
        /// Any layout change stops playback, ignores the next scroll event and asks the output to
        /// relayout.
        /// </summary>
        void LayoutChanged()
        {
            IsPlaying = false;
            _ignoreScrollEvents = true;
            if (_ndiPrompter != null)
                _ndiPrompter.LayoutChanged();
        }

        /// <summary>
        /// Example: content 5000 high at Yres 720 allows 4280; content shorter than the screen
        /// gives 0.
        /// </summary>
        private void OnScrollContentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _scrollHeight = e.NewSize.Height;
            _maxScroll = Math.Max(0, (int)_scrollHeight - _yres);
        }

        /// <summary>
        /// Captures the mouse so moves keep arriving while dragging outside the grid.
        /// </summary>
        private void OnIndicatorMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as UIElement;
            _indicatorClickPosition = e.GetPosition(grid);
            grid.CaptureMouse();
        }

        private void OnIndicatorMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as UIElement;
            _indicatorClickPosition = null;
            grid.ReleaseMouseCapture();
        }

        /// <summary>
        /// Keeps the grabbed point under the cursor by subtracting the click offset inside the grid
        /// from the cursor's Y on the parent canvas.
        /// </summary>
        private void OnIndicatorMouseMove(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null) return;
            var canvas = grid.Parent as Canvas;
            if (canvas == null) return;

            if (_indicatorClickPosition.HasValue && e.LeftButton == MouseButtonState.Pressed)
            {
                var position = e.GetPosition(canvas);
                Canvas.SetTop(grid, position.Y - _indicatorClickPosition.Value.Y);
            }
        }

        /// <summary>
        /// Restores auto-follow after a manual scroll.
        /// </summary>
        private void OnScrollSyncButtonClick(object sender, RoutedEventArgs e)
        {
            IsScrollLocked = true;
        }

        /// <summary>
        /// Watches the script's folder filtered to its file name; any change, creation, rename or
        /// deletion only sets IsFileChanged. If setup throws, no watcher is kept.
        /// </summary>
        private void CreateFileWatcher(string path)
        {
            RemoveFileWatcher();

            if (!File.Exists(path))
                return;

            try
            {
                var dir = System.IO.Path.GetDirectoryName(path);
                var file = System.IO.Path.GetFileName(path);

                _watcher = new FileSystemWatcher();
                _watcher.Filter = file;
                _watcher.Path = dir;
                _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
                _watcher.Changed += OnFileChanged;
                _watcher.Created += OnFileChanged;
                _watcher.Renamed += OnFileChanged;
                _watcher.Deleted += OnFileChanged;
                _watcher.EnableRaisingEvents = true;
            }
            catch
            {
                _watcher = null;
            }
        }

        /// <summary>
        /// Clearing the watcher also clears IsFileChanged, so every reload or unload starts
        /// unflagged.
        /// </summary>
        private void RemoveFileWatcher()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
                _watcher = null;
            }

            IsFileChanged = false;
        }

        /// <summary>
        /// FileSystemWatcher raises this on a worker thread, not the UI thread.
        /// </summary>
        private void OnFileChanged(object source, FileSystemEventArgs e)
        {
            IsFileChanged = true;
        }

        /// <summary>
        /// Buttons go through the shortcut system so they follow the same path as keyboard
        /// shortcuts.
        /// </summary>
        private void OnUnLoadScriptButtonClicked(object sender, RoutedEventArgs e)
        {
            Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("livestory_unload_script");
        }

        private void OnReloadButtonClicked(object sender, RoutedEventArgs e)
        {
            Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("livestory_reload_script");
        }

        /// <summary>
        /// Every setter passes its name explicitly; the caller-name default applies only when none
        /// is given.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Marking the manipulation handled keeps a touch on the slider from being treated as a
        /// manipulation further up the tree.
        /// </summary>
        private void IndicatorSlider_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
