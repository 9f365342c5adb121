/*
 * Records one NDI input column or output slot by launching an external recorder executable that
 * sits next to this assembly. StartRecording works out the source name, an optional host:port URL
 * and a start offset, then starts the process. The code steers the process by writing XML lines to
 * its standard input: exit, audio level and AGC. Status comes back as XML lines on its standard
 * output, and parsing them updates frame counts, timecodes, frame rate and the file path.
 * IsRecording is true exactly while a process object is held. RecordStopped clears that object,
 * and it runs on a record_stopped message or on process exit, whichever comes first. A switcher
 * source change stops the process and restarts it once the process has exited.
 */
using Components.UI.Config;
using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.Launcher;
using Framework.UI.Video.Network.Input;
using Framework.UI.Video.Network.Output;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Components.UI.Controls;
using Framework.Publishing;

namespace Components.UI.Record.Models
{
    /// <summary>
    /// A recorder that is not a SwitcherRecorder. It keeps its own process, its timing state and
    /// one NDISource describing what it records.
    /// </summary>
    public class NDIStandaloneRecorder : IRecorder, System.ComponentModel.INotifyPropertyChanged, IAnglesSupporter
    {
        /// <summary>
        /// Non-null from the moment StartRecording launches the process until RecordStopped runs.
        /// IsRecording and every stdin command depend on it.
        /// </summary>
        Process _process = null;
        bool IAnglesSupporter.InfoCreated { get; set; }
        DataLinkDataProvider _dtp;
        /// <summary>
        /// Set by OnRecordingSourceChanged and read once by _process_Exited, which starts a new
        /// recording and then clears it.
        /// </summary>
        bool _restartRecordingOnProcessEnd;

        /// <summary>
        /// Notifies the client on SourceChange
        /// </summary>
        ISourceNotifier _Notifier;

        /// <summary>
        /// Guards the lazy creation of the launcher configuration, which all instances share. The
        /// frame rate and audio channel count for the command line come from that configuration.
        /// </summary>
        private static object _config_lock = new object();
        private static Framework.UI.Video.Launcher.Configuration _config = null;

        #region ifdefs
        /// <summary>
        /// Codec codes compared against RecordFeedback.NdiVideo4CC. NDISource.ShowWarnings compares
        /// against the hevc value.
        /// </summary>
        private enum fourcc_type : uint
        {
            uncompressed = 844187731u,
            h264 = 1498831189u,
            hevc = 1129727304u,
        }

        // We need an instance of NetworkInput::Record to monitor within the NDIStandaloneRecorder class
        // otherwise PropertyChanged event listener gets garbage collected
        private static Framework.UI.Video.Network.Input.Record _networkInputRecord = new Framework.UI.Video.Network.Input.Record();
        /// <summary>
        /// The feedback entry for this input's index. It stays null for outputs and for inputs
        /// whose index is outside the Recorders list.
        /// </summary>
        RecordFeedback _recordFeedback;
        #endregion

        #region IRecorder Members
        public event EventHandler StartedRecording;
        public event EventHandler StoppedRecording;
        public event EventHandler TimecodeUpdated;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A non-null column makes this an input recorder; a null column makes it an output
        /// recorder. The index is zero-based and selects the feedback entry, the switcher source,
        /// the output and the clone port.
        /// </summary>
        public NDIStandaloneRecorder(IRecordService recordService, DataLinkDataProvider dtp, IRecordRow row, int index, Column column = null)
        {
            _dtp = dtp;
            RecordService = recordService;
            Index = index;
            IsInput = column != null;
            Column = column;
            Sources = new IRecordSource[] { new NDISource(index, column) };

            Row = row;
            // The notifier is resolved only when a source service is registered. Without it, input
            // recordings never use the switcher source's name or URL and never restart on a source
            // change.
            Components.UI.Services.Interfaces.Services.ISourceService sourceService = Components.UI.Services.Interfaces.Services.ServiceResolver.ResolveService<Components.UI.Services.Interfaces.Services.ISourceService>();
            if (sourceService != null)
            {
                _Notifier = sourceService.GetNotifierForExternalInputViewModel("Video");
            }
            // Gain and AGC edits on the row are forwarded to the running process. SetLevel and
            // SetAGC do nothing while no process runs.
            Row.PropertyChanged += Row_PropertyChanged;

            if (IsInput)
            {
                if (Index >= 0 && Index < _networkInputRecord.Recorders.Count)
                {
                    _recordFeedback = _networkInputRecord.Recorders[Index];
                    // Reacts only to codec changes. If the new codec makes the checked row show a
                    // warning during a recording, the recording is stopped. ShowWarnings with an
                    // unchecked row returns false, so unchecked rows keep recording.
                    _recordFeedback.PropertyChanged += (obj, args) =>
                    {
                        if (args.PropertyName != nameof(RecordFeedback.NdiVideo4CC))
                            return;

                        // Stop the recording if we need to show an error state
                        if (this.IsRecording && Row.Source.ShowWarnings(Row.IsChecked))
                            this.StopRecording(false);
                    };
                }
            }
        }

        public IRecordService RecordService
        {
            get;
            private set;
        }
        public int Index
        {
            get;
            private set;
        }
        public bool IsInput
        {
            get;
            private set;
        }
        public Column Column
        {
            get;
            private set;
        }
        public bool IsRecording
        {
            get
            {
                return _process != null;
            }
        }
        public double StartTimecode
        {
            get;
            private set;
        }
        public double LastTimecode
        {
            get;
            private set;
        }
        public int NumFramesWritten
        {
            get;
            private set;
        }
        public double FrameRateN
        {
            get;
            private set;
        }
        public double FrameRateD
        {
            get;
            private set;
        }
        /// <summary>
        /// Uses the numerator and denominator the process reports in record_started, for example
        /// 60000/1001 ≈ 59.94. While the denominator is still 0, as before the first report, it
        /// falls back to SwitcherProperties.Framerate.
        /// </summary>
        public double Framerate
        {
            get
            {
                double fN = this.FrameRateN;
                double fD = this.FrameRateD;
                if (fD > 0)
                    return (double)fN / (double)fD;
                else
                    return SwitcherProperties.Framerate;
            }
        }
        public double Timecode
        {
            get
            {
                // Turns the frame count the process last reported into seconds at the current
                // frame rate. It reads 0 whenever no process is running.
                return IsRecording ? TimeCodeUtilities.ConvertFramesToSeconds((long)NumFramesWritten, Framerate) : 0;
            }
        }
        public double RecordedTimecode
        {
            get
            {
                return Timecode;
            }
        }
        public IRecordRow Row
        {
            get;
            private set;
        }
        public IList<IRecordSource> Sources
        {
            get;
            private set;
        }
        public string RecordingPath
        {
            get;
            private set;
        }
        /// <summary>
        /// While recording, returns the file name the process reported. Otherwise it builds a path
        /// in this order: the resolved base name, then the source title, then the column id or
        /// "Output" followed by the one-based index. For example, an output at index 2 with no base
        /// name and an empty title gives "Output 3". Every invalid character becomes '-', and the
        /// row folder, when set, is prefixed.
        /// </summary>
        public string RecordPath
        {
            get
            {
                if (IsRecording && !string.IsNullOrEmpty(RecordingPath))
                    return RecordingPath;

                string recordPath = string.IsNullOrEmpty(Row.BaseName) ? string.Empty : _dtp.GetFinalString(Row.BaseName);
                if (string.IsNullOrEmpty(recordPath) && Row.Source != null)
                    recordPath = Row.Source.Title;
                Column column = (Row.Source as NDISource).Column;
                if (string.IsNullOrEmpty(recordPath))
                    recordPath = $"{(column != null ? column.Id : "Output")} {Index + 1}";

                foreach (char c in RecordConfiguration.InvalidChars)
                    recordPath = recordPath.Replace(c, '-');

                if (!string.IsNullOrEmpty(Row.Folder))
                    return Path.Combine(Row.Folder, recordPath);

                return recordPath;
            }
        }
        /// <summary>
        /// Gives a one-based name, for example "input1" for the input at index 0 or "output3" for
        /// the output at index 2.
        /// </summary>
        public string AudioName
        {
            get
            {
                if (this.IsInput)
                {
                    return string.Format("input{0}", this.Index + 1);
                }
                else
                {
                    return string.Format("output{0}", this.Index + 1);
                }
            }
        }
        public bool HasOptions
        {
            get
            {
                return false;
            }
        }
        public DialogModel Options
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
        public IEnumerable<XObject> XML
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
        /// <summary>
        /// Returns without starting in four cases: a process is already running, the source cannot
        /// record, ShowWarnings reports a problem such as an HEVC input, or no input name could be
        /// resolved.
        /// </summary>
        public void StartRecording()
        {
            if (this._process != null || !Row.Source.CanRecord)
                return;

            if (Row.Source.ShowWarnings(true))
                return;

            // Reset the timecodes
            this.NumFramesWritten = 0;
            // The counters are cleared before any early return below. Listeners are notified and
            // see zeroed timecodes even if no process ends up starting.
            this.LastTimecode = this.StartTimecode = 0;

            // The offset depends on the source kind. A switcher source not tied to local hardware
            // uses 1 frame, a NETOUT input clone 2, a NETOUT DDR clone 1 and any output 3. The
            // frame count is turned into milliseconds further down.
            int offsetFrames = 0;

            #region Construct the Command line
            string fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Application.NDIRecording.x64.exe");
            string inputName = string.Empty;
            string url = null;

            NotifyPropertyChanged("NumFramesWritten");
            NotifyPropertyChanged("Timecode");
            NotifyPropertyChanged("StartTimecode");
            NotifyPropertyChanged("LastTimecode");

            TimecodeUpdated?.Invoke(this, new EventArgs());

            if (IsInput)
            {
                if (_Notifier != null)
                {
                    ISourceBase sourceBase = _Notifier.GetSourceOnSwitcher(Index);

                    // A LocalHardwareInNumber below zero marks a source not bound to local input
                    // hardware. In that case its own name and URL are passed to the process.
                    if (sourceBase != null && sourceBase.LocalHardwareInNumber < 0)
                    {
                        inputName = sourceBase.Name;
                        url = sourceBase.URL;
                        offsetFrames = 1;
                    }

                    // Unsubscribing before subscribing keeps at most one handler attached, even
                    // though each restart calls StartRecording again.
                    _Notifier.SourceChanged -= OnRecordingSourceChanged;
                    _Notifier.SourceChanged += OnRecordingSourceChanged;
                }

                // The fallback name is "<host> (<ReplayTitle>)". It is used when no notifier
                // exists or when the switcher source is local hardware.
                if (string.IsNullOrEmpty(inputName))
                {
                    string localHostName = Dns.GetHostName();

                    inputName = Dns.GetHostName() + " (" + (Row.Source as NDISource).ReplayTitle + ")";

                    // Finds this column's position among columns of the same type, ordered by
                    // ColumnIndex. For example, with ColumnIndex values 4, 5 and 6, column 6 gets
                    // position 2. That position indexes the matching clone list.
                    Column firstColumn = Column == null ? null : ColumnList.GetColumnList(Column.Type).OrderBy(x => x.ColumnIndex).FirstOrDefault();
                    if (firstColumn != null)
                    {
                        int columnIndexWithinType = Column.ColumnIndex - firstColumn.ColumnIndex;
                        // A URL of the form host:port is used only when a clone exists at that
                        // position. Otherwise the process gets no -u argument.
                        if (Column.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.NETOUT_input &&
                            RecordService?.InputConfigPanel?.NetoutInputClones?.Count > columnIndexWithinType &&
                            RecordService?.InputConfigPanel?.NetoutInputClones?[columnIndexWithinType] is Framework.UI.Video.Network.Output.Output outputNetoutInput)
                        {
                            url = string.Format("{0}:{1}", localHostName, outputNetoutInput.PortNum);
                            offsetFrames = 2;
                        }
                        if (Column.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.NETOUT_ddr &&
                            RecordService?.InputConfigPanel?.NetoutDDRClones?.Count > columnIndexWithinType &&
                            RecordService?.InputConfigPanel?.NetoutDDRClones?[columnIndexWithinType] is Framework.UI.Video.Network.Output.Output outputNetoutDDR)
                        {
                            url = string.Format("{0}:{1}", localHostName, outputNetoutDDR.PortNum);
                            offsetFrames = 1;
                        }
                    }
                }
            }
            else
            {
                string localHostName = Dns.GetHostName();

                // An index outside the output list gives a null name, so StartRecording returns at
                // the empty-name check without launching anything.
                inputName = Index < 0 || Index >= OutputList.Instance.Count ? null : localHostName + " (" + OutputList.Instance[Index].DisplayName + ")";

                if (RecordService?.OutputConfigPanel?.NetoutOutputClones?.Count > Index &&
                    RecordService?.OutputConfigPanel?.NetoutOutputClones?[Index] is Framework.UI.Video.Network.Output.Output outputNetoutOutput)
                {
                    url = string.Format("{0}:{1}", localHostName, outputNetoutOutput.PortNum);
                }
                offsetFrames = 3;
            }

            if (string.IsNullOrEmpty(inputName))
                return;

            // Set up the record path
            string recordPath = this.RecordPath;
            try
            {
                string recordFolder = Path.GetDirectoryName(recordPath);
                if (!string.IsNullOrEmpty(recordFolder) && !System.IO.Directory.Exists(recordFolder))
                    System.IO.Directory.CreateDirectory(recordFolder);
            }
            catch { }   // Catching as we're just ensuring the directory exists

            lock (_config_lock)
            {
                // The configuration is read from "Launcher.configuration" only once per process
                // lifetime. Every later recorder reuses the same object.
                if(null == _config)
                {
                    _config = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");
                }
            }
            // Each quoted value goes through EscapeArgument so quotes and trailing backslashes
            // survive the command-line parse. The -u argument is left out entirely when there is
            // no URL.
            string args = string.Format("-i \"{0}\" -o \"{1}\" {2} -fr_n \"{3}\" -fr_d \"{4}\" -newtek -no_channels \"{5}\"",
                 EscapeArgument(inputName), EscapeArgument(recordPath), string.IsNullOrEmpty(url) ? string.Empty : "-u \"" + EscapeArgument(url) + "\"",
                _config.VideoSettings.FrameRate.N,
                _config.VideoSettings.FrameRate.D,
                _config.AudioSettings.NumChannels);

            if (offsetFrames != 0)
            {
                // One frame in milliseconds is D/N × 1000. For example, at 30000/1001 one frame is
                // about 33.37 ms, so an output offset of 3 frames gives about 100.1 ms. Invariant
                // culture keeps '.' as the decimal separator.
                double offsetMilleseconds = (double)_config.VideoSettings.FrameRate.D / (double)_config.VideoSettings.FrameRate.N * 1000;
                offsetMilleseconds = offsetFrames * offsetMilleseconds;
                args += string.Format(System.Globalization.CultureInfo.InvariantCulture, " -offset \"{0}\"", offsetMilleseconds);
            }

            // Standard input must be redirected so the code can send commands. Standard output
            // must be redirected so the XML status lines can be read.
            ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                CreateNoWindow = true
            };
            #endregion

            // EnableRaisingEvents is required for the Exited event below to fire.
            this._process = new Process()
            {
                StartInfo = processStartInfo,
                EnableRaisingEvents = true
            };

            this._process.Start();
            // AutoFlush makes each command line written to the process reach it immediately rather
            // than waiting in a buffer.
            this._process.StandardInput.AutoFlush = true;

            this._process.Exited += this._process_Exited;

            NotifyPropertyChanged("IsRecording");

            if (StartedRecording != null)
                StartedRecording(this, new EventArgs());

            if (TimecodeUpdated != null)
                TimecodeUpdated(this, new EventArgs());

            // The handlers are attached before BeginOutputReadLine so no early status line, such
            // as record_started, is missed.
            this._process.OutputDataReceived += OnOutputDataReceived;
            this._process.ErrorDataReceived += OnErrorDataReceived;
            this._process.BeginOutputReadLine();

            // The initial gain and AGC are sent only now, because both methods do nothing until
            // _process is set.
            SetLevel();
            SetAGC();
        }

        /// <summary>
        /// Escapes a value for a double-quoted Windows command-line argument. Backslashes before a
        /// quote are doubled and one more is added to escape the quote. Trailing backslashes are
        /// doubled because a closing quote follows them. Other backslashes stay as they are. For
        /// example, a\"b becomes a\\\"b and C:\dir\ becomes C:\dir\\. Null and empty values are
        /// returned unchanged.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder builder = new StringBuilder();
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                    builder.Append('\\', backslashes * 2 + 1);
                else
                    builder.Append('\\', backslashes);

                builder.Append(c);
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);
            return builder.ToString();
        }

        /// <summary>
        /// Reacts only to changes at this recorder's switcher index. It detaches itself, asks a
        /// running process to exit and sets the restart flag. The actual restart happens in
        /// _process_Exited, after the old process is gone.
        /// </summary>
        private void OnRecordingSourceChanged(object sender, Services.Interfaces.Services.SourceChangedEventArgs e)
        {
            if (e.SwitcherIndex == Index)
            {
                if (_Notifier != null)
                {
                    _Notifier.SourceChanged -= OnRecordingSourceChanged;
                }

                if (this.IsRecording)
                    this.StopRecording();

                // Restart recording after process has exited.
                _restartRecordingOnProcessEnd = true;
            }
        }

        private void _process_Exited(object sender, EventArgs e)
        {
            // Clears the process state first, so the StartRecording call below passes its
            // already-running check.
            this.RecordStopped();

            if (_restartRecordingOnProcessEnd)
            {
                StartRecording();
                _restartRecordingOnProcessEnd = false;
            }
        }

        /// <summary>
        /// Both the record_stopped message and the process exit call this. The null check under the
        /// lock makes only the first call detach the handlers and raise StoppedRecording.
        /// </summary>
        private void RecordStopped()
        {
            lock (this)
            {
                if (this._process == null)
                    return;

                this._process.OutputDataReceived -= this.OnOutputDataReceived;
                this._process.ErrorDataReceived -= this.OnErrorDataReceived;
                this._process = null;
            }
            NotifyPropertyChanged("IsRecording");

            if (StoppedRecording != null)
                StoppedRecording(this, new EventArgs());
        }

        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            string data = e.Data;
            // The line is processed through ExceptionLogger rather than directly inside the
            // output-reader callback.
            ExceptionLogger.PerformActionAndLogExceptions(ProcessOutputDataReceived, data);
        }

        private void ProcessOutputDataReceived(string data)
        {
            // A null line marks the end of the output stream.
            if (data == null)
                return;

            int openTag = data.IndexOf('<');
            int closeTag = data.IndexOf('>');
            // A line that has no '<', has a '<' past the chop message's length, or does not end in
            // '>' is checked for the chop message. If found, a warning notification is raised.
            // Such lines still go on to the parse below.
            if (openTag < 0 || openTag >= "Something delayed everything. Lets chop the file and reset the clock".Length || closeTag < data.Length - 1)
            {
                if (data.Contains("Something delayed everything. Lets chop the file and reset the clock"))
                {
                    NotificationSystem.Instance.AddMessage("Recording (" + this.Row.Source.Title + ") was delayed or interrupted. Recording clock was reset, output file has been chopped and completed, and a new file begun.", PriorityLevel.Warning);
                }
            }


            XElement element = null;

            try
            {
                // The slice runs from the first '<' to the first '>'. A line with no '<', or with
                // '>' before '<', makes Substring throw, and invalid XML makes Parse throw. In
                // both cases element stays null and the line is ignored.
                element = XElement.Parse(data.Substring(openTag, closeTag - openTag + 1));
            }
            catch { }       // Catching as we know some of the lines we get might not be valid XML

            if (element == null)
                return;

            switch (element.Name.LocalName)
            {
                case "record_started":
                    {
                        if (element.Attribute("filename") != null)
                        {
                            // The attribute text is encoded with the system default code page, and
                            // those bytes are decoded as UTF-8.
                            RecordingPath = Encoding.UTF8.GetString(Encoding.Default.GetBytes(element.Attribute("filename").Value));

                            RecordConfiguration.AddRecordPathToSession(RecordingPath);
                            NotifyPropertyChanged("RecordPath");

                            // RecordPath now returns the reported RecordingPath, because a process
                            // is running.
                            FrameWork.Win32Utilities.Utilities.SetRecordLevel(RecordPath, 20);
                        }

                        if (element.Attribute("frame_rate_n") != null)
                        {
                            try
                            {
                                // A value that cannot be converted to double throws and is
                                // ignored, so the previous frame-rate part is kept.
                                FrameRateN = (double)element.Attribute("frame_rate_n");
                            }
                            catch { }
                        }
                        if (element.Attribute("frame_rate_d") != null)
                        {
                            try
                            {
                                FrameRateD = (double)element.Attribute("frame_rate_d");
                            }
                            catch { }
                        }

                        // Raised even when neither attribute was present. Framerate then still
                        // uses the old values or the switcher fallback.
                        NotifyPropertyChanged("Framerate");
                        break;
                    }

                case "recording":
                    if (element.Attribute("no_frames") != null)
                    {
                        try
                        {
                            int numFrames = (int)element.Attribute("no_frames");
                            // Events fire only when the frame count actually changes, so repeated
                            // progress lines with the same count stay silent.
                            if (numFrames != NumFramesWritten)
                            {
                                NumFramesWritten = numFrames;
                                NotifyPropertyChanged("NumFramesWritten");
                                NotifyPropertyChanged("Timecode");

                                if (TimecodeUpdated != null)
                                    TimecodeUpdated(this, new EventArgs());
                            }
                        }
                        catch { }
                    }
                    if (element.Attribute("start_timecode") != null)
                    {
                        try
                        {
                            double startTimecode = (double)element.Attribute("start_timecode");
                            if (startTimecode != StartTimecode)
                            {
                                StartTimecode = startTimecode;
                                NotifyPropertyChanged("StartTimecode");
                            }
                        }
                        catch { }
                    }
                    if (element.Attribute("timecode") != null)
                    {
                        try
                        {
                            double lastTimecode = (double)element.Attribute("timecode");
                            if (lastTimecode != LastTimecode)
                            {
                                LastTimecode = lastTimecode;
                                NotifyPropertyChanged("LastTimecode");
                            }
                        }
                        catch { }
                    }
                    break;

                case "record_stopped":
                    // A later Exited event then finds _process null and does nothing except a
                    // pending restart.
                    this.RecordStopped();
                    break;

                case "record_error":
                    {
                        // An error raises a serious notification and asks the process to exit. A
                        // warning only raises a notification, and recording continues.
                        if (element.Attribute("error") != null)
                        {
                            NotificationSystem.Instance.AddMessage("Error occured while recording " + this.Row.Source.Title + " : " + element.Attribute("error").Value, PriorityLevel.SeriousError);
                            this.StopRecording();
                        }
                        else if (element.Attribute("warning") != null)
                        {
                            NotificationSystem.Instance.AddMessage("Warning occured while recording " + this.Row.Source.Title + " : " + element.Attribute("warning").Value, PriorityLevel.Warning);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Only asks the process to end by sending &lt;exit/&gt;. IsRecording stays true until
        /// record_stopped or process exit runs RecordStopped. Detaching the source notifier keeps a
        /// switcher change after this call from scheduling a restart.
        /// </summary>
        public void StopRecording(bool force = false)
        {
            if (this._process == null)
                return;

            if (_Notifier != null)
            {
                _Notifier.SourceChanged -= OnRecordingSourceChanged;
            }

            this._process.StandardInput.WriteLine("<exit/>");
        }

        protected void NotifyPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        private void SetLevel()
        {
            if (this._process == null)
                return;

            // Sends Row.Gain converted by AudioUtilities.RatioToDB, less 20 dB.
            this._process.StandardInput.WriteLine(string.Format("<record_level gain=\"{0}\" />", AudioUtilities.RatioToDB(Row.Gain) - 20));
        }

        private void SetAGC()
        {
            if (this._process == null)
                return;

            // The boolean is written in lower case, as "true" or "false".
            this._process.StandardInput.WriteLine("<record_agc enabled=\"" + Row.AGC.ToString().ToLower() + "\" />");
        }

        private void Row_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Gain")
                SetLevel();

            if (e.PropertyName == "AGC")
                SetAGC();
        }
        #endregion
        #region IAnglesSupporter Members
        /// <summary>
        /// Always allows checking, gives no macro changes and ignores macro commands.
        /// </summary>
        public bool CanSetCheck(Services.Interfaces.Services.IRecordSource source, bool isChecked, bool noISO = false)
        {
            return true;
        }

        public Dictionary<string, string> GetChangesForMacroRecording(DialogModel old_data, DialogModel new_data)
        {
            return null;
        }

        public void ApplyMacorCommand(string name, string value)
        {
        }
        #endregion

        #region Public Classes
        /// <summary>
        /// Describes what one NDIStandaloneRecorder records: an input column when a column is
        /// given, or an output slot when it is not. It raises PropertyChanged for Title and
        /// ReplayTitle when the underlying names change. For outputs it also raises it for
        /// CanRecord when the output configuration row is enabled or disabled.
        /// </summary>
        public class NDISource : IRecordSource, System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public NDISource(int index, Column column = null)
            {
                Index = index;
                IsInput = column != null;

                if (column != null)
                {
                    Column = column;
                    Column.LongNameChanged += (s, e) => { NotifyPropertyChanged("Title"); };
                    Column.ShortNameChanged += (s, e) => { NotifyPropertyChanged("ReplayTitle"); };

                    // The feedback entry is kept so ShowWarnings can read the incoming codec.
                    // Inputs outside the Recorders range get none.
                    if (index >= 0 && index < _networkInputRecord.Recorders.Count)
                        _recordFeedback = _networkInputRecord.Recorders[index];
                }
                else
                {
                    // The output list is grown to the index first (it grows only as outputs are
                    // shown), so the entry exists.
                    OutputList.Instance.GrowToIndex(index);
                    OutputList.Instance[index].PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "DisplayName")
                        {
                            NotifyPropertyChanged("Title");
                            NotifyPropertyChanged("ReplayTitle");
                        }
                    };
                    IRecordService recordService = ServiceResolver.ResolveService<IRecordService>();
                    // Tracks the output configuration row's IsDisabled flag only when a record
                    // service and a row for this index exist. Otherwise CanRecord stays true.
                    if (recordService != null && recordService.OutputConfigPanel != null && recordService.OutputConfigPanel[index] != null)
                    {
                        ((System.ComponentModel.INotifyPropertyChanged)recordService.OutputConfigPanel[index]).PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(IOutputConfigRow.IsDisabled))
                            {
                                if (s is IOutputConfigRow row)
                                {
                                    CanRecord = !row.IsDisabled;
                                    NotifyPropertyChanged("CanRecord");
                                }
                            }
                        };
                    }
                }
            }

            private RecordFeedback _recordFeedback;
            public Column Column
            {
                get;
                private set;
            }
            public int Index
            {
                get;
                private set;
            }
            public bool IsInput
            {
                get;
                private set;
            }
            public string Title
            {
                get
                {
                    // Outputs use the output list's display name. Inputs use the column's custom
                    // long name, while ReplayTitle below uses its short name.
                    if (Column == null)
                        return OutputList.GetDisplayName(Index);
                    else
                        return Column.CustomLongName;
                }
            }
            public string ReplayTitle
            {
                get
                {
                    if (Column == null)
                        return OutputList.GetDisplayName(Index);
                    else
                        return Column.CustomShortName;
                }
            }
            public object Tag
            {
                get
                {
                    return null;
                }
            }
            public string Name
            {
                get
                {
                    if (Column != null)
                    {
                        return string.Format(Column.Id);
                    }
                    else
                        return string.Format("Output{0}", Index + 1);
                }
            }
            public bool IsRemote => true;

            /// <summary>
            /// Returns true, after posting a serious notification, only for a checked input whose
            /// incoming codec is HEVC. That result blocks StartRecording and stops a running input
            /// recording. Outputs, unchecked rows and out-of-range indexes always return false.
            /// </summary>
            public bool ShowWarnings(bool isChecked)
            {
                if (!isChecked || !IsInput || Index < 0 || Index >= _networkInputRecord.Recorders.Count)
                    return false;

                if (_recordFeedback != null && _recordFeedback.NdiVideo4CC == (uint)fourcc_type.hevc)
                {
                    NotificationSystem.Instance.AddMessage(Strings.HEVCRecordingErrorMessage, PriorityLevel.SeriousError);
                    return true;
                }

                return false;
            }
            /// <summary>
            /// Starts as true. Only an output whose configuration row reports IsDisabled changes
            /// it.
            /// </summary>
            public bool CanRecord
            {
                get;
                set;
            } = true;

            private void NotifyPropertyChanged(string prop)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
                }
            }

        }
        #endregion

    }
}
