/*
 * Acts as the replay UI's central controller: it receives XML messages through the communications
 * server, owns one PlaybackController per output, and turns model property changes into shortcut
 * states and outgoing XML. The constructor wires model events and creates the controllers, mixer
 * volume controls and switcher state. A later "config" message builds the shortcut system, the
 * Surface and the output device settings, and then raises EventConfigured. Setting IsInitialized
 * to a new value starts the AMP server and the per-output air-send helpers. A take or auto
 * transition runs in two steps: PushToProgram starts it, and PushToProgramComplete then swaps the
 * two outputs' controllers, models and mixer state.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Threading;

using FrameWork.Communication3.CLR;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Switcher;
using video_settings_type = FrameWork.Data.Launcher.configuration.Types.video_settings_type;
using audio_settings_type = FrameWork.Data.Launcher.configuration.Types.audio_settings_type;

using FC3lib;
using Framework.Publishing;
using FrameWork.Win32Utilities;
using Components.UI.Config;
using Components.UI.FileBrowsers;
using Components.UI.Ext;
using Components.UI.Macros;
using Components.UI.Styles;
using Components.UI.Shortcuts;

using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.External;
using Framework.UI.Video.Network.Output;
using Components.UI.Controls;
using System.Threading.Tasks;


namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Derives from CommunicationsServerInterface, so messages sent to the name given to Init
    /// arrive in ProcessXml. Several IExtApp members here return fixed zeros or null; only the
    /// members backed by the model return live data.
    /// </summary>
    public class MainController : CommunicationsServerInterface, IExtApp
    {
        /// <summary>
        /// Shared model of inputs, outputs and recording state. The constructor subscribes to its
        /// property changes and to its record-started callback.
        /// </summary>
        private readonly MainModel m_model;
        private readonly Operations m_ops;
        /// <summary>
        /// Destination for recording messages: start_recording, stop_recording and record_rebuild
        /// all go to this server name.
        /// </summary>
        private readonly string m_proxy_svr_name;
        private InputTeeConfig m_input_tee_config;
        private OutputTeeConfig m_output_tee_config;
        private SwitcherConfig m_switcher_config;
        private AudioMixer m_mixer;
        private TimecodeServer m_timecodeServer;
        private TimecodeController m_timecode_controller;
        private MusicController m_music_controller;
        private CaptureStillController m_capture_still_controller;
        private Surface m_surface;
        private Modules2.Replay.WPF.Switcher40.ViewModel m_swit40_surface;
        private AMPServer m_AMPServer;
        private App m_app;
        /// <summary>
        /// Backing flag for IsInitialized. Its setter also starts the AMP server and the air-send
        /// helpers when the value changes.
        /// </summary>
        private bool m_IsInitialized;
        /// <summary>
        /// Holds one volume controller per output, created with the mixer's output flag set to
        /// true. The array is indexed by output number.
        /// </summary>
        private AudioMixerVolumeController[] m_OutputVolumeControllers;
        /// <summary>
        /// Holds one volume controller per switcher input, created with the output flag false, in
        /// input order.
        /// </summary>
        private List<AudioMixerVolumeController> m_InputVolumeControllers;
        /// <summary>
        /// Volume controller for the mixer's transition effect channel; its index comes from
        /// AudioMixer.GetMixerFxNum.
        /// </summary>
        private AudioMixerVolumeController m_TransitionVolumeController;
        /// <summary>
        /// True only while PushToProgramComplete swaps playlists, loop flags, modes, delayed clips,
        /// live cameras and overlays between two outputs. Code that reads DoingOutputSwap can use
        /// it to tell swap-driven property changes from user edits.
        /// </summary>
        private bool m_b_doing_output_swap;

        public string ProxyServerName { get { return m_proxy_svr_name; } }
        public App TheApp { get { return m_app; } }
        public int NumInputs { get { return m_model.NumInputs; } }

        /// <summary>
        /// Read once in the constructor from the "/features/use_ndi_recorder" setting. Only the
        /// exact string "true" enables it.
        /// </summary>
        public bool UsingNdiRecorder { get; private set; }
        /// <summary>
        /// Read once in the constructor from "/features/using_matrox_sdi_card". When false,
        /// ConfigureMatroxSDIOutputs does nothing and device changes are not watched.
        /// </summary>
        public bool UsingMatroxSDICard { get; private set; }

        public event EventHandler EventConfigured;
        public event EventHandler InitializedEvent;
        public Surface ControlSurface { get { return m_surface; } }

        /// <summary>
        /// The setter does its work only when the value changes. It notifies every playback
        /// controller first, then Operations, then builds the AMP server and one AirSendSupport per
        /// output. The flag is stored before InitializedEvent fires, so handlers already read the
        /// new value.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_IsInitialized; }
            set
            {
                if (m_IsInitialized == value)  return;
                foreach(var playa in m_playas)
                {
                    playa.AppInitialized();
                }
                m_ops.Initialized();

                m_AMPServer = new AMPServer(this);

                // One air-send helper per output index. AirSendAutoPlayEvent uses the sender's
                // OutputIndex to find the output to start.
                int num_outputs = m_model.NumOutputs;
                m_airsend_support = new AirSendSupport[num_outputs];
                for (int i = 0; i < num_outputs; ++i)
                {
                    m_airsend_support[i] = new AirSendSupport(this, i);
                    m_airsend_support[i].AutoPlayEvent += AirSendAutoPlayEvent;
                }

                m_IsInitialized = value;
                if (InitializedEvent != null) InitializedEvent(this, EventArgs.Empty);
            }

        }
        public MainModel Model { get { return m_model; } }
        public Operations Ops { get { return m_ops; } }
        public AMPServer theAMPServer { get { return m_AMPServer; } }

        /// <summary>
        /// The order here matters: the model and the playback controllers must exist before the
        /// mixer, tee and switcher objects that receive this controller. Switcher input state is
        /// registered after the volume controllers are built.
        /// </summary>
        public MainController(App _app, MainModel theModel, string proxy_svr_name, string playa_name, XElement moduleParameters)
        {
            m_app = _app;
            // Each delegate is created once and attached to every output, so changes on any output
            // or HUD reach the same handler. Those handlers then look only at the active output.
            PropertyChangedEventHandler mainModelHandler = new PropertyChangedEventHandler(MainModelPropertyChanged);
            PropertyChangedEventHandler outputModelHandler = new PropertyChangedEventHandler(OutputModelPropertyChanged);
            PropertyChangedEventHandler hudModelHandler = new PropertyChangedEventHandler(HudModelPropertyChanged);
            m_model = theModel;
            m_ops = new Operations(this);
            m_proxy_svr_name = proxy_svr_name;
            // Timecode server that answers on "UI|net_tcServer:response"; it receives this
            // controller as its owner.
            m_timecodeServer = new TimecodeServer("UI|net_tcServer:response", this);

            m_model.PropertyChanged += mainModelHandler;
            m_model.m_started_record_cb += RecordStartedCallback;

            // Stored so that the ganged play, stop, jog and skip calls can name the master
            // playback controller.
            m_master_playback_controller_name = playa_name;
            int nOutputs = theModel.NumOutputs;
            // At first, slot i holds the controller for output i. PushToProgramComplete later
            // exchanges slots and resets OutputNum, so the slot index always matches the output a
            // controller serves.
            m_playas = new PlaybackController[nOutputs];
            for (int i = 0; i < nOutputs; ++i)
            {
                m_playas[i] = new PlaybackController(i, playa_name, theModel);
                theModel.Output(i).PropertyChanged += outputModelHandler;
                theModel.Output(i).HUD.PropertyChanged += hudModelHandler;
            }

            // With no module parameters, both tee configs get a null element to build from.
            m_input_tee_config = new InputTeeConfig(moduleParameters != null ? moduleParameters.Element("input_tee_config") : null);
            m_output_tee_config = new OutputTeeConfig(moduleParameters != null ? moduleParameters.Element("output_tee_config") : null);
            m_switcher_config = new SwitcherConfig(this, m_model);
            m_mixer = new AudioMixer(this);
            m_timecode_controller = new TimecodeController();
            m_music_controller = new MusicController(m_model.MusicFiles);
            m_capture_still_controller = new CaptureStillController(m_model.CaptureStill, "UI|capture_still:response", theModel.NumInputs, theModel.NumOutputs);

            // Loads the tally defaults immediately after the tally object is created.
            m_process_tally = new ProcessTally(m_model);
            if (m_process_tally != null)
                m_process_tally.GetFC3TallyDefaults();

            // The frame buffer controller watches the model's frame buffers and replies on
            // "UI|filewatcher:response".
            m_frame_buffer_controller = new FrameBufferController(m_model.GetFrameBuffers(), "UI|filewatcher:response");

            // The list is created only if it does not exist yet. The loop below then appends one
            // controller per input.
            if (m_InputVolumeControllers == null)
            {
                m_InputVolumeControllers = new List<AudioMixerVolumeController>();
            }
            for (int i = 0; i < theModel.NumInputs; ++i)
            {
                AudioMixerVolumeController vol = new AudioMixerVolumeController(m_mixer, false, i);
                m_InputVolumeControllers.Add(vol);
            }

            m_OutputVolumeControllers = new AudioMixerVolumeController[theModel.NumOutputs];
            for (int i = 0; i < theModel.NumOutputs; ++i)
            {
                m_OutputVolumeControllers[i] = new AudioMixerVolumeController(m_mixer, true, i);
            }

            // The transition volume controller is created as an input (output flag false) at the
            // mixer's effect channel index, not at a switcher input index.
            int transition_effect_index = m_mixer.GetMixerFxNum();
            m_TransitionVolumeController = new AudioMixerVolumeController(m_mixer, false, transition_effect_index);

            UsingNdiRecorder = FrameWork.Versions.CLR.Access.Setting("/features/use_ndi_recorder") == "true";
            // Registers display interest in every switcher input through shared state. The Inputs
            // list is grown until its count is greater than NumInputs: with 4 inputs it stops at 5
            // entries. Each of the first NumInputs entries gets DisplayRefCount raised by 1. If
            // ChangedAndSync reports the sync did not take, the whole edit is redone on freshly
            // fetched data.
            m_switcher_input_qualities = new StateDataNonblocking<input_priority.Builder>("Switcher.input_priority", input_priority.CreateBuilder());
            do
            {
                while (m_switcher_input_qualities.GetData().InputsCount <= theModel.NumInputs)
                    m_switcher_input_qualities.GetData().AddInputs(input_priority.Types.input_type.CreateBuilder());
                for (int i = 0; i < theModel.NumInputs; ++i)
                {
                    input_priority.Types.input_type.Builder builder = m_switcher_input_qualities.GetData().GetInputs(i).ToBuilder();
                    builder.DisplayRefCount += 1;
                    m_switcher_input_qualities.GetData().SetInputs(i, builder);
                }
            } while (!m_switcher_input_qualities.ChangedAndSync());
            UsingMatroxSDICard = FrameWork.Versions.CLR.Access.Setting("/features/using_matrox_sdi_card") == "true";
            // Subscribes to device list changes, then calls the handler once so devices present at
            // startup are configured too. The handler only queues the work, and
            // ConfigureMatroxSDIOutputs stays inert until a config message fills
            // m_matroxOutputConfigList.
            if (UsingMatroxSDICard && m_model.ExternalOutputDevices != null)
            {
                m_model.ExternalOutputDevices.DataChanged += OnExternalOutputDevicesFC4Changed;
                OnExternalOutputDevicesFC4Changed(m_model.ExternalOutputDevices, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does not configure inline. It queues ConfigureMatroxSDIOutputs on the dispatcher of the
        /// thread that raised the change. Nothing is queued once that dispatcher has begun shutting
        /// down, and a TaskCanceledException from queueing is ignored.
        /// </summary>
        void OnExternalOutputDevicesFC4Changed(object sender, EventArgs e)
        {
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
            {
                try
                {
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        ConfigureMatroxSDIOutputs();
                    }));
                }
                catch (TaskCanceledException) { }
            }
        }

        /// <summary>
        /// Returns early until the config message has built the output config list and the card
        /// feature flag is on. Matching devices are paired with config entries by position: the
        /// n-th matching video output and the n-th matching audio output both take entry n. With 2
        /// entries and 3 matching video outputs, the first two are set, the third is left
        /// unchanged, and the log reports 2.
        /// </summary>
        public void ConfigureMatroxSDIOutputs()
        {
            if (m_matroxOutputConfigList == null || !UsingMatroxSDICard)
                return;

            int i = 0, j = 0;
            // All device edits happen inside one change block; the do/while reapplies them until
            // the owner accepts the block, and i and j restart from 0 on each attempt.
            using (var block = new RootViewModel.ChangeBlock(m_model.ExternalOutputDevices))
            {
                do
                {
                    i = 0;
                    j = 0;
                    foreach(VideoOutput videoOutput in Model.ExternalOutputDevices.VideoOutputs)
                    {
                        //Matrox + Card , Matrox Quadlink cards are ignored as they are used for genlocking the cards only
                        if (videoOutput!=null && videoOutput.Manufacturer == "Matrox" && !videoOutput.Name.Contains("Quadlink") && m_matroxOutputConfigList.Count > i )
                        {
                            MatroxOutputConfig vConfig = m_matroxOutputConfigList[i];
                            videoOutput.Fc3Destination = !string.IsNullOrEmpty(vConfig.VideoDestName) ? vConfig.VideoDestName : string.Empty;
                            // IndexOf returns -1 for a format name the device does not list, and
                            // the next line clamps that to 0. An empty configured name also
                            // selects format 0.
                            videoOutput.FormatNo = !string.IsNullOrEmpty(vConfig.VideoFormatName) ? videoOutput.FormatNamesList.IndexOf(vConfig.VideoFormatName) : 0;
                            if (videoOutput.FormatNo < 0)
                                videoOutput.FormatNo = 0;
                            videoOutput.Clocked = vConfig.Clocked ? true : false;
                            i++;
                        }
                    }
                    foreach(AudioOutput audioOutput in Model.ExternalOutputDevices.AudioOutputs)
                    {
                        //Matrox + Card , Matrox Quadlink cards are ignored as they are used for genlocking the cards only
                        if (audioOutput!=null && audioOutput.Manufacturer == "Matrox" && !audioOutput.Name.Contains("Quadlink") && m_matroxOutputConfigList.Count > j)
                        {
                            MatroxOutputConfig aConfig = m_matroxOutputConfigList[j];
                            audioOutput.Fc3Destination = !string.IsNullOrEmpty(aConfig.AudioDestName) ? aConfig.AudioDestName : string.Empty;
                            audioOutput.FormatNo = !string.IsNullOrEmpty(aConfig.AudioFormatName) ? audioOutput.FormatNamesList.IndexOf(aConfig.AudioFormatName) : 0;
                            if (audioOutput.FormatNo < 0)
                                audioOutput.FormatNo = 0;
                            audioOutput.Clocked = aConfig.Clocked ? true : false;
                            j++;
                        }
                    }

                } while (!block.Owner.ChangedAndSync(block));
            }
            // Logs the counts from the accepted attempt, after the change block has been disposed.
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Configured Matrox SDIOutputs - Number of Video Outputs : "+ i.ToString() + " Number of Audio Outputs : "+ j.ToString());
        }

        /// <summary>
        /// The three lists are created only when both the video and audio lists are still null.
        /// After that, each call appends NumInputs video and NumInputs audio controllers plus two
        /// overlay controllers.
        /// </summary>
        public void InitExternalSourceControllers()
        {
            if (m_ExtInputVideoSourceControllerList == null && m_ExtInputAudioSourceControllerList == null)
            {
                m_ExtInputVideoSourceControllerList = new List<ExternalInputSourceController>();
                m_ExtInputAudioSourceControllerList = new List<ExternalInputSourceController>();
                m_ExtDDRInputVideoSourceControllerList = new List<ExternalInputSourceController>();
            }

            for (int i = 0; i < NumInputs; ++i)
            {
                m_ExtInputVideoSourceControllerList.Add(new ExternalInputSourceController(this, i, "Video", ExternalInputSourceController.ExtInModelType.Video, true, false, false));
            }

            for (int i = 0; i < NumInputs; ++i)
            {
                m_ExtInputAudioSourceControllerList.Add(new ExternalInputSourceController(this, i, "Audio", ExternalInputSourceController.ExtInModelType.Audio, true, false, false));
            }

            // The two overlay controllers use consecutive indices, starting at the value the
            // model's constants table holds for "#PHY_DSK01". They are labelled "Overlay 0" and
            // "Overlay 1".
            int firstOverlay = Model.Constants.GetConstantIntValue("#PHY_DSK01");
            for (int i = 0; i < 2; ++i)
            {
                m_ExtDDRInputVideoSourceControllerList.Add(new ExternalInputSourceController(this, firstOverlay + i, "Video", ExternalInputSourceController.ExtInModelType.Video, false, false, true, string.Format("Overlay {0}", i)));
            }

            // Created once, at index NumInputs, one past the last per-input audio controller.
            if (m_ExternalAudioTimeCodeController == null)
            {
                m_ExternalAudioTimeCodeController = new ExternalInputSourceController(this, NumInputs, "Audio", ExternalInputSourceController.ExtInModelType.Audio, false, false, false);
            }
        }

        /// <summary>
        /// Video controllers, one per switcher input, built by InitExternalSourceControllers and
        /// null until it runs.
        /// </summary>
        protected List<ExternalInputSourceController> m_ExtInputVideoSourceControllerList;
        protected List<ExternalInputSourceController> m_ExtInputAudioSourceControllerList;
        /// <summary>
        /// The two overlay controllers created in InitExternalSourceControllers.
        /// </summary>
        protected List<ExternalInputSourceController> m_ExtDDRInputVideoSourceControllerList;
        protected ExternalInputSourceController m_ExternalAudioTimeCodeController = null;

        public List<ExternalInputSourceController> ExtInputVideoSourceControllerList { get { return m_ExtInputVideoSourceControllerList; } }
        public List<ExternalInputSourceController> ExtInputAudioSourceControllerList { get { return m_ExtInputAudioSourceControllerList; } }
        public List<ExternalOutputSourceController> ExtOutputAudioSourceControllerList { get { return null; } }
        public List<ExternalInputSourceController> ExtDDRInputVideoSourceControllerList { get { return m_ExtDDRInputVideoSourceControllerList; } }

        /// <summary>
        /// Called by the model when recording starts. All UI and model work is posted to the app
        /// dispatcher at Render priority. It adds an open-ended placeholder clip on the active
        /// output, notifies the surface, and links recorded clips.
        /// </summary>
        private void RecordStartedCallback(int track_no, double timecode, MainModel.RecordReasonEnum reason)
        {
            TheApp.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    string text = TheApp.Resources["txt_ef_recording_start"] as string;
                    NotificationSystem.Instance.AddMessage(text, PriorityLevel.Informational);

                    OutputModel output = Model.Output(Model.ActiveOutput);
                    double frame_rate = TheApp.Settings.FrameRate;

                    string name = string.Format(TheApp.Resources["txt_record_start_event_name"] as string, track_no);
                    // Passes double.MaxValue as the fourth argument and a value one frame after
                    // timecode as the last. At 25 fps the last argument is timecode + 0.04.
                    Clip new_clip = new Clip(track_no, frame_rate, timecode, double.MaxValue, timecode, timecode + (1.0 / frame_rate));
                    // Gives every alias of the new clip the same formatted name, for example the
                    // record-start name with the track number filled in.
                    for (int i = 0; i < new_clip.Aliases.Count; ++i) new_clip.Aliases[i] = name;

                    output.Clips.Add(new_clip);
                    // Resyncs the ID of only the one clip just appended at the end of the list.
                    output.Clips.ReSyncID(output.Clips.Count - 1, 1);

                    // Recordings started by mark-in or mark-out are not passed to ClipAdded, so
                    // they raise no ClipsAddedEvent and create no undo entry here.
                    if (reason != MainModel.RecordReasonEnum.eMarkIn && reason != MainModel.RecordReasonEnum.eMarkOut)
                    {
                        ClipAdded(new_clip, -1);
                    }

                    m_surface.RecordStartedCallback(track_no, timecode, reason);
                    Ops.CreateLinkForRecordedClips(track_no);
                }));
        }

        /// <summary>
        /// Handles three model properties. Recording updates per-input quality counts and messages
        /// the proxy server. ActiveOutput refreshes every shortcut state tied to the current
        /// output. SynchronizedOutputs only mirrors its value into a shortcut state.
        /// </summary>
        public void MainModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || m_model == null) return;
            if (e.PropertyName == "Recording")
            {
                // Every input's display ref count follows the recording flag through
                // AdjustQualityForRecordingState. That method ignores repeats, so each input is
                // raised at most once per recording.
                for (int i = 0; i < NumInputs; ++i)
                {
                    AdjustQualityForRecordingState(i, m_model.Recording);
                }
                if (m_model.Recording)
                {
                    string recordmsg = string.Format("<start_recording track_no=\"{0}\" />", m_model.TrackNo);
                    send_xml_string(ProxyServerName, recordmsg);
                }
                else
                {
                    // On stop, the surface completes its open clip and every player refreshes its
                    // project, so the newly recorded material is picked up.
                    send_xml_string(ProxyServerName, "<stop_recording/>");
                    if(m_surface != null)
                        m_surface.CompleteClip();
                    foreach (PlaybackController playa in m_playas)
                        playa.RefreshProject();

                    // The stop notification is shown only after initialization, so a Recording
                    // change during startup does not show it.
                    if (IsInitialized)
                    {
                        string text = TheApp.Resources["txt_ef_recording_stop"] as string;
                        NotificationSystem.Instance.AddMessage(text, PriorityLevel.Warning);
                    }
                }

                // The record and stop-record shortcut states are both set to the same Recording
                // value.
                Shortcuts.GetShortcuts().SetState("record", m_model.Recording);
                Shortcuts.GetShortcuts().SetState("stop-record", m_model.Recording);
            }
            else if (e.PropertyName == "ActiveOutput")
            {
                Shortcuts.GetShortcuts().SetState("output", m_model.ActiveOutput);
                // The mode and playback handlers only read the active output. Calling them with
                // synthetic arguments makes their shortcut states follow the newly active output.
                OutputModelPropertyChanged(this, new PropertyChangedEventArgs("ActiveMode"));
                HudModelPropertyChanged(this, new PropertyChangedEventArgs("PlaybackState"));

                PlaybackController ap = GetActivePlaya();
                if (ap != null)
                {
                    int play_speed_num = 0, play_speed_den = 1;
                    ap.GetPlaySpeed(out play_speed_num, out play_speed_den);
                    // Converts the speed fraction to a rounded percentage: 3/2 gives 150.5, which
                    // becomes 150; 1/1 gives 100.5, which becomes 100.
                    int play_speed = (int)(100.0 * play_speed_num / play_speed_den + 0.5);
                    Shortcuts.GetShortcuts().SetState("play-speed", play_speed);
                    Shortcuts.GetShortcuts().SetState("loop", ap.GetLoop());
                    SendPlayerPrimaryControlXML(ap);
                }

                // The output tee is told about the new active output after all shortcut states are
                // updated.
                m_output_tee_config.SetActiveOutput(m_model.ActiveOutput);
            }
            else if (e.PropertyName == "SynchronizedOutputs")
            {
                Shortcuts.GetShortcuts().SetState("output-sync", m_model.SynchronizedOutputs);
            }
        }
        /// <summary>
        /// Whichever output raised the event, the mode shortcut is computed from the active output,
        /// so a change on an inactive output simply refreshes the current state.
        /// </summary>
        public void OutputModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || m_model == null) return;
            OutputModel output = m_model.Output(m_model.ActiveOutput);
            if (output == null) return;
            if (e.PropertyName == "ActiveMode")
            {
                // Mode values sent to shortcuts: clips 0, playlist 1, live 2, delayed 3. Any other
                // mode keeps the starting value 2.
                int mode = 2;
                switch (output.ActiveMode)
                {
                    case OutputModel.Mode.eClips:
                        mode = 0;
                        break;
                    case OutputModel.Mode.ePlaylist:
                        mode = 1;
                        break;
                    case OutputModel.Mode.eLive:
                        mode = 2;
                        break;
                    case OutputModel.Mode.eDelayed:
                        mode = 3;
                        break;
                }
                Shortcuts.GetShortcuts().SetState("mode", mode);
                // A mode change also re-derives the play and stop states, because live mode forces
                // both off.
                HudModelPropertyChanged(this, new PropertyChangedEventArgs("PlaybackState"));
                if (m_surface != null)
                    m_surface.SetTbarLighting();
            }
        }
        /// <summary>
        /// Events from a HUD that does not belong to the active output are ignored. A null or
        /// non-HUD sender, as in the synthetic calls from the other handlers, uses the active
        /// output's HUD.
        /// </summary>
        public void HudModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || m_model == null) return;
            OutputModel output = m_model.Output(m_model.ActiveOutput);
            HeadsUpDisplayModel hud = sender as HeadsUpDisplayModel;
            if (output == null || (hud != null && hud != output.HUD)) return;
            if (hud == null) hud = output.HUD;

            if (e.PropertyName == "PlaybackState")
            {
                // In live mode, play and stop are both cleared whatever the HUD state. Playback
                // states not listed below leave the shortcuts as they are.
                if (output.ActiveMode == OutputModel.Mode.eLive)
                {
                    Shortcuts.GetShortcuts().SetState("play", false);
                    Shortcuts.GetShortcuts().SetState("stop", false);
                    return;
                }
                if (hud.PlaybackState == HeadsUpDisplayModel.PBStateEnum.ePlay)
                {
                    Shortcuts.GetShortcuts().SetState("play", true);
                    Shortcuts.GetShortcuts().SetState("stop", false);
                    return;
                }
                if (hud.PlaybackState == HeadsUpDisplayModel.PBStateEnum.eStop)
                {
                    Shortcuts.GetShortcuts().SetState("play", false);
                    Shortcuts.GetShortcuts().SetState("stop", true);
                    return;
                }
                if (hud.PlaybackState == HeadsUpDisplayModel.PBStateEnum.eShuttle)
                {
                    Shortcuts.GetShortcuts().SetState("play", false);
                    Shortcuts.GetShortcuts().SetState("stop", false);
                    return;
                }
            }
        }
        /// <summary>
        /// Indexed by output number. Entries are exchanged on each completed take, so a given
        /// controller can serve different outputs over time.
        /// </summary>
        private PlaybackController[] m_playas;
        private AirSendSupport[] m_airsend_support;
        /// <summary>
        /// Auto-plays an output from its air-send helper, but only when that output is not live. A
        /// player stopped at the end of its project is first sent back to playlist item 0.
        /// </summary>
        private void AirSendAutoPlayEvent(object sender, EventArgs e)
        {
            AirSendSupport airsend = sender as AirSendSupport;
            if (airsend != null && Model.Output(airsend.OutputIndex).ActiveMode != OutputModel.Mode.eLive)
            {
                if(Playa(airsend.OutputIndex).IsStoppedAtProjectEnd())
                    Playa(airsend.OutputIndex).SeekToPlaylistItem(0);
                Playa(airsend.OutputIndex).Play(true);
            }
        }
        /// <summary>
        /// Indexes directly by ActiveOutput with no range check, so ActiveOutput must be a valid
        /// output number.
        /// </summary>
        public PlaybackController GetActivePlaya()
        {
            return m_playas[m_model.ActiveOutput];
        }
        /// <summary>
        /// Returns null for any index outside the array, for example -1 or NumOutputs.
        /// </summary>
        public PlaybackController Playa(int idx)
        {
            if (idx < 0 || idx >= m_playas.Length) return null;
            return m_playas[idx];
        }

        public InputTeeConfig GetInputTeeConfig()
        {
            return m_input_tee_config;
        }

        public OutputTeeConfig GetOutputTeeConfig()
        {
            return m_output_tee_config;
        }

        public SwitcherConfig GetSwitcherConfig()
        {
            return m_switcher_config;
        }

        public AudioMixer GetAudioMixer()
        {
            return m_mixer;
        }

        public TimecodeController TimecodeController { get { return m_timecode_controller; } }
        public ExternalInputSourceController ExternalAudioTimeCodeController { get { return m_ExternalAudioTimeCodeController; } }

        public MusicController GetMusicController()
        {
            return m_music_controller;
        }


        public List<AudioMixerVolumeController> InputVolumeControllers {
            get {
                return m_InputVolumeControllers;
            }
        }

        public AudioMixerVolumeController[] OutputVolumeControllers {
            get {
                return m_OutputVolumeControllers;
            }
        }

        public AudioMixerVolumeController TransitionVolumeController {
            get {
                return m_TransitionVolumeController;
            }
        }

        /// <summary>
        /// A null player means the active one. The message carries the player's ID and the current
        /// clip-angle rendering flag, and is sent to the player's own name.
        /// </summary>
        public void SendPlayerPrimaryControlXML(PlaybackController player)
        {
            if (player == null)
            {
                player = GetActivePlaya();
            }
            string xml_string = string.Format("<primary_control output_idx=\"{0}\" thumbs_on=\"{1}\"/>",player.ID, m_renderingClipAngles ? "true" : "false");
            send_xml_string(player.Name, xml_string);
        }

        /// <summary>
        /// Starts a take or auto from a preview output. It is ignored while an earlier push is
        /// still waiting for PushToProgramComplete. When auto-play applies to a non-live preview,
        /// the preview is started before the switcher transition and the mixer swap.
        /// </summary>
        public void PushToProgram(int previewOutputNum, bool bAuto)
        {
            if (!HasPushToProgramCompleted()) return;
            m_outputNumPushedToProgram = previewOutputNum;
            if (Model.Output(previewOutputNum).ActiveMode != OutputModel.Mode.eLive && m_model.AutoTransParams.AutoPlay)
            {
                if (Playa(previewOutputNum).IsStoppedAtProjectEnd())
                {
                    Playa(previewOutputNum).SeekToPlaylistItem(0);
                }
                // If the preview is stopped while the main output plays, the preview copies the
                // main speed and starts with Play(false). Otherwise it starts with Play(true).
                if (Playa(previewOutputNum).IsStopped())
                {
                    if(Playa(m_switcher_config.MainOutputNum).IsPlaying())
                    {
                        // Main output was playing, so play the aux output at same speed
                        int num = 0, den = 1;
                        Playa(m_switcher_config.MainOutputNum).GetPlaySpeed(out num, out den);
                        Playa(previewOutputNum).SetPlaySpeed(num, den);
                        Playa(previewOutputNum).Play(false);
                    }
                    else
                    {
                        Playa(previewOutputNum).Play(true);
                    }
                }
                else
                {
                    Playa(previewOutputNum).Play(true);
                }
            }

            // The switcher transition and the mixer swap run for every accepted push, whether or
            // not auto-play started anything.
            m_switcher_config.PreviewOntoProgram(bAuto);
            m_mixer.SwapOutputs(m_switcher_config.MainOutputNum, previewOutputNum, bAuto);
        }

        public bool DoingOutputSwap { get { return m_b_doing_output_swap; } }

        /// <summary>
        /// Finishes a push by exchanging everything that belongs to the two outputs, so the content
        /// shown on preview now lives on main. Does nothing if no push is pending.
        /// </summary>
        public void PushToProgramComplete(bool bAuto)
        {
            if (m_outputNumPushedToProgram < 0) return;

            // Non-short-circuit bool AND: Reverse is toggled only when ping-pong is on and the
            // transition was an auto. A manual take leaves Reverse unchanged.
            if ((m_model.AutoTransParams.PingPong & bAuto) == true)
            {
                m_model.AutoTransParams.Reverse = !m_model.AutoTransParams.Reverse;
            }

            int outputNumFrom = m_outputNumPushedToProgram;
            int outputNumTo = m_switcher_config.MainOutputNum;

            // HUD data is exchanged before the controllers change slots.
            HeadsUpDisplayModel mem = m_playas[outputNumTo].HUD;
            m_playas[outputNumFrom].HUD.SwapData(mem);

            // Swaps the two controllers and sets their OutputNum to the new slot. With main 0 and
            // preview 1, the controller that was in slot 1 moves to slot 0 and reports output 0.
            PlaybackController playa_mem = m_playas[outputNumTo];
            m_playas[outputNumTo] = m_playas[outputNumFrom];
            m_playas[outputNumTo].OutputNum = outputNumTo;
            m_playas[outputNumFrom] = playa_mem;
            m_playas[outputNumFrom].OutputNum = outputNumFrom;

            // The flag is raised around the per-output model swaps below and cleared once the
            // shortcut history event is recorded.
            m_b_doing_output_swap = true;
            PlaylistModel playlist_mem = m_model.Output(outputNumTo).Playlist;
            bool loop_mem = m_model.Output(outputNumTo).LoopPlayback;
            m_model.Output(outputNumTo).Playlist = m_model.Output(outputNumFrom).Playlist;
            m_model.Output(outputNumTo).LoopPlayback = m_model.Output(outputNumFrom).LoopPlayback;
            m_model.Output(outputNumFrom).Playlist = playlist_mem;
            m_model.Output(outputNumFrom).LoopPlayback = loop_mem;

            OutputModel.Mode mode_mem = m_model.Output(outputNumTo).ActiveMode;
            m_model.Output(outputNumTo).ActiveMode = m_model.Output(outputNumFrom).ActiveMode;
            m_model.Output(outputNumFrom).ActiveMode = mode_mem;

            Clip delayedmem = m_model.Output(outputNumTo).DelayedModeClip;
            m_model.Output(outputNumTo).DelayedModeClip = m_model.Output(outputNumFrom).DelayedModeClip;
            m_model.Output(outputNumFrom).DelayedModeClip = delayedmem;

            int live_mem = m_model.Output(outputNumTo).LiveCamera;
            m_model.Output(outputNumTo).LiveCamera = m_model.Output(outputNumFrom).LiveCamera;
            m_model.Output(outputNumFrom).LiveCamera = live_mem;

            Overlays overlays = m_model.GetOverlays();
            if (overlays != null)
                overlays.Swap(outputNumTo, outputNumFrom);

            // Records a history event named "main_auto" or "main_take", depending on how the
            // transition ran.
            var automan = bAuto ? "auto" : "take";
            Shortcuts.GetShortcuts().SetState("main_" + automan, true, "", true); // record event in history
            m_b_doing_output_swap = false;

            // Recomputes the play-speed percentage and loop state for the active player, the same
            // way an ActiveOutput change does, and resends its primary control message.
            PlaybackController ap = GetActivePlaya();
            if (ap != null)
            {
                int play_speed_num = 0, play_speed_den = 1;
                ap.GetPlaySpeed(out play_speed_num, out play_speed_den);
                int play_speed = (int)(100.0 * play_speed_num / play_speed_den + 0.5);
                Shortcuts.GetShortcuts().SetState("play-speed", play_speed);
                Shortcuts.GetShortcuts().SetState("loop", ap.GetLoop());
                SendPlayerPrimaryControlXML(ap);
            }

            // The live mattes are exchanged after the swap flag has been cleared.
            Framework.UI.Video.Matte mem_matte = m_model.Output(outputNumTo).LiveMatte;
            m_model.Output(outputNumTo).LiveMatte = m_model.Output(outputNumFrom).LiveMatte;
            m_model.Output(outputNumFrom).LiveMatte = mem_matte;

            // Reverse keys are swapped, then the switcher's reverse virtual inputs and clean
            // outputs are rebuilt to match the new assignment.
            if (m_switcher_config != null)
            {
                m_switcher_config.SwapReverseKey(outputNumFrom, outputNumTo);
            }
            this.GetSwitcherConfig().RefreshReverseVirtualInputs();
            this.GetSwitcherConfig().RefreshCleanOutputs();

            if (EventPreviewToProgramDone != null)
                EventPreviewToProgramDone(this, new PushToProgramDoneEventArgs(outputNumFrom, outputNumTo, bAuto));

            // The pending marker is reset last, so EventPreviewToProgramDone handlers still see
            // HasPushToProgramCompleted as false.
            m_outputNumPushedToProgram = -1;
        }

        /// <summary>
        /// Preview output number of the push in progress, or -1 when none is pending. PushToProgram
        /// sets it and PushToProgramComplete resets it.
        /// </summary>
        private int m_outputNumPushedToProgram = -1;

        public event EventHandler<PushToProgramDoneEventArgs> EventPreviewToProgramDone;

        /// <summary>
        /// Pushes whichever output the switcher config currently treats as preview.
        /// </summary>
        public void PushToProgram(bool bAuto)
        {
            this.PushToProgram(m_switcher_config.PreviewOutputNum, bAuto);
        }
        public bool HasPushToProgramCompleted()
        {
            return m_outputNumPushedToProgram == -1;
        }


        public void GrabStill()
        {
            m_capture_still_controller.CaptureStill();
        }


        /// <summary>
        /// The members below are IExtApp answers. Input counts come from the model, and the rest
        /// are fixed zeros or null.
        /// </summary>
        public int NumNetInOffsetIndex { get { return 0; } }

        public int NumNetInputMediaOffsetIndex { get { return 0; } }

        public int NumOverlayInputs { get { return 0; } }

        public int NumSwitcherInputs { get { return m_model.NumInputs; } }

        public TeeConfig TeeConfig { get { return null; } }

        public Framework.UI.Video.Playback.Configuration PlaybackSettings { get { return null; } }

        public Framework.UI.Video.CombineVideo.Configuration CombineVideoConfiguration { get { return null; } }

        public Framework.UI.Video.Network.Output.Configuration NetworkOutputConfiguration { get { return m_model.NetworkOutputConfiguration; } }

        public Components.UI.Ext.Controllers Controllers { get { return null; } }

        public Framework.UI.Video.Switcher.InputPriority.InputPriority SwitcherInputPriority { get { return m_model.SwitcherInputPriority; } }

        public Framework.UI.Video.CombInputSettings SwitcherInputSettings { get { return null; } }

        public SystemData SystemData { get { return null; } }

        public int GetNumTotalIOChannels() { return m_model.NumInputs; }

        /// <summary>
        /// Default preroll of 4.0. A config message replaces it when ui_config settings include
        /// mark_out_preroll.
        /// </summary>
        private double m_mark_out_preroll = 4.0;
        public double MarkOutPreroll { get { return m_mark_out_preroll; } set { m_mark_out_preroll = value; } }


        /// <summary>
        /// Receives the shortcuts config file's text under "shortcuts_config" once configuration
        /// completes.
        /// </summary>
        Framework.UI.Video.WebServer.PageDictionary m_shortcut_config_dictionary = new Framework.UI.Video.WebServer.PageDictionary();

        /// <summary>
        /// Shared state with one entry per switcher input, whose DisplayRefCount is raised and
        /// lowered by several independent sources.
        /// </summary>
        StateDataNonblocking<input_priority.Builder> m_switcher_input_qualities;
        /// <summary>
        /// Last recording flag applied per input, so that recording adds at most one ref count per
        /// input.
        /// </summary>
        private List<bool> m_RecordQualities = new List<bool>();
        /// <summary>
        /// Last hardware-input flag applied per input, tracked separately from recording so each
        /// source counts once.
        /// </summary>
        private List<bool> m_HWInputQualities = new List<bool>();
        private string m_master_playback_controller_name = "";
        private bool m_renderingClipAngles = true;

        /// <summary>
        /// Runs three seconds after a record_break message. It toggles Recording off and on, which
        /// sends stop_recording and then start_recording through MainModelPropertyChanged. It does
        /// nothing if recording has stopped or the track number has changed in the meantime.
        /// </summary>
        private void DeferredRecordBreak(int track_no)
        {
            if (!m_model.Recording) return;
            if (track_no != m_model.TrackNo) return;

            m_model.Recording = false;
            m_model.Recording = true;
        }
        /// <summary>
        /// Queues a critical notification with the given text, at most one at a time. The pending
        /// operation is shared with the drop notice, so an error arriving while either notice is
        /// pending is not queued. Recording is checked again when the notice runs.
        /// </summary>
        private void NotifyRecordError(string msg)
        {
            if (!m_model.Recording) return;
            if (m_dispatchedRecordDrop == null || m_dispatchedRecordDrop.Status != DispatcherOperationStatus.Pending)
            {
                m_dispatchedRecordDrop = m_app.Dispatcher.BeginInvoke(DispatcherPriority.Normal,  new Action(() =>
                                                                       {
                                                                           if (m_model.Recording)
                                                                           {
                                                                               NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Critical);
                                                                           }
                                                                       }));
            }
        }
        /// <summary>
        /// Queues a critical "recording dropped" notification unless one is already pending. It
        /// shares the pending slot with NotifyRecordError and checks Recording again when it runs.
        /// </summary>
        private void StopPlaybackForRecordingDrop()
        {
            if (!m_model.Recording) return;
            if (m_dispatchedRecordDrop == null || m_dispatchedRecordDrop.Status != DispatcherOperationStatus.Pending)
            {
                m_dispatchedRecordDrop = m_app.Dispatcher.BeginInvoke(DispatcherPriority.Normal,  new Action(() =>
                                                                       {
                                                                           if (m_model.Recording)
                                                                           {
                                                                               string text = TheApp.Resources["txt_ef_recording_dropped"] as string;
                                                                               NotificationSystem.Instance.AddMessage(text, PriorityLevel.Critical);
                                                                           }
                                                                       }));
            }
        }
        private DeferredAction m_deferred_record_break;
        /// <summary>
        /// Pending dispatcher operation for the drop or error notice. Its Pending status blocks
        /// further notices until it runs.
        /// </summary>
        private DispatcherOperation m_dispatchedRecordDrop;

        /// <summary>
        /// Raises ClipsAddedEvent only for a non-empty list. The undo entry assumes the new clips
        /// sit at the end of the current clips model: 10 clips with 2 just added gives insert
        /// position 8. A negative position adds no undo entry.
        /// </summary>
        public void ClipsAdded(List<Clip> clipsAdded, List<int> clipAngles)
        {
            if (ClipsAddedEvent != null && clipsAdded != null && clipsAdded.Count > 0)
            {
                ClipsAddedEvent(this, new ClipsAddedEventArgs(clipsAdded, clipAngles));
            }
            int insert = Ops.theWindow.GetCurrentClipsModel().Count - clipsAdded.Count;
            if (insert >= 0)
            {
                Ops.AddToUndoList(insert, clipsAdded, null);
            }
        }

        /// <summary>
        /// Adds an undo entry with position -1 whenever it is called, even for an empty list. The
        /// event fires only when items exist.
        /// </summary>
        public void PlaylistAdded(List<PlayListItem> playlistItemAdded)
        {
            if (PlaylistAddedEvent != null && playlistItemAdded != null && playlistItemAdded.Count > 0)
            {
                PlaylistAddedEvent(this, new PlaylistAddedEventArgs((List<PlayListItem>)playlistItemAdded));
            }
            Ops.AddToUndoList(-1, null, playlistItemAdded, true);
        }

        /// <summary>
        /// Wraps one clip and its angle in single-item lists, so single and batch additions share
        /// one path.
        /// </summary>
        public void ClipAdded(Clip clip, int angle)
        {
            List<Clip> clipsAdded = new List<Clip>();
            clipsAdded.Add(clip);
            List<int> clipAngles = new List<int>();
            clipAngles.Add(angle);
            ClipsAdded(clipsAdded, clipAngles);
        }

        public delegate void AddedClipsEventHandler(object sender, ClipsAddedEventArgs e);
        public event AddedClipsEventHandler ClipsAddedEvent;

        public delegate void AddedPlaylistEventHandler(object sender, PlaylistAddedEventArgs e);
        public event AddedPlaylistEventHandler PlaylistAddedEvent;

        /// <summary>
        /// Starts the communications server under myName. Repeated calls reuse the first server.
        /// </summary>
        public void Init(string myName)
        {
            init(myName);
        }

        /// <summary>
        /// Asks the proxy server to rebuild recordings for the current track count. Its
        /// "record_rebuilt" reply sets CanExit in ProcessXml.
        /// </summary>
        public void RebuildRecordings()
        {
            XElement msg = new XElement("record_rebuild", new XAttribute("num_tracks", m_model.TrackNo));
            SendXmlString(ProxyServerName, msg.ToString());
        }
        public void Closing()
        {
            closing();
        }


        /// <summary>
        /// Dispatches each incoming message by its root element name; a name with no branch is
        /// ignored. Some branches change state right away, and others post their work to the app
        /// dispatcher.
        /// </summary>
        public override void ProcessXml(Xml p_msg)
        {
            if (m_model == null) return;
            XElement xml = XElement.Parse(p_msg.GetDataString());

            if (xml.Name == "record")
            {
                if (TheApp.Settings != null)
                {
                    string num_tracks_string = (string)xml.Attribute("track_no");
                    string mediatimeString = (string)xml.Attribute("timecode");
                    if (!string.IsNullOrEmpty(mediatimeString) && !string.IsNullOrEmpty(num_tracks_string))
                    {
                        // The timecode attribute holds DateTime ticks. Only the time of day is
                        // kept, as seconds: 01:02:03.250 gives 3 + 120 + 3600 + 0.25 = 3723.25.
                        long mediaTimeTicks = Convert.ToInt64(mediatimeString);
                        DateTime mediaTime = new DateTime(mediaTimeTicks, DateTimeKind.Local);
                        double media_time = mediaTime.Second +
                            mediaTime.Minute * 60 +
                            mediaTime.Hour * 60 * 60;
                        media_time += (double)mediaTime.Millisecond / 1000.0;
                        int num_tracks = Convert.ToInt32(num_tracks_string);

                        // Passes the track number from the message and the seconds value to the
                        // model.
                        m_model.RecordingUpdate(num_tracks, media_time);
                    }
                }
            }
            else if (xml.Name == "record_break")
            {
                string num_tracks_string = (string)xml.Attribute("track_no");
                if (!string.IsNullOrEmpty(num_tracks_string))
                {
                    int track_no = Convert.ToInt32(num_tracks_string);
                    // Disposes any earlier pending break before scheduling the new one, so a burst
                    // of record_break messages leaves only the latest delayed action.
                    if (m_deferred_record_break != null)
                        m_deferred_record_break.Dispose();
                    m_deferred_record_break = DeferredAction.Create(new Action(() => { this.DeferredRecordBreak(track_no); }));
                    m_deferred_record_break.Defer(TimeSpan.FromMilliseconds(3000)); //3 second delay
                }
            }
            else if (xml.Name == "record_drop")
            {
                StopPlaybackForRecordingDrop();
            }
            else if (xml.Name == "record_error")
            {
                string error_text = (string)xml.Attribute("error");
                if (!string.IsNullOrEmpty(error_text))
                {
                    NotifyRecordError(error_text);
                }
            }
            else if (xml.Name == "record_rebuilt")
            {
                m_model.CanExit = true;
            }
            else if (xml.Name == "exit")
            {
                // Calls Application.Shutdown only after the dispatcher has finished its own
                // shutdown, which is started at Send priority on the next line.
                Application.Current.Dispatcher.ShutdownFinished += (sender, e) =>
                {
                    NetUtilities.ApplicationExited = true;
                    Application.Current.Shutdown();
                };
                Application.Current.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
            }
            else if (xml.Name == "status")
            {
                // Each player's status goes to its controller, which shows it on the output it serves
                // now (outputs trade controllers on a take).
                PlaybackController playa = Array.Find(m_playas, p => p.ID == (int)xml.Attribute("player"));
                // No matching player ID leaves the status unused.
                if (playa != null)
                    playa.ProcessStatus(xml);
            }
            else if (xml.Name == "refresh")
            {
                // The reset is posted to the app dispatcher. Players with no current project are
                // left as they are.
                m_app.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() => {
                        for (int i = 0; i < m_playas.Length; ++i) // stop playback and return to live state
                        {
                            if (m_playas[i].CurrentProject != null)
                            {
                                m_playas[i].HUD.UpdatePlaybackSpeed(0.0);
                                m_playas[i].OutputModel.ActiveMode = OutputModel.Mode.eLive;
                            }
                        }
                    }));
            }
            else if (xml.Name == "config" && m_surface == null)
            {
                // The config branch runs only while m_surface is null. Once it has created the
                // surface, later config messages match no branch.
                string session_name = (string)xml.Attribute("session_name");
                string session_tag = (string)xml.Attribute("session_tag");
                if (session_name != null && session_tag != null)
                {
                    // Each session value is stored under two property names, for readers that use
                    // either spelling.
                    m_app.Properties["session_name"] = session_name;
                    m_app.Properties["session_tag"] = session_tag;
                    m_app.Properties["Session"] = session_name;
                    m_app.Properties["SessionTag"] = session_tag;
                }
                string shortcuts_config_path = null;
                string extensions_config_path = null;
                string filebrowser_config_path = null;

                var shortcuts_dir_id = DirectoryProperties.ShortcutType.Unknown;
                var extensions_dir_id = DirectoryProperties.ShortcutType.Unknown;
                var filebrowser_dir_id = DirectoryProperties.ShortcutType.Unknown;
                // Default shortcut channel names, used unless shortcuts_config supplies ui_input
                // or ui_output elements.
                string ui_input_name = "UI|shortcuts:response";
                string ui_output_name = "surface:command";
                
                // Top-level sections are handled in document order. Shortcut, extension and file
                // browser paths are only collected here and used after the loop.
                foreach (var top_level in xml.Elements())
                {
                    if (top_level.Name == "shortcuts_config")
                    {
                        shortcuts_dir_id = DirectoryProperties.GetShortcutType((string)top_level.Attribute("dir"));
                        shortcuts_config_path = (string)top_level.Attribute("filename");
                        foreach (XElement elem in top_level.Elements())
                        {
                            if (elem.Name == "ui_input")
                            {
                                var uiinput = (string)elem.Attribute("name");
                                if(uiinput != null)
                                    ui_input_name = uiinput;
                            }
                            else if (elem.Name == "ui_output")
                            {
                                var uioutput = (string)elem.Attribute("name");
                                if(uioutput != null)
                                    ui_output_name = uioutput;
                            }
                        }
                    }
                    else if (top_level.Name == "playback_configs")
                    {
                        string transition = (string)top_level.Attribute("transition");
                        if (transition != null)
                            m_app.Properties["transition"] = App.ReplacePathVars(transition, false);
                    }
                    else if (top_level.Name == "network_output_config")
                    {
                        // Applies the netout entries inside a change block and repeats the edit
                        // until the owner accepts it. Each netout element fills the output at its
                        // position, adding default outputs as needed.
                        using(var change = new RootViewModel.ChangeBlock(Model.NetworkOutputConfiguration))
                        {
                            do
                            {
                                int index = 0;
                                foreach (XElement sub in top_level.Elements("netout"))
                                {
                                    while (Model.NetworkOutputConfiguration.Outputs.Count < index + 1)
                                    {
                                        Model.NetworkOutputConfiguration.AddDefaultItemToList("Outputs");
                                    }
                                    var output = Model.NetworkOutputConfiguration.Outputs[index];
                                    // A missing label gives the literal id "(i)".
                                    output.Id = (string)sub.Attribute("label") ?? "(i)";
                                    // The type attribute is compared without regard to case, and
                                    // decides which model list (hardware input, dirty or clean
                                    // output) receives this output.
                                    if ("hardware_input".Equals((string)sub.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    {
                                        Model.NetoutHwInputs.Add(output);
                                    }
                                    if ("output_dirty".Equals((string)sub.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    {
                                        Model.NetoutDirtyOutputs.Add(output);
                                    }
                                    if ("output_clean".Equals((string)sub.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    {
                                        Model.NetoutCleanOutputs.Add(output);
                                    }
                                    output.IsEnabled = true; // enabled is not in the config file
                                    ++index;
                                }
                            }while (!Model.NetworkOutputConfiguration.Owner.ChangedAndSync(change));
                        }
                    }
                    else if (top_level.Name == "matrox_output_config")
                    {
                        // Builds one config entry per output element. Every entry shares the same
                        // video and audio format names. The index attribute is stored, but
                        // ConfigureMatroxSDIOutputs pairs entries with devices by list order.
                        if (m_matroxOutputConfigList == null)
                            m_matroxOutputConfigList = new List<MatroxOutputConfig>();
                         string VideoFormatname= (string)top_level.Attribute("video_format_name");
                        //if the format is not given through launcher config, then the format is obtained from video_settings as per the session format
                        if (string.IsNullOrEmpty(VideoFormatname) && Model.LauncherFc4 !=null)
                        {
                            VideoFormatname =GetMatroxOutputVideoFormatName(Model.LauncherFc4.GetData().VideoSettings);                        
                        }
                        string AudioFormatname = (string)top_level.Attribute("audio_format_name");
                        //if the format is not given through launcher config, then the format is obtained from audio_settings as per the session format
                        if (string.IsNullOrEmpty(AudioFormatname) && Model.LauncherFc4 != null)
                        {
                            AudioFormatname = GetMatroxOutputAudioFormatName(Model.LauncherFc4.GetData().AudioSettings);
                        }
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name == "output")
                            {
                                MatroxOutputConfig matrox_config = new MatroxOutputConfig();
                                int? nIndex = (int?)sub.Attribute("index");
                                if(nIndex != null)matrox_config.Index = (int)nIndex;
                                matrox_config.VideoDestName = (string)sub.Attribute("video_name");
                                matrox_config.AudioDestName = (string)sub.Attribute("audio_name");
                                bool bClocked = false;
                                // A missing clocked attribute leaves Clocked false.
                                bool? b_clocked = (bool?)sub.Attribute("clocked");
                                if(b_clocked != null) bClocked = (bool)b_clocked;
                                matrox_config.Clocked = bClocked;
                                matrox_config.VideoFormatName = VideoFormatname;
                                matrox_config.AudioFormatName = AudioFormatname;
                                
                                 if (m_matroxOutputConfigList != null)
                                    m_matroxOutputConfigList.Add(matrox_config);
                            }
                        }
                    }
                    else if (top_level.Name == "output_format")
                    {
                        // Only the first settings element is used, because of the break. Each
                        // attribute is copied as a string property only when present.
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name == "settings")
                            {
                                string xres = (string)sub.Attribute("xres");
                                if (xres != null) m_app.Properties["xres"] = xres;
                                string yres = (string)sub.Attribute("yres");
                                if (yres != null) m_app.Properties["yres"] = yres;
                                string interlaced = (string)sub.Attribute("interlaced");
                                if (interlaced != null) m_app.Properties["interlaced"] = interlaced;
                                string aspect_ratio = (string)sub.Attribute("aspect_ratio");
                                if (aspect_ratio != null) m_app.Properties["aspect_ratio"] = aspect_ratio;
                                string frame_rate_numerator = (string)sub.Attribute("frame_rate_numerator");
                                if (frame_rate_numerator != null) m_app.Properties["frame_rate_numerator"] = frame_rate_numerator;
                                string frame_rate_denominator = (string)sub.Attribute("frame_rate_denominator");
                                if (frame_rate_denominator != null) m_app.Properties["frame_rate_denominator"] = frame_rate_denominator;
                                string encoding_system = (string)sub.Attribute("encoding_system");
                                if (encoding_system != null) m_app.Properties["encoding_system"] = encoding_system;
                                break;
                            }
                        }
                    }
                    else if (top_level.Name == "audio_format")
                    {
                        // Copies sample rate and channel count from the first settings element as
                        // string properties.
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name == "settings")
                            {
                                string sample_rate = (string)sub.Attribute("sample_rate");
                                if (sample_rate != null) m_app.Properties["sample_rate"] = sample_rate;
                                string no_channels = (string)sub.Attribute("no_channels");
                                if (no_channels != null) m_app.Properties["no_channels"] = no_channels;
                                break;
                            }
                        }
                    }
                    else if (top_level.Name == "playback_defaults")
                    {
                        // Both durations are stored even when the attribute is missing, in which
                        // case the property value is null.
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name == "stills")
                            {
                                m_app.Properties["stills.duration"] = (string)sub.Attribute("duration");
                            }
                            else if (sub.Name == "transitions")
                            {
                                m_app.Properties["transitions.duration"] = (string)sub.Attribute("duration");
                            }
                        }
                    }
                    else if (top_level.Name == "ui_config")
                    {
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name == "settings")
                            {
                                // A missing mark_out_preroll attribute falls back to 4.0.
                                MarkOutPreroll = (double?)sub.Attribute("mark_out_preroll") ?? 4.0;

                                break;
                            }
                        }
                    }
                    else if (top_level.Name == "directories")
                    {
                        // Takes directories from the launcher state data rather than from this
                        // element's children. Paths that are empty or whose tag maps to Unknown
                        // are skipped. When a tag lists several paths, the app property keeps the
                        // last one, and DirectoryProperties records each.
                        foreach(var pair in this.m_model.LauncherFc4.GetData().DirectoryPairList)
                        {
                            var index = DirectoryProperties.GetShortcutType(pair.Tag);
                            foreach(var p in pair.PathsList)
                            {
                                if (!string.IsNullOrEmpty(p) && index != DirectoryProperties.ShortcutType.Unknown)
                                {
                                    switch (pair.Tag)
                                    {
                                    case "clips":
                                        m_app.Properties["clips_dir"] = p;
                                        break;
                                    case "stills":
                                        m_app.Properties["stills_dir"] = p;
                                        break;
                                    case "audio":
                                        m_app.Properties["audio_dir"] = p;
                                        break;
                                    case "sessions":
                                        m_app.Properties["session_dir"] = p;
                                        break;
                                    default:
                                        break;
                                    }
                                    DirectoryProperties.SetProperties(index, p);
                                }
                            }
                        }
                        // Raised once, after every directory pair has been applied.
                        DirectoryProperties.InvokeDirectoriesSet(this);
                    }
                    else if (top_level.Name == "keyboard_config")
                    {
                        var keyboard_dir_id = DirectoryProperties.GetShortcutType((string)top_level.Attribute("dir"));
                        var filename = (string)top_level.Attribute("filename");
                    }
                    else if (top_level.Name == "extensions")
                    {
                        extensions_dir_id = DirectoryProperties.GetShortcutType((string)top_level.Attribute("dir"));
                        extensions_config_path = (string)top_level.Attribute("filename");
                    }
                    else if (top_level.Name == "filebrowser")
                    {
                        filebrowser_dir_id = DirectoryProperties.GetShortcutType((string)top_level.Attribute("dir"));
                        filebrowser_config_path = (string)top_level.Attribute("filename");
                    }
                    else if (top_level.Name == "record_configs")
                    {
                        // Each settings element with a path goes to RecordPaths[camera_num - 1].
                        // Without camera_num, a counter starting at 1 is used, and it advances per
                        // accepted element. Three plain settings fill cameras 1, 2 and 3.
                        // RecordPaths grows with empty lists as needed: camera_num 3 first adds
                        // three lists.
                        int default_camera_num = 1;
                        foreach (var sub in top_level.Elements())
                        {
                            if (sub.Name != "settings") continue;

                            string track_path = (string)sub.Attribute("path");
                            if (track_path == null) continue;
                            int camera_num = (int?)sub.Attribute("camera_num") ?? default_camera_num;
                            while (m_model.RecordPaths.Count < camera_num)
                            {
                                m_model.RecordPaths.Add(new List<string>());
                            }
                            // "%d" becomes "{0}", so the path can later be filled with
                            // string.Format.
                            m_model.RecordPaths[camera_num-1].Add(track_path.Replace("%d","{0}"));
                            ++default_camera_num;
                        }

                    }
                }

                // Stays empty when no shortcuts config was given, which also skips loading it into
                // the page dictionary below.
                string shortcutConfigPath = string.Empty;

                //Shortcuts must be initialzed after the shortcuts_config has been parsed
                if (!string.IsNullOrEmpty(shortcuts_config_path) && !string.IsNullOrEmpty(ui_output_name) && !string.IsNullOrEmpty(shortcuts_config_path))
                {
                    // The file name is appended directly to the first directory of its type, so
                    // that directory string must already end with a separator.
                    shortcutConfigPath = DirectoryProperties.GetFirstDirectory(shortcuts_dir_id) + shortcuts_config_path;
                    Shortcuts.GetShortcuts().InitShortcuts(ui_input_name, ui_output_name, shortcutConfigPath);
                    Components.UI.Shortcuts.SurfaceLookupTable.SetHumanReadable("Shatner", "3PXD820CS");
                }
                //Extensions must be initialed after the extensions_config has been parsed
                if (!string.IsNullOrEmpty(extensions_config_path))
                {
                    // Searches the extension directories in order and parses only the first one
                    // that holds the file.
                    foreach (string dir in DirectoryProperties.GetDirectories(extensions_dir_id))
                    {
                        string ext_config_path = dir + extensions_config_path;
                        if (File.Exists(ext_config_path))
                        {
                            ExtensionHandler.GetExtensionHandler().ParseExtensionsXML(ext_config_path);
                            break;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(filebrowser_config_path))
                {
                    // Uses only the first file browser directory and parses without checking that
                    // the file exists.
                    string fileb_path = DirectoryProperties.GetFirstDirectory(filebrowser_dir_id) + filebrowser_config_path;
                    FileBrowserHandler.GetFileBrowserHandler().ParseExtensionsXML(fileb_path);
                }

                // The surface is created after shortcuts are initialized and attaches to them.
                // From here on, m_surface is non-null, which closes the config branch.
                m_surface = new Surface(this, ui_output_name);
                m_surface.AttachToShortcuts();
                if(EventConfigured != null)
                {
                    // Runs synchronously on the app dispatcher, and only when EventConfigured has
                    // subscribers. With none, the Switcher40 view model is not created and the
                    // shortcuts page is not stored.
                    m_app.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            m_swit40_surface = new Modules2.Replay.WPF.Switcher40.ViewModel(this);
                            EventConfigured(this, EventArgs.Empty);

                            //Parse shortcuts_config and store in shortcut dictionary
                            if (!string.IsNullOrEmpty(shortcutConfigPath))
                            {
                                XElement xml_document = XElement.Load(shortcutConfigPath);
                                m_shortcut_config_dictionary.UpdatePage("shortcuts_config", xml_document.ToString());
                            }
                        }));
                }
            }
        }
        ~MainController()
        {
            m_surface = null;
        }

        /// <summary>
        /// Builds the output video format name from the session's video settings. Interlaced rates
        /// above 30 are halved. Non-YCbCr coding prints two decimals: 1080 lines at 30000/1001
        /// progressive gives "1080/29.97p". SD line counts add an aspect label. Null settings
        /// return "1080/59.94p".
        /// </summary>
        private string GetMatroxOutputVideoFormatName(video_settings_type video_settings)
        {
            string strVideoFormatname = "1080/59.94p";
            if (video_settings != null)
            {
                int YRes = video_settings.Yres;//Number of Scan Lines
                bool isInterlaced = video_settings.Fielded;

                bool IsSD = (YRes == 480 || YRes == 576);
                video_settings_type.Types.e_color_coding ColorCoding = video_settings.ColorCoding;

                double frameRate = (double)video_settings.FrameRate.N / (double)video_settings.FrameRate.D;
                if (isInterlaced && frameRate > 30)
                    frameRate = (double)frameRate / 2;

                string strSDAspectRatio = string.Empty;
                // Only an exact float match with 4/3 or 16/9 gives an aspect label.
                Dictionary<float, string> dict = new Dictionary<float, string>() { { 4.0f / 3.0f, "(4:3)" }, { 16.0f / 9.0f, "(16:9)" } };
                foreach(var val in dict)
                {
                    if (val.Key == video_settings.AspectRatio)
                    {
                        strSDAspectRatio = val.Value;
                        break;
                    }
                }
                if (ColorCoding == FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding.YCbCr)
                {
                    strVideoFormatname = string.Format("{0}/{1}{2}", YRes, frameRate, isInterlaced ? "i" : "p");
                }
                else
                {
                    strVideoFormatname = string.Format("{0}/{1:0.00}{2}", YRes, frameRate, isInterlaced ? "i" : "p");
                }
                if (IsSD)
                {
                    strVideoFormatname = string.Format("{0} {1}", strVideoFormatname, strSDAspectRatio);
                }

            }
            return strVideoFormatname;
        }

        /// <summary>
        /// Produces "&lt;channels&gt;ch Audio", with 4 channels when no audio settings are given; 2
        /// channels gives "2ch Audio".
        /// </summary>
        private string GetMatroxOutputAudioFormatName(audio_settings_type audio_settings)
        {
            int channels = (audio_settings!=null ? audio_settings.NoChannels : 4);
            return string.Format("{0}ch Audio", channels);
        }

        /// <summary>
        /// Filled by config messages in document order and read by ConfigureMatroxSDIOutputs. Null
        /// until a matrox_output_config section arrives.
        /// </summary>
        List<MatroxOutputConfig> m_matroxOutputConfigList = null;
        #region ISurface Members
        /// <summary>
        /// The ganged calls pass every player plus the master controller's name, so all outputs act
        /// together.
        /// </summary>
        public void SetPlaySpeedAll(int num, int den)
        {
            PlaybackController.Ganged_PlaySpeed(m_playas, num, den, m_master_playback_controller_name);
        }
        public void PlayAll()
        {
            // A default numerator of 0 would mean no motion, so PlayAll falls back to normal speed
            // 1/1.
            int num = PlaybackController.DefaultPlaySpeedNum;
            int den = PlaybackController.DefaultPlaySpeedDen;
            if (num == 0) num = den = 1;
            PlaybackController.Ganged_PlaySpeed(m_playas, num, den, m_master_playback_controller_name);
        }
        public void StopAll()
        {
            PlaybackController.Ganged_Stop(m_playas, m_master_playback_controller_name);
        }
        public void JogAll(double delta, bool local)
        {
            PlaybackController.Ganged_Jog(m_playas, delta, local, m_master_playback_controller_name);
        }
        public void SkipAll(bool forward)
        {
            PlaybackController.Ganged_Skip(m_playas, forward, m_master_playback_controller_name);
        }
        #endregion
        /// <summary>
        /// Changes the input's display ref count only when its recording flag actually changes: +1
        /// on becoming true, -1 on becoming false. Repeating the same value does nothing. The list
        /// grows with false entries up to switcher_in, and the shared edit is retried until
        /// ChangedAndSync accepts it.
        /// </summary>
        public void AdjustQualityForRecordingState(int switcher_in, bool recording)
        {
            while (m_RecordQualities.Count <= switcher_in)
            {
                m_RecordQualities.Add(false);
            }
            if (m_RecordQualities[switcher_in] == recording) return;
            m_RecordQualities[switcher_in] = recording;
            do
            {
                while (m_switcher_input_qualities.GetData().InputsCount <= switcher_in)
                    m_switcher_input_qualities.GetData().AddInputs(input_priority.Types.input_type.CreateBuilder());
                input_priority.Types.input_type.Builder builder = m_switcher_input_qualities.GetData().GetInputs(switcher_in).ToBuilder();
                builder.DisplayRefCount += (recording ? 1 : -1);
                m_switcher_input_qualities.GetData().SetInputs(switcher_in, builder);
            } while (!m_switcher_input_qualities.ChangedAndSync());
        }

        /// <summary>
        /// Same ref-count rule as AdjustQualityForRecordingState, but it tracks hardware-input
        /// status in its own list, so both sources can hold a count on one input.
        /// </summary>
        public void AdjustQualityForHardwareInputs(int switcher_in, bool isHWInput)
        {
            while (m_HWInputQualities.Count <= switcher_in)
            {
                m_HWInputQualities.Add(false);
            }
            if (m_HWInputQualities[switcher_in] == isHWInput) return;
            m_HWInputQualities[switcher_in] = isHWInput;
            do
            {
                while (m_switcher_input_qualities.GetData().InputsCount <= switcher_in)
                    m_switcher_input_qualities.GetData().AddInputs(input_priority.Types.input_type.CreateBuilder());
                input_priority.Types.input_type.Builder builder = m_switcher_input_qualities.GetData().GetInputs(switcher_in).ToBuilder();
                builder.DisplayRefCount += (isHWInput ? 1 : -1);
                m_switcher_input_qualities.GetData().SetInputs(switcher_in, builder);
            } while (!m_switcher_input_qualities.ChangedAndSync());
        }

        /// <summary>
        /// Stores the rendering flag and resends the active player's primary control message, so
        /// thumbs_on takes effect at once.
        /// </summary>
        public void EnableClipAnglePreviewRendering(bool value)
        {
            m_renderingClipAngles = value;
            SendPlayerPrimaryControlXML(null);
        }

        #region --- FC3 Communications---
        /// <summary>
        /// Creates the lifetime wrapper and the server together, only on the first call.
        /// </summary>
        private void init(string myName)
        {
            if (m_svr == null)
            {
                m_lifetime_control = new SubApplicationWrapper();
                m_svr = new Server(myName, this);
            }
        }

        /// <summary>
        /// Drops the lifetime wrapper reference and then sends an exit message to
        /// "Application.Launcher".
        /// </summary>
        private void closing()
        {
            if (m_lifetime_control != null)
            {
                m_lifetime_control = null;
            }
            new Xml("<exit/>").Send("Application.Launcher");
        }

        /// <summary>
        /// Wraps the text in an Xml message and sends it to the named destination.
        /// </summary>
        private void send_xml_string(string fcDestination, string xmlMessage)
        {
            new Xml(xmlMessage).Send(fcDestination);
        }

        private Server m_svr;
        private SubApplicationWrapper m_lifetime_control;

        /// <summary>
        /// Created in the constructor, which loads its tally defaults immediately.
        /// </summary>
        private ProcessTally m_process_tally;

        #endregion


        private FrameBufferController m_frame_buffer_controller;
        /// <summary>
        /// Public entry point for sending XML from outside; forwards to send_xml_string.
        /// </summary>
        public void SendXmlString(string fcDestination, string xmlMessage)
        {
            this.send_xml_string(fcDestination, xmlMessage);
        }
    }
}
