/*
 * Binds one switcher input (video) or mixer input (audio) to a source picked from a source list
 * that every instance shares. It restores that choice from session attributes at startup and saves
 * each new choice. Every instance uses the static ExternalInputViewModel and the static
 * m_ActiveNDISources list, whose entries are told apart by ModelType and MappingIndex. Setting
 * CurrentExternalSource raises PropertyChanged, which synchronously runs OnSelectedSourceChanged,
 * then the per-model Process…SourceSelectionChanges method, then HandleSelectedSourceChanged; that
 * last step saves the entry and routes the source through NetworkInputControl or by editing the
 * Fc3DestinationList and playback destination settings. Shortcut handlers, view-model events and
 * follow selections all go through that setter, and m_send_xml lets a caller select a source
 * without sending or saving it again.
 */
using FrameWork.Data;
using FrameWork.Data.Network;
using static FrameWork.Data.Network.inputs_ui;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.CombineVideo;
using Framework.UI.Video.External;
using Framework.UI.Video.Playback;
using Framework.UI.Video.Switcher.InputPriority;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;
using Input = Framework.UI.Video.External.Input;
using AudioInput = Framework.UI.Video.External.AudioInput;

namespace Components.UI.Ext
{
    /// <summary>
    /// One instance exists per switcher or mixer input row, identified by the zero-based SwitcherIn
    /// index and the ExtInModelType chosen at construction. The same routing methods serve both
    /// model types: each checks m_ModelType and then works on video or audio settings, switcher or
    /// mixer calls, and the matching shortcut names.
    /// </summary>
    public class ExternalInputSourceController : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Chooses between the video and the audio path at every branch. It is also stored in each
        /// SerializedObject, so video and audio entries for the same input index can sit side by
        /// side in the shared m_ActiveNDISources list.
        /// </summary>
        public enum ExtInModelType
        {
            Video,
            Audio
        }

        #region Data Members

        /// <summary>
        /// Upper bound on the follow entries that PopulateFollowSources creates, so an audio input
        /// can follow at most this many video inputs even when more I/O channels exist.
        /// </summary>
        public static readonly int FollowOptionsMax = 16;
        /// <summary>
        /// Filled with the one-based input number and compared case-insensitively with hardware
        /// input names. For example, SwitcherIn 2 gives "Input 3", and ForceSetHardwareInputToLine
        /// with timeCodeInput 0 gives "Input 1".
        /// </summary>
        private static readonly string HardwareInputFormatStr = "Input {0}";
        /// <summary>
        /// First argument is the one-based channel and second the port letter chosen in
        /// SetDefaultMatroxVideoSources. SwitcherIn 2 gives channel 3, which is above 2, so the
        /// name is "IP In ch 3 on SFP B".
        /// </summary>
        private static readonly string MatroxInputNameFormatStr = "IP In ch {0} on SFP {1}";
        /// <summary>
        /// Destination string that ties this input to a hardware input or player through their
        /// destination lists, using the zero-based index. SwitcherIn 3 gives
        /// "ip_input_from_hw|video|3:frame", and UpdateExtInputFC3 and ClearAllExtFC3Destination
        /// add and remove exactly this string.
        /// </summary>
        private static readonly string NetworkInputVideoFormatStr = "ip_input_from_hw|video|{0}:frame";
        /// <summary>
        /// Audio counterpart of the video target. It goes into AudioInputs destination lists and
        /// player AudioDestinations, for example "ip_input_from_hw|audio|0:frame" for the first
        /// input.
        /// </summary>
        private static readonly string NetworkInputAudioFormatStr= "ip_input_from_hw|audio|{0}:frame";

        /// <summary>
        /// Feature flags read once, when the type is first used; each is true only when its setting
        /// equals "true" ignoring case. They are public static fields, not readonly, so a change
        /// made at runtime applies to every instance.
        /// </summary>
        public static bool SupportExtSources = FrameWork.Versions.CLR.Access.Setting("/features/supports_ext_sources").Equals("true", StringComparison.OrdinalIgnoreCase);
        public static bool SupportVideoLatency = FrameWork.Versions.CLR.Access.Setting("/features/supports_video_latency").Equals("true", StringComparison.OrdinalIgnoreCase);
        public static bool SupportAudioLatency = FrameWork.Versions.CLR.Access.Setting("/features/supports_audio_latency").Equals("true", StringComparison.OrdinalIgnoreCase);
        public static bool SupportMediaPlayback = FrameWork.Versions.CLR.Access.Setting("/features/supports_media_playback").Equals("true", StringComparison.OrdinalIgnoreCase);
        public static bool HasNDIMonitor = FrameWork.Versions.CLR.Access.Setting("/features/has_program_return").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// When set, AddSerializedSources ignores saved selections for inputs below
        /// NUM_SMPTE_IN_SOURCES and picks defaults through SetDefaultMatroxVideoSources.
        /// SetExternalInputSerializedSources also skips its Black or follow fallback.
        /// </summary>
        public static bool SupportsSmpte2110Sources = FrameWork.Versions.CLR.Access.Setting("/features/supports_smpte_2110").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Adds NumOverlayInputs to the follow-entry count in PopulateFollowSources and turns on
        /// thumbnail generation for media files.
        /// </summary>
        public static bool SupportOverlays = FrameWork.Versions.CLR.Access.Setting("/features/supports_overlays").Equals("true", StringComparison.OrdinalIgnoreCase);
        public static bool EnableZennoNiaSourcesIn = FrameWork.Versions.CLR.Access.Setting("/features/enable_zennonia_sources_in").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// When set, the last input row (SwitcherIn == NumInputs - 1) gets the teleprompter entry
        /// as its default video source instead of a hardware input.
        /// </summary>
        private static bool _supports_automation = FrameWork.Versions.CLR.Access.Setting("/features/word_automation").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Combined with an odd SwitcherIn in the constructor to decide HasActAsAlpha.
        /// </summary>
        private static bool _supports_act_as_alpha = FrameWork.Versions.CLR.Access.Setting("/features/use_input_as_alpha").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Count of leading input indexes (0 to 3) whose saved selection is ignored when SMPTE 2110
        /// sources are supported.
        /// </summary>
        private const int NUM_SMPTE_IN_SOURCES = 4;

        /// <summary>
        /// Fallback values returned by GetTeeInIDForVideo and GetTeeInIDForAudio when nothing is
        /// selected or no TeeConfig exists; they start at the InLast members.
        /// </summary>
        private TeeInID_Video m_lastSelectedTeeVideoIn = TeeInID_Video.InLast;
        private TeeInID_Audio m_lastSelectedTeeAudioIn = TeeInID_Audio.InLast;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread. This instance listens to its
        /// own event, so raising "CurrentExternalSource", "VideoDelay" or "AudioDelay" immediately
        /// runs the routing or latency code before this method returns.
        /// </summary>
        private void NotifyPropertyChanged(String property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Raised by OnSelectedSourceChanged after the new source has been routed. It uses default
        /// DependencyPropertyChangedEventArgs, so handlers get no old or new value and must read
        /// CurrentExternalSource.
        /// </summary>
        public event EventHandler<DependencyPropertyChangedEventArgs> SelectedSourceChanged;
        /// <summary>
        /// Raised only on the audio path, when items are added to FollowedSourceSelections while a
        /// source is selected.
        /// </summary>
        public event EventHandler FollowedSourceChanged;

        /// <summary>
        /// Instance access to the static view model, so every controller returns the same object.
        /// </summary>
        public ExternalInputViewModel ExtInputVM
        {
            get
            {
                return m_ExtInputVM;
            }
        }
        /// <summary>
        /// Static, so the first constructed controller creates it and fills its source list; every
        /// later controller reuses that list and its events.
        /// </summary>
        private static ExternalInputViewModel m_ExtInputVM;


        /// <summary>
        /// Created per instance with the optional inputID, and the only path to the switcher and
        /// mixer network calls. Dispose releases it and sets it to null, and ProcessLatencyChanges
        /// checks for that null.
        /// </summary>
        private NetworkInputControl m_NetworkInputControl;

        /// <summary>
        /// Static list of saved selections shared by every controller. Each entry carries ModelType
        /// and MappingIndex, and GetSerializedObject takes the last entry matching this
        /// controller's pair, so several entries for one input can coexist and only the newest
        /// counts.
        /// </summary>
        private static List<SerializedObject> m_ActiveNDISources;
        private object m_CurrentExternalSource;
        private float m_VideoDelay;
        private float m_AudioDelay;
        private int m_SwitcherIn;
        /// <summary>
        /// A per-instance filtered and grouped view over the shared ExternalSources collection, so
        /// two controllers can show different subsets of one list.
        /// </summary>
        private ListCollectionView m_IPSourceView;
        private ExtInModelType m_ModelType;
        private IExtApp m_App;
        /// <summary>
        /// For audio inputs, index 0 holds the video source that a selected follow entry takes its
        /// audio from; HandleSelectedSourceChanged and the CollectionChanged handler both read it.
        /// </summary>
        private ObservableCollection<object> m_FollowedSourceSelections = new ObservableCollection<object>();
        /// <summary>
        /// While false, HandleSelectedSourceChanged and SendXML do nothing. OnNDISourceListUpdated
        /// and SetNDISource clear it around setting CurrentExternalSource so the selection changes
        /// without being saved or sent again.
        /// </summary>
        private bool m_send_xml = true;
        /// <summary>
        /// Keys both the session attributes (through FullSaveName) and the IPSourceService notifier
        /// lookup, so two controllers with the same save name and input index share saved state.
        /// </summary>
        private string m_SaveName = "";

        #endregion

        #region Constructor
        /// <summary>
        /// The order is required. The shared list must be filled before the saved entry is matched
        /// against it, and the PropertyChanged handler must be attached before LoadLatencySettings
        /// and PopulateInitialOfflineSources so that restored values are applied. m_IPSourceView
        /// must exist before FilterExternalInputSources assigns its filter.
        /// </summary>
        public ExternalInputSourceController(IExtApp theApp, int input_no, string saveName, ExtInModelType modelType, 
            bool enableFollowSrc = true, bool setDefaultAudio = false, bool enableNDIOnly = false, string inputID = null)
        {
            m_App = theApp;
            m_SwitcherIn = input_no;
            m_SaveName = saveName;
            m_ModelType = modelType;

            m_EnableFollowSrc = enableFollowSrc;
            m_SetDefaultAudio = setDefaultAudio;
            m_ShowNDISourcesOnly = enableNDIOnly;

            // Created before any selection is restored, because restoring a source can call
            // SendXML or UpdateExtInputFC3, which use it.
            m_NetworkInputControl = new NetworkInputControl(inputID);
            // Does nothing for every controller after the first, because m_ExtInputVM is static
            // and already set.
            PopulateExternalInputSources();

            // Only video controllers whose index falls inside the priority list get an entry.
            // Otherwise m_switcherInputPriority stays null, and HandleVideoForceLowBandwidth
            // ignores its shortcut.
            if (m_ModelType == ExtInModelType.Video && m_SwitcherIn >= 0 && SwitcherIn < m_App.SwitcherInputPriority.Inputs.Count)
            {
                m_switcherInputPriority = m_App.SwitcherInputPriority.Inputs[m_SwitcherIn];
            }

            PropertyChanged += OnExternalInputSourceControllerPropertyChanged;
            // Loaded after the handler is attached, so a restored delay is pushed to the network
            // input control.
            LoadLatencySettings();
            // Guarantees m_ActiveNDISources exists and normally holds an entry for this input
            // (saved or default). PopulateInitialOfflineSources reads that entry next, and the
            // latencies have already been loaded.
            AddSerializedSources();
            PopulateInitialOfflineSources();
            // Attached only after the initial selection is restored, so these handlers see only
            // later list changes.
            m_ExtInputVM.NDISourceListUpdated += OnNDISourceListUpdated;
            m_ExtInputVM.NDISourceAppearedEvent += DeserializedNDISourceAppearedEvent;
            m_ExtInputVM.NDISourceOffline += NDISourceOfflineEvent;
            m_ExtInputVM.ExtInputSourceUpdated += OnExtInputSourceUpdated;
            FollowedSourceSelections.CollectionChanged += OnFollowedSourceSelectionsCollectionChanged;

            // True only for odd indexes (1, 3, 5, …) when the feature is on; SetActAsAlpha then
            // points such an input at the one below it.
            HasActAsAlpha = (SwitcherIn % 2) != 0 && _supports_act_as_alpha; //Even Number Index
            // Runs after HasActAsAlpha is set because the act-as-alpha shortcut is attached only
            // when that flag is already true.
            AttachToShortcuts();

            // Groups entries under their DisplayCategory, for example the "Local" category set on
            // the Black and Silence entries.
            m_IPSourceView = new ListCollectionView(ExternalSources);
            m_IPSourceView.GroupDescriptions.Add(new PropertyGroupDescription("DisplayCategory"));

            // Must follow the view's creation; the filter chosen depends on ModelType,
            // m_ShowNDISourcesOnly and m_EnableFollowSrc as set by the constructor.
            FilterExternalInputSources();
        }
        #endregion

        #region Public Members
        public int SwitcherIn => m_SwitcherIn;
        public Framework.UI.Video.Switcher.InputPriority.Input SwitcherInputPriority => m_switcherInputPriority;

        /// <summary>
        /// Assigning an equal value does nothing. Any other value raises "VideoDelay", and the
        /// instance's own handler passes it through ProcessLatencyChanges to the switcher.
        /// </summary>
        public float VideoDelay
        {
            get { return m_VideoDelay; }
            set
            {
                if (m_VideoDelay == value)
                {
                    return;
                }

                m_VideoDelay = value;
                NotifyPropertyChanged("VideoDelay");
            }
        }

        /// <summary>
        /// Same pattern as VideoDelay, but the handler sends the value to the mixer input instead.
        /// </summary>
        public float AudioDelay
        {
            get { return m_AudioDelay; }
            set
            {
                if (m_AudioDelay == value)
                {
                    return;
                }

                m_AudioDelay = value;
                NotifyPropertyChanged("AudioDelay");
            }
        }

        /// <summary>
        /// Updated from the name saved by HandleSelectedSourceChanged or chosen by the
        /// default-source helpers. It keeps "Unknown" only until one of them runs.
        /// </summary>
        public string SelectedSourceDisplayName
        {
            get
            {
                return m_SelectedSourceDisplayName;
            }
            set
            {
                if (m_SelectedSourceDisplayName == value)
                {
                    return;
                }
                m_SelectedSourceDisplayName = value;
                NotifyPropertyChanged("SelectedSourceDisplayName");
            }
        }
        private string m_SelectedSourceDisplayName = "Unknown";

        /// <summary>
        /// Compared by reference; assigning the same object again does nothing and triggers no
        /// routing.
        /// </summary>
        public object CurrentExternalSource
        {
            get
            {
                return m_CurrentExternalSource;
            }
            set
            {
                var previous = m_CurrentExternalSource;

                if (previous == value)
                {
                    return;
                }

                // Moves the NdiCapabilitiesChanged subscription from the old source to the new
                // one, so only the selected NDISourceModel reports capability changes to the
                // notifier.
                if (previous is NDISourceModel)
                {
                    (previous as NDISourceModel).NdiCapabilitiesChanged -= OnCurrentSourceCapabilitiesChanged;
                }

                m_CurrentExternalSource = value;

                if (m_CurrentExternalSource is NDISourceModel)
                {
                    (m_CurrentExternalSource as NDISourceModel).NdiCapabilitiesChanged += OnCurrentSourceCapabilitiesChanged;
                }

                // Runs the whole selection chain synchronously (routing, saving and the
                // SelectedSourceChanged event) before the notifier below hears about the new
                // source.
                NotifyPropertyChanged("CurrentExternalSource");

                // Any selection that is not an ISourceBase reaches the notifier as null.
                var notifier = IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as IPSourceNotifier;
                notifier?.SetSource(this, m_CurrentExternalSource as ISourceBase);
            }
        }

        /// <summary>
        /// Also raises "ActAsAlphaVisibility" because that property is computed from this flag.
        /// </summary>
        public bool HasActAsAlpha
        {
            get
            {
                return m_hasActAsAlpha;
            }
            set
            {

                if (m_hasActAsAlpha == value)
                {
                    return;
                }

                m_hasActAsAlpha = value;
                NotifyPropertyChanged("HasActAsAlpha");
                NotifyPropertyChanged("ActAsAlphaVisibility");
            }
        }
        /// <summary>
        /// Visible only when the input can act as alpha and the current source is not an
        /// NDISourceModel. ProcessVideoSourceSelectionChanges raises this property after each video
        /// selection for that reason.
        /// </summary>
        public Visibility ActAsAlphaVisibility
        {
            get
            {
                return (HasActAsAlpha && !(CurrentExternalSource is NDISourceModel)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Raises no PropertyChanged. Turning it on caches
        /// CombineVideoConfiguration.Inputs[SwitcherIn] and turning it off drops the cache;
        /// SetActAsAlpha does nothing while the cache is empty.
        /// </summary>
        public bool ActAsAlphaBool
        {
            get
            {
                return m_alphaMatteBool;
            }
            set
            {
                if (m_alphaMatteBool != value)
                {
                    m_alphaMatteBool = value;
                    if (m_alphaMatteBool == true)
                    {
                        m_CombineVideoInput = m_App.CombineVideoConfiguration.Inputs[SwitcherIn];
                    }
                    else
                    {
                        m_CombineVideoInput = null;
                    }
                }
            }
        }

        /// <summary>
        /// Set true while an NDISourceModel (directly, restored or through a follow) is the active
        /// source, and false for hardware or media. HandleVideoForceLowBandwidth acts only while it
        /// is true.
        /// </summary>
        public bool HasForceLowBandwidth
        {
            get
            {
                return m_hasForceLowBandwidth;
            }
            set
            {

                if (m_hasForceLowBandwidth == value)
                {
                    return;
                }

                m_hasForceLowBandwidth = value;
                NotifyPropertyChanged("HasForceLowBandwidth");
            }
        }

        /// <summary>
        /// Index 0 is read as the followed video source; an empty collection means no follow
        /// target.
        /// </summary>
        public ObservableCollection<object> FollowedSourceSelections
        {
            get
            {
                return m_FollowedSourceSelections;
            }
            set
            {
                if (value == m_FollowedSourceSelections)
                {
                    return;
                }

                m_FollowedSourceSelections = value;
            }
        }

        public ExtInModelType ModelType
        {
            get { return m_ModelType; }
        }

        /// <summary>
        /// Null until the shared view model exists; the event handlers check for this before
        /// touching the list.
        /// </summary>
        public ThreadSafeObservableCollection<ExternalSourceModel> ExternalSources
        {
            get { return m_ExtInputVM != null ? m_ExtInputVM.ExtInSourceList : null; }
        }
        

        /// <summary>
        /// Set by OnSelectedSourceChanged only after routing finishes, so during routing it still
        /// holds the previous source.
        /// </summary>
        public object LastSelectedSource { get; set; }
        /// <summary>
        /// Last NDISourceModel or ExternalInputModel picked for video; media files never update it.
        /// The set-last-selected shortcut returns to it when a media file is playing.
        /// </summary>
        public ExternalSourceModel LastSelectedNonPlaybackVideoSource { get; set; }

        public int NumInputsAlwaysOnline => m_ExtInputVM.NumInputsAlwaysOnline;
        public ListCollectionView IPSourceView
        {
            get { return this.m_IPSourceView; }
        }
        /// <summary>
        /// Refills the cache when ActAsAlphaBool is on but nothing is cached yet, indexing
        /// CombineVideoConfiguration.Inputs with SwitcherIn.
        /// </summary>
        public Framework.UI.Video.CombineVideo.Input CombineVideoInput
        {
            get
            {
                if (m_alphaMatteBool && m_CombineVideoInput == null)
                {
                    m_CombineVideoInput = m_App.CombineVideoConfiguration.Inputs[SwitcherIn];
                }
                return m_CombineVideoInput;
            }
        }
        /// <summary>
        /// Set by ConnectNDIInputsOnStartup when a saved NDI source was sent before it appeared in
        /// the list, and cleared when the appearance event matches it. While set,
        /// GetTeeInIDForVideo maps the input even with no selection.
        /// </summary>
        public bool IsNDISourceOffline { get; set; }

      
        public void RefreshSourceList()
        {
            ExtInputVM?.RefreshSourceList();
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Passes capability changes of the selected NDISourceModel on to the notifier with the
        /// current source.
        /// </summary>
        private void OnCurrentSourceCapabilitiesChanged(object sender, object args)
        {
            var notifier = IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as IPSourceNotifier;
            notifier?.OnNdiCapabilitiesChanged(this, CurrentExternalSource as ISourceBase);
        }

        /// <summary>
        /// Only ExternalSourceModel selections start routing. Another non-null object still raises
        /// the property but leaves routing and saved state unchanged.
        /// </summary>
        private void OnExternalInputSourceControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentExternalSource")
            {
                if (CurrentExternalSource != null)
                {
                    if (typeof(ExternalSourceModel).IsAssignableFrom(CurrentExternalSource.GetType()))
                    {
                        // A source is processed when its name differs from the saved entry, or
                        // when nothing has been handled yet. The second case lets the first
                        // restore, whose name equals the saved one, still be routed.
                        if (((ExternalSourceModel)CurrentExternalSource).Name != GetSerializedObject().Name ||
                            LastSelectedSource == null)
                        {
                            // the source has changed, so we need to update the underlying FC3 stuff.
                            OnSelectedSourceChanged();
                        }
                    }
                }

                return;
            }

            // Any other property name, including SelectedSourceDisplayName, is ignored.
            if (e.PropertyName == "VideoDelay" || e.PropertyName == "AudioDelay")
            {
                ProcessLatencyChanges(e.PropertyName == "VideoDelay");
                return;
            }
        }

        /// <summary>
        /// Handles a saved NDI source appearing on the network after startup. It sends it to the
        /// switcher or mixer and clears the offline flag, but does not change
        /// CurrentExternalSource; OnNDISourceListUpdated does that.
        /// </summary>
        private void DeserializedNDISourceAppearedEvent(object sender, NDISourceAppearedArgs e)
        {
            if (e == null || string.IsNullOrEmpty(e.Name))
            {
                return;
            }

            // Considers only NDISource entries saved for this input and model type, so a video
            // controller ignores an audio entry for the same index.
            var srcs = (m_ModelType == ExtInModelType.Video) ? m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Video && (src.MappingIndex == m_SwitcherIn) && src.SrcType == InputSourceType.NDISource).ToList() : m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Audio && (src.MappingIndex == m_SwitcherIn) && src.SrcType == InputSourceType.NDISource).ToList();
            for (var i = 0; i < srcs.Count; i++)
            {
                if (srcs[i].Name == e.Name)
                {
                    // found deserialized NDISource
                    NDISourceModel source = e.Source;
                    if (source != null)
                    {
                        // An NDI stream is now feeding the input, so the low-bandwidth shortcut
                        // becomes active.
                        HasForceLowBandwidth = true;
                        SendXML(m_SwitcherIn, source);
                        if (IsNDISourceOffline)
                        {
                            IsNDISourceOffline = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares address, port and label to decide whether the lost source is the selected one.
        /// If so, it clears the notifier's source while CurrentExternalSource keeps pointing at the
        /// stale model.
        /// </summary>
        private void NDISourceOfflineEvent(object sender, NDISourceOfflineArgs e)
        {
            var current = CurrentExternalSource as NDISourceModel;
            if (current == null)
            {
                return;
            }

            if (current.Address == e.Source.IpAddress && current.Port == e.Source.PortNo && current.Label == e.Source.Description)
            {
                var notifier = IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as IPSourceNotifier;
                notifier?.SetSource(this, null);
            }
        }

        /// <summary>
        /// When the shared list changes, re-selects the NDISourceModel whose Label equals the saved
        /// name. The comparison uses Label because HandleSelectedSourceChanged saves Label for NDI
        /// sources.
        /// </summary>
        private void OnNDISourceListUpdated(object sender, EventArgs e)
        {
            if (m_ActiveNDISources == null || ExternalSources == null)
            {
                return;
            }

            // The selection is made inside this callback, so it may happen after this handler
            // returns.
            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                if (m_SwitcherIn >= 0 && m_SwitcherIn < m_ActiveNDISources.Count)
                {
                    var obj = GetSerializedObject();

                    for (var i = 0; i < ExternalSources.Count; i++)
                    {
                        if (ExternalSources[i] == null || ExternalSources[i].GetType() != typeof(NDISourceModel))
                        {
                            continue;
                        }

                        var model = ExternalSources[i] as NDISourceModel;
                        if (model == null)
                        {
                            continue;
                        }

                        if (model.Label == obj.Name)
                        {
                            // Clearing m_send_xml stops the synchronous selection chain from
                            // saving the entry again or sending it to the network; it is set back
                            // right after.
                            m_send_xml = false;
                            CurrentExternalSource = ExternalSources[i];
                            m_send_xml = true;
                            break;
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Re-matches the saved hardware selection whenever the view model reports its input list
        /// changed, for example after devices are enumerated.
        /// </summary>
        private void OnExtInputSourceUpdated(object sender, EventArgs e)
        {
            if (m_ActiveNDISources == null || ExternalSources == null)
            {
                return;
            }

            SetExternalInputSerializedSources();
        }

        /// <summary>
        /// Only audio controllers with a selection react. Removals are ignored because only
        /// NewItems is read.
        /// </summary>
        private void OnFollowedSourceSelectionsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (CurrentExternalSource == null || m_ModelType == ExtInModelType.Video)
            {
                return;
            }

            if (e.NewItems != null)
            {
                if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
                {
                    var current = CurrentExternalSource as FollowInputModel;
                    // Only the first added item is applied; a batch add uses its first element as
                    // the followed video source.
                    var selectedItem = (e.NewItems[0]);
                    SetFollowVideoSource(selectedItem, current);
                }
                // Raised even when the current source is not a follow entry.
                if (FollowedSourceChanged != null)
                {
                    FollowedSourceChanged(this, EventArgs.Empty);
                }

            }
        }

        /// <summary>
        /// Attached in HandleSelectedSourceChanged and SetFollowVideoSource and detached when
        /// another source replaces an ExternalInputModel, so normally only the selected input's
        /// format changes are saved.
        /// </summary>
        private void OnExtInputFormatNoChanged(object sender, EventArgs e)
        {
            // theses inputs are already in PropertyChanged status, don't notify parent UI
            var input = sender as Input;
            if (input == null)
            {
                return;
            }

            // write to new profile
            SetFormatNameSettings(input);
        }

        #endregion

        #region Helper Functions
        /// <summary>
        /// Fills the shared list in a fixed order: Black, Silence, follow entries, remote identify
        /// sources, hardware inputs from the view model, then saved media files. Because of the
        /// early return, media files are loaded only from the "Media_Files_&lt;n&gt;" attribute of
        /// the first controller built.
        /// </summary>
        private void PopulateExternalInputSources()
        {
            if (m_ExtInputVM != null)
            {
                return;
            }

            m_ExtInputVM = new ExternalInputViewModel(m_App);
            PopulateBlackSource();
            PopulateSilenceSource();
            PopulateFollowSources();
            m_ExtInputVM.InitRemoteIdentifySources();
            m_ExtInputVM.InitExtInputSources();
            PopulateMediaSources();
        }

        /// <summary>
        /// Returns the newest shared entry for this controller's model type and input index. With
        /// no match it returns a fresh SerializedObject that is not in the list, so callers may
        /// change or add it without affecting other inputs.
        /// </summary>
        private SerializedObject GetSerializedObject()
        {
            var objs = new List<SerializedObject>();
            objs = (m_ModelType == ExtInModelType.Video)
                ? m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Video && (src.MappingIndex == m_SwitcherIn)).ToList()
                : m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Audio && (src.MappingIndex == m_SwitcherIn)).ToList();
            if (objs.Count == 0)
            {
                return new SerializedObject();
            }

            // Last rather than first because HandleSelectedSourceChanged and the default helpers
            // append, so the latest entry reflects the latest choice.
            return objs.Last();
        }

        private void FilterExternalInputSources()
        {
            // Video: in NDI-only mode the view shows online non-follow entries plus any entry
            // named "Black"; otherwise it shows video sources plus anything online.
            if (ModelType == ExtInModelType.Video)
            {
                if (m_ShowNDISourcesOnly)
                {
                    m_IPSourceView.Filter = (item) => { return (item != null && item is ExternalSourceModel && (item as ExternalSourceModel).Online && item.GetType() != typeof(FollowInputModel)) 
                        || (item != null && (item as ExternalSourceModel).Name == "Black"); };
                }
                else
                {
                    m_IPSourceView.Filter = (item) => { return (item != null && item is ExternalSourceModel && (item as ExternalSourceModel).IsVideoSource) 
                        || (item != null && (item as ExternalSourceModel).Online); };
                }
            }
            else if (m_EnableFollowSrc)
            {
                m_IPSourceView.Filter = (item) => { 
                    return (item != null && item is ExternalSourceModel && item != null && item.GetType() == typeof(FollowInputModel) && (item as FollowInputModel).FollowingIndex == m_SwitcherIn)
                    || (item != null && (item as ExternalSourceModel).Type == ExternalSourceModel.TypeEnum.Silence)
                    || (item != null && item is ExternalInputModel && (item as ExternalInputModel).CurrentAudioInput != null)
                    || (item != null && (item as ExternalSourceModel).Online); };
            }
            else
            {
                m_IPSourceView.Filter = (item) => { 
                    return (item != null && item is ExternalSourceModel && (item as ExternalSourceModel).Type == ExternalSourceModel.TypeEnum.Network && item.GetType() != typeof(FollowInputModel)) 
                    || (item != null && (item as ExternalSourceModel).Type == ExternalSourceModel.TypeEnum.Silence)
                    || (item != null && item is ExternalInputModel && (item as ExternalInputModel).CurrentAudioInput != null); 
                    };
            }

            // Turned on only after the filter is assigned, for every model type.
            m_IPSourceView.IsLiveFiltering = true;
        }

        /// <summary>
        /// Shortcut names use the one-based input number; SwitcherIn 0 gives "input1_video_source",
        /// "input1_audio_trim_left" and so on.
        /// </summary>
        private void AttachToShortcuts()
        {
            string shortcutPrefix = String.Format("input{0}", (m_SwitcherIn + 1));
            Components.UI.Shortcuts.Shortcuts shortcut = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
            if (ModelType == ExtInModelType.Video)
            {
                shortcut.AttachToShortcut(shortcutPrefix + "_video_source", HandleVideoSourceShortcut);
                shortcut.AttachToShortcut(shortcutPrefix + "_video_format", HandleVideoFormatShortcut);
                shortcut.AttachToShortcut(shortcutPrefix + "_force_low_bandwidth", HandleVideoForceLowBandwidth);
                shortcut.AttachToShortcut(shortcutPrefix + "_set_last_selected_source", HandleLastSelectedNonMediaSource);
                if (HasActAsAlpha)
                {
                    // Only odd inputs with the feature on get this shortcut, because HasActAsAlpha
                    // was set earlier in the constructor.
                    shortcut.AttachToShortcut(shortcutPrefix + "_video_act_as_alpha", HandleActAsAlphaShortcut);
                }
            }
            else
            {
                shortcut.AttachToShortcut(shortcutPrefix + "_audio_source", HandleAudioSourceShortcut);
                shortcut.AttachToShortcut(shortcutPrefix + "_audio_format", HandleAudioFormatShortcut);
                // Three names share one handler, which tells them apart by suffix.
                shortcut.AttachToShortcut(shortcutPrefix + "_audio_trim", HandleAudioTrimShortcut);
                shortcut.AttachToShortcut(shortcutPrefix + "_audio_trim_left", HandleAudioTrimShortcut);
                shortcut.AttachToShortcut(shortcutPrefix + "_audio_trim_right", HandleAudioTrimShortcut);
            }
        }

        /// <summary>
        /// Acts only while a media file is the current video source. It goes back to the last live
        /// source by name, or to "Black" when none was recorded.
        /// </summary>
        private void HandleLastSelectedNonMediaSource(object sender, ShortcutEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (CurrentExternalSource == null)
            {
                return;
            }
            if (CurrentExternalSource.GetType() == typeof(MediaFileModel))
            {
                var lastSelected = LastSelectedNonPlaybackVideoSource;
                if (lastSelected != null)
                {
                    SetInputSourceName(lastSelected.Name, true);
                    return;
                }
                SetInputSourceName("Black", true);
            }            
        }

        /// <summary>
        /// NDI sources are skipped because the gain is applied to the hardware AudioInput behind
        /// the selected model.
        /// </summary>
        private void HandleAudioTrimShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null || e.Value == null || CurrentExternalSource == null)
            {
                return;
            }

            if (CurrentExternalSource.GetType() == typeof(NDISourceModel))
            {
                return;
            }
             
            // e.Value must be a boxed double; a boxed int or a string gives null here, and the
            // shortcut is ignored.
            double? dblVal = e.Value as double?;
            if (dblVal != null)
            {
                var model = CurrentExternalSource as ExternalSourceModel;
                if (model != null)
                {
                    var audInput = model.CurrentAudioInput as AudioInput;
                    if (audInput == null)
                    {
                        return;
                    }
                    // For example, "input2_audio_trim_left" changes only AudioGainDbLeft, while
                    // "input2_audio_trim" changes the overall AudioGainDb.
                    if (e.ShortcutName.EndsWith("_left"))
                    {
                        audInput.AudioGainDbLeft = (float)dblVal;
                        return;
                    }

                    if (e.ShortcutName.EndsWith("_right"))
                    {
                        audInput.AudioGainDbRight = (float)dblVal;
                        return;
                    }
                    audInput.AudioGainDb = (float)dblVal;
                }
            }
        }
        /// <summary>
        /// Requires a switcher priority entry (video inputs within range) and a boolean value.
        /// </summary>
        private void HandleVideoForceLowBandwidth(object sender, ShortcutEventArgs e)
        {
            if (e == null || e.Value == null || m_switcherInputPriority == null)
            {
                return;
            }

            // The value is applied only while an NDI-type source is active; other sources leave
            // ForceLowBandwidth unchanged.
            if (HasForceLowBandwidth)
            {
                bool? boolVal = e.Value as bool?;
                if (boolVal != null && boolVal.HasValue)
                {
                    m_switcherInputPriority.ForceLowBandwidth = boolVal.Value;
                }
            }
        }

        private bool m_hasActAsAlpha = false;
        private bool m_hasForceLowBandwidth = false;
        private bool m_EnableFollowSrc = true;
        private bool m_SetDefaultAudio = false;
        private bool m_alphaMatteBool = false;
        private Framework.UI.Video.CombineVideo.Input m_CombineVideoInput = null;
        private Framework.UI.Video.Switcher.InputPriority.Input m_switcherInputPriority = null;
        private bool m_ShowNDISourcesOnly = false;

        /// <summary>
        /// Does nothing unless ActAsAlphaBool has supplied a combine input.
        /// </summary>
        public void SetActAsAlpha(bool actAsAlpha)
        {
            if (CombineVideoInput == null)
            {
                return;
            }

            // With actAsAlpha true, input 3 gets ActAsAlphaFor = 2, the input below it; false
            // writes -1.
            int actAsAlphaFor = actAsAlpha ? (SwitcherIn - 1) : -1;

            // The assignment is repeated until ChangedAndSync reports success for the change
            // block, so the body must be safe to run more than once.
            using (var uichange = new RootViewModel.ChangeBlock(m_App.CombineVideoConfiguration))
            {
                do
                {
                    CombineVideoInput.ActAsAlphaFor = actAsAlphaFor;
                }
                while (!m_App.CombineVideoConfiguration.Owner.ChangedAndSync(uichange));
            }
        }
        private void HandleActAsAlphaShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null || e.Value == null)
            {
                return;
            }

            // Needs both the capability (odd index with the feature on) and the alpha matte
            // switch.
            if (this.HasActAsAlpha && m_alphaMatteBool)
            {
                bool? boolVal = e.Value as bool?;
                if (boolVal != null && boolVal.HasValue)
                {
                    SetActAsAlpha(boolVal.Value);

                    // The key uses the zero-based index, so SwitcherIn 3 writes
                    // "Input3_ActAsAlpha" = "True" or "False", while its shortcut prefix is
                    // "input4".
                    string strName = String.Format("Input{0}_ActAsAlpha", m_SwitcherIn);
                    SessionHandler.GetSessionHandler().SetAttribute(strName, boolVal.ToString(), true);
                }
            }
        }
        private void HandleVideoSourceShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A missing or empty "source_name" value leaves the selection unchanged.
            string sourceName = string.Empty;
            if (e.HasValue("source_name"))
                sourceName = (string)e.GetValue("source_name");

            if (String.IsNullOrEmpty(sourceName))
                return;

            SetInputSourceName(sourceName, true);
        }

        private void HandleAudioSourceShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            string sourceName = string.Empty;
            if (e.HasValue("source_name"))
                sourceName = (string)e.GetValue("source_name");

            if (String.IsNullOrEmpty(sourceName))
                return;
            SetInputSourceName(sourceName, false);
        }

        /// <summary>
        /// Scans the shared list for a case-insensitive name match and selects the first entry that
        /// passes its type rule. A name that matches nothing, or matches only unsuitable entries,
        /// leaves the selection as it is.
        /// </summary>
        private void SetInputSourceName(string sourceName, bool isVideoSrc)
        {
            for (int i = 0; i < m_ExtInputVM.ExtInSourceList.Count; i++)
            {
                if (string.Equals(sourceName, m_ExtInputVM.ExtInSourceList[i].Name, StringComparison.OrdinalIgnoreCase))
                {
                    // NDISourceModel entries are accepted for both video and audio requests.
                    if (m_ExtInputVM.ExtInSourceList[i].GetType() == typeof(NDISourceModel))
                    {
                        CurrentExternalSource = m_ExtInputVM.ExtInSourceList[i];
                        break;
                    }
                    else if (!isVideoSrc && m_ExtInputVM.ExtInSourceList[i].GetType() == typeof(FollowInputModel))
                    {
                        var followInput = m_ExtInputVM.ExtInSourceList[i] as FollowInputModel;
                        // A follow entry is accepted only for audio and only when it follows this
                        // input, because every follow entry has the same localized name.
                        if (m_SwitcherIn == followInput.FollowingIndex)
                        {
                            CurrentExternalSource = m_ExtInputVM.ExtInSourceList[i];
                            break;
                        }
                    }
                    else if (isVideoSrc == m_ExtInputVM.ExtInSourceList[i].IsVideoSource)
                    {
                        // Other entries must match the requested kind, so a video request cannot
                        // pick an audio hardware input with the same name.
                        CurrentExternalSource = m_ExtInputVM.ExtInSourceList[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Video and audio format shortcuts both end in SetInputFormatName, which works on whatever
        /// input backs the current source.
        /// </summary>
        private void HandleVideoFormatShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            string formatName = string.Empty;
            if (e.HasValue("format_name"))
                formatName = (string)e.GetValue("format_name");

            if (string.IsNullOrEmpty(formatName))
                return;

            SetInputFormatName(formatName);
        }

        private void HandleAudioFormatShortcut(object sender, ShortcutEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            string formatName = string.Empty;
            if (e.HasValue("format_name"))
                formatName = (string)e.GetValue("format_name");

            if (string.IsNullOrEmpty(formatName))
                return;

            SetInputFormatName(formatName);
        }

        /// <summary>
        /// Finds the hardware Input behind the current source (an ExternalInputModel, or this
        /// input's follow entry while it follows hardware), then selects the format by name. NDI
        /// and media sources have no formats and are ignored.
        /// </summary>
        private void SetInputFormatName(string formatName)
        {
            if (CurrentExternalSource == null)
            {
                return;
            }
            
            Input input = null;
            if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                input = (CurrentExternalSource as ExternalInputModel).ExtInput;
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                var follow = CurrentExternalSource as FollowInputModel;
                if (follow != null && follow.CurrentAudioInput != null && follow.InputSourceType == InputSourceType.ExtSource && follow.FollowingIndex == m_SwitcherIn)
                {
                    input = follow.CurrentAudioInput as Input;
                }
            }

            if (input != null)
            {
                // FormatNo becomes the index of the first case-insensitive match. An unknown
                // format name leaves FormatNo unchanged.
                for (var i = 0; i < input.FormatNamesList.Count; i++)
                {
                    if (string.Equals(formatName, input.FormatNamesList[i], StringComparison.OrdinalIgnoreCase))
                    {
                        input.FormatNo = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Null clears the low-bandwidth flag and stops. A source equal to LastSelectedSource is
        /// skipped, so the same object is never routed twice in a row.
        /// </summary>
        private void OnSelectedSourceChanged()
        {
            if (m_CurrentExternalSource == null)
            {
                HasForceLowBandwidth = false;
                return;
            }

            if (m_CurrentExternalSource == LastSelectedSource)
            {
                return;
            }

            // Routing runs before SelectedSourceChanged and before LastSelectedSource is updated,
            // so handlers and routing both still see the previous source there.
            if (ModelType == ExtInModelType.Video)
            {
                ProcessVideoSourceSelectionChanges();
            }
            else if (ModelType == ExtInModelType.Audio)
            {
                ProcessAudioSourceSelectionChanges();
            }

            if (this.SelectedSourceChanged != null)
            {
                SelectedSourceChanged(this, new System.Windows.DependencyPropertyChangedEventArgs());
            }

            LastSelectedSource = m_CurrentExternalSource;
            // Rebuilds the summary pages from the shared list on a background task once this
            // input's entry has been updated.
            UpdateSelectedSourcesPage();
        }

        /// <summary>
        /// Saves the current format name under "FormatName" in this input's attribute group. A
        /// FormatNo outside the list, such as -1, saves an empty string.
        /// </summary>
        private void SetFormatNameSettings(Input extInput)
        {
            // standard input
            var formatNameStr = string.Empty;
            if (extInput.FormatNo >= 0 && extInput.FormatNo < extInput.FormatNamesList.Count())
            {
                formatNameStr = extInput.FormatNamesList[extInput.FormatNo];
            }

            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
            // For example, save name "Video" and input 2 give the group "ExternalInputsVideo_2",
            // the same group HandleSelectedSourceChanged writes to.
            var saveAttri = string.Format("{0}_{1}", FullSaveName, m_SwitcherIn);
            sessionHandler.SetAttribute("FormatName", formatNameStr, saveAttri, true);
        }

        /// <summary>
        /// Reads "Delay" from "VideoLatencySetting_&lt;n&gt;" or "AudioLatencySetting_&lt;n&gt;",
        /// parsed with the invariant culture. A missing value gives 0, which equals the initial
        /// value, so the setter returns early and no latency is sent at startup.
        /// </summary>
        private void LoadLatencySettings()
        {
            if (m_ModelType == ExtInModelType.Video)
            {
                var fullSaveName = "VideoLatencySetting_" + (m_SwitcherIn).ToString();
                var sVal = SessionHandler.GetSessionHandler().GetAttribute("Delay", fullSaveName);
                VideoDelay = !string.IsNullOrEmpty(sVal) ? float.Parse(sVal, CultureInfo.InvariantCulture) : 0.0f;
                return;
            }

            if (m_ModelType == ExtInModelType.Audio)
            {
                var fullSaveName = "AudioLatencySetting_" + (m_SwitcherIn).ToString();
                var sVal = SessionHandler.GetSessionHandler().GetAttribute("Delay", fullSaveName);
                AudioDelay = !string.IsNullOrEmpty(sVal) ? float.Parse(sVal, CultureInfo.InvariantCulture) : 0.0f;
            }
        }

        /// <summary>
        /// Live sources are remembered for the return-from-media shortcut. NDI and media sources
        /// first remove this input from every hardware input's destinations, because the input will
        /// no longer be fed by hardware.
        /// </summary>
        private void ProcessVideoSourceSelectionChanges()
        {
            if (CurrentExternalSource.GetType() == typeof(NDISourceModel))
            {
                LastSelectedNonPlaybackVideoSource = CurrentExternalSource as ExternalSourceModel;
                ClearAllExtFC3Destination();

                var ndiSource = CurrentExternalSource as NDISourceModel;
                // NDI entries of other types are still selected, and their destinations cleared,
                // but are not saved or routed.
                if (ndiSource.Type == ExternalSourceModel.TypeEnum.Network
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Disconnect
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Silence
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Hardware)
                {
                    HandleSelectedSourceChanged(InputSourceType.NDISource);
                }

                // NDI sources cannot act as alpha, so any existing alpha assignment for this input
                // is removed.
                SetActAsAlpha(false);
            }
            else if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                LastSelectedNonPlaybackVideoSource = CurrentExternalSource as ExternalSourceModel;
                HandleSelectedSourceChanged(InputSourceType.ExtSource);
            }
            else if (CurrentExternalSource.GetType() == typeof(MediaFileModel))
            {
                ClearAllExtFC3Destination();
                HandleSelectedSourceChanged(InputSourceType.MediaSource);
            }

            // Stops a player that was feeding this input when a live source takes over, then
            // refreshes the visibility that depends on the source type.
            UpdatePlaybackPlayers();
            NotifyPropertyChanged("ActAsAlphaVisibility");
        }

        /// <summary>
        /// Media files are not handled on the audio path; an audio follow entry is routed as
        /// FollowSource after the hardware destinations are cleared.
        /// </summary>
        private void ProcessAudioSourceSelectionChanges()
        {
            if (CurrentExternalSource.GetType() == typeof(NDISourceModel))
            {
                ClearAllExtFC3Destination();
                var ndiSource = CurrentExternalSource as NDISourceModel;
                if (ndiSource.Type == ExternalSourceModel.TypeEnum.Network
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Disconnect
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Silence
                    || ndiSource.Type == ExternalSourceModel.TypeEnum.Hardware)
                {
                    HandleSelectedSourceChanged(InputSourceType.NDISource);
                }
            }
            else if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                HandleSelectedSourceChanged(InputSourceType.ExtSource);
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                ClearAllExtFC3Destination();
                HandleSelectedSourceChanged(InputSourceType.FollowSource);
            }

        }

        /// <summary>
        /// Maps the exact runtime type of the current source. A subclass of these models, or any
        /// other object, returns None.
        /// </summary>
        public InputSourceType GetSelectedSourceType()
        {
            if (CurrentExternalSource == null)
            {
                return InputSourceType.None;
            }

            if (CurrentExternalSource.GetType() == typeof(NDISourceModel))
            {
                return InputSourceType.NDISource;
            }

            if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                return InputSourceType.ExtSource;
            }

            if (CurrentExternalSource.GetType() == typeof(MediaFileModel))
            {
                return InputSourceType.MediaSource;
            }

            if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                return InputSourceType.FollowSource;
            }

            return InputSourceType.None;
        }

        /// <summary>
        /// Writes "Count" followed by "MediaPath0", "MediaPath1", … under "Media_Files_&lt;n&gt;",
        /// which PopulateMediaSources reads back. An index whose entry is not a MediaFileModel gets
        /// no path and is skipped when read.
        /// </summary>
        public void SerializeMediaSources()
        {
            var sessionHandler = SessionHandler.GetSessionHandler();
            string mediaSavedAttribute = "Media_Files_" + m_SwitcherIn;

            var mediaModel = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.MediaSource && x.IsFollow == false).ToList();
            sessionHandler.SetAttribute("Count", mediaModel.Count.ToString(), mediaSavedAttribute, true);
            for (var i = 0; i < mediaModel.Count; i++)
            {
                if (mediaModel[i].GetType() == typeof(MediaFileModel))
                {
                    sessionHandler.SetAttribute(string.Format("MediaPath{0}", i), (mediaModel[i] as MediaFileModel).Path, mediaSavedAttribute, true);
                }
            }

        }
        /// <summary>
        /// Runs when the hardware input list changes. It selects the saved hardware input by name
        /// and reapplies its saved format; when nothing matches and nothing is selected, it falls
        /// back to Black (video) or this input's follow entry (audio).
        /// </summary>
        private void SetExternalInputSerializedSources()
        {
            var extSourceList = new List<ExternalSourceModel>();
            if (m_ActiveNDISources == null)
            {
                m_ActiveNDISources = new List<SerializedObject>();
            }

            var serializedObject = GetSerializedObject();
            var sourceName = serializedObject.Name;
            var sourceType = serializedObject.SrcType;
            var inputFormat = serializedObject.FormatName;

            // Only saved hardware selections are re-matched here; NDI, media and follow entries
            // are restored elsewhere.
            if (sourceType == InputSourceType.ExtSource)
            {
                if (m_ModelType == ExtInModelType.Video)
                {
                    extSourceList =
                        m_ExtInputVM.ExtInSourceList.Where(
                            x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false && x.IsVideoSource == true).ToList();
                }
                else
                {
                    extSourceList =
                        m_ExtInputVM.ExtInSourceList.Where(
                            x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false && x.IsVideoSource == false).ToList();
                }

                bool isMatched = false;
                foreach (var src in extSourceList)
                {
                    var input = src as ExternalInputModel;
                    if (input != null && input.Name == sourceName)
                    {
                        isMatched = true;
                        CurrentExternalSource = input;
                        if (!String.IsNullOrEmpty(inputFormat))
                        {
                            SetInputFormatName(inputFormat);
                        }
                        break;
                    }
                }

                // The fallback is skipped when SMPTE 2110 sources are supported or a source is
                // already selected. A hardware input missing from a rebuilt list therefore does
                // not replace a live selection.
                if (!isMatched && !SupportsSmpte2110Sources)
                {
                    if (CurrentExternalSource == null)
                    {
                        // This changes the saved entry itself when one exists, so later name
                        // checks compare against the fallback name.
                        serializedObject.Name = (serializedObject.ModelType == ExtInModelType.Video) ? "Black" : LocalizedString.GetStringResource("FollowVideoSource");
                        serializedObject.SrcType = InputSourceType.NDISource;
                        if (serializedObject.ModelType == ExtInModelType.Video)
                        {
                            ForceSetToBlack();
                        }
                        else
                        {
                            // Nothing is selected here, so the follow entry for this input is
                            // selected directly.
                            var followSources = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow == true).ToList();
                            for (var i = 0; i < followSources.Count; i++)
                            {
                                var followModel = followSources[i] as FollowInputModel;
                                if (followModel.FollowingIndex == m_SwitcherIn)
                                {
                                    CurrentExternalSource = followModel;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores this input's saved selection during construction by matching the saved name,
        /// type and media path against the shared list. An NDI source not yet discovered is
        /// connected by name, and its name is remembered in DeserializedNDISources.
        /// </summary>
        private void PopulateInitialOfflineSources()
        {
            var extSourceList = new List<ExternalSourceModel>();

            if (m_ExtInputVM.DeserializedNDISources == null)
            {
                m_ExtInputVM.DeserializedNDISources = new List<string>();
            }

            var serializedObject = GetSerializedObject();
            // No saved name means no default helper produced an entry (for example, fewer I/O
            // channels than inputs), so the input starts with nothing selected.
            if (serializedObject.Name == null)
            {
                return;
            }

            var sourceName = serializedObject.Name;
            var sourceType = serializedObject.SrcType;
            var inputFormat = serializedObject.FormatName;

            if (sourceType == InputSourceType.NDISource)
            {
                // Only built-in NDISourceModel entries such as Black or Silence are candidates;
                // network NDI streams are excluded and reached through ConnectNDIInputsOnStartup
                // below.
                var NDIFullList = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.NDISource 
                    && x.IsFollow == false && !((x as NDISourceModel).Type == ExternalSourceModel.TypeEnum.Network)).ToList();

                foreach (var src in NDIFullList)
                {
                    NDISourceModel model = src as NDISourceModel;
                    if (model.Name == sourceName)
                    {
                        CurrentExternalSource = src;
                        return;
                    }
                }

                if (CurrentExternalSource == null)
                {
                    // if its the last one and its in our serialized sources, connect for both video and audio
                    bool bothAudio = m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Audio && (src.MappingIndex == m_SwitcherIn) && src.SrcType == InputSourceType.FollowSource).Count() > 0;
                    ConnectNDIInputsOnStartup(sourceName, bothAudio);
                }

                // Duplicates are avoided because several controllers can restore the same source
                // name.
                if (!m_ExtInputVM.DeserializedNDISources.Contains(sourceName))
                {
                    m_ExtInputVM.DeserializedNDISources.Add(sourceName);
                }
            }
            else if (sourceType == InputSourceType.ExtSource)
            {
                // Same name matching as SetExternalInputSerializedSources, limited to the hardware
                // inputs of this controller's kind.
                if (m_ModelType == ExtInModelType.Video)
                {
                    extSourceList = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource 
                        && x.IsFollow == false && x.IsVideoSource == true).ToList();
                }
                else
                {
                    extSourceList = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false && x.IsVideoSource == false).ToList();
                }

                foreach (var src in extSourceList)
                {
                    var input = src as ExternalInputModel;
                    if (input != null && input.Name == sourceName)
                    {
                        CurrentExternalSource = input;
                        if (!String.IsNullOrEmpty(inputFormat))
                        {
                            SetInputFormatName(inputFormat);
                        }
                        break;
                    }
                }
            }
            else if (sourceType == InputSourceType.MediaSource)
            {
                // Media entries must match both name and path, so two files with the same name in
                // different folders stay distinct.
                for (var i = 0; i < m_ExtInputVM.ExtInSourceList.Count; i++)
                {
                    if (m_ExtInputVM.ExtInSourceList[i].GetType() == typeof(MediaFileModel))
                    {
                        var path = serializedObject.FilePath;
                        MediaFileModel model = m_ExtInputVM.ExtInSourceList[i] as MediaFileModel;
                        if (sourceName == model.Name && path == model.Path)
                        {
                            CurrentExternalSource = model;
                            return;
                        }
                    }
                }

                return;
            }
            else if (sourceType == InputSourceType.FollowSource)
            {
                for (var i = 0; i < m_ExtInputVM.ExtInSourceList.Count; i++)
                {
                    if (m_ExtInputVM.ExtInSourceList[i].GetType() == typeof(FollowInputModel))
                    {
                        var followSrc = m_ExtInputVM.ExtInSourceList[i] as FollowInputModel;
                        if (followSrc.IsFollow == false)
                        {
                            return;
                        }
                        // Accepts the localized follow name or the fixed form; SwitcherIn 2
                        // accepts "Follow Video Source 3".
                        if (sourceName == followSrc.Name || sourceName == String.Format("Follow Video Source {0}", SwitcherIn + 1))
                        {
                            if (m_SwitcherIn == followSrc.FollowingIndex)
                            {
                                CurrentExternalSource = m_ExtInputVM.ExtInSourceList[i];
                                if (!String.IsNullOrEmpty(inputFormat))
                                {
                                    SetInputFormatName(inputFormat);
                                }

                                // find NDI input for Audio Only
                                var srcs = m_ActiveNDISources.Where(src => src.ModelType == ExtInModelType.Video && (src.MappingIndex == m_SwitcherIn));
                                if (srcs.Count() > 0)
                                {
                                    // we found the serialized followed source, now connect to it
                                    ConnectNDIInputsOnStartup(srcs.Last().Name);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a temporary network NDISourceModel from the saved name and sends it to the
        /// switcher, mixer, or both, so the input connects before discovery reports the source. It
        /// then marks the input as waiting for the source to appear.
        /// </summary>
        private void ConnectNDIInputsOnStartup(string serializedNDIsource, bool forBothAudioAndVideo = false)
        {
            if (!string.IsNullOrEmpty(serializedNDIsource))
            {
                var ndi = new NDISourceModel(ExternalSourceModel.TypeEnum.Network, serializedNDIsource);

                // Removes bracketed, quoted or parenthesised parts for the category and keeps the
                // first such part, without brackets or parentheses, as the item label. A Label
                // such as "HOST (Cam 1)" gives category "HOST" and item label "Cam 1".
                const string categoryRegEx = @"(\[.*\])|("".*"")|('.*')|(\(.*\))";
                ndi.DisplayCategory = Regex.Replace(ndi.Label, categoryRegEx, "").Trim();
                ndi.DisplayItemLabel = Regex.Match(ndi.Label, categoryRegEx).Value.Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "");

                // With forBothAudioAndVideo true, an audio input that follows video is connected
                // on the mixer and the switcher at the same time.
                SendXML(m_SwitcherIn, ndi, forBothAudioAndVideo);
                IsNDISourceOffline = true;
            }
        }

        /// <summary>
        /// Adds the single Disconnect-type entry that acts as the Black video source;
        /// ForceSetToBlack and the fallbacks look it up by the name "Black".
        /// </summary>
        private void PopulateBlackSource()
        {
            const ExternalSourceModel.TypeEnum blackType = ExternalSourceModel.TypeEnum.Disconnect;

            m_ExtInputVM.ExtInSourceList.Add(new NDISourceModel(blackType, "")
            {
                DisplayCategory = LocalizedString.GetStringResource("Local"),
                IsVideoSource = true
            });
        }

        /// <summary>
        /// Adds the single Silence-type entry, marked as non-video so audio filters and
        /// ForceSetToSilence can find it.
        /// </summary>
        private void PopulateSilenceSource()
        {
            const ExternalSourceModel.TypeEnum silenceType = ExternalSourceModel.TypeEnum.Silence;

            m_ExtInputVM.ExtInSourceList.Add(new NDISourceModel(silenceType, "")
            {
                DisplayCategory = LocalizedString.GetStringResource("Local"),
                IsVideoSource = false
            });
        }


        private void PopulateFollowSources()
        {
            for (var i = 0; i < FollowOptionsMax; i++)
            {
                // Counts I/O channels plus overlay inputs (when supported) plus one monitor input
                // (when present). For example, 6 + 2 + 1 = 9 creates follow entries for indexes 0
                // through 8, capped at FollowOptionsMax.
                var numInputs = m_App.GetNumTotalIOChannels() + (SupportOverlays ? m_App.NumOverlayInputs : 0) + (HasNDIMonitor ? 1 : 0);
                if (numInputs > i)
                {
                    m_ExtInputVM.ExtInSourceList.Add(new FollowInputModel(LocalizedString.GetStringResource("FollowVideoSource"), i, InputSourceType.FollowSource)
                    {
                        DisplayCategory = LocalizedString.GetStringResource("Follow"),
                        DisplayItemLabel = LocalizedString.GetStringResource("VideoSource"),
                        IsVideoSource = false
                    });
                }
            }
        }

        private void PopulateMediaSources()
        {
            var mediaCount = 0;
            var mediaSavedAttribute = "Media_Files_" + m_SwitcherIn;
            var sessionHandler = SessionHandler.GetSessionHandler();

            var sValue = sessionHandler.GetAttribute("Count", mediaSavedAttribute);

            if (!String.IsNullOrEmpty(sValue))
            {
                // A non-numeric count leaves mediaCount at 0, so no media is loaded.
                int.TryParse(sValue, out mediaCount);
            }

            if (mediaCount > 0)
            {
                for (var i = 0; i < mediaCount; i++)
                {
                    var path = sessionHandler.GetAttribute(string.Format("MediaPath{0}", i), mediaSavedAttribute);

                    if (!String.IsNullOrEmpty(path))
                    {
                        m_ExtInputVM.ExtInSourceList.Add(new MediaFileModel(path)
                        {
                            IsVideoSource = true
                        });

                        // Takes the entry just added, so thumbnails are made for each loaded file
                        // in turn.
                        var thumbnailsRequired = m_ExtInputVM.ExtInSourceList.Last() as MediaFileModel;
                        if (thumbnailsRequired != null && SupportOverlays)
                        {
                            thumbnailsRequired.AddThumbnail();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current selection for this input and routes it by source type. It does nothing
        /// while m_send_xml is false, for a negative index, or with no current source.
        /// </summary>
        private void HandleSelectedSourceChanged(InputSourceType srcType)
        {
            var obj = GetSerializedObject();
            // The index of this input's current entry lets the new entry replace it in place; an
            // entry not yet in the list is appended first.
            var indx = m_ActiveNDISources.IndexOf(obj);
            if (m_send_xml && m_SwitcherIn >= 0 && CurrentExternalSource != null)
            {
                // Tells the notifier a change is starting; the call may run after the routing
                // below.
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    var notifier =
                        IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as
                            IPSourceNotifier;
                    notifier?.SourceIsChanging(this);
                });
                if (indx < 0)
                {
                    m_ActiveNDISources.Add(obj);
                    indx = m_ActiveNDISources.Count - 1;
                }
                while (m_ActiveNDISources.Count <= indx)
                {
                    m_ActiveNDISources.Add(new SerializedObject());
                }

                // A fresh entry replaces the old one, so fields not set here, such as FormatName,
                // are not carried over.
                var serializedObj = new SerializedObject();
                // if its a ndi input, just write out the string, we already have the xml data for the stream
                if (srcType == InputSourceType.NDISource)
                {
                    // NDI sources are saved by Label, which is what OnNDISourceListUpdated and
                    // DeserializedNDISourceAppearedEvent later compare against.
                    serializedObj.Name = (CurrentExternalSource as NDISourceModel).Label;
                }
                else if (srcType == InputSourceType.ExtSource)
                {
                    serializedObj.Name = (CurrentExternalSource as ExternalInputModel).Name;
                }
                else if (srcType == InputSourceType.MediaSource)
                {
                    serializedObj.Name = (CurrentExternalSource as MediaFileModel).Name;
                    serializedObj.FilePath = (CurrentExternalSource as MediaFileModel).Path;
                }
                else if (srcType == InputSourceType.FollowSource)
                {
                    serializedObj.Name = (CurrentExternalSource as FollowInputModel).Name;
                }

                serializedObj.SrcType = srcType;
                serializedObj.ModelType = m_ModelType;
                serializedObj.MappingIndex = m_SwitcherIn;
                m_ActiveNDISources[indx] = serializedObj;

                
                var rs = SessionHandler.GetSessionHandler();
                // Five attributes go to the "ExternalInputs<saveName>_<n>" group, which
                // AddSerializedSources reads back next time. FormatName is written separately by
                // SetFormatNameSettings.
                var saveMapping = string.Format("{0}_{1}", FullSaveName, this.m_SwitcherIn);
                rs.SetAttribute("SourceName", m_ActiveNDISources[indx].Name, saveMapping, true);
                rs.SetAttribute("SourceType", srcType.ToString(), saveMapping, true);
                rs.SetAttribute("ModelType", m_ModelType.ToString(), saveMapping, true);
                rs.SetAttribute("MappingIn", m_SwitcherIn.ToString(), saveMapping, true);
                rs.SetAttribute("MediaPath", m_ActiveNDISources[indx].FilePath, saveMapping, true);
                SelectedSourceDisplayName = serializedObj.Name;

                // LastSelectedSource still holds the previous source here, so its format listener
                // is removed before another may be added.
                if (LastSelectedSource != null && LastSelectedSource.GetType() == typeof(ExternalInputModel))
                {
                    (LastSelectedSource as ExternalInputModel).ExtInput.FormatNoChanged -= OnExtInputFormatNoChanged;
                }

                // Sends the NDI stream to the network only when the selected object is in the
                // shared list and its Label matches what was just saved.
                if (srcType == InputSourceType.NDISource)
                {
                    HasForceLowBandwidth = true;
                    var ndiSource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.NDISource && x.IsFollow == false).ToList();
                    for (var i = 0; i < ndiSource.Count; i++)
                    {
                        if (CurrentExternalSource == ndiSource[i])
                        {
                            if (m_ActiveNDISources[indx].Name == (ndiSource[i] as NDISourceModel).Label)
                            {
                                if (indx < m_ActiveNDISources.Count)
                                {
                                    SetNDISource(serializedObj.MappingIndex, ndiSource[i] as NDISourceModel);
                                }

                                break;
                            }
                        }
                    }
                    return;
                }

                // Links the selected hardware input to this input's destination and watches its
                // format changes so they get saved.
                if (srcType == InputSourceType.ExtSource)
                {
                    HasForceLowBandwidth = false;

                    var ndiSource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false).ToList();
                    for (var i = 0; i < ndiSource.Count; i++)
                    {
                        var extInputModel = ndiSource[i] as ExternalInputModel;
                        if (CurrentExternalSource == extInputModel)
                        {
                            if (m_ActiveNDISources[indx].Name == extInputModel.Name)
                            {
                                extInputModel.ExtInput.FormatNoChanged += OnExtInputFormatNoChanged;
                                UpdateExtInputFC3(extInputModel);
                            }
                        }
                    }
                    return;
                }

                // A media file is routed by adding this input to the player's video destinations
                // and loading the file into that player; a missing player stops routing there.
                if (srcType == InputSourceType.MediaSource)
                {
                    HasForceLowBandwidth = false;

                    var mediaSrc = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.MediaSource && x.IsFollow == false).ToList();
                    for (var i = 0; i < mediaSrc.Count; i++)
                    {
                        var mediaFile = mediaSrc[i] as MediaFileModel;
                        if (CurrentExternalSource == mediaFile)
                        {
                            if (m_ActiveNDISources[indx].Name == mediaFile.Name)
                            {
                                if (m_ActiveNDISources[indx].FilePath == mediaFile.Path)
                                {
                                    if (SupportOverlays)
                                    {
                                        mediaFile.AddThumbnail();
                                    }

                                    // Players are indexed by this input's number, so player n
                                    // feeds input n.
                                    Player activePlayer = m_App.PlaybackSettings.Players[m_SwitcherIn];
                                    if (activePlayer == null)
                                    {
                                        return;
                                    }

                                    UpdateVideoPlaybackDestinations(activePlayer);
                                    mediaFile.SetPlayerFileName(activePlayer);
                                }
                                break;
                            }
                        }
                    }
                    return;
                }
               
                // A follow entry for this input takes its audio from FollowedSourceSelections[0];
                // with no followed selection SetFollowVideoSource does nothing.
                if (srcType == InputSourceType.FollowSource)
                {
                    var followedSourceSelection = m_FollowedSourceSelections.Count > 0 ? m_FollowedSourceSelections[0] : null;
                    var followSrc = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow == true).ToList();
                    for (var i = 0; i < followSrc.Count; i++)
                    {
                        if (CurrentExternalSource == (followSrc[i]))
                        {
                            FollowInputModel followInputModel = followSrc[i] as FollowInputModel;
                            if (m_ActiveNDISources[indx].Name == followInputModel.Name && followInputModel.FollowingIndex == m_SwitcherIn)
                            {
                                SetFollowVideoSource(followedSourceSelection, followInputModel);
                            }
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds two pages and a shortcut state string from every shared entry of this model
        /// type. The work runs on a thread-pool task, and any exception is discarded.
        /// </summary>
        protected void UpdateSelectedSourcesPage()
        {
            Task.Run(() =>
            {
                try
                {
                    string typeString = (ModelType == ExtInModelType.Video) ? "video" : "audio";
                    var inputSelectedPageId = String.Format("input_{0}_selected_sources", typeString);
                    var ndiSelectedPageId = String.Format("ndi_{0}_selected_sources", typeString);

                    var xmlElement = new XElement(inputSelectedPageId);
                    var ndiXmlElement = new XElement(ndiSelectedPageId);
                    var ndiState = new StringBuilder("");
                    // Entries are labelled by their mapping index, not by their position in the
                    // shared list.
                    for (var i = 0; i < m_ActiveNDISources.Count; ++i)
                    {
                        // Entries are labelled by MappingIndex, so one input with several entries
                        // appears more than once, in list order.
                        var mappingIndex = m_ActiveNDISources[i].MappingIndex;
                        var currentSource = m_ActiveNDISources[i].Name;
                        var currentSourceType = m_ActiveNDISources[i].SrcType.ToString().ToLower();
                        var currentModelType = (m_ActiveNDISources[i].ModelType == ExtInModelType.Video) ? "video" : "audio";

                        if (typeString == currentModelType)
                        {
                            if (ndiState.Length > 0)
                            {
                                ndiState.Append(";");
                            }
                            // The state string joins "index|name" pairs with ";", for example
                            // "0|Black;2|Input 3".
                            ndiState.Append(mappingIndex);
                            ndiState.Append("|");
                            ndiState.Append(currentSource);

                            // For example, <input_selection input_index="2" input_name="input3"
                            // selected_source="Input 3" source_type="extsource"/>; input_name is
                            // one-based.
                            var selectedInput = new XElement("input_selection",
                                new XAttribute("input_index", mappingIndex),
                                new XAttribute("input_name", "input" + (mappingIndex + 1)),
                                new XAttribute("selected_source", currentSource),
                                new XAttribute("source_type", currentSourceType)
                            );
                            xmlElement.Add(selectedInput);

                            // The second page leaves out placeholder selections named "Black" or
                            // "Silence".
                            if (!String.Equals(currentSource, "Black", StringComparison.OrdinalIgnoreCase)
                                && !String.Equals(currentSource, "Silence", StringComparison.OrdinalIgnoreCase))
                            {
                                var ndiSelectedInput = new XElement("input_selection",
                                    new XAttribute("input_index", mappingIndex),
                                    new XAttribute("selected_source", currentSource)
                                );
                                ndiXmlElement.Add(ndiSelectedInput);
                            }
                        }
                    }

                    if (m_ExtInputVM != null)
                    {
                        m_ExtInputVM.PageDictionary.UpdatePage(inputSelectedPageId, xmlElement.ToString());
                        m_ExtInputVM.PageDictionary.UpdatePage(ndiSelectedPageId, ndiXmlElement.ToString());
                    }

                    Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState(inputSelectedPageId, ndiState.ToString());
                }
                catch { }
            });
        }

        /// <summary>
        /// Routes an audio follow entry to the audio of the followed video source and changes the
        /// follow entry's type to match. It acts only for this input's own follow entry.
        /// </summary>
        private void SetFollowVideoSource(object selectedVideoSource, FollowInputModel followInput)
        {
            if (selectedVideoSource != null && followInput != null && followInput.IsFollow == true && followInput.FollowingIndex == m_SwitcherIn)
            {
                if (selectedVideoSource.GetType() == typeof(NDISourceModel))
                {
                    HasForceLowBandwidth = true;
                    ClearAllExtFC3Destination();
                    var ndiSource = selectedVideoSource as NDISourceModel;
                    if (ndiSource != null)
                    {
                        followInput.InputSourceType = InputSourceType.NDISource;
                        followInput.Type = ndiSource.Type;
                        // The hardware number is copied only for Hardware-type NDI sources; -1
                        // marks any other type.
                        followInput.LocalHardwareInNumber = ndiSource.Type == ExternalSourceModel.TypeEnum.Hardware ? ndiSource.LocalHardwareInNumber : -1;
                        SendXML(m_SwitcherIn, ndiSource);
                    }

                    // clear out the hw audio
                    followInput.CurrentAudioInput = null;
                }
                else if (selectedVideoSource.GetType() == typeof(ExternalInputModel))
                {
                    HasForceLowBandwidth = false;
                    followInput.InputSourceType = InputSourceType.ExtSource;
                    var extInputModel = selectedVideoSource as ExternalInputModel;
                    if (extInputModel == null) return;

                    // Makes sure hardware entries exist before looking for the audio input whose
                    // name matches the followed video input.
                    m_ExtInputVM.PopulateExtInputSourcesIfNecessary();
                    ClearAllExtFC3Destination();
                    var audioSrc = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false && x.IsVideoSource == false).ToList();
                    for (var i = 0; i < audioSrc.Count; i++)
                    {
                        if (audioSrc[i].GetType() == typeof(ExternalInputModel))
                        {
                            var audioSrcInput = audioSrc[i] as ExternalInputModel;
                            if (audioSrcInput != null && audioSrcInput.Name == extInputModel.Name)
                            {
                                followInput.CurrentAudioInput = audioSrc[i].CurrentAudioInput;
                                audioSrcInput.ExtInput.FormatNoChanged += OnExtInputFormatNoChanged;

                                SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
                                var saveAttri = string.Format("{0}_{1}", FullSaveName, m_SwitcherIn);
                                var formatName = sessionHandler.GetAttribute("FormatName", saveAttri);
                                // A saved format name is reapplied only if the matched input
                                // offers it; otherwise the input's current format is saved.
                                if (!String.IsNullOrEmpty(formatName) && audioSrcInput.ExtInput.FormatNamesList.Contains(formatName))
                                {
                                    SetInputFormatName(formatName);
                                }
                                else
                                {
                                    SetFormatNameSettings(audioSrcInput.ExtInput);
                                }

                                UpdateExtInputFC3(audioSrc[i] as ExternalInputModel);
                            }
                        }
                    }

                    if (followInput.CurrentAudioInput == null)
                    {
                        followInput.CurrentAudioInput = ((audioSrc.Count > 1) ? audioSrc[0].CurrentAudioInput : null);
                    }
                }
                else if (selectedVideoSource.GetType() == typeof(MediaFileModel))
                {
                    // Media audio is routed by adding this input to the player's audio
                    // destinations and pointing the mixer at them.
                    HasForceLowBandwidth = false;
                    ClearAllExtFC3Destination();
                    followInput.InputSourceType = InputSourceType.MediaSource;

                    Player activePlayer = m_App.PlaybackSettings.Players[this.m_SwitcherIn];
                    if (activePlayer == null)
                    {
                        return;
                    }

                    UpdateAudioPlaybackDestinations(activePlayer);
                    followInput.CurrentAudioInput = null;
                }
            }
        }

        /// <summary>
        /// Updates the selection without saving or sending again, then sends the stream explicitly.
        /// switcherIn may differ from this controller's index, in which case only the send happens.
        /// </summary>
        private void SetNDISource(int switcherIn, NDISourceModel source)
        {
            if (switcherIn == m_SwitcherIn)
            {
                m_send_xml = false;
                if (CurrentExternalSource != source)
                {
                    CurrentExternalSource = source;
                }
                m_send_xml = true;
            }

            // Runs after m_send_xml is restored, so this send is not suppressed.
            SendXML(switcherIn, source);

            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                var notifier =
                    IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as
                        IPSourceNotifier;
                notifier?.SetSource(this, source);
            });
        }

        /// <summary>
        /// Audio controllers drive the mixer input, video controllers the switcher input, and
        /// forBothAudioAndVideo drives both. Nothing is sent while suppressed, for a negative
        /// index, or for a null source.
        /// </summary>
        private void SendXML(int switcherIn, NDISourceModel ndiSource, bool forBothAudioAndVideo = false)
        {
            if (m_send_xml && switcherIn >= 0 && ndiSource != null)
            {
                if (forBothAudioAndVideo || ModelType == ExtInModelType.Audio)
                {
                    m_NetworkInputControl.SetMixerInputSource(switcherIn, ndiSource);
                }

                if (forBothAudioAndVideo || ModelType == ExtInModelType.Video)
                {
                    m_NetworkInputControl.SetSwitcherInputSource(switcherIn, ndiSource);
                }
            }
        }

        /// <summary>
        /// When a live NDI or hardware source takes over a video input, the matching player is
        /// stopped and its file cleared. This is skipped without media playback or in NDI-only
        /// mode.
        /// </summary>
        private void UpdatePlaybackPlayers()
        {
            if (CurrentExternalSource == null)
            {
                return;
            }

            if (!SupportMediaPlayback)
            {
                return;
            }

            if (m_ShowNDISourcesOnly)
            {
                return;
            }
            if (CurrentExternalSource.GetType() == typeof(NDISourceModel) || CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                using (var uichange = new RootViewModel.ChangeBlock(m_App.PlaybackSettings))
                {
                    do
                    {
                        // Only a player with a file is touched, so repeated live selections make
                        // no further settings changes.
                        if (!String.IsNullOrEmpty(m_App.PlaybackSettings.Players[m_SwitcherIn].FileName))
                        {
                            m_App.PlaybackSettings.Players[m_SwitcherIn].Stop = true;
                            m_App.PlaybackSettings.Players[m_SwitcherIn].FileName = string.Empty;
                        }
                    }
                    while (!m_App.PlaybackSettings.Owner.ChangedAndSync(uichange));
                }
            }
        }

        /// <summary>
        /// Removes this input's target string from every hardware input of this kind. For video,
        /// the SwitcherRowsList entry at the same position goes with it, keeping the two lists
        /// aligned.
        /// </summary>
        private void ClearAllExtFC3Destination()
        {
            var target = (m_ModelType == ExtInModelType.Video) ? string.Format(NetworkInputVideoFormatStr, m_SwitcherIn) : string.Format(NetworkInputAudioFormatStr, m_SwitcherIn);

            using (var uichange = new RootViewModel.ChangeBlock(m_ExtInputVM.ExtInputSettings))
            {
                do
                {
                    if (m_ModelType == ExtInModelType.Video)
                    {
                        foreach (var elem in m_ExtInputVM.ExtInputSettings.VideoInputs)
                        {
                            if (elem.Fc3DestinationList.Contains(target))
                            {
                                var index = elem.Fc3DestinationList.IndexOf(target);
                                if (index >= 0 && index < elem.Fc3DestinationList.Count)
                                {
                                    elem.Fc3DestinationList.RemoveAt(index);
                                }

                                // remove the switcher row as well
                                if (index >= 0 && index < elem.SwitcherRowsList.Count)
                                {
                                    elem.SwitcherRowsList.RemoveAt(index);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var elem in m_ExtInputVM.ExtInputSettings.AudioInputs)
                        {
                            // Audio inputs have no switcher-row list, so only the destination
                            // string is removed.
                            if (elem.Fc3DestinationList.Contains(target))
                            {
                                elem.Fc3DestinationList.Remove(target);
                            }
                        }
                    }
                }
                while (!m_ExtInputVM.ExtInputSettings.Owner.ChangedAndSync(uichange));
            }
        }

        /// <summary>
        /// Makes the given hardware input the only one whose destination list contains this input's
        /// target: adds it (with the switcher row for video) where missing and removes it from all
        /// others. It then points the switcher or mixer input at its own index and informs the
        /// notifier.
        /// </summary>
        private void UpdateExtInputFC3(ExternalInputModel model)
        {
            var target = (m_ModelType == ExtInModelType.Video) ? string.Format(NetworkInputVideoFormatStr, m_SwitcherIn) : string.Format(NetworkInputAudioFormatStr, m_SwitcherIn);
            // Matched by reference against the settings lists, so the model's current video or
            // audio Input must be the same object held in ExtInputSettings.
            object currInput = (m_ModelType == ExtInModelType.Video) ? model.CurrentVideoInput : model.CurrentAudioInput;

            using (var uichange = new RootViewModel.ChangeBlock(m_ExtInputVM.ExtInputSettings))
            {
                do
                {
                    if (m_ModelType == ExtInModelType.Video)
                    {
                        foreach (var elem in m_ExtInputVM.ExtInputSettings.VideoInputs)
                        {
                            if (elem == currInput)
                            {
                                if (false == elem.Fc3DestinationList.Contains(target))
                                {
                                    elem.Fc3DestinationList.Add(target);

                                    // add the switcher row as well
                                    elem.SwitcherRowsList.Add(m_SwitcherIn);
                                }
                            }
                            else if (elem.Fc3DestinationList.Contains(target))
                            {
								// The row is removed by the destination's position, which keeps
								// Fc3DestinationList and SwitcherRowsList aligned.
								var index = elem.Fc3DestinationList.IndexOf(target);
								if (index >= 0 && index < elem.Fc3DestinationList.Count)
								{
									elem.Fc3DestinationList.RemoveAt(index);
								}

                                // remove the switcher row as well
                                if (index >= 0 && index < elem.SwitcherRowsList.Count)
                                {
                                    elem.SwitcherRowsList.RemoveAt(index);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var elem in m_ExtInputVM.ExtInputSettings.AudioInputs)
                        {
                            if (elem == currInput)
                            {
                                if (false == elem.Fc3DestinationList.Contains(target))
                                {
                                    elem.Fc3DestinationList.Add(target);
                                }
                            }
                            else if (elem.Fc3DestinationList.Contains(target))
                            {
                                elem.Fc3DestinationList.Remove(target);
                            }
                        }
                    }
                }
                while (!m_ExtInputVM.ExtInputSettings.Owner.ChangedAndSync(uichange));
            }

            // Passing the input index as the source points the network input at the hardware feed
            // named by the target string above.
            if (m_ModelType == ExtInModelType.Video)
            {
                m_NetworkInputControl.SetSwitcherInputSource(this.m_SwitcherIn, this.m_SwitcherIn);
            }
            else
            {
                m_NetworkInputControl.SetMixerInputSource(this.m_SwitcherIn, this.m_SwitcherIn);
            }

            var notifier =
                IPSourceService.Singleton.GetNotifierForExternalInputViewModel(m_SaveName) as
                    IPSourceNotifier;
            notifier?.SetSource(this, model);
        }

        /// <summary>
        /// Adds this input's audio target to the given player once and points the mixer at it.
        /// Without a TeeConfig nothing is changed or routed.
        /// </summary>
        private void UpdateAudioPlaybackDestinations(Player playerItem)
        {
            if (m_App.TeeConfig == null)
            {
                return;
            }

            var destNdiSource = string.Format(NetworkInputAudioFormatStr, m_SwitcherIn);
            Player currAudPlaybackSrc = playerItem;
            foreach (Player item in this.m_App.PlaybackSettings.Players)
            {
                if (item == currAudPlaybackSrc)
                {
                    using (var uichange = new RootViewModel.ChangeBlock(m_App.PlaybackSettings))
                    {
                        do
                        {
                            // The Contains check keeps the destination single even when the sync
                            // loop repeats the body.
                            if (false == item.AudioDestinations.Contains(destNdiSource))
                            {
                                item.AudioDestinations.Add(destNdiSource);
                            }
                        }
                        while (!this.m_App.PlaybackSettings.Owner.ChangedAndSync(uichange));
                    }
                }
            }

            m_NetworkInputControl.SetMixerInputSource(this.m_SwitcherIn, this.m_SwitcherIn);
        }

        /// <summary>
        /// Video counterpart of UpdateAudioPlaybackDestinations, using the player's
        /// VideoDestinations and the switcher call.
        /// </summary>
        private void UpdateVideoPlaybackDestinations(Player playerItem)
        {
            if (this.m_App.TeeConfig == null)
            {
                return;
            }

            var destNdiSource = string.Format(NetworkInputVideoFormatStr, m_SwitcherIn);
            Player currVidPlaybackSrc = playerItem;
            foreach (Player item in this.m_App.PlaybackSettings.Players)
            {
                if (item == currVidPlaybackSrc)
                {
                    using (var uichange = new RootViewModel.ChangeBlock(m_App.PlaybackSettings))
                    {
                        do
                        {
                            if (false == item.VideoDestinations.Contains(destNdiSource))
                            {
                                item.VideoDestinations.Add(destNdiSource);
                            }
                        }
                        while (!this.m_App.PlaybackSettings.Owner.ChangedAndSync(uichange));
                    }
                }
            }

            m_NetworkInputControl.SetSwitcherInputSource(this.m_SwitcherIn, this.m_SwitcherIn);
        }

        /// <summary>
        /// With a source and a TeeConfig, the ID comes from the tee mapping for this input's index;
        /// otherwise the stored fallback is returned.
        /// </summary>
        public TeeInID_Audio GetTeeInIDForAudio()
        {
            if (CurrentExternalSource == null)
            {
                return m_lastSelectedTeeAudioIn;
            }

            var inputID = m_lastSelectedTeeAudioIn;
            var teeConfig = m_App.TeeConfig;
            if (teeConfig != null)
            {
                inputID = teeConfig.IndexToAudInID_NDI(m_SwitcherIn);
            }
            return inputID;
        }

        public TeeInID_Video GetTeeInIDForVideo()
        {
            // A restored NDI source that has not appeared yet still gets its mapped ID, because
            // IsNDISourceOffline stands in for a selection.
            if (CurrentExternalSource == null && !IsNDISourceOffline)
            {
                return m_lastSelectedTeeVideoIn;
            }

            var inputID = m_lastSelectedTeeVideoIn;
            var teeConfig = m_App.TeeConfig;
            if (teeConfig != null)
            {
                inputID = teeConfig.IndexToVidInID_NDI(m_SwitcherIn);
            }
            return inputID;
        }

        /// <summary>
        /// Filters only when both arguments are given; passing just one returns the whole shared
        /// list.
        /// </summary>
        public IEnumerable<ExternalSourceModel> GetHWSourceList(InputSourceType? sourceType = null, ExternalSourceModel.TypeEnum? type = null)
        {
            if (sourceType != null && type != null)
            {
                return m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == sourceType.Value && x.Type == type.Value).AsEnumerable();
            }

            return m_ExtInputVM.ExtInSourceList.AsEnumerable();
        }

        /// <summary>
        /// Selects the Disconnect-type entry named "Black"; if none has that name, the selection
        /// stays unchanged.
        /// </summary>
        public void ForceSetToBlack()
        {
            var ndiSource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.NDISource 
                && x.IsFollow == false && ((x as NDISourceModel).Type == ExternalSourceModel.TypeEnum.Disconnect)).ToList();
            for (var i = 0; i < ndiSource.Count; i++)
            {
                if (ndiSource[i].Name == "Black")
                {
                    CurrentExternalSource = ndiSource[i];
                }
            }
        }

        /// <summary>
        /// Audio only, and only when something is already selected. true selects the entry named
        /// with the localized "Silence"; false goes back to this input's follow entry.
        /// </summary>
        public void ForceSetToSilence(bool set)
        {
            if (CurrentExternalSource != null && ModelType == ExtInModelType.Audio)
            {
                if (set)
                {
                    var ndiSource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.NDISource
                        && x.IsFollow == false && ((x as NDISourceModel).Type == ExternalSourceModel.TypeEnum.Silence)).ToList();
                    for (var i = 0; i < ndiSource.Count; i++)
                    {
                        if (ndiSource[i].Name == LocalizedString.GetStringResource("Silence"))
                        {
                            CurrentExternalSource = ndiSource[i];
                        }
                    }
                }
                else
                {
                    var followNDISource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow == true).ToList();
                    for (var i = 0; i < followNDISource.Count; i++)
                    {
                        FollowInputModel model = followNDISource[i] as FollowInputModel;
                        if (model.FollowingIndex == m_SwitcherIn)
                        {
                            CurrentExternalSource = model;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Audio only. It selects the hardware audio input named "Input n", with n the one-based
        /// timeCodeInput, from the manufacturer the code filters on, then applies the format name;
        /// any exception is discarded.
        /// </summary>
        public void ForceSetHardwareInputToLine(int timeCodeInput, string formatName)
        {
            var format = String.Format(HardwareInputFormatStr, (timeCodeInput + 1));
            if (m_ModelType == ExtInModelType.Audio)
            {
                try
                {
                    var hwSource = m_ExtInputVM.ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && x.IsFollow == false && x.IsVideoSource == false).ToList();
                    for (var i = 0; i < hwSource.Count; i++)
                    {
                        if (hwSource[i].GetType() == typeof(ExternalInputModel))
                        {
                            var hwSourceInput = hwSource[i] as ExternalInputModel;
                            if (hwSourceInput == null)
                            {
                                return;
                            }

                            if (hwSourceInput.ExtInput != null && hwSourceInput.ExtInput.Manufacturer == "ZennoNia" && string.Equals(format, hwSourceInput.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                CurrentExternalSource = hwSource[i];
                                SetInputFormatName(formatName);
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Default for the last input row when automation is on: an NDI entry named after this
        /// computer with " (Teleprompter)" appended.
        /// </summary>
        private void SetDefaultTeleprompterSource()
        {
            var teleprompterObj = new SerializedObject()
            {
                Name = NetworkUtilities.GetComputerName() + " (Teleprompter)",
                SrcType = InputSourceType.NDISource,
                ModelType = ExtInModelType.Video,
                MappingIndex = m_SwitcherIn
            };
            this.SelectedSourceDisplayName = teleprompterObj.Name;
            m_ActiveNDISources.Add(teleprompterObj);
        }

        private void SetDefaultVideoSource()
        {
            var loadedObj = new SerializedObject();
            // Candidates are hardware video inputs from one manufacturer whose names do not start
            // with "Test".
            var videoSrc = m_ExtInputVM.ExtInputSettings.VideoInputs.Where(x => x != null && ((Input)x).Manufacturer == "ZennoNia" && !((Input)x).Name.StartsWith("Test")).ToList();
            var formatName = String.Format(HardwareInputFormatStr, (m_SwitcherIn + 1));

            // With candidates, only an exact case-insensitive "Input n" match is used. With no
            // candidates, or an index beyond them, "Input n" is used if HwInputList has enough
            // entries, and "Black" otherwise.
            if (videoSrc.Count > 0 && m_SwitcherIn < videoSrc.Count)
            {
                for (var i = 0; i < videoSrc.Count; i++)
                {
                    if (string.Equals(formatName, ((Input)videoSrc[i]).Name, StringComparison.OrdinalIgnoreCase))
                    {
                        loadedObj.Name = ((Input)videoSrc[i]).Name;

                        if (String.IsNullOrEmpty(loadedObj.Name))
                        {
                            loadedObj.Name = formatName;
                        }
                        loadedObj.SrcType = InputSourceType.ExtSource;
                        break;
                    }
                }
            }
            else
            {
                loadedObj.Name = (m_SwitcherIn < HwInputList.Instance.Count) ? formatName : "Black";
                loadedObj.SrcType = (m_SwitcherIn < HwInputList.Instance.Count) ? InputSourceType.ExtSource : InputSourceType.NDISource;
            }

            // Any path that found no name ends on Black.
            if (String.IsNullOrEmpty(loadedObj.Name))
            {
                loadedObj.Name = "Black";
                loadedObj.SrcType = InputSourceType.NDISource;
            }

            loadedObj.ModelType = ExtInModelType.Video;
            loadedObj.MappingIndex = m_SwitcherIn;
            this.SelectedSourceDisplayName = loadedObj.Name;
            m_ActiveNDISources.Add(loadedObj);
        }

        /// <summary>
        /// Default for SMPTE 2110 setups: the IP input named from this index, with the saved format
        /// name kept. Indexes 4 and above get Black.
        /// </summary>
        private void SetDefaultMatroxVideoSources()
        {
            var sessionHandler = SessionHandler.GetSessionHandler();
            var saveAttri = string.Format("{0}_{1}", FullSaveName, m_SwitcherIn);
            var formatName = sessionHandler.GetAttribute("FormatName", saveAttri);

            var videoSrc = m_ExtInputVM.ExtInputSettings.VideoInputs.Where(x => x != null && ((Input)x).Manufacturer == "Matrox").ToList();
            var sfpPort = m_SwitcherIn + 1;
            // SwitcherIn 0 and 1 use port "A" and 2 and 3 use "B"; a hardware input whose name
            // contains this text supplies the full name.
            var inputName = String.Format(MatroxInputNameFormatStr, sfpPort, sfpPort <= 2 ? "A" : "B");
            var loadedObj = new SerializedObject()
            {
                Name = inputName,
                SrcType = InputSourceType.ExtSource
            };

            for (int i = 0; i < videoSrc.Count; i++)
            {
                if (((Input)videoSrc[i]).Name.Contains(inputName))
                {
                    loadedObj.Name = ((Input)videoSrc[i]).Name;
                    loadedObj.SrcType = InputSourceType.ExtSource;
                    break;
                }
            }

            //set Black for any slots outside of the 4 IP connections
            if (m_SwitcherIn >= 4)
            {
                loadedObj.Name = "Black";
                loadedObj.SrcType = InputSourceType.NDISource;
            }

            loadedObj.ModelType = ExtInModelType.Video;
            loadedObj.MappingIndex = m_SwitcherIn;
            loadedObj.FormatName = formatName;
            SelectedSourceDisplayName = loadedObj.Name;
            m_ActiveNDISources.Add(loadedObj);
        }

        /// <summary>
        /// With default audio requested, the setting is a "|"-separated list of lower-case name
        /// fragments; the first fragment that matches any audio input names is used. Without the
        /// setting, the first input whose name contains "(Default)" is chosen.
        /// </summary>
        private void SetDefaultAudioSource()
        {
            var loadedObj = new SerializedObject();
            if (m_SetDefaultAudio)
            {
                var defaultAudioSrc = Access.Setting("/external_inputs/default_audio_source");
                List<string> audioDevices = new List<string>();
                if (!string.IsNullOrEmpty(defaultAudioSrc))
                {
                    defaultAudioSrc = defaultAudioSrc.ToLower();
                    // For example, "usb|line": if two inputs contain "usb", the "line" fragment is
                    // never tried.
                    var strlist = defaultAudioSrc.Split('|');
                    for (var i = 0; i < strlist.Length; i++)
                    {
                        audioDevices = m_ExtInputVM.ExtInputSettings.AudioInputs.Where(c => c.Name.ToLower().Contains(strlist[i])).Select(c => c.Name).ToList();
                        if (audioDevices.Count > 0)
                        {
                            break;
                        }
                    }

                    // With several matches the input index picks one, so SwitcherIn 1 takes the
                    // second. With several matches but too few for this index, the follow entry or
                    // Silence is used.
                    if (audioDevices.Count > 1 && m_SwitcherIn < (audioDevices.Count))
                    {
                        loadedObj.Name = audioDevices[m_SwitcherIn];
                        loadedObj.SrcType = InputSourceType.ExtSource;
                    }
                    else if (audioDevices.Count == 1)
                    {
                        loadedObj.Name = audioDevices[0];
                        loadedObj.SrcType = InputSourceType.ExtSource;
                    }
                    else
                    {
                        loadedObj.Name = m_EnableFollowSrc ? LocalizedString.GetStringResource("FollowVideoSource") : LocalizedString.GetStringResource("Silence");
                        loadedObj.SrcType = m_EnableFollowSrc ? InputSourceType.FollowSource : InputSourceType.NDISource;
                    }
                }
                else
                {
                    for (var i = 0; i < m_ExtInputVM.ExtInputSettings.AudioInputs.Count; i++)
                    {
                        if (m_ExtInputVM.ExtInputSettings.AudioInputs[i].Name.Contains("(Default)"))
                        {
                            loadedObj.Name = m_ExtInputVM.ExtInputSettings.AudioInputs[i].Name;
                            loadedObj.SrcType = InputSourceType.ExtSource;
                            break;
                        }
                    }
                }
            }
            else
            {
                loadedObj.Name = m_EnableFollowSrc ? LocalizedString.GetStringResource("FollowVideoSource") : LocalizedString.GetStringResource("Silence");
                loadedObj.SrcType = m_EnableFollowSrc ? InputSourceType.FollowSource : InputSourceType.NDISource;
            }

            // An empty result from the "(Default)" search also ends on Silence.
            if (String.IsNullOrEmpty(loadedObj.Name))
            {
                loadedObj.Name = LocalizedString.GetStringResource("Silence");
                loadedObj.SrcType = InputSourceType.NDISource;
            }

            loadedObj.ModelType = ExtInModelType.Audio;
            loadedObj.MappingIndex = m_SwitcherIn;
            SelectedSourceDisplayName = loadedObj.Name;
            m_ActiveNDISources.Add(loadedObj);
        }

        /// <summary>
        /// Default when there are more I/O channels than input rows: indexes past NumInputs wrap
        /// around to the hardware input numbers again.
        /// </summary>
        private void SetDefaultVideoSourceForTS()
        {
            var obj = new SerializedObject();

            var videoSrc = m_ExtInputVM.ExtInputSettings.VideoInputs.Where(x => x != null && ((Input)x).Manufacturer == "ZennoNia").ToList();
            if (videoSrc.Count > 0)
            {
                // formats are off-by-one (Input 1, 2, etc.), so add 1 to the index for comparing...
                var formatName = String.Format(HardwareInputFormatStr, (m_SwitcherIn >= m_App.NumInputs ? (m_SwitcherIn - m_App.NumInputs + 1) : (m_SwitcherIn + 1)));
                // For example, with NumInputs 4, SwitcherIn 5 looks for "Input 2" and SwitcherIn 2
                // looks for "Input 3"; no match gives Black.
                for (var i = 0; i < videoSrc.Count; i++)
                {
                    if (String.Equals(formatName, ((Input)videoSrc[i]).Name, StringComparison.OrdinalIgnoreCase))
                    {
                        obj.Name = ((Input)videoSrc[i]).Name;
                        obj.SrcType = InputSourceType.ExtSource;
                        break;
                    }
                }
            }

            if (String.IsNullOrEmpty(obj.Name))
            {
                obj.Name = "Black";
                obj.SrcType = InputSourceType.NDISource;
            }

            obj.ModelType = ExtInModelType.Video;
            obj.MappingIndex = m_SwitcherIn;
            SelectedSourceDisplayName = obj.Name;
            m_ActiveNDISources.Add(obj);
        }

        /// <summary>
        /// Loads this input's saved selection into the shared list, or appends a default when
        /// nothing complete is saved. Any exception, such as an unknown enum name in the saved
        /// data, is discarded and leaves no entry.
        /// </summary>
        private void AddSerializedSources()
        {
            try
            {
                if (m_ActiveNDISources == null)
                {
                    m_ActiveNDISources = new List<SerializedObject>();
                }

                var rs = SessionHandler.GetSessionHandler();
                var saveMapping = String.Format("{0}_{1}", FullSaveName, this.m_SwitcherIn);
                var savedSource = rs.GetAttribute("SourceName", saveMapping);
                var savedSourceType = rs.GetAttribute("SourceType", saveMapping);
                var savedModelType = rs.GetAttribute("ModelType", saveMapping);
                var savedMapping = rs.GetAttribute("MappingIn", saveMapping);
                var savedFormatName = rs.GetAttribute("FormatName", saveMapping);
                var savedFilePath = rs.GetAttribute("MediaPath", saveMapping);

                var loadedObj = new SerializedObject();
                // Inputs 0 to 3 of an SMPTE 2110 setup always take defaults, even with a saved
                // selection.
                var hasStreamLoadSupport = SupportsSmpte2110Sources && m_SwitcherIn < NUM_SMPTE_IN_SOURCES;

                // Name, source type, model type and mapping must all be present; format and media
                // path may be empty.
                if (!String.IsNullOrEmpty(savedSource) &&
                    !String.IsNullOrEmpty(savedSourceType) &&
                    !String.IsNullOrEmpty(savedModelType) &&
                    !String.IsNullOrEmpty(savedMapping) && !hasStreamLoadSupport)
                {
                    loadedObj.Name = savedSource;
                    // Enum.Parse throws on unrecognised text, which ends the restore through the
                    // surrounding catch.
                    loadedObj.SrcType = (InputSourceType)Enum.Parse(typeof(InputSourceType), savedSourceType);
                    loadedObj.ModelType = (ExtInModelType)Enum.Parse(typeof(ExtInModelType), savedModelType);
                    loadedObj.MappingIndex = int.Parse(savedMapping);
                    loadedObj.FormatName = savedFormatName;
                    loadedObj.FilePath = savedFilePath;
                    this.SelectedSourceDisplayName = loadedObj.Name;
                    m_ActiveNDISources.Add(loadedObj);
                }
                else
                {
                    if (m_ModelType == ExtInModelType.Video)
                    {
                        var inputRows = m_App.NumInputs;
                        var totalIO = m_App.GetNumTotalIOChannels();

                        // Video defaults depend on the row count: equal counts use the hardware,
                        // teleprompter or SMPTE 2110 defaults, more channels than rows use the
                        // wrap-around default, and fewer channels add nothing.
                        if (totalIO.Equals(inputRows))
                        {
                            if (false == SupportsSmpte2110Sources)
                            {
                                if (_supports_automation && (m_SwitcherIn == inputRows - 1))
                                {
                                    SetDefaultTeleprompterSource();
                                }
                                else
                                {
                                    SetDefaultVideoSource();
                                }
                            }
                            else
                            {
                                SetDefaultMatroxVideoSources();
                            }
                        }
                        else if (totalIO > inputRows)
                        {
                            SetDefaultVideoSourceForTS();
                        }
                    }
                    else
                    {
                        SetDefaultAudioSource();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sends the current delay multiplied by 0.001 (40 becomes 0.04). null is treated as video,
        /// and negative delays are not sent.
        /// </summary>
        public void ProcessLatencyChanges(Nullable<bool> isVideoDelay)
        {
            if (m_NetworkInputControl == null)
            {
                return;
            }

            if (isVideoDelay ?? true)
            {
                if (VideoDelay >= 0)
                {
                    m_NetworkInputControl.SetSwitcherInputLatency(m_SwitcherIn, VideoDelay * 0.001f);
                    return;
                }
            }
            else
            {
                if (AudioDelay >= 0)
                {
                    m_NetworkInputControl.SetMixerInputLatency(m_SwitcherIn, AudioDelay * 0.001f);
                    return;
                }
            }
        }

        /// <summary>
        /// Prefix for every saved attribute group of this controller; save name "Audio" gives
        /// "ExternalInputsAudio".
        /// </summary>
        string FullSaveName { get { return "ExternalInputs" + m_SaveName;  } }

		#endregion

		#region IDisposable

		/// <summary>
		/// Makes repeated Dispose calls do nothing after the first.
		/// </summary>
		private bool _Disposed;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the network input control and detaches the handlers from the shared view model.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_Disposed)
			{
				if (disposing)
				{
					// Detaches from the four shared view-model events so the static view model no
					// longer calls into this instance.
					if (m_ExtInputVM != null)
					{
						m_ExtInputVM.NDISourceListUpdated -= OnNDISourceListUpdated;
						m_ExtInputVM.NDISourceAppearedEvent -= DeserializedNDISourceAppearedEvent;
						m_ExtInputVM.NDISourceOffline -= NDISourceOfflineEvent;
						m_ExtInputVM.ExtInputSourceUpdated -= OnExtInputSourceUpdated;
					}

					if (m_NetworkInputControl != null)
					{
						m_NetworkInputControl.Dispose();
						m_NetworkInputControl = null;
					}
				}

				_Disposed = true;
			}
		}

		#endregion
    }
}
