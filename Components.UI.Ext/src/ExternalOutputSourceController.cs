/*
 * Keeps the list of choices for one numbered external output, either video or audio, and turns the
 * chosen item into routing and saved session state. The constructor fills the list in a fixed
 * order: a None item, a follow-video item for audio, then the available devices from one
 * process-wide OutputSettings. It then restores the saved or default choice through a static list
 * of SerializedObject entries that every instance shares. Setting CurrentExternalSource runs the
 * property callback, which records the choice in that shared list and in the session, then clears
 * this output's routing or routes it to the chosen device. Video routing goes through the tee
 * configuration and audio routing through XML commands. Named shortcuts and settings-change events
 * lead into the same setters, so every path ends in the same callback.
 */
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using FrameWork.Communication3.CLR;
using FrameWork.Versions.CLR;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.External;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using static Components.UI.Ext.ExternalInputSourceController;
using Application = System.Windows.Application;

namespace Components.UI.Ext
{
    /// <summary>
    /// Derives from DependencyObject so its selection, display name and availability flags can be
    /// bound. Like any DependencyObject, its property values belong to the thread that created it,
    /// which is why the settings-change handler moves its work onto the application dispatcher.
    /// </summary>
    public class ExternalOutputSourceController : DependencyObject, IDisposable
    {
        /// <summary>
        /// Decides which half of OutputSettings is listed (VideoOutputs or AudioOutputs), which
        /// routing path is used and which pair of shortcuts is attached. Only Audio gets a
        /// follow-video item in its list.
        /// </summary>
        public enum ExtOutModelType
        {
            Video,
            Audio
        }

        /// <summary>
        /// CurrentExternalSource holds one item from ExternalOutSources: a NoneSourceModel, an
        /// ExternalInputModel or a FollowInputModel. The change callback runs only when the value
        /// really changes, so assigning the item that is already selected does not route or save
        /// again. The same line declares the collection of video selections that an audio follow
        /// item tracks.
        /// </summary>
        public static readonly DependencyProperty CurrentExternalSourceProperty = DependencyProperty.Register("CurrentExternalSource", typeof(object), typeof(ExternalOutputSourceController), new UIPropertyMetadata(null, OnCurrentExternalSourcePropertyChanged)); private ObservableCollection<object> m_FollowOutSourceSelections = new ObservableCollection<object>();

        /// <summary>
        /// The video flag becomes true when the first video device is added to the list, and this
        /// code never sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsExtOutVideoSourceAvailableProperty = DependencyProperty.Register("IsExtOutVideoSourceAvailable", typeof(bool), typeof(ExternalOutputSourceController), new UIPropertyMetadata(false));
        /// <summary>
        /// The audio flag becomes true when the first audio device passes every filter and is
        /// added, and this code never sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsExtOutAudioSourceAvailableProperty = DependencyProperty.Register("IsExtOutAudioSourceAvailable", typeof(bool), typeof(ExternalOutputSourceController), new UIPropertyMetadata(false));
        /// <summary>
        /// Shows "Unknown" until a restored entry, a default entry or a new selection writes a name
        /// here.
        /// </summary>
        public static readonly DependencyProperty SelectedSourceDisplayNameProperty = DependencyProperty.Register("SelectedSourceDisplayName", typeof(string), typeof(ExternalOutputSourceController), new UIPropertyMetadata("Unknown"));

        /// <summary>
        /// One static instance, created by the static constructor and shared by every controller.
        /// Each controller subscribes to its DataChanged event and edits its outputs inside change
        /// blocks.
        /// </summary>
        private static OutputSettings m_ExtOutputSettings = null;
        private string m_SaveName = "";
        private IExtApp m_App;
        /// <summary>
        /// Item order follows the constructor: None first, then the follow item for audio, then
        /// devices as PopulateExtOutputSourcesIfNecessary finds them. Items are only added, never
        /// removed, until Dispose.
        /// </summary>
        private ThreadSafeObservableCollection<ExternalSourceModel> m_ExternalOutSources;
        private bool m_EnableFollowSrc;
        private bool m_includeDefaultAudioDevice;
        private bool m_includeZennoNiaSources;

        /// <summary>
        /// Read once, when the type is initialized. Only the text "true", in any letter case, turns
        /// it on. When it is off, UpdateExtOutputFC3 never sets Clocked to true.
        /// </summary>
        public static bool EnableZennoNiaSourcesOut = Access.Setting("/features/enable_zennonia_sources_out").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Also read once. When it is on, outputs from NUM_SMPTE_OUT_SOURCES upward ignore saved
        /// settings, and defaults come from the SFP-channel naming scheme instead of the hardware
        /// name format.
        /// </summary>
        public static bool EnableSmpte2110SourcesOut = Access.Setting("/features/supports_smpte_2110").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Static and created lazily by the first AddOutputSerializedSources call. It holds one
        /// entry per selection or restore, and GetSerializedObject treats the last entry with
        /// matching ModelType and MappingIndex as the current one.
        /// </summary>
        private static List<SerializedObject> m_ActiveOutputSources;
        /// <summary>
        /// Read per instance with a case-sensitive comparison, so only the exact text "true" turns
        /// on audio routing messages. When it is off, AddFC3Destination and RemoveFC3Destination do
        /// nothing for audio.
        /// </summary>
        private bool _using_audio_ctrl_module = Access.Setting("/features/using_audio_control_module").Equals("true");

        /// <summary>
        /// Splits output numbers in SMPTE 2110 mode: outputs 0 to 3 keep their saved settings and
        /// get None as default, and outputs 4 and up get channel-based defaults.
        /// </summary>
        private const int NUM_SMPTE_OUT_SOURCES = 4;
        private static readonly string HardwareInputFormatStr;
        private static readonly string MatroxOutputNameFormatStr;

        /// <summary>
        /// Zero-based output number. It is used in session block names, destination names and the
        /// 1-based shortcut prefix. It is also used as an index into the switcher inputs and the
        /// video input controller list, so it must be valid for both.
        /// </summary>
        private int m_input_num;
        private ExternalOutputSourceController.ExtOutModelType m_ModelType;
        private string m_shortcutPrefix;
        /// <summary>
        /// Raised from the property callback after the selection has been recorded and routed, with
        /// the old and new values from the property change.
        /// </summary>
        public event System.EventHandler<System.Windows.DependencyPropertyChangedEventArgs> SelectedSourceChanged;

        /// <summary>
        /// Runs once before the type is first used. The format strings and the shared settings
        /// object exist before any instance constructor runs.
        /// </summary>
        static ExternalOutputSourceController()
        {
            HardwareInputFormatStr = "ZennoNia {0}";
            MatroxOutputNameFormatStr = "IP Out ch {0} on SFP {1}";

            if (m_ExtOutputSettings == null)
            {
                m_ExtOutputSettings = new OutputSettings("ext.output");
            }
        }

        /// <summary>
        /// input_no is the zero-based output number, save_name goes into the session block name,
        /// and a non-empty prefix replaces the default shortcut prefix. The steps below run in
        /// order: build the list, restore, then hook up events.
        /// </summary>
        public ExternalOutputSourceController(IExtApp extApp, int input_no, string save_name, ExtOutModelType type, bool enableFollowSrc = true, bool includeDefaultAudioDevice = true, bool includeZennoNiaSources = true, string prefix = "" )
        {
            m_App = extApp;
            m_input_num = input_no;
            m_SaveName = save_name; 
            m_ModelType = type;
            m_EnableFollowSrc = enableFollowSrc;
            m_includeDefaultAudioDevice = includeDefaultAudioDevice;
            m_includeZennoNiaSources = includeZennoNiaSources;
            m_ExternalOutSources = new ThreadSafeObservableCollection<ExternalSourceModel>();
            m_shortcutPrefix = prefix;
            // The None entry is added first, so it is always in the list even when no device is
            // available.
            PopulateNoneSources();

            if (enableFollowSrc)
            {
                PopulateFollowSources();
            }         

            if (null != m_ExtOutputSettings)
            {
                m_ExtOutputSettings.DataChanged += m_ExtOutputSettings_DataChanged;
                // Devices must be listed before the saved choice is restored, because the restore
                // looks them up by name.
                PopulateExtOutputSourcesIfNecessary();
            }
            
            // Adds this output's saved or default entry to the shared list. It must run before the
            // offline restore below, which reads that entry back through GetSerializedObject.
            AddOutputSerializedSources();
            // Selecting the restored item sets CurrentExternalSource. That runs
            // HandleSelectedSourceChanged, which routes the output and writes the same session
            // keys back.
            PopulateInitialOfflineOutputSources();
            // Subscribed after the restore so the initial selection does not trigger follow
            // handling through this handler.
            FollowOutSourceSelections.CollectionChanged += OnFollowOutSourceSelectionsCollectionChanged;
            // Attached last. From here on, shortcuts can change the selection and format through
            // SetDestByName and SetFormatByName.
            AttachToShortcuts();
        }

        public ExtOutModelType ModelType => m_ModelType;

        public ThreadSafeObservableCollection<ExternalSourceModel> ExternalOutSources => m_ExternalOutSources;

        /// <summary>
        /// Holds the video selections that an audio follow item tracks. Only the first item is
        /// read, both here and in HandleSelectedSourceChanged.
        /// </summary>
        public ObservableCollection<object> FollowOutSourceSelections
        {
            get => m_FollowOutSourceSelections;
            set
            {
                if (value == m_FollowOutSourceSelections)
                    return;
                m_FollowOutSourceSelections = value;
            }
        }

        public int InputNum => m_input_num;

        public string SaveName => m_SaveName;

        /// <summary>
        /// Gives the first part of every session block this controller reads or writes. The output
        /// number is added to it with an underscore.
        /// </summary>
        private string FullSaveName => "ExternalOutputs" + m_SaveName;

        public object CurrentExternalSource
        {
            get => GetValue(CurrentExternalSourceProperty);
            set => SetValue(CurrentExternalSourceProperty, value);
        }

        public bool IsExtOutVideoSourceAvailable
        {
            get => (bool)GetValue(IsExtOutVideoSourceAvailableProperty);
            set => SetValue(IsExtOutVideoSourceAvailableProperty, value);
        }

        public bool IsExtOutAudioSourceAvailable
        {
            get => (bool)GetValue(IsExtOutAudioSourceAvailableProperty);
            set => SetValue(IsExtOutAudioSourceAvailableProperty, value);
        }

        public string SelectedSourceDisplayName
        {
            get => (string)GetValue(SelectedSourceDisplayNameProperty);
            set => SetValue(SelectedSourceDisplayNameProperty, value);
        }

        public int TeeIndex { get; set; }

        void OnFollowOutSourceSelectionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Follow only applies to audio outputs: a video controller never has a
            // FollowInputModel in its list.
            if (null == CurrentExternalSource || ModelType == ExtOutModelType.Video)
                return;

            // The exact type is compared, so only a FollowInputModel itself passes, not a
            // subclass. The selected follow item is then pointed at the newly added video
            // selection.
            if (e.NewItems != null && CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                var followOutput = CurrentExternalSource as FollowInputModel;
                // Only the first newly added item is used; removals give NewItems null and are
                // ignored.
                var selectedVideoSource = e.NewItems[0];
                SetFollowVideoSource(selectedVideoSource, followOutput);
            }
        }

        /// <summary>
        /// Runs for every change of CurrentExternalSource, including the restore inside the
        /// constructor. Setting the property to null skips both the processing and the
        /// SelectedSourceChanged event.
        /// </summary>
        private static void OnCurrentExternalSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var extSourceControl = d as ExternalOutputSourceController;
            if (extSourceControl != null && extSourceControl.CurrentExternalSource != null)
            {
                if (extSourceControl.ModelType == ExtOutModelType.Video)
                {
                    extSourceControl.ProcessVideoSourceOutputSelectionChanges();
                }
                else if (extSourceControl.ModelType == ExtOutModelType.Audio)
                {
                    extSourceControl.ProcessAudioSourceOutputSelectionChanges();
                }

                // Raised only after the routing and session updates, so handlers see the new
                // state.
                extSourceControl.SelectedSourceChanged?.Invoke(extSourceControl, e);
            }
        }

        /// <summary>
        /// Attached to a device's FormatNoChanged when it is selected or followed. The sender is
        /// cast to Input, and any other sender is ignored. The new format name is then saved in
        /// this output's session block.
        /// </summary>
        private void OnExtOutputFormatNoChanged(object sender, EventArgs e)
        {
            var extOutput = sender as Input;
            if (extOutput == null)
                return;
            
            SetFormatNameSettings(extOutput);
        }

        /// <summary>
        /// Takes the format name from the "format_name" value when the event has one, and otherwise
        /// from the text of its Value. An empty result is ignored. This handler and the video
        /// format handler run the same steps and differ only in which shortcut they are attached
        /// to.
        /// </summary>
        void HandleAudioFormatShortcut(object sender, ShortcutEventArgs e)
        {
            Debug.Assert(e != null, "No event argument");

            if (e is null)
                return;

            string formatName = String.Empty;
            if (e.HasValue("format_name"))
            {
                formatName = (string)e.GetValue("format_name");
            }
            else
            {
                formatName = e.Value.ToString();
            }

            if (String.IsNullOrEmpty(formatName))
                return;

            SetFormatByName(formatName);
        }

        /// <summary>
        /// Takes the destination from the "destination_name" value when present, and otherwise from
        /// the text of Value, then selects by display name. It runs the same steps as the video
        /// destination handler.
        /// </summary>
        void HandleAudioDestShortcut(object sender, ShortcutEventArgs e)
        {
            Debug.Assert(e != null, "No event argument");

            if (e is null)
                return;

            string destName = String.Empty;
            if (e.HasValue("destination_name"))
            {
                destName = (string)e.GetValue("destination_name");
            }
            else
            {
                destName = e.Value.ToString();
            }

            if (String.IsNullOrEmpty(destName))
                return;

            SetDestByName(destName);
        }

        /// <summary>
        /// Same steps as the audio format handler. It is attached only for video controllers, under
        /// the "_video_format" shortcut name.
        /// </summary>
        void HandleVideoFormatShortcut(object sender, ShortcutEventArgs e)
        {
            Debug.Assert(e != null, "No event argument");

            if (e is null)
                return;

            string formatName = String.Empty;
            if (e.HasValue("format_name"))
            {
                formatName = (string)e.GetValue("format_name");
            }
            else
            {
                formatName = e.Value.ToString();
            }

            if (String.IsNullOrEmpty(formatName))
                return;

            SetFormatByName(formatName);
        }

        /// <summary>
        /// Same steps as the audio destination handler. It is attached only for video controllers,
        /// under the "_video_destination" shortcut name.
        /// </summary>
        void HandleVideoDestShortcut(object sender, ShortcutEventArgs e)
        {
            Debug.Assert(e != null, "No event argument");

            if (e is null)
                return;

            string destName = String.Empty;
            if (e.HasValue("destination_name"))
            {
                destName = (string)e.GetValue("destination_name");
            }
            else
            {
                destName = e.Value.ToString();
            }

            if (String.IsNullOrEmpty(destName))
                return;

            SetDestByName(destName);
        }

        private void m_ExtOutputSettings_DataChanged(object sender, EventArgs e)
        {
            // Settings may change on another thread, so the list update is marshalled to the UI
            // thread, and skipped once the application is shutting down.
            if (null != Application.Current && null != Application.Current.Dispatcher && !Application.Current.Dispatcher.HasShutdownStarted)
            {
                try
                {
                    // BeginInvoke queues the work and returns at once, so the refresh runs later
                    // on the UI thread. Newly available devices are added first, then the stored
                    // choice is selected again. If the stored item is already selected, no routing
                    // runs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        PopulateExtOutputSourcesIfNecessary();
                        PopulateInitialOfflineOutputSources();
                    }));
                }
                catch (TaskCanceledException) { }
            }
        }

        void AttachToShortcuts()
        {
            string prefix = string.Empty; 
            if (String.IsNullOrEmpty(m_shortcutPrefix))
            {
                // Shortcut names are 1-based, e.g. output number 0 gives prefix "output1" and
                // shortcuts "output1_video_destination" and "output1_video_format".
                prefix = String.Format("output{0}", m_input_num + 1);
            }
            else
            {
                // A custom prefix is used exactly as given, with no number added. For example,
                // prefix "aux" gives "aux_audio_destination" and "aux_audio_format".
                prefix = m_shortcutPrefix;
            }

            Components.UI.Shortcuts.Shortcuts shortcuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

            // Only the pair of shortcuts for this controller's model type is attached. A video
            // controller and an audio controller with the same output number therefore share a
            // prefix without sharing handlers.
            if (ModelType == ExtOutModelType.Video)
            {
                shortcuts.AttachToShortcut(prefix + "_video_destination", HandleVideoDestShortcut);
                shortcuts.AttachToShortcut(prefix + "_video_format", HandleVideoFormatShortcut);
            }
            else // audio
            {            
                shortcuts.AttachToShortcut(prefix + "_audio_destination", HandleAudioDestShortcut);
                shortcuts.AttachToShortcut(prefix + "_audio_format", HandleAudioFormatShortcut);
            }
        }

        /// <summary>
        /// Case-insensitive match on the display name; the first match wins, and an unknown name
        /// leaves the selection unchanged.
        /// </summary>
        public void SetDestByName(string destName)
        {
            for (int i = 0; i < m_ExternalOutSources.Count; ++i)
            {
                if (string.Equals(destName, m_ExternalOutSources[i].Name, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Assigning the item runs the change callback, which records and routes the
                    // choice. If the matched item is already selected, nothing runs.
                    CurrentExternalSource = m_ExternalOutSources[i];
                    return;
                }
            }
        }

        /// <summary>
        /// A format can only be set on a selected device, or on a follow source that currently
        /// resolves to a device for this same output; otherwise nothing happens.
        /// </summary>
        public void SetFormatByName(string formatName)
        {
            if (CurrentExternalSource == null)
                return;

            Input selectedOutput = null;
            if ( CurrentExternalSource.GetType() == typeof(ExternalInputModel) )
            {
                selectedOutput = (CurrentExternalSource as ExternalInputModel).ExtInput;
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                var followInputModel = CurrentExternalSource as FollowInputModel;
                if (null != followInputModel 
                    && null != followInputModel.CurrentAudioInput 
                    && followInputModel.InputSourceType == InputSourceType.ExtSource 
                    && followInputModel.FollowingIndex == m_input_num)
                {
                    selectedOutput = followInputModel.CurrentAudioInput as Input;
                }
            }            

            if (null != selectedOutput)
            {
                // Linear, case-insensitive search over the device's format names. For example,
                // with the list ["720p", "1080i"] and the name "1080I", FormatNo is set to 1. An
                // unmatched name leaves FormatNo unchanged.
                for (int i = 0; i < selectedOutput.FormatNamesList.Count; ++i)
                {
                    if (string.Equals(formatName, selectedOutput.FormatNamesList[i], StringComparison.OrdinalIgnoreCase))
                    {
                        // Sets the index into FormatNamesList, not the name; FormatNoChanged then
                        // stores the name into the session.
                        selectedOutput.FormatNo = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the exact runtime type of the selected item to the source type used for recording.
        /// An item of any other type is ignored.
        /// </summary>
        private void ProcessAudioSourceOutputSelectionChanges()
        {
            if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                HandleSelectedSourceChanged(InputSourceType.ExtSource);
            }
            else if (CurrentExternalSource.GetType() == typeof(NoneSourceModel))
            {
                HandleSelectedSourceChanged(InputSourceType.None);
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                HandleSelectedSourceChanged(InputSourceType.FollowSource);
            }
        }

        /// <summary>
        /// There is no follow branch for video, so a FollowInputModel selected on a video
        /// controller records and routes nothing.
        /// </summary>
        private void ProcessVideoSourceOutputSelectionChanges()
        {
            if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                HandleSelectedSourceChanged(InputSourceType.ExtSource);
            }
            else if (CurrentExternalSource.GetType() == typeof(NoneSourceModel))
            {
                HandleSelectedSourceChanged(InputSourceType.None);
            }
        }

        private void HandleSelectedSourceChanged(InputSourceType srcType)
        {
            // GetSerializedObject returns a copy, and IndexOf finds the first equal entry; if no
            // entry exists objIndex is -1, and an entry is appended for this output below.
            SerializedObject obj = GetSerializedObject();
            var objIndex = m_ActiveOutputSources.IndexOf(obj);

            // A negative output number, or a selection that was cleared to null, skips all
            // recording, session writes and routing.
            if (m_input_num >= 0 && null != CurrentExternalSource)
            {
                if (objIndex < 0)
                {
                    m_ActiveOutputSources.Add(obj);
                    objIndex = m_ActiveOutputSources.Count - 1;
                }
                // Pads the shared list with empty entries until objIndex is a valid position; when
                // objIndex is already valid this loop does nothing.
                while (m_ActiveOutputSources.Count <= objIndex)
                    m_ActiveOutputSources.Add(default(SerializedObject));

                // Starts from a default entry, so any FormatName held by the old shared entry is
                // dropped here. The FormatName key in the session is not touched by this method.
                SerializedObject srcInfo = default(SerializedObject);
                if (srcType == InputSourceType.ExtSource)
                    srcInfo.Name = (CurrentExternalSource as ExternalInputModel).Name;
                else if (srcType == InputSourceType.None)
                    srcInfo.Name = (CurrentExternalSource as NoneSourceModel).Name;
                else if (srcType == InputSourceType.FollowSource)
                    srcInfo.Name = (CurrentExternalSource as FollowInputModel).Name;

                srcInfo.SrcType = srcType;
                // Stores the output type as the matching ExtInModelType value, which is what
                // GetSerializedObject filters on.
                srcInfo.ModelType = m_ModelType == ExtOutModelType.Video ? ExtInModelType.Video : ExtInModelType.Audio;
                srcInfo.MappingIndex = m_input_num;
                // m_ActiveOutputSources is static, so every controller instance reads and writes
                // the same list; entries are told apart only by ModelType and MappingIndex.
                m_ActiveOutputSources[objIndex] = srcInfo;

                var session = SessionHandler.GetSessionHandler();
                // The session block is "ExternalOutputs" + save name + "_" + output number, e.g.
                // save name "aux1" and output 2 give "ExternalOutputsaux1_2";
                // AddOutputSerializedSources reads the same keys back on the next start.
                var sessionBlock = string.Format("{0}_{1}", FullSaveName, m_input_num);
                session.SetAttribute("SourceName", m_ActiveOutputSources[objIndex].Name, sessionBlock, true);
                session.SetAttribute("SourceType", srcType.ToString(), sessionBlock, true);
                session.SetAttribute("ModelType", m_ModelType.ToString(), sessionBlock, true);
                session.SetAttribute("MappingIn", m_input_num.ToString(), sessionBlock, true);

                // For a follow item this is the localized follow text, and for a device it is the
                // device name.
                SelectedSourceDisplayName = srcInfo.Name;

                if (srcType == InputSourceType.None)
                {
                    // Choosing None lowers the display reference count for this switcher input,
                    // and choosing a device raises it, so the count tracks how many outputs show
                    // this input.
                    SetInputQuality(false);
                    var  sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.None && !x.IsFollow).ToList();
                    for (int i = 0; i < sources.Count; ++i)
                    {
                        // Reference comparison: only the exact None item from this controller's
                        // list counts.
                        if (CurrentExternalSource == sources[i])
                        {
                            obj = m_ActiveOutputSources[objIndex];
                            if (obj.Name == (sources[i] as NoneSourceModel).Name)
                            {
                                // Clears routing only when the stored entry still names this None
                                // item, so a stale selection does not tear down routing set by
                                // another choice.
                                SetExtSourcesToBlack();
                            }
                        }
                    }
                }
                else if (srcType == InputSourceType.ExtSource)
                {
                    // The count is raised on every device selection. Moving from one device
                    // straight to another, without choosing None in between, raises it twice. For
                    // an audio controller this call does nothing.
                    SetInputQuality(true);
                    var sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow).ToList();
                    for (int i = 0; i < sources.Count; ++i)
                    {
                        ExternalInputModel extInModel = sources[i] as ExternalInputModel;

                        if (CurrentExternalSource == extInModel)
                        {
                            obj = m_ActiveOutputSources[objIndex];
                            if (obj.Name == extInModel.Name)
                            {
                                // Subscribes each time this device is selected and never
                                // unsubscribes, so reselecting the same device adds another
                                // handler.
                                extInModel.ExtInput.FormatNoChanged += OnExtOutputFormatNoChanged;
                                // Clears this output's routing and sets it up again, pointing it
                                // at the input the selected device model exposes.
                                UpdateExtOutputFC3(extInModel);
                            }
                        }
                    }
                }
                else if (srcType == InputSourceType.FollowSource)
                {
                    // The audio output follows whatever is first in the video follow selection; an
                    // empty selection passes null, and SetFollowVideoSource then does nothing.
                    object selectedVideoInput = m_FollowOutSourceSelections.Count > 0 ? m_FollowOutSourceSelections[0] : null;
                    // Follow items are picked by exact type and IsFollow. The None and device
                    // filters instead use InputSourceType, which SetFollowVideoSource changes on
                    // follow items.
                    var followInputs = m_ExternalOutSources.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow).ToList();
                    for (int i = 0; i < followInputs.Count; ++i)
                    {
                        FollowInputModel followInput = followInputs[i] as FollowInputModel;

                        if (CurrentExternalSource == followInput)
                        {
                            obj = m_ActiveOutputSources[objIndex];
                            if (obj.Name == followInput.Name)
                            {
                                SetFollowVideoSource(selectedVideoInput, followInput);
                            }
                        }
                    }
                }
            }
        }

        void PopulateExtOutputSourcesIfNecessary()
        {
            if (m_ModelType == ExtOutModelType.Video)
            {
                // We need to check if the source is already added/populated
                for (int i = 0; i < m_ExtOutputSettings.VideoOutputs.Count; i++)
                {
                    // Adds a device only if no existing entry wraps the same Input object, so
                    // repeated settings changes never duplicate entries; devices that go
                    // unavailable are not removed.
                    if (m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow && (x as ExternalInputModel).ExtInput == m_ExtOutputSettings.VideoOutputs[i]).ToList().Count == 0
                        && m_ExtOutputSettings.VideoOutputs[i].Available)
                    {
                        // With ZennoNia sources excluded, any manufacturer other than exactly
                        // "ZennoNia" is still listed.
                        if (m_includeZennoNiaSources || m_ExtOutputSettings.VideoOutputs[i].Manufacturer != "ZennoNia")
                        {
                            // Video items pass true as the third constructor argument and audio
                            // items pass false. Every new item carries this controller's output
                            // number.
                            m_ExternalOutSources.Add(new ExternalInputModel(m_input_num, m_ExtOutputSettings.VideoOutputs[i].Name, true, m_ExtOutputSettings.VideoOutputs[i]));
                            IsExtOutVideoSourceAvailable = true;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_ExtOutputSettings.AudioOutputs.Count; i++)
                {
                    if (m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow && (x as ExternalInputModel).ExtInput == m_ExtOutputSettings.AudioOutputs[i]).ToList().Count == 0
                        && m_ExtOutputSettings.AudioOutputs[i].Available
                        && m_ExtOutputSettings.AudioOutputs[i].Name != null)
                    {
                        // Excludes devices whose name contains "(Default)" when the default audio
                        // device is not wanted for this output.
                        if (m_includeDefaultAudioDevice || !m_ExtOutputSettings.AudioOutputs[i].Name.Contains("(Default)"))
                        {
                            if (m_includeZennoNiaSources || m_ExtOutputSettings.AudioOutputs[i].Manufacturer != "ZennoNia")
                            {
                                // This one device name, compared ignoring case, is always left out
                                // of audio output lists.
                                if (!String.Equals(m_ExtOutputSettings.AudioOutputs[i].Name, "Skype TX Caller", StringComparison.OrdinalIgnoreCase))
                                {
                                    m_ExternalOutSources.Add(new ExternalInputModel(m_input_num, m_ExtOutputSettings.AudioOutputs[i].Name, false, m_ExtOutputSettings.AudioOutputs[i]));
                                    IsExtOutAudioSourceAvailable = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The follow item's name is the localized "FollowVideoSource" text.
        /// SetDefaultOutputAudioSource stores the same text, so a stored follow entry matches this
        /// item by Name.
        /// </summary>
        void PopulateFollowSources()
        {
            if (m_ModelType == ExtOutModelType.Audio)
            {
                m_ExternalOutSources.Add(new FollowInputModel(LocalizedString.GetStringResource("FollowVideoSource"), m_input_num, InputSourceType.FollowSource));
            }
        }

        /// <summary>
        /// Named "None", the exact text that the offline restore and SetExtSourceToNone look for.
        /// </summary>
        void PopulateNoneSources()
        {
            m_ExternalOutSources.Add(new NoneSourceModel("None"));
        }

        /// <summary>
        /// Builds the default video entry when nothing usable is saved. It looks for the device
        /// named by the hardware name format with the 1-based output number, falls back to None,
        /// and adds the entry to the shared list for the restore to pick up.
        /// </summary>
        void SetNTKDefaultOutputVideoSource()
        {
            SerializedObject sourceInfo = default(SerializedObject);

            var validOutputVideoSources = m_ExtOutputSettings.VideoOutputs.Where(x => x != null && x.Manufacturer == "ZennoNia").ToList();
            // The ZennoNia default needs at least output number + 1 ZennoNia devices, e.g. output 2
            // needs three and looks for "ZennoNia 3".
            if (validOutputVideoSources.Count > 0 && m_input_num < validOutputVideoSources.Count)
            {
                string hwOutputName = string.Format(HardwareInputFormatStr, m_input_num + 1);
                for (int i = 0; i < validOutputVideoSources.Count; ++i)
                {
                    if (string.Equals(hwOutputName, validOutputVideoSources[i].Name, StringComparison.OrdinalIgnoreCase))
                    {
                        sourceInfo.Name = validOutputVideoSources[i].Name;
                        sourceInfo.SrcType = InputSourceType.ExtSource;
                        break;
                    }
                }
            }

            // Covers both cases where nothing matched: too few devices of that manufacturer, or no
            // device with the expected name.
            if (string.IsNullOrEmpty(sourceInfo.Name))
            {
                sourceInfo.Name = "None";
                sourceInfo.SrcType = InputSourceType.None;
            }

            sourceInfo.ModelType = ExtInModelType.Video;
            sourceInfo.MappingIndex = m_input_num;
            SelectedSourceDisplayName = sourceInfo.Name;
            m_ActiveOutputSources.Add(sourceInfo);
        }

        /// <summary>
        /// Default video entry used in SMPTE 2110 mode. Unlike the other defaults, it keeps the
        /// saved FormatName so the restore can apply it to the chosen device.
        /// </summary>
        void SetDefaultMatroxOutputVideoSource()
        {
            var session = SessionHandler.GetSessionHandler();
            var sessionBlock = string.Format("{0}_{1}", FullSaveName, m_input_num);
            string formatName = session.GetAttribute("FormatName", sessionBlock);

            SerializedObject sourceInfo = default(SerializedObject);

            var validOutputVideoSources = m_ExtOutputSettings.VideoOutputs.Where(x => x != null && x.Manufacturer == "Matrox").ToList();
            
            // Outputs below NUM_SMPTE_OUT_SOURCES get channel 0 and are forced to None below; from
            // there the channel is 1-based, e.g. output 4 gives channel 1 and output 6 gives
            // channel 3.
            int chan_num = m_input_num >= NUM_SMPTE_OUT_SOURCES ? m_input_num - NUM_SMPTE_OUT_SOURCES + 1 : 0;
            // Channels 1 and 2 map to SFP "A", higher ones to "B", e.g. channel 3 gives "IP Out ch
            // 3 on SFP B"; the name is kept as the default even when no device contains it.
            string desiredOutputName = string.Format(MatroxOutputNameFormatStr, chan_num, chan_num <= 2? "A" :"B");

            // For output 5 the channel is 2 and the default name is "IP Out ch 2 on SFP A". The
            // loop below replaces it with the full device name when some device contains that
            // text.
            sourceInfo.Name = desiredOutputName;
            sourceInfo.SrcType = InputSourceType.ExtSource;         

            for (int i = 0; i < validOutputVideoSources.Count; ++i)
            {
                // Contains rather than equality lets a device whose name extends the expected text
                // still match.
                if (validOutputVideoSources[i].Name.Contains(desiredOutputName) && m_input_num >= NUM_SMPTE_OUT_SOURCES)
                {
                    sourceInfo.Name = validOutputVideoSources[i].Name;
                    sourceInfo.SrcType = InputSourceType.ExtSource;
                    break;
                }
             }

            // Outputs 0 to 3 always end as None. The loop above never matches them either, because
            // of its own output-number check.
            if (m_input_num < NUM_SMPTE_OUT_SOURCES)
            {
                sourceInfo.Name = "None";
                sourceInfo.SrcType = InputSourceType.None;
            }

            sourceInfo.ModelType = ExtInModelType.Video;
            sourceInfo.MappingIndex = m_input_num;
            sourceInfo.FormatName = formatName;
            SelectedSourceDisplayName = sourceInfo.Name;
            m_ActiveOutputSources.Add(sourceInfo);
        }

        void SetDefaultOutputAudioSource()
        {
            SerializedObject sourceInfo = default(SerializedObject);

            var validOutputVideoSources = m_ExtOutputSettings.AudioOutputs.Where(x => x != null && x.Manufacturer == "ZennoNia").ToList();
            // The ZennoNia match found here can be overwritten by the configured default audio
            // source list below.
            if (validOutputVideoSources.Count > 0 && m_input_num < validOutputVideoSources.Count)
            {
                string hwOutputName = string.Format(HardwareInputFormatStr, m_input_num + 1);
                for (int i = 0; i < validOutputVideoSources.Count; ++i)
                {
                    if (String.Equals(hwOutputName, validOutputVideoSources[i].Name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        sourceInfo.Name = validOutputVideoSources[i].Name;
                        sourceInfo.SrcType = InputSourceType.ExtSource;
                        break;
                    }
                }
            }

            var defaultAudioSourceStr = Access.Setting("/external_inputs/default_audio_source");

            List<string> audioSources = new List<string>();

            if (!String.IsNullOrEmpty(defaultAudioSourceStr))
            {
                // The setting is a '|'-separated list tried in order; the first entry matching any
                // device name (case-insensitive substring) decides the candidate list, e.g.
                // "usb|hdmi" uses USB devices if any exist.
                defaultAudioSourceStr = defaultAudioSourceStr.ToLower();
                string[] strlist = defaultAudioSourceStr.Split('|');
                for (int i = 0; i < strlist.Length; i++)
                {
                    audioSources = m_ExtOutputSettings.AudioOutputs.Where(c => c.Name.ToLower().Contains(strlist[i])).Select(c => c.Name).ToList();

                    if (audioSources.Count > 0)
                    {
                        break;
                    }
                }
            }

            if(audioSources.Count > 0)
            {
                // Only save names that start with "aux" or equal "master", ignoring case, use the
                // candidate list. Any other save name keeps the earlier hardware match, or falls
                // through to the default at the end.
                if (SaveName.ToLower().StartsWith("aux") || SaveName.ToLower().Equals("master",StringComparison.OrdinalIgnoreCase))
                {
                    int auxNumber;
                    if (audioSources.Count == 1)
                    {
                        sourceInfo.Name = audioSources[0];
                        sourceInfo.SrcType = InputSourceType.ExtSource;
                    }
                    else if (SaveName.ToLower().StartsWith("aux") && Int32.TryParse(SaveName.Substring(3), out auxNumber) && audioSources.Count > auxNumber)
                    {
                        sourceInfo.Name = audioSources[auxNumber];
                        sourceInfo.SrcType = InputSourceType.ExtSource;
                    }
                    else if (SaveName.ToLower().Equals("master", StringComparison.OrdinalIgnoreCase))
                    {
                        sourceInfo.Name = audioSources[0];
                        sourceInfo.SrcType = InputSourceType.ExtSource;
                    }
                }
            }
            else
            {                
                // Reached only when the setting-based list found no candidates. The match is a
                // case-sensitive substring search, and the first device in settings order wins.
                String defaultAudioDeviceStr = Access.Setting("/audio/default_master_device");
                if (String.Equals(SaveName, "master", StringComparison.OrdinalIgnoreCase) && !String.IsNullOrEmpty(defaultAudioDeviceStr)) 
                {
                    var validOutputAudioSources = m_ExtOutputSettings.AudioOutputs.Where(x => x != null && x.Name.Contains(defaultAudioDeviceStr)).ToList();
                    if(validOutputAudioSources.Count > 0)
                    {                                                
                        sourceInfo.Name = validOutputAudioSources.First().Name;
                        sourceInfo.SrcType = InputSourceType.ExtSource;                       
                    }
                }
            }

            if (string.IsNullOrEmpty(sourceInfo.Name))
            {
                // Falls back to following video when follow is enabled, otherwise to None.
                sourceInfo.Name = m_EnableFollowSrc ? LocalizedString.GetStringResource("FollowVideoSource") : "None";
                sourceInfo.SrcType = m_EnableFollowSrc ? InputSourceType.FollowSource : InputSourceType.None;
            }
            
            sourceInfo.ModelType = ExtInModelType.Audio;
            sourceInfo.MappingIndex = m_input_num;
            SelectedSourceDisplayName = sourceInfo.Name;
            m_ActiveOutputSources.Add(sourceInfo);
        }

        /// <summary>
        /// Resolves the device and searches its format names in the same way as SetFormatByName. It
        /// is called by the restore and follow paths with a format name stored in the session.
        /// </summary>
        void SetOutputFormatName(string formatName)
        {
            if (CurrentExternalSource == null)
                return;

            Input selectedOutput = null;
            if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                selectedOutput = (CurrentExternalSource as ExternalInputModel).ExtInput;
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                var followInputModel = CurrentExternalSource as FollowInputModel;
                if (null != followInputModel
                    && null != followInputModel.CurrentAudioInput
                    && followInputModel.InputSourceType == InputSourceType.ExtSource
                    && followInputModel.FollowingIndex == m_input_num)
                {
                    selectedOutput = followInputModel.CurrentAudioInput as Input;
                }
            }

            if (null != selectedOutput)
            {
                for (int i = 0; i < selectedOutput.FormatNamesList.Count; ++i)
                {
                    if (string.Equals(formatName, selectedOutput.FormatNamesList[i], StringComparison.OrdinalIgnoreCase))
                    {
                        selectedOutput.FormatNo = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// An out-of-range FormatNo, such as -1 or a value equal to the list count, stores an empty
        /// name. The restore and follow paths treat an empty name as no stored format.
        /// </summary>
        private void SetFormatNameSettings(Input extOutput)
        {
            string formatName = string.Empty;
            if (extOutput.FormatNo >= 0 && extOutput.FormatNo < extOutput.FormatNamesList.Count())
            {
                formatName = extOutput.FormatNamesList[extOutput.FormatNo];
            }

            var session = SessionHandler.GetSessionHandler();
            var sessionBlock = string.Format("{0}_{1}", FullSaveName, m_input_num);
            session.SetAttribute("FormatName", formatName, sessionBlock, true);
        }

        /// <summary>
        /// The type comes from the item's runtime class, not its InputSourceType. A follow item
        /// therefore reports FollowSource even after SetFollowVideoSource has changed its
        /// InputSourceType to ExtSource or None.
        /// </summary>
        public InputSourceType GetSelectedSourceType()
        {
            if (CurrentExternalSource == null)
                return InputSourceType.None;

            if (CurrentExternalSource.GetType() == typeof(NoneSourceModel))
            {
                return InputSourceType.None;
            }
            else if (CurrentExternalSource.GetType() == typeof(ExternalInputModel))
            {
                return InputSourceType.ExtSource;
            }
            else if (CurrentExternalSource.GetType() == typeof(FollowInputModel))
            {
                return InputSourceType.FollowSource;
            }
            return InputSourceType.None;
        }

        void AddOutputSerializedSources()
        {            
            try
            {
                if (m_ActiveOutputSources == null)
                    m_ActiveOutputSources = new List<SerializedObject>();

                //Create serialized objects containing last outputs settings or defaults.
                var session = SessionHandler.GetSessionHandler();
                var sessionBlock = string.Format("{0}_{1}", FullSaveName, m_input_num);
                // These keys live in the block FullSaveName_outputNumber.
                // HandleSelectedSourceChanged and SetFormatNameSettings write the same keys.
                string sourceName = session.GetAttribute("SourceName", sessionBlock);
                string sourceType = session.GetAttribute("SourceType", sessionBlock);
                string modelType = session.GetAttribute("ModelType", sessionBlock);
                string mappingIn = session.GetAttribute("MappingIn", sessionBlock);
                string formatName = session.GetAttribute("FormatName", sessionBlock);

                SerializedObject newSerializedObj = default(SerializedObject);

                // In SMPTE 2110 mode the saved settings are ignored for these outputs
                bool smpte2110 = EnableSmpte2110SourcesOut && !(m_input_num < NUM_SMPTE_OUT_SOURCES);

                // All four keys must be present, and FormatName is optional. The stored MappingIn
                // becomes MappingIndex, so it must equal this output's number for
                // GetSerializedObject to find the entry. With SMPTE 2110 on, output 5 always takes
                // the default path, while output 2 still restores.
                if (!String.IsNullOrEmpty(sourceName) && !String.IsNullOrEmpty(sourceType) && !String.IsNullOrEmpty(modelType) && !String.IsNullOrEmpty(mappingIn) && !smpte2110)
                {
                    newSerializedObj.Name = sourceName;
                    // Enum.Parse and Int32.Parse throw on bad stored values; the catch below then
                    // returns before the master device level step, leaving no entry for this
                    // output.
                    newSerializedObj.SrcType = (InputSourceType)Enum.Parse(typeof(InputSourceType), sourceType);
                    newSerializedObj.ModelType = (ExtInModelType)Enum.Parse(typeof(ExtInModelType), modelType);
                    newSerializedObj.MappingIndex = Int32.Parse(mappingIn);
                    newSerializedObj.FormatName = formatName;
                    SelectedSourceDisplayName = newSerializedObj.Name;
                    m_ActiveOutputSources.Add(newSerializedObj);
                }
                else if (m_ModelType == ExtOutModelType.Video)
                {
                    if (!EnableSmpte2110SourcesOut)
                    {
                        // Default behavior
                        SetNTKDefaultOutputVideoSource();
                    }
                    else
                    {
                        // Custom behavior for Matrox
                        SetDefaultMatroxOutputVideoSource();
                    }
                }
                else
                {
                    SetDefaultOutputAudioSource();
                }
            }
            catch
            {
                return;
            }

            //Set Master Default Audio Device
            String defaultAudioDeviceStr = Access.Setting("/audio/default_master_device");
            // Runs on every construction of the controller whose save name is "master", after a
            // successful restore or default. Every audio device whose name contains the configured
            // text is set to level 100.
            if (String.Equals(SaveName, "master", System.StringComparison.OrdinalIgnoreCase) && !String.IsNullOrEmpty(defaultAudioDeviceStr))
            {
                var validAudioOutputs = m_ExtOutputSettings.AudioOutputs.Where(x => x != null && x.Name.Contains(defaultAudioDeviceStr)).ToList();
                if(validAudioOutputs.Count > 0)
                {
                    foreach (AudioOutput audioOutput in validAudioOutputs)
                        audioOutput.WindowsDeviceLevel = 100;
                }
            }
        }

        /// <summary>
        /// Only ExternalInputModel and NoneSourceModel selections change anything. Any other
        /// selected type, a null argument, or a follow item with IsFollow false is ignored.
        /// </summary>
        void SetFollowVideoSource(object selectedVideoSource, FollowInputModel followInput)
        {
            if (selectedVideoSource != null && followInput!=null && followInput.IsFollow)
            {
                if (selectedVideoSource.GetType() == typeof(ExternalInputModel))
                {
                    ExternalInputModel extInModel = selectedVideoSource as ExternalInputModel;

                    if (null != extInModel)
                    {
                        // Marks the follow item as resolved to a device. SetFormatByName and
                        // SetOutputFormatName need this state, together with a matching
                        // FollowingIndex, before they apply a format.
                        followInput.InputSourceType = InputSourceType.ExtSource;
                        // Refreshes the device list so the followed video device can be found by
                        // name below.
                        PopulateExtOutputSourcesIfNecessary();
                        // Clears this output's routing first, so only the followed device ends up
                        // routed.
                        SetExtSourcesToBlack();

                        var sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow).ToList();
                        for (int i = 0; i < sources.Count; ++i)
                        {
                            if (sources[i].GetType() != typeof(ExternalInputModel))
                                continue;

                            ExternalInputModel extVideoInModel = sources[i] as ExternalInputModel;

                            // Items are matched by Name, so a video selection links to an item in
                            // this controller's own device list only when the two names are equal.
                            if (null != extVideoInModel && extVideoInModel.Name == extInModel.Name)
                            {
                                // Copies the audio input exposed by the matched item. The format
                                // lookups later read it back through the follow item's
                                // CurrentAudioInput.
                                followInput.CurrentAudioInput = extVideoInModel.CurrentAudioInput;
                                extVideoInModel.ExtInput.FormatNoChanged += OnExtOutputFormatNoChanged;
                                var session = SessionHandler.GetSessionHandler();
                                var sessionBlock = string.Format("{0}_{1}", FullSaveName, m_input_num);
                                var formatName = session.GetAttribute("FormatName", sessionBlock);
                                // Reapplies the format stored in the session if the device offers
                                // it; otherwise stores the device's current format instead.
                                if (!string.IsNullOrEmpty(formatName) && extVideoInModel.ExtInput.FormatNamesList.Contains(formatName))
                                {
                                    SetOutputFormatName(formatName);
                                }
                                else
                                {
                                    SetFormatNameSettings(extVideoInModel.ExtInput);
                                }
                                UpdateExtOutputFC3(extVideoInModel);
                            }
                        }
                    }
                }
                else if (selectedVideoSource.GetType() == typeof(NoneSourceModel))
                {
                    // Choosing None on the video side marks the follow item as unresolved and
                    // clears this output's routing.
                    followInput.InputSourceType = InputSourceType.None;
                    SetExtSourcesToBlack();
                }
            }
        }

        /// <summary>
        /// Returns the last entry for this output number and model type, so a later entry replaces
        /// earlier ones. When there is none, the default struct with a null Name is returned.
        /// </summary>
        SerializedObject GetSerializedObject()
        {
            List<SerializedObject> objs = new List<SerializedObject>();

            objs = m_ModelType == ExtOutModelType.Video ? m_ActiveOutputSources.Where(src => src.ModelType == ExtInModelType.Video && src.MappingIndex == m_input_num).ToList()
                : m_ActiveOutputSources.Where(src => src.ModelType == ExtInModelType.Audio && src.MappingIndex == m_input_num).ToList();

            if (objs.Count == 0)
            {
                return default(SerializedObject);
            }
            else
            {
                return objs.Last();
            }
        }

        /// <summary>
        /// Selects the list item named by this output's stored entry again. When there is no entry,
        /// or no item matches, CurrentExternalSource is left as it was.
        /// </summary>
        void PopulateInitialOfflineOutputSources() //offline
        {
            var serializedObj = GetSerializedObject();
            if (serializedObj.Name == null)
                return;

            string sourceName = serializedObj.Name;
            InputSourceType sourceType = serializedObj.SrcType;
            var outputFormatName = serializedObj.FormatName;

            // A stored "None" name is handled before the type check, so it restores the None item
            // whatever SrcType was stored.
            if (sourceName == "None")
            {
                var sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.None && !x.IsFollow).ToList();
                for (int i = 0; i < sources.Count; ++i)
                {
                    NoneSourceModel source = sources[i] as NoneSourceModel;
                    if (source.Name == sourceName)
                    {
                        CurrentExternalSource = sources[i];
                        break;
                    }
                }
            }
            else if (sourceType == InputSourceType.ExtSource)
            {
                var sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow).ToList();
                for (int i = 0; i < sources.Count; ++i)
                {
                    ExternalInputModel source = sources[i] as ExternalInputModel;

                    // Exact, case-sensitive name comparison, unlike the case-insensitive lookup
                    // used by shortcuts.
                    if (source.Name == sourceName)
                    {
                        CurrentExternalSource = source;
                        if (!string.IsNullOrEmpty(outputFormatName))
                        {
                            // Applied after the selection, because SetOutputFormatName finds the
                            // device through CurrentExternalSource.
                            SetOutputFormatName(outputFormatName);
                        }
                        break;
                    }
                }
            }
            else if (sourceType == InputSourceType.FollowSource)
            {
                for (int i = 0; i < m_ExternalOutSources.Count; ++i)
                {
                    if (m_ExternalOutSources[i].GetType() != typeof(FollowInputModel))
                        continue;

                    if (sourceName == (m_ExternalOutSources[i] as FollowInputModel).Name 
                        && (m_ExternalOutSources[i] as FollowInputModel).IsFollow)
                    {
                        CurrentExternalSource = m_ExternalOutSources[i];
                        // The format applies only if the follow item already resolves to a device
                        // for this output. Otherwise SetOutputFormatName does nothing.
                        if (!string.IsNullOrEmpty(outputFormatName))
                        {
                            SetOutputFormatName(outputFormatName);
                        }
                        break;
                    }
                }
            }
        }

        void SetExtSourcesToBlack()
        {
            // Destination names embed the zero-based output number. For example, video output 1
            // gives "extout|video|1:frame" and audio output 0 gives "extout|audio|0:frame".
            var destName = m_ModelType == ExtOutModelType.Video ? string.Format("extout|video|{0}:frame", m_input_num) :
                string.Format("extout|audio|{0}:frame", m_input_num);

            // Edits are repeated until ChangedAndSync accepts them, so each pass must rebuild the
            // whole state from the current settings.
            using (RootViewModel.ChangeBlock change = new RootViewModel.ChangeBlock(m_ExtOutputSettings))
            {
                do
                {
                    if (m_ModelType == ExtOutModelType.Video)
                    {
                        foreach (var outputVideo in m_ExtOutputSettings.VideoOutputs)
                        {
                            // Uses Contains rather than equality, so a device whose Fc3Destination
                            // holds this name inside a longer text is also cleared and unclocked.
                            if (outputVideo.Fc3Destination.Contains(destName))
                            {
                                outputVideo.Clocked = false;
                                outputVideo.Fc3Destination = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        foreach (var outputAudio in m_ExtOutputSettings.AudioOutputs)
                        {
                            if (outputAudio.Fc3Destination.Contains(destName))
                            {
                                outputAudio.Clocked = false;
                                outputAudio.Fc3Destination = string.Empty;
                            }
                        }
                    }
                } while (!m_ExtOutputSettings.Owner.ChangedAndSync(change));
                
            }
             // Routing removal runs after the settings change has been accepted.
             RemoveFC3Destination(destName);
        }

        /// <summary>
        /// Choosing None through the property runs the normal None path: it records None, lowers
        /// the display count for video and clears routing. It does nothing while no item is
        /// selected.
        /// </summary>
        public void SetExtSourceToNone() //disconnect
        {
            if (CurrentExternalSource == null)
                return;

            var sources = m_ExternalOutSources.Where(x => x != null && x.InputSourceType == InputSourceType.None && !x.IsFollow).ToList();
            for (int i = 0; i < sources.Count; ++i)
            {
                // Selects the item named "None"; if several exist, the last one wins.
                if (sources[i].Name == "None")
                {                    
                    CurrentExternalSource = sources[i];
                }
            }
        }

        private void UpdateExtOutputFC3(ExternalInputModel model)
        {
            var destName = m_ModelType == ExtOutModelType.Video ? string.Format("extout|video|{0}:frame", m_input_num) :
                string.Format("extout|audio|{0}:frame", m_input_num);

            // Picks the model's video or audio input to match this controller's type. Devices in
            // the settings lists are compared to it by reference.
            var currIn = m_ModelType == ExtOutModelType.Video ? model.CurrentVideoInput : model.CurrentAudioInput;

            // Routing is cleared first, then added back only if some device ends up carrying this
            // destination.
            RemoveFC3Destination(destName);

            using (RootViewModel.ChangeBlock change = new RootViewModel.ChangeBlock(m_ExtOutputSettings))
            {
                do
                {
                    if (m_ModelType == ExtOutModelType.Video)
                    {
                        foreach (var outputVideo in m_ExtOutputSettings.VideoOutputs)
                        {
                            if (outputVideo == currIn)
                            {
                                // A device that already carries this destination and is clocked is
                                // left as it is, so an unchanged device produces no edit.
                                if (!outputVideo.Fc3Destination.Contains(destName) || !outputVideo.Clocked)
                                {
                                    // Only ZennoNia devices are clocked, and only when ZennoNia
                                    // output sources are enabled.
                                    outputVideo.Clocked = EnableZennoNiaSourcesOut && outputVideo.Manufacturer == "ZennoNia";
                                    outputVideo.Fc3Destination = destName;
                                }
                            }
                            else if (outputVideo.Fc3Destination.Contains(destName))
                            {
                                outputVideo.Clocked = false;
                                outputVideo.Fc3Destination = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        foreach (var outputAudio in m_ExtOutputSettings.AudioOutputs)
                        {
                            if (outputAudio == currIn)
                            {
                                if (!outputAudio.Fc3Destination.Contains(destName) || !outputAudio.Clocked)
                                {
                                    outputAudio.Clocked = EnableZennoNiaSourcesOut && outputAudio.Manufacturer == "ZennoNia";
                                    outputAudio.Fc3Destination = destName;
                                }
                            }
                            else if (outputAudio.Fc3Destination.Contains(destName))
                            {
                                outputAudio.Clocked = false;
                                outputAudio.Fc3Destination = string.Empty; 
                            }
                        }
                    }


                    if (m_ModelType == ExtOutModelType.Video 
                        ? m_ExtOutputSettings.VideoOutputs.Any(x => x.Fc3Destination.Contains(destName))
                        : m_ExtOutputSettings.AudioOutputs.Any(x => x.Fc3Destination.Contains(destName)))
                    {
                        // This call is inside the retry loop, so it runs again on each pass that
                        // ChangedAndSync rejects.
                        AddFC3Destination(destName);
                    }
                } while (!m_ExtOutputSettings.Owner.ChangedAndSync(change));
            }
        }

        /// <summary>
        /// Does nothing for audio controllers or when there is no application object. For video it
        /// changes this output's DisplayRefCount inside a retried change block.
        /// </summary>
        void SetInputQuality(bool isOutputConfigured)
        {
            if (m_App == null)
                return;

            if (m_ModelType == ExtOutModelType.Video)
            {
                using (RootViewModel.ChangeBlock change = new RootViewModel.ChangeBlock(m_App.SwitcherInputPriority))
                {
                    do
                    {
                        if (isOutputConfigured)
                        {
                            // Both branches index Inputs by the output number, so that number must
                            // be a valid switcher input index.
                            m_App.SwitcherInputPriority.Inputs[m_input_num].DisplayRefCount++;
                        }
                        else
                        {
                            // The count never drops below zero, so choosing None repeatedly cannot
                            // make it negative.
                            if (m_App.SwitcherInputPriority.Inputs[m_input_num].DisplayRefCount > 0)
                                m_App.SwitcherInputPriority.Inputs[m_input_num].DisplayRefCount--;
                        }
                    } while (!m_App.SwitcherInputPriority.Owner.ChangedAndSync(change));
                }
            }
        }

        /// <summary>
        /// For video, routes through the tee configuration by this controller's output number and
        /// ignores fc3name. For audio, sends an add_destination command, but only when the audio
        /// control module setting is on.
        /// </summary>
        void AddFC3Destination(string fc3name)
        {
            if (m_ModelType == ExtOutModelType.Video)
            {
                // No routing is made when the video controller for this number has no tee input.
                TeeInID_Video teeInID = m_App.ExtInputVideoSourceControllerList[m_input_num].GetTeeInIDForVideo();
                if (teeInID == TeeInID_Video.Ext_NotFound)
                    return;

                TeeConfig teeConfig = m_App.TeeConfig;

                if (teeConfig != null)
                {
                    TeeOutID_Video tee_outId = teeConfig.IndexToVidOutID_ExtOut(m_input_num);
                    // The tee output is cleared before routing, so each external output carries
                    // one input at a time.
                    teeConfig.Clear(tee_outId);
                    teeConfig.Route(teeInID, tee_outId);
                }
            }
            else if (_using_audio_ctrl_module)
            {
                XElement audioUpdateMsg = new XElement("audio_update");
                XElement audioElt = new XElement("audio");
                // For audio output 0 this builds <audio_update><audio><add_destination
                // name="extout|audio|0:frame" in="0" /></audio></audio_update>.
                XElement child = new XElement("add_destination", new XAttribute("name", fc3name), new XAttribute("in", m_input_num));
                audioElt.Add(child);
                audioUpdateMsg.Add(audioElt);

                SendXml(audioUpdateMsg.ToString(), "audio_control:command");
            }
        }

        /// <summary>
        /// Sets routing again for the given output number when some video output still carries that
        /// destination. For video, AddFC3Destination routes by this controller's own number, not by
        /// index.
        /// </summary>
        public void SetExternalOutputFC3OnInputSourceChange(int index)
        {
            var destName = m_ModelType == ExtOutModelType.Video ? string.Format("extout|video|{0}:frame", index) :
                string.Format("extout|audio|{0}:frame", index);

            // Checks video outputs even for an audio controller, so an audio destination is
            // re-added only if some video output holds a name containing it.
            if (m_ExtOutputSettings.VideoOutputs.Any(x => x.Fc3Destination.Contains(destName)))
            {
                AddFC3Destination(destName);
            }
        }

        /// <summary>
        /// For video, clears this output's tee output whatever fc3name is. For audio, sends a
        /// remove_destination command naming only the destination, and only when the audio control
        /// module setting is on.
        /// </summary>
        void RemoveFC3Destination(string fc3name)
        {
            if (m_ModelType == ExtOutModelType.Video)
            {
                TeeConfig teeConfig = m_App.TeeConfig;
                if (teeConfig != null)
                {
                    teeConfig.Clear(teeConfig.IndexToVidOutID_ExtOut(m_input_num));
                }
            }
            else if (_using_audio_ctrl_module)
            {
                XElement audioUpdateMsg = new XElement("audio_update");
                XElement audioElt = new XElement("audio");
                XElement child = new XElement("remove_destination", new XAttribute("name", fc3name));
                audioElt.Add(child);
                audioUpdateMsg.Add(audioElt);

                SendXml(audioUpdateMsg.ToString(), "audio_control:command");
            }
        }

        void SendXml(string msg, string dest)
        {
            // The message is built once and resent unchanged on each attempt.
            var xml = new Xml(msg);
            var tryCnt = 0;
            var res = false;

            // Tries up to 10 times, 100 ms apart, blocking the calling thread up to about one
            // second; failure after that is silent.
            do
            {
                // Send reports success as a bool, and only false leads to a pause and another
                // attempt.
                res = xml.Send(dest);
                if (!res)
                {
                    tryCnt++;
                    Thread.Sleep(100);
                }
            } while (!res && tryCnt < 10);
        }

        #region IDisposable Support
        private bool _Disposed = false; // To detect redundant calls

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes and drops the source list on the first call, and later calls do nothing. The
        /// flag is set even when disposing is false, but nothing is released on that path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    // Shortcut and settings handlers are not detached here, so they can still run
                    // after disposal and find the source list null.
                    if (m_ExternalOutSources != null)
                    {
                        m_ExternalOutSources.Dispose();
                        m_ExternalOutSources = null;
                    }
                }
                _Disposed = true;
            }
        }
        #endregion
    }
}
