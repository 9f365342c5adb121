/*
 * Drives one playback channel's view model. It keeps a list of playlist presets, the preset being
 * edited (CurrentPreset) and the preset loaded in the player (PlayingPreset), and turns play,
 * pause, seek, skip and jump requests into XML commands for a playback destination, or into queued
 * commands for a local player when IsHlcPlayback is set. Player status returns as heads_up_display
 * XML to the nested NLEServer, which coalesces it on a worker thread and applies it on the UI
 * thread: playing clip, times, macro events, timecode and shortcut states. ToggleAutoPlay,
 * AutoPlayIn and AutoPlayOut run the Show On path by driving a switcher pane's auto transition and
 * polling its T-bar. DDRIndex must be set before playback works, because its setter creates the
 * NLEServer and the local player binding that every send and status path needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.DDR.Interfaces;
using Processing.QuickTime.CLR;
using Components.UI.Macros;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using FrameWork.Communication3.CLR;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.DataLink;
using Framework.UI.Video.Playback;
using Framework.Publishing;
using Framework.UI.Video.Switcher.Thumbnail;
using Thumbnail = Framework.UI.Video.Switcher.Thumbnail.Thumbnail;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
using API;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.DDR.Models
{
    public partial class DDRModel : ViewModel
    {
        #region Constructors

        /// <summary>
        /// Hands both collection fields by reference to the base RegisterList. Then subscribes to
        /// the switcher panes service: each time the service is supplied with at least one pane,
        /// pane 0 becomes MainSwitcherPane, which TransitionSpeed, ActiveSwitcherPane and
        /// IsCurrentlyOnOutput read.
        /// </summary>
        public DDRModel(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
            RegisterList(ref _presets);
            RegisterList(ref _transitionPresets);

            Components.UI.Services.Interfaces.Services.ServiceResolver.AddServiceNotifier<Components.UI.Services.Interfaces.Services.ISwitcherPanesCollection>((service) =>
            {
                // An empty pane collection leaves MainSwitcherPane as it was, which is null until
                // a non-empty collection has arrived.
                if (service.Count < 1) return;
                MainSwitcherPane = service[0];
            });
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised directly by ReloadThumbnail, and posted to the UI dispatcher by
        /// OnThumbnailChanged.
        /// </summary>
        public event EventHandler<ClipThumbnailEventArgs> ThumbnailChanged;
        /// <summary>
        /// Raised by OnPlayingPresetChanged after the playing preset's list has been resent.
        /// </summary>
        public event EventHandler PlayinPresetChanged;
        /// <summary>
        /// Raised when a Show On exit finishes or cuts, and by NLEServer when the player stops
        /// while both Show On flags are set.
        /// </summary>
        public event EventHandler DDRSwitchedOffMainRequested;
        /// <summary>
        /// Raised before clips are added, with CacheSelection telling handlers whether the current
        /// selection should be kept.
        /// </summary>
        public event EventHandler<ClipsAddStartEventArgs> ClipsAddStarted;
        /// <summary>
        /// Raised on the UI thread after a clip's info has loaded, and only when the clip went into
        /// the current preset.
        /// </summary>
        public event EventHandler<ClipsAddedEventArgs> ClipsAdded;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        #endregion

        /// <summary>
        /// Turns on recording duration refresh before base initialization. It then pushes the
        /// selected preset into CurrentPreset and PlayingPreset, and sends the shortcut states.
        /// While the index is still -1, AssignCurrentPreset only clears CurrentPreset. The
        /// transcoder subscription starts the progress polling in IsTranscodingChanged.
        /// </summary>
        public override void Init()
        {
            UpdateRecordingItemsEnabled = true;
            base.Init();
            AssignCurrentPreset(SelectedPresetIndex);
            UpdateCSStates();
            Transcoder.Instance.IsTranscodingChanged += IsTranscodingChanged;
        }

        #region Bounded Properties
        
        [VmBinding("SelectedPreset")]
        public int SelectedPresetIndex
        {
            get { return _selectedPresetIndex; }
            set
            {
                // Clamps the value into the preset list: with 5 presets, 7 becomes 4 and -3
                // becomes 0. With an empty list, Count - 1 is -1, Min gives -1 and Max lifts it to
                // 0, so the index reads 0 while AssignCurrentPreset clears CurrentPreset.
                value = Math.Max(0, Math.Min(value, Presets.Count - 1));

                if (value == _selectedPresetIndex)
                    return;

                _selectedPresetIndex = value;
                NotifyPropertyChanged("SelectedPresetIndex", true);
                // Exceptions from switching presets are swallowed, so the new index stays stored
                // even if assigning or cueing the preset failed.
                try
                {
                    AssignCurrentPreset(value);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// -1 means no preset has been chosen. The clamp never yields a negative value, so the
        /// first assignment always differs from it and goes through.
        /// </summary>
        private int _selectedPresetIndex = -1;

        /// <summary>
        /// Set by PreviewTransition in single or loop mode and cleared by EndPreviewTransition.
        /// While it is set, NLESendList sends only the two-segment transition preview, and
        /// NLEResume sends loop off.
        /// </summary>
        public bool PreviewingTransition { get; private set; }

        /// <summary>
        /// Signed skip count for a single-clip preset. NLESkip sets it, NLESendList resolves it
        /// into SkippingInSingleModeClip, and ReallyProcessXml clears both once the player reports
        /// that clip.
        /// </summary>
        public int? SkippingInSingleMode { get; private set; }

        public ClipModel SkippingInSingleModeClip { get; private set; }

        /// <summary>
        /// Destination for LogDdr lines; when null, nothing is written.
        /// </summary>
        public DdrRunLog DdrRunLog { get; set; }

        /// <summary>
        /// True if it was set explicitly (AutoPlayIn sets it from the main pane), or if the main
        /// pane's program row shows this channel's column. While true, SwitchOffAutoplay does
        /// nothing.
        /// </summary>
        public bool IsCurrentlyOnOutput
        {
            get { return _isOnOutput || MainSwitcherPane != null && MainSwitcherPane.ColumnIndexOnProgramRow == ColumnIndex; }
            set { _isOnOutput = value; }
        }

        /// <summary>
        /// Compares this column with the program row of the pane chosen by GetShowOnSwitcherPane;
        /// false when no such pane resolves.
        /// </summary>
        public bool IsOnShowOnSwitcher
        {
            get
            {
                ISwitcherPane pane;

                var showOnSP = GetShowOnSwitcherPane(out pane);
                if (showOnSP == null) return false;

                return ColumnIndex == showOnSP.ColumnIndexOnProgramRow;
            }
        }

        /// <summary>
        /// Replacing the whole collection re-runs AssignCurrentPreset with the current index
        /// against the new list.
        /// </summary>
        [VmBinding("PresetsList")]
        public ThreadSafeObservableCollection<PresetModel> Presets
        {
            get { return _presets; }
            set
            {
                if (ReferenceEquals(value, _presets))
                    return;

                _presets = value;
                NotifyPropertyChanged("Presets");
                AssignCurrentPreset(SelectedPresetIndex);
            }
        }

        [VmBinding("TransitionPresetsList")]
        public ThreadSafeObservableCollection<string> TransitionPresets
        {
            get { return _transitionPresets; }
            set
            {
                if (ReferenceEquals(value, _transitionPresets))
                    return;
                _transitionPresets = value;
                NotifyPropertyChanged("TransitionPresets");
            }
        }

        /// <summary>
        /// Each new edited preset schedules a playlist XML update for the timecode server.
        /// </summary>
        public PresetModel CurrentPreset
        {
            get { return _currentPreset; }
            set
            {
                if (ReferenceEquals(value, _currentPreset))
                    return;

                _currentPreset = value;
                NotifyPropertyChanged("CurrentPreset");
                UpdatePlaylistXml();
            }
        }

        /// <summary>
        /// Null is replaced by CurrentPreset, so assigning null falls back to the edited preset.
        /// The property change subscription moves from the old preset to the new one. The old
        /// preset's PlayingClip is cleared only after the change notification. The new preset's
        /// list and the shortcut states are then resent.
        /// </summary>
        public PresetModel PlayingPreset
        {
            get { return _playingPreset; }
            set
            {
                if (value == null)
                    value = CurrentPreset;

                if (ReferenceEquals(value, _playingPreset))
                    return;

                var last = _playingPreset;

                if (last != null)
                    last.PropertyChanged -= PlayingPreset_PropertyChanged;

                _playingPreset = value;
                NotifyPropertyChanged("PlayingPreset");
                if (last != null)
                    last.PlayingClip = null;

                OnPlayingPresetChanged();
                UpdateCSStates();

                if (value != null)
                    value.PropertyChanged += PlayingPreset_PropertyChanged;
            }
        }

        /// <summary>
        /// When false, NLEResume returns at once, so play and speed commands are not sent; pause,
        /// seek and list messages still go out.
        /// </summary>
        public bool HasPlayback
        {
            get { return _hasPlayback; }
            set
            {
                if (value == _hasPlayback)
                    return;
                _hasPlayback = value;
                NotifyPropertyChanged("HasPlayback");
            }
        }

        /// <summary>
        /// Turning AutoPlayEnabled off on the playing preset clears IsAutoPlaying; turning it on,
        /// or changing any other property, does nothing here.
        /// </summary>
        void PlayingPreset_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AutoPlayEnabled" && !(sender as PresetModel).AutoPlayEnabled)
            {
                IsAutoPlaying = false;
            }
        }

        #endregion
        #region NLE Methods

        /// <summary>
        /// The boost in dB, or 0 when the service is not registered. AddFile converts it to a
        /// linear level for clips with no recorded audio level.
        /// </summary>
        public double BoostNonNativeClipsDb
        {
            get
            {
                return Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<ITCHDLiveService>()?.BoostNonNativeClipsDb ?? 0;
            }
        }

        /// <summary>
        /// Determinie ddr stia going until the playhead reaches the out of the loop
        /// </summary>
        public bool IsPerformingExtendedPlay
        {
            get { return _IsPerformingExtendedPlay; }
            set
            {
                if (value == _IsPerformingExtendedPlay)
                    return;

                // Turning extended play on is refused while Show On is active; turning it off
                // always goes through.
                if (value && AutoPlayInActivated) return;
                _IsPerformingExtendedPlay = value;

                // A single-clip preset is asked to refresh its playlist, because NLESendList
                // computes out points from the full file duration while this flag is set.
                if (PlayingPreset != null && PlayingPreset is PresetModel && (PlayingPreset as PresetModel).SingleClipEnabled)
                {
                    (PlayingPreset as PresetModel).UpdatePlaylist(null, false);
                }
            }
        }

        private bool _onProgram;

        /// <summary>
        /// Pane 0 of the switcher panes service, assigned by the constructor's service notifier.
        /// </summary>
        public ISwitcherPane MainSwitcherPane { get; private set; }

        /// <summary>
        /// Walks from the main pane through the M/E panes to find the pane whose program row
        /// carries this channel. If a pane's program row is this column, that pane is returned.
        /// Otherwise its program column is looked up among the M/E columns, and the pane one past
        /// that column's position is tried next. The walk stops when the program source is not an
        /// M/E, when no further pane exists, or after as many steps as there are panes, returning
        /// the last pane reached.
        /// </summary>
        public ISwitcherPane ActiveSwitcherPane
        {
            get
            {
                // When the resolved service reports autoplay as not enabled for M/Es, only the
                // main pane is considered. A missing service or parent falls through to the walk.
                if (AllDDRs.TCHDService != null && !AllDDRs.TCHDService.IsAutoPlayEnabledForMEs)
                {
                    return MainSwitcherPane;
                }

                var counter = 0;
                var maxTries = 0;
                var result = MainSwitcherPane;

                do
                {
                    if (result.ColumnIndexOnProgramRow == ColumnIndex)
                    {
                        return result;
                    }

                    // Example: the main program row shows the M/E column at position 0 of
                    // MEColumns, so pane 1 is examined next. If pane 1's program row shows this
                    // column, pane 1 is returned.
                    var col = MEColumns.FirstOrDefault(x => x.ColumnIndex == result.ColumnIndexOnProgramRow);

                    if (col == null)
                    {
                        return result;
                    }

                    var index = MEColumns.IndexOf(col);

                    var panesCollectionService = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<ISwitcherPanesCollection>();

                    if (panesCollectionService == null || ((index + 1) >= panesCollectionService.Count))
                    {
                        return result;
                    }

                    // maxTries is the pane count, so the loop cannot run more times than there are
                    // panes, even if M/E program rows point at each other in a cycle.
                    maxTries = panesCollectionService.Count;

                    result = panesCollectionService[index + 1];
                } while (++counter < maxTries);

                return result;
            }
        }

        /// <summary>
        /// Read once when the model is constructed, and ordered by column index. ActiveSwitcherPane
        /// adds one to a position in this list to choose the next pane.
        /// </summary>
        private List<Column> MEColumns =
            ColumnList.GetColumnList(ColumnType.Me).OrderBy(x => x.ColumnIndex).ToList();

        /// <summary>
        /// Transition speed for this channel on the main switcher. It is 1 with no main pane, and 0
        /// when this column is on both rows of the main pane. It is the main pane's background
        /// speed when this column is its program source, or when the active pane's program row
        /// isn't this column. Otherwise it is the active M/E pane's speed.
        /// </summary>
        public double TransitionSpeed
        {
            get
            {
                if (MainSwitcherPane == null)
                {
                    return 1;
                }

                if (ColumnIndex == MainSwitcherPane.ColumnIndexOnPreviewRow &&
                     ColumnIndex == MainSwitcherPane.ColumnIndexOnProgramRow)
                {
                    return 0;
                }

                var pgmPaneSpeed = MainSwitcherPane.BackgroundTransitionSpeed;

                //Main PGM
                if (MainSwitcherPane.ColumnIndexOnProgramRow == ColumnIndex)
                {
                    return pgmPaneSpeed;
                }

                //Main Preview
                var activePane = ActiveSwitcherPane;
                if (activePane == null ||
                     activePane.ColumnIndexOnProgramRow != ColumnIndex)
                {
                    return pgmPaneSpeed;
                }

                return activePane.BackgroundTransitionSpeed;
            }
        }

        /// <summary>
        /// Transition speed used for Show On exits. A Cut exit gives 0. Switcher index 0 reuses
        /// TransitionSpeed. Other indexes use the Show On pane, giving 1 when it can't be resolved
        /// and 0 when this column is on both of its rows.
        /// </summary>
        public double ShowONTransitionSpeed
        {
            get
            {
                if (PlayingPreset == null)
                    return 1;

                if (PlayingPreset.AutoPlayOutTransitionType == autoplay_transition_type_enum.Cut)
                {
                    return 0;
                }

                var tSpeed = 0.0;

                if (PlayingPreset.AutoPlaySwitcherIndex == 0)
                {
                    tSpeed = TransitionSpeed;
                }
                else
                {
                    ISwitcherPane sp;
                    var activeSp = GetShowOnSwitcherPane(out sp);

                    if (activeSp == null)
                    {
                        return 1;
                    }

                    //Is us
                    if (ColumnIndex == activeSp.ColumnIndexOnPreviewRow &&
                         ColumnIndex == activeSp.ColumnIndexOnProgramRow)
                    {
                        return 0;
                    }

                    tSpeed = activeSp.BackgroundTransitionSpeed;
                }

                // The transition is dropped (0) when the clip is shorter than twice the speed,
                // scaled by the preset speed, by the replay speed while Show On is active, and by
                // the clip speed, each divided by 100. Example: speed 1, preset speed 100, clip
                // speed 50, no Show On gives 1 * 2 * 1 * 1 * 0.5 = 1, so a 0.8 s clip returns 0.
                if (PlayingClip != null)
                {
                    if (PlayingClip.CalculatedDuration <
                        tSpeed * 2 * (PlayingPreset.Speed / 100) * (AutoPlayInActivated ? (PlayingPreset.ShowOnReplaySpeed / 100) : 1) *
                         (PlayingClip.Speed / 100))
                        return 0;
                }

                return tSpeed;
            }
        }

        /// <summary>
        /// Resumes the playing preset's playing clip in place; does nothing when there is none.
        /// </summary>
        public void Play()
        {
            if (PlayingPreset == null || PlayingPreset.PlayingClip == null)
                return;
            Play(PlayingPreset.PlayingClip, false);
        }

        /// <summary>
        /// Plays or cues clip in the playing preset. When pause is given, the play intent is its
        /// opposite; when it is null, the current playing state is kept. A clip that is already
        /// playing is resumed in place. Any other clip cancels Show On and autoplay, pauses the
        /// player, seeks to the clip's in point and resumes only if play was intended.
        /// </summary>
        public void Play(ClipModel clip, bool? pause = null, bool ignoreIfPlaying = false)
        {
            var preset = PlayingPreset;

            _playPressed = pause.HasValue ? !pause.Value : IsPlaying;

            // Invalid clips, transition items, clips from another preset and, with
            // ignoreIfPlaying, any request while something plays are ignored. Bound transitions
            // skip these checks and are resolved below.
            if (clip != null && !clip.IsBoundTransition)
            {
                if (!clip.IsValid || clip.IsTransition)
                    return;
                if (clip.Preset != PlayingPreset)
                    return;

                if (ignoreIfPlaying && PlayingClip != null && !PlayingClip.IsPaused)
                    return;

                if (preset.PlayingClip == clip)
                {
                    if (_playPressed)
                    {
                        // Looping is ignored while Show On is active, so a finished clip is sent
                        // back to its in point instead of wrapping.
                        var loop = !AutoPlayInActivated && preset.LoopEnabled;

                        // ClipOut 0 means no out point, so the file duration is the end. Example:
                        // with ClipOut 0 and Duration 12, a clip stopped at 12 is sought back to
                        // ClipIn before resuming.
                        if (!loop)
                            if (clip.Preset.CurrentTime >= (clip.ClipOut == 0.0 ? clip.Duration : clip.ClipOut))
                                NLESeek(clip, true);

                        NLEResume(preset.Speed, loop);
                    }

                    return;
                }
            }

            //Cancel autoplay modes
            {
                // Reached only for a clip change or a bound transition. Clearing
                // AutoPlayInActivated through its setter also restores the pane's transition and
                // resends the list.
                IsAutoPlaying = false;
                AutoPlayInActivated = false;
            }

            //Force a pause to not trigger any chopped clip events on the playhead during play change process
            if (IsPlaying && (!IsHlcPlayback || pause == true))
                NLEPause();

            // Playing a bound transition plays the clip before it, from just before the
            // transition. Example: SafeClipOut 20 and a 2 s transition seek to 20 - 1 - 1 = 18.
            ClipModel boundedEnd = null;
            if (preset != null && preset.Clips != null)
            {
                int clipIndex = preset.Clips.IndexOf(clip);
                if (clip != null && clipIndex > 0 && clipIndex - 1 < preset.Clips.Count && clip.IsBoundTransition)
                {
                    boundedEnd = clip;
                    clip = preset.Clips[clipIndex - 1];
                }
            }

            if (clip != null)
            {
                // A single-clip preset gets a one-clip list for this clip before the seek, because
                // the player holds only that clip.
                if (clip.Preset.SingleClipEnabled)
                    NLESendList(preset, clip);
                if (boundedEnd != null)
                {
                    NLESeek(clip, clip.SafeClipOut - boundedEnd.TransitionCalculatedDuration / 2 - 1,
                        true);
                }
                else
                {
                    NLESeek(clip, true);
                }

                if (_playPressed)
                    NLEResume(preset.Speed, preset.LoopEnabled);
            }
        }

        /// <summary>
        /// With noclipped, a backward jump that would pass 0 is shortened to land exactly at 0.
        /// Example: at CurrentTime 3, Jump(-5) sends -3; at CurrentTime 0 nothing is sent.
        /// </summary>
        public void Jump(double seconds, bool noclipped = false)
        {
            if (noclipped && PlayingPreset != null && seconds < 0 && PlayingPreset.CurrentTime + seconds < 0)
            {
                if (PlayingPreset.CurrentTime > 0)
                {
                    // jump back to the start of the file, do not jump into negative time.
                    seconds = -PlayingPreset.CurrentTime;
                }
                else
                {
                    return;
                }
            }
            NLEJump(seconds, noclipped);
        }

        /// <summary>
        /// A non-zero speed resumes at that speed. Zero returns to the preset speed if play was
        /// last pressed, otherwise it pauses.
        /// </summary>
        public void Shuttle(double speed)
        {
            if (PlayingPreset == null || PlayingPreset.PlayingClip == null)
                return;

            if (speed != 0)
            {
                NLEResume(speed, PlayingPreset.LoopEnabled);
            }
            else
            {
                if (_playPressed)
                {
                    NLEResume(PlayingPreset.Speed, PlayingPreset.LoopEnabled);
                }
                else
                {
                    NLEPause();
                }
            }
        }

        /// <summary>
        /// Clears the play intent that Shuttle(0) and Play read, and ends extended play before
        /// pausing.
        /// </summary>
        public void Pause()
        {
            _playPressed = false;
            IsPerformingExtendedPlay = false;
            NLEPause();
        }

        /// <summary>
        /// Acts only on the playing preset's playing clip. time is relative to the clip; NLESeek
        /// adds the clip's StartTime.
        /// </summary>
        public void Seek(PresetModel preset, double time, bool mute)
        {
            if (PlayingPreset != preset)
                return;
            if (preset == null || preset.PlayingClip == null)
                return;

            IsPerformingExtendedPlay = false;
            NLESeek(preset.PlayingClip, time, mute);
        }

        /// <summary>
        /// Counts the playable clips between the playing clip and the clip whose DisplayIndex is
        /// seed away, skipping bound transitions and invalid clips, and passes that count to
        /// NLESkip. Example: A(1), T, B(2), C(3) with A playing and seed 2 counts B as 1 and C as
        /// 2, stops at DisplayIndex 3, and calls NLESkip(2). If no clip has the target
        /// DisplayIndex, every playable clip to the end of the list in that direction is counted.
        /// </summary>
        public bool Skip(int seed)
        {
            if (PlayingPreset == null || PlayingClip == null)
                return false;

            int i = PlayingPreset.Clips.IndexOf(PlayingClip);
            int indx = PlayingClip.DisplayIndex + seed;
            // sign is +1 or -1 depending on the direction of seed.
            int sign = Math.Abs(seed) / seed;

            int parsed = 0;
            do
            {
                i += sign;
                if (i < 0 || i >= PlayingPreset.Clips.Count)
                    break;
                if (PlayingPreset.Clips[i].IsBoundTransition || !PlayingPreset.Clips[i].IsValid)
                    continue;
                parsed++;
                if (PlayingPreset.Clips[i].DisplayIndex == indx)
                    break;
            } while (true);

            // Nothing playable lies in that direction, so nothing is sent and the caller can fall
            // back to its own walk.
            if (parsed <= 0)
                return false;

            NLESkip(parsed * sign);

            return true;
        }

        /// <summary>
        /// Resends the full list for the playing preset without pinning a clip; other presets are
        /// ignored.
        /// </summary>
        public void UpdatePlaylist(PresetModel preset, IEnumerable<ClipModel> clips)
        {
            if (PlayingPreset != preset || preset == null)
                return;

            NLESendList(preset);
        }

        /// <summary>
        /// Resends the playing preset, pinning the clip last requested (or the one playing) so a
        /// single-clip preset keeps that segment.
        /// </summary>
        public void UpdatePlaylist(PresetModel preset)
        {
            if (PlayingPreset != preset || preset == null)
                return;

            NLESendList(preset, preset.RequestedPlayingClip ?? preset.PlayingClip);
        }

        /// <summary>
        /// Plays across a bound transition in the edited preset. If no valid non-transition clip
        /// follows it, the previous clip just plays from its in point. In single or loop mode the
        /// two-segment preview list is sent and PreviewingTransition is set. Otherwise the normal
        /// list stays and the playhead seeks to one second before the previous clip's out point
        /// minus half the transition. Playback runs at speed 100.
        /// </summary>
        public void PreviewTransition(ClipModel item)
        {
            if (item == null)
                return;

            if (!item.IsBoundTransition)
                return;

            int index = CurrentPreset.Clips.IndexOf(item);
            if (index < 1)
                return;

            bool hasSomeoneElse = false;
            for (int i = index + 1; i < CurrentPreset.Clips.Count; i++)
            {
                if (CurrentPreset.Clips[i].IsValid && !CurrentPreset.Clips[i].IsTransition)
                {
                    hasSomeoneElse = true;
                    break;
                }
            }

            if (!hasSomeoneElse)
            {
                Play(CurrentPreset.Clips[index - 1], false);
                return;
            }

            NLEPause();
            var endClip = CurrentPreset.Clips[index - 1];

            if (CurrentPreset.SingleClipEnabled || CurrentPreset.LoopEnabled)
            {
                PreviewingTransition = true;
                NLESendList(item.Preset, item);
                NLESeek(endClip, true);
            }
            else
            {
                NLESeek(endClip, endClip.SafeClipOut - item.TransitionCalculatedDuration / 2 - 1, true);
            }

            NLEResume(100, CurrentPreset.LoopEnabled);
        }

        /// <summary>
        /// Called from ReallyProcessXml when the player stops during a preview. It clears the flag,
        /// restores the normal list and cues the playing clip, or else the selected clip, paused.
        /// </summary>
        public void EndPreviewTransition()
        {
            NLEPause();

            PreviewingTransition = false;
            if (PlayingPreset == null)
                PlayingPreset = CurrentPreset;

            UpdatePlaylist(PlayingPreset);
            Play(PlayingPreset.PlayingClip ?? PlayingPreset.SelectedClip, true);
        }

        /// <summary>
        /// Resends speed and loop for the playing preset. A paused or missing playing clip sends
        /// speed 0, so the settings apply without starting playback.
        /// </summary>
        public void UpdatePlaylistSettings(PresetModel preset)
        {
            if (PlayingPreset != preset)
                return;

            NLEResume((preset.PlayingClip == null || preset.PlayingClip.IsPaused) ? 0 : preset.Speed, preset.LoopEnabled);
        }

        /// <summary>
        /// Preset folder name used in the thumbnail path built by SetThumbnailToClip.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A new prefix re-attaches every shortcut handler under it. AttachShortcuts stores the
        /// value in both _shortcutPrefix and ShortcutsPrefix. The datalink values are published
        /// only on the server's first initialization.
        /// </summary>
        public string ShortcutPrefix
        {
            get { return _shortcutPrefix; }
            set
            {
                if (_shortcutPrefix == value)
                    return;

                AttachShortcuts(value);

                if (_nle_server != null)
                    _nle_server.InitializeDataLink();
            }
        }

        /// <summary>
        /// Path and comment pair; AddFile uses the Path of the first entry returned by ConvertPath.
        /// </summary>
        public class ConvertStruct
        {
            public string Path;
            public string Comment;
        }

        /// <summary>
        /// Creates a default clip or transition in preset, inserting it at index when that lies
        /// inside the list and appending it otherwise. It then names the clip, sets its path,
        /// default audio level and selection flag, and optionally starts loading its info. The clip
        /// is returned before loading finishes. ClipsAdded follows later on the UI thread, and only
        /// when preset is the current preset.
        /// </summary>
        public ClipModel AddFile(PresetModel preset, string path, int? index, bool convertPath, bool ignoreLoadThumbnail = false, bool load = false, bool retain_selection = false)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            // Transitions are recognized from the path alone and get a transition item instead of
            // a clip.
            var isTransition = !string.IsNullOrEmpty(path) && ClipModel.IsFileTransition(path);

            ClipModel clip = null;

            if (load && ClipsAddStarted != null)
            {
                ClipsAddStarted(this, new ClipsAddStartEventArgs { CacheSelection = retain_selection });
            }

            // An index equal to Count or beyond appends. Example: with 3 clips, index 3 appends
            // rather than inserts.
            if (index != null && index.Value >= 0 && index.Value < preset.Clips.Count)
            {
                if (isTransition)
                {
                    clip = preset.InsertDefaultTransition(index.Value, preset.Clips);
                }
                else
                {
                    clip = preset.InsertDefaultClip(index.Value, preset.Clips);
                }
                if (clip == null)
                    return null;
            }
            else
            {
                if (isTransition)
                {
                    clip = preset.AddDefaultTransition(preset.Clips);
                }
                else
                {
                    clip = preset.AddDefaultClip(preset.Clips);
                }
                if (clip == null)
                    return null;
            }
            if (clip == null)
                return null;

            clip.IgnoreThumbnailOnLoad = ignoreLoadThumbnail;

            //Set Alias firt using path before converting.

            if (path == "fade")
            {
                clip.Alias = "Fade";
            }
            else if (!string.IsNullOrEmpty(path))
            {
                var fileExtension = Path.GetExtension(path);

                if (!string.IsNullOrEmpty(fileExtension) && fileExtension.ToLower().Contains("cgxml2"))
                {
                    string backgroundTarget = TitleEditor.GetCgxmlTargetFile(path);

                    if (!string.IsNullOrEmpty(backgroundTarget))
                    {
                        clip.Alias = Path.GetFileNameWithoutExtension(backgroundTarget);
                    }
                }
                else
                {
                    clip.Alias = path.GetFileNameWithoutExtension();
                }
            }

            //Let's convert path if enabled
            if (convertPath)
            {
                var convertStructList = ConvertPath(preset, path, null);

                if (convertStructList.Length > 0)
                {
                    clip.Path = convertStructList[0].Path;
                }
            }
            else
            {
                clip.Path = path;
            }

            // Only non-transition clips with no recorded audio level get the boost, converted from
            // dB to a linear ratio.
            if (!isTransition)
            {
                if (!clip.RecordedAudioLevel.HasValue)
                {
                    clip.AudioLevel = AudioUtilities.DBToRatio(BoostNonNativeClipsDb);
                }
            }

            // SelectOnAdd asks for the new clip to be selected; retain_selection leaves the
            // existing selection alone.
            if (!retain_selection)
            {
                clip.SelectOnAdd = true;
            }

            // The info loading callback is marshalled to the UI thread. There, display indices are
            // renumbered, the new clip becomes SelectedClip and its properties are re-notified
            // before ClipsAdded fires.
            if (load)
            {
                preset.LoadClipsInfo(new[] { clip }, (c) =>
                {

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        preset.UpdateDisplayIndices();
                        preset.SelectedClip = clip;
                        clip.NotifyAllProperties();

                        if (preset == CurrentPreset && ClipsAdded != null)
                        {
                            ClipsAdded(this, new ClipsAddedEventArgs() { Clips = new[] { clip }, RetrieveSelection = retain_selection });
                        }
                    });
                });
            }

            return clip;
        }

        /// <summary>
        /// Captures this channel's switcher input frame as a JPEG and stores it as the playing
        /// clip's thumbnail, both beside the media file and on the clip. It runs only when the
        /// edited preset is the playing preset and its selected clip is the playing clip, and not
        /// when the column's active source is Tch.
        /// </summary>
        public void SetThumbnailToClip()
        {
            if (
                PlayingPreset == null || PlayingPreset.PlayingClip == null || CurrentPreset == null ||
                !ReferenceEquals(CurrentPreset, PlayingPreset) || !ReferenceEquals(CurrentPreset.SelectedClip,
                                                                                   PlayingPreset.PlayingClip))
                return;

            // User DDR columns ordered by column index; this channel's column is picked by its
            // position DDRIndex.
            var cols = Components.UI.Switcher.ColumnList.GetColumnList().Where(col => col.IsUserDdr).OrderBy(x => x.ColumnIndex).ToArray();

            if (cols == null || cols.Length <= DDRIndex)
                return;

            var col = cols[DDRIndex];

            if (col == null)
                return;

            if (col.DdrActiveSource == Column.ActiveSource.Tch)
            {
                return;
            }

            var itemPath = PlayingPreset.PlayingClip.Path;

            // The snapshot goes under the session's presets\<Name>\thumbnails folder with a new
            // GUID file name, so each capture gets its own file.
            var thumbnailDir = Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), string.Format("presets\\{0}\\thumbnails", Name));

            if (!Directory.Exists(thumbnailDir))
                Directory.CreateDirectory(thumbnailDir);

            var tempFile = Path.Combine(thumbnailDir, string.Format("{0}.jpg", Guid.NewGuid()));

            if (col.SwitcherInputNumber != null)
            {
                // The callback receives the written file path, or an error, in which case nothing
                // is stored.
                TeeManager.SingletonInstance.TakeSnapshot(Thumbnail.VideoSourceType.Tch, (int)col.SwitcherInputNumber, tempFile, null, 200, false, true, (path, warning, error, data) =>
                {
                    if (!string.IsNullOrEmpty(error))
                        return;

                    if (!string.IsNullOrEmpty(itemPath) && File.Exists(itemPath))
                    {
                        try
                        {
                            // On NTFS, the image bytes go into a named alternate data stream of
                            // the media file; elsewhere they go into a sidecar file with the
                            // ".Thumbnail" suffix. Write failures are swallowed, so the clip
                            // thumbnail below is still set.
                            if (IoPathUtilities.DriveIsNTFS(itemPath))
                            {
                                using (
                                    var stream = NativeMethods.CreateFileStream(itemPath + ":WELLEDEX_Thumbnail", FileAccess.Write,
                                                                                FileMode.Create, FileShare.Read)
                                    )
                                {
                                    var bytes = File.ReadAllBytes(path);
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                            else
                            {
                                using (
                                    var stream = NativeMethods.CreateFileStream(itemPath + ".Thumbnail", FileAccess.Write,
                                                                                FileMode.Create, FileShare.Read)
                                    )
                                {
                                    var bytes = File.ReadAllBytes(path);
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }
                        catch
                        {
                        }


                    }

                    // The clip is updated on the UI thread and the temporary JPEG deleted
                    // afterwards. PlayingPreset.PlayingClip is read again at that moment, not
                    // captured before the snapshot.
                    if (path.IsFilePathValid() && File.Exists(path))
                        NetUtilities.InvokeIfNecessary(() =>
                                                        {
                                                            try
                                                            {
                                                                PlayingPreset.PlayingClip.SetThumbnail(path, true);
                                                                File.Delete(path);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        });
                }, null);
            }
        }

        /// <summary>
        /// True only when the playing preset has a playing clip and that clip is not paused.
        /// </summary>
        public bool IsPlaying
        {
            get { return PlayingPreset != null && PlayingPreset.PlayingClip != null && !PlayingPreset.PlayingClip.IsPaused; }
        }

        public ClipModel PlayingClip
        {
            get { return PlayingPreset != null ? PlayingPreset.PlayingClip : null; }
        }

        /// <summary>
        /// The clip the player was last told to seek to, with the time of the request. CanUseShowOn
        /// waits up to 4 s for the player to confirm it. Reads and writes lock on this, the same
        /// lock CanUseShowOn and ToggleAutoPlay use.
        /// </summary>
        public ClipModel RequestedPlayingClip
        {
            get
            {
                lock (this)
                {
                    return _RequestedPlayingClip;
                }
            }

            internal set
            {
                if (ReferenceEquals(_RequestedPlayingClip, value))
                    return;

                lock (this)
                {
                    _RequestedPlayingClip = value;
                    _RequestedPlayingClipTime = DateTime.Now;
                }
            }
        }

        public DateTime RequestedPlayingClipTime
        {
            get
            {
                lock (this)
                {
                    return _RequestedPlayingClipTime;
                }
            }
        }

        /// <summary>
        /// Restarts the 10 s window checked by UpdateRecordingPlayItemStatus, and pushes the
        /// playing file's InfoReader tick back by a full Interval, so the next duration refresh of
        /// a growing recording comes later.
        /// </summary>
        public void ResetRecordUpdateTimer()
        {
            _recordingFileLastUpdatedTime = DateTime.Now;

            if (PlayingClip != null)
            {
                var path = PlayingClip.Path;
                if (_infoReaders.ContainsKey(path))
                {
                    _infoReaders[path].Value.ResetTimer();
                }
            }
        }

        /// <summary>
        /// This resembles disabling of the timer function.
        /// </summary>
        public bool UpdateRecordingItemsEnabled { get; set; }

        /// <summary>
        /// Cleared by PlayingPreset_PropertyChanged, by Play on a clip change, and on every clip
        /// change reported by the player.
        /// </summary>
        public bool IsAutoPlaying
        {
            get { return _isAutoPlaying; }

            internal set
            {
                if (_isAutoPlaying == value)
                    return;

                _isAutoPlaying = value;
            }
        }

        /// <summary>
        /// Show On state. Turning it off restores the pane's saved background transition, stops
        /// listening to its T-bar, pauses the player and, in list mode, resends the list. Either
        /// change sets the matching _show_on_switcher shortcut state.
        /// </summary>
        public bool AutoPlayInActivated
        {
            get { return _autoPlayInActivated; }

            internal set
            {
                if (_autoPlayInActivated == value)
                    return;

                if (!value)
                {
                    // _currentBackgroundTransitionIndex holds the pane's own transition index,
                    // saved before Show On replaced it. It is restored once and then cleared.
                    if (_currentBackgroundTransitionIndex != null)
                    {
                        var index = _currentBackgroundTransitionIndex.Value;
                        _currentBackgroundTransitionIndex = null;
                        ISwitcherPane sP;
                        var activePane = GetShowOnSwitcherPane(out sP);
                        if (activePane != null)
                        {
                            activePane.SetAutoPlayTransition(index);
                            activePane.PropertyChanged -= switcherPane_PropertyChanged;
                        }
                    }
                    NLEPause();
                    if (!PlayingPreset.SingleClipEnabled)
                        UpdatePlaylist(PlayingPreset);
                }

                _autoPlayInActivated = value;
                NotifyPropertyChanged("AutoPlayInActivated");
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_show_on_switcher", value);
            }
        }

        /// <summary>
        /// Set while a Show On exit runs. Turning it off also ends autoplay and Show On.
        /// ReallyProcessXml clears it on every clip change.
        /// </summary>
        public bool AutoPlayOutActivated
        {
            get { return _autoPlayOutActivated; }

            internal set
            {
                if (_autoPlayOutActivated == value)
                    return;

                if (!value)
                {
                    IsAutoPlaying = false;
                    AutoPlayInActivated = false;
                }

                _autoPlayOutActivated = value;
                NotifyPropertyChanged("AutoPlayInActivated");
            }
        }

        /// <summary>
        /// When set, NLESendList adds the fx_every_skip attribute to list messages.
        /// </summary>
        public bool SkipTransitionEnabled { get; set; }

        /// <summary>
        /// Stamps the time, so CanUseShowOn reads false for the next 100 ms.
        /// </summary>
        internal void UpdateCanUseShowOn()
        {
            lock (this)
            {
                _canUseShowOn = DateTime.Now;
            }

            NotifyPropertyChanged("CanUseShowOn");
        }

        /// <summary>
        /// False within 100 ms of UpdateCanUseShowOn. Otherwise true when no seek is pending, the
        /// pending one is at least 4 s old, or the player already reports the requested clip.
        /// Example: a seek requested 1 s ago to a clip the player has not switched to yet gives
        /// false, and ToggleAutoPlay keeps retrying.
        /// </summary>
        internal bool CanUseShowOn
        {
            get
            {
                lock (this)
                {
                    if (((DateTime.Now - _canUseShowOn).TotalMilliseconds < 100))
                        return false;

                    return (RequestedPlayingClip == null ||
                                ((DateTime.Now - RequestedPlayingClipTime).TotalSeconds >= 4) ||
                            ReferenceEquals(RequestedPlayingClip, PlayingClip));
                }
            }
        }

        /// <summary>
        /// Any assignment reloads the current preset's clip info and re-notifies IsStillPlayer,
        /// even if the value is unchanged.
        /// </summary>
        public ShortcutType ContentTypes
        {
            get
            {
                return _contentTypes;
            }
            set
            {
                _contentTypes = value;

                if (CurrentPreset != null)
                {
                    CurrentPreset.LoadClipsInfo();
                }

                NotifyPropertyChanged("ContentTypes");
                NotifyPropertyChanged("IsStillPlayer");
            }
        }

        /// <summary>
        /// Resolved lazily from the service and cached once found. It reads null while the service
        /// is missing, and is re-resolved on each read as long as the cast gives null.
        /// </summary>
        public IDdrTimecodeServer TimecodeServer
        {
            get
            {
                if (_timecodeServer == null)
                {
                    var service = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<ITCHDLiveService>();

                    if (service == null)
                    {
                        return null;
                    }

                    _timecodeServer = service.TimecodeServer as IDdrTimecodeServer;
                }

                return _timecodeServer;
            }
        }

        /// <summary>
        /// The parent as AllDDRsModel, or null for any other parent.
        /// </summary>
        public AllDDRsModel AllDDRs
        {
            get { return Parent as AllDDRsModel; }
        }

        /// <summary>
        /// Transitions, transition skips and the single-mode skip list are used only without the
        /// local player, and only while ContentTypes is not exactly Audio.
        /// </summary>
        public bool SupportsTransiton
        {
            get
            {
                return !IsHlcPlayback &&
                       ContentTypes != ShortcutType.Audio;
            }
        }


        #endregion
        #region Fields

        /// <summary>
        /// Read once per process from two feature settings; true if either equals "true" in any
        /// letter case.
        /// </summary>
        private static readonly bool _supportsPsdConversion = FrameWork.Versions.CLR.Access.Setting("/features/psd_conversion").Equals("true", StringComparison.OrdinalIgnoreCase) || FrameWork.Versions.CLR.Access.Setting("/features/animated_titles").Equals("true", StringComparison.OrdinalIgnoreCase);

        private string _shortcutPrefix;

        /// <summary>
        /// Last play intent: set by Play, cleared by Pause; Shuttle(0) falls back to it.
        /// </summary>
        private bool _playPressed;

        /// <summary>
        /// Moment from which UpdateRecordingPlayItemStatus counts its 10 s; set by
        /// ResetRecordUpdateTimer.
        /// </summary>
        private DateTime _recordingFileLastUpdatedTime;

        /// <summary>
        /// One reference-counted InfoReader per lower-cased recording path, shared by every clip
        /// that points at that file.
        /// </summary>
        private Dictionary<string, ReferenceCounter<InfoReader>> _infoReaders = new Dictionary<string, ReferenceCounter<InfoReader>>();

        private bool _autoPlayOutActivated;
        private bool _autoPlayInActivated = false;
        /// <summary>
        /// Pane transition index saved while Show On has replaced it; null when nothing needs
        /// restoring.
        /// </summary>
        private int? _currentBackgroundTransitionIndex;
        private IDdrTimecodeServer _timecodeServer;

        private ThreadSafeObservableCollection<PresetModel> _presets;
        private ThreadSafeObservableCollection<string> _transitionPresets;
        private PresetModel _currentPreset;
        private PresetModel _playingPreset;

        #endregion

        #region Public Controls

        /// <summary>
        /// Raises SelectionChanged for callers that are not framework elements, or for elements
        /// that hold keyboard focus; other UI callers are not forwarded.
        /// </summary>
        public void SyncSelection(object caller, IEnumerable<ClipModel> clips)
        {
            if (SelectionChanged != null)
            {
                if (!(caller is FrameworkElement) || ((FrameworkElement)caller).IsKeyboardFocusWithin)
                    SelectionChanged(this, new SelectionChangedEventArgs(caller, clips));
            }
        }

        /// <summary>
        /// Carries the object that changed the selection and the clips now selected.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            public SelectionChangedEventArgs(object caller, IEnumerable<ClipModel> clips)
            {
                Caller = caller;
                Clips = clips;
            }

            public object Caller { get; private set; }
            public IEnumerable<ClipModel> Clips { get; private set; }
        }

        /// <summary>
        /// Raises ThumbnailChanged synchronously on the calling thread, unlike OnThumbnailChanged,
        /// which posts to the dispatcher and filters clips.
        /// </summary>
        public void ReloadThumbnail(ClipModel clip, bool reload)
        {
            if (ThumbnailChanged != null)
                ThumbnailChanged(this, new ClipThumbnailEventArgs { Clip = clip, NotReload = !reload });
        }

        private TitleEditor _titleEditor;

        /// <summary>
        /// The title editor is created on first use; a ShortcutsPrefix change replaces it.
        /// </summary>
        public void EditTitle(PresetModel preset, ClipModel clip)
        {
            if (_titleEditor == null)
            {
                _titleEditor = new TitleEditor(this, ShortcutsPrefix);
            }

            _titleEditor.Edit(preset, clip);
        }

        /// <summary>
        /// A new prefix schedules the playlist XML under the new name and replaces the title editor
        /// so it carries the new prefix.
        /// </summary>
        public override string ShortcutsPrefix
        {
            get
            {
                return base.ShortcutsPrefix;
            }
            set
            {
                if (base.ShortcutsPrefix == value)
                    return;

                base.ShortcutsPrefix = value;

                UpdatePlaylistXml();

                _titleEditor = new TitleEditor(this, ShortcutsPrefix);
            }
        }

        internal Framework.UI.Video.Tally TallyObject { get; set; }

        /// <summary>
        /// RetrieveSelection is true when handlers should restore the selection cached at
        /// ClipsAddStarted instead of selecting the new clips.
        /// </summary>
        public class ClipsAddedEventArgs : EventArgs
        {
            public ClipModel[] Clips { get; set; }

            public bool RetrieveSelection { get; set; }
        }

        /// <summary>
        /// CacheSelection asks handlers to remember the current selection before clips arrive.
        /// </summary>
        public class ClipsAddStartEventArgs : EventArgs
        {
            public bool CacheSelection { get; set; }
        }

        #endregion
        #region Protected Overrides

        /// <summary>
        /// Any change to the preset list reassigns CurrentPreset at the same index, so removing the
        /// selected preset moves to whichever preset slides into that slot.
        /// </summary>
        protected override void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.ProcessCollectionChanged(sender, e);

            if (sender == Presets)
            {
                AssignCurrentPreset(SelectedPresetIndex);
            }
        }

        /// <summary>
        /// Makes Presets[index] the edited preset, or clears CurrentPreset for an invalid index or
        /// null slot. The previous preset's SelectedClip is captured first and written back
        /// afterwards. The new preset is enabled and gets its first item selected if none is. If
        /// nothing is actually playing, it also becomes the playing preset with its selected clip
        /// cued paused; otherwise the old preset keeps playing and the new one has no playing clip.
        /// Its clip info is then loaded.
        /// </summary>
        private void AssignCurrentPreset(int index)
        {
            if (index < 0 || Presets == null || index >= Presets.Count || Presets[index] == null)
            {
                CurrentPreset = null;
                return;
            }

            var preCurrentPreset = CurrentPreset;
            var preCurrentClip = (preCurrentPreset == null ? null : CurrentPreset.SelectedClip);

            if (Presets == null || index < 0 || index >= Presets.Count)
                return;

            CurrentPreset = Presets[index];
            CurrentPreset.Enabled = true;

            if (preCurrentPreset != null)
                preCurrentPreset.SelectedClip = preCurrentClip;

            if (CurrentPreset == null)
                return;

            if (CurrentPreset.Clips != null)
            {
                if (CurrentPreset.SelectedClip == null && CurrentPreset.Clips.Count > 0)
                    CurrentPreset.SelectedClip = CurrentPreset.Clips[0];
            }

            if (!ReferenceEquals(CurrentPreset, PlayingPreset))
            {
                // Nothing plays when there is no playing preset, no playing clip, or the playing
                // clip is paused; only then is the player moved to the new preset.
                if (PlayingPreset == null || PlayingPreset.PlayingClip == null || PlayingPreset.PlayingClip.IsPaused)
                {
                    if (PlayingPreset != null)
                        PlayingPreset.PlayingClip = null;
                    PlayingPreset = CurrentPreset;
                    Play(CurrentPreset.SelectedClip, true);
                }
                else
                {
                    CurrentPreset.PlayingClip = null;
                }
            }

            CurrentPreset.LoadClipsInfo();
        }

        #endregion
        
        /// <summary>
        /// Binds every shortcut under prefix to this model. Each handler is wrapped by
        /// AttachToShortcut, which waits until presets finish loading and runs the handler on the
        /// UI thread.
        /// </summary>
        private void AttachShortcuts(string prefix)
        {
            _shortcutPrefix = prefix;
            ShortcutsPrefix = prefix;

            // add_to_playlist counts as finished once the playing preset, or else the current one,
            // is no longer loading; the wait lasts up to 1000 ms.
            AttachToShortcut(prefix + "_add_to_playlist",
                AddToPlaylistHandler,
                state => !(PlayingPreset ?? CurrentPreset).Loading, null, 1000);

            AttachToShortcut(prefix + "_add_to_playlist_updated",
                AddToPlaylistUpdatedHandler);

            AttachToShortcut(prefix + "_add_to_playlist_finished",
                AddToPlaylistFinishedHandler);

            AttachToShortcut(prefix + "_set_clip_thumbnail",
                SetClipThumbnail);

            AttachToShortcut(prefix + "_set_currentframe_as_thumbnail",
                (c, d) =>
                {
                    SetThumbnailToClip();

                }, null, null, wait_async: args =>
                {
                    var attempts = 0;

                    while ((CurrentPreset.SelectedClip == null || PlayingClip == null ||
                            !ReferenceEquals(CurrentPreset.SelectedClip, PlayingClip) ||
                            !PlayingClip.OnOutput) && attempts++ < 60)
                        Thread.Sleep(20);
                });

            AttachToShortcut(prefix + "_request_timecode_update",
              OnTimecodeUpdateRequested);

            // Sets the speed of the playing preset, or else the edited one; a value that cannot
            // convert to an integer is ignored.
            AttachToShortcut(prefix + "_playspeed", (s, args) =>
            {
                try
                {
                    (PlayingPreset ?? CurrentPreset).Speed = Convert.ToInt32(args.Value);
                }
                catch
                {
                }
            });

            // Sends the shortcut states under the new prefix.
            UpdateCSStates();
        }

        //
        // Shortucts Handling
        //

        private void AddToPlaylistHandler(object sender, ShortcutEventArgs e)
        {
            //We don't accept clips without filenames. Ignored
            if (!e.HasValue("filename") || !(e.GetValue("filename") is string))
                return;

            // Adds a named file to the presets listed in "playlists" (comma-separated indexes,
            // out-of-range ones dropped), plus the current preset when "current" is true or no
            // preset was listed. Optional values set recording state, tag, comment, alias, chop
            // index, duration, in and out points and speed. Each clip's info loads asynchronously;
            // afterwards the clip may be selected, cued, and for a replay Show On is toggled.
            var filename = (string)e.GetValue("filename");
            if (string.IsNullOrEmpty(filename))
                return;

            // A replay only takes effect in the playing preset; elsewhere the file is simply
            // added.
            var replay = e.HasValue("replay") && (bool)e.GetValue("replay");

            //File already exists in playlist and its an angle;
            //This happens when users explicitly tells us to replay a chopped clip with a different angle selected.
            if (replay && AutoPlayInActivated && PlayingClip != null && String.Compare(PlayingClip.Path, filename, true) != 0 &&
                 GetAngles(PlayingClip).Any(ang => String.Compare(ang.Path, filename, true) == 0))
            {
                // Switches the playing clip to that angle file in place, keeping the playhead
                // time. It then extends the out point to at least the current time plus the replay
                // duration (5 s without a record service). Example: CurrentTime 30 with ClipOut 32
                // gives ClipOut 35.
                SelectAngle(PlayingClip, filename);
                CheckForRecording(PlayingClip);
                var recordService = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<IRecordService>();
                PlayingClip.ClipOut = Math.Max(PlayingClip.ClipOut, PlayingPreset.CurrentTime + (recordService == null ? 5 : recordService.ReplayDuration));

                return;
            }

            var recording = e.HasValue("recording") && e.GetValue("recording") is bool && ((bool)e.GetValue("recording"));
            var commentTxt = e.HasValue("comment") ? e.GetValue("comment").ToString() : "";
            var alias = e.HasValue("alias") ? e.GetValue("alias").ToString() : "";
            var tag = e.HasValue("clip_tag") ? e.GetValue("clip_tag").ToString() : "";
            // Example: "0,2" with three presets targets the first and third; indexes outside the
            // list are dropped.
            var presets = (!e.HasValue("playlists") || !(e.GetValue("playlists") is string))
                ? new PresetModel[0]
                : (e.GetValue("playlists").ToString())
                    .Split(',')
                    .Select(x => int.Parse(x))
                    .Where(x => x >= 0 && x < Presets.Count)
                    .Select(x => Presets[x])
                    .ToArray();

            // Union removes duplicates, so the current preset is added only once.
            if (e.HasValue("current") && e.GetValue("current") is bool && (bool)e.GetValue("current") &&
                 !presets.Contains(CurrentPreset))
                presets = presets.Union(new[] { CurrentPreset }).ToArray();

            // With no valid target, the clip goes to the current preset.
            if (presets.Length < 1)
                presets = presets.Union(new[] { CurrentPreset }).ToArray();

            var clips = new ThreadSafeList<ClipModel>();

            foreach (var preset in presets)
            {
                // Loading stays set until the clip's info callback clears it. Meanwhile
                // AttachToShortcut holds other handlers while the current or playing preset is
                // loading.
                preset.Loading = true;

                var selectOnAdd = preset == CurrentPreset && e.HasValue("select") && Convert.ToBoolean(e.GetValue("select"));

                if (preset == CurrentPreset && ClipsAddStarted != null)
                {
                    ClipsAddStarted(this, new ClipsAddStartEventArgs { CacheSelection = !selectOnAdd });
                }

                // creplay limits a replay to the playing preset. movePlayhead cues the clip when
                // the playing preset was empty, so the first clip added is ready to play.
                var creplay = replay && PlayingPreset == preset;
                var movePlayhead = !creplay && (PlayingPreset == preset && preset.Clips.Count < 1);

                // Path conversion is on, the thumbnail is ignored on load while recording, loading
                // is done below, and the selection is kept unless "select" was asked.
                var clip = AddFile(preset, filename, e.HasValue("index")
                    ? Convert.ToInt32(e.GetValue("index"))
                    : (int?)null, true, recording, false, retain_selection: !selectOnAdd);

                if (clip != null)
                {
                    clip.IsRecording = recording;
                    clip.Tag = tag;
                    clip.Comment = commentTxt;

                    if (!string.IsNullOrEmpty(alias))
                        clip.Alias = alias;

                    if (e.HasValue("chop_index") && e.GetValue("chop_index") is int)
                        clip.ChopIndex = (int)e.GetValue("chop_index");

                    if (e.HasValue("timecode") && e.GetValue("timecode") is double)
                        clip.Duration = (double)e.GetValue("timecode");

                    if (e.HasValue("inpoint") && e.GetValue("inpoint") is double)
                        clip.ClipIn = (double)e.GetValue("inpoint");

                    if (e.HasValue("outpoint") && e.GetValue("outpoint") is double)
                        clip.ClipOut = (double)e.GetValue("outpoint");

                    if (e.HasValue("speed"))
                        clip.Speed = (double)e.GetValue("speed");

                    // JustAdded marks the clip as freshly inserted for its own use elsewhere.
                    clip.JustAdded = true;

                    clips.Add(clip);

                    //Load, we need this here, so we don't block if recording

                    preset.LoadClipsInfo(new[] { clip }, delegate (IEnumerable<ClipModel> c)
                    {
                        // The callback runs on the loader's thread, so selection, notifications
                        // and playback are marshalled to the UI thread.
                        NetUtilities.InvokeIfNecessary(() =>
                        {
                            preset.Loading = false;
                            preset.UpdateDisplayIndices();

                            if (selectOnAdd)
                                preset.SelectedClip = clip;

                            clip.NotifyAllProperties();
                            if (preset == CurrentPreset && ClipsAdded != null)
                            {
                                ClipsAdded(this, new ClipsAddedEventArgs { Clips = new[] { clip }, RetrieveSelection = !selectOnAdd });
                            }

                            // Both flags are plain bools, so the single | evaluates like ||.
                            if (movePlayhead | creplay)
                                Play(clip, true);

                            // A replay cues the new clip paused and then toggles Show On, which
                            // starts playing it.
                            if (creplay)
                                ToggleAutoPlay();
                        });
                    });
                }
            }

            // Recording clips get their thumbnails later through ThumbnailGenerator, optionally
            // from a given thumbnail_path.
            if (recording)
            {
                var thumbnailPath = e.HasValue("thumbnail_path") ? e.GetValue("thumbnail_path").ToString() : null;
                ThumbnailGenerator.Instance.AddDeferedThumbnail(clips.ToArray(), thumbnailPath);
            }
        }

        /// <summary>
        /// Watcher registered by ToggleAutoPlay while the T-bar is moving. Once the T-bar is back
        /// at the top it unregisters itself, and 300 ms later ToggleAutoPlay is retried on the UI
        /// thread. The pane comes from the current preset's AutoPlaySwitcherIndex.
        /// </summary>
        private void MainTBarStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!watchingTBar)
                return;

            NetUtilities.InvokeIfNecessary(() =>
            {
                var currentPreset = CurrentPreset;
                if (currentPreset == null)
                    return;
                var switcherIndex = currentPreset.AutoPlaySwitcherIndex;

                var spBox = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<ISwitcherPanesCollection>();
                if (spBox == null || spBox.Count <= switcherIndex)
                    return;

                var sp = switcherIndex >= 0 && switcherIndex < spBox.Count ? spBox[switcherIndex] : null;
                
                if (sp == null)
                    return;
                if (sp.IsMainTBarAtTop)
                {
                    watchingTBar = false;
                    sp.RemoveMainTBarStatusWatcher(MainTBarStatusChanged);
                    // A period of -1 makes the timer fire once; its callback disposes it.
                    Timer timer = null;
                    timer = new Timer(c =>
                                          {
                                              NetUtilities.InvokeIfNecessary(() =>
                                                    {
                                                        timer.Dispose();
                                                        ToggleAutoPlay();
                                                    });
                                          }, null, 300, -1);
                }
            });
        }

        /// <summary>
        /// Toggles Show On. It exits through AutoPlayOut when active and enters through AutoPlayIn
        /// otherwise, and needs a Show On pane in mix mode. While the T-bar moves, an exit is
        /// ignored and an entry waits for MainTBarStatusChanged. Entry cues the selected clip if
        /// nothing plays, then starts at once when CanUseShowOn holds; otherwise a task polls every
        /// 100 ms for about 4 s and shows a timeout message if it never succeeds.
        /// </summary>
        public void ToggleAutoPlay()
        {
            var preset = (PlayingPreset ?? CurrentPreset);

            if (preset == null)
            {
                return;
            }

            ISwitcherPane onPGM;
            var showOnSwitcher = GetShowOnSwitcherPane(out onPGM);
            if (showOnSwitcher == null || !showOnSwitcher.MixMode)
            {
              return;
            }

            if (AutoPlayInActivated && showOnSwitcher.IsMainTBarMoving)
            {
                return;
            }

            if (!AutoPlayInActivated && showOnSwitcher.IsMainTBarMoving)
            {
                //set a watcher for when the T-Bar gets to zero
                if (!watchingTBar)
                {
                    watchingTBar = true;
                    showOnSwitcher.AddMainTBarStatusWatcher(MainTBarStatusChanged);
                }
                return;
            }

            // A pending T-bar watcher is dropped, since the toggle now proceeds directly.
            if (watchingTBar)
            {
                watchingTBar = false;
                showOnSwitcher.RemoveMainTBarStatusWatcher(MainTBarStatusChanged);
            }

            if (AutoPlayInActivated)
            {
                AutoPlayOut();
            }
            else
            {
                lock (this)
                {
                    // Only one polling task may run; a second toggle during the poll returns.
                    if (_togglingAutoplay) return;

                    // With nothing playing, a missing or bound-transition selection is cleared.
                    // Any other selected clip is cued paused, which records a pending request that
                    // CanUseShowOn waits on.
                    if (PlayingClip == null)
                    {
                        var currentClip = preset.SelectedClip;

                        if (currentClip == null || currentClip.IsBoundTransition)
                        {
                            preset.SelectedClip = PlayingClip;
                        }
                        else if (!ReferenceEquals(PlayingClip, currentClip))
                        {
                            Play(currentClip, true);
                        }
                    }

                    if (CanUseShowOn)
                    {
                        // CanUseShowOn holds but no clip is playing, so Show On is not entered.
                        if (PlayingClip == null)
                            return;

                        AutoPlayIn();
                        return;
                    }

                    _togglingAutoplay = true;
                }

                var tries = 0;

                // Polls CanUseShowOn up to 41 times, 100 ms apart, handing AutoPlayIn to the UI
                // thread as soon as it holds. The flag is cleared afterwards under the same lock.
                var workaround = new Task(() =>
                {
                    var showNotification = true;
                    do
                    {
                        if (CanUseShowOn)
                        {
                            NetUtilities.InvokeIfNecessary(() =>
                            {
                                showNotification = false;
                                AutoPlayIn();
                            });
                            break;
                        }

                        Thread.Sleep(100);
                    } while (tries++ < 40);

                    lock (this)
                        _togglingAutoplay = false;

                    if (showNotification)
                        NotificationSystem.Instance.AddMessage("Could not perform \"Show ON PGM\" due to timeout! please try again", PriorityLevel.Message);
                    });
                    workaround.Start();
            }
        }

        /// <summary>
        /// Resolves the pane Show On transitions on. With OnPGMAutoPlay and a switcher index above
        /// 0, the transition runs on pane 0, and onPGMPane returns the pane at the configured
        /// index; otherwise the configured index is the Show On pane and onPGMPane stays null.
        /// Example: index 2 with OnPGMAutoPlay returns pane 0 with onPGMPane set to pane 2. It
        /// returns null with no preset, no pane service, or an index beyond the panes.
        /// </summary>
        public ISwitcherPane GetShowOnSwitcherPane(out ISwitcherPane onPGMPane)
        {
            onPGMPane = null;

            //Calculate pane
            var sHelper = PlayingPreset ?? CurrentPreset;

            if (sHelper == null)
                return null;

            var onPGM = sHelper.OnPGMAutoPlay && sHelper.AutoPlaySwitcherIndex > 0;
            var showOnIndex = onPGM ? 0 : sHelper.AutoPlaySwitcherIndex;

            var spBox = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<ISwitcherPanesCollection>();
            if (spBox == null || spBox.Count <= showOnIndex)
                return null;

            if (onPGM)
            {
                var pgmIndex = sHelper.AutoPlaySwitcherIndex;
                onPGMPane = pgmIndex >= 0 && pgmIndex < spBox.Count ? spBox[pgmIndex] : null;
            }

            return showOnIndex >= 0 && showOnIndex < spBox.Count ? spBox[showOnIndex] : null;
        }

        /// <summary>
        /// Starts Show On. If this channel already sits on the target program row, it installs the
        /// exit hook and plays. Otherwise it selects the entry transition, decides whether to cut,
        /// asks the pane to run its autoplay for this channel and plays at once. A background task
        /// watches the T-bar and installs the exit hook when it returns to 0, or ends Show On if it
        /// stops elsewhere.
        /// </summary>
        public void AutoPlayIn(bool forcePlay = false)
        {
            if (MainSwitcherPane != null)
            {
                // Snapshots whether the main pane already shows this channel; SwitchOffAutoplay
                // stays inactive while this is true.
                IsCurrentlyOnOutput = ColumnIndex == MainSwitcherPane.ColumnIndexOnProgramRow;
            }
            ISwitcherPane onPGM;
            var showOnPane = GetShowOnSwitcherPane(out onPGM);

            if (showOnPane == null) return;

            if (onPGM != null)
            {
                // The on-PGM pane gets this channel on its row A, so the transition on pane 0
                // brings that pane's output.
                onPGM.SetRowA(ShortcutPrefix);
            }

            if (showOnPane == null)
                return;

            var p = (PlayingPreset ?? CurrentPreset);

            // Prepares the exit. With a Transition exit type, it saves the pane's transition once
            // and selects the exit transition; otherwise it restores any saved one. It then
            // subscribes to the pane, so a manual T-bar move triggers AutoPlayOut.
            Action attachActions = () =>
            {
                if (p.AutoPlayOutTransitionType == autoplay_transition_type_enum.Transition)
                {
                    if (_currentBackgroundTransitionIndex == null)
                    {
                        _currentBackgroundTransitionIndex = showOnPane.SelectedTransitionIndex;
                    }

                    showOnPane.SetAutoPlayTransition(PlayingPreset.AutoPlayOutSelectedTransitionIndex);
                }
                else if (_currentBackgroundTransitionIndex != null)
                {
                    int index = _currentBackgroundTransitionIndex.Value;

                    _currentBackgroundTransitionIndex = null;

                    showOnPane.SetAutoPlayTransition(index);
                }

                showOnPane.PropertyChanged += switcherPane_PropertyChanged;
            };

            // Ends extended play and replaces a list preset's playlist with only the playing clip
            // (forceSingle). AutoPlayInActivated is set before TransportPlay so NLEResume applies
            // the Show On replay speed. In the forcePlay branch, Play runs first, because Play
            // clears AutoPlayInActivated when it switches clips.
            Action onPlay = () =>
            {
                IsPerformingExtendedPlay = false;
                if (!p.SingleClipEnabled)
                {
                    NLESendList(p, p.PlayingClip, true);
                }

                if (forcePlay)
                {
                    Play(p.PlayingClip, false);
                    AutoPlayInActivated = true;
                }
                else
                {
                    AutoPlayInActivated = true;
                    TransportPlay();
                }
            };

            if (onPGM == null)
            {
                //We are the current active on Preview of the surface
                var me = ColumnList.GetColumnList().GetColumnByName("DDR" + (DDRIndex + 1));
                // This channel's column is found by the name "DDR" followed by DDRIndex + 1, e.g.
                // "DDR1" for index 0.
                if (me != null && me.ColumnIndex == showOnPane.ColumnIndexOnProgramRow)
                {
                    attachActions();
                    onPlay();
                    return;
                }
            }

            else if (onPGM.SwitcherPaneColumnIndex == showOnPane.ColumnIndexOnProgramRow)
            {
                attachActions();
                onPlay();
                return;
            }

            // For a transition entry, the pane's own transition is saved and the configured entry
            // transition selected; a cut entry leaves nothing to restore.
            if (p.AutoPlayInTransitionType == autoplay_transition_type_enum.Transition)
            {
                _currentBackgroundTransitionIndex = showOnPane.SelectedTransitionIndex;
                showOnPane.SetAutoPlayTransition(PlayingPreset.AutoPlayInSelectedTransitionIndex);
            }
            else
            {
                _currentBackgroundTransitionIndex = null;
            }

            // The transition is skipped for a Cut entry, or when the clip is shorter than twice
            // the pane's speed scaled by the preset and clip speeds, the same rule
            // ShowONTransitionSpeed applies.
            bool skipTransition = (p.AutoPlayInTransitionType == autoplay_transition_type_enum.Cut ||
                                   (PlayingClip != null && (PlayingClip.CalculatedDuration < (showOnPane.BackgroundTransitionSpeed * 2) * (PlayingPreset.Speed / 100) * (AutoPlayInActivated ? (PlayingPreset.ShowOnReplaySpeed / 100) : 1) * (PlayingClip.Speed / 100))));

            // The message appears only when a real transition was dropped for length, not for a
            // configured Cut.
            if (skipTransition && p.AutoPlayInTransitionType != autoplay_transition_type_enum.Cut)
            {
                NotificationSystem.Instance.AddMessage("Transition was skipped because it was too long for SHOW ON.", PriorityLevel.Message);
            }

            // Unsubscribing first keeps the entry transition's own T-bar motion from triggering
            // AutoPlayOut.
            showOnPane.PropertyChanged -= switcherPane_PropertyChanged;
            // The source is "V" plus the switcher index when routing through the on-PGM pane,
            // otherwise this channel's prefix. The action handed to DoAutoPlay, when not cutting,
            // starts the T-bar watch.
            showOnPane.DoAutoPlay(onPGM != null ? "V" + p.AutoPlaySwitcherIndex : ShortcutsPrefix, skipTransition, skipTransition ? null : new Action(() =>
            {
                Task.Run(() =>
                {
                    // Watches the T-bar every 100 ms while Show On lasts. It stops when the
                    // position leaves 0 and comes back to 0, or when it equals the value read
                    // before the first pause for more than 10 consecutive samples. Example:
                    // readings 0, 0.4, 0.9, 0 stop at the final 0.
                    var tBarPos = showOnPane.TBarPosition;

                    //Handle sticking to zero for couple of ms; as this could be cut ahead of time
                    Thread.Sleep(100);

                    var count = 0;
                    var lastTBarPos = tBarPos;
                    bool left = false;

                    while (AutoPlayInActivated)
                    {
                        tBarPos = showOnPane.TBarPosition;

                        if (!left)
                        {
                            left = tBarPos != 0;
                        }
                        else if (tBarPos == 0)
                        {
                            break;
                        }

                        if (lastTBarPos == tBarPos)
                        {
                            if (++count > 10)
                            {
                                break;
                            }
                        }
                        else
                        {
                            count = 0;
                        }

                        if (!AutoPlayInActivated)
                        {
                            break;
                        }

                        Thread.Sleep(100);
                    }

                    // On the UI thread: ending at 0 installs the exit hook; ending anywhere else
                    // turns Show On off.
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        if (!AutoPlayInActivated)
                            return;

                        //We ignore other cut mode
                        if (tBarPos == 0)
                        {
                            attachActions();
                        }
                        else
                        {
                            AutoPlayInActivated = false;
                        }
                    });
                });
            }));

            // Playback starts immediately, without waiting for the entry transition to finish.
            onPlay();
        }

        /// <summary>
        /// The first T-bar move on the Show On pane after attachActions counts as a manual exit.
        /// The handler unsubscribes itself, so it fires once, and runs AutoPlayOut(true).
        /// </summary>
        void switcherPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "TBarPosition")
                return;

            (sender as ISwitcherPane).PropertyChanged -= switcherPane_PropertyChanged;

            AutoPlayOut(true);
        }

        /// <summary>
        /// Ends Show On; it does nothing unless Show On is active. With this column on both rows of
        /// the pane, it only asks listeners to switch off while playing. Otherwise it selects the
        /// exit transition. An automatic exit runs the pane's autoplay and cuts when the T-bar
        /// isn't at the top, transition index is 0, the exit is Cut, or the clip is too short. A
        /// cut clears both flags at once; otherwise a task waits for the T-bar before raising the
        /// event and clearing them.
        /// </summary>
        public void AutoPlayOut(bool manual_tbar = false)
        {
            ISwitcherPane onPGM;
            var showOnPane = GetShowOnSwitcherPane(out onPGM);

            if (showOnPane == null)
                return;
            
            // Unsubscribing first keeps the exit transition's own T-bar motion from re-entering
            // through switcherPane_PropertyChanged.
            showOnPane.PropertyChanged -= switcherPane_PropertyChanged;

            if (((PlayingPreset ?? CurrentPreset) == null) || !AutoPlayInActivated)
                return;

            AutoPlayOutActivated = true;

            // AutoPlayOutActivated stays set on this path until ReallyProcessXml clears it on the
            // next clip change.
            if (ColumnIndex == showOnPane.ColumnIndexOnProgramRow && ColumnIndex == showOnPane.ColumnIndexOnPreviewRow)
            {
                if (IsPlaying && DDRSwitchedOffMainRequested != null)
                {
                    DDRSwitchedOffMainRequested(this, new EventArgs());
                }
                return;
            }

            if (PlayingPreset.AutoPlayOutTransitionType == autoplay_transition_type_enum.Transition)
            {
                if (_currentBackgroundTransitionIndex == null)
                {
                    _currentBackgroundTransitionIndex = showOnPane.SelectedTransitionIndex;
                }

                showOnPane.SetAutoPlayTransition(PlayingPreset.AutoPlayOutSelectedTransitionIndex);
            }

            bool skipTransition = false;
            // A manual exit leaves the T-bar to the operator, so no autoplay command is sent and
            // no cut is chosen.
            if (!manual_tbar)
            {
                skipTransition = (!showOnPane.IsMainTBarAtTop || showOnPane.SelectedTransitionIndex == 0 ||
                                  (PlayingPreset.AutoPlayOutTransitionType == autoplay_transition_type_enum.Cut ||
                                   (PlayingClip != null && (PlayingClip.CalculatedDuration < (showOnPane.BackgroundTransitionSpeed * 2) * (PlayingPreset.Speed / 100) * (AutoPlayInActivated ? (PlayingPreset.ShowOnReplaySpeed / 100) : 1) * (PlayingClip.Speed / 100)))));

                showOnPane.DoAutoPlay(string.Empty, skipTransition);
            }

            if (skipTransition && !manual_tbar)
            {
                if (IsPlaying && DDRSwitchedOffMainRequested != null)
                {
                    DDRSwitchedOffMainRequested(this, null);
                }

                AutoPlayInActivated = false;
                AutoPlayOutActivated = false;
                return;
            }

            // Same T-bar watch as in AutoPlayIn but without the Show On check: it ends only when
            // the T-bar returns to 0 or holds its starting position for more than 10 samples.
            Task.Run(() =>
            {
                var tBarPos = showOnPane.TBarPosition;

                //Handle sticking to zero for couple of ms; as this could be cut ahead of time
                Thread.Sleep(100);

                var count = 0;
                var lastTBarPos = tBarPos;
                bool left = false;


                while (true)
                {
                    tBarPos = showOnPane.TBarPosition;

                    if (!left)
                    {
                        left = tBarPos != 0;
                    }
                    else if (tBarPos == 0)
                    {
                        break;
                    }

                    if (lastTBarPos == tBarPos)
                    {
                        if (++count > 10)
                        {
                            break;
                        }
                    }
                    else
                    {
                        count = 0;
                    }

                    Thread.Sleep(100);
                }

                NetUtilities.InvokeIfNecessary(() =>
                {
                    if (DDRSwitchedOffMainRequested != null)
                    {
                        DDRSwitchedOffMainRequested(this, null);
                    }

                    AutoPlayInActivated = false;
                    AutoPlayOutActivated = false;
                });
            });
        }

        /// <summary>
        /// Play button logic. A selected bound transition with nothing playing is previewed. With
        /// no playing clip, the selected clip (or the first non-transition item) becomes the
        /// playing clip and is cued at its in point. A paused clip within 0.1 s of its out point
        /// outside Show On restarts, from the first item in list mode or from its own in point in
        /// single mode. The playing clip then plays.
        /// </summary>
        public void TransportPlay()
        {
            //Handle special case of transition preview
            if (CurrentPreset != null &&
                CurrentPreset.SelectedClip != null && CurrentPreset.SelectedClip.IsBoundTransition)
            {
                if (PlayingClip == null || PlayingClip.IsPaused)
                {
                    PreviewTransition(CurrentPreset.SelectedClip);
                    return;
                }
            }


            if (PlayingClip == null)
            {
                var preset = (PlayingPreset ?? CurrentPreset);
                var rClip = preset.SelectedClip;

                if (rClip == null)
                {
                    rClip = preset.Clips.FirstOrDefault(x => !x.IsBoundTransition);
                }
                var clip = rClip;

                if (clip != null)
                {
                    preset.PlayingClip = clip;

                    if (preset.SingleClipEnabled)
                        preset.UpdatePlaylist(clip);

                    Seek(PlayingPreset, PlayingPreset.PlayingClip.ClipIn, true);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // When the edited preset is the playing one, the selection follows the playing
                // clip.
                if (ReferenceEquals(PlayingPreset, CurrentPreset))
                {
                    CurrentPreset.SelectedClip = PlayingPreset.PlayingClip;
                }

                if (PlayingPreset.PlayingClip.IsPaused &&
                     PlayingPreset.CurrentTime >= PlayingPreset.PlayingClip.SafeClipOut - 0.1 && !AutoPlayInActivated)
                {
                    if (!PlayingPreset.SingleClipEnabled &&
                        !ReferenceEquals(PlayingPreset.PlayingClip, PlayingPreset.Clips[0]))
                    {
                        PlayingPreset.PlayingClip = PlayingPreset.Clips[0];
                    }

                    Seek(PlayingPreset, PlayingPreset.PlayingClip.ClipIn, true);
                }
            }

            Play(PlayingPreset.PlayingClip, false);
        }

        public void DoTransport(int seed)
        {
            DoTransport(seed, false);
        }

        /// <summary>
        /// Moves seed items through the playing preset. Previous (seed -1) more than 3 s into a
        /// clip restarts that clip, keeping the play state unless forcePause. With transitions
        /// supported and requested, Skip handles the move. Otherwise it walks from index_clip or
        /// the playing clip, wrapping at both ends and skipping invalid items, then selects and
        /// plays the target.
        /// </summary>
        public void DoTransport(int seed, bool forcePause, bool transition = false, ClipModel index_clip = null)
        {
            if (this == null || PlayingPreset == null || PlayingPreset.Clips.Count <= 0)
                return;

            // Example: ClipIn 10 at CurrentTime 14 seeks back to 10; at CurrentTime 12 it moves to
            // the previous clip.
            if (PlayingClip != null && seed == -1 && PlayingPreset.CurrentTime > PlayingClip.ClipIn + 3)
            {
                var play = !forcePause && !PlayingClip.IsPaused;
                NLESeek(PlayingClip, PlayingClip.ClipIn, true);

                if (play)
                    NLEResume(PlayingPreset.Speed, PlayingPreset.LoopEnabled);

                return;
            }

            if (SupportsTransiton && transition)
            {
                if (Skip(seed))
                    return;
            }

            // The start index is 0 when nothing plays or the playing clip is not in the list;
            // index_clip overrides it when it belongs to the preset.
            var idx = PlayingPreset.PlayingClip == null
                          ? 0
                          : (index_clip != null && PlayingPreset.Clips.Contains(index_clip))
                                ? PlayingPreset.Clips.IndexOf(index_clip)
                                : (!PlayingPreset.Clips.Contains(PlayingPreset.PlayingClip))
                                      ? 0
                                      : PlayingPreset.Clips.IndexOf(PlayingPreset.PlayingClip);

            ClipModel clip = null;
            var rloop = false;
            var originalIdx = idx;
            do
            {
                idx += seed;

                // The first underflow jumps to the end. Example: with 5 items, idx 0 and seed -1
                // give idx -1, then Min(4, 5 + 1 + 1) = 4, the last item. A second underflow stops
                // the walk.
                if (idx < 0)
                {
                    if (rloop)
                        break;
                    rloop = true;
                    idx = Math.Min(PlayingPreset.Clips.Count - 1, PlayingPreset.Clips.Count - idx + 1);
                }

                // Forward overflow wraps by modulo: with 5 items, idx 5 becomes 0. The walk also
                // stops on returning to the start index, so a list of invalid items ends on the
                // original one.
                idx = idx % PlayingPreset.Clips.Count;

                clip = PlayingPreset.Clips[idx];
            }
            while (!clip.IsValid && idx != originalIdx);

            if (clip == null)
                return;
            // The variable named pause holds whether playback was running; the target plays only
            // if it was running and no pause was forced.
            var pause = IsPlaying;
            if (ReferenceEquals(PlayingPreset.SelectedClip, clip))
            {
                // we need to seek when both the selected clip and the playing clip are the same, and one of them
                // is not in the clip in/out. It might be on absolute time
                if (!ReferenceEquals(PlayingPreset.PlayingClip, clip))
                {
                    Play(clip, true);
                }
                Seek(PlayingPreset, clip.ClipIn, true);
            }
            else
            {
                PlayingPreset.SelectedClip = clip;
            }
            Play(clip, forcePause || PlayingPreset.PlayingClip == null || !pause);
        }

        #region ANGLES

        /// <summary>
        /// Reads the recorded angle list of a clip from a named alternate data stream on NTFS, or
        /// else from a ".Angles" sidecar file. It expects an "angles" root with "angle" children
        /// carrying title and filename, missing attributes read as empty. Any read or parse failure
        /// returns the list built so far, usually empty.
        /// </summary>
        public List<Angle> GetAngles(ClipModel clip)
        {
            var result = new List<Angle>();

            if (clip == null || string.IsNullOrEmpty(clip.Path) || !clip.FileExists)
                return result;

            try
            {
                FileStream stream = null;

                try
                {
                    if (IoPathUtilities.DriveIsNTFS(clip.Path))
                    {
                        // The stream is opened only when the file lists it; open errors on NTFS
                        // fall through to the sidecar check.
                        if (FileStreamSearcher.GetStreams(clip.Path).Any(x => x.StartsWith(":WELLEDEX_RecordedAngles")))
                        {
                            stream = NativeMethods.CreateFileStream(clip.Path + ":WELLEDEX_RecordedAngles", FileAccess.Read, FileMode.Open, FileShare.Read);
                        }
                    }
                }
                catch
                {
                }

                if (stream == null && File.Exists(clip.Path + ".Angles"))
                    stream = NativeMethods.CreateFileStream(clip.Path + ".Angles", FileAccess.Read, FileMode.Open, FileShare.Read);

                if (stream != null)
                {
                    using (stream)
                    {
                        byte[] bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, bytes.Length);

                        // The whole stream is decoded as UTF-8 text and parsed as one XML element.
                        XElement xml = XElement.Parse(Encoding.UTF8.GetString(bytes));

                        if (xml.Name != "angles")
                            return result;

                        // order by index attribute if it exists, and push all elements without index to the bottom of the file.
                        foreach (var ang in xml.Elements("angle").OrderBy(ang =>
                                                                              {
                                                                                  int index;
                                                                                  // Angles sort by their index attribute, and those
                                                                                  // without one sort as 1000, so after any real index
                                                                                  // below it. Example: indexes 2, none, 0 order as 0,
                                                                                  // 2, none.
                                                                                  return ang.TryGetValueFromAttribute("index", out index) ? index : 1000;
                                                                              }))
                        {
                            try
                            {
                                result.Add(
                                    new Angle(ang.Attribute("title") != null ? ang.Attribute("title").Value : "",
                                              ang.Attribute("filename") != null ? ang.Attribute("filename").Value : ""));
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Points clip at another angle file and reloads its info. If it was the playing clip, once
        /// the info is loaded the list is resent, the playhead seeks to the same moment and
        /// playback resumes if it was running.
        /// </summary>
        public void SelectAngle(ClipModel clip, string path)
        {
            var time = PlayingClip == clip ? PlayingPreset.CurrentTime : (double?)null;
            var startTime = clip != null && ReferenceEquals(PlayingClip, clip) ? PlayingClip.StartTime : 0;
            bool playing = IsPlaying;

            clip.InfoLoaded = false;
            clip.Path = path;

            ClipInfoLoader.Instance.Add(new[] { clip }, () =>
            {
                NetUtilities.InvokeIfNecessary(() =>
                {
                    if (time != null)
                    {
                        UpdatePlaylist(PlayingPreset);

                        if (startTime > 0 && PlayingPreset.PlayingClip != null && PlayingPreset.PlayingClip.StartTime > 0)
                        {
                            // Times are shifted by the difference of the files' embedded start
                            // times when both are above 0. Example: old start 100, new start 98
                            // and time 5 give 100 - 98 + 5 = 7, floored at 0.
                            time = Math.Max(0, startTime - PlayingPreset.PlayingClip.StartTime + time.Value);
                        }

                        Seek(PlayingPreset, time.Value, true);
                        if (playing) Play();
                    }
                });
            });
        }

        #endregion

        #region Handle Shortcut Callback
        private void OnTimecodeUpdateRequested(object sender, ShortcutEventArgs e)
        {
            // Resends the timecode at the playing preset's current time on request.
            _nle_server.SendTimecodeUpdate(PlayingPreset.CurrentTime);
        }

        private void AddToPlaylistUpdatedHandler(object sender, ShortcutEventArgs e)
        {
            //We don't accept clips without filenames. Ignored
            if (!e.HasValue("filename") || !(e.GetValue("filename") is string))
                return;

            // Progress update for a recording file, matched against clip paths without regard to
            // case. It marks the path as currently recording and drops any InfoReader for it.
            // Every matching clip's duration is set from "timecode". The clip with the given chop
            // index gets its in and out points, and its duration is raised when the out point
            // exceeds it.
            var path = (string)e.GetValue("filename");

            AddCurrentlyRecordingItem(path);

            foreach (var preset in Presets)
            {
                var items = preset.Clips.Where(x => String.Compare(x.Path, path, true) == 0).ToArray();

                if (e.HasValue("timecode") && e.GetValue("timecode") is double)
                {
                    var duration = (double)e.GetValue("timecode");
                    foreach (var item in items)
                        item.Duration = duration;
                }

                if (e.HasValue("chop_index") && e.GetValue("chop_index") is int)
                {
                    var chopIndex = (int)e.GetValue("chop_index");
                    var item = items.FirstOrDefault(x => x.ChopIndex == chopIndex);

                    if (item != null)
                    {
                        if (e.HasValue("in") && e.GetValue("in") is double)
                            item.ClipIn = (double)e.GetValue("in");

                        if (e.HasValue("out") && e.GetValue("out") is double)
                        {
                            var duration = (double)e.GetValue("out");

                            if (item.Duration < duration)
                                item.Duration = duration;

                            item.ClipOut = duration;
                        }
                    }
                }
            }
        }

        private void AddToPlaylistFinishedHandler(object sender, ShortcutEventArgs e)
        {
            // A finished recording clears the recording flags for that path in every preset.
            var path = e.HasValue("filename") ? e.GetValue("filename") as string : null;

            if (string.IsNullOrEmpty(path))
                return;

            ClearRecordingItems(path);
        }

        /// <summary>
        /// Applies a generated thumbnail to the clip in the current preset whose path matches
        /// exactly and whose chop index matches; other presets are not searched.
        /// </summary>
        private void SetClipThumbnail(object sender, ShortcutEventArgs e)
        {
            if (CurrentPreset == null)
                return;

            if (!e.HasValue("record_filename") || !e.HasValue("thumbnail_filename") ||
                 !e.HasValue("chop_index"))
                return;

            var path = e.GetValue("record_filename") as string;
            var thumbnail = e.GetValue("thumbnail_filename") as string;
            var chopIndex = (int)e.GetValue("chop_index");

            var clip = CurrentPreset.Clips.FirstOrDefault(x => x.Path == path && x.ChopIndex == chopIndex);

            if (clip != null)
                clip.SetThumbnail(thumbnail, true);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Copies a .cgxml or .cgxml2 title into the preset directory under a timestamp name and
        /// returns the new path. Any other path, a missing file or an empty preset directory
        /// returns path unchanged. showDialog runs before copying.
        /// </summary>
        public static string CopyTitleToSession(PresetModel preset, string path, Action showDialog = null)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            var extension = path.GetFileExtension();
            if (String.Compare(extension, ".cgxml", true) != 0 && String.Compare(extension, ".cgxml2", true) != 0)
                return path;

            if (!File.Exists(path))
                return path;

            if (showDialog != null)
                showDialog();

            var dir = preset.Directory;

            if (!string.IsNullOrEmpty(dir))
            {
                // The name is yyMMddhhmm.cgxml2, with hh the 12-hour clock. If that file exists,
                // -0002, -0003 and so on are appended, four digits padded with zeros, until a free
                // name is found.
                string newPath = dir + "\\" + DateTime.Now.ToString("yyMMddhhmm") + ".cgxml2";
                long extension_count = 1;
                while (File.Exists(newPath))
                {
                    extension_count++;
                    string stream_count = extension_count.ToString().PadLeft(4, '0');
                    newPath = dir + "\\" + DateTime.Now.ToString("yyMMddhhmm-") + stream_count + ".cgxml2";
                }

                Directory.CreateDirectory(dir);

                TitleEditor.CopyTitleToSession(path, newPath);

                return newPath;
            }

            return path;
        }

        /// <summary>
        /// Skips missing, ignored or transcoding clips, and otherwise requests a full reload.
        /// </summary>
        internal virtual void OnThumbnailChanged(ClipModel clip)
        {
            if (clip == null || clip.IgnoreThumbnailOnLoad || clip.IsTranscoding)
                return;
            OnThumbnailChanged(clip, true);
        }

        /// <summary>
        /// Posted to the UI dispatcher; the handler list is checked again there in case it emptied
        /// meanwhile.
        /// </summary>
        internal virtual void OnThumbnailChanged(ClipModel clip, bool reload)
        {
            if (clip == null || clip.IgnoreThumbnailOnLoad || clip.IsTranscoding)
                return;

            if (ThumbnailChanged != null)
            {
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    if (ThumbnailChanged != null)
                        ThumbnailChanged(this, new ClipThumbnailEventArgs { Clip = clip, NotReload = !reload });
                });
            }
        }

        #endregion

        #region RECORDING

        /// <summary>
        /// Returns true if the clip is the clip currently playing
        /// </summary>
        /// <param name="item">The clip to check if it is the playhead clip</param>
        /// <param name="duration">Its duration</param>
        /// <param name="forceUpdate">Forces the duration of the playing clip to be updated</param>
        /// <returns></returns>
        private bool UpdateRecordingPlayItemStatus(ClipModel item, double duration, bool forceUpdate)
        {
            if (ReferenceEquals(item, PlayingClip))
            {
                // The playing clip's duration is refreshed only when forced or at least 10 s after
                // the last ResetRecordUpdateTimer; the caller sets other clips' durations itself.
                if ((forceUpdate) ||
                     (UpdateRecordingItemsEnabled && ((DateTime.Now - _recordingFileLastUpdatedTime).TotalSeconds >= 10)))
                    PlayingClip.Duration = duration;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the currently recording flags of all clips with the given path
        /// </summary>
        /// <param name="path">The path of the currently recording clip</param>
        private void ClearRecordingItems(string path)
        {
            // Per preset, on the UI thread, recording flags are cleared on clips with this path,
            // zeroing the duration of those still invalid. Invalid clips are retried in the
            // background. The path then leaves the currently-recording list, and 200 ms later
            // clips still flagged as recording are reloaded and cleared if the path's reader is
            // gone or reports that recording ended.
            if (string.IsNullOrEmpty(path))
                return;

            foreach (var preset in Presets)
            {
                NetUtilities.InvokeIfNecessary(() =>
                {
                    var items = preset.Clips.Where(x => String.Compare(x.Path, path, true) == 0).ToArray();
                    foreach (var clip in items.Where(x => x.IsRecording).ToArray())
                    {
                        clip.IsRecording = false;

                        if (!clip.IsValid)
                            clip.Duration = 0;
                    }

                    var invalidItems = items.Where(x => !x.IsValid).ToArray();

                    if (invalidItems.Length > 0)
                    {
                        // Tries to open every invalid clip's file for reading up to 11 times,
                        // waiting 50 ms after a failure. Then their info is reloaded, the preset's
                        // playlist refreshed and their thumbnails reloaded, whether or not the
                        // files opened.
                        Task.Run(() =>
                        {
                            var fails = 0;
                            do
                            {
                                var successfull = true;

                                foreach (var clip in invalidItems)
                                {
                                    try
                                    {
                                        File.OpenRead(clip.Path).Close();
                                    }
                                    catch
                                    {
                                        successfull = false;
                                        Thread.Sleep(50);
                                        break;
                                    }
                                }


                                if (successfull)
                                    break;

                            } while (fails++ < 10);

                            foreach (var clip in invalidItems)
                                clip.InfoLoaded = false;

                            NetUtilities.InvokeIfNecessary(() =>
                                                           ClipInfoLoader.Instance.Add(invalidItems, () =>
                                                            NetUtilities.InvokeIfNecessary(() =>
                                                                                           preset.UpdatePlaylist(null, false))));

                            foreach (var clip in invalidItems)
                                OnThumbnailChanged(clip, true);

                        });
                    }
                });

                // Paths in the currently-recording list and the reader dictionary are lower-case,
                // so the name is lowered before lookups.
                path = path.ToLower();

                if (_currentlyRecordingPaths.Contains(path))
                    _currentlyRecordingPaths.Remove(path);

                Timer timer = null;
                timer = new Timer(delegate
                {
                    NetUtilities.BeginInvokeIfNecessary(() =>
                    {
                        // Selects every clip still flagged as recording in this preset, provided
                        // this path is no longer listed as recording and its reader is absent or
                        // reports recording finished.
                        var readers = preset.Clips.Where(item =>
                        {
                            return item.IsRecording && !_currentlyRecordingPaths.Contains(path) && ((!_infoReaders.ContainsKey(path)) || !_infoReaders[path].Value.CheckRecording());
                        }).ToArray();

                        ClipInfoLoader.Instance.Add(readers);

                        foreach (var reader in readers)
                        {
                            reader.IsRecording = false;
                            OnThumbnailChanged(reader, false);
                        }
                    });
                    timer.Dispose();
                }, null, 200, -1);
            }
        }

        /// <summary>
        /// Adds a path to the internal list which will remedy in seting invalid clips in playlists into valid clips that has the path.
        /// </summary>
        /// <param name="path">Path that is currently being recorded</param>
        private void AddCurrentlyRecordingItem(string path)
        {
            // Paths ending in .mov are not tracked here. Other paths join the lower-cased
            // recording list. Any InfoReader for the path has its clips' external-recording flag
            // cleared and is disposed, after which ProcessCheckForRecording marks clips from the
            // list instead of starting a reader.
            if (string.IsNullOrEmpty(path))
                return;

            path = path.ToLower();

            if (string.Compare(path.GetFileExtension(), ".mov", true) == 0)
                return;

            lock (_currentlyRecordingPaths)
            {
                if (!_currentlyRecordingPaths.Contains(path))
                    _currentlyRecordingPaths.Add(path);
            }

            ReferenceCounter<InfoReader> infoReaderRef = null;
            lock (_infoReaders)
            {
                if (_infoReaders.ContainsKey(path))
                {
                    infoReaderRef = _infoReaders[path];
                }
            }

            //Dispose after releavant item are free from the refrence counter
            //The InfoReader is report its UI on every tick until disposed
            //which is triggered by an invalidated clip
            if (infoReaderRef != null)
            {
                if (infoReaderRef.Holders != null)
                {
                    foreach (var holder in infoReaderRef.Holders.ToArray())
                    {
                        ((ClipModel)holder).IsExternalRecording = false;
                    }
                }
                infoReaderRef.Dispose();
            }
        }

        /// <summary>
        /// Chooses how a clip on a possibly growing file is tracked. Files that can't play while
        /// recording are flagged recording and invalid while still written, and nothing more.
        /// Listed recording paths flag the clip and reload its info. Otherwise one InfoReader per
        /// path is shared: an existing one is reused, and a new one is kept only while the file is
        /// recording. The clip then becomes a holder, updated on each reader tick.
        /// </summary>
        private void ProcessCheckForRecording(ClipModel item, string path)
        {
            using (var recordingFileInfo = new RecordingFileInfo(path))
            {
                if (!recordingFileInfo.CanPlayWhileRecording())
                {
                    var recording = recordingFileInfo.IsRecording();

                    item.IsRecording = recording;

                    if (recording)
                    {
                        item.IsValid = false;
                        OnThumbnailChanged(item);
                    }
                    return;
                }
            }

            if (_currentlyRecordingPaths.Contains(path))
            {
                if (!item.IsRecording)
                {
                    item.IsRecording = true;
                    ClipInfoLoader.Instance.Add(item);
                    OnThumbnailChanged(item);
                }
                return;
            }

            ReferenceCounter<InfoReader> infoReaderRef = null;
            if (_infoReaders.ContainsKey(path))
            {
                infoReaderRef = _infoReaders[path];
            }
            else
            {
                var infoReader = new InfoReader(this, path);

                infoReader.Update();

                if (infoReader.IsRecording)
                {
                    // The handler reads infoReaderRef, which is assigned just below, before SetRC
                    // starts the only timer that can end the reader; Done removes the dictionary
                    // entry.
                    infoReader.Done += (c, d) =>
                    {
                        infoReaderRef.Dispose();
                        _infoReaders.Remove(path);
                    };

                    // The implicit conversion wraps the reader in a new ReferenceCounter, which
                    // SetRC hands back to the reader.
                    infoReaderRef = infoReader;
                    infoReader.SetRC(infoReaderRef);
                    _infoReaders.Add(path, infoReaderRef);
                }
                else
                {
                    infoReader.Dispose();
                }
            }

            if (infoReaderRef != null)
            {
                item.IsRecording = infoReaderRef.Value.IsRecording;
                item.IsExternalRecording = true;
                infoReaderRef.Add(item);
            }
        }


        /// <summary>
        /// Clips that are transcoding, have no path or are already flagged as recording are
        /// skipped. UNC paths are checked on a thread-pool task, local paths inline.
        /// </summary>
        private void CheckForRecording(ClipModel item)
        {
            if (item.IsTranscoding)
                return;

            if (string.IsNullOrEmpty(item.Path))
                return;

            var path = item.Path.ToLower();

            if (!item.IsRecording)
            {
                if (IoPathUtilities.PathIsUNC(path))
                {
                    Task.Run(() => ProcessCheckForRecording(item, path));
                }
                else
                {
                    ProcessCheckForRecording(item, path);
                }
            }
        }

        /// <summary>
        /// Removing the last holder disposes the shared reader, which raises Done and removes it
        /// from the dictionary.
        /// </summary>
        private void RemoveRecordCheck(ClipModel item)
        {
            if (string.IsNullOrEmpty(item.Path))
                return;

            var path = item.Path.ToLower();

            if (!_infoReaders.ContainsKey(path))
                return;

            _infoReaders[path].Remove(item);
        }

        /// <summary>
        /// Disposes every reader; Clear empties whatever entries their Done handlers left.
        /// </summary>
        private void ResetRecordCheck()
        {
            foreach (var infoReader in _infoReaders.Values.ToArray())
                infoReader.Dispose();

            _infoReaders.Clear();
        }


        /// <summary>
        /// Maps preset collection changes to recording tracking: added clips are checked, removed
        /// clips released, replacements do both, and a reset drops all readers. Move does nothing.
        /// </summary>
        internal void UpdateRecordingItems(PresetModel preset, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (ClipModel item in e.NewItems)
                            CheckForRecording(item);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (ClipModel item in e.OldItems)
                            RemoveRecordCheck(item);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.NewItems != null)
                        foreach (ClipModel item in e.NewItems)
                            CheckForRecording(item);
                    if (e.OldItems != null)
                        foreach (ClipModel item in e.OldItems)
                            RemoveRecordCheck(item);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetRecordCheck();
                    break;
            }
        }

        /// <summary>
        /// Selecting a recording clip forces an immediate reader refresh, so its duration and flags
        /// update without waiting for the next tick.
        /// </summary>
        internal void UpdateSelectedClip(PresetModel preset)
        {
            if (preset == null)
                return;

            var selectedClip = preset.SelectedClip;

            if (selectedClip != null && selectedClip.IsRecording && !string.IsNullOrEmpty(selectedClip.Path))
            {
                var path = selectedClip.Path.ToLower();

                if (_infoReaders.ContainsKey(path))
                {
                    _infoReaders[path].Value.UpdateUI(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Lower-cased paths reported through add_to_playlist_updated as still being recorded.
        /// </summary>
        private ThreadSafeList<string> _currentlyRecordingPaths = new ThreadSafeList<string>();

        /// <summary>
        /// Resends the list only when clip info has loaded or the preset is empty, since
        /// NLESendList leaves out clips whose info has not loaded.
        /// </summary>
        protected void OnPlayingPresetChanged()
        {
            if (PlayingPreset != null && PlayingPreset.Clips != null)
            {
                if (PlayingPreset.ClipsInfoLoaded || PlayingPreset.Clips.Count < 1)
                    UpdatePlaylist(PlayingPreset);
            }

            if (PlayinPresetChanged != null)
                PlayinPresetChanged(this, new EventArgs());
        }

        /// <summary>
        /// True while an update is scheduled; further calls in that window are absorbed.
        /// </summary>
        bool _waiting_to_update_playlist_xml = false;
        
        /// <summary>
        /// Coalesces playlist XML updates: the first call schedules a send 10 ms later, and the XML
        /// is built from the state at send time. Nothing is sent while the preset is loading, the
        /// owner is changing, or there is no timecode server or prefix.
        /// </summary>
        internal void UpdatePlaylistXml()
        {
            var preset = (PlayingPreset ?? CurrentPreset);

            if (preset == null || preset.Loading || Owner.Changing || TimecodeServer == null || string.IsNullOrEmpty(ShortcutsPrefix))
                return;

            if (!_waiting_to_update_playlist_xml)
            {
                _waiting_to_update_playlist_xml = true;

                Task.Delay(10).ContinueWith(_ =>
                {
                    _waiting_to_update_playlist_xml = false;

                    var xml = GetListXml();
                    TimecodeServer.UpdatePlaylistXml(xml);
                });
            }
        }

        /// <summary>
        /// Read once per process; the setting must be exactly "true", case-sensitive.
        /// </summary>
        public static bool EnableRunLog { get; } = String.Compare(FrameWork.Versions.CLR.Access.Setting("/features/ddr_run_log"), "true") == 0;

        /// <summary>
        /// We assume that you already compared clip is valid clip and event rose is valid event
        /// </summary>
        /// <param name="clip"></param>
        internal void LogDdr(ClipModel clip)
        {
            // If log is not enabled
            // or clip was not selected
            // or clip was not play on program
            // or clip was selected after DDR was not onprogram
            // or clip was selected after DDR was offprogram.
            if ((clip == null) ||
                (!EnableRunLog) ||
                (clip._timeSelectedStarted == null) ||
                (_onProgramStartTime == null) ||
                (_onProgramEndTime != null && clip._timePlayingStarted > _onProgramEndTime))
                return;

            // The selected interval is clipped to the on-program interval and the playing interval
            // to the selected one, with open ends taken as now. Example: program on at 0 s and off
            // at 300 s, clip selected from -20 s to 100 s, playing from 50 s still open: the log
            // shows 0 to 100 s with Duration 50000 ms.
            var tOnProgramStartTime = _onProgramStartTime.Value;
            var tOnProgramEndTime = _onProgramEndTime ?? DateTime.Now;

            var tSelectedTimeStart = clip._timeSelectedStarted.Value;
            var tSelectedTimeEnd = clip._timeSelectedEnded ?? DateTime.Now;

            //Validade if clip was selected before DDR on Program state
            if (tSelectedTimeStart < tOnProgramStartTime)
            {
                tSelectedTimeStart = tOnProgramStartTime;
            }

            //Validade if clip was selected after DDR on Program state
            if (tSelectedTimeEnd > tOnProgramEndTime)
            {
                tSelectedTimeEnd = tOnProgramEndTime;
            }

            //Invalid time
            if (tSelectedTimeEnd <= tSelectedTimeStart)
                return;

            var tPlayingTimeStart = clip._timePlayingStarted;
            // A clip that never started playing keeps both playing ends null, which yields a play
            // duration of 0.
            var tPlayingTimeEnd = clip._timePlayingEnded ?? ((tPlayingTimeStart == null) ? (DateTime?)null : DateTime.Now);

            //Validade if clip was playing when not on program
            if (tPlayingTimeStart < tSelectedTimeStart)
            {
                tPlayingTimeStart = tSelectedTimeStart;
            }

            //Validade if clip was playing when not on program
            if (tPlayingTimeEnd > tSelectedTimeEnd)
            {
                tPlayingTimeEnd = tSelectedTimeEnd;
            }

            //May not have played
            if (tPlayingTimeStart > tPlayingTimeEnd)
            {
                tPlayingTimeEnd = tPlayingTimeStart;
            }

            try
            {
                double tPlayDuration = (tPlayingTimeStart == null || tPlayingTimeEnd == null) ? 0 : (tPlayingTimeEnd.Value - tPlayingTimeStart.Value).TotalMilliseconds;
                string tFileNameNoExt = string.IsNullOrEmpty(clip.Alias) ? Path.GetFileNameWithoutExtension(clip.Path) : clip.Alias;

                // Prefix right-aligned in 5 characters, name (alias, or file name without
                // extension) left-aligned in 12, times as HH:mm:ss.fff.
                string tLogItem = string.Format("{0,5}|{1,-12}|Started: {2:HH:mm:ss.fff}|Finished: {3:HH:mm:ss.fff}|Duration: {4} ms", ShortcutsPrefix, tFileNameNoExt, tSelectedTimeStart, tSelectedTimeEnd, tPlayDuration);

                //LOG will contain at least 1000 ms if was played during selected period. Clip with less than 1000 ms will not be saved if clip was only selected with no play.
                if (tPlayDuration > 0 || (tSelectedTimeEnd - tSelectedTimeStart).TotalSeconds > 1)
                {
                    if (DdrRunLog != null)
                    {
                        DdrRunLog.WriteLineToLog(tLogItem);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure writes a fixed notice line instead of the entry.
                if (DdrRunLog != null)
                {
                    DdrRunLog.WriteLineToLog("Minor: DDR Logging Failed due to unknown exception.");
                }
            }
        }

        /// <summary>
        /// Gets XML of the whole playlist
        /// </summary>
        /// <returns></returns>
        private XElement GetListXml()
        {
            // Builds playlist_update around an element named after the prefix. It holds the
            // playing preset's playlist (contains_playhead true, current_clip index or -1) and, if
            // a different preset is being edited, a second playlist for it (contains_playhead
            // false, is_selected true). Custom column names are attached when a column Id matches
            // the prefix. An exception keeps whatever was added before it.
            if (string.IsNullOrEmpty(ShortcutsPrefix))
                return null;

            bool current = ReferenceEquals(PlayingPreset, CurrentPreset);

            var xDdr = new XElement(ShortcutsPrefix);

            var column = ColumnList.GetColumnList().Where(c => string.Equals(c.Id, ShortcutsPrefix, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (column != null)
            {
                xDdr.SetAttributeValue("custom_short_name", column.CustomShortName);
                xDdr.SetAttributeValue("custom_long_name", column.CustomLongName);
            }

            try
            {
                if (PlayingPreset != null)
                {
                    var xPlaylist = new XElement("playlist",
                                                 new XAttribute("contains_playhead", true),
                                                 new XAttribute("is_selected", current),
                                                 new XAttribute("preset_index", Presets.IndexOf(PlayingPreset)),

                                                 new XAttribute("current_clip",
                                                                PlayingClip == null ? -1 : PlayingPreset.Clips.IndexOf(PlayingClip)),
                                                 PlayingPreset.Clips.Select(x => x.GetStatusXml()));


                    xDdr.Add(xPlaylist);
                }

                if (!current)
                {
                    if ((CurrentPreset ?? PlayingPreset) != null)
                    {
                        var xPlaylist = new XElement("playlist",
                                                     new XAttribute("contains_playhead", false),
                                                    new XAttribute("preset_index", SelectedPresetIndex),
                                                     new XAttribute("is_selected", true), (CurrentPreset ?? PlayingPreset).Clips.Select(x => x.GetStatusXml()));

                        xDdr.Add(xPlaylist);
                    }
                }
            }
            catch (Exception)
            {
            }

            return new XElement("playlist_update", xDdr);
        }
        /// <summary>
        /// Sends shortcut states for the playing preset: all groups when property is null,
        /// otherwise only the named group. Calls naming any other preset are ignored. The Stop/Play
        /// group sends play and its inverse, stop.
        /// </summary>
        internal void UpdateCSStates(PresetModel preset = null, string property = null)
        {
            if (string.IsNullOrEmpty(ShortcutsPrefix) || (preset != null && preset != PlayingPreset))
                return;

            preset = PlayingPreset;

            if (preset == null)
                return;
            
            if (string.IsNullOrEmpty(property) || property == "AutoPlayEnabled")
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_autoplay_mode_toggle", preset.AutoPlayEnabled);
            }

            if (string.IsNullOrEmpty(property) || property == "LoopEnabled")
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_loop_mode_toggle", preset.LoopEnabled);
            }
            if (string.IsNullOrEmpty(property) || property == "SingleClipEnabled")
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_single_mode_toggle", preset.SingleClipEnabled);
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_playlist_mode_toggle", !preset.SingleClipEnabled);
            }
            if (string.IsNullOrEmpty(property) || property == "Stop/Play")
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_play", IsPlaying);
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetAndSendState(ShortcutsPrefix + "_stop", !IsPlaying);
            }
        }

        /// <summary>
        /// Writes one "preset" element per preset, in order, plus the selected index.
        /// </summary>
        public override bool GetXML(XElement elm)
        {
            if (elm == null)
                return false;

            elm.Add(Presets.Select(x =>
            {
                var xPreset = new XElement("preset");
                x.GetXML(xPreset);
                return xPreset;
            }));

            elm.Add(new XAttribute("selected_preset", SelectedPresetIndex));

            return true;
        }

        /// <summary>
        /// Reuses existing presets in order, appends new ones and removes extras. Example: 3
        /// presets and 2 elements update the first two and remove the third. Change tracking is
        /// suppressed throughout, so loading does not mark the model changed. selected_preset
        /// applies only when in range.
        /// </summary>
        public override void SetXML(XElement elm)
        {
            if (elm == null)
                return;

            SuppressChanges();
            try
            {
                int count = 0;
                int oldCount = Presets.Count;
                int total = 0;

                foreach (var xPreset in elm.Elements("preset"))
                {
                    total++;
                    if (count < oldCount)
                        Presets[count++].SetXML(xPreset);
                    else
                    {
                        var preset = new PresetModel(Owner, this);
                        preset.SetXML(xPreset);
                        Presets.Add(preset);
                    }
                }

                while (Presets.Count > total) 
                    Presets.RemoveAt(total);

                if (elm.Attribute("selected_preset") != null)
                {
                    var newSelectionIndex = (int)elm.Attribute("selected_preset");
                    if (newSelectionIndex >= 0 && newSelectionIndex < Presets.Count)
                    {
                        SelectedPresetIndex = newSelectionIndex;
                    }
                }
            }
            finally
            {
                UnsuppressChanges();
            }
        }

        #region Change broadcast

        /// <summary>
        /// Dirty flag set by Changed; GetChanges returns XML once per change and clears it.
        /// </summary>
        private bool _changed;
        private object _change_lock = new object();
        /// <summary>
        /// Nesting count from SuppressChanges; while above 0, Changed ignores edits.
        /// UnsuppressChanges never takes it below 0.
        /// </summary>
        private int _suppress_changes;

        protected override void Changed()
        {
            lock (_change_lock)
            {
                if (_suppress_changes > 0)
                    return;
                _changed = true;
            }
        }

        public bool GetChanges(XElement elm)
        {
            lock (_change_lock)
            {
                if (!_changed)
                    return false;
                _changed = false;
                return GetXML(elm);
            }
        }

        public void SuppressChanges()
        {
            lock (_change_lock)
            {
                _suppress_changes++;
            }
        }

        public void UnsuppressChanges()
        {
            lock (_change_lock)
            {
                _suppress_changes = Math.Max(0, _suppress_changes - 1);
            }
        }

        #endregion

        //
        // CURRENT STATE FOR SERVER - HANDLE 
        //

        #region HandUpDisplay Server

        private class NLEServer : CommunicationsServerInterface
        {
            #region Fields

            /// <summary>
            /// Receives player status, from the message server or from HlcUpdateNLE, queues it, and
            /// applies it to the model on the UI thread; it also sends timecode and datalink
            /// updates and refreshes playing titles. m_server is created only when nle_server is
            /// true, with this object as its handler.
            /// </summary>
            private Server m_server;

            private DDRModel _model;
            /// <summary>
            /// The clip the player last reported; used for change detection, OnOutput flags and
            /// timecode updates.
            /// </summary>
            private ClipModel _lastPlayingClip;
            /// <summary>
            /// Macro bookkeeping: _startEventFired marks that an on event fired; _endEventClip is
            /// the clip still owed an off event.
            /// </summary>
            private bool _startEventFired;
            private ClipModel _endEventClip;
            /// <summary>
            /// Id of the clip that was playing at the last seek or skip; leaving that clip drops
            /// its pending off event.
            /// </summary>
            private int? _skipEndMacroTriggerClipId;
            private bool _playing;

            /// <summary>
            /// Pending status messages, consumed in order by the worker thread; _queueEvent wakes
            /// it when an item arrives.
            /// </summary>
            private List<XElement> _processXml = new List<XElement>();
            private AutoResetEvent _queueEvent = new AutoResetEvent(false);

            const int MAX_QUEUE_SIZE = 10;
            Thread _processXmlThread;
            bool _exited = false;

            /// <summary>
            /// Last speed_num value seen in any message.
            /// </summary>
            string _last_speed_num;
            /// <summary>
            /// Last file_id seen; a different id releases the head-change waiters.
            /// </summary>
            int _lastPlayheadId = -1;

            private Timer _updateTitleTimer;
            /// <summary>
            /// A boxed integer used only as the lock object for the title timer fields.
            /// </summary>
            private object _titleTimerLock = 1;
            private List<string> _titleKeys;
            private bool _titleHasUpdated;

            #endregion

            public NLEServer(DDRModel model, bool nle_server)
            {
                _model = model;

                if (nle_server)
                {
                    // The registration name comes from the DDR index, e.g. index 0 gives
                    // "UI|preview|0:command".
                    m_server = new Server(string.Format(_nle_global_response_name, _model.DDRIndex), this);
                }


                // A datalink change whose key matches one used by the playing title, ignoring
                // case, marks it for refresh on the next timer tick.
                DataLinkStateData.GetDataLinkStateData()
                                 .AttachToDataLinkAllKeysChange((sender, e) =>
                {
                    lock (_titleTimerLock)
                    {
                        if (_titleKeys == null || _titleKeys.Count < 1)
                            return;

                        if (_titleKeys.Any(key => string.Compare(e.Key, key, true) == 0))
                            _titleHasUpdated = true;
                    }
                });

                // Application shutdown sets _exited and wakes the worker so its loop ends.
                System.Windows.Application.Current.Dispatcher.ShutdownFinished += (c, d) =>
                {
                    _exited = true;
                    _queueEvent.Set();
                };

                _processXmlThread = new Thread(ProcessThread);
                _processXmlThread.Priority = ThreadPriority.BelowNormal;
                _processXmlThread.Start();
            }

            /// <summary>
            /// Queues an "exit" element behind pending messages, wakes the worker and waits for it
            /// to drain the queue and stop.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                lock (_processXml)
                {
                    _processXml.Add(new XElement("exit"));
                }
                _queueEvent.Set();
                _processXmlThread.Join();
                base.Dispose(disposing);
            }

            public void UpdateTitleKeys()
            {
                // Re-reads the datalink keys of the playing title clip; other clips are ignored.
                if (_model.PlayingPreset.PlayingClip == null || !_model.PlayingPreset.PlayingClip.IsTitle)
                    return;

                lock (_titleTimerLock)
                {
                    _titleKeys = RetrieveTitleKeys(_model.PlayingPreset.PlayingClip.Path);
                }
            }

            private void FireMacroEvent(ClipModel clip, bool end)
            {
                if (end)
                {
                    clip.TriggerMacroOffEvent();
                }
                else
                {
                    clip.TriggerMacroOnEvent();
                }
            }

            //
            // Shared Queueing System For Head Up Display XML
            //




            #region ProcessXml
            public override void ProcessXml(Xml p_msg)
            {
                // Parses the incoming message text and hands it to the coalescing queue.
                var xml = XElement.Parse(p_msg.GetDataString());

                ProcessXml(xml);
            }

            /// <summary>
            /// Takes the oldest message each pass and waits on the event when the queue is empty.
            /// Exceptions are logged and the loop continues; an "exit" element ends it. The thread
            /// runs under en-US culture.
            /// </summary>
            private void ProcessThread()
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

                while (!_exited)
                {
                    try
                    {
                        XElement stuff = null;
                        lock (_processXml)
                        {
                            if (_processXml.Count > 0)
                            {
                                stuff = _processXml[0];
                                _processXml.RemoveAt(0);
                            }
                        }

                        // sleep a bit
                        if (stuff == null)
                        {
                            _queueEvent.WaitOne();
                            continue;
                        }

                        if (stuff.Name == "exit")
                            break;

                        ReallyProcessXml(stuff);
                    }
                    catch (OperationCanceledException)
                    {
                        //This is the standard way of cancelling a thread.
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.LogException(ex);
                    }
                }
            }

            public void ReallyProcessXml(XElement xml)
            {
                // All work is posted to the UI thread, so the worker only hands messages over.
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    if (_model.PlayingPreset == null)
                        return;

                    ClipModel newClip = null;
                    bool wasPaused = true;

                    var lastClip = _lastPlayingClip;

                    AutoResetEvent[] m_headEvents;
                    // Waiters are taken and the list emptied on every message; they are set only
                    // if this message carries a new file_id.
                    lock (_model.m_headEventLock)
                    {
                        m_headEvents = _model.m_headEvents.ToArray();

                        _model.m_headEvents.Clear();
                    }

                    if (xml.Attribute("file_id") != null)
                    {
                        int fileId = (int) xml.Attribute("file_id");

                        if (_lastPlayheadId != fileId)
                        {
                            foreach (var item in m_headEvents)
                            {
                                item.Set();
                            }
                        }

                        _lastPlayheadId = fileId;

                        // The ids 99999999, which the black list uses, and 99999998 leave newClip
                        // null.
                        if (fileId != 99999999 && fileId != 99999998)
                        {
                            newClip = _model.PlayingPreset.PlayingClip;

                            //we may look for previous playing clip somewhere in the list
                            if (newClip == null || !newClip.UsedIds.Any(x => x == fileId))
                                newClip = _model.PlayingPreset.Clips.FirstOrDefault(clip => clip.Id == fileId);

                            _model.PlayingPreset.PlayingClip = newClip;
                            if (newClip != null)
                            {
                                wasPaused = newClip.IsPaused;
                                // A missing speed_num, or one that is 0, marks the clip paused.
                                newClip.IsPaused = xml.Attribute("speed_num") == null ||
                                                   FixedConvert.ToDouble(xml.Attribute("speed_num").Value) == 0;
                            }
                        }
                    }

                    // Clip change: the old clip is marked stopped, the pending request is
                    // fulfilled, datalink and playlist XML are refreshed, the run log is written
                    // and any single-mode skip is completed.
                    if (!ReferenceEquals(lastClip, newClip))
                    {
                        _model.IsAutoPlaying = false;

                        if (lastClip != null)
                        {
                            var lastClipPaused = lastClip.IsPaused;
                            lastClip.IsPlaying = false;
                            lastClip.IsPaused = true;

                            // The old clip gets its off macro only if it was playing within 0.2 s
                            // of its out point. CurrentTime still holds that clip's last time
                            // here, because it is updated further down.
                            if (!lastClipPaused && _model.PlayingPreset.CurrentTime > (lastClip.SafeClipOut - 0.2f))
                            {
                                FireMacroEvent(lastClip, true);
                                _startEventFired = false;
                                _endEventClip = null;
                            }
                        }

                        if (_model.PlayingPreset != null && ReferenceEquals(_model.PlayingPreset.RequestedPlayingClip, newClip))
                        {
                            _model.PlayingPreset.RequestedPlayingClip = null;
                        }

                        UpdateDataLink_CurrentlyPlaying();

                        _model.AutoPlayOutActivated = false;
                        _model.OnPlayingClipChanging();
                        _model.UpdatePlaylistXml();

                        #region LOG DDR
                        //Logging DDR
                        _model.LogDdr(lastClip);

                        #endregion

                        // The skip target arrived, so the normal single-clip list is sent for it
                        // and the skip state cleared.
                        if (_model.SupportsTransiton)
                            if (_model.SkippingInSingleModeClip != null && ReferenceEquals(_model.SkippingInSingleModeClip, newClip))
                            {
                                _model.SkippingInSingleMode = null;
                                _model.NLESendList(_model.PlayingPreset, _model.SkippingInSingleModeClip);
                                _model.SkippingInSingleModeClip = null;
                            }
                    }

                    // Starts a 250 ms timer while a title clip plays outside Show On. Each tick
                    // re-arms it. If datalink values used by the title changed, NLEPause is sent
                    // for a paused title; it passes cancel_timer false, so the timer survives. The
                    // tick disposes the timer once no title is playing or Show On is active.
                    lock (_titleTimerLock)
                        if (_updateTitleTimer == null && _model.PlayingPreset.PlayingClip != null && _model.PlayingPreset.PlayingClip.IsTitle && !_model.AutoPlayInActivated)
                        {
                            //Start title tigger
                            _titleKeys = RetrieveTitleKeys(_model.PlayingPreset.PlayingClip.Path);

                            if (_titleKeys == null)
                            {
                                CancelTitleTimer();
                            }
                            else
                            _updateTitleTimer = new Timer(c =>
                                                          {
                                                              // The timer is parked during the tick, so ticks
                                                              // never overlap; finally re-arms it 250 ms later
                                                              // unless it was disposed.
                                                              if (_updateTitleTimer != null)
                                                                  _updateTitleTimer.Change(-1, -1);

                                                              try
                                                              {
                                                                  NetUtilities.BeginInvokeIfNecessary(() =>
                                                                                                      {
                                                                                                          if (_model.PlayingPreset == null ||
                                                                                                              _model.PlayingPreset.PlayingClip == null ||
                                                                                                              !_model.PlayingPreset.PlayingClip.IsTitle ||
                                                                                                              _model.AutoPlayInActivated)
                                                                                                          {
                                                                                                              lock (_titleTimerLock)
                                                                                                              {
                                                                                                                  if (_updateTitleTimer != null)
                                                                                                                  {
                                                                                                                      _updateTitleTimer.Dispose();
                                                                                                                      _updateTitleTimer = null;
                                                                                                                      _titleKeys.Clear();
                                                                                                                      _titleKeys = null;
                                                                                                                  }
                                                                                                              }

                                                                                                              return;
                                                                                                          }

                                                                                                          bool hasUpdates;


                                                                                                          lock (_titleTimerLock)
                                                                                                          {
                                                                                                              hasUpdates = _titleHasUpdated;
                                                                                                              _titleHasUpdated = false;
                                                                                                          }

                                                                                                          if (hasUpdates &&
                                                                                                              _model.PlayingPreset != null &&
                                                                                                              _model.PlayingPreset.PlayingClip != null &&
                                                                                                              _model.PlayingPreset.PlayingClip.IsPaused &&
                                                                                                              !_model.AutoPlayInActivated)
                                                                                                              _model.NLEPause();
                                                                                                      });
                                                              }
                                                              finally
                                                              {
                                                                  lock (_titleTimerLock)
                                                                  {
                                                                      if (_updateTitleTimer != null)
                                                                          _updateTitleTimer.Change(250, -1);
                                                                  }
                                                              }

                                                          }, null, 250, -1);
                        }

                    // OnOutput moves from the previously reported clip to the new one.
                    if (!ReferenceEquals(_lastPlayingClip, newClip) && _lastPlayingClip != null)
                    {
                        _lastPlayingClip.OnOutput = false;
                    }

                    _lastPlayingClip = newClip;

                    if (newClip != null)
                    {
                        newClip.OnOutput = true;
                    }

                    var currentTime = 0.0;

                    // An empty preset zeroes all times.
                    if (_model.PlayingPreset.Clips.Count < 1)
                    {
                        _model.PlayingPreset.CurrentTime = _model.PlayingPreset.CurrentEmbeddedTime = _model.PlayingPreset.ProjectTime = _model.PlayingPreset.ProjectDuration = 0;
                    }
                    else
                    {
                        // Times arrive divided by 10,000,000 here: project_time 25000000 gives
                        // 2.5. CurrentTime is file_tc minus the clip's embedded StartTime, so it
                        // is relative to the clip file.
                        _model.PlayingPreset.ProjectDuration = xml.Attribute("project_len") == null
                                                                   ? 0
                                                                   : FixedConvert.ToDouble(xml.Attribute("project_len").Value) / 10000000;
                        _model.PlayingPreset.ProjectTime = xml.Attribute("project_time") == null
                                                               ? 0
                                                               : FixedConvert.ToDouble(xml.Attribute("project_time").Value) / 10000000;

                        currentTime = xml.Attribute("file_tc") == null
                            ? _model.PlayingPreset.CurrentTime
                            : FixedConvert.ToDouble(xml.Attribute("file_tc").Value) / 10000000 -
                            ((newClip != null) ? newClip.StartTime : 0);

                        _model.PlayingPreset.CurrentEmbeddedTime = xml.Attribute("file_tc") == null
                            ? _model.PlayingPreset.CurrentEmbeddedTime
                            : FixedConvert.ToDouble(xml.Attribute("file_tc").Value) / 10000000;

                        // Leaving the clip that was sought or skipped drops its pending off event.
                        if (!ReferenceEquals(newClip, lastClip) && _skipEndMacroTriggerClipId != null && lastClip != null &&
                             _skipEndMacroTriggerClipId.Value == lastClip.Id)
                        {
                            _endEventClip = null;
                        }

                        // The skip marker lasts only while the same clip keeps moving forward; a
                        // clip change, or a time at or behind the previous one, clears it.
                        if (!ReferenceEquals(newClip, lastClip) || currentTime <= _model.PlayingPreset.CurrentTime)
                            _skipEndMacroTriggerClipId = null;

                        // A time that rounds to ClipIn snaps to it: 10.004 with ClipIn 10 stores
                        // 10.
                        if (newClip != null && Math.Round(currentTime, 2) == newClip.ClipIn)
                            _model.PlayingPreset.CurrentTime = Math.Round(currentTime, 2);
                        else
                            _model.PlayingPreset.CurrentTime = currentTime;

                        // Macro rules. A stop within 0.5 s of the out point fires the off event. A
                        // start within 0.1 s after ClipIn fires the on event. Playing 0.5 s past
                        // ClipIn of a clip other than the pending end clip fires that earlier
                        // clip's off event.
                        if ((newClip != null) && (!wasPaused) && (newClip.IsPaused) &&
                             (currentTime >= newClip.SafeClipOut - 0.5))
                        {
                            _startEventFired = false;
                            _endEventClip = null;
                            FireMacroEvent(newClip, true);
                        }
                        else if ((newClip != null) && (!newClip.IsPaused) && (wasPaused) && (currentTime < newClip.ClipIn + 0.1))
                        {
                            FireMacroEvent(newClip, false);
                            _startEventFired = true;
                        }
                        else if (_startEventFired && (_endEventClip != null) && (!ReferenceEquals(_endEventClip, newClip)) && (newClip != null) && (!newClip.IsPaused) &&
                                  currentTime >= newClip.ClipIn + 0.5)
                        {
                            _startEventFired = false;
                            var endPtr = _endEventClip;
                            _endEventClip = null;
                            FireMacroEvent(endPtr, true);
                        }
                    }

                    SendTimecodeUpdate(currentTime);

                    // The warning is on when the list has items, loop is off, and either single
                    // mode or the last item is playing.
                    _model.PlayingPreset.IsWarningOn = _model.PlayingPreset.Clips.Count > 0 && !_model.PlayingPreset.LoopEnabled && (_model.PlayingPreset.SingleClipEnabled || ReferenceEquals(newClip,  _model.PlayingPreset.Clips.Last()));

                    // The player just stopped: clears macro state, pauses the clip and decides how
                    // Show On or autoplay ends.
                    if (newClip != null && !wasPaused && xml.Attribute("speed_num") != null && ((double)xml.Attribute("speed_num")) == 0)
                    {
                        _startEventFired = false;
                        _endEventClip = null;
                        _skipEndMacroTriggerClipId = null;

                        newClip.IsPaused = true;

                        bool forceShowOffPGM = false;

                        //if is not us, and we are on switcher OnPGM

                        if (!_model.IsAutoPlaying && _model.AutoPlayInActivated && _model.AutoPlayOutActivated && _model.DDRSwitchedOffMainRequested != null)
                        {
                            //Event has to be fired, because we could be at same switcher row of current on pgm
                            _model.DDRSwitchedOffMainRequested(this, null);
                        }
                        else if (_model.PlayingPreset.AutoPlaySwitcherIndex == 0 ||
                            (!_model.AutoPlayInActivated && !_model.AutoPlayOutActivated))
                        {
                            forceShowOffPGM = true;
                        }

                        if (_model.PreviewingTransition)
                        {
                            _model.EndPreviewTransition();
                        }

                        if (forceShowOffPGM)
                        {
                            _model.SwitchOffAutoplay(false);
                        }
                    }
                    else if (newClip != null && _endEventClip == null)
                    {
                        _endEventClip = newClip;
                    }

                    bool playing = xml.Attribute("speed_num") != null && ((double)xml.Attribute("speed_num") != 0);

                    if (playing != _playing)
                    {
                        _playing = playing;
                        if (_model.PlayingPreset != null)
                        {
                            //When the speed changes only the play/stop shortcut is updated
                            _model.UpdateCSStates(_model.PlayingPreset, "Stop/Play");
                        }
                    }
                });
            }

            /// <summary>
            /// Coalesces heads_up_display messages. If the newest queued message has the same
            /// file_id and speed_num, this one replaces it, so a backlog keeps only the latest
            /// position per clip and play state. Messages with neither file_tc nor speed_num are
            /// dropped, and other element names are ignored. Example: queued A playing at t1, new A
            /// playing at t2 leaves only t2; new B keeps both.
            /// </summary>
            internal void ProcessXml(XElement xml)
            {
                string tHeadFrame = xml.Attribute("project_len")?.Value;
                string tNowFrame = xml.Attribute("project_time")?.Value;
                string fileId = xml.Attribute("file_id")?.Value;
                string tSpeed = xml.Attribute("speed_num")?.Value;
                string fileDur = xml.Attribute("file_tc")?.Value;

                if (tSpeed != null)
                {
                    _last_speed_num = tSpeed;
                }

                if (xml.Name == "heads_up_display")
                {
                    if (string.IsNullOrEmpty(fileDur) && string.IsNullOrEmpty(tSpeed))
                        return;

                    int notify_mode = 0; //0 : Ignore  -- 1 : Playstate -- 2 : new clip & playstate

                    lock (_processXml)
                    {
                        if (_processXml.Count > 0)
                        {
                            var lastXml = _processXml[_processXml.Count - 1];

                            string oheadFrame = lastXml.Attribute("project_len")?.Value;
                            string oNowFrame = lastXml.Attribute("project_time")?.Value;
                            string ofileId = lastXml.Attribute("file_id")?.Value;
                            string oSpeed = lastXml.Attribute("speed_num")?.Value;

                            //Do not notify if we the queue isnt processed yet
                            //that way we think the head will catch up

                            if (ofileId != fileId)
                                notify_mode = 2;

                            if (oSpeed != tSpeed)
                                notify_mode = 1;

                            if (notify_mode == 0)
                                _processXml.RemoveAt(_processXml.Count - 1);
                        }

                        _processXml.Add(xml);
                    }

                    _queueEvent.Set();
                }
            }
            #endregion

            /// <summary>
            /// Builds a DdrTcUpdate from the last reported clip and the playing preset, rounded to
            /// 6 decimals. Within 1 / max(10, frame rate) seconds of the in or out point, it is
            /// marked mandatory and small elapsed or remaining values snap to 0. Example: a 25 fps
            /// clip with ClipIn 0 at 0.03 s gives threshold 0.04, so elapsed shows 0.
            /// </summary>
            public void SendTimecodeUpdate(double currentTime)
            {
                if (_model.TimecodeServer == null)
                    return;

                var clip = _lastPlayingClip;

                var maxTimecodesPerSecond = 10.0;

                if (clip != null && clip.Framerate > maxTimecodesPerSecond)
                    maxTimecodesPerSecond = clip.Framerate;

                var updatedTime = new DdrTcUpdate
                {
                    DdrName = _model.ShortcutsPrefix,
                    ClipSecondsElapsed = clip == null ? 0 : Math.Round(currentTime - clip.ClipIn, 6),
                    ClipSecondsRemaining = clip == null ? 0 : Math.Round(clip.SafeClipOut - currentTime, 6),
                    ClipEmbeddedTimecode = _model.PlayingPreset == null ? 0 : _model.PlayingPreset.CurrentEmbeddedTime,
                    ClipIn = clip == null ? 0 : Math.Round(clip.ClipIn, 6),
                    ClipOut = clip == null ? 0 : Math.Round(clip.SafeClipOut, 6),
                    FileDurationInSeconds = clip == null ? 0 : Math.Round(clip.Duration, 6),
                    ClipFrameRate = (clip == null ? SwitcherProperties.Framerate : clip.Framerate),
                    PlaylistSecondsElapsed = _model.PlayingPreset == null ? 0 :
                        Math.Round(_model.PlayingPreset.ProjectTime, 6),
                    PlaylistSecondsRemaining = _model.PlayingPreset == null ? 0 :
                        Math.Round(_model.PlayingPreset.ProjectDuration - _model.PlayingPreset.ProjectTime, 6),
                    DdrIndex = _model.DDRIndex,
                    ClipIndex = _model.PlayingClip == null ? -1 : _model.PlayingPreset.Clips.IndexOf(_model.PlayingClip),
                    NumClips = _model.PlayingPreset == null ? 0 : _model.PlayingPreset.Clips.Count,
                    PresetIndex = _model.Presets.IndexOf(_model.PlayingPreset)
                };


                //Attempt to coerce near 0, near n
                if (((clip == null ? 0 : Math.Abs(currentTime - clip.ClipIn)) < (1.0 / maxTimecodesPerSecond)) || ((clip == null ? 0 : Math.Abs(currentTime - clip.SafeClipOut)) < (1.0 / maxTimecodesPerSecond)))
                {
                    updatedTime.IsMandatory = true;

                    if (updatedTime.ClipSecondsElapsed < (1.0 / maxTimecodesPerSecond))
                        updatedTime.ClipSecondsElapsed = 0;

                    if (updatedTime.ClipSecondsRemaining < (1.0 / maxTimecodesPerSecond))
                        updatedTime.ClipSecondsRemaining = 0;

                    if (updatedTime.PlaylistSecondsElapsed < (1.0 / maxTimecodesPerSecond))
                        updatedTime.PlaylistSecondsElapsed = 0;

                    if (updatedTime.PlaylistSecondsRemaining < (1.0 / maxTimecodesPerSecond))
                        updatedTime.PlaylistSecondsRemaining = 0;
                }

                if (_model.TimecodeServer != null)
                    _model.TimecodeServer.UpdateTimecode(updatedTime);
            }


            #region Shortcuts & DataLink Updating

            /// <summary>
            /// Set after the first datalink publish; InitializeDataLink does nothing afterwards.
            /// </summary>
            bool _dataLinkInitialized = false;

            public void InitializeDataLink()
            {
                if (!_dataLinkInitialized)
                {
                    UpdateDataLink_CurrentlyPlaying();
                }
            }

            /// <summary>
            /// Publishes "&lt;PREFIX&gt; Clip Alias" and "&lt;PREFIX&gt; Clip Comment" through the
            /// set_datalink shortcut, unlogged, with empty strings when no clip plays.
            /// </summary>
            public void UpdateDataLink_CurrentlyPlaying()
            {
                if (string.IsNullOrEmpty(_model.ShortcutPrefix) || _model == null || _model.PlayingPreset == null)
                    return;

                string clipCommentTxt = "";
                string aliasTxt = "";

                if (_model.PlayingPreset.PlayingClip != null)
                {
                    aliasTxt = _model.PlayingPreset.PlayingClip.Alias ?? "";
                    clipCommentTxt = _model.PlayingPreset.PlayingClip.Comment ?? "";
                }

                string dataLinkKey = string.Format("{0} Clip Comment", _model.ShortcutPrefix.ToUpper());
                string dataLinkKey2 = string.Format("{0} Clip Alias", _model.ShortcutPrefix.ToUpper());

                ShortcutEventArgs dataLinkEventArg = new ShortcutEventArgs() {IsLogged = false};
                dataLinkEventArg.ShortcutName = "set_datalink";
                dataLinkEventArg.SetValue("datalink_key", dataLinkKey2);
                dataLinkEventArg.SetValue("datalink_value", aliasTxt);
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(dataLinkEventArg.ShortcutName, dataLinkEventArg);

                ShortcutEventArgs dataLinkEventArg2 = new ShortcutEventArgs() {IsLogged = false};
                dataLinkEventArg2.ShortcutName = "set_datalink";
                dataLinkEventArg2.SetValue("datalink_key", dataLinkKey);
                dataLinkEventArg2.SetValue("datalink_value", clipCommentTxt);
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(dataLinkEventArg2.ShortcutName, dataLinkEventArg2);

                _dataLinkInitialized = true;
            }

            /// <summary>
            /// Called after every seek and skip. It records the current clip's id and clears the
            /// start and end macro state, so the jump itself fires no macro.
            /// </summary>
            public void SkipEndMacroTrigger()
            {
                _skipEndMacroTriggerClipId = _lastPlayingClip != null ? _lastPlayingClip.Id : (int?) null;
                _startEventFired = false;
                _endEventClip = null;
            }

            /// <summary>
            /// Every NLESend except pauses calls this, so any new command stops title refresh until
            /// the next status message restarts it.
            /// </summary>
            public void CancelTitleTimer()
            {
                lock (_titleTimerLock)
                {
                    if (_updateTitleTimer != null)
                    {
                        _updateTitleTimer.Dispose();
                        _updateTitleTimer = null;
                        _titleKeys.Clear();
                        _titleKeys = null;
                    }
                }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Collects datalink keys from a .cgxml2 title's data/line text attributes and data/image
        /// filename attributes. A missing file, another extension or a parse error gives an empty
        /// list, never null.
        /// </summary>
        internal static List<string> RetrieveTitleKeys(string path)
        {
            List<string> keyList = new List<string>();

            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return keyList;

            var extension = Path.GetExtension(path).ToLower();
            if (!extension.Contains("cgxml2"))
                return keyList;

            try
            {
                var xml = XElement.Load(path);

                if (xml != null && xml.HasElement("data"))
                {
                    var xData = xml.Element("data");

                    if (xData != null)
                    {
                        foreach (var xLine in xData.Elements("line"))
                        {
                            if (xLine.HasAttribute("text"))
                            {
                                GetDatalinkKeys(xLine.Attribute("text").Value, ref keyList);
                            }
                        }

                        foreach (var xImage in xData.Elements("image"))
                        {
                         if (xImage.HasAttribute("filename"))
                            {
                                GetDatalinkKeys(xImage.Attribute("filename").Value, ref keyList);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return keyList;
        }

        /// <summary>
        /// Scans %...% pairs: the text between two percent signs is a key, and "{a, b}" lists
        /// several keys. Empty pairs and duplicates are skipped, and an unclosed trailing % is
        /// ignored. Example: "Score %Home% - %{Away, Clock}%" yields Home, Away, Clock.
        /// </summary>
        internal static void GetDatalinkKeys(string srcString, ref List<string> keyList)
        {
            if (string.IsNullOrEmpty(srcString) || !srcString.Contains('%')) return;

            bool keyOpen = false;
            StringBuilder keyTagSB = new StringBuilder();

            foreach (char t in srcString)
            {
                if (t == '%')
                {
                    if (!keyOpen)
                    {
                        keyOpen = true;
                        keyTagSB.Clear();
                    }
                    else
                    {
                        keyOpen = false;

                        //Skip blanks
                        if (keyTagSB.Length != 0)
                        {
                            var s = keyTagSB.ToString();

                            if (s.StartsWith("{") && s.EndsWith("}"))
                            {
                                s = s.TrimStart('{').TrimEnd('}');

                                var sArray = s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (var ss in sArray)
                                {
                                    var sss = ss.Trim();
                                    if (!string.IsNullOrEmpty(sss) && !keyList.Contains(sss))
                                        keyList.Add(sss);
                                }

                            }
                            else if (!keyList.Contains(s))
                                keyList.Add(s);
                        }
                        keyTagSB.Clear();
                    }
                }
                else if (keyOpen)
                {
                    keyTagSB.Append(t);
                }
            }
        }

        /// <summary>
        /// Cues the channel back after autoplay runs out, while off program and not in Show On. It
        /// requires a paused playing clip, autoplay on and less than 0.2 s of project left. Single
        /// mode seeks to the clip's in point, or moves to the next clip during extended play. List
        /// mode cues the first valid non-transition clip paused; extended play in list mode changes
        /// nothing but still returns true. only_listmode excludes single-clip presets.
        /// </summary>
        internal bool SwitchOffAutoplay(bool only_listmode)
        {
            if (IsCurrentlyOnOutput || AutoPlayInActivated || PlayingPreset == null || (only_listmode && PlayingPreset.SingleClipEnabled) ||
                 !(PlayingClip != null && PlayingClip.IsPaused && (PlayingPreset.AutoPlayEnabled && PlayingPreset.ProjectDuration - PlayingPreset.ProjectTime < 0.2)))
                return false;

            if (!IsPerformingExtendedPlay && PlayingPreset.SingleClipEnabled)
            {
                Seek(PlayingPreset, PlayingPreset.PlayingClip.ClipIn, true);
            }
            else
                if (IsPerformingExtendedPlay && PlayingPreset.SingleClipEnabled)
                {
                    DoTransport(1);
                }
                else if (!IsPerformingExtendedPlay && !PlayingPreset.SingleClipEnabled)
                {
                    ClipModel clip = PlayingPreset.Clips.FirstOrDefault(clp => clp.IsValid && !clp.IsBoundTransition);
                    if (ReferenceEquals(clip, PlayingClip))
                    {
                        Seek(PlayingPreset, PlayingClip.ClipIn, true);
                    }
                    else
                    {
                        Play(clip, true);
                    }
                }

            return true;
        }

        /// <summary>
        /// Substring flags: "clips,stills" gives Normal | Stills. Unknown words give None; null
        /// leaves the types unchanged.
        /// </summary>
        internal void UpdateContentTypes(string contentTypesString)
        {
            if (contentTypesString == null) return;

            contentTypesString = contentTypesString.ToLower();

            var cTypes = ShortcutType.None;

            if (contentTypesString.Contains("clips"))
                cTypes |= ShortcutType.Normal;

            if (contentTypesString.Contains("audio"))
                cTypes |= ShortcutType.Audio;

            if (contentTypesString.Contains("stills"))
                cTypes |= ShortcutType.Stills;

            if (contentTypesString.Contains("titles"))
                cTypes |= ShortcutType.CG;

            if (contentTypesString.Contains("animationstores"))
                cTypes |= ShortcutType.Animationstore;

            ContentTypes = cTypes;
        }

        /// <summary>
        /// On a transcoder change, progress is polled once if this model was not transcoding, which
        /// may set IsTranscoding. If transcoding is now on, a 200 ms dispatcher timer keeps
        /// polling. Otherwise the timer stops and the flag is cleared. The timer is stopped only by
        /// a later change event, not by its own ticks.
        /// </summary>
        internal void IsTranscodingChanged(object sender, System.EventArgs e)
        {
            if (!IsTranscoding)
            {
                UpdateTranscodingProgress(null, null);
            }

            lock (m_transcodingProgressLock)
            {
                if (IsTranscoding)
                {
                    if (m_transcodingProgressTimer == null)
                    {
                        m_transcodingProgressTimer = new DispatcherTimer(DispatcherPriority.Input);
                        m_transcodingProgressTimer.Interval = TimeSpan.FromMilliseconds(200);
                        m_transcodingProgressTimer.Tick += UpdateTranscodingProgress;
                    }

                    m_transcodingProgressTimer.Start();
                }
                else
                {
                    if (m_transcodingProgressTimer != null)
                    {
                        m_transcodingProgressTimer.Stop();
                    }

                    IsTranscoding = false;

                    NotifyPropertyChanged("IsTranscoding");
                }
            }
        }

        /// <summary>
        /// Reads this DDR's progress and notifies only the values that changed.
        /// </summary>
        private void UpdateTranscodingProgress(object sender, System.EventArgs e)
        {
            bool isTranscoding;
            double progress = Transcoder.Instance.GetProgressByDDR(this.DDRIndex, out isTranscoding);

            if (IsTranscoding != isTranscoding)
            {
                IsTranscoding = isTranscoding;
                NotifyPropertyChanged("IsTranscoding");
            }

            if (progress != TranscodeProgress)
            {
                TranscodeProgress = progress;
                NotifyPropertyChanged("TranscodeProgress");
            }
        }
        
        private DispatcherTimer m_transcodingProgressTimer;
        private object m_transcodingProgressLock = new object();
        public bool IsTranscoding
        {
            get; set;
        }

        public double TranscodeProgress
        {
            get; set;
        }

        /// <summary>
        /// Selects local player mode: SetupNLE creates the NLEServer without a message server,
        /// SetupPlayback binds a player, and transport methods go through SendHlcCommand. It must
        /// be set before DDRIndex, whose setter reads it.
        /// </summary>
        public bool IsHlcPlayback
        {
            get; set;
        }

        /// <summary>
        /// True only when Stills is the sole content type.
        /// </summary>
        public bool IsStillPlayer
        {
            get { return this.ContentTypes == ShortcutType.Stills; }
        }

        public IHasDeck MainDDR { get; internal set; }

        public event System.EventHandler PlayingClipChanging;

        #region DDR I/O

        /// <summary>
        /// Destination of every XML command sent by NLESend.
        /// </summary>
        string _nle_dest_name = "playback:command";

        /// <summary>
        /// Sets the DDR index in the list of DDR configuration Column
        /// </summary>
        public int DDRIndex
        {
            get { return m_ddrIndex; }
            // A new index picks the nth DDR column by column index, or null when out of range. It
            // rebuilds the NLEServer and, for local playback, the player binding, then sends
            // shortcut states. ColumnIndex caches its first non-negative value, so a later index
            // change does not update it.
            set
            {
                if (m_ddrIndex == value)
                {
                    return;
                }

                m_ddrIndex = value;
                var sp = (from c in ColumnList.GetColumnList(ColumnType.Ddr) orderby c.ColumnIndex select c).ToArray();

                this.Column = (DDRIndex >= 0 && DDRIndex < sp.Length) ? sp[DDRIndex] : null;
                NotifyPropertyChanged("Column");

                SetupNLE();
                SetupPlayback();

                UpdateCSStates();
            }
        }
        private int m_ddrIndex = -1;

        int _columnIndex = -1;


        public int ColumnIndex
        {
            get
            {
                if (_columnIndex >= 0)
                    return _columnIndex;

                if (Column == null)
                    return -1;

                _columnIndex = Column.ColumnIndex;

                return _columnIndex;
            }
        }

        public Column Column { get; private set; }

        #endregion DDR I/O

        #region State, Handling State

        /// <summary>
        /// Marks the on-program interval for LogDdr. Going off program logs the playing clip, then
        /// restarts its selected time, and its playing start if it is playing, at now.
        /// </summary>
        public bool OnProgram
        {
            get { return _onProgram; }
            set
            {
                if (value == _onProgram)
                    return;

                if (value)
                {
                    _onProgramStartTime = DateTime.Now;
                    _onProgramEndTime = null;
                }
                else
                {
                    _onProgramEndTime = DateTime.Now;

                    //Let's set time to selected when going offair so we don't consider it playing
                    if (PlayingClip != null)
                    {
                        LogDdr(PlayingClip);

                        PlayingClip._timeSelectedStarted = DateTime.Now;

                        if (!PlayingClip.IsPaused &&
                             PlayingClip._timePlayingStarted.HasValue)
                        {
                            PlayingClip._timePlayingStarted = DateTime.Now;
                        }
                    }
                }

                _onProgram = value;
                NotifyPropertyChanged("OnProgram");
            }
        }

        bool _onPreview;

        public bool OnPreview
        {
            get { return _onPreview; }
            set
            {
                if (value == _onPreview)
                    return;

                _onPreview = value;
                NotifyPropertyChanged("OnPreview");
            }
        }

        DateTime? _onProgramStartTime;
        DateTime? _onProgramEndTime;

        #endregion

        #region NLE Play Methods

        /// <summary>
        /// Updates the datalink values of the currently playing clip
        /// </summary>
        public void NLEUpdateDatalink()
        {
            // Republishes alias and comment datalink values of the playing clip.
            if (_nle_server != null)
                _nle_server.UpdateDataLink_CurrentlyPlaying();
        }

        private DDRModel.NLEServer _nle_server;

        /// <summary>
        /// Sends the preset's playlist to the player. Local playback receives one clip. Otherwise,
        /// with transitions supported, a transition preview or single-mode skip takes over. Else
        /// the list is built from the preset (single or full), with segments trimmed around
        /// transitions. An empty result sends black and zeroes the times.
        /// </summary>
        private void NLESendList(PresetModel preset, ClipModel clip = null, bool forceSingle = false)
        {
            // Appends one segment for a valid, loaded, existing clip and silently leaves out the
            // rest. in and out are offset by the clip's StartTime. Both volumes are the clip level
            // plus any recorded level, in dB. Transition attributes come from the following
            // transition item, or are empty or 0.
            Action<XElement, ClipModel, ClipModel, double, double> addItemToPlaylist = (playlistElement, item, transition, clipin, clipout) =>
            {
                if (item == null || !item.IsValid || !item.InfoLoaded || !item.FileExists)
                    return;

                playlistElement.Add(new XElement("segment",
                                                 new XAttribute("id", item.Id),
                                                 new XAttribute("path", item.Path ?? ""),
                                                 new XAttribute("spd_percent", item.Speed),
                                                 new XAttribute("trans_dur",
                                                               transition == null ||
                                                               string.IsNullOrEmpty(transition.Path)
                                                                   ? 0
                                                                   : transition.TransitionCalculatedDuration),
                                                 new XAttribute("trans_path",
                                                               transition == null ||
                                                               string.IsNullOrEmpty(transition.Path)
                                                                   ? ""
                                                                   : transition.Path),
                                                 new XAttribute("audfx",
                                                               transition == null ||
                                                               string.IsNullOrEmpty(transition.TransitionAudioPath)
                                                                   ? ""
                                                                   : transition.TransitionAudioPath),
                                                new XAttribute("rev_audfx",
                                                               transition == null ||
                                                               string.IsNullOrEmpty(transition.TransitionRevAudioPath)
                                                                   ? ""
                                                                   : transition.TransitionRevAudioPath),

                                                new XAttribute("audfx_vol", transition == null ? 0 :
                                                    AudioUtilities.RatioToDB(transition.AudioLevel)),
                                                new XAttribute("front_volume",
                                                                AudioUtilities.RatioToDB(item.AudioLevel) + (item.RecordedAudioLevel == null ? 0 : AudioUtilities.RatioToDB(item.RecordedAudioLevel.Value))),
                                                new XAttribute("rear_volume",
                                                                AudioUtilities.RatioToDB(item.AudioLevel) + (item.RecordedAudioLevel == null ? 0 : AudioUtilities.RatioToDB(item.RecordedAudioLevel.Value))),
                                                new XAttribute("in", item.StartTime + clipin),
                                                 new XAttribute("out", item.StartTime + clipout),
                                                 new XAttribute("render_start", 0)));
            };

            // Nothing is sent while the preset is loading; its list goes out later.
            if (preset == null || preset.Loading)
                return;

            // The local player loads a single clip: the given one, else the selected one. A clip
            // outside the preset is sent as null.
            if (IsHlcPlayback)
            {
                if (clip == null)
                    clip = (preset ?? PlayingPreset ?? CurrentPreset).SelectedClip;

                if (clip != null && !preset.Clips.Contains(clip))
                    clip = null;

                SendHlcCommand(HlcCommandType.SetClip, clip);
                return;
            }

            preset.RequestedPlayingClip = null;

            if (SupportsTransiton)
            {
                // Preview list: the previous clip from one second before its out point minus half
                // the transition (floored at 0) to its out point, then the next clip for half the
                // transition from its in point. Example: SafeClipOut 20 and a 2 s transition give
                // 18 to 20, then ClipIn to ClipIn + 1.
                if (PreviewingTransition)
                {
                    if (clip != null && clip.IsBoundTransition)
                    {
                        if (clip.Duration <= 0)
                            return;

                        int clipIndex = preset.Clips.IndexOf(clip);
                        if (clipIndex < 1)
                            return;

                        XElement xml = new XElement("playlist_update", new XAttribute("id", DDRIndex + 1),
                                                    new XAttribute("output_idx", DDRIndex));

                        var firstItem = preset.Clips[clipIndex - 1];

                        addItemToPlaylist(xml, firstItem, clip,
                                          Math.Max(0, firstItem.SafeClipOut - clip.TransitionCalculatedDuration / 2 - 1),
                                          firstItem.SafeClipOut);

                        int? nextVal;
                        // A transition at the end wraps to item 0, except in single mode or when
                        // the clip before it is item 0; then nothing is sent.
                        if (!(clipIndex + 1 < preset.Clips.Count))
                            nextVal = preset.SingleClipEnabled || (clipIndex - 1 <= 0)
                                          ? (int?)null
                                          : 0;
                        else
                            nextVal = clipIndex + 1;

                        if (nextVal != null)
                        {
                            var nextItem = preset.Clips[nextVal.Value];
                            addItemToPlaylist(xml, nextItem, null, nextItem.ClipIn, nextItem.ClipIn + clip.TransitionCalculatedDuration / 2);
                        }
                        else
                            return;

                        NLESend(xml.ToString());
                    }

                    return;
                }

                // Finds the clip |seed| non-transition items away and sends a two-item list,
                // current and target in the direction of travel, with fx_every_skip. No target
                // clears the skip and sends nothing.
                if (SkippingInSingleMode != null)
                {
                    var seed = SkippingInSingleMode.Value;
                    var clipIdx = clip == null ? -1 : preset.Clips.IndexOf(clip);
                    int index = clipIdx;
                    int j = 0;
                    do
                    {
                        index += seed > 0 ? 1 : -1;
                        if (index < 0 || index >= preset.Clips.Count)
                            break;
                        if (!preset.Clips[index].IsTransition)
                            j++;
                    } while (j < Math.Abs(seed));

                    SkippingInSingleModeClip = j >= Math.Abs(seed) ? preset.Clips[index] : null;

                    if (SkippingInSingleModeClip != null)
                    {
                        // Forward: the transition right after the current clip, else the one right
                        // before the target. Backward: the one right before the current clip, else
                        // the one right after the target.
                        ClipModel transition = seed > 0
                                              ? ((clipIdx + 1 < preset.Clips.Count && preset.Clips[clipIdx + 1].IsTransition) ? preset.Clips[clipIdx + 1] : ((index > 0 && index <= preset.Clips.Count && preset.Clips[index - 1].IsTransition) ? preset.Clips[index - 1] : null))
                                              : ((clipIdx > 0 && clipIdx <= preset.Clips.Count && preset.Clips[clipIdx - 1].IsTransition) ? preset.Clips[clipIdx - 1] : ((index + 1 < preset.Clips.Count && preset.Clips[index + 1].IsTransition) ? preset.Clips[index + 1] : null));

                        XElement xml = new XElement("playlist_update", new XAttribute("id", DDRIndex + 1),
                                                    new XAttribute("output_idx", DDRIndex));

                        if (seed < 0)
                        {
                            addItemToPlaylist(xml, SkippingInSingleModeClip, transition,
                                              SkippingInSingleModeClip.ClipIn,
                                              SkippingInSingleModeClip.SafeClipOut);
                        }

                        if (clip != null)
                        {
                            addItemToPlaylist(xml, clip, transition, clip.ClipIn,
                                              clip.SafeClipOut);
                        }

                        if (seed > 0)
                        {
                            addItemToPlaylist(xml, SkippingInSingleModeClip, null,
                                              SkippingInSingleModeClip.ClipIn,
                                              SkippingInSingleModeClip.SafeClipOut);
                        }

                        xml.Add(new XAttribute("fx_every_skip", true));

                        NLESend(xml.ToString());
                        return;

                    }
                    else
                    {
                        SkippingInSingleMode = null;
                        return;
                    }
                }
            }

            // Single mode or forceSingle sends only clip (else the selected clip), and only if it
            // belongs to the preset; list mode sends every item.
            var clips = ((forceSingle || preset.SingleClipEnabled) ? ((clip ?? preset.SelectedClip) == null ? new ClipModel[0] : (preset.Clips.Contains(clip ?? preset.SelectedClip) ? new[] { clip ?? preset.SelectedClip } : new ClipModel[0])) : preset.Clips.AsEnumerable()).ToArray();

            if (clips.Any())
            {
                ClipModel lastItem = null;
                // In plain list mode, the last valid clip keeps its full out point even if a
                // transition follows it.
                bool addTransition = !forceSingle && !preset.SingleClipEnabled && !preset.LoopEnabled;

                if (addTransition)
                {
                    for (int i = clips.Length - 1; i >= 0; i--)
                    {
                        if (!clips[i].IsTransition && clips[i].IsValid)
                        {
                            lastItem = clips[i];
                            break;
                        }
                    }
                }

                ClipModel transitionClip = null;

                XElement xml = new XElement("playlist_update", new XAttribute("id", DDRIndex + 1),
                                            new XAttribute("output_idx", DDRIndex));

                for (int i = 0; i < clips.Length; i++)
                {
                    var item = clips[i];
                    if (!item.IsValid || !item.InfoLoaded)
                        continue;

                    // A following transition trims the outgoing clip and delays the incoming one
                    // by half its duration. Example: a 2 s transition, clip A with SafeClipOut 30
                    // and Duration 30 ends at 29; clip B with ClipIn 0 starts at 1.
                    var transition = SupportsTransiton && (i + 1 < clips.Length) &&
                                     (clips[i + 1].Type == ShortcutType.Transition)
                                         ? clips[i + 1]
                                         : null;

                    var clipin = transitionClip == null
                                     ? item.ClipIn
                                     : Math.Max(item.ClipIn, transitionClip.TransitionCalculatedDuration / 2);
                    var clipout = transition == null || item == lastItem
                                      ? item.SafeClipOut
                                      : Math.Min(item.SafeClipOut,
                                                 (item.Duration) - transition.TransitionCalculatedDuration / 2);

                    // Extended play runs to the file's full duration, minus half of any following
                    // transition.
                    if (IsPerformingExtendedPlay)
                        clipout = item.Duration - (transition == null ? 0 : transition.TransitionCalculatedDuration / 2);

                    addItemToPlaylist(xml, item, transition, clipin, clipout);
                    transitionClip = transition;
                }

                if (SkipTransitionEnabled)
                    xml.Add(new XAttribute("fx_every_skip", true));

                // Single mode records the requested clip unless it is already playing;
                // CanUseShowOn waits on it.
                if (preset.SingleClipEnabled)
                {
                    if (PlayingClip == null || !ReferenceEquals(clip, PlayingClip))
                        preset.RequestedPlayingClip = clip;
                }

                NLESend(xml.ToString());
            }
            else
            {
                if (IsHlcPlayback)
                {
                    SendHlcCommand(HlcCommandType.SetClip, (ClipModel)null);
                    return;
                }

                RequestedPlayingClip = null;

                // Black segment with the 99999999 ids that ReallyProcessXml maps to no clip; the
                // preset's times are zeroed to match.
                NLESend("<playlist id=\"99999999\" output_idx=\"" + DDRIndex + "\"><segment id=\"99999999\" path=\"black\" in=\"0\" out=\"0.001\" /></playlist>");

                preset.PlayingClip = null;
                preset.CurrentTime = preset.CurrentEmbeddedTime = preset.ProjectTime = preset.ProjectDuration = 0;
            }
        }

        /// <summary>
        /// Puts the player on the black segment without touching any preset, or clears the clip on
        /// the local player.
        /// </summary>
        internal void SendBlack()
        {
            if (IsHlcPlayback)
            {
                SendHlcCommand(HlcCommandType.SetClip, (ClipModel)null);
                return;
            }

            RequestedPlayingClip = null;

            NLESend("<playlist id=\"99999999\" output_idx=\"" + DDRIndex + "\"><segment id=\"99999999\" path=\"black\" in=\"0\" out=\"0.001\" /></playlist>");

        }

        /// <summary>
        /// Seeks to the clip's in point.
        /// </summary>
        private void NLESeek(ClipModel clip, bool mute)
        {
            NLESeek(clip, clip.ClipIn, mute);
        }

        /// <summary>
        /// The local player can only recue to the start, so any non-zero time is ignored. Otherwise
        /// the seek is sent at StartTime + time and recorded as the requested clip, and the pending
        /// end macro is suppressed.
        /// </summary>
        private void NLESeek(ClipModel clip, double time, bool mute)
        {
            if (IsHlcPlayback)
            {
                if (_player == null)
                    return;

                if (time != 0)
                    return;

                SendHlcCommand(HlcCommandType.Recue);
                return;
            }

            if (clip == null || clip.Preset.Loading)
                return;

            string tEscript = string.Format(@"<playback_update local_playback=""0"" local_seek_id=""{1}"" is_muted=""{3}"" local_seek_time=""{2}"" output_idx=""{0}"" />", DDRIndex, clip.Id, (clip.StartTime + time), (mute ? 1 : 0));
            RequestedPlayingClip = clip;
            NLESend(tEscript);

            if (_nle_server != null)
                _nle_server.SkipEndMacroTrigger();
        }

        /// <summary>
        /// In single mode the two-item skip list goes first, and the player is told to skip one
        /// item, since that list holds only the current and target clip. Example: seed 3 sends
        /// [current, target] and skip 1.
        /// </summary>
        private void NLESkip(int seed)
        {
            if (IsHlcPlayback)
                return;

            if (seed == 0)
                return;

            if (PlayingPreset != null && PlayingPreset.SingleClipEnabled)
            {
                SkippingInSingleMode = seed;
                NLESendList(PlayingPreset, PlayingClip);
                seed = seed > 0 ? 1 : -1;
            }

            RequestedPlayingClip = null;

            string tEscript = string.Format(@"<playback_update skip=""{1}"" output_idx=""{0}"" />", DDRIndex, seed);
            NLESend(tEscript);

            _nle_server.SkipEndMacroTrigger();
        }

        /// <summary>
        /// Sends the jump delta with speed 0, so the player is paused after jumping; noclipped sets
        /// local_playback.
        /// </summary>
        public void NLEJump(double seconds, bool noclipped)
        {
            if (IsHlcPlayback)
                return;

            if (PlayingPreset == null || PlayingPreset.Loading)
                return;

            string tEscript = string.Format(@"<playback_update local_playback=""{2}"" speed_factor_num=""0"" speed_factor_den=""1"" output_idx=""{0}"" jump_delta=""{1}""/>", DDRIndex, seconds, (noclipped ? 1 : 0));
            NLESend(tEscript);
        }

        public void NLEPause()
        {
            NLEPause(false);
        }

        /// <summary>
        /// Sends speed 0 with cancel_timer false, so a running title refresh timer, which itself
        /// calls NLEPause, keeps going.
        /// </summary>
        private void NLEPause(bool shuttle)
        {
            if (IsHlcPlayback)
            {
                SendHlcCommand(HlcCommandType.Pause);
                return;
            }

            if (PlayingPreset == null || PlayingPreset.Loading)
                return;

            string tEscript = string.Format(@"<playback_update local_playback=""{1}"" speed_factor_num=""0"" speed_factor_den=""1"" output_idx=""{0}"" />", DDRIndex, (shuttle ? 1 : 0));
            NLESend(tEscript, false);
        }

        private void NLEResume(double speed, bool loop)
        {
            NLEResume(speed, loop, false);
        }

        /// <summary>
        /// Speed is truncated to an integer, scaled by ShowOnReplaySpeed during Show On, and
        /// snapped to 100 between 95 and 105 (102 becomes 100). It is sent as a fraction over 100,
        /// with loop off while previewing a transition. The local player gets loop only when
        /// RecordingFileInfo is available, then resume or pause.
        /// </summary>
        private void NLEResume(double speed, bool loop, bool shuttle)
        {
            if (!HasPlayback)
                return;

            if (IsHlcPlayback)
            {
                if (RecordingFileInfo.Available)
                    SendHlcCommand(HlcCommandType.Loop, loop);

                if (speed != 0)
                {
                    SendHlcCommand(HlcCommandType.Resume);
                    return;
                }

                SendHlcCommand(HlcCommandType.Pause);
                return;
            }

            if (PlayingPreset == null || PlayingPreset.Loading)
                return;

            speed = (int)speed;

            if (speed == 0)
            {
                string tEscript = string.Format(@"<playback_update local_playback=""{1}"" speed_factor_num=""0"" speed_factor_den=""1"" output_idx=""{0}"" />", DDRIndex, (shuttle ? 1 : 0));
                NLESend(tEscript);
                return;
            }

            if (PlayingPreset != null && AutoPlayInActivated)
                speed *= (PlayingPreset.ShowOnReplaySpeed / 100);

            if (speed >= 95 && speed <= 105)
                speed = 100;

            string escript = @"<playback_update local_playback=""{4}"" speed_factor_num=""{1}"" speed_factor_den=""{2}"" output_idx=""{0}"" loop=""{3}""/>";
            NLESend(string.Format(escript, DDRIndex, (int)speed, 100, (loop && !PreviewingTransition) ? 1 : 0, shuttle ? 1 : 0));
        }

        /// <summary>
        /// Messages are dropped, not queued, while LockNLE is held or no server exists; by default
        /// the title timer is cancelled first.
        /// </summary>
        private void NLESend(string xml, bool cancel_timer = true)
        {
            if (_lockCount > 0 || _nle_server == null)
                return;

            if (cancel_timer)
                _nle_server.CancelTitleTimer();
            var message = new Xml(xml);
            message.Send(_nle_dest_name);
        }

        /// <summary>
        /// Sets up the connection from the Play/Record module to the User Interface.
        /// </summary>
        private void SetupNLE()
        {
            // Any previous server is disposed, waiting for its worker thread, before the new one
            // is created.
            if (_nle_server != null)
                _nle_server.Dispose();

            _nle_server = new DDRModel.NLEServer(this, !IsHlcPlayback);

        }

        /// <summary>
        /// Format for the server registration name; {0} is the DDR index.
        /// </summary>
        private static string _nle_global_response_name = @"UI|preview|{0}:command";

        public void UpdateTitleKeys()
        {
            if (_nle_server == null)
                return;

            _nle_server.UpdateTitleKeys();
        }

        #region HLC
        /// <summary>
        /// Commands for the local player worker; SetClip carries a ClipModel, and Loop carries a
        /// bool.
        /// </summary>
        private enum HlcCommandType
        {
            SetClip,
            Resume,
            Pause,
            Recue,
            Loop
        }

        /// <summary>
        /// Static lock guarding the playback configuration shared by all channel models.
        /// </summary>
        private static object _playbackLock = new object();
        private List<KeyValuePair<HlcCommandType, object[]>> _hlc_command_queue;
        private object _hlc_command_lock = new object();
        bool _hlc_command_thread_running;

        private static Configuration _playbackConfig;
        /// <summary>
        /// Extra player created after the channel players in the shared configuration.
        /// </summary>
        internal static Player _info_player;
        private Player _player;

        ClipModel _hlc_playing_clip;

        /// <summary>
        /// Setup playback of HLC for the UI layer
        /// </summary>
        private void SetupPlayback()
        {
            // On first use, builds the shared configuration: one player per user DDR column
            // ordered by switcher input, routed to the switcher input, the column's output and its
            // mixer channel, plus one extra player. The block repeats until ChangedAndSync accepts
            // it. This model then binds player DDRIndex and republishes its state on position,
            // duration, timecode and play changes.
            if (!IsHlcPlayback)
                return;

            lock (_playbackLock)
            {
                if (_playbackConfig == null)
                {
                    _playbackConfig = new Configuration("Playback.configuration");

                    var cols =
                        ColumnList.GetColumnList().Where(col => col.IsUserDdr).OrderBy(x => x.SwitcherInputNumber).ToArray();

                    if (cols == null)
                        return;

                    using (var change = new Framework.UI.Video.RootViewModel.ChangeBlock(_playbackConfig))
                        do
                        {
                            int i = 0;
                            foreach (var col in cols)
                            {
                                Player player;
                                if (_playbackConfig.Players.Count() <= i)
                                    player = _playbackConfig.AddDefaultItemToList("Players") as Player;
                                else
                                    player = _playbackConfig.Players[i];
                                i++;

                                if (player == null)
                                    return;

                                var src = col.IsSimulated ? col.DdrSourceA : col.SwitcherInputNumber;
                                var audioChannel = col.AudioNum;

                                // Destination names; e.g. source 3 gives "switcher|input|3:frame".
                                var pSw = string.Format("switcher|input|{0}:frame", src);
                                var pTc = string.Format("tee|input|{0}:frame", col.Id.ToLower());
                                var pAu = string.Format("mixer|input|{0}:frame", audioChannel);

                                if (!player.VideoDestinations.Contains(pSw))
                                    player.VideoDestinations.Add(pSw);

                                if (!player.VideoDestinations.Contains(pTc))
                                    player.VideoDestinations.Add(pTc);

                                if (!player.AudioDestinations.Contains(pAu))
                                    player.AudioDestinations.Add(pAu);
                            }

                            if (_playbackConfig.Players.Count() <= i)
                                _info_player = _playbackConfig.AddDefaultItemToList("Players") as Player;
                            else
                                _info_player = _playbackConfig.Players[i];
                            i++;
                        } while (!_playbackConfig.ChangedAndSync(change));
                }

                if (DDRIndex >= _playbackConfig.Players.Count())
                    return;

                _player = _playbackConfig.Players[DDRIndex];

                _player.State.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != "Duration" && e.PropertyName != "Timecode" && e.PropertyName != "StartTimecode" && e.PropertyName != "IsPlaying" && e.PropertyName != "Position")
                        return;

                    HlcUpdateNLE();
                };
            }
        }

        /// <summary>
        /// Translates local player state into a heads_up_display message with the attributes the
        /// remote player sends. Position is used as both project_time and file_tc, speed is 1 or 0,
        /// and file_id is the last clip set or 99999999. The message is fed into
        /// NLEServer.ProcessXml.
        /// </summary>
        private void HlcUpdateNLE()
        {
            if (_nle_server == null || _player == null || _player.State == null)
                return;

            var state = _player.State;
            if (state == null)
                return;

            XElement xml = null;

            lock (_hlc_command_lock)
            {
                xml = new XElement("heads_up_display",
                                   new XAttribute("file_id", _hlc_playing_clip == null ? 99999999 : _hlc_playing_clip.Id),
                                   new XAttribute("project_len", state.Duration),
                                   new XAttribute("project_time", state.Position),
                                   new XAttribute("file_tc", state.Position),
                                   new XAttribute("speed_num", state.IsPlaying ? 1 : 0));
            }

            _nle_server.ProcessXml(xml);
        }

        /// <summary>
        /// Queues commands under a lock and starts one worker task if none runs. The worker drains
        /// batches in order until a batch comes back empty, then clears its running flag. Each
        /// command sets a player flag and toggles it every 10 ms, up to about 50 times, until the
        /// player clears it or the application exits.
        /// </summary>
        private void SendHlcCommand(HlcCommandType f_command, params object[] f_values)
        {
            if (_player == null)
                return;

            lock (_hlc_command_lock)
            {
                if (_hlc_command_queue == null)
                    _hlc_command_queue = new List<KeyValuePair<HlcCommandType, object[]>>();

                _hlc_command_queue.Add(new KeyValuePair<HlcCommandType, object[]>(f_command, f_values));

                if (!_hlc_command_thread_running)
                {
                    _hlc_command_thread_running = true;

                    Task.Run(() =>
                    {
                        Thread.CurrentThread.Name = "HLC Command Thread";

                        KeyValuePair<HlcCommandType, object[]>[] commands = null;
                        do
                        {
                            lock (_hlc_command_lock)
                            {
                                commands = _hlc_command_queue.ToArray();
                                _hlc_command_queue.Clear();
                            }

                            foreach (var command in commands)
                            {
                                switch (command.Key)
                                {
                                    case HlcCommandType.SetClip:

                                        var clip = command.Value[0] as ClipModel;

                                        var path = clip == null ? string.Empty : clip.Path;

                                        // if the path has not changed then let us use the recue command
                                        if (_player.State.FileName == path && !ReferenceEquals(clip, _hlc_playing_clip))
                                        {
                                            _player.Recue = true;

                                            int k = 0;
                                            do
                                            {
                                                Thread.Sleep(10);

                                                if (!_player.Recue)
                                                    break;

                                                _player.Recue = false;
                                                _player.Recue = true;
#pragma warning disable CS0612 // Type or member is obsolete
                                                if (NetUtilities.ApplicationExited)
#pragma warning restore CS0612 // Type or member is obsolete
                                                    break;
                                            } while (k++ < 50);

                                        }
                                        else
                                        {

                                            var waitEvent = new AutoResetEvent(false);
                                            _player.State.AddWaitEvent(waitEvent);

                                            _player.FileName = path;

                                            // 1 second window to resolve
                                            int i = 0;

                                            do
                                            {
                                                var received = waitEvent.WaitOne(50);

                                                if (_player.State.FileName == path)
                                                    break;

                                                // A signal consumes the wait registration, so a
                                                // fresh one is added after each wake-up.
                                                if (received)
                                                {
                                                    waitEvent.Reset();
                                                    _player.State.AddWaitEvent(waitEvent);
                                                }

                                                if (i++ > 9 && ((i % 10) == 0))
                                                {
                                                    _player.FileName = string.Empty;
                                                    _player.FileName = path;
                                                }
#pragma warning disable CS0612 // Type or member is obsolete
                                            } while (i <= 100 && !NetUtilities.ApplicationExited);
#pragma warning restore CS0612 // Type or member is obsolete
                                        }

                                        lock (_hlc_command_lock)
                                        {
                                            // The clip is recorded under the lock before the state
                                            // is republished, so HlcUpdateNLE reports its id.
                                            _hlc_playing_clip = clip;
                                        }

                                        HlcUpdateNLE();
                                        break;

                                    case HlcCommandType.Resume:

                                        if (_player.State.IsPlaying)
                                            break;

                                        _player.Play = true;

                                        int j = 0;
                                        do
                                        {
                                            Thread.Sleep(10);

                                            if (!_player.Play)
                                                break;

                                            _player.Play = false;
                                            _player.Play = true;
#pragma warning disable CS0612 // Type or member is obsolete
                                            if (NetUtilities.ApplicationExited)
#pragma warning restore CS0612 // Type or member is obsolete
                                                break;
                                        } while (j++ < 50);

                                        break;

                                    case HlcCommandType.Pause:

                                        if (!_player.State.IsPlaying)
                                            break;

                                        _player.Stop = true;

                                        int i2 = 0;
                                        do
                                        {
                                            Thread.Sleep(10);

                                            if (!_player.Stop)
                                                break;

                                            _player.Stop = false;
                                            _player.Stop = true;
#pragma warning disable CS0612 // Type or member is obsolete
                                            if (NetUtilities.ApplicationExited)
#pragma warning restore CS0612 // Type or member is obsolete
                                                break;

                                        } while (i2++ < 50);

                                        break;

                                    case HlcCommandType.Recue:

                                        if (_player.State.IsPlaying)
                                            break;

                                        _player.Recue = true;

                                        int i3 = 0;
                                        do
                                        {
                                            Thread.Sleep(10);

                                            if (!_player.Recue)
                                                break;

                                            _player.Recue = false;

                                            _player.Recue = true;

#pragma warning disable CS0612 // Type or member is obsolete
                                            if (NetUtilities.ApplicationExited)
#pragma warning restore CS0612 // Type or member is obsolete
                                                break;
                                        } while (i3++ < 50);

                                        break;

                                    // Loop waits until the player reports the requested value.
                                    case HlcCommandType.Loop:

                                        var loop = (bool)command.Value[0];

                                        if (_player.Loop != loop)
                                        {
                                            _player.Loop = loop;

                                            int i4 = 0;
                                            do
                                            {
                                                Thread.Sleep(10);

                                                if (_player.Loop == loop)
                                                    break;
#pragma warning disable CS0612 // Type or member is obsolete
                                                if (NetUtilities.ApplicationExited)
#pragma warning restore CS0612 // Type or member is obsolete
                                                    break;

                                            } while (i4++ < 50);
                                        }

                                        break;
                                }

                            }
                        } while (commands.Length > 0);

                        lock (_hlc_command_lock)
                        {
                            _hlc_command_thread_running = false;
                        }
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Nesting count from LockNLE and UnlockNLE; never below 0.
        /// </summary>
        int _lockCount = 0;

        internal void LockNLE()
        {
            _lockCount++;
        }

        internal void UnlockNLE()
        {
            _lockCount = Math.Max(0, _lockCount - 1);
        }

        /// <summary>
        /// Raised by ReallyProcessXml when the player reports a different clip.
        /// </summary>
        protected void OnPlayingClipChanging()
        {
            if (PlayingClipChanging != null)
            {
                PlayingClipChanging(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sends a zero timecode so the new prefix starts from a known value.
        /// </summary>
        protected override void ProcessShortcutsPrefixChanged(string newValue, string oldValue)
        {
            base.ProcessShortcutsPrefixChanged(newValue, oldValue);

            if (_nle_server != null)
                _nle_server.SendTimecodeUpdate(0);
        }

        private object m_headEventLock = new object();
        private List<AutoResetEvent> m_headEvents = new List<AutoResetEvent>();

        /// <summary>
        /// Registers a waiter and resets it. The list is emptied on every status message, so the
        /// event is set only if the next message carries a new file_id.
        /// </summary>
        public void AddHeadChangeEvent(AutoResetEvent ev)
        {
            lock (m_headEventLock)
            {
                m_headEvents.Add(ev);
                ev.Reset();
            }
        }

        #endregion

        #region Private Data

        /// <summary>
        /// True until changed; NLEResume sends nothing while false.
        /// </summary>
        private bool _hasPlayback = true;

        #region Config

        private object _xml_page_lock = 1;

        #endregion

        #region State Variables

        bool _isOnOutput;  //One of our M/E is On Prev of PGM Row
        bool _IsPerformingExtendedPlay;

        ClipModel _RequestedPlayingClip;
        DateTime _RequestedPlayingClipTime;
        bool _isAutoPlaying;

        /// <summary>
        /// Time of the last UpdateCanUseShowOn, which starts CanUseShowOn's 100 ms block.
        /// </summary>
        DateTime _canUseShowOn;

        #endregion

        #region Autoplay Mode

        /// <summary>
        /// Guards ToggleAutoPlay's polling task under lock(this).
        /// </summary>
        bool _togglingAutoplay = false;

        /// <summary>
        /// True while MainTBarStatusChanged is registered on the pane.
        /// </summary>
        bool watchingTBar;

        #endregion

        #endregion

        #region Public Classes
        public class ClipThumbnailEventArgs : EventArgs
        {
            public ClipModel Clip { get; set; }

            /// <summary>
            /// Inverse of the reload flag passed to ReloadThumbnail or OnThumbnailChanged.
            /// </summary>
            public bool NotReload { get; set; }
        }
        #endregion

        #region Info Reader Wrapper

        /// <summary>
        /// Wraps a disposable value with a list of holders; removing the last holder disposes both.
        /// The implicit conversions wrap a value in a new counter or unwrap it, and null stays
        /// null. Each conversion to a counter creates a separate one.
        /// </summary>
        private class ReferenceCounter<T> : IDisposable where T : class, IDisposable
        {
            private ThreadSafeList<object> _holders = new ThreadSafeList<object>();

            public T Value { get; set; }

            public static implicit operator T(ReferenceCounter<T> refrence)
            {
                if (refrence == null)
                    return null;
                return refrence.Value;
            }

            public static implicit operator ReferenceCounter<T>(T value)
            {
                if (value == null)
                    return null;
                return new ReferenceCounter<T> { Value = value };
            }

            public void Add(object holder)
            {
                _holders.Add(holder);
            }

            /// <summary>
            /// Disposes when the list is empty afterwards, even if holder was never present.
            /// </summary>
            public void Remove(object holder)
            {
                if (_holders.Contains(holder))
                    _holders.Remove(holder);

                if (_holders.Count < 1)
                    Dispose();
            }

            public object[] Holders
            {
                get { return _holders.ToArray(); }
            }

            /// <summary>
            /// Fields are nulled before release, so a repeated or re-entrant call releases nothing
            /// twice.
            /// </summary>
            public void Dispose()
            {
                if (_holders != null)
                {
                    var holders = _holders;
                    _holders = null;
                    holders.Clear();
                }

                if (Value != null)
                {
                    var value = Value;
                    Value = null;
                    value.Dispose();
                }
            }
        }


        /// <summary>
        /// Re-reads a recording file every Interval once SetRC starts its one-shot timer, updating
        /// IsRecording and Duration, and pushes both to every holder clip on the UI thread. When
        /// recording ends it disposes itself and raises Done once.
        /// </summary>
        private class InfoReader : IDisposable
        {
            private RecordingFileInfo _infoReader;
            private ReferenceCounter<InfoReader> _rc;
            private Timer _updateTimer;
            public const int Interval = 10000;

            public const int MinLatancy = 300;

            private bool _disposed;

            private DDRModel _ddr;

            public event EventHandler Done;
            private DateTime _lastUpdate;

            public InfoReader(DDRModel ddr, string path)
            {
                _ddr = ddr;
                _infoReader = new RecordingFileInfo(path);
            }

            public bool CheckRecording()
            {
                IsRecording = _infoReader.IsRecording();
                if (!IsRecording) UpdateUI(true);
                return IsRecording;
            }

            /// <summary>
            /// Reads at most once per MinLatancy. Example: two calls 100 ms apart read only once.
            /// </summary>
            public void Update()
            {
                if ((DateTime.Now - _lastUpdate).TotalMilliseconds < MinLatancy)
                    return;

                _lastUpdate = DateTime.Now;

                IsRecording = _infoReader.IsRecording();
                Duration = _infoReader.Duration();
            }

            /// <summary>
            /// Re-arms the timer while recording; otherwise disposes, which raises Done and removes
            /// the dictionary entry.
            /// </summary>
            public void UpdateUI(bool forceUpdate)
            {
                Update();

                if (_rc != null && _rc.Holders != null)
                {
                    var holders = _rc.Holders.ToArray();

                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        foreach (ClipModel clip in holders)
                        {
                            clip.IsRecording = IsRecording;
                            try
                            {
                                // The playing clip's duration goes through the 10 s rule in
                                // UpdateRecordingPlayItemStatus; other holders get the duration
                                // directly. The playing clip also has its playlist refreshed.
                                if (!_ddr.UpdateRecordingPlayItemStatus(clip, Duration, forceUpdate))
                                    clip.Duration = Duration;

                                if (ReferenceEquals(clip, _ddr.PlayingClip))
                                    _ddr.PlayingPreset.UpdatePlaylist(clip, true);

                            }
                            catch
                            {
                            }
                        }
                    });
                }

                if (IsRecording)
                {
                    if (_updateTimer != null)
                        _updateTimer.Change(Interval, -1);
                }
                else
                {
                    Dispose();
                }
            }

            public bool IsRecording { get; set; }

            public double Duration { get; set; }

            #region IDisposable Members

            /// <summary>
            /// Fields are nulled before release. So the re-entrant Dispose triggered by
            /// ReferenceCounter, whose Value is this reader, releases only what is left, and Done
            /// fires once.
            /// </summary>
            public void Dispose()
            {
                if (_infoReader != null)
                {
                    var tmp = _infoReader;
                    _infoReader = null;
                    tmp.Dispose();
                }

                if (_rc != null)
                {
                    var tmp = _rc;
                    _rc = null;
                    tmp.Dispose();
                }

                if (_updateTimer != null)
                {
                    var tmp = _updateTimer;
                    _updateTimer = null;
                    tmp.Dispose();
                }

                if (!_disposed)
                {
                    if (Done != null)
                        Done(this, null);
                    _disposed = true;
                }

                _ddr = null;
            }

            #endregion

            /// <summary>
            /// Stores the counter and starts the timer; the first tick comes after Interval.
            /// </summary>
            public void SetRC(ReferenceCounter<InfoReader> rc)
            {
                _rc = rc;
                _updateTimer = new Timer(UpdateHandler, null, Interval, -1);
            }

            /// <summary>
            /// Timer ticks run on the thread pool; UpdateUI marshals clip updates to the UI thread.
            /// </summary>
            private void UpdateHandler(object state)
            {
                UpdateUI(false);
            }

            /// <summary>
            /// Pushes the next tick back a full Interval from now.
            /// </summary>
            public void ResetTimer()
            {
                if (_updateTimer != null)
                {
                    _updateTimer.Change(Interval, -1);
                }
            }
        }

        #endregion


        /// <summary>
        /// Settings of one attached shortcut, as passed to AttachToShortcut.
        /// </summary>
        private class CommandItem
        {
            public Action<ShortcutEventArgs> WaitAsync;
            public EventHandler<ShortcutEventArgs> Command;
            public Func<object, bool> Check;
            public Func<object> GetState;
            public int CheckTimeoutMS = 500;
        }

        /// <summary>
        /// Wraps a handler for the shortcut system. On each trigger, wait_async runs first on the
        /// trigger's thread. The UI thread is then checked every 20 ms until neither the current
        /// nor the playing preset is loading, and the handler runs there once. With a check, the
        /// state from get_state is tested right after and every 20 ms until it passes or
        /// CheckTimeoutMS elapses.
        /// </summary>
        internal void AttachToShortcut(string shortcut, EventHandler<ShortcutEventArgs> run, Func<object, bool> check = null, Func<object> get_state = null, int timeoutms = 500, Action<ShortcutEventArgs> wait_async = null)
        {
            if (string.IsNullOrEmpty(shortcut) || run == null)
                return;



            var command = new CommandItem { Command = run, Check = check, CheckTimeoutMS = timeoutms, GetState = get_state, WaitAsync = wait_async };

            Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(shortcut, (sender, args) =>
            {
                object state = null;

                bool loading = true;

                bool finished = check == null;

                if (command.WaitAsync != null)
                {
                    command.WaitAsync(args);
                }

                while (loading)
                {
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        loading = CurrentPreset.Loading || (PlayingPreset != null && PlayingPreset.Loading);
                        if (loading)
                            return;

                        if (get_state != null)
                            state = get_state();

                        command.Command(sender, args);

                        if (check != null)
                            finished = check(state);
                    }
                    );

                    if (loading)
                        Thread.Sleep(20);
                }

                var timer = DateTime.Now;

                while (!finished && (DateTime.Now - timer).TotalMilliseconds < command.CheckTimeoutMS)
                {
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        finished = check(state);
                    });

                    if (!finished)
                        Thread.Sleep(20);
                }
            });
        }

        #region Content
        /// <summary>
        /// Backing value for ContentTypes, built from flags by UpdateContentTypes.
        /// </summary>
        private ShortcutType _contentTypes;
        #endregion
    }
}
