/*
 * Holds the state of one switcher layer as dependency properties: a downstream key, an M/E key, a
 * PiP or the background. That state is nine transition preset slots (slot 0 cut, slot 1 fade,
 * slots 2–8 user effects), the selected preset, the selected source, and the positioning,
 * transition and T-bar helpers. Shortcut commands arrive through private handlers that funnel into
 * UpdateTransition, UpdateSpeed and UpdateSource. Those set PresetIndex or SourceIndex, whose
 * change callbacks load the effect file, push source data into the DskTransition helper and report
 * state back to the shortcuts service. A counter raised by SuspendChanges and lowered by
 * ResumeChanges, together with IsLoading, marks work the model does itself; SetSpeed(double)
 * checks it and ignores speed changes that arrive meanwhile. SaveState and LoadState round-trip
 * the layer through XML, and a preset given a video clip can be compiled into an effect by an
 * external process on a background task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.Publishing;
using Switcher = Components.UI.Switcher.Switcher;

namespace Components.UI.Switcher.Models
{
    /// <summary>
    /// Deriving from FrameworkElement lets the layer's state live in dependency properties with
    /// coercion and change callbacks. The plain CLR properties (upstream, outgoing, tally and
    /// others) raise INotifyPropertyChanged by hand instead.
    /// </summary>
    public class DskModel : FrameworkElement, IDsk, ITBarSupport, IPreviewModeSupport, IShortcutProvider, INotifyPropertyChanged
    {
        public static readonly DependencyProperty PositionIndicatorProperty = DependencyProperty.Register("PositionIndicator", typeof(bool), typeof(DskModel), new UIPropertyMetadata(false));
        public static readonly DependencyProperty EffectNameProperty = DependencyProperty.Register("EffectName", typeof(string), typeof(DskModel));
        public static readonly DependencyProperty HasAudioProperty = DependencyProperty.Register("HasAudio", typeof(bool), typeof(DskModel));
        public static readonly DependencyProperty IsPositioningProperty = DependencyProperty.Register("IsPositioning", typeof(bool), typeof(DskModel));

        /// <summary>
        /// Defaults to true. Nearly every command handler returns at once while it is false, and so
        /// does UpdateSpeed. LoadState and LoadEffects force it to true while they run, so their
        /// own updates go through, and then restore the previous value.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(DskModel), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to 0, the Cut slot. DP_PresetIndexCoerce maps any value outside
        /// 0..PRESETS_COUNT-1 back to 0. DP_PresetIndexChanged then loads that slot's effect,
        /// reverse and ping-pong settings into the transition.
        /// </summary>
        public static readonly DependencyProperty PresetIndexProperty = DependencyProperty.Register("PresetIndex", typeof(int), typeof(DskModel), new PropertyMetadata(0, DP_PresetIndexChanged, DP_PresetIndexCoerce));

        public static readonly DependencyProperty SelectedPresetProperty = DependencyProperty.Register("SelectedPreset", typeof(TransitionPreset), typeof(DskModel));

        /// <summary>
        /// Index into SourceComboboxMapping. The default of -1 means no source;
        /// OnSourceIndexChanged ignores it, and SourceColumn returns null for it.
        /// </summary>
        public static readonly DependencyProperty SourceIndexProperty = DependencyProperty.Register("SourceIndex", typeof(int), typeof(DskModel), new PropertyMetadata(-1, DP_SourceIndexChanged));

        public static readonly DependencyProperty EffectProperty = DependencyProperty.Register("Effect", typeof(string), typeof(DskModel));
        /// <summary>
        /// Null means the source was picked directly. A value means the source follows that color
        /// group's AvailableNamedInput through DskModel_SourceChanged. The change callback reports
        /// the value to the toggle_color_group and select_color_group shortcut states.
        /// </summary>
        public static readonly DependencyProperty ColorGroupIndexProperty = DependencyProperty.Register("ColorGroupIndex", typeof(int?), typeof(DskModel), new PropertyMetadata(DP_ColorGroupIndexChanged));
        public static readonly DependencyProperty IsDelegatedProperty = DependencyProperty.Register("IsDelegated", typeof(bool), typeof(DskModel));
        public static readonly DependencyProperty IsHalfDelegatedProperty = DependencyProperty.Register("IsHalfDelegated", typeof(bool), typeof(DskModel));
        /// <summary>
        /// The change callback forwards changes to the positioning helper as a Checkerboard change.
        /// </summary>
        public static readonly DependencyProperty CheckerboardProperty = DependencyProperty.Register("Checkerboard", typeof(bool), typeof(DskModel), new PropertyMetadata(DP_Changed));
        public static readonly DependencyProperty SourceColumnTypeProperty = DependencyProperty.Register("SourceColumnType", typeof(ColumnType), typeof(DskModel), new PropertyMetadata(ColumnType.Other));
        /// <summary>
        /// The three helpers below are created once in the constructor with this model as their
        /// owner, and they are never replaced.
        /// </summary>
        internal readonly DskPositioning _positioning;
        internal readonly DskTransition _transition;
        internal readonly DskTBar _tbar;
        /// <summary>
        /// Set instead of loading the new effect when the preset changes while the T-bar is in the
        /// middle of a take, both here and in DP_PresetIndexChanged.
        /// </summary>
        internal bool _isTransitionOnHold;
        private bool _upstreamEnabled;
        private UpstreamActivation _upstreamActivated = UpstreamActivation.None;
        private bool _outgoing;
        /// <summary>
        /// Nesting depth of SuspendChanges calls. Any value above zero makes IsChangesLocked true.
        /// </summary>
        private int _callingFromThisCode;
        /// <summary>
        /// Computed once in the constructor and appended to Commands on every read. It is an empty
        /// array for the background layer, which gets no positioning commands.
        /// </summary>
        private Command[] _positioningCommands;

        /// <summary>
        /// Slot 0 is Cut, slot 1 is Fade, and slots 2 to 8 hold user effects. The clamps to 8 in
        /// LoadState and the Math.Min(PRESETS_COUNT - 1, …) in UpdateTransition follow from this
        /// count.
        /// </summary>
        public const int PRESETS_COUNT = 9;

        /// <summary>
        /// Position in SourceComboboxMapping where the frame-buffer columns begin. The static
        /// constructor sets it to the number of entries added before them.
        /// </summary>
        private static readonly int FrameBuffersStartIndex;
#pragma warning disable 0169
        private static readonly int FrameBuffersEndIndex;
#pragma warning restore 0169

        /// <summary>
        /// Lower-cased column ids in a fixed order, built once per process: hardware inputs,
        /// network, DDR, physical DDR, virtual inputs (only when re-entrancy is enabled), frame
        /// buffers, and finally "black". SourceIndex and the saved selected_source_name both refer
        /// to entries of this array.
        /// </summary>
        public static readonly string[] SourceComboboxMapping;

        public event PropertyChangedEventHandler PropertyChanged;

        private Components.UI.Shortcuts.Shortcuts ShortcutsInstance = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

        /// <summary>
        /// Subscriptions are passed through to the positioning helper, so handlers are attached to
        /// that object and not kept on this model.
        /// </summary>
        public event EventHandler PositioningStarted
        {
            add
            {
                if (_positioning != null)
                {
                    _positioning.PositioningStarted += value;
                }
            }
            remove
            {
                if (_positioning != null)
                {
                    _positioning.PositioningStarted -= value;
                }
            }
        }

        public event EventHandler PositioningEnded
        {
            add
            {
                if (_positioning != null)
                {
                    _positioning.PositioningEnded += value;
                }
            }
            remove
            {
                if (_positioning != null)
                {
                    _positioning.PositioningEnded -= value;
                }
            }
        }

        public event EventHandler<PresetChangedEventArgs> PresetChanged;

        /// <summary>
        /// Raised by the switch_transition command before the model steps its own preset. A
        /// subscriber that sets Handled stops the local step.
        /// </summary>
        public event EventHandler<SwitchBinEventArgs> SwitchBin;

        /// <summary>
        /// Raised by the select_fade and select_saved_nonfade_transition commands. A subscriber
        /// that sets Handled takes over and UpdateTransition is skipped.
        /// </summary>
        public event EventHandler<UpdatingTransitionEventArgs> UpdatingTransition;

        public event EventHandler<DelegatedEventArgs> DelegateRequested;

        /// <summary>
        /// Runs once before the first DskModel is created. Each column group is ordered by
        /// ColumnIndex within its type. Example: 2 hardware inputs, 1 network, 2 DDR, no physical
        /// DDR, re-entrancy off and 3 frame buffers give hardware at 0–1, network at 2 and DDR at
        /// 3–4. FrameBuffersStartIndex is 5, the frame buffers take 5–7, FrameBuffersEndIndex is 7
        /// and "black" is at 8.
        /// </summary>
        static DskModel()
        {
            // Compared case-insensitively with "true"; any other setting value leaves
            // clip-to-effect conversion off for every preset.
            _clips_as_effects = FrameWork.Versions.CLR.Access.Setting("/features/convert_clips_to_effects").Equals("true", StringComparison.OrdinalIgnoreCase);

            var sources = new List<string>();
            sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.HardwareInput).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));
            sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.Network).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));
            sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.DDR).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));
            sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.PhysicalDdr).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));

            if (Versioning.ReEntrancy_Enabled)
                sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.VirtualInput).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));

            FrameBuffersStartIndex = sources.Count;
            sources.AddRange(Switcher.TheColumnList.Where((Column x) => x.Type == ColumnType.FrameBuffer).OrderBy((Column x) => x.ColumnIndex).Select((Column x) => x.Id.ToLower()));
            FrameBuffersEndIndex = sources.Count - 1;

            sources.Add("black");

            SourceComboboxMapping = sources.ToArray();
        }

        /// <summary>
        /// The order here matters. _positioning must exist before its commands are taken.
        /// _transition must exist before ResetSource, because setting SourceIndex runs
        /// OnSourceIndexChanged, which writes into _transition. The Title is "PiP" for a PiP;
        /// otherwise "KEY" or "DSK" plus the layer index, so layer 2 gives "DSK 2", or "KEY 2" when
        /// me is true.
        /// </summary>
        public DskModel(eTransitionTypes transitionType, int layerIndex, bool me = false, bool isPip = false, int bufferNumber = 0)
        {
            TransitionType = transitionType;
            LayerIndex = layerIndex;
            IsME = me;
            IsPip = isPip;
            BufferNumber = bufferNumber;
            IsBackground = transitionType == eTransitionTypes.Background;
            _positioning = new DskPositioning(this);
            _positioningCommands = IsBackground ? new Command[0] : _positioning.GetCommands();
            _transition = new DskTransition(this);
            _tbar = new DskTBar(this);

            // Each preset's Index is 1-based (the slot number plus 1), so the Cut slot has Index 1
            // and the Fade slot Index 2. The TransitionPreset.Filename setter and StartTranscode
            // depend on that numbering. If the default list is shorter than PRESETS_COUNT, fewer
            // slots are created.
            CompPresets = Onyx_TransitionCombo.GetDefaultTransitions(IsBackground).Take(PRESETS_COUNT)
                .Select((string x, int i) => new TransitionPreset(this)
                {
                    Index = i + 1, Filename = x
                })
                .ToArray();

            ResetSource();

            Title = isPip ? "PiP" : String.Format("{0} {1}", me ? "KEY" : "DSK", layerIndex);
        }

        /// <summary>
        /// Has an effect only for DSK layers. The default column is looked up by the name of the
        /// SwitcherColumn value at LayerIndex - 1. The id of the column found is then resolved
        /// through SourceComboboxMapping by UpdateSourceByColumnName.
        /// </summary>
        public void ResetSource()
        {
            if (TransitionType == eTransitionTypes.DSK)
            {
                Column defaultColumn = DSK_Control.m_ColumnList.GetColumnByName(((SwitcherColumn)LayerIndex - 1).ToString());
                // 若無預設就用DDR1
                if (defaultColumn == null)
                {
                    defaultColumn = DSK_Control.m_ColumnList.GetColumnByName("DDR1");
                }

                UpdateSourceByColumnName(defaultColumn.Id);
            }
        }

        public bool PositionIndicator
        {
            get { return (bool)GetValue(PositionIndicatorProperty); }
            set { SetValue(PositionIndicatorProperty, value); }
        }

        public eTransitionTypes TransitionType { get; set; }
        public bool IsBackground { get; private set; }

        public bool IsPip { get; private set; }

        public int BufferNumber { get; private set; }

        /// <summary>
        /// Resolves the shortcuts service on every read and strips "_background" from this layer's
        /// shortcut name. It returns the enum member with exactly that name (Enum.IsDefined is
        /// case-sensitive). A missing service, an unknown name or any exception gives NONE; for
        /// example, "dsk1_background" becomes "dsk1" and parses only if eLayerPrefix has a member
        /// spelled "dsk1".
        /// </summary>
        public eLayerPrefix LayerPrefix
        {
            get
            {
                try
                {
                    var shortcutPrefix = ServiceResolver.ResolveService<IShortcutsService>();

                    if (shortcutPrefix == null)
                    {
                        return eLayerPrefix.NONE;
                    }

                    var prefix = shortcutPrefix.GetShortcutName(this);

                    prefix = prefix.Replace("_background", "");

                    return Enum.IsDefined(typeof(eLayerPrefix), prefix) ? (eLayerPrefix)Enum.Parse(typeof(eLayerPrefix), prefix) : eLayerPrefix.NONE;
                }
                catch
                {
                    return eLayerPrefix.NONE;
                }
            }
        }

        public IPositioning Positioning
        {
            get { return _positioning; }
        }

        public ITransition Transition
        {
            get { return _transition; }
        }

        public ITBar TBar
        {
            get { return _tbar; }
        }

        public bool HasAudio
        {
            get { return (bool)GetValue(HasAudioProperty); }
            set { SetValue(HasAudioProperty, value); }
        }

        public bool IsPositioning
        {
            get { return (bool)GetValue(IsPositioningProperty); }
            set { SetValue(IsPositioningProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public string Title { get; private set; }
        public int LayerIndex { get; private set; }

        /// <summary>The layer within its M/E: Bkgd for the background, else Dsk1-Dsk4.</summary>
        public eDSK eDSK => IsBackground ? eDSK.Bkgd : (eDSK)LayerIndex;

        /// <summary>On while the keyer plays its auto-play transition.</summary>
        public bool IsAutoPlayOn { get; set; }
        public bool IsME { get; private set; }

        private bool _showTransitionWithBackground;

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool ShowTransitionWithBackground
        {
            get { return _showTransitionWithBackground; }
            set
            {
                if (_showTransitionWithBackground == value)
                {
                    return;
                }
                _showTransitionWithBackground = value;
                NotifyPropertyChanged("ShowTransitionWithBackground");
            }
        }

        public int PresetIndex
        {
            get { return (int)GetValue(PresetIndexProperty); }
            set { SetValue(PresetIndexProperty, value); }
        }

        public TransitionPreset SelectedPreset
        {
            get { return (TransitionPreset)GetValue(SelectedPresetProperty); }
            set { SetValue(SelectedPresetProperty, value); }
        }

        public int SourceIndex
        {
            get { return (int)GetValue(SourceIndexProperty); }
            set { SetValue(SourceIndexProperty, value); }
        }

        public string Effect
        {
            get { return (string)GetValue(EffectProperty); }
            set { SetValue(EffectProperty, value); }
        }
        public int? ColorGroupIndex
        {
            get { return (int?)GetValue(ColorGroupIndexProperty); }
            set { SetValue(ColorGroupIndexProperty, value); }
        }

        public bool IsDelegated
        {
            get { return (bool) GetValue(IsDelegatedProperty); }
            set { SetValue(IsDelegatedProperty, value); }
        }

        public bool IsHalfDelegated
        {
            get { return (bool)GetValue(IsHalfDelegatedProperty); }
            set { SetValue(IsHalfDelegatedProperty, value); }
        }

        public SwitcherColumn DefaultSource { get; set; }

        public string EffectName
        {
            get { return (string)GetValue(EffectNameProperty); }
            set { SetValue(EffectNameProperty, value); }
        }

        /// <summary>
        /// While this is null, the "select" source command does nothing.
        /// </summary>
        public HierarchicalCombo DSKSourceCombobox { get; set; }

        /// <summary>
        /// LoadState and LoadEffects pass null to signal that every preset may have changed.
        /// Single-slot edits pass the current PresetIndex.
        /// </summary>
        protected void OnPresetChanged(int? index)
        {
            if (PresetChanged != null)
            {
                PresetChanged(this, new PresetChangedEventArgs(index));
            }
        }

        protected void NotifyPropertyChanged(string p)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        public bool PreviewMode { get; set; }

        internal ISwitcherViewModel SwitcherPane { get; set; }

        /// <summary>
        /// Does nothing when no one subscribes to DelegateRequested.
        /// </summary>
        internal void Delegate (DelegateAction action = DelegateAction.None)
        {
            if (DelegateRequested != null)
            {
                DelegateRequested(this, new DelegatedEventArgs(action));
            }
        }

        /// <summary>
        /// Calls may nest. Each call must be paired with a ResumeChanges, which callers place in a
        /// finally block so that an exception cannot leave the model locked.
        /// </summary>
        internal void SuspendChanges()
        {
            _callingFromThisCode++;
        }

        /// <summary>
        /// Flooring at zero keeps an unmatched resume from driving the counter negative. A negative
        /// count would stop the next SuspendChanges from locking anything.
        /// </summary>
        internal void ResumeChanges()
        {
            _callingFromThisCode--;
            if (_callingFromThisCode < 0)
            {
                _callingFromThisCode = 0;
            }
        }

        /// <summary>
        /// True while LoadState or LoadEffects runs, or inside any suspended section.
        /// SetSpeed(double) uses it to ignore speed values that arrive while the model is changing
        /// its own state.
        /// </summary>
        internal bool IsChangesLocked
        {
            get { return IsLoading || _callingFromThisCode > 0; }
        }

        /// <summary>
        /// Reapplies the transition's current speed through UpdateSpeed without storing it in the
        /// selected preset.
        /// </summary>
        internal void SetSpeed()
        {
            UpdateSpeed(_transition.Speed, saveSpeed:false);
        }

        /// <summary>
        /// The baseline is the selected preset's own speed when it has one, otherwise the
        /// transition speed, and an equal value does nothing. A new value is stored in the current
        /// preset and reported to macros. The name is "fast", "medium" or "slow" when it exactly
        /// equals that SpeedComboControl default; otherwise it is "speed" with the number.
        /// </summary>
        internal void SetSpeed(double speed)
        {
            if (IsChangesLocked)
                return;
            var oldSpeed = SelectedPreset != null && SelectedPreset.Speed.HasValue ? SelectedPreset.Speed.Value : Transition.Speed;

            if (speed == oldSpeed)
                return;

            UpdateSpeed (speed, true);

            if (ShortcutsService != null)
            {
                if (speed == (double) SpeedComboControl.FastSpeedProperty.DefaultMetadata.DefaultValue)
                {
                    ShortcutsService.SentToMacros (this, "fast", null);
                }
                else if (speed == (double) SpeedComboControl.MediumSpeedProperty.DefaultMetadata.DefaultValue)
                {
                    ShortcutsService.SentToMacros (this, "medium", null);
                }
                else if (speed == (double) SpeedComboControl.SlowSpeedProperty.DefaultMetadata.DefaultValue)
                {
                    ShortcutsService.SentToMacros (this, "slow", null);
                }
                else
                {
                    ShortcutsService.SentToMacros (this, "speed", speed);
                }
            }
        }

        /// <summary>
        /// Audio paths are cleared and the duration reset to 1 before any checks, so every exit
        /// starts from those values. Empty paths and .mov, .avi or .mp4 files (any letter case)
        /// return false. A file that is missing or empty still returns true, with no audio and
        /// duration 1. Only an exception while reading gives false after the try, and HasAudio is
        /// recomputed in the finally in either case.
        /// </summary>
        private bool ProcessAnimationStore(string Path)
        {
            _transition.AudioPathFwd = string.Empty;
            _transition.AudioPathRev = string.Empty;
            Transition.Duration = 1;

            if (string.IsNullOrEmpty(Path))
                return false;

            // A trailing backslash is appended so that audio file names can be concatenated
            // directly. For example, "C:\fx\wipe.effect" gives "C:\fx\", and file_name "a.wav"
            // becomes "C:\fx\a.wav".
            var dir = System.IO.Path.GetDirectoryName(Path) + "\\";
            var ext = System.IO.Path.GetExtension(Path);

            if (!string.IsNullOrEmpty(ext))
            {
                if ((string.Compare(ext, ".mov", true) == 0) ||
                    (string.Compare(ext, ".avi", true) == 0) ||
                    (string.Compare(ext, ".mp4", true) == 0)
                   )
                {
                    return false;
                }
            }
            
            try
            {
                XElement xml = null;

                // The length check keeps XElement.Load from being called on a zero-length file,
                // which would throw.
                if (File.Exists(Path) && (new FileInfo(Path)).Length != 0)
                    xml = XElement.Load(Path);

                if (xml != null)
                {
                    // All audio elements anywhere in the document are scanned, so the last one
                    // carrying a non-empty attribute decides each path.
                    foreach (var x in xml.Descendants("audio"))
                    {
                        if ((x.Attribute("file_name") != null) && (!string.IsNullOrEmpty(x.Attribute("file_name").Value)))
                            _transition.AudioPathFwd = dir + x.Attribute("file_name").Value;

                        if ((x.Attribute("file_name_rev") != null) && (!string.IsNullOrEmpty(x.Attribute("file_name_rev").Value)))
                            _transition.AudioPathRev = dir + x.Attribute("file_name_rev").Value;
                    }

                    foreach (var x in xml.Descendants("duration"))
                    {
                        if ((x.Attribute("seconds") != null) && (!string.IsNullOrEmpty(x.Attribute("seconds").Value)))
                        {
                            double result = 1;

                            // The duration changes only when the text parses; otherwise it stays
                            // at the 1 set at the top. As with audio, the last duration element
                            // that parses wins.
                            if (FixedConvert.ToDoubleTry(x.Attribute("seconds").Value.ToString(), out result))
                                Transition.Duration = result;
                        }
                    }
                }

                return true;
            }
            catch
            {
            }
            finally
            {
                HasAudio = !string.IsNullOrEmpty(_transition.AudioPathFwd) || !string.IsNullOrEmpty(_transition.AudioPathRev);
            }

            return false;
        }

        /// <summary>
        /// Unlike ProcessAnimationStore, this reads only a duration element that is a direct child
        /// of the root. It returns 1 for an empty or missing path, a missing element or attribute,
        /// or any load or parse exception.
        /// </summary>
        public static double GetDuration(string Path)
        {
            if (string.IsNullOrEmpty(Path) || !File.Exists(Path))
                return 1;

            try
            {
                var xml = XElement.Load(Path).Element("duration");
                if (xml != null && xml.Attribute("seconds") != null)
                    return FixedConvert.ToDouble(xml.Attribute("seconds").Value);
                else
                    return 1;
            }
            catch
            {
                return 1;
            }
        }

        private void PositionPopup_Closed(object sender, EventArgs e)
        {
            IsPositioning = false;
        }

        public IShortcutProvider ParentShortcutsProvider
        {
            get
            {
                return ShortcutsManager.GetParent(this);
            }
            set
            {
                ShortcutsManager.SetParent(this, value);
            }
        }

        /// <summary>
        /// Every non-background layer, PiP and M/E keys included, gets "dsk" plus LayerIndex (layer
        /// 3 gives "dsk3"). The setter ignores its value.
        /// </summary>
        public string ShortcutPrefix
        {
            get
            {
                return this.TransitionType != eTransitionTypes.Background ? String.Format("dsk{0}", LayerIndex) : "background";
            }
            set
            {
                // no op
            }
        }

        public IShortcutsService ShortcutsService { get; set; }

        public IShortcutProvider[] ShortcutProviderChildren
        {
            get { return new IShortcutProvider[0]; }
        }

        /// <summary>
        /// A new set of Command objects is built on every read. The background layer leaves out the
        /// color-group commands, and the positioning commands (empty for the background) are
        /// appended last. The auto and reversed_auto commands also carry a state callback that
        /// mirrors the T-bar's taking state.
        /// </summary>
        public ICommand[] Commands
        {
            get
            {
                return new ICommand[]
                       {
                           //take
                           new Command(this, "take", TakeHandler), 

                           //auto
                           new Command(this, "auto", AutoHandler, SetAutoState), 

                           new Command(this, "take_directional", TakeAbsHandler),

                           new Command(this, "auto_directional", AutoAbsHandler),

                           //auto with speed
                           new Command(this, "auto_with_speed", AutoWithSpeedHandler),

                           //auto_reverse
                           new Command(this, "reversed_auto", ReversedAutoHandler, SetAutoReverseState),

                           //fast 
                           new Command(this, "fast", SpeedFastHandler),
                                                      
                           //medium
                           new Command(this, "medium", SpeedMediumHandler),

                           //slow
                           new Command(this, "slow", SpeedSlowHandler),

                           //speed
                           new Command(this, "speed", SpeedSetHandler),

                           //adjust speed
                           new Command(this, "adjust_speed", SpeedAdjustHandler),

                           //automix fade
                           new Command(this, "select_fade", TransitionFadeHandler),
                           new Command(this, "select_saved_nonfade_transition", TransitionNonFadeHandler),
                           new Command(this, "select_index", TransitionSelectIndexHandler),
                           new Command(this, "select_prev", TransitionPrevHandler),
                           new Command(this, "select_next", TransitionNextHandler),
                           new Command(this, "switch_transition", TransitionSwitchHandler),
                           new Command(this, "set_transition", TransitionSetHandler),

                           //source
                           new Command(this, "select", SourceSelectHandler),
                           new Command(this, "select_named_input", SourceSelectByNameHandler),
                           new Command(this, "switch_source", SourceSwitchHandler),

                           //toggle reverse
                           new Command(this, "toggle_reverse", TBarToggleReverseHandler),

                           //toggle pingpong
                           new Command(this, "toggle_autoreverse", TBarTogglePingPongHandler)
                       }.Concat(IsBackground ? new ICommand[0] : new ICommand[]
                                {
                                    new Command(this, "toggle_color_group", ToggleColorGroupHandler),
                                    new Command(this, "select_color_group", SelectColorGroupHandler),
                                }).Concat(_positioningCommands).ToArray();
            }
        }

        /// <summary>
        /// Nothing has to be prepared before registration; the current state is pushed once
        /// registration ends.
        /// </summary>
        public void ShortcutsRegisterBegin()
        {
        }

        /// <summary>
        /// Pushes the current source and the fade or non-fade state into the newly registered
        /// shortcuts, so ShortcutsService must already be set. The layer counts as fade when there
        /// is no effect path or its file name without extension is "fade" in any case:
        /// "C:\fx\Fade.trans" gives true.
        /// </summary>
        public void ShortcutsRegisterEnd()
        {
            OnSourceIndexChanged(SourceIndex);

            var effect = string.IsNullOrEmpty(Transition.EffectPath) ? null : System.IO.Path.GetFileNameWithoutExtension(Transition.EffectPath);
            var isFade = string.IsNullOrEmpty(effect) || string.Compare(effect, "fade", ignoreCase: true) == 0;
            ShortcutsService.UpdateState(this, "select_fade", isFade);
            ShortcutsService.UpdateState(this, "select_saved_nonfade_transition", !isFade);
        }

        /// <summary>
        /// The default index 2 is the first user slot, and an index outside the presets is ignored.
        /// Effect is set explicitly before UpdateTransition. If index already equals PresetIndex,
        /// no change callback runs to refresh Effect from the slot, and UpdateTransition would
        /// otherwise load the old effect.
        /// </summary>
        public void Load(string trans, int index = 2)
        {
            if (index < 0 || index >= CompPresets.Length)
                return;

            try
            {
                SuspendChanges();

                CompPresets[index].Filename = trans;
                OnPresetChanged(PresetIndex);
                Effect = trans;
                UpdateTransition(index);
                _transition.OnChange();
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Selects slot 1 under suspension, then tells the transition helper that its settings
        /// changed.
        /// </summary>
        public void SetToFade()
        {
            try
            {
                SuspendChanges();

                UpdateTransition (1);
                _transition.OnChange();
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Same as SetToFade but for slot 0. UpdateTransition treats slot 0 as the path "cut".
        /// </summary>
        public void SetToCut()
        {
            try
            {
                SuspendChanges();

                UpdateTransition (0);
                _transition.OnChange();
            }
            finally
            {
                ResumeChanges();
            }
        }

        public bool Checkerboard
        {
            get { return (bool)GetValue(CheckerboardProperty); }
            set { SetValue(CheckerboardProperty, value); }
        }

        public ColumnType SourceColumnType
        {
            get { return (ColumnType)GetValue(SourceColumnTypeProperty); }
            set { SetValue(SourceColumnTypeProperty, value); }
        }
        
        /// <summary>
        /// Slot layout follows PRESETS_COUNT. SaveState stores the slots from index 2 on, and the
        /// fade slot's speed separately as fade_speed.
        /// </summary>
        public TransitionPreset[] CompPresets { get; private set; }

        /// <summary>
        /// Reads as false whenever Versioning.TransitionWithBGKD is off, whatever was stored. The
        /// setter still stores the value, raises PropertyChanged and notifies the transition helper
        /// on a real change.
        /// </summary>
        public bool UpstreamEnabled
        {
            get
            {
                if (!Versioning.TransitionWithBGKD)
                    return false;
                return _upstreamEnabled;
            }
            set
            {
                if (_upstreamEnabled == value) return;
                _upstreamEnabled = value;
                NotifyPropertyChanged("UpstreamEnabled");
                ((DskTransition)Transition).OnChange();
            }
        }
        
        public UpstreamActivation UpstreamActivated
        {
            get => _upstreamActivated;
            set
            {
                if (_upstreamActivated == value)
                    return;

                _upstreamActivated = value;
                NotifyPropertyChanged(nameof(UpstreamActivated));
            }
        }

        public bool Outgoing
        {
            get => _outgoing;
            set
            {
                if (_outgoing == value)
                    return;

                _outgoing = value;
                NotifyPropertyChanged(nameof(Outgoing));
            }
        }

        /// <summary>
        /// Optional "extra" element. SaveState writes it as it stands, and LoadState replaces it
        /// with the loaded document's element, or null when there is none.
        /// </summary>
        public XElement Extra { get; private set; }

        /// <summary>
        /// A null value is ignored and removes nothing. The element is created on first use, an
        /// existing attribute is overwritten, and every accepted call notifies the transition
        /// helper.
        /// </summary>
        public void AddExtra(string name, object value)
        {
            if (value == null)
                return;

            if (Extra == null)
                Extra = new XElement("extra");

            if (Extra.Attribute(name) == null)
                Extra.Add(new XAttribute(name, value));
            else
                Extra.Attribute(name).SetValue(value);

            ((DskTransition)Transition).OnChange();
        }

        /// <summary>
        /// Set by LoadState and LoadEffects for their duration, and part of IsChangesLocked.
        /// </summary>
        public bool IsLoading { get; internal set; }

        /// <summary>
        /// Writes format version 2. Unset preset values use markers that LoadState reads back as
        /// null: speed -1.0, and an empty string for reverse or ping-pong. The Cut and Fade slots
        /// are skipped in the presets list, and the fade slot's speed goes into fade_speed when it
        /// has one.
        /// </summary>
        public XElement SaveState(bool skipSource = false)
        {
            var xml = new XElement("dsk",
                                   new XAttribute("ver", 2),                                                                                
                                   CompPresets.Length > 1 & CompPresets[1].Speed.HasValue ? new XAttribute("fade_speed", CompPresets[1].Speed.Value) : null,
                                   new XElement("positioning",
                                                new XAttribute("zindex", _positioning.ZIndex),
                                                new XAttribute("offsetX", _positioning.PositionX),
                                                new XAttribute("offsetY", _positioning.PositionY),
                                                new XAttribute("rotationX", _positioning.RotationX),
                                                new XAttribute("rotationY", _positioning.RotationY),
                                                new XAttribute("rotationZ", _positioning.RotationZ),
                                                new XAttribute("scaleV", _positioning.ScaleV),
                                                new XAttribute("scaleH", _positioning.ScaleH),
                                                new XAttribute("keepAspectRatio", _positioning.KeepAspectRatio),
                                                new XAttribute("isPositioningEnabled", _positioning.IsPositioningEnabled),
                                                new XAttribute("cropLeft", _positioning.CropLeft),
                                                new XAttribute("cropTop", _positioning.CropTop),
                                                new XAttribute("cropRight", _positioning.CropRight),
                                                new XAttribute("cropBottom", _positioning.CropBottom),
                                                new XAttribute("cropFeather", _positioning.CropFeather),
                                                new XAttribute("isCropEnabled", _positioning.IsCropEnabled),
                                                new XAttribute("isTrackingEnabled", _positioning.IsTrackingEnabled),
                                                new XAttribute("trackingSource", _positioning.TrackingSource),
                                                new XAttribute("isLockedToVirtualSet", _positioning.IsLockedToVirtualSet),
                                                new XAttribute("parallex", _positioning.Parallex),
                                                new XAttribute("isApplyToCompsEnabled", _positioning.IsApplyToCompsEnabled),
                                                new XElement("borders",
                                                             new XAttribute("enabled", _positioning.IsBorderEnabled),
                                                             new XAttribute("selected_index", _positioning.BorderIndex),
                                                             _positioning.BorderPresets == null ? null : _positioning.BorderPresets.Select(x => new XElement("border", string.IsNullOrEmpty(x.Filename) ? null : new XAttribute("path", x.Filename))))),
                                   Extra,
                                   new XAttribute("transition_speed", _transition.Speed),
                                   new XAttribute("last_selected_preset", _lastPresetIndex),
                                   new XAttribute("selected_preset_index", PresetIndex),
                                   new XAttribute("pingpong", _transition.PingPong),
                                   new XAttribute("reverse", _transition.Reverse),
                                   new XAttribute("checkerboard", Checkerboard),
                                   new XAttribute("upstream", UpstreamEnabled),
                                   new XElement("presets", CompPresets.Skip(2).Select(x => new XElement("preset", new XAttribute("path", x.Filename ?? string.Empty), new XAttribute("speed", x.Speed.HasValue ? x.Speed.Value : -1.0), new XAttribute("reverse", x.Reverse.HasValue ? x.Reverse.Value.ToString() : string.Empty), new XAttribute("pingpong", x.PingPong.HasValue ? x.PingPong.Value.ToString() : string.Empty)))));

            // The source is stored by name because SourceComboboxMapping's order depends on the
            // column list. An out-of-range SourceIndex such as -1 saves an empty name, which
            // LoadState does not find, so the source is left alone. With skipSource, neither the
            // source nor the color group is written.
            if (!skipSource)
            {
                xml.Add(new XAttribute("selected_source_name",
                                       SourceComboboxMapping != null &&
                                       SourceIndex >= 0 &&
                                       SourceIndex < SourceComboboxMapping.Length
                                           ? SourceComboboxMapping[SourceIndex]
                                           : string.Empty));

                if (ColorGroupIndex.HasValue)
                    xml.Add(new XAttribute("selected_color_group_index", ColorGroupIndex.Value));
            }

            return xml;
        }

        /// <summary>
        /// Restores only the default file names, not the per-slot speed, reverse or ping-pong;
        /// LoadState clears those itself. Setting PresetIndex to 0 selects Cut through the change
        /// callback. The positioning reset is wrapped in SuppressChanges/ResumeChanges on the
        /// positioning helper.
        /// </summary>
        public void Reset(bool ExcludeResettingSource = false)
        {
            string[] trans = Onyx_TransitionCombo.GetDefaultTransitions(IsBackground).Take(PRESETS_COUNT).ToArray();

            for (int i = 0; i < Math.Min(trans.Length, CompPresets.Length); i++)
                CompPresets[i].Filename = trans[i];

            PresetIndex = 0;
            if (!ExcludeResettingSource) ResetSource();

            _positioning.SuppressChanges();
            {
                _positioning.ResetPositionAndCropData();
            }
            _positioning.ResumeChanges();
        }

        /// <summary>
        /// Each skip flag leaves one part of the current state in place. IsLoading and a forced
        /// IsActive let the setters below run, and the finally restores both whatever happens. A
        /// null element still performs the reset, then returns through the finally, which raises
        /// PresetChanged(null), so UpdateTransition at the end is not reached.
        /// </summary>
        public void LoadState(XElement dskElement, bool skipSource = false, bool skipSpeed = false, bool skipBorder = false, bool skipTracking = false, bool skipParallex = false, bool skipReset = false, bool skipEffect = false)
        {
            var wasActive = IsActive;

            try
            {
                IsLoading = true;
                IsActive = true;
                _positioning.SkipKeepPreview = true;

                // A full reset happens only when source, speed and reset are all being loaded. The
                // source is excluded from the reset because it is restored just below.
                if (!skipReset && !skipSource && !skipSpeed)
                {
                    Reset(ExcludeResettingSource: true);
                }

                if (dskElement == null)
                    return;

                if (!skipSource)
                {
                    //Load all matrix and PIP buffers
                    if (dskElement.Attribute(
                            "selected_color_group_index") !=
                        null)
                    {
                        //select the last chosen color source
                        SetColorGroup(
                            ColorGroupInputs.Instance.ColorSources[
                                (int)dskElement.Attribute(
                                    "selected_color_group_index")]);
                    }
                    else if (dskElement.Attribute("selected_source_name") != null &&
                        SourceComboboxMapping != null)
                    {
                        var name = (string)dskElement.Attribute("selected_source_name");

                        var list = SourceComboboxMapping.ToList();

                        // 新的LiveSet檔會直接記錄name因此必須用名字找index否則DDR2及DDR3會對調
                        if (list.Contains(name))
                            this.SourceIndex = list.IndexOf(name);
                    }
                }

                if (!skipSpeed && dskElement.Attribute("transition_speed") !=
                    null)
                {
                    _transition.Speed =
                        (double)dskElement.Attribute("transition_speed");
                }

                // Defaults are written back and the per-slot overrides cleared first, so a slot
                // missing from the saved list ends up with default settings, not with what it held
                // before.
                if (!skipReset && !skipEffect)
                {
                    string[] trans =
                        Onyx_TransitionCombo.GetDefaultTransitions(IsBackground)
                            .Take(PRESETS_COUNT)
                            .ToArray();

                    for (int i = 0;
                        i < Math.Min(trans.Length, CompPresets.Length);
                        i++)
                    {
                        CompPresets[i].Filename = trans[i];
                        CompPresets[i].Speed = null;
                        CompPresets[i].Reverse = null;
                        CompPresets[i].PingPong = null;
                    }
                }

                // The offset adapts older files. When ver is below 2 (or absent, which counts as
                // 0), a first saved preset that is empty, "fade" or a bare directory is taken as
                // the Fade entry. Reading then starts one entry later and saved indices shift up
                // by one. For example, a version 1 list [fade, wipe.trans] puts wipe.trans into
                // slot 2, and selected_preset_index 1 becomes 2.
                var offset = 0;
                var ver = dskElement.Attribute("ver") == null ? 0 : (int)dskElement.Attribute("ver");

                if (dskElement.Element("presets") != null)
                {
                    //load m/e presets
                    var presets = (from x in dskElement.Element("presets").Elements("preset")
                        where x != null
                        let path = !skipEffect && x.Attribute("path") != null ? (string)x.Attribute("path") : null
                        let reverse = x.Attribute("reverse") == null || string.IsNullOrEmpty(x.Attribute("reverse").Value) ? (bool?)null : (bool)x.Attribute("reverse")
                        let pingpong = x.Attribute("pingpong") == null || string.IsNullOrEmpty(x.Attribute("pingpong").Value) ? (bool?)null : (bool)x.Attribute("pingpong")
                        let speed = !skipSpeed && x.Attribute("speed") != null && (double)x.Attribute("speed") >= 0.0 ? (double?)x.Attribute("speed") : null
                        select new {Path = path, Reverse = reverse, PingPong = pingpong, Speed = speed}).ToArray();

                    //check version < 2 or _Auto is loading for _Key
                    if (ver < 2 && presets.Length > 0)
                    {
                        //index: 0 -cut 1 -fade
                        if (string.IsNullOrEmpty(presets[0].Path) ||
                            string.Compare(presets[0].Path, "fade", ignoreCase: true) == 0 ||
                            string.IsNullOrEmpty(Path.GetFileName(presets[0].Path)) //filename = wipe directory
                        ) offset = 1;
                    }

                    // fade_speed is applied only when a presets element is present, because this
                    // check sits inside that block.
                    if (ControlsHelper.IsXAttributeExist(dskElement, "fade_speed") &&
                        CompPresets.Length > 1)
                        CompPresets[1].Speed = (double)dskElement.Attribute("fade_speed");

                    // Copies into slots 2 and up. The count is limited both by the saved entries
                    // left after the offset and by the free user slots: 10 saved entries with
                    // offset 0 fill 7 slots.
                    for (int i = 0;
                        i < Math.Min(presets.Length - offset, CompPresets.Length - 2);
                        i++)
                    {
                        var save = presets[i + offset];
                        var preset = CompPresets[i + 2];

                        // An empty saved path keeps the default file name written above, not an
                        // empty one.
                        if (!string.IsNullOrEmpty(save.Path))
                        {
                            preset.Filename = save.Path;
                        }

                        if (save.Reverse.HasValue)
                            preset.Reverse = save.Reverse.Value;

                        if (save.PingPong.HasValue)
                            preset.PingPong = save.PingPong.Value;

                        if (!skipSpeed)
                        {
                            if (save.Speed.HasValue)
                                preset.Speed = save.Speed.Value;
                        }
                    }
                }

                // The literal 8 is PRESETS_COUNT - 1. The saved value plus the offset is clamped
                // into the slot range.
                if (dskElement.Attribute("last_selected_preset") != null)
                    _lastPresetIndex =
                        Math.Max(0,
                                 Math.Min(8,
                                          (int)
                                          dskElement.Attribute(
                                              "last_selected_preset") + offset));

                // Setting PresetIndex runs DP_PresetIndexChanged if the value changes, which loads
                // that slot's reverse and ping-pong settings. The pingpong and reverse attributes
                // read next then override them with the saved values.
                if (!skipEffect && dskElement.Attribute("selected_preset_index") != null)
                    PresetIndex = Math.Max(0,
                                           Math.Min(8,
                                                    (int)
                                                    dskElement.Attribute(
                                                        "selected_preset_index") +
                                                    offset));

                if (dskElement.Attribute("pingpong") != null)
                    _transition.PingPong = (bool)dskElement.Attribute("pingpong");

                if (dskElement.Attribute("reverse") != null)
                    _transition.Reverse = (bool)dskElement.Attribute("reverse");

                // Writes the backing field directly, so there is no PropertyChanged and no
                // transition notification here, unlike the UpstreamEnabled setter.
                if (dskElement.Attribute("upstream") != null)
                    _upstreamEnabled = (bool)dskElement.Attribute("upstream");

                if (dskElement.Attribute("checkerboard") != null)
                    Checkerboard = (bool)dskElement.Attribute("checkerboard");

                Extra = dskElement.Element("extra");

                // All positioning values are set under SuppressChanges and applied once in the
                // finally. An exception from a malformed attribute ends this block early, but the
                // values already set are still applied.
                if (dskElement.Element("positioning") != null)
                {
                    try
                    {
                        _positioning.SuppressChanges();
                        var xml = dskElement.Element("positioning");

                        if (xml.Attribute("isPositioningEnabled") != null)
                            _positioning.IsPositioningEnabled = (bool)xml.Attribute("isPositioningEnabled");

                        if (xml.Attribute("zindex") != null)
                            _positioning.ZIndex = (int)xml.Attribute("zindex");

                        // Position is set only when both offsets are present. The values are
                        // parsed as double, then narrowed to float for PointF.
                        if (xml.Attribute("offsetX") != null && xml.Attribute("offsetY") != null)
                            _positioning.Position = new PointF((float)(double)xml.Attribute("offsetX"), (float)(double)xml.Attribute("offsetY"));

                        if (xml.Attribute("rotationX") != null && xml.Attribute("rotationY") != null && xml.Attribute("rotationZ") != null)
                            _positioning.Rotation = new Rotation { X = (double)xml.Attribute("rotationX"), Y = (double)xml.Attribute("rotationY"), Z = (double)xml.Attribute("rotationZ") };

                        if (xml.Attribute("scaleV") != null && xml.Attribute("scaleH") != null)
                            _positioning.Scale = new Scale { Vertical = (double)xml.Attribute("scaleV"), Horizontoal = (double)xml.Attribute("scaleH") };

                        if (xml.Attribute("keepAspectRatio") != null)
                            _positioning.KeepAspectRatio = (bool)xml.Attribute("keepAspectRatio");

                        if (xml.Attribute("cropLeft") != null && xml.Attribute("cropTop") != null && xml.Attribute("cropRight") != null && xml.Attribute("cropBottom") != null && xml.Attribute("cropFeather") != null)
                            _positioning.Crop = new Crop { Left = (double)xml.Attribute("cropLeft"), Top = (double)xml.Attribute("cropTop"), Right = (double)xml.Attribute("cropRight"), Bottom = (double)xml.Attribute("cropBottom"), Feather = (double)xml.Attribute("cropFeather") };

                        if (xml.Attribute("isCropEnabled") != null)
                            _positioning.IsCropEnabled = (bool)xml.Attribute("isCropEnabled");

                        if (xml.Attribute("isApplyToCompsEnabled") != null)
                            _positioning.IsApplyToCompsEnabled = (bool)xml.Attribute("isApplyToCompsEnabled");

                        if (!skipTracking)
                        {
                            if (xml.Attribute("isTrackingEnabled") != null)
                                _positioning.IsTrackingEnabled =
                                    (bool)xml.Attribute("isTrackingEnabled");

                            if (xml.Attribute("trackingSource") != null)
                                _positioning.TrackingSource = (int)xml.Attribute("trackingSource");
                        }

                        if (!skipParallex)
                        {
                            if (xml.Attribute("isLockedToVirtualSet") != null)
                                _positioning.IsLockedToVirtualSet =
                                    (bool)xml.Attribute("isLockedToVirtualSet");

                            if (xml.Attribute("parallex") != null)
                                _positioning.Parallex = FixedConvert.ToDouble(xml.Attribute("parallex").Value);
                        }

                        if (!skipBorder)
                        {
                            // When a borders element exists, its selected_index and enabled
                            // attributes are read with direct casts, so a missing one throws into
                            // the catch above. IsSelected is set only on the slot matching
                            // selected_index, and a border without a path attribute gets a null
                            // file name.
                            var border = xml.Element("borders");
                                
                            if ((border != null) && (this._positioning.BorderPresets != null))
                            {
                                var index = (int) border.Attribute("selected_index");
                                var paths = border.Elements("border").ToArray();

                                for (var i = 0; i < Math.Min(paths == null ? 0 : paths.Length, _positioning.BorderPresets.Length); i++)
                                {
                                    this._positioning.BorderPresets[i].Filename = paths[i].Attribute("path") == null ? null : paths[i].Attribute("path").Value;
                                    this._positioning.BorderPresets[i].IsSelected = (i == index);
                                }

                                this._positioning.IsBorderEnabled = (bool) border.Attribute("enabled");
                                this._positioning.BorderIndex = index;
                            }
                        }

                        // Applied a second time after all other positioning values, so the saved
                        // flag is the value left in place after the assignments above.
                        if (xml.Attribute("isPositioningEnabled") != null)
                            _positioning.IsPositioningEnabled = (bool)xml.Attribute("isPositioningEnabled");
                    }
                    catch
                    {
                    }
                    finally
                    {
                        _positioning.ApplyChanges();
                    }
                }
            }
            finally
            {
                // Runs on every exit, including a null element or an exception. It restores
                // preview handling, IsActive and IsLoading, and raises PresetChanged(null) so
                // listeners refresh every slot.
                _positioning.SkipKeepPreview = false;
                
                IsActive = wasActive;
                IsLoading = false;
                OnPresetChanged(null);
            }

            // Runs after IsLoading is cleared. Passing skipSpeed on keeps UpdateTransition from
            // replacing a speed the caller asked to keep with the preset's speed.
            if (!skipEffect) UpdateTransition (PresetIndex, skipSpeed);
        }

        /// <summary>
        /// A null array is ignored. Null or empty entries keep their slot, and replaced slots lose
        /// their speed, reverse and ping-pong overrides. The index passes through coercion, so an
        /// out-of-range value selects Cut, and the effect is loaded after the finally.
        /// </summary>
        public void LoadEffects(string[] presets, int index)
        {
            if (presets == null)
                return;
            var wasActive = IsActive;

            try
            {
                IsLoading = true;
                IsActive = true;

                for (int i = 0; i < Math.Min(presets.Length, CompPresets.Length); i++)
                {
                    if (!string.IsNullOrEmpty(presets[i]))
                    {
                        CompPresets[i].Filename = presets[i];
                        CompPresets[i].Speed = null;
                        CompPresets[i].Reverse = null;
                        CompPresets[i].PingPong = null;
                    }
                }

                PresetIndex = index;
            }
            finally
            {
                IsActive = wasActive;
                IsLoading = false;
                OnPresetChanged(null);
            }

            UpdateTransition (PresetIndex);
        }

        /// <summary>
        /// Builds a Commands element that would replay the current state, each command keyed
        /// "{shortcut name}_{command}". A dictionary value becomes one attribute per key, another
        /// non-null value becomes a value attribute, and null leaves only the key. ShortcutsService
        /// must be set, since it is used without a check.
        /// </summary>
        public XElement MacroState
        {
            get
            {
                var prefix = this.ShortcutsService.GetShortcutName(this);
                var root = new XElement("Commands");

                Action<string, object> AddShortcut = (name, value) =>
                                                     {
                                                         var cmd = new XElement("command", new XAttribute("key", string.Format("{0}_{1}", prefix, name)));

                                                         if (value is Dictionary<string, object>)
                                                         {
                                                             foreach (var kval in (Dictionary<string, object>)value)
                                                             {
                                                                 cmd.Add(new XAttribute(kval.Key, kval.Value));
                                                             }
                                                         }
                                                         else if (value != null)
                                                         {
                                                             cmd.Add(new XAttribute("value", value));
                                                         }

                                                         root.Add(cmd);
                                                     };

                foreach (var preset in CompPresets)
                {
                    var kval = new ShortcutEventArgs();

                    // Uses the macro index convention that set_transition adds 1 to. The slot at
                    // array position 4 has Index 5 and is written as 3, which TransitionSetHandler
                    // turns back into 4. Cut and Fade come out as -1 and 0, which that handler
                    // refuses.
                    kval.SetValue("index", preset.Index - 2);
                    kval.SetValue("path", preset.Filename);

                    AddShortcut("set_transition", kval.Value);
                }

                //select_index
                AddShortcut("select_index", (this.PresetIndex - 1));

                AddShortcut("speed", Transition.Speed);
                AddShortcut("select_named_input", Transition.SourceName);
                AddShortcut("toggle_autoreverse", Transition.PingPong);
                AddShortcut("toggle_reverse", Transition.Reverse);

                // A take is recorded only when the T-bar has taken.
                if (TBar.HasTaken)
                {
                    AddShortcut("take", null);
                }

                AddShortcut("position_x", Positioning.Position.X);
                AddShortcut("position_y", Positioning.Position.Y);
                AddShortcut("scale_x", Positioning.Scale.Horizontoal);
                AddShortcut("scale_y", Positioning.Scale.Vertical);
                AddShortcut("rotation_x", Positioning.Rotation.X);
                AddShortcut("rotation_y", Positioning.Rotation.Y);
                AddShortcut("rotation_z", Positioning.Rotation.Z);

                var crop = Positioning.Crop;

                //crop_reset
                AddShortcut("crop_reset", null);

                AddShortcut("left_delta_value", crop.Left);
                AddShortcut("right_delta_value", crop.Right);
                AddShortcut("up_delta_value", crop.Top);
                AddShortcut("down_delta_value", crop.Bottom);
                AddShortcut("crop_enable", Positioning.IsCropEnabled);

                AddShortcut("positioning_enable", Positioning.IsPositioningEnabled);
                AddShortcut("keep_aspectratio", Positioning.KeepAspectRatio);
                AddShortcut("apply_to_comp", Positioning.IsApplyToCompsEnabled);

                return root;
            }
        }

        /// <summary>
        /// Any exception from the take is swallowed, so a failed take leaves no trace beyond the
        /// T-bar's own state.
        /// </summary>
        private void TakeHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                _tbar.Take((bool)state.CreatedByDelegate);
            }
            catch
            {
            }
        }

        /// <summary>
        /// With Cut selected there is no effect to run, so auto becomes an immediate take.
        /// Otherwise the direction is forced forward before the auto transition starts.
        /// </summary>
        private void AutoHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            if (PresetIndex == 0)
            {
                _tbar.Take(state.CreatedByDelegate);
                return;
            }

            _tbar.IsReverse = false;
            _tbar.TakeAuto(createdByDelegate: state.CreatedByDelegate);
        }

        /// <summary>
        /// A bool command value is passed as the take direction; any other value passes null.
        /// </summary>
        private void TakeAbsHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                _tbar.Take(state.CreatedByDelegate, state.Value as bool?);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as AutoHandler, but a bool command value is passed as the direction both to the cut
        /// take and to the auto transition.
        /// </summary>
        private void AutoAbsHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            if (PresetIndex == 0)
            {
                _tbar.Take(state.CreatedByDelegate, state.Value as bool?);
                return;
            }

            _tbar.IsReverse = false;
            _tbar.TakeAuto(createdByDelegate: state.CreatedByDelegate, reverse: state.Value as bool?);
        }

        /// <summary>
        /// The command value is the speed for this one auto transition. A value that fails to
        /// convert makes the handler do nothing.
        /// </summary>
        private void AutoWithSpeedHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                _tbar.TakeAuto(createdByDelegate: state.CreatedByDelegate, speed: FixedConvert.ToDouble(state.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forces reverse on the T-bar before starting the auto transition.
        /// </summary>
        private void ReversedAutoHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            var difference = false;
            _tbar.IsReverse = true;
            _tbar.TakeAuto(difference, state.CreatedByDelegate);
        }

        /// <summary>
        /// State callback for the auto command: a bool value mirrors into the T-bar's taking flag,
        /// and any other value is ignored.
        /// </summary>
        private void SetAutoState(ICommandState state)
        {
            if (!IsActive)
                return;

            if (state != null && state.Value is bool)
                _tbar.IsTaking = (bool)state.Value;
        }

        /// <summary>
        /// State callback for reversed_auto. It clears the T-bar's reverse flag before copying the
        /// taking state.
        /// </summary>
        private void SetAutoReverseState(ICommandState state)
        {
            if (!IsActive)
                return;

            if (state != null && state.Value is bool)
            {
                _tbar.IsReverse = false;
                _tbar.IsTaking = (bool)state.Value;
            }
        }

        /// <summary>
        /// The fast, medium and slow commands use the default values of SpeedComboControl's
        /// matching dependency properties as their speed, and store it in the current preset.
        /// </summary>
        private void SpeedFastHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            UpdateSpeed((double)SpeedComboControl.FastSpeedProperty.DefaultMetadata.DefaultValue);
        }

        private void SpeedMediumHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            UpdateSpeed((double)SpeedComboControl.MediumSpeedProperty.DefaultMetadata.DefaultValue);
        }

        private void SpeedSlowHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            UpdateSpeed((double)SpeedComboControl.SlowSpeedProperty.DefaultMetadata.DefaultValue);
        }

        private void SpeedSetHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                UpdateSpeed(Convert.ToDouble(state.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds the command value to the current speed, clamped to between 0 and the default of
        /// SpeedComboControl.MaximumProperty. For example, 1.5 plus -2 gives 0. A value that fails
        /// to convert changes nothing, and the suspension makes IsChangesLocked true meanwhile.
        /// </summary>
        private void SpeedAdjustHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                SuspendChanges();

                var speed = Math.Min((double)SpeedComboControl.MaximumProperty.DefaultMetadata.DefaultValue, Math.Max(0, _transition.Speed + Convert.ToDouble(state.Value)));
                _transition.Speed = speed;
                UpdateSpeed(speed);

            }
            catch
            {
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Does nothing when the layer is inactive or PresetIndex is outside the slots. With
        /// saveSpeed the speed is also stored in the current slot, so UpdateTransition restores it
        /// when that slot is selected again.
        /// </summary>
        private void UpdateSpeed(double seconds, bool saveSpeed = true)
        {
            if (!IsActive || PresetIndex < 0 || PresetIndex >= CompPresets.Length)
                return;
            
            SuspendChanges();
            
            try
            {
                _transition.Speed = seconds;
                if (saveSpeed) CompPresets[PresetIndex].Speed = seconds;

                if (ShortcutsService != null)
                {
                    ShortcutsService.UpdateState(this, "speed", _transition.Speed);
                }
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Slot 1 is the Fade slot. A handling subscriber takes over, and its SavePresetIndex
        /// becomes the preset that the non-fade command returns to.
        /// </summary>
        private void TransitionFadeHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            if (UpdatingTransition != null)
            {
                var parms = new UpdatingTransitionEventArgs { PresetIndex = 1 };
                UpdatingTransition(this, parms);

                if (parms.Handled)
                {
                    _lastPresetIndex = parms.SavePresetIndex;
                    return;
                }
            }

            UpdateTransition(1);
        }

        /// <summary>
        /// Returns to the last user preset selected. When none has been recorded, the value is 0
        /// and the first user slot, 2, is used.
        /// </summary>
        private void TransitionNonFadeHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            if (UpdatingTransition != null)
            {
                var parms = new UpdatingTransitionEventArgs { PresetIndex = _lastPresetIndex };
                UpdatingTransition(this, parms);

                if (parms.Handled)
                    return;
            }

            UpdateTransition((_lastPresetIndex <= 0 ? 2 : _lastPresetIndex));
        }

        /// <summary>
        /// The command value counts from the Fade slot: 0 selects slot 1 and 1 selects slot 2,
        /// matching the select_index value written by MacroState. Values outside the slots are
        /// dropped by UpdateTransition's range check.
        /// </summary>
        private void TransitionSelectIndexHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                UpdateTransition(Convert.ToInt32(state.Value) + 1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamped at Cut without wrapping, so "previous" at slot 0 stays at 0.
        /// </summary>
        private void TransitionPrevHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                UpdateTransition(Math.Max(0, PresetIndex - 1));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamped at the last slot without wrapping.
        /// </summary>
        private void TransitionNextHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                UpdateTransition(Math.Min(PRESETS_COUNT - 1, PresetIndex + 1));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The step is offered to SwitchBin subscribers as Seed first. If none handles it, the
        /// current slot moves by that many, clamped to 0..PRESETS_COUNT-1.
        /// </summary>
        private void TransitionSwitchHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                if (SwitchBin != null)
                {
                    var swargs = new SwitchBinEventArgs
                    {
                        Seed = Convert.ToInt32 (state.Value) 
                    };

                    SwitchBin (this, swargs);

                    if (swargs.Handled)
                        return;
                }

                UpdateTransition(Math.Max(0, Math.Min(PRESETS_COUNT - 1, PresetIndex + Convert.ToInt32(state.Value))));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The value must be a dictionary with a "path" entry; "index" counts like the macro index,
        /// so the handler adds 1. Targets at slot 1 or below (Cut, Fade) and empty paths are
        /// refused, and the same file in any case is skipped. A slot other than the current one
        /// only gets its file name and a transition notification, while the current slot is
        /// reloaded in full.
        /// </summary>
        private void TransitionSetHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            var suppressed = false;

            try
            {
                var ses = state.Value as System.Collections.Generic.Dictionary<string, object>;

                if (!ses.ContainsKey("path"))
                    return;

                int index = ses.ContainsKey("index") ? (Convert.ToInt32(ses["index"]) + 1) : PresetIndex;
                string file = (string)ses["path"];
                if (index <= 1 || string.IsNullOrEmpty(file))
                    return;

                if (string.Compare(CompPresets[index].Filename, file, ignoreCase: true) == 0)
                    return;
                 
                if (index != PresetIndex)
                {
                    CompPresets[index].Filename = file;
                    _transition.OnChange();
                    return;
                }

                SuspendChanges();
                // The flag makes the finally resume only when this path actually suspended,
                // because the earlier returns never called SuspendChanges.
                suppressed = true;

                CompPresets[index].Filename = file;

                OnPresetChanged(PresetIndex);
                // Set explicitly because PresetIndex is unchanged here, so no change callback
                // would refresh Effect from the slot.
                Effect = CompPresets[index].Filename;
                UpdateTransition(index);
                _transition.OnChange();
            }
            finally
            {
                if (suppressed)
                    ResumeChanges();
            }
        }

        /// <summary>
        /// Setting PresetIndex runs DP_PresetIndexChanged only when the value changes. The same
        /// loading is repeated here so that reselecting the current slot still reloads its effect.
        /// During a T-bar take the change is marked as on hold and nothing else is applied.
        /// Reverse, ping-pong and, unless skipped, speed come from the slot or the DskTransition
        /// property defaults.
        /// </summary>
        internal void UpdateTransition(int index, bool skipSpeed = false)
        {
            if (index < 0 || index >= CompPresets.Length) return;
            SuspendChanges();
            try
            {
                PresetIndex = Math.Min(PRESETS_COUNT - 1, index);

                if (_tbar.IsTaking)
                {
                    _isTransitionOnHold = true;
                    return;
                }

                var isCut = index == 0;
                string path = isCut ? "cut" : Effect;

                ProcessAnimationStore(path);
                _transition.EffectPath = path;
                // A path without a file name, such as a directory, counts as Fade, as does slot 1
                // and an empty path.
                var isFade = index == 1 || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(Path.GetFileName(path));
                EffectName = isCut ? "Cut" : isFade ? "Fade" : System.IO.Path.GetFileNameWithoutExtension(path);

                if (!isFade && !isCut)
                    _lastPresetIndex = index;

                if (ShortcutsService != null)
                {
                    // Reported as 0 when there is no effect path.
                    ShortcutsService.UpdateState(this, "select_index", string.IsNullOrEmpty(path) ? 0 : index);
                }
                
                _transition.Reverse = CompPresets[PresetIndex].Reverse.HasValue ? CompPresets[PresetIndex].Reverse.Value : (bool)DskTransition.ReverseProperty.DefaultMetadata.DefaultValue;
                _transition.PingPong = CompPresets[PresetIndex].PingPong.HasValue ? CompPresets[PresetIndex].PingPong.Value : (bool)DskTransition.PingPongProperty.DefaultMetadata.DefaultValue;
                
                if (!skipSpeed)
                {
                    _transition.Speed = CompPresets[PresetIndex].Speed.HasValue ? CompPresets[PresetIndex].Speed.Value : (double)DskTransition.SpeedProperty.DefaultMetadata.DefaultValue;
                    // Pushes the speed just set to the shortcut state without storing it back into
                    // the slot.
                    SetSpeed();
                }
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Kills a compile that is still running and posts a debug notice naming its clip. The
        /// process and clip fields are cleared either way. The TransitionPreset.Filename setter
        /// calls this on every real file name change of any slot.
        /// </summary>
        private void AbortCompile()
        {
            if (_compilerProcess != null && !_compilerProcess.HasExited)
            {
                var message = string.Format("Effect import canceled for {0}", _compilingClip);

                NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.DEBUG);
                _compilerProcess.Kill();
            }

            _compilerProcess = null;
            _compilingClip = string.Empty;
        }

        static bool _clips_as_effects;
        private string _compilingClip = string.Empty;

        /// <summary>
        /// An existing compiled file is returned at once. Otherwise a "&lt;clip&gt;.effect\" folder
        /// is created and the compiler runs on a background task while an empty string is returned
        /// at once. On the UI thread, success sends set_transition with the compiled path and
        /// failure sends it with "fade". For example, "D:\clips\intro.mov" compiles to
        /// "D:\clips\intro.mov.effect\intro.effect", the same path the Filename setter checks.
        /// </summary>
        private string CompileEffect(string srcfile, int index)
        {
            if (string.IsNullOrEmpty(srcfile))
                return string.Empty;

            var directory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var executable = System.IO.Path.Combine(directory, "Application.AnimationStore.Compiler.x64.exe");
            var workingDir = srcfile + ".effect\\";
            var destFile = System.IO.Path.Combine(workingDir, System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(srcfile), ".effect"));

            if (File.Exists(destFile))
            {
                return destFile;
            }

            if (!Directory.Exists(workingDir))
            {
                try
                {
                    Directory.CreateDirectory(workingDir);
                }
                catch
                {
                    var message = string.Format("{0}: Failed to import as an effect. Can't create directory.", System.IO.Path.GetFileName(srcfile));
                    NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.HIGHEST);

                    return string.Empty;
                }
            }

            // The compiler receives the clip and the destination path, each quoted, after the
            // /vid_trans switch.
            var fullargs = string.Format (" /vid_trans \"{0}\" \"{1}\"", srcfile, destFile);
            Task.Run(() =>
            {
                _compilingClip = srcfile;
                _compilerProcess = null;

                try
                {
                    var message = string.Format("Importing {0} as an effect.", System.IO.Path.GetFileName(srcfile));
                    NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.INFO);

                    _compilerProcess = new Process();
                    _compilerProcess.StartInfo.Arguments = fullargs;
                    _compilerProcess.StartInfo.FileName = executable;
                    _compilerProcess.StartInfo.UseShellExecute = false;
                    _compilerProcess.StartInfo.CreateNoWindow = true;
                    _compilerProcess.EnableRaisingEvents = false;
                    _compilerProcess.Start();
                    _compilerProcess.WaitForExit();
                }
                catch (Exception exc)
                {
                    ExceptionLogger.LogException(exc);

                    var message = string.Format("{0}: Failed to import as an effect.", System.IO.Path.GetFileName(srcfile));
                    NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.HIGHEST);

                    // Clearing destFile here is what a later success message and set_transition
                    // would use. When Start throws, _compilerProcess may still be set.
                    destFile = string.Empty;
                }

                _compilingClip = string.Empty;

                if (_compilerProcess != null)
                {
                    if (_compilerProcess.ExitCode == 0)
                    {
                        var message = string.Format("{0} import as effect complete.", System.IO.Path.GetFileName(srcfile));
                        NotificationSystem.Instance.AddMessage(message, destFile, new Framework.UI.Thumbnail(destFile, true));

                        Components.UI.Shortcuts.Shortcuts shortcuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

                        // The set_transition command is sent back on the UI thread. index is
                        // already in the macro convention that TransitionSetHandler adds 1 to.
                        NetUtilities.BeginInvokeIfNecessary(() =>
                        {
                            ShortcutEventArgs holder = new ShortcutEventArgs();
                            holder.SetValue("index", index);
                            holder.SetValue("path", destFile);
                            this.ShortcutsService.TriggerCommand(this, "set_transition", holder);
                        });
                    }
                    else
                    {
                        // Exit code -300 gets the frame-length message; every other non-zero code
                        // gets the generic failure message.
                        if(_compilerProcess.ExitCode == -300)
                        {
                            var message = string.Format("{0}: Effects must be no more than 300 frames long.", System.IO.Path.GetFileName(srcfile));
                            NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.HIGHEST);
                        }
                        else
                        {
                            var message = string.Format("{0}: Failed to import as an effect.", System.IO.Path.GetFileName(srcfile));
                            NotificationSystem.Instance.AddMessage(message, Config.PriorityLevel.HIGHEST);
                        }

                        destFile = string.Empty;

                        NetUtilities.BeginInvokeIfNecessary(() =>
                        {
                            ShortcutEventArgs holder = new ShortcutEventArgs();
                            holder.SetValue("index", index);
                            holder.SetValue("path", "fade");
                            this.ShortcutsService.TriggerCommand(this, "set_transition", holder);
                        });
                    }
                }

                _compilerProcess = null;
            });
            
            return string.Empty;
        }

        /// <summary>
        /// The command value is a column index in the global column list, not an index into
        /// SourceComboboxMapping. A valid column detaches the layer from any color group before the
        /// source is set by the column's id.
        /// </summary>
        private void SourceSelectHandler(ICommandState state)
        {
            try
            {
                if (this.DSKSourceCombobox == null)
                {
                    return;
                }

                int index = Convert.ToInt32 (state.Value);

                Column column = Switcher.TheColumnList.GetColumnByColumnIndex(index);
                if (column != null && !string.IsNullOrEmpty(column.Id))
                {
                    if (ColorGroupIndex.HasValue)
                    {
                        ColorGroupInputs.Instance.ColorSources[
                            ColorGroupIndex.Value].SourceChanged -=
                            new EventHandler(DskModel_SourceChanged);
                    }

                    ColorGroupIndex = null;

                    this.UpdateSourceByColumnName(column.Id);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the SourceChanged subscription from the previous group to the new one. The handler
        /// is then called once directly so the source follows the group at once.
        /// </summary>
        private void SetColorGroup(IColorInputSource colorSource)
        {
            if (null == colorSource)
            {
                return;
            }

            if (null != ColorGroupIndex)
            {
                ColorGroupInputs.Instance.ColorSources[(int)ColorGroupIndex].SourceChanged -= DskModel_SourceChanged;
            }

            ColorGroupIndex = colorSource.Index;
            colorSource.SourceChanged +=
                new EventHandler(DskModel_SourceChanged);
            this.DskModel_SourceChanged(null, null);
        }

        /// <summary>
        /// Sets the source to whatever input the selected color group currently offers. It does
        /// nothing when no group is selected.
        /// </summary>
        private void DskModel_SourceChanged(object sender, EventArgs e)
        {
            if (this.ColorGroupIndex != null)
            {
                UpdateSourceByColumnName(
                    ColorGroupInputs.Instance.ColorSources[
                        ColorGroupIndex.Value].AvailableNamedInput);
            }
        }

        /// <summary>
        /// Steps through SourceComboboxMapping with wrap-around. With 9 entries, SourceIndex 8 plus
        /// 1 gives 0. Any negative result goes to the last entry, so 1 minus 3 also gives 8.
        /// </summary>
        private void SourceSwitchHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            try
            {
                int source = SourceIndex + Convert.ToInt32(state.Value);
                if (source < 0)
                    source = SourceComboboxMapping.Length - 1;
                else if (source >= SourceComboboxMapping.Length)
                    source = 0;

                UpdateSource(source);
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// A null or empty name is ignored. Otherwise the color group is detached before the source
        /// is set by name.
        /// </summary>
        private void SourceSelectByNameHandler(ICommandState state)
        {
            try
            {
                if (string.IsNullOrEmpty(state.Value as string))
                    return;

                if (ColorGroupIndex.HasValue)
                {
                    ColorGroupInputs.Instance.ColorSources[
                        ColorGroupIndex.Value].SourceChanged -=
                        new EventHandler(DskModel_SourceChanged);
                }

                ColorGroupIndex = null;
                UpdateSourceByColumnName(state.Value as string);
            }
            catch
            {
            }
        }

        /// <summary>
        /// First tries the lower-cased name as a column id. Failing that, it looks the column up by
        /// name and tries its id. A name that matches neither leaves the source unchanged.
        /// </summary>
        private void UpdateSourceByColumnName(string columnName)
        {
            var index = SourceComboboxMapping.ToList().IndexOf(columnName.ToLower());
            if (index < 0)
            {
                Column column = Switcher.TheColumnList.GetColumnByName(columnName);
                if (column != null)
                {
                    index = SourceComboboxMapping.ToList().IndexOf(column.Id.ToLower());
                }
            }
            if (index < 0)
                return;

            UpdateSource(index);
        }

        /// <summary>
        /// Only DSK layers take a source; other types ignore the request. The change runs
        /// suspended, so IsChangesLocked stays true while the SourceIndex callback runs.
        /// </summary>
        private void UpdateSource(int index)
        {
            if (TransitionType != eTransitionTypes.DSK)
                return;

            SuspendChanges();
            try
            {
                SourceIndex = index;
            }
            finally
            {
                ResumeChanges();
            }
        }

        /// <summary>
        /// Looks the mapped id up by name in the shared ColumnList. It returns null while no valid
        /// source is selected.
        /// </summary>
        public Column SourceColumn
        {
            get
            {
                if (this.SourceIndex < 0 || this.SourceIndex >= SourceComboboxMapping.Length)
                {
                    return null;
                }

                return
                    ColumnList.GetColumnList().GetColumnByName(
                        SourceComboboxMapping[this.SourceIndex]);
            }
        }

        /// <summary>
        /// Acts only on active background layers. A bool value sets the direction and anything else
        /// toggles it, and the result is stored in the current slot so it comes back when that slot
        /// is selected.
        /// </summary>
        private void TBarToggleReverseHandler(ICommandState state)
        {
            if (!IsActive || !IsBackground)
                return;

            if (state.Value is bool)
                _transition.Reverse = (bool)state.Value;
            else
                _transition.Reverse = !_transition.Reverse;

            if (IsBackground && PresetIndex >= 0 && PresetIndex < CompPresets.Length)
                CompPresets[PresetIndex].Reverse = _transition.Reverse;
        }

        /// <summary>
        /// Works on any active layer, but the result is stored in the current slot only for the
        /// background layer.
        /// </summary>
        private void TBarTogglePingPongHandler(ICommandState state)
        {
            if (!IsActive)
                return;

            if (state.Value is bool)
                _transition.PingPong = (bool)state.Value;
            else
                _transition.PingPong = !_transition.PingPong;

            if (IsBackground && PresetIndex >= 0 && PresetIndex < CompPresets.Length)
                CompPresets[PresetIndex].PingPong = _transition.PingPong;
        }

        private void UpdateSourceState()
        {
            if (this.ShortcutsService == null)
            {
                // if the DskModel isn't being tracked by an IShortcutsService, that means we're running in a test and don't need to bother updating shortcut states
                return;
            }

            // The name stays null when the index is outside the mapping, for example -1.
            var index = this.SourceIndex;

            string name = null;

            if (index >= 0 && index < SourceComboboxMapping.Length)
            {
                name = SourceComboboxMapping[index];
            }

            this.ShortcutsService.UpdateState(this, "select_named_input", name);
            this.ShortcutsService.UpdateState(this, "select", index);
        }

        /// <summary>
        /// Runs only when the coerced value actually changes. was holds the new index. Effect and
        /// SelectedPreset are updated even during a T-bar take, but the effect file loads only
        /// outside one. After resuming, the fade and non-fade states are reported only for indices
        /// above 0: slot 1 sets select_fade true, and slot 4 sets the non-fade state and
        /// select_index 4.
        /// </summary>
        private static void DP_PresetIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var m = d as DskModel;
            var was = (int)e.NewValue;
            m.SuspendChanges();

            try
            {
                int index = (int)e.NewValue;
                
                // Effect is null for an index outside the slots.
                m.Effect = (index < 0 || (m.CompPresets.Length) <= index) ? null : m.CompPresets[index].Filename;
                m.SelectedPreset = m.CompPresets[index];

                if (m._tbar.IsTaking)
                {
                    m._isTransitionOnHold = true;
                    return;
                }

                var isCut = (index == 0);
                string path = isCut ? "cut" : m.Effect;

                m.ProcessAnimationStore(path);
                m._transition.EffectPath = path;
                var isFade = index == 1 || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(Path.GetFileName(path));
                m.EffectName = isCut ? "Cut" : isFade ? "Fade" : System.IO.Path.GetFileNameWithoutExtension(path);

                if (!isFade && !isCut)
                    m._lastPresetIndex = index;

                if (m.ShortcutsService != null)
                {
                    m.ShortcutsService.UpdateState(m, "select_index", string.IsNullOrEmpty(path) ? 0 : index);
                }

                m._transition.Reverse = m.CompPresets[m.PresetIndex].Reverse.HasValue ? m.CompPresets[m.PresetIndex].Reverse.Value : (bool)DskTransition.ReverseProperty.DefaultMetadata.DefaultValue;
                m._transition.PingPong = m.CompPresets[m.PresetIndex].PingPong.HasValue ? m.CompPresets[m.PresetIndex].PingPong.Value : (bool)DskTransition.PingPongProperty.DefaultMetadata.DefaultValue;
            }
            finally
            {
                m.ResumeChanges();
            }

            if ((m.ShortcutsService != null) && (was > 0))
            {
                m.ShortcutsService.UpdateState(m, "select_fade", (was == 1));
                m.ShortcutsService.UpdateState(m, "select_saved_nonfade_transition", !(was == 1));

                if (was > 0)
                {
                    m.ShortcutsService.UpdateState(m, "select_index", was);
                }
            }
        }

        /// <summary>
        /// Any out-of-range value is coerced to 0 (Cut), not clamped to the nearest end. For
        /// example, setting 9 or -1 gives Cut.
        /// </summary>
        private static object DP_PresetIndexCoerce(DependencyObject d, object value)
        {
            if ((int)value < 0 || ((int)value) >= PRESETS_COUNT)
                return 0;

            return value;
        }

        /// <summary>
        /// Finds the mapped id in DSK_Control's column list case-insensitively and copies its type,
        /// column index, short name and internal name into the transition. An id with no match only
        /// sets ColumnType.Other. An index outside the mapping, such as the initial -1, changes
        /// nothing, not even the shortcut state.
        /// </summary>
        private void OnSourceIndexChanged(int index)
        {
            if (index < 0 || index >= SourceComboboxMapping.Length)
                return;

            var matrix = DSK_Control.m_ColumnList.FirstOrDefault(x => x.Id.Equals(SourceComboboxMapping[index], StringComparison.OrdinalIgnoreCase));
            if (matrix != null)
            {
                SourceColumnType = matrix.Type;
                _transition.SourceIndex = matrix.ColumnIndex;
                _transition.SourceName = matrix.CustomShortName;
                _transition.SetSourceInternalName(matrix.Id, matrix.ColumnIndex);
            }
            else
            {
                SourceColumnType = ColumnType.Other;
            }

            UpdateSourceState();
        }

        /// <summary>
        /// Runs OnSourceIndexChanged under suspension, so IsChangesLocked is true while the
        /// transition is updated.
        /// </summary>
        private static void DP_SourceIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dskModel = d as DskModel;
            dskModel.SuspendChanges();

            try
            {
                int index = (int)e.NewValue;
                dskModel.OnSourceIndexChanged(index);
            }
            finally
            {
                dskModel.ResumeChanges();
            }
        }

        /// <summary>
        /// toggle_color_group reads true only while group 0 is selected, and select_color_group
        /// reads -1 when no group is selected.
        /// </summary>
        private static void DP_ColorGroupIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dskModel = d as DskModel;
            if (dskModel.ShortcutsService != null)
            {
                dskModel.ShortcutsService.UpdateState(dskModel, "toggle_color_group", dskModel.ColorGroupIndex == 0);
                dskModel.ShortcutsService.UpdateState(dskModel, "select_color_group", dskModel.ColorGroupIndex ?? -1);
            }
        }

        /// <summary>
        /// Shared change callback; only a Checkerboard change is forwarded, to the positioning
        /// helper.
        /// </summary>
        private static void DP_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dskModel = d as DskModel;

            if (null != dskModel && e.Property == CheckerboardProperty)
            {
                dskModel._positioning.OnChange(PositioningChangeType.Checkerboard);
            }

        }

        /// <summary>
        /// Toggles between color group 0 and no group.
        /// </summary>
        private void ToggleColorGroupHandler(ICommandState state)
        {
            if (ColorGroupIndex == 0)
            {
                ColorGroupIndex = null;
            }
            else
            {
                SetColorGroup(ColorGroupInputs.Instance.ColorSources[0]);
            }
        }

        /// <summary>
        /// A non-int or negative value clears the group. An index at or past the number of color
        /// sources is ignored and keeps the current group.
        /// </summary>
        private void SelectColorGroupHandler(ICommandState state)
        {
            if (!((state.Value is int) && ((int)state.Value) >= 0))
            {
                ColorGroupIndex = null;
                return;
            }
            if ((int)state.Value < ColorGroupInputs.Instance.ColorSources.Count())
            {
                SetColorGroup(ColorGroupInputs.Instance.ColorSources[(int)state.Value]);
            }
        }

        /// <summary>
        /// Index is the preset that changed, or null when every preset may have changed after a
        /// load.
        /// </summary>
        public class PresetChangedEventArgs : EventArgs
        {
            public PresetChangedEventArgs(int? index)
            {
                Index = index;
            }

            public int? Index { get; private set; }
        }

        /// <summary>
        /// A null Speed, Reverse or PingPong means the slot has no override, and the DskTransition
        /// property default is used when the slot is selected.
        /// </summary>
        public class TransitionPreset : PresetItem
        {
            public TransitionPreset(DskModel model)
            {
                this.Model = model;
            }

            public DskModel Model { get; private set; }

            private double? _speed;

            public virtual double? Speed
            {
                get { return _speed; }
                set
                {
                    if (value == _speed)
                        return;
                    _speed = value;

                    OnPropertyChanged("Speed");
                }
            }

            public virtual bool? PingPong { get; set; }
            public virtual bool? Reverse { get; set; }
            /// <summary>
            /// The same file name (compared case-sensitively) returns at once. Any other value
            /// aborts the owning model's running compile. With clip conversion on, an extension
            /// whose lower-case text lacks "effect", "trans", "liveset" and "ofx" marks the file
            /// for conversion, unless its compiled effect already exists, in which case that path
            /// is stored instead.
            /// </summary>
            public string Filename
            {
                get { return _filename; }
                set
                {
                    if (value == _filename)
                        return;

                    if (Model != null)
                    {
                        Model.AbortCompile();
                    }

                    bool convert = false;

                    var ext = Path.GetExtension(value);
                    if (_clips_as_effects && !string.IsNullOrEmpty (ext))
                    {
                        ext = ext.ToLower();

                        if (!ext.Contains("effect") &&
                            !ext.Contains("trans") &&
                            !ext.Contains("liveset") &&
                            !ext.Contains("ofx"))
                        {
                            convert = true;

                            var effectPath = Path.Combine(value + ".effect\\", Path.ChangeExtension(Path.GetFileName(value), ".effect"));
                            if (File.Exists(effectPath))
                            {
                                value = effectPath;
                                convert = false;
                            }
                        }
                    }
                    
                    _filename = value;
                    OnPropertyChanged("Filename");

                    // Index is 1-based, so Index 1 is the Cut slot and Index 2 the Fade slot.
                    // Either slot, or the literal names, gets the fixed thumbnail and no
                    // transcoding.
                    if (Index == 1 || value == "cut")
                    {
                        IconImageSource = Onyx_Preset.CutThumbnailSource;
                        NeedsTranscode = false;
                        IsTranscoding = false;
                        return;
                    }
                    if (Index == 2 || value == "fade")
                    {
                        IconImageSource = Onyx_Preset.FadeDisabledThumbnailSource;
                        NeedsTranscode = false;
                        IsTranscoding = false;
                        return;
                    }

                    NeedsTranscode = false;
                    IsTranscoding = false;

                    var dir = string.IsNullOrEmpty(value) ? null : System.IO.Path.GetDirectoryName(value);
                    var file = string.IsNullOrEmpty(value) ? null : System.IO.Path.GetFileNameWithoutExtension(value);

                    // A clip marked for conversion is queued for thumbnail generation from the
                    // clip itself. Any other file expects a PNG beside it with the same base name,
                    // for example "C:\fx\wipe.png" for "C:\fx\wipe.trans". Alias becomes that base
                    // name.
                    if (dir != null && file != null)
                    {
                        if (_clips_as_effects && convert)
                        {
                            NeedsTranscode = true;
                            ThumbnailFile = _filename;
                            ThumbnailGenerator.Add(this);
                        }
                        else
                        {
                            ThumbnailFile = System.IO.Path.Combine(dir, file + ".png");
                            IconImageSource = Onyx_Preset.GetThumbnailSource(ThumbnailFile, considerThumbnailExist: false);
                        }

                        Alias = file;
                    }
                    else //if file or directory not exist load place holder
                        IconImageSource = Onyx_Preset.PlaceHolderThumbnailSource;
                }
            } 

            private bool _needsTranscode;
            public bool NeedsTranscode
            {
                get { return _needsTranscode; }
                set
                {
                    if (_needsTranscode != value)
                    {
                        _needsTranscode = value;
                        OnPropertyChanged("NeedsTranscode");
                    }
                }
            }

            private bool _isTranscoding;
            public bool IsTranscoding
            {
                get { return _isTranscoding; }
                set
                {
                    if (_isTranscoding != value)
                    {
                        _isTranscoding = value;
                        OnPropertyChanged("IsTranscoding");
                    }
                }
            }

            /// <summary>
            /// Does nothing without an owning model, when no conversion is needed, or while one is
            /// already running. Index - 2 turns the 1-based slot number into the macro index that
            /// set_transition adds 1 to: the slot at array position 4 passes 3.
            /// </summary>
            public void StartTranscode()
            {
                if (Model == null || !NeedsTranscode || IsTranscoding)
                    return;

                IsTranscoding = true;
                Model.CompileEffect(Filename, Index - 2);
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsTallyOn
        {
            get { return _tally; }
            set
            {
                if (value == _tally)
                    return;

                _tally = value;
                NotifyPropertyChanged("IsTallyOn");
            }
        }

        private bool _tally;
        /// <summary>
        /// Last user slot (2 or above) selected. The non-fade command returns to it, and it is
        /// saved as last_selected_preset.
        /// </summary>
        private int _lastPresetIndex;
        private Process _compilerProcess;

        /// <summary>
        /// None means the layer takes no part; Incoming and Outgoing name the two sides of a
        /// transition.
        /// </summary>
        public enum UpstreamActivation
        {
            None,
            Incoming,
            Outgoing,
        }
    }
}
