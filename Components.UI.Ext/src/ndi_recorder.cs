/*
 * Runs an external NDI recording executable for one switcher input or network output and mirrors
 * its progress into an NDIRecorderModel for binding. StartRecording picks the stream name and
 * launches the process with redirected standard input and output. Commands such as quit and AGC
 * are then written as XML lines, and XML tags read back from its output update the model. The
 * record_stopped message and the process exit both lead to RecordStopped. A source change on the
 * watched input stops the process and flags a restart for the exit handler.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher;
using Framework.UI.Video;
using Framework.Publishing;
using Framework.UI.Video.Network.Input;
using Framework.UI.Video.Network.Output;


namespace Components.UI.Ext
{
    public class NDIRecorder
    {
        /// <summary>
        /// Looked up in the directory of the executing assembly; StartRecording does nothing if the
        /// file is absent.
        /// </summary>
        static string _ndi_recorder_exe_name = "Application.NDIRecording.x64.exe"; 

        /// <summary>
        /// Switcher input whose live source is recorded and whose SourceChanged events are watched.
        /// </summary>
        int _Index;
        NDIRecorderModel _NDIRecorderModel;
        System.Diagnostics.Process _process;
        /// <summary>
        /// Set by OnRecordingSourceChanged and consumed once by Onprocess_Exited to start a new
        /// recording.
        /// </summary>
        bool _restartRecordingOnProcessEnd;
        Framework.UI.Video.Network.Output.Output _NetworkOutput;
        RecordFeedback _RecordFeedback;
        ISourceNotifier _Notifier;
        /// <summary>
        /// When true, the live source lookup is skipped and the network output's name is used.
        /// </summary>
        bool _useLocalNdiName;

        /// <summary>
        /// Compared against RecordFeedback.NdiVideo4CC to tell which compression the incoming
        /// stream uses.
        /// </summary>
        enum fourcc_type :UInt32
        {
            uncompressed = 0x32514853,
            h264 = 0x34363248, // "H264"
            hevc = 0x43564548
        }

        /// <summary>
        /// Shared by all recorders; only its audio channel count is read, for the recorder's
        /// command line.
        /// </summary>
        protected static Framework.UI.Video.Launcher.Configuration _LauncherConfiguration = null;

        static NDIRecorder()
        {
            if (_LauncherConfiguration == null)
            {
                _LauncherConfiguration = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");
            }
        }

        /// <summary>
        /// recordFeedback and the notifier are optional. Without them, the HEVC and 4K checks
        /// return false and no restart happens on a source change.
        /// </summary>
        public NDIRecorder(int index, Framework.UI.Video.Network.Output.Output netOutput, RecordFeedback recordFeedback = null, bool useLocalNdiName = false)
        {
            if (_NDIRecorderModel == null)
            {
                _NDIRecorderModel = new NDIRecorderModel();
            }

            _Index = index;
            _NetworkOutput = netOutput;
            _useLocalNdiName = useLocalNdiName;
            _RecordFeedback = recordFeedback;
            
            // The notifier registered for video external inputs supplies the live source for
            // _Index.
            ISourceService sourceService = ServiceResolver.ResolveService<ISourceService>();
            if(sourceService != null)
            {
                _Notifier = sourceService.GetNotifierForExternalInputViewModel("Video");
            }
            _NDIRecorderModel.PropertyChanged += OnNDIRecorderModel_PropertyChanged;
            if (_RecordFeedback != null)
            {
                _RecordFeedback.PropertyChanged += _RecordFeedback_PropertyChanged;
            }
        }

        /// <summary>
        /// A format change reported during a recording stops it when the new format is HEVC from an
        /// NDI source.
        /// </summary>
        void _RecordFeedback_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "NdiVideo4CC")
                return;

            if (_NDIRecorderModel.IsRecording && ShowHEVCRecordWarnings())
                StopRecording();
        }

        /// <summary>
        /// Pushes the AGC state to the running process whenever the model's flag changes; SetAGC
        /// does nothing when no process runs.
        /// </summary>
        void OnNDIRecorderModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AutoGainControl")
                SetAGC();
        }

        public NDIRecorderModel NDIRecordModel { get { return _NDIRecorderModel; } }
        public string RecordingPath { get; private set; }

        public void SetRecordPath(string path)
        {
            // Null or empty paths are ignored, keeping the previous path.
            if (_NDIRecorderModel != null && !String.IsNullOrEmpty(path))
                _NDIRecorderModel.RecordPath = path;
        }

        /// <summary>
        /// Escapes a value for use inside double quotes on a Windows command line. A run of
        /// backslashes is doubled only before a quote or at the end, and each quote gets one extra
        /// backslash. C:\rec\ becomes C:\rec\\, so the closing quote still ends the argument, and a
        /// backslash followed by a quote becomes three backslashes and the quote.
        /// </summary>
        static string EscapeArgument(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            var sb = new System.Text.StringBuilder();
            int backslashes = 0;
            foreach (char ch in value)
            {
                // Backslashes are counted rather than copied, because how many to emit depends on
                // the character that follows them.
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }

        public void StartRecording()
        {
                // _process stays set until RecordStopped clears it, so a stop that is still in
                // progress also blocks a new start.
                if (_process != null || !_NDIRecorderModel.CanRecord)
                    return;

                // Counters are reset before any early return, so a start that goes no further
                // still leaves zeros in the model.
                _NDIRecorderModel.NumFramesWritten = _NDIRecorderModel.LastTimecode = _NDIRecorderModel.StartTimecode = 0;

                var recorder_path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _ndi_recorder_exe_name);
                if (!File.Exists(recorder_path))
                    return;

                string ndiname = string.Empty;
                string ip_address_feedback_url = null;
                // The live source on the switcher input is preferred, but only when it is not
                // driven by local hardware.
                if (_Notifier != null && !_useLocalNdiName)
                {
                    // live source
                    ISourceBase live_source = _Notifier.GetSourceOnSwitcher(_Index);
                    if (live_source != null && live_source.LocalHardwareInNumber < 0) // do not record local-hardware-driven-network-sources
                    {
                        ndiname = live_source.Name;
                        ip_address_feedback_url = live_source.URL;
                    }

                    // Removing the handler before adding it keeps it attached once, even after
                    // repeated starts.
                    _Notifier.SourceChanged -= OnRecordingSourceChanged;
                    _Notifier.SourceChanged += OnRecordingSourceChanged;
                }
                // Falls back to the network output. The stream name is the output's name, or the
                // host name plus the id in parentheses, and the feedback URL is host:port. For
                // host H, id 3 and port 5961 this gives "H (3)" and "H:5961".
                if (String.IsNullOrEmpty(ndiname) && (_NetworkOutput != null))
                {
                    var machinename = System.Net.Dns.GetHostName();
                    ndiname = !String.IsNullOrEmpty(_NetworkOutput.Name) ? _NetworkOutput.Name : (System.Net.Dns.GetHostName() + " (" + _NetworkOutput.Id + ")");
                    ip_address_feedback_url = string.Format("{0}:{1}", machinename, _NetworkOutput.PortNum);//construction of IP_Feedback url : machinename+local_network_output_connection_portnum
                }
                // With no usable live source and no network output there is nothing to record.
                if (String.IsNullOrEmpty(ndiname))
                    return;

                // HEVC NDI input is refused before launch; ShowHEVCRecordWarnings has already
                // posted the error.
                if (ShowHEVCRecordWarnings())
                {
                    _NDIRecorderModel.IsRecording = false;
                    return;
                }

                var record_path = _NDIRecorderModel.RecordPath;
                // Directory creation is best effort: failures are swallowed and the process is
                // started anyway.
                try
                {
                    var dir = Path.GetDirectoryName(record_path);
                    if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch
                {
                }

                // Each quoted value passes through EscapeArgument, so embedded quotes and trailing
                // backslashes keep the quoting intact. The -u part is omitted when no feedback URL
                // is known.
                var psi = new System.Diagnostics.ProcessStartInfo(recorder_path, string.Format("-i \"{0}\" -o \"{1}\" {2} -zennonia -no_channels \"{3}\"", EscapeArgument(ndiname), EscapeArgument(record_path), string.IsNullOrEmpty(ip_address_feedback_url)? string.Empty : "-u \""+ EscapeArgument(ip_address_feedback_url) + "\"", _LauncherConfiguration.AudioSettings.NumChannels))
                {
                    UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true, CreateNoWindow = true
                };

                // EnableRaisingEvents is required for the Exited event, which drives cleanup and
                // restart.
                _process = new System.Diagnostics.Process() { StartInfo = psi, EnableRaisingEvents = true };
                _process.Start();
                // AutoFlush sends each command line written by StopRecording and SetAGC at once.
                _process.StandardInput.AutoFlush = true;
                _process.Exited += Onprocess_Exited;
                _process.OutputDataReceived += OnProcess_OutputDataReceived;
                _process.ErrorDataReceived += Onprocess_ErrorDataReceived;
                // Starts asynchronous line reads; each line is delivered to
                // OnProcess_OutputDataReceived on a background thread.
                _process.BeginOutputReadLine();

                _NDIRecorderModel.IsRecording = true;

                // Sends the current AGC setting, since changes made before the process started
                // were not sent.
                SetAGC();
        }
        /// <summary>
        /// Only asks the process to quit. The model and _process are updated later, when the
        /// process reports record_stopped or exits.
        /// </summary>
        public void StopRecording()
        {
            if (_process == null) return;

            if (_Notifier != null)
            {
                _Notifier.SourceChanged -= OnRecordingSourceChanged;
            }
            _process.StandardInput.WriteLine("<quit/>");
        }

        /// <summary>
        /// Reached from both the record_stopped message and the Exited event; the lock and null
        /// check turn the second call into a no-op.
        /// </summary>
        void RecordStopped()
        {
            lock (this)
            {
                if (_process == null)
                    return;

                _process.OutputDataReceived -= OnProcess_OutputDataReceived;
                _process.ErrorDataReceived -= Onprocess_ErrorDataReceived;
                _process = null;
            }

            if (_NDIRecorderModel != null)
            {
                _NDIRecorderModel.IsRecording = false;
            }
        }

        void SetAGC()
        {
            if (_process == null) return;
            // bool.ToString gives True or False, so it is lowercased to true or false for the
            // recorder.
            _process.StandardInput.WriteLine("<record_agc enabled=\"" + _NDIRecorderModel.AutoGainControl.ToString().ToLower() + "\" />");
        }

        /// <summary>
        /// Returns None unless the live source on _Index is an ExternalSourceModel.
        /// </summary>
        InputSourceType GetInputSourceType()
        {
            InputSourceType input_source = InputSourceType.None;
            if (_Notifier != null)
            {
                // live source
                ISourceBase live_source = _Notifier.GetSourceOnSwitcher(_Index);
                if (live_source != null)
                {
                    ExternalSourceModel live_source_model = live_source as ExternalSourceModel;
                    if (live_source_model != null)
                    {
                        input_source = live_source_model.InputSourceType;
                    }
                }
            }

            return input_source;
        }

        /// <summary>
        /// Returns true, after posting an error, only when feedback exists, the live source is an
        /// NDI source and its 4CC is HEVC. Callers use the result to refuse or stop a recording.
        /// </summary>
        bool ShowHEVCRecordWarnings()
        {
            if (_RecordFeedback == null || GetInputSourceType() != InputSourceType.NDISource || NDIRecordModel == null)
                return false;

            if (_RecordFeedback.NdiVideo4CC == (UInt32)fourcc_type.hevc)
            {
                NotificationSystem.Instance.AddMessage("ISO Recording of UHD NDI HX sources is not supported. Go to video-formats.example for additional information.", PriorityLevel.ERROR);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Uses the same gate as the HEVC check, but for H.264 at 2160 lines or more, read from the
        /// model's YRes. It only posts a message, and the recording goes on.
        /// </summary>
        bool Show4KH264RecordWarnings()
        {
            if (_RecordFeedback == null || GetInputSourceType() != InputSourceType.NDISource || NDIRecordModel == null)
                return false;

            bool is4K = _NDIRecorderModel.YRes >= 2160;
            if (_RecordFeedback.NdiVideo4CC == (UInt32)fourcc_type.h264 & is4K)
            {
                    NotificationSystem.Instance.AddMessage("ISO Recording 4K HX inputs can adversely affect overall system performance", PriorityLevel.ERROR);
                    return true;
            }

            return false;
        }

        void Onprocess_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
        }

        void OnProcess_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // A null line marks the end of the output stream.
            if (e.Data == null || _NDIRecorderModel == null) return;

            ExceptionLogger.PerformActionAndLogExceptions<string>(outputData =>
            {
                // Only the first tag on the line is parsed, from the first < to the first >. A
                // line with no tag makes Substring throw inside the try below, so it is dropped
                // like any other unparsable text.
                int start_ind = outputData.IndexOf('<');
                int end_ind = outputData.IndexOf('>');

                XElement xe = null;
                try
                {
                    xe = XElement.Parse(outputData.Substring(start_ind, end_ind - start_ind + 1));
                }
                catch
                {
                }

                if (xe == null)
                    return;

                switch (xe.Name.LocalName)
                {
                    case "record_started":
                        {
                            // The filename's bytes in the system default encoding are reread as
                            // UTF-8 before being stored.
                            if (xe.Attribute("filename") != null)
                                RecordingPath = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(xe.Attribute("filename").Value));

                            if (xe.Attribute("frame_rate_n") != null)
                            {
                                // Each attribute is converted on its own, so a non-numeric value
                                // throws and is skipped without affecting the others.
                                try
                                {
                                    _NDIRecorderModel.FrameRateN = (int)xe.Attribute("frame_rate_n");
                                }
                                catch { }
                            }
                            if (xe.Attribute("frame_rate_d") != null)
                            {
                                try
                                {
                                    _NDIRecorderModel.FrameRateD = (int)xe.Attribute("frame_rate_d");
                                }
                                catch { }
                            }
                            if (xe.Attribute("xres") != null)
                            {
                                try
                                {
                                    _NDIRecorderModel.XRes = (int)xe.Attribute("xres");
                                }
                                catch { }
                            }
                            if (xe.Attribute("yres") != null)
                            {
                                try
                                {
                                    _NDIRecorderModel.YRes = (int)xe.Attribute("yres");
                                }
                                catch { }
                            }
                            // Runs after YRes is updated, so the 4K check sees this recording's
                            // height.
                            Show4KH264RecordWarnings();
                        }
                        break;

                    case "recording":
                        {
                            if (xe.Attribute("no_frames") != null)
                            {
                                try
                                {
                                    var framesWritten = (int)xe.Attribute("no_frames");
                                    if (framesWritten != _NDIRecorderModel.NumFramesWritten)
                                        _NDIRecorderModel.NumFramesWritten = framesWritten;
                                }
                                catch { }
                            }

                            if (xe.Attribute("start_timecode") != null)
                            {
                                try
                                {
                                    var val = (long)xe.Attribute("start_timecode");
                                    if (val != _NDIRecorderModel.StartTimecode)
                                        _NDIRecorderModel.StartTimecode = val;
                                }
                                catch { }
                            }
                            if (xe.Attribute("timecode") != null)
                            {
                                try
                                {
                                    var val = (long)xe.Attribute("timecode");
                                    if (val != _NDIRecorderModel.LastTimecode)
                                        _NDIRecorderModel.LastTimecode = val;
                                }
                                catch { }
                            }
                        }
                        break;

                    case "record_stopped":
                        // Cleanup runs here as well as on process exit, whichever comes first.
                        RecordStopped();
                        break;
                    case "record_error":
                        if (xe.Attribute("error") != null)
                        {
                            // A recorder error ends the recording, while a warning only notifies.
                            NotificationSystem.Instance.AddMessage("Error occured while recording " + _NetworkOutput?.Id + " : " + xe.Attribute("error").Value, PriorityLevel.ERROR);
                            StopRecording();
                        }
                        else if (xe.Attribute("warning") != null)
                        {
                            NotificationSystem.Instance.AddMessage("Warning occured while recording " + _NetworkOutput?.Id + " : " + xe.Attribute("warning").Value, PriorityLevel.WARNING);
                        }
                        break;
                }
            }, e.Data);
        }

        /// <summary>
        /// Clearing _process first lets StartRecording pass its guard when a restart is pending;
        /// the flag is reset only afterwards.
        /// </summary>
        void Onprocess_Exited(object sender, System.EventArgs e)
        {
            RecordStopped();
            if (_restartRecordingOnProcessEnd)
            {
                StartRecording();
                _restartRecordingOnProcessEnd = false;
            }
        }

        /// <summary>
        /// Only changes to this recorder's input matter. The handler detaches itself, and
        /// StartRecording reattaches it on restart.
        /// </summary>
        void OnRecordingSourceChanged(object sender, SourceChangedEventArgs e)
        {
            if (e.SwitcherIndex != _Index || _NDIRecorderModel == null)
                return;

            if (_Notifier != null)
            {
                _Notifier.SourceChanged -= OnRecordingSourceChanged;
            }
            if (_NDIRecorderModel.IsRecording)
            {
                StopRecording();
                // Read by Onprocess_Exited once the process has ended.
                _restartRecordingOnProcessEnd = true;
            }
        }
    }

    /// <summary>
    /// Bindable state of one recorder. Every setter returns early on an unchanged value, so
    /// PropertyChanged fires only on real changes.
    /// </summary>
    public class NDIRecorderModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Raised after PropertyChanged for IsRecording, and only on an actual change.
        /// </summary>
        public event EventHandler IsRecordingChanged;

        /// <summary>
        /// Raised after PropertyChanged for AutoGainControl; NDIRecorder itself reacts through
        /// PropertyChanged instead.
        /// </summary>
        public event EventHandler AudioGainControlChanged;

        /// <summary>
        /// Starts true; StartRecording does nothing while it is false.
        /// </summary>
        bool _CanRecord = true;
        public bool CanRecord
        {
            get { return _CanRecord; }
            set
            {
                if (value == _CanRecord)
                    return;

                _CanRecord = value;
                NotifyPropertyChanged("CanRecord");
            }
        }

        bool _IsRecording;
        public bool IsRecording
        {
            get { return _IsRecording; }
            set
            {
                if (value == _IsRecording)
                    return;

                _IsRecording = value;
                NotifyPropertyChanged("IsRecording");
                if (IsRecordingChanged != null)
                    IsRecordingChanged(this, EventArgs.Empty);
            }
        }

        bool _AutoGainControl = false;
        public bool AutoGainControl
        {
            get { return _AutoGainControl; }
            set
            {
                if (value == _AutoGainControl)
                    return;

                _AutoGainControl = value;
                NotifyPropertyChanged("AutoGainControl");
                if (AudioGainControlChanged != null)
                    AudioGainControlChanged(this, EventArgs.Empty);
            }
        }

        long _NumFramesWritten;
        public long NumFramesWritten
        {
            get { return _NumFramesWritten; }
            set
            {
                if (value == _NumFramesWritten)
                    return;

                _NumFramesWritten = value;
                NotifyPropertyChanged("NumFramesWritten");
            }
        }

        /// <summary>
        /// Frame rate numerator, with the denominator below, both taken from record_started; 30000
        /// over 1001 gives about 29.97 frames per second.
        /// </summary>
        int _FrameRateN;
        public int FrameRateN
        {
            get { return _FrameRateN; }
            set
            {
                if (value == _FrameRateN)
                    return;

                _FrameRateN = value;
                NotifyPropertyChanged("FrameRateN");
            }
        }

        int _FrameRateD;
        public int FrameRateD
        {
            get { return _FrameRateD; }
            set
            {
                if (value == _FrameRateD)
                    return;

                _FrameRateD = value;
                NotifyPropertyChanged("FrameRateD");
            }
        }

        /// <summary>
        /// Passed to the recorder as the -o argument; its directory is created before launch if it
        /// is missing.
        /// </summary>
        string _RecordPath;
        public string RecordPath
        {
            get { return _RecordPath; }
            set
            {
                if (value == _RecordPath)
                    return;

                _RecordPath = value;
                NotifyPropertyChanged("RecordPath");
            }
        }

        /// <summary>
        /// Start and last timecodes come from recording messages and are reset to 0 at each start.
        /// </summary>
        long _StartTimecode;
        public long StartTimecode
        {
            get { return _StartTimecode; }
            set
            {
                if (value == _StartTimecode)
                    return;

                _StartTimecode = value;
                NotifyPropertyChanged("StartTimecode");
            }
        }

        long _LastTimecode;
        public long LastTimecode
        {
            get { return _LastTimecode; }
            set
            {
                if (value == _LastTimecode)
                    return;

                _LastTimecode = value;
                NotifyPropertyChanged("LastTimecode");
            }
        }

        int _XRes;
        public int XRes
        {
            get { return _XRes; }
            set
            {
                if (value == _XRes)
                    return;

                _XRes = value;
                NotifyPropertyChanged("XRes");
            }
        }

        /// <summary>
        /// Compared against 2160 to decide whether the 4K H.264 notice is shown.
        /// </summary>
        int _YRes;
        public int YRes
        {
            get { return _YRes; }
            set
            {
                if (value == _YRes)
                    return;

                _YRes = value;
                NotifyPropertyChanged("YRes");
            }
        }
    }
}
