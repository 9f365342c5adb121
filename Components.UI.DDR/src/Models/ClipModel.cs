/*
 * Holds the state of one DDR playlist clip: its file path, in and out points, timing, audio level,
 * macros, thumbnail and transcoding flags. Most setters return early on an unchanged value, raise
 * change notifications for the property and for any values derived from it, and usually call
 * Preset.UpdatePlaylist so the playlist sees the change. Setting RelativePath drives the load
 * path: it normalizes the path against the session directory, checks the file exists, reads a
 * recorded audio level from a side stream, decides whether to transcode, and reassigns Id when the
 * file is replaced. Once InfoLoaded is true, AudioLevel and Comment changes are sent to macros as
 * shortcuts addressed by tag or index. GetXML and SetXML persist the clip, and SetXML clears
 * InfoLoaded first so that restoring values does not send those shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Xml.Linq;
using API;
using Components.UI.Config;
using Components.UI.Shortcuts;
using System.Collections.Specialized;
using Components.UI.Macros;
using Framework.UI.Video;
using System.IO;
using Framework.UI;
using Processing.QuickTime.CLR;
using FrameWork.Win32Utilities;
using Components.UI.Controls;
using Components.UI.VideoControls;
using Framework.UI.Video.Events;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// Represents a single clip for DDR.
    /// </summary>
    public class ClipModel : ViewModel, IClipThumbnail
    {
        /// <summary>
        /// Two slots filled by the Id setter: slot 0 holds the id before the most recent change and
        /// slot 1 holds the id after it.
        /// </summary>
        internal int[] UsedIds { get; private set; } = new int[2];
        /// <summary>
        /// Shared counter behind Id. Interlocked.Increment returns the incremented value, so
        /// subtracting 1 hands out the old value: the first clip gets 1 and the counter moves to 2.
        /// </summary>
        private static int _globalIndex = 1;
        /// <summary>
        /// A ratio rather than decibels; it is converted with AudioUtilities.RatioToDB wherever it
        /// is sent to macros or written to the status XML.
        /// </summary>
        private double _audioLevel = 1.0;
        /// <summary>
        /// Only _isPaused starts as true; the other flags on this line start false.
        /// </summary>
        private bool _isValid, _isTitle, _hasAudio, _isPaused = true;
        private double _frameRate, _startTime, _duration;
        private double _speed = 100.0;
        private ShortcutType _type;
        private bool _infoLoaded;
        private bool _canChangeInOutPointWhenPlaying;
        private bool _isTransition, _isBoundTransition;
        private int _displayIndex;
        private double _clipIn, _clipOut;
        private double? _recordedAudioLevel;
        private bool _recording;
        private bool _isplaying;
        private string _alias, _comment;
        private string _path;
        private string _relativePath;
        private string _tag;
        private string _thumbnailPath = string.Empty;
        private int _chopIndex;

        /// <summary>
        /// Read once when the type is first used, with trailing slashes and backslashes trimmed so
        /// that RelativePath can test value[SessionDir.Length] for a separator.
        /// </summary>
        private static string SessionDir = SessionHandler.GetSessionHandler().GetDirectory().TrimEnd('\\', '/');

        /// <summary>
        ///  Initializes a new instance of the Clip class.
        /// </summary>
        /// <param name="parent"> Parent object </param>
        public ClipModel(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
            // Draws the next value from the shared counter. Because _id starts at 0, this always
            // runs the Id setter, which fills UsedIds with { 0, new id }; InfoLoaded is still
            // false, so no playlist update happens here.
            Id = System.Threading.Interlocked.Increment(ref _globalIndex) - 1;
            // The two triggers are created here and never replaced in the shown code.
            // StartMacroName and StopMacroName read and write their ID property directly.
            m_SelectedOnEvent = new DDREventTrigger() { Name = "OnEvent", IsGloballyEnabled = true };
            m_SelectedOffEvent = new DDREventTrigger() { Name = "OffEvent", IsGloballyEnabled = true };
       }

        /// <summary>
        /// Something unique for the clip. Used to track the clip when it may be 
        /// deferred to the outside (when using iioutput). Each clip in the playlist 
        /// MUST have a unique id or strange things will happen.
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            internal set
            {
                if (value == _id)
                    return;
                // Clears OnOutput whenever the id changes.
                OnOutput = false;

                // Records the old id before overwriting it, so that code holding UsedIds can
                // relate both the previous and the current id to this clip.
                UsedIds[0] = _id;
                UsedIds[1] = value;
                _id = value;

                // Only a loaded, playable clip is pushed to the playlist. The second argument is
                // true here, unlike the false passed almost everywhere else in this class.
                if (InfoLoaded && IsValid)
                    Preset.UpdatePlaylist(this, true);
            }
        }

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        ///  Gets and sets the index of this clip.
        /// </summary>
        [Fc4Default]
        public int DisplayIndex
        {
            get
            {
                return _displayIndex;
            }

            set
            {
                if (value == _displayIndex)
                    return;

                _displayIndex = value;
                NotifyPropertyChanged("DisplayIndex");
            }
        }


        /// <summary>
        /// Gets the duration of this clip formatted as a string
        /// </summary>
        [Fc4Default]
        public string DisplayDuration
        {
            get
            {
                // Formats CalculatedDuration with the clip's frame rate and trims the result. The
                // setter discards its value and exists only alongside the getter.
                return (TimeCodeUtilities.TrimTimeString(TimeCodeUtilities.ConvertSecondsToString(CalculatedDuration, Framerate)));
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the duration of this clips between in/out points, if specified
        /// </summary>
        [Fc4Default]
        public double CalculatedDuration
        {
            get
            {
                // A ClipOut of 0 means no out point is set, so the end of the file is used.
                var clipOut = ClipOut == 0 ? Duration : ClipOut;
                // Worked example with Duration 10, ClipIn 2 and ClipOut 12: when not recording,
                // min(10, 12) - 2 = 8. While recording, the file is still growing, so the out
                // point is not capped by Duration and the result is 12 - 2 = 10. A negative ClipIn
                // counts as 0.
                return (IsRecording ? clipOut : Math.Min(Duration, clipOut)) - Math.Max(0, ClipIn);
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets and sets whether or not this clip is in playing mode.
        /// </summary>
        [Fc4Default]
        public bool IsPlaying
        {
            get { return _isplaying; }

            set
            {
                if (value == _isplaying)
                    return;

                // Starting playback begins a new selection interval and clears its end. Stopping
                // only stamps the end, so the start time is kept.
                if (value)
                {
                    _timeSelectedStarted = DateTime.Now;
                    _timeSelectedEnded = null;
                }
                else
                {
                    _timeSelectedEnded = DateTime.Now;
                }

                _isplaying = value;

                NotifyPropertyChanged("IsPlaying");
            }
        }

        /// <summary>
        /// Gets and sets whether or not this clip is in paused mode.
        /// </summary>
        [Fc4Default]
        public bool IsPaused
        {
            get { return _isPaused; }

            set
            {
                if (value == _isPaused)
                    return;

                // Pausing stamps the end of the playing interval before LogDdr is called, so the
                // log sees a complete interval. It then restarts the selection timer. Unpausing
                // starts a new playing interval and clears its end.
                if (value == true)
                {
                    _timePlayingEnded = DateTime.Now;
                    Preset.DDR.LogDdr(this);

                    _timeSelectedStarted = DateTime.Now;
                }
                else
                {
                    _timePlayingStarted = DateTime.Now;
                    _timePlayingEnded = null;
                }

                _isPaused = value;

                NotifyPropertyChanged("IsPaused");
            }
        }

        /// <summary>
        /// Gets and sets whether or not this clip is recording.
        /// </summary>
        [Fc4Default]
        public bool IsRecording
        {
            get { return _recording; }
            set
            {
                if (value == _recording)
                    return;

                _recording = value;
                NotifyPropertyChanged("IsRecording");
            }
        }

        /// <summary>
        /// Gets whether a start or stop macro is attached to this clip.
        /// </summary>
        public bool IsMacroAttached
        {
            get
            {
                // "[none]" is compared case-insensitively because the macro-name getters return
                // that text when no macro is set. An empty or null name also counts as no macro.
                return
                    (!string.IsNullOrEmpty(StartMacroName) && string.Compare(StartMacroName, "[none]", true) != 0) ||
                    (!string.IsNullOrEmpty(StopMacroName) && string.Compare(StopMacroName, "[none]", true) != 0);
            }
            set
            {
                // The value is ignored, because the getter is computed from the macro names.
                // Assigning anything only raises the change notification.
                NotifyPropertyChanged("IsMacroAttached");
            }
        }

        /// <summary>
        /// Gets and sets the id of the macro that should be triggered when the clip begins playback.
        /// </summary>
        [VmBinding]
        [Fc4Default]
        public string StartMacroName
        {
            get
            {
                // An empty Guid is shown as "[none]". As a result this getter never returns null
                // or an empty string.
                if (m_SelectedOnEvent.ID == Guid.Empty)
                {
                    return "[none]";
                }
                else
                {
                    return m_SelectedOnEvent.ID.ToString();
                }
            }
            set
            {
                // Compares against the getter's text, so assigning "[none]" when no macro is set,
                // or the same Guid string again, does nothing.
                if (value == StartMacroName)
                    return;

                // Null, empty or any casing of "[none]" clears the macro. Any other text is parsed
                // with new Guid(value), which throws FormatException if the text is not a Guid.
                if (string.IsNullOrEmpty(value) || string.Compare(value, "[none]", true) == 0)
                {
                    m_SelectedOnEvent.ID = Guid.Empty;
                }
                else
                {
                    m_SelectedOnEvent.ID = new Guid(value);
                }

                NotifyPropertyChanged("StartMacroName", true);
                // IsMacroAttached depends on this value, so its notification is raised too.
                NotifyPropertyChanged("IsMacroAttached");
            }
        }


        /// <summary>
        /// Gets and sets the id of the macro that should be triggered when the clip finishes playback.
        /// </summary>
        [VmBinding]
        [Fc4Default]
        public string StopMacroName
        {
            get
            {
                // Mirrors StartMacroName for the off event: an empty Guid reads as "[none]".
                if (m_SelectedOffEvent.ID == Guid.Empty)
                {
                    return "[none]";
                }
                else
                {
                    return m_SelectedOffEvent.ID.ToString();
                }
            }
            set
            {
                if (value == StopMacroName)
                    return;

                // Same rule as StartMacroName: null, empty or "[none]" clears the trigger ID, and
                // any other text must parse as a Guid.
                if (string.IsNullOrEmpty(value) || string.Compare(value, "[none]", true) == 0)
                {
                    m_SelectedOffEvent.ID = Guid.Empty;
                }
                else
                {
                    m_SelectedOffEvent.ID = new Guid(value);
                }

                NotifyPropertyChanged("StopMacroName", true);
                NotifyPropertyChanged("IsMacroAttached");
            }
        }

        /// <summary>
        /// Gets and sets if this clip is able to be played.
        /// </summary>
        [Fc4Default]
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid == value)
                    return;

                _isValid = value;
                NotifyPropertyChanged("IsValid");

                // An invalid clip cannot keep a pending transcode. When a clip becomes valid
                // again, ShouldTranscode is re-announced so bindings pick up a value that was set
                // while the clip was invalid.
                if (value == false)
                    ShouldTranscode = false;
                else if (ShouldTranscode)
                    NotifyPropertyChanged("ShouldTranscode");

                // Runs on every validity change, in either direction.
                Preset.UpdatePlaylist(this, false);
            }
        }

        /// <summary>
        /// Gets and sets if this clip is a title source.
        /// </summary>
        [Fc4Default]
        public bool IsTitle
        {
            get { return _isTitle; }
            set
            {
                if (_isTitle == value)
                    return;

                _isTitle = value;
                NotifyPropertyChanged("IsTitle");

                // Title sources are never transcoded; clearing the flag when IsTitle becomes false
                // does not restore it.
                if (value)
                    ShouldTranscode = false;
            }
        }

        /// <summary>
        /// Gets and sets if this DDR item is a transition
        /// </summary>
        public bool IsTransition
        {
            get { return _isTransition; }
            set
            {
                if (_isTransition == value)
                    return;

                _isTransition = value;
                NotifyPropertyChanged("IsTransition");

                // Becoming a transition cancels transcoding and renumbers the preset's display
                // indices. Going back to a normal clip does neither.
                if (value)
                {
                    ShouldTranscode = false;
                    Preset.UpdateDisplayIndices(false);
                }
            }
        }

        public bool IsBoundTransition
        {
            get { return _isBoundTransition; }
            set
            {
                if (_isBoundTransition == value)
                    return;

                _isBoundTransition = value;
                NotifyPropertyChanged("IsBoundTransition");
            }
        }

        /// <summary>
        /// Gets if this clip is a from a video file containing audio.
        /// </summary>
        public bool HasAudio
        {
            get { return _hasAudio; }
            set
            {
                if (_hasAudio == value)
                    return;

                _hasAudio = value;
                NotifyPropertyChanged("HasAudio");
            }
        }

        /// <summary>
        /// An alias for the file represented by this clip.
        /// </summary>
        [VmBinding]
        public string Alias
        {
            get
            {
                return _alias;
            }

            set
            {
                if (_alias == value)
                    return;

                _alias = value;

                NotifyPropertyChanged("Alias", true);

                // If this clip is the one playing in its preset, the datalink is refreshed so the
                // new alias is shown. The null checks let this run while the clip has no preset.
                if (Preset != null && Preset.PlayingClip == this && Preset.DDR != null)
                    Preset.DDR.NLEUpdateDatalink();
            }
        }

        /// <summary>
        /// Set only by LookupRecordLevel from the file's side stream. It stays null when no level
        /// was found.
        /// </summary>
        public double? RecordedAudioLevel
        {
            get { return _recordedAudioLevel; }
        }

        /// <summary>
        /// Gets and sets the audio level of this clip.
        /// </summary>
        [Fc4Default(Fc4Default.DefaultType.Value, 1d)]
        [VmBinding]
        public double AudioLevel
        {
            get { return _audioLevel; }
            set
            {
                if (_audioLevel == value)
                    return;

                _audioLevel = value;
                NotifyPropertyChanged("AudioLevel", true, true);

                // Before the clip info is loaded, including during SetXML, which clears InfoLoaded
                // first, the level is only stored and no shortcut is sent.
                if (!InfoLoaded)
                    return;

                var args = new ShortcutEventArgs();
                args.ShortcutName = Preset.DDR.ShortcutsPrefix + "_set_audio_level";

                // The macro addresses the clip by tag when it has one, and otherwise by its
                // current position in Preset.Clips.
                if (string.IsNullOrEmpty(Tag))
                    args.SetValue("clip_index", Preset.Clips.IndexOf(this));
                else
                    args.SetValue("clip_tag", Tag);

                args.SetValue("level", AudioUtilities.RatioToDB(value));

                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
            }
        }

        /// <summary>
        /// Gets and sets the file path for this clip relative to the preset media folder, if it is a file in that folder.
        /// </summary>
        [VmBinding("Filename")]
        public string RelativePath
        {
            get
            {
                return _relativePath;
            }

            set
            {
                // Null, empty or unchanged values are ignored, so this setter can never clear the
                // path.
                if (string.IsNullOrEmpty(value) || value == _relativePath)
                    return;

                // Despite its name, isUNC is true only for a path that starts with a slash or
                // backslash but is not a UNC share path. Such a path is treated as relative to the
                // session directory.
                bool isUNC = !string.IsNullOrEmpty(value) && (value.StartsWith(@"\") || value.StartsWith("/")) && !IoPathUtilities.PathIsUNC(value);
                // Worked example with SessionDir C:\S: "C:\S\media\a.mov" becomes relative
                // "\media\a.mov", while "C:\SX\a.mov" is kept whole, because the character at
                // SessionDir.Length must be a separator. The length check keeps that index in
                // range.
                if (!isUNC && !string.IsNullOrEmpty(value) && value.Length > SessionDir.Length && value.StartsWith(SessionDir, StringComparison.OrdinalIgnoreCase) && (value[SessionDir.Length] == '\\' || value[SessionDir.Length] == '/'))
                {
                    _relativePath = value.Remove(0, SessionDir.Length).TrimStart('\\', '/');
                    _relativePath = @"\" + _relativePath;
                }
                else
                {
                    _relativePath = value;
                }

                var old_path = _path;

                // A session-relative value is joined onto SessionDir. For example, "\media\a.mov"
                // gives C:\S\media\a.mov, and any other value is used as the full path unchanged.
                _path = isUNC ? SessionDir + _relativePath : value;

                NotifyPropertyChanged("RelativePath", true, true);

                // Reset until the existence check below reports its result.
                FileExists = false;

                // Marks the last stage reached in the callback, so that the debug output in the
                // catch block can say where the exception happened.
                int part = 0;

                try
                {
                    ClipInfoLoader.DoesFileExist(_path, exists =>
                    {
                        FileExists = exists;

                        // old_path was captured before _path changed. If they are equal, the path
                        // did not really move and only FileExists needed refreshing.
                        if (old_path == _path)
                            return;

                        NotifyPropertyChanged("Path");

                        // A missing file is marked as loaded so it can still appear in the
                        // playlist. _relativePath is reset to the raw input, which undoes the
                        // session-directory trimming above.
                        if (!FileExists)
                        {
                            InfoLoaded = true;
                            _relativePath = value;
                            return;
                        }

                        part = 1;

                        // "fade" is a built-in transition name, not a file. For any other path
                        // missing at its given location, the same path is searched for on other
                        // drives. A match is assigned through Path, which re-enters this setter
                        // with the found path, so the rest of this pass is skipped.
                        if (_path != "fade" && !File.Exists(_path))
                        {
                            var filepath = IoPathUtilities.FindFilePathAmongDrives(_path);

                            if (!string.IsNullOrEmpty(filepath) && File.Exists(filepath))
                            {
                                Path = filepath;
                                return;
                            }
                        }

                        part = 2;

                        bool isImage = this.Type == ShortcutType.Bitmap;

                        part = 3;

                        if (!string.IsNullOrEmpty(_path) && SupportsTranscoding)
                        {
                            // On NTFS the colon names an alternate data stream of the clip file
                            // itself. On other drives a separate file with the name appended after
                            // a dot is used instead.
                            string fn = _path + (IoPathUtilities.DriveIsNTFS(_path, true) ? ":" : ".") + "NTK_Audio_Level";

                            // For UNC paths, the level lookup and the format probe run on a
                            // thread-pool task rather than on the calling thread.
                            if (IoPathUtilities.PathIsUNC(_path))
                            {
                                Task.Run(() =>
                                {
                                    LookupRecordLevel(fn);

                                    // Only playable video files are probed: not images,
                                    // transitions or titles, and not files already marked for
                                    // transcoding or that the transcoder cannot handle. A file is
                                    // marked for transcoding when it lacks either a preview stream
                                    // or a video index stream.
                                    if (!isImage && !IsTransition && !IsTitle && !ShouldTranscode && Transcoder.Instance.SupportsTranscoding(_path))
                                    {
                                        using (var formatInfo = new RecordingFileInfo(_path))
                                            ShouldTranscode = !formatInfo.HasPreviewStream() || !formatInfo.HasVideoIndexStream();
                                    }
                                });
                            }
                            else
                            {
                                LookupRecordLevel(fn);

                                if (!isImage && !IsTransition && !IsTitle && !ShouldTranscode && Transcoder.Instance.SupportsTranscoding(_path))
                                {
                                    using (var formatInfo = new RecordingFileInfo(_path))
                                        ShouldTranscode = !formatInfo.HasPreviewStream() || !formatInfo.HasVideoIndexStream();
                                }
                            }

                        }
                        else
                            ShouldTranscode = false;

                        part = 4;

                        // When an existing path is replaced, the clip gets a fresh Id so the
                        // playlist treats the new file as a new item. The thumbnail is also
                        // refreshed. The first assignment, when old_path was empty, keeps the
                        // constructor's Id.
                        if (!string.IsNullOrEmpty(old_path))
                        {
                            Id = System.Threading.Interlocked.Increment(ref _globalIndex) - 1;
                            Preset.UpdatePlaylist(this, false);
                            Preset.DDR.OnThumbnailChanged(this);
                        }

                        // Clips being transcoded are left out of the recording-items update.
                        // Otherwise the clip is reported as added.
                        if (!IsTranscoding)
                            Preset.DDR.UpdateRecordingItems(Preset, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this));

                        if (InfoLoaded)
                            Preset.UpdatePlaylist(this, false);
                    });
                }
                catch (Exception e)
                {
                    // Logs the exception together with the stage number reached in the callback.
                    Utilities.FrameworkDebugOutput(e.ToString(), "WPF");
                    Utilities.FrameworkDebugOutput("In Relative Path part " + part, "WPF");
                }
            }
        }

        /// <summary>
        /// Gets the file path of the clip shortcut
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                if (value == _path)
                    return;

                // Keeps the requested path before ReplaceDuplicatePath can swap it through the ref
                // argument. GetXML saves it as original_path.
                OriginalPath = value;
                Transcoder.Instance.ReplaceDuplicatePath(this, ref value);

                // Checked again because the replacement may turn the value into the current path.
                if (value == _path)
                    return;

                // Normalization, the existence check and the format probing all happen in the
                // RelativePath setter. _path is set there, so the checks below see the new path.
                RelativePath = value;

                // An empty value is ignored by RelativePath, so nothing further is queued for it.
                if (string.IsNullOrEmpty(value))
                    return;

                // Clip info is queued for loading only when the preset's clips were already loaded
                // and the preset is not itself loading. In those two states, loading is left to
                // the preset's own pass.
                if (Preset.ClipsInfoLoaded && !Preset.Loading && !string.IsNullOrEmpty(_path))
                    ClipInfoLoader.Instance.Add(this);

                Preset.DDR.OnThumbnailChanged(this);
            }
        }

        public string OriginalPath { get; private set; }

        /// <summary>
        /// Gets and sets the comment for this clip.
        /// </summary>
        [VmBinding]
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                if (_comment == value)
                    return;

                _comment = value;

                NotifyPropertyChanged("Comment", true);

                // As with Alias, the datalink is refreshed when this clip is the one playing.
                if (Preset != null && Preset.PlayingClip == this && Preset.DDR != null)
                    Preset.DDR.NLEUpdateDatalink();

                if (!InfoLoaded)
                    return;

                var args = new ShortcutEventArgs();
                args.ShortcutName = Preset.DDR.ShortcutsPrefix + "_set_clip_comment";

                if (string.IsNullOrEmpty(Tag))
                    args.SetValue("clip_index", Preset.Clips.IndexOf(this));
                else
                    args.SetValue("clip_tag", Tag);

                // A null comment is sent as an empty string so the macro always receives a value.
                args.SetValue("comment", value ?? string.Empty);

                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
            }
        }

        /// <summary>
        /// Gets and sets the duration of this clip in seconds.
        /// </summary>
        [VmBinding]
        public double Duration
        {
            get
            {
                return _duration;
            }

            set
            {
                if (_duration == value)
                    return;

                _duration = value;

                // UIDuration, CalculatedDuration, DisplayDuration and SafeClipOut are all computed
                // from Duration, so each is re-announced.
                NotifyPropertyChanged("Duration", true, true);
                NotifyPropertyChanged("UIDuration");
                NotifyPropertyChanged("CalculatedDuration");
                NotifyPropertyChanged("DisplayDuration");
                NotifyPropertyChanged("SafeClipOut");

                Preset.UpdatePlaylist(this, false);
            }
        }


        /// <summary>
        /// Gets and sets the framerate of this clip. Used for some calculations.
        /// </summary>

        public double Framerate
        {
            get
            {
                return _frameRate;
            }

            set
            {
                if (_frameRate == value)
                    return;

                _frameRate = value;

                // UIDuration and DisplayDuration use the frame rate, so both are re-announced.
                NotifyPropertyChanged("Framerate");
                NotifyPropertyChanged("UIDuration");
                NotifyPropertyChanged("DisplayDuration");
            }
        }

        /// <summary>
        /// Gets and sets the start time of this clip (for embedded clips usually).
        /// </summary>
        [Fc4Default]
        public double StartTime
        {
            get
            {
                return _startTime;
            }

            set
            {
                if (_startTime == value)
                    return;

                _startTime = value;

                // The embedded in and out points add StartTime, so both are re-announced.
                NotifyPropertyChanged("StartTime");
                NotifyPropertyChanged("EmbeddedClipIn");
                NotifyPropertyChanged("EmbeddedClipOut");
            }
        }

        /// <summary>
        /// Gets and sets the in point (the in point to use for playback).
        /// </summary>
        [VmBinding("In")]
        public double ClipIn
        {
            get
            {
                return _clipIn;
            }

            set
            {
                if (value == _clipIn)
                    return;

                // An in point at or past the out point clears the out point, which then means end
                // of file. For example, with in 2 and out 5, setting in to 6 gives the range 6 to
                // Duration. ClipOut is reset before _clipIn changes, so the ClipOut setter's own
                // check still compares against the old in point.
                if (value >= ClipOut)
                    ClipOut = 0;

                _clipIn = value;

                NotifyPropertyChanged("ClipIn", true, true);
                NotifyPropertyChanged("EmbeddedClipIn");
                NotifyPropertyChanged("CalculatedDuration");
                NotifyPropertyChanged("DisplayDuration");

                Preset.UpdatePlaylist(this, false);
            }
        }

        /// <summary>
        /// Gets and sets the out point (the out point to use for playback).
        /// </summary>
        [VmBinding("Out")]
        public double ClipOut
        {
            get
            {
                return _clipOut;
            }

            set
            {
                if (value == _clipOut)
                    return;

                // A positive out point at or before the in point resets the in point to 0. For
                // example, with in 4, setting out to 3 gives the range 0 to 3. An out point of 0
                // means end of file and never resets the in point.
                if (value > 0 && value <= ClipIn)
                    ClipIn = 0;

                _clipOut = value;

                NotifyPropertyChanged("ClipOut", true, true);
                NotifyPropertyChanged("SafeClipOut");
                NotifyPropertyChanged("EmbeddedClipOut");
                NotifyPropertyChanged("CalculatedDuration");
                NotifyPropertyChanged("DisplayDuration");

                Preset.UpdatePlaylist(this, false);
            }
        }

        /// <summary>
        /// In point + Start time. Full resolution sample counted as in point in the clip within a file.
        /// </summary>
        public double EmbeddedClipIn
        {
            get
            {
                // Returns StartTime + ClipIn. For example, StartTime 30 and ClipIn 2 give 32. The
                // assignment goes through an empty setter and stores nothing.
                return EmbeddedClipIn = StartTime + ClipIn;
            }
            set
            {
            }
        }

        /// <summary>
        /// Out point + Start time. Full resolution sample counted as out point within a file.
        /// </summary>
        public double EmbeddedClipOut
        {
            get
            {
                // Uses Duration when no out point is set. For example, StartTime 30, ClipOut 0 and
                // Duration 10 give 40.
                return StartTime + (ClipOut == 0 ? Duration : ClipOut);
            }
            set
            {
            }
        }

        /// <summary>
        /// For sliders.
        /// </summary>
        public double SafeClipOut
        {
            get
            {
                // Sliders need a concrete end, so an unset out point (0) reads as the full
                // Duration.
                if (ClipOut == 0)
                    return Duration;

                return ClipOut;
            }
            set
            {
                // Compares against the effective out point. With ClipOut 0 and Duration 10, moving
                // the slider to 10 changes nothing. Moving it to 8 stores ClipOut 8, and a later
                // move to 10 stores an explicit out point equal to Duration.
                if (ClipOut == 0 ? Duration == value : ClipOut == value)
                    return;

                ClipOut = value;
                NotifyPropertyChanged("SafeClipOut");
            }
        }


        /// <summary>
        /// For UI.
        /// </summary>
        public double UIDuration
        {
            get
            {
                // Duration minus one frame. For example, 10 s at 25 fps gives 9.96.
                return Duration - 1.0 / Framerate;
            }
        }

        /// <summary>
        ///  Gets and sets the chop index, if there is one.
        /// </summary>
        public int ChopIndex
        {
            get
            {
                return _chopIndex;
            }
            set
            {
                if (_chopIndex == value)
                    return;

                _chopIndex = value;
                NotifyPropertyChanged("ChopIndex");
            }
        }

        /// <summary>
        /// Gets and sets the tag for this clip.
        /// </summary>
        [VmBinding]
        public string Tag
        {
            get
            {
                return _tag;
            }

            set
            {
                if (_tag == value)
                    return;

                _tag = value;
                NotifyPropertyChanged("Tag", true);
            }
        }

        /// <summary>
        /// Gets and sets the speed at which this clip should play back.
        /// </summary>
        [VmBinding]
        public double Speed
        {
            get
            {
                return _speed;
            }

            set
            {
                if (_speed == value)
                    return;

                _speed = value;

                // The playlist is told through the three-argument notification, and directly below
                // once the clip info has loaded.
                NotifyPropertyChanged("Speed", true, true);

                if (InfoLoaded)
                    Preset.UpdatePlaylist(this, false);
            }
        }

        /// <summary>
        /// If the clip type can handle speed modification
        /// </summary>
        public bool CanSetSpeed
        {
            get
            {
                // Still images and wrappers cannot change speed. CanChangeInOutPointWhenPlaying in
                // the Type setter uses the same two types.
                return Type != ShortcutType.Bitmap && Type != ShortcutType.Wrapper;
            }
        }

        /// <summary>
        /// Gets and sets the thumbnail path for this clip.
        /// </summary>
        [VmBinding]
        public string ThumbnailPath
        {
            get
            {
                return _thumbnailPath;
            }

            set
            {
                if (_thumbnailPath == value)
                    return;

                // The old file is deleted only after the new path is stored and announced. A
                // failed delete is ignored, so the property change still takes effect.
                var oldThumbPath = _thumbnailPath;

                _thumbnailPath = value;

                NotifyPropertyChanged("ThumbnailPath", true);

                if (!string.IsNullOrEmpty(oldThumbPath) && File.Exists(oldThumbPath))
                {
                    try
                    {
                        File.Delete(oldThumbPath);
                    }
                    catch { }
                }

                // Any explicit thumbnail assignment clears IgnoreThumbnailOnLoad.
                IgnoreThumbnailOnLoad = false;

                // Only the preset currently shown raises the thumbnail-changed event.
                if (Preset.DDR.CurrentPreset == Preset)
                    Preset.DDR.OnThumbnailChanged(this);
            }
        }

        /// <summary>
        /// Sets the thumbnail, optionally through a hardlink to the file passed in path
        /// </summary>
        public void SetThumbnail(string path, bool createHardlink)
        {
            var actualPath = path;

            // Without a hard link, ThumbnailPath points at the caller's file. The ThumbnailPath
            // setter deletes the previous thumbnail when it is replaced, and with a hard link that
            // delete removes only the link's name, leaving the file at path in place.
            if (!string.IsNullOrEmpty(path) & createHardlink)
            {
                // Each preset gets its own folder under the session directory, named after the DDR
                // and the preset's index in its DDR's Presets list. The file name is a new Guid
                // plus the source extension, so links never collide.
                var location = System.IO.Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(),
                    $"presets\\{Preset.DDR.Name}\\Preset{Preset.DDR.Presets.IndexOf(Preset)}");

                var extension = Framework.UI.ExtensionMethods.GetFileExtension(path);

                actualPath = System.IO.Path.Combine(location, $"{Guid.NewGuid()}{extension}");

                if (!Directory.Exists(location))
                {
                    Directory.CreateDirectory(location);
                }

                // If the hard link cannot be made, for example because the source is on another
                // volume, the original path is used directly.
                if (!NativeMethods.CreateHardLink(actualPath, path, IntPtr.Zero))
                {
                    actualPath = path;
                }
            }

            ThumbnailPath = actualPath;
        }

        /// <summary>
        /// Gets whether or not the clip can change inout points when playback begins.
        /// </summary>
        public bool CanChangeInOutPointWhenPlaying
        {
            get
            {
                return _canChangeInOutPointWhenPlaying;
            }
            set
            {
                if (_canChangeInOutPointWhenPlaying == value)
                    return;

                _canChangeInOutPointWhenPlaying = value;
                NotifyPropertyChanged("CanChangeInOutPointWhenPlaying");
            }
        }

        /// <summary>
        /// The clip (shortcut) type
        /// </summary>
        [Fc4Default]
        public ShortcutType Type
        {
            get
            {
                return _type;
            }

            set
            {
                if (_type == value)
                    return;

                _type = value;

                NotifyPropertyChanged("Type");

                // Derived from the type, so setting Type can also trigger the IsTransition side
                // effects: transcoding is cancelled and display indices are updated.
                IsTransition = value == ShortcutType.Transition;

                // Runs after _type is updated, so SupportsTranscoding already reflects the new
                // type.
                if (!SupportsTranscoding)
                    ShouldTranscode = false;

                CanChangeInOutPointWhenPlaying = value != ShortcutType.Bitmap && value != ShortcutType.Wrapper;
            }
        }

        private double _ProgressWidth;

        public double ProgressWidth
        {
            get
            {
                return _ProgressWidth;
            }

            set
            {
                if (_ProgressWidth == value)
                    return;

                _ProgressWidth = value;

                NotifyPropertyChanged("ProgressWidth");
            }
        }

        public PresetModel Preset
        {
            // Null when the parent is not a PresetModel. Many setters dereference Preset without
            // checking, so they expect the clip to belong to a preset.
            get { return Parent as PresetModel; }
        }

        #region In preset view

        public bool SelectOnAdd { get; set; }
        public bool PlayOnAdd { get; set; }
        public bool IgnoreThumbnailOnLoad { get; set; }

        #endregion

        public bool IsExternalRecording { get; set; }

        public bool InfoLoaded
        {
            get
            {
                return _infoLoaded;
            }
            set
            {
                if (_infoLoaded == value)
                    return;

                _infoLoaded = value;
                NotifyPropertyChanged("InfoLoaded");

                // The transcoder and the playlist are both refreshed on every change, whether the
                // info becomes loaded or is reset by SetXML.
                Transcoder.Instance.UpdateTranscodingInfo(this);

                Preset.UpdatePlaylist(this, false);
            }
        }

        public bool JustAdded { get; set; }

        /// <summary>
        /// How often this clip is the target for a bound transition
        /// </summary>
        public int CountOfBoundTransitionsToThisClip { get; internal set; }

        /// <summary>
        /// Sets whether or not this clip should send commands specified in an event to the macro scripts.
        /// </summary>
        public override bool IsRoutedPrefixEnabled(int index)
        {
            // Events route only while this clip is the playing clip of the playing preset. The
            // index argument is not used.
            return Preset.DDR.PlayingPreset == Preset && Preset.PlayingClip == this;
        }

        /// <summary>
        /// Sets the event prefix for events in this clip. (clip_shortcut_name_set_clip_start_macro)
        /// </summary>
        public override string GetRoutedPrefix(int index)
        {
            // Every index gets the DDR's shortcut prefix, the same prefix used for the audio-level
            // and comment shortcuts.
            return Preset.DDR.ShortcutsPrefix;
        }

        /// <summary>
        /// Determines if the path is a transition clip, i.e. one of the trans and effect files.
        /// </summary>
        public static bool IsFileTransition(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            // "fade" is a transition name, not a file path, and counts as a transition without
            // checking for an extension.
            if (path == "fade")
                return true;

            var extension = Framework.UI.ExtensionMethods.GetFileExtension(path);

            // The extension match ignores case, so ".TRANS" and ".Effect" also count.
            return string.Compare(extension, ".trans", true) == 0 || string.Compare(extension, ".effect", true) == 0;
        }

        public string TransitionAudioPath { get; set; }
        public string TransitionRevAudioPath { get; set; }

        private double _transitionDuration = 1;
        public double TransitionDuration
        {
            get
            {
                return _transitionDuration;
            }

            set
            {
                if (value == _transitionDuration)
                    return;

                _transitionDuration = value;

                NotifyPropertyChanged("TransitionDuration");
            }
        }

        public double TransitionCalculatedDuration
        {
            get
            {
                // TransitionDuration is scaled by one hundredth of Duration. For example, 20 with
                // Duration 10 gives 2 s. A zero Duration makes the factor 1, giving 20, and a zero
                // TransitionDuration counts as 1.
                return (TransitionDuration == 0 ? 1 : TransitionDuration) * (Duration == 0 ? 1 : (Duration / 100));
            }
        }

        public bool FileExists { get; set; }

        // used when clip changes types, like bitmaps
        internal bool SupportsTranscoding
        {
            get
            {
                // Still images, wrappers and the Ncs type are never transcoded. ShouldTranscode
                // checks this in its setter, and the Type and RelativePath setters check it too.
                return Type != ShortcutType.Bitmap && Type != ShortcutType.Wrapper && Type != ShortcutType.Ncs;
            }
        }

        public bool ShouldTranscode
        {
            get
            {
                return _shouldTranscode;
            }
            set
            {
                // The value is coerced before the equality check, so trying to set true on an
                // unsupported type just leaves the flag false.
                if (!SupportsTranscoding)
                    value = false;

                if (_shouldTranscode == value)
                    return;

                _shouldTranscode = value;
                NotifyPropertyChanged("ShouldTranscode");
            }
        }

        private bool _isTranscoding;
        public bool IsTranscoding
        {
            get
            {
                return _isTranscoding;
            }
            set
            {
                if (_isTranscoding == value)
                    return;

                _isTranscoding = value;
                NotifyPropertyChanged("IsTranscoding");

                // When this clip starts transcoding while the DDR as a whole is not yet marked as
                // transcoding, the DDR's change handler is called directly.
                if (value && !Preset.DDR.IsTranscoding)
                    Preset.DDR.IsTranscodingChanged(null, null);
            }
        }

        private int _transcodeProgress;
        public int TranscodeProgress
        {
            get
            {
                return _transcodeProgress;
            }

            set
            {
                if (_transcodeProgress == value)
                    return;

                _transcodeProgress = value;
                NotifyPropertyChanged("TranscodeProgress");
            }
        }

        /// <summary>
        /// These four timestamps are written by IsPlaying and IsPaused to time the selected and
        /// playing intervals. A null value means that interval has not ended, or has not started.
        /// </summary>
        internal DateTime? _timeSelectedStarted;
        internal DateTime? _timeSelectedEnded;
        internal DateTime? _timePlayingStarted;
        internal DateTime? _timePlayingEnded;
        private int _id;
        /// <summary>
        /// The macro is stored as this trigger's ID. StartMacroName and StopMacroName only read and
        /// write that ID, and TriggerMacroOnEvent and TriggerMacroOffEvent execute the triggers.
        /// </summary>
        private Framework.UI.Video.Events.DDREventTrigger m_SelectedOnEvent;
        private Framework.UI.Video.Events.DDREventTrigger m_SelectedOffEvent;

        public override bool GetXML(XElement elm)
        {
            return GetXML(elm, null);
        }

        /// <summary>
        /// path_converter is applied only to the path and thumbnail path, not to original_path.
        /// </summary>
        public bool GetXML(XElement elm, Func<string, string> path_converter)
        {
            if (elm == null)
                return false;

            // XElement.Add skips null content, so the optional attributes are simply left out.
            // start_macro and stop_macro are always written, because their getters return "[none]"
            // rather than empty. Type is stored as its integer value.
            elm.Add(
                new XAttribute("path", path_converter != null ? path_converter(RelativePath ?? string.Empty) : RelativePath ?? string.Empty),
                string.IsNullOrEmpty(OriginalPath) ? null : new XAttribute("original_path", OriginalPath),
                string.IsNullOrEmpty(ThumbnailPath) ? null : new XAttribute("thumbnail_path", path_converter != null ? path_converter(ThumbnailPath) : ThumbnailPath),
                string.IsNullOrEmpty(Alias) ? null : new XAttribute("alias", Alias),
                string.IsNullOrEmpty(Comment) ? null : new XAttribute("comment", Comment),
                string.IsNullOrEmpty(Tag) ? null : new XAttribute("tag", Tag),
                string.IsNullOrEmpty(StartMacroName) ? null : new XAttribute("start_macro", StartMacroName),
                string.IsNullOrEmpty(StopMacroName) ? null : new XAttribute("stop_macro", StopMacroName),
                new XAttribute("speed", Speed),
                new XAttribute("audio_level", AudioLevel),
                new XAttribute("has_audio", HasAudio),
                new XAttribute("clipin", ClipIn),
                new XAttribute("clipout", ClipOut),
                new XAttribute("start_time", StartTime),
                new XAttribute("duration", Duration),
                new XAttribute("type", (int)Type));

            return true;
        }

        public override void SetXML(XElement elm)
        {
            SetXML(elm, null);
        }

        public void SetXML(XElement elm, Func<string, string> path_converter)
        {
            if (elm == null)
                return;

            // Clearing InfoLoaded first means the restored AudioLevel and Comment do not send
            // macro shortcuts. SetXML does not set it back to true; the RelativePath callback sets
            // it only for a missing file.
            InfoLoaded = false;

            int type;
            // Type is restored before the path, because the RelativePath callback reads Type for
            // its image and transcoding checks.
            if (elm.TryGetValueFromAttribute("type", out type))
                Type = (ShortcutType)type;

            if (elm.Attribute("path") != null)
            {
                var path = elm.Attribute("path").Value;
                RelativePath = path_converter == null ? path : path_converter(path);
            }

            OriginalPath = elm.Attribute("original_path")?.Value;

            // A missing attribute passes null, which the macro setters treat as no macro.
            StartMacroName = elm.Attribute("start_macro") != null ? elm.Attribute("start_macro").Value : null;
            StopMacroName = elm.Attribute("stop_macro") != null ? elm.Attribute("stop_macro").Value : null;

            var thumbnail_path = elm.Attribute("thumbnail_path") != null ? elm.Attribute("thumbnail_path").Value : null;
            ThumbnailPath = path_converter == null ? thumbnail_path : path_converter(thumbnail_path);

            Alias = elm.Attribute("alias") != null ? elm.Attribute("alias").Value : null;
            Comment = elm.Attribute("comment") != null ? elm.Attribute("comment").Value : null;
            Tag = elm.Attribute("tag") != null ? elm.Attribute("tag").Value : null;

            double duration;
            if (elm.TryGetValueFromAttribute("duration", out duration))
                Duration = duration;

            double speed;
            if (elm.TryGetValueFromAttribute("speed", out speed))
                Speed = speed;

            // ClipIn is restored before ClipOut. For example, with saved in 2 and out 5 on a fresh
            // clip, ClipIn 2 meets the unset out point 0 and the reset to 0 does nothing; ClipOut
            // 5 then stands because it is greater than 2.
            double clipin;
            if (elm.TryGetValueFromAttribute("clipin", out clipin))
                ClipIn = clipin;

            double clipout;
            if (elm.TryGetValueFromAttribute("clipout", out clipout))
                ClipOut = clipout;

            double starttime;
            if (elm.TryGetValueFromAttribute("start_time", out starttime))
                StartTime = starttime;

            bool has_audio;
            if (elm.TryGetValueFromAttribute("has_audio", out has_audio))
                HasAudio = has_audio;

            double levelAttr;
            if (elm.TryGetValueFromAttribute("audio_level", out levelAttr))
                AudioLevel = levelAttr;
        }

        private bool _shouldTranscode;

        private void LookupRecordLevel(string fn)
        {
            // Nothing is read unless the side stream has content. A negative level is ignored and
            // any earlier value is kept.
            if (string.IsNullOrEmpty(Utilities.GetHiddenStream(fn)))
                return;

            var level = Utilities.GetRecordLevel(fn);
            if (level >= 0)
                _recordedAudioLevel = level;
        }

        private static void DP_StartTimeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // recalculate embedded start and end times

            ClipModel s = sender as ClipModel;

            s.EmbeddedClipIn = s.StartTime + s.ClipIn;
            s.EmbeddedClipOut = s.StartTime + (s.ClipOut == 0 ? s.Duration : s.ClipOut);
        }

        internal void NotifyAllProperties()
        {
        }

        /// <summary>
        /// Gets the clip's current status as an xml element
        /// </summary>
        /// <returns></returns>
        internal XElement GetStatusXml()
        {
            // Null arguments are dropped, so frame rate, in point and out point appear only when
            // positive, and alias, comment and filename only when set. The audio level is reported
            // in decibels.
            return new XElement("clip",
                !string.IsNullOrEmpty(Alias) ? new XAttribute("alias", Alias) : null,
                !string.IsNullOrEmpty(Comment) ? new XAttribute("comment", Comment) : null,
                Framerate > 0 ? new XAttribute("frame_rate", Framerate) : null,
                new XAttribute("file_length", Duration),
                !string.IsNullOrEmpty(Path) ? new XAttribute("filename", Path) : null,
                new XAttribute("audio_level", AudioUtilities.RatioToDB(AudioLevel)),
                ClipIn > 0 ? new XAttribute("in_point", ClipIn) : null,
                ClipOut > 0 ? new XAttribute("out_point", ClipOut) : null,
                new XAttribute("clip_length", CalculatedDuration));
        }

        /// <summary>
        /// The DDR's playlist is updated in two cases. In single-clip mode, only when
        /// update_playlist is true and this clip is the DDR's playing clip. Otherwise, whenever
        /// this preset is the playing one, whatever update_playlist says.
        /// </summary>
        protected void NotifyPropertyChanged(string prop, bool update_playlist, bool serialize)
        {
            NotifyPropertyChanged(prop, serialize);

            if ((update_playlist && Preset.SingleClipEnabled && Preset.DDR.PlayingClip == this) ||
                (!Preset.SingleClipEnabled && Preset.DDR.PlayingPreset == Preset))
                Preset.UpdatePlaylist(this, prop != "Duration");
        }

        public void TriggerMacroOnEvent()
        {
            // Executes the trigger whose ID was set through StartMacroName.
            if (m_SelectedOnEvent != null)
                m_SelectedOnEvent.Execute();
        }

        public void TriggerMacroOffEvent()
        {
            // Executes the trigger whose ID was set through StopMacroName.
            if (m_SelectedOffEvent != null)
                m_SelectedOffEvent.Execute();
        }


        /// <summary>
        /// Cleared by the Id setter each time the id changes.
        /// </summary>
        internal bool OnOutput { get; set; }
    }
}
