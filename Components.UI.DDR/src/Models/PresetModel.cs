using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Controls;
using Framework.UI;
using Framework.UI.Video;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// One playlist of a deck: its clips, the clip that is selected and the one that plays, the
    /// play settings (loop, single clip, speed, auto play) and the play position the engine
    /// reports. Setting changes of the playing preset are passed on to its DDR.
    /// </summary>
    public class PresetModel : ViewModel
    {
        private ThreadSafeObservableCollection<ClipModel> _clips;
        private ClipModel _selectedClip, _playingClip;
        private bool _loopEnabled, _singleClipEnabled, _autoPlayEnabled, _onPGMAutoPlay;
        private bool _loading, _isWarningOn, _enabled;
        private string _name;
        private double _speed = 100.0, _showOnReplaySpeed = 100.0;
        private double _currentTime, _currentEmbeddedTime, _projectTime, _projectDuration;
        private int _autoPlaySwitcherIndex, _autoPlayInSelectedTransitionIndex, _autoPlayOutSelectedTransitionIndex;
        private autoplay_transition_type_enum _autoPlayInTransitionType, _autoPlayOutTransitionType;

        public PresetModel(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
        }

        public override void Init()
        {
            base.Init();
            // Init can run twice; the list is made once so clips already added are kept.
            if (_clips == null)
                RegisterList(ref _clips);
        }

        public DDRModel DDR
        {
            get { return Parent as DDRModel; }
        }

        public ThreadSafeObservableCollection<ClipModel> Clips
        {
            get { return _clips; }
        }

        /// <summary>
        /// The folder of the preset's own files (titles copied into it, recorded angles); null
        /// when the preset has not been saved to a folder.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// True once the info of every clip in the list has been read.
        /// </summary>
        public bool ClipsInfoLoaded { get; set; }

        /// <summary>
        /// The clip the engine was asked to play and has not yet confirmed.
        /// </summary>
        public ClipModel RequestedPlayingClip { get; set; }

        public ClipModel SelectedClip
        {
            get { return _selectedClip; }
            set
            {
                if (ReferenceEquals(value, _selectedClip))
                    return;

                _selectedClip = value;
                NotifyPropertyChanged("SelectedClip");
                NotifyPropertyChanged("SelectedClipIndex");

                if (DDR != null)
                    DDR.UpdateSelectedClip(this);
            }
        }

        /// <summary>
        /// -1 when no clip is selected; an index outside the list clears the selection.
        /// </summary>
        public int SelectedClipIndex
        {
            get { return _selectedClip == null ? -1 : _clips.IndexOf(_selectedClip); }
            set { SelectedClip = value >= 0 && value < _clips.Count ? _clips[value] : null; }
        }

        public ClipModel PlayingClip
        {
            get { return _playingClip; }
            set
            {
                if (ReferenceEquals(value, _playingClip))
                    return;

                _playingClip = value;
                NotifyPropertyChanged("PlayingClip");
            }
        }

        public bool LoopEnabled
        {
            get { return _loopEnabled; }
            set
            {
                if (value == _loopEnabled)
                    return;

                _loopEnabled = value;
                NotifyPropertyChanged("LoopEnabled", true);
                if (DDR != null)
                {
                    DDR.UpdatePlaylistSettings(this);
                    DDR.UpdateCSStates(this, "LoopEnabled");
                }
            }
        }

        /// <summary>
        /// In single clip mode the engine is given only the playing clip, so the list is sent
        /// again when the mode changes.
        /// </summary>
        public bool SingleClipEnabled
        {
            get { return _singleClipEnabled; }
            set
            {
                if (value == _singleClipEnabled)
                    return;

                _singleClipEnabled = value;
                NotifyPropertyChanged("SingleClipEnabled", true);
                UpdatePlaylist(null, true);
                if (DDR != null)
                    DDR.UpdateCSStates(this, "SingleClipEnabled");
            }
        }

        public bool AutoPlayEnabled
        {
            get { return _autoPlayEnabled; }
            set
            {
                if (value == _autoPlayEnabled)
                    return;

                _autoPlayEnabled = value;
                NotifyPropertyChanged("AutoPlayEnabled", true);
                if (DDR != null)
                    DDR.UpdateCSStates(this, "AutoPlayEnabled");
            }
        }

        /// <summary>
        /// Play speed in percent (100 is normal speed).
        /// </summary>
        public double Speed
        {
            get { return _speed; }
            set
            {
                if (value == _speed)
                    return;

                _speed = value;
                NotifyPropertyChanged("Speed", true);
                if (DDR != null)
                    DDR.UpdatePlaylistSettings(this);
            }
        }

        /// <summary>
        /// Speed in percent applied on top of Speed while the deck is shown on the switcher.
        /// </summary>
        public double ShowOnReplaySpeed
        {
            get { return _showOnReplaySpeed; }
            set
            {
                if (value == _showOnReplaySpeed)
                    return;

                _showOnReplaySpeed = value;
                NotifyPropertyChanged("ShowOnReplaySpeed", true);
            }
        }

        /// <summary>
        /// The switcher row auto play shows the deck on; 0 is the program row.
        /// </summary>
        public int AutoPlaySwitcherIndex
        {
            get { return _autoPlaySwitcherIndex; }
            set
            {
                if (value == _autoPlaySwitcherIndex)
                    return;

                _autoPlaySwitcherIndex = value;
                NotifyPropertyChanged("AutoPlaySwitcherIndex", true);
            }
        }

        public bool OnPGMAutoPlay
        {
            get { return _onPGMAutoPlay; }
            set
            {
                if (value == _onPGMAutoPlay)
                    return;

                _onPGMAutoPlay = value;
                NotifyPropertyChanged("OnPGMAutoPlay", true);
            }
        }

        public autoplay_transition_type_enum AutoPlayInTransitionType
        {
            get { return _autoPlayInTransitionType; }
            set
            {
                if (value == _autoPlayInTransitionType)
                    return;

                _autoPlayInTransitionType = value;
                NotifyPropertyChanged("AutoPlayInTransitionType", true);
            }
        }

        public autoplay_transition_type_enum AutoPlayOutTransitionType
        {
            get { return _autoPlayOutTransitionType; }
            set
            {
                if (value == _autoPlayOutTransitionType)
                    return;

                _autoPlayOutTransitionType = value;
                NotifyPropertyChanged("AutoPlayOutTransitionType", true);
            }
        }

        public int AutoPlayInSelectedTransitionIndex
        {
            get { return _autoPlayInSelectedTransitionIndex; }
            set
            {
                if (value == _autoPlayInSelectedTransitionIndex)
                    return;

                _autoPlayInSelectedTransitionIndex = value;
                NotifyPropertyChanged("AutoPlayInSelectedTransitionIndex", true);
            }
        }

        public int AutoPlayOutSelectedTransitionIndex
        {
            get { return _autoPlayOutSelectedTransitionIndex; }
            set
            {
                if (value == _autoPlayOutSelectedTransitionIndex)
                    return;

                _autoPlayOutSelectedTransitionIndex = value;
                NotifyPropertyChanged("AutoPlayOutSelectedTransitionIndex", true);
            }
        }

        /// <summary>
        /// True while clips are being added or their info read; the playlist is not sent then.
        /// </summary>
        public bool Loading
        {
            get { return _loading; }
            set
            {
                if (value == _loading)
                    return;

                _loading = value;
                NotifyPropertyChanged("Loading");
            }
        }

        /// <summary>
        /// The name shown on the preset's dock tab; the deck sets "1", "2", ... when none is given.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name)
                    return;

                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Set once the deck has bound this preset to its dock tab and bin folder.
        /// </summary>
        public bool BinInitialized { get; set; }

        /// <summary>
        /// Whether the deck shows this preset's tab as usable.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                    return;

                _enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Set while the playing list is near its end and will not loop.
        /// </summary>
        public bool IsWarningOn
        {
            get { return _isWarningOn; }
            set
            {
                if (value == _isWarningOn)
                    return;

                _isWarningOn = value;
                NotifyPropertyChanged("IsWarningOn");
            }
        }

        /// <summary>Position in the playing clip, in seconds.</summary>
        public double CurrentTime
        {
            get { return _currentTime; }
            set
            {
                if (value == _currentTime)
                    return;

                _currentTime = value;
                NotifyPropertyChanged("CurrentTime");
            }
        }

        /// <summary>The playing clip's own timecode at the position, in seconds.</summary>
        public double CurrentEmbeddedTime
        {
            get { return _currentEmbeddedTime; }
            set
            {
                if (value == _currentEmbeddedTime)
                    return;

                _currentEmbeddedTime = value;
                NotifyPropertyChanged("CurrentEmbeddedTime");
            }
        }

        /// <summary>Position in the whole list, in seconds.</summary>
        public double ProjectTime
        {
            get { return _projectTime; }
            set
            {
                if (value == _projectTime)
                    return;

                _projectTime = value;
                NotifyPropertyChanged("ProjectTime");
            }
        }

        /// <summary>Length of the whole list, in seconds.</summary>
        public double ProjectDuration
        {
            get { return _projectDuration; }
            set
            {
                if (value == _projectDuration)
                    return;

                _projectDuration = value;
                NotifyPropertyChanged("ProjectDuration");
            }
        }

        /// <summary>
        /// Numbers the tiles 1, 2, ... in list order. A transition right after a clip is bound to
        /// it: it is drawn between that clip and the next, takes that clip's number and is counted
        /// in the clip's CountOfBoundTransitionsToThisClip. With updatePlaylist the list is sent
        /// again afterwards.
        /// </summary>
        public void UpdateDisplayIndices(bool updatePlaylist = false)
        {
            int displayIndex = 0;
            for (int i = 0; i < _clips.Count; i++)
            {
                var clip = _clips[i];
                clip.CountOfBoundTransitionsToThisClip = 0;
                clip.IsBoundTransition = clip.IsTransition && i > 0 && !_clips[i - 1].IsTransition;

                if (clip.IsBoundTransition)
                    _clips[i - 1].CountOfBoundTransitionsToThisClip++;
                else
                    displayIndex++;
                clip.DisplayIndex = displayIndex;
            }

            if (updatePlaylist)
                UpdatePlaylist(null, true);
        }

        /// <summary>
        /// Sends the list to the engine when this preset plays. In single clip mode only the
        /// playing clip is in the engine's list, so a change to another clip is sent only when
        /// forced.
        /// </summary>
        public void UpdatePlaylist(ClipModel clip, bool force = false)
        {
            if (DDR == null || Loading)
                return;

            if (!force && clip != null && SingleClipEnabled && !ReferenceEquals(clip, PlayingClip))
                return;

            DDR.UpdatePlaylist(this, clip == null ? (IEnumerable<ClipModel>)_clips : new[] { clip });
        }

        /// <summary>
        /// Reads the info of the given clips (all clips when null) in the background; loaded gets
        /// the clips once they are read.
        /// </summary>
        public void LoadClipsInfo(IEnumerable<ClipModel> clips = null, Action<IEnumerable<ClipModel>> loaded = null)
        {
            var list = (clips ?? _clips).ToArray();
            ClipInfoLoader.Instance.Add(list, () =>
            {
                ClipsInfoLoaded = _clips.All(x => x.InfoLoaded);
                if (loaded != null)
                    loaded(list);
            });
        }

        /// <summary>
        /// Removes the clip at index; the selection and the playing clip are cleared when they
        /// were that clip. False when the index is outside the list.
        /// </summary>
        public bool RemoveClip(int index)
        {
            if (index < 0 || index >= _clips.Count)
                return false;

            var clip = _clips[index];
            if (!RemoveFromList(index, _clips))
                return false;

            if (ReferenceEquals(clip, SelectedClip))
                SelectedClip = null;
            if (ReferenceEquals(clip, PlayingClip))
                PlayingClip = null;
            return true;
        }

        protected override void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.ProcessCollectionChanged(sender, e);
            if (DDR != null)
                DDR.UpdateRecordingItems(this, e);
        }

        public override bool GetXML(XElement elm)
        {
            return GetXML(elm, null);
        }

        /// <summary>
        /// Writes the settings as attributes and each clip as a "clip" element; path_converter
        /// rewrites the clip paths.
        /// </summary>
        public bool GetXML(XElement elm, Func<string, string> path_converter)
        {
            if (elm == null)
                return false;

            elm.Add(
                new XAttribute("loop", LoopEnabled),
                new XAttribute("single_clip", SingleClipEnabled),
                new XAttribute("auto_play", AutoPlayEnabled),
                new XAttribute("speed", Speed),
                new XAttribute("show_on_replay_speed", ShowOnReplaySpeed),
                new XAttribute("auto_play_switcher_index", AutoPlaySwitcherIndex),
                new XAttribute("on_pgm_auto_play", OnPGMAutoPlay),
                new XAttribute("auto_play_in_transition_type", (int)AutoPlayInTransitionType),
                new XAttribute("auto_play_out_transition_type", (int)AutoPlayOutTransitionType),
                new XAttribute("auto_play_in_transition_index", AutoPlayInSelectedTransitionIndex),
                new XAttribute("auto_play_out_transition_index", AutoPlayOutSelectedTransitionIndex),
                new XAttribute("selected_clip", SelectedClipIndex));

            foreach (var clip in _clips.ToArray())
            {
                var xClip = new XElement("clip");
                clip.GetXML(xClip, path_converter);
                elm.Add(xClip);
            }
            return true;
        }

        public override void SetXML(XElement elm)
        {
            SetXML(elm, null);
        }

        /// <summary>
        /// Replaces the clips with those in elm (transitions by their type attribute) and reads
        /// the settings; a missing attribute keeps the current value.
        /// </summary>
        public void SetXML(XElement elm, Func<string, string> path_converter)
        {
            if (elm == null)
                return;

            bool b;
            double d;
            int i;
            if (elm.TryGetValueFromAttribute("loop", out b)) LoopEnabled = b;
            if (elm.TryGetValueFromAttribute("single_clip", out b)) SingleClipEnabled = b;
            if (elm.TryGetValueFromAttribute("auto_play", out b)) AutoPlayEnabled = b;
            if (elm.TryGetValueFromAttribute("on_pgm_auto_play", out b)) OnPGMAutoPlay = b;
            if (elm.TryGetValueFromAttribute("speed", out d)) Speed = d;
            if (elm.TryGetValueFromAttribute("show_on_replay_speed", out d)) ShowOnReplaySpeed = d;
            if (elm.TryGetValueFromAttribute("auto_play_switcher_index", out i)) AutoPlaySwitcherIndex = i;
            if (elm.TryGetValueFromAttribute("auto_play_in_transition_type", out i)) AutoPlayInTransitionType = (autoplay_transition_type_enum)i;
            if (elm.TryGetValueFromAttribute("auto_play_out_transition_type", out i)) AutoPlayOutTransitionType = (autoplay_transition_type_enum)i;
            if (elm.TryGetValueFromAttribute("auto_play_in_transition_index", out i)) AutoPlayInSelectedTransitionIndex = i;
            if (elm.TryGetValueFromAttribute("auto_play_out_transition_index", out i)) AutoPlayOutSelectedTransitionIndex = i;

            SelectedClip = null;
            PlayingClip = null;
            _clips.Clear();
            foreach (var xClip in elm.Elements("clip"))
            {
                int type;
                var isTransition = xClip.TryGetValueFromAttribute("type", out type) && (ShortcutType)type == ShortcutType.Transition;
                var clip = isTransition ? AddDefaultTransition(_clips) : AddDefaultClip(_clips);
                clip.SetXML(xClip, path_converter);
            }
            ClipsInfoLoaded = _clips.Count == 0;
            UpdateDisplayIndices();

            if (elm.TryGetValueFromAttribute("selected_clip", out i))
                SelectedClipIndex = i;
        }
    }
}
