/*
 * Starts and stops encoder outputs for a streaming channel by editing a switcher record that every
 * GPUStreamer shares. Output number controller.Index holds the channel's codec settings and one
 * muxer per selected stream or record preset. StartStreaming rebuilds all of a channel's muxers,
 * StartSingleStream adds one, and StopSingleStream removes one and may wait and call
 * StartSingleStream again to restart it. Each muxer is kept in a tuple with its preset so that its
 * status events lead back to that preset. The handlers advance the channel timecode and, on a
 * codec error, stop that stream on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Communication3.CLR;
using static FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types;
using Framework.UI.Localization;
using Framework.UI.Video;
using FrameWork.Versions.CLR;
using FrameWork.Win32Utilities;
using HardwareCodecs = Framework.UI.Video.HardwareCodecs;
using RecordOutput = Framework.UI.Video.HardwareCodecs.Switcher.RecordOutput;
using static FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types;

using static Framework.UI.Video.HardwareCodecs.Switcher.RecordOutput;


namespace Components.UI.RemoteStreaming
{
    /// <summary>
    /// Instances keep their own muxer lists and flags, but the switcher record is static, so
    /// instances working on different controller indexes edit different entries of one Outputs
    /// list. The handlers and the restart path use the controller saved by the latest start call,
    /// so an instance is tied to the channel of its most recent start.
    /// </summary>
    public class GPUStreamer
    {
        /// <summary>
        /// Localized text explaining why the last start returned false, or an exception message.
        /// Both start methods clear it on entry. A false return caused by the InStart guard or by a
        /// null preset leaves it empty, so callers must not assume that every false result comes
        /// with text.
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// True only while StopSingleStream waits out the restart delay and calls
        /// StartSingleStream; it is reset afterwards whatever the restart result.
        /// </summary>
        public bool InRestart { get; set; }
        /// <summary>
        /// Cancels a pending restart. Both start methods reset it to false, and StopSingleStream
        /// checks it before the delay, after every 500 ms sleep, and once more before restarting,
        /// so setting it true from another thread stops the restart at the next check.
        /// </summary>
        public bool AbortRestart { get; set; }
        /// <summary>
        /// Re-entry guard for the two start methods. It is set only after the first checks pass and
        /// is cleared on every later return path, so a start call made while another start is
        /// running returns false without touching the switcher record.
        /// </summary>
        public bool InStart { get; set; }
        public bool IsEncoding { get; set; }
        public bool IsFFmpegRunning { get; set; }
        /// <summary>
        /// Audio output index of the first output in the shared record, whatever channel this
        /// instance serves; 0 when no output exists yet or the first entry is null.
        /// </summary>
        public int SelectedAudioOutput
        {
            get
            {
                if (_switcherRecord.Outputs.Count > 0)
                    if (_switcherRecord.Outputs[0] != null)
                        return _switcherRecord.Outputs[0].AudioOutputIndex;
                return 0;
            }
        }
        /// <summary>
        /// Stream muxers added to this channel's output, each paired with the preset that produced
        /// it. StartStreaming clears and refills the list, StartSingleStream appends one entry,
        /// StopSingleStream removes one, and StopStreaming empties it; the CodecError handler
        /// searches it to find which preset failed.
        /// </summary>
        private new List<Tuple<Muxer, StreamConnectionPreset>> _StreamMuxers = new List<Tuple<Muxer, StreamConnectionPreset>>();
        /// <summary>
        /// Record muxers paired with their record presets, kept the same way as the stream list.
        /// Entries are matched by comparing the muxer Filename with the preset's
        /// ResolvedRecordPath, so if that path changes while recording, stop and error lookups no
        /// longer find the entry.
        /// </summary>
        private new List<Tuple<Muxer, StreamConnectionPreset>> _RecordMuxers = new List<Tuple<Muxer, StreamConnectionPreset>>();
        private string _error = String.Empty;
        /// <summary>
        /// Serializes StopStreaming, StopSingleStream and the two CodecError handlers while they
        /// walk and edit the muxer lists. A Monitor lock is re-entrant on one thread, but the
        /// handlers hand StopSingleStream to a new thread, which waits until the handler has left
        /// its lock block.
        /// </summary>
        private object stopLockObject = new object();
        /// <summary>
        /// Controller passed to the most recent start call. The status handlers and the restart
        /// path read the timecode and the index from it instead of from a parameter.
        /// </summary>
        private StreamController _controller;
        private const string pipe_prefix = "\\\\.\\pipe\\gpustream";
        private const int SWITCHER_RECORD_START_TIMEOUT = 30000;
        /// <summary>
        /// Timecode.CurrentTime a stopped stream must strictly exceed before StopSingleStream
        /// restarts it; SRT streams use the lower limit of 5 instead of 30.
        /// </summary>
        private const int MIN_STREAM_TIME_FOR_RESTART = 30;
        private const int MIN_SRT_STREAM_TIME_FOR_RESTART = 5;
        /// <summary>
        /// Restart delays in milliseconds, spent in 500 ms sleeps: the default 30000 gives up to 60
        /// checks of AbortRestart, record presets wait 5000 and SRT streams 2000.
        /// </summary>
        private const int RESTART_WAIT_TIME = 30000;
        private const int FILE_RESTART_WAIT_TIME = 5000;
        private const int SRT_RESTART_WAIT_TIME = 2000;
        /// <summary>
        /// Static, so every GPUStreamer edits one record. Each channel uses
        /// Outputs[controller.Index], and the start methods append default outputs until that index
        /// exists.
        /// </summary>
        private static HardwareCodecs.Switcher.Record _switcherRecord = new HardwareCodecs.Switcher.Record();
        /// <summary>
        /// Frame rate chosen by the last start that computed it, after capping to the switcher
        /// rate. The NumFrames handlers send it with every timecode update, and StartSingleStream
        /// reuses it unchanged when the channel is already streaming.
        /// </summary>
        private int framerateNumerator;
        private int framerateDenominator;

        struct searchStrings
        {
            public string cSearch1;
            public string cSearch2;
            public string ErrorString;
        };
        static searchStrings[] ErrorList = {
			new searchStrings {cSearch1 = "Video encoding failed", cSearch2 = null, ErrorString = "VideoEncodingFailed" },
			new searchStrings {cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2="10061", ErrorString="ConnectionRefusedByServer"},
			new searchStrings {cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2="10060", ErrorString="ConnectionToServerTimedOut"},
			new searchStrings {cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2=null, ErrorString="CannotConnectToRTMPServer"},
			new searchStrings {cSearch1 = "RTMP_Connect0, SOCKS negotiation failed.", cSearch2=null, ErrorString="CannotConnectToRTMPServer"},
			new searchStrings {cSearch1 = "RTMP_Connect0, failed to create socket.", cSearch2=null, ErrorString="CannotConnectToRTMPServer"},
			new searchStrings {cSearch1 = "Setting socket timeout to", cSearch2="failed!", ErrorString=null},
			new searchStrings {cSearch1 = "Setting socket send buffer to size", cSearch2="failed!", ErrorString=null},
			new searchStrings {cSearch1 = "Setting socket TCP_NODELAY to", cSearch2="failed!", ErrorString=null},
			new searchStrings {cSearch1 = "TLS_Connect failed", cSearch2=null, ErrorString="CannotConnectPeriodTLSConnectFailed"},
			new searchStrings {cSearch1 = "handshake failed.", cSearch2=null, ErrorString="CannotConnectPeriodHandshakeFailed"},
			new searchStrings {cSearch1 = "RTMP connect failed", cSearch2=null, ErrorString="CannotConnectPeriodRTMPConnectToServerFailed"},
			new searchStrings {cSearch1 = "wrong pubUser & pubPasswd for publisher auth", cSearch2 = null, ErrorString="AuthenticationFailedPeriodWrongCredentials"},
			new searchStrings {cSearch1 = "need to set pubUser & pubPasswd for publisher auth", cSearch2 = null, ErrorString="AuthenticationRequired"},
			new searchStrings {cSearch1 = "Authentication failed: wrong password", cSearch2 = null, ErrorString=null},
			new searchStrings {cSearch1 = "Authentication failed: no such user", cSearch2 = null, ErrorString=null},
			new searchStrings {cSearch1 = "Authentication failed: unknown auth mode:", cSearch2 = null, ErrorString = null},
			new searchStrings {cSearch1 = "PublisherAuth, Authentication failed", cSearch2=null, ErrorString="AuthenticationFailedPeriodWrongCredentials"},
			new searchStrings {cSearch1 = "rtmp server sent error", cSearch2=null, ErrorString=null},
			new searchStrings {cSearch1 = "rtmp server requested close", cSearch2=null, ErrorString=null},
			new searchStrings {cSearch1 = "RTMP send error", cSearch2=null, ErrorString="ConnectionLostPeriodAborted"},
			new searchStrings {cSearch1 = "RTMP_ReadPacket, failed to read RTMP packet header", cSearch2=null, ErrorString="CantReadFromRTMPServerPeriodConnectionLost"},
			new searchStrings {cSearch1 = "authentication failed.", cSearch2=null, ErrorString="RTMPServerSaysAuthenticationFailed"},
			new searchStrings {cSearch1 = "Property:", cSearch2="No such application.", ErrorString="RTMPServerSaysNoSuchApplication"},
			new searchStrings {cSearch1 = "NetStream.Publish.Failed", cSearch2=null, ErrorString="RTMPPublishFailedPeriodCheckAccountSettings"},
			new searchStrings {cSearch1 = "NetStream.Publish.Denied", cSearch2=null, ErrorString="RTMPPublishDeniedPeriodPossibleDuplicateMBRStreamIDsPeriodCheckAccountSettings"},
			new searchStrings {cSearch1 = "Problem accessing the DNS", cSearch2=null, ErrorString="StreamingColonProblemAccessingTheDNSPeriod"},
			new searchStrings {cSearch1 = "No such file or directory", cSearch2 = null, ErrorString = null},
			new searchStrings {cSearch1 = "Selected ratecontrol mode is not supported by the QSV runtime.", cSearch2 = null, ErrorString = null},
			new searchStrings {cSearch1 = "Error while opening encoder for output", cSearch2=null, ErrorString="EncoderSettingsErrorPeridoMayBeBitrateCommaWidthCommaOrHeight"},
			new searchStrings {cSearch1 = "Unknown error", cSearch2=null, ErrorString=null},
		};

        public GPUStreamer()
        {
            IsEncoding = false;
            InStart = false;
        }
        /// <summary>
        /// Starts streaming depending on the controller settings & the presets. 
        /// </summary>
        public bool StartStreaming(StreamController controller)
        {
            // Builds this channel's output from all selected stream and record presets in one
            // pass, replacing any muxers it had. Steps run in order: resolve record file names,
            // validate stream arguments, clamp and round the resolution, cap the frame rate and
            // reset the timecode on the UI thread, then write codec settings and muxers to the
            // shared record. Returns true once the record edit has synced.
            _error = string.Empty;

            string message = string.Empty;
            _controller = controller;
            AbortRestart = false;
            Error = string.Empty;

            // Both lists come from the controller's current selection; when neither holds an item
            // nothing is started, and Error names the empty selection.
            var selectedStreamItems = controller.GetSelectedItems(eItemType.StreamItems);
            var selectedRecordItems = controller.GetSelectedItems(eItemType.RecordItems);
            if (selectedStreamItems.Count == 0 && selectedRecordItems.Count == 0)
            {
                Error = LocalizedString.GetStringResource("NothingToStreamPleaseCheckYourSelectedStreamSettings");
                return false;
            }
            // The guard sits after the empty-selection test, so that test can still set Error
            // while another start is running.
            if (InStart)
                return false;
            InStart = true;
            string items = string.Empty;
            List<string> createdRecordFiles = new List<string>();

            // Resolves each record preset to a file path in ResolvedRecordPath, which the muxer
            // loop below uses as the muxer file name, and appends each preset name to the
            // notification text.
            foreach (var recordItem in selectedRecordItems)
            {
                string oldRecordFilename = recordItem.FileName; // save the record base name without the index
                // The channel index is appended only while the URL is generated, so one preset
                // used on two channels is resolved with two different names. For a FileName of
                // show on channel 1, GenerateBroadcastUrl sees show_1, and FileName is set back to
                // show straight after.
                recordItem.FileName = recordItem.FileName + "_" + controller.Index.ToString(); // add the index to the record base name
                string filename = recordItem.GenerateBroadcastUrl();
                recordItem.FileName = oldRecordFilename; // restore the original record settings. no index shows in the UI
                // #ERROR# is the failure value of GenerateBroadcastUrl. The loop stops at the
                // first bad preset, and later presets are not resolved, but the cleanup of
                // placeholder files below still runs before the method returns false.
                if (filename == "#ERROR#")
                {
                    recordItem.ResolvedRecordPath = string.Empty;
                    Error = LocalizedString.GetStringResource("RecordFilenameIsInvalid");
                    break;
                }
                if (filename.StartsWith("file://"))
                {
                    filename = filename.Replace("file://", "");
                }
                // create asset file, unless a file of that name is already there
                if (selectedRecordItems.Count > 1)
                {
                    // With more than one record preset, an empty file is created for each new path
                    // so that later GenerateBroadcastUrl calls in this loop run with the earlier
                    // files already on disk. Only files created here go into createdRecordFiles,
                    // so a file that already existed is never deleted below.
                    try
                    {
                        if (!System.IO.File.Exists(filename))
                        {
                            System.IO.File.Create(filename).Close();
                            createdRecordFiles.Add(filename);
                        }
                    }
                    catch
                    {
                        // ignore errors - user will see them when streaming starts
                    }
                }
                Utilities.FrameworkDebugOutput(string.Format("record file: {0}", filename), "STREAM" + controller.Index);
                recordItem.ResolvedRecordPath = filename;
                // Separators build the notification list: with record presets A and B and one
                // stream S the text becomes "A, B, S ". A lone record preset with no streams gets
                // a trailing space instead of a comma.
                items += recordItem.Name;
                if (selectedRecordItems.Count > 1 || selectedStreamItems.Count > 0)
                    items += ", ";
                else
                    items += " ";
            }

            // Deletes only placeholders this method created and that still exist, so those paths
            // are empty again before the muxers start and files that were already there stay.
            if (selectedRecordItems.Count > 1) // only delete if multiple files
            {
                // remove the empty asset files
                foreach (var recordItem in selectedRecordItems)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(recordItem.ResolvedRecordPath) && createdRecordFiles.Contains(recordItem.ResolvedRecordPath) && System.IO.File.Exists(recordItem.ResolvedRecordPath))
                        {
                            System.IO.File.Delete(recordItem.ResolvedRecordPath);
                        }
                    }
                    catch
                    {
                        // ignore errors - user will see them when streaming starts
                    }
                }
            }
            // Error set in the record loop means a file name failed; this return happens before
            // any change to the switcher record.
            if (!string.IsNullOrEmpty(Error))
            {
                InStart = false;
                return false;
            }


            if (selectedStreamItems.Count > 0)
            {
                // Stream presets are checked as a group by the controller. Its own Error text is
                // preferred, and the generic missing-URL message is used only when it has none.
                if (!controller.StreamArgumentsValid())
                {
                    if (!string.IsNullOrEmpty(controller.Error))
                        Error = controller.Error;
                    else
                        Error = LocalizedString.GetStringResource("MissingOrInvalidBroadcastURLorStreamID");
                    InStart = false;
                    return false;
                }

                foreach (var connectionPreset in selectedStreamItems)
                {
                    // Stream names follow the record names. With two or more streams each name
                    // gets a comma, so the list ends in ", " instead of a space.
                    items += connectionPreset.Name;
                    if (selectedStreamItems.Count > 1)
                        items += ", ";
                    else
                        items += " ";
                }
            }

            // The profile size is clamped to the switcher's own resolution and the user is warned.
            // The warning is decided before rounding, so rounding alone never shows it.
            int resx = controller.SelectedProfile.Framesize.FrameWidth;
            int resy = controller.SelectedProfile.Framesize.FrameHeight;
            if (resx > SwitcherProperties.XRes)
                resx = SwitcherProperties.XRes;
            if (resy > SwitcherProperties.YRes)
                resy = SwitcherProperties.YRes;
            if (resx != controller.SelectedProfile.Framesize.FrameWidth ||
                resy != controller.SelectedProfile.Framesize.FrameHeight)
            {
                message = LocalizedString.GetStringResource("StreamingResolutionHasBeenLimitedToSession");
                NotificationSystem.Instance.AddMessage(message, PriorityLevel.Warning);
            }
            // Rounds each dimension up to a multiple of 8 by adding 7 and clearing the low three
            // bits: 1366 becomes 1373 and then 1368, while 1080 stays 1080. The encoder gets these
            // rounded values.
            resx = (resx + 7) & ~7;
            resy = (resy + 7) & ~7;
            // Logs when either clamping or rounding changed the size from the profile.
            if (resx != controller.SelectedProfile.Framesize.FrameWidth ||
                resy != controller.SelectedProfile.Framesize.FrameHeight)
            {
                Utilities.FrameworkDebugOutput(string.Format("adjusted resolution: xres={0} yres={1}", resx, resy), "STREAM" + controller.Index);
            }
            // Copied into fields because the dispatcher action below may replace them with the
            // switcher rate, and the status handlers later report them.
            framerateNumerator = _controller.SelectedProfile.Framerate.Numerator;
            framerateDenominator = _controller.SelectedProfile.Framerate.Denominator;

            // Invoke blocks until the UI thread has run the action, so the timecode reset, the
            // frame rate cap and the first XML message are complete before any muxer is created
            // below.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                _controller.Timecode.FrameCount = 0;
                _controller.Timecode.FrameCountOffset = 0;
                if (SwitcherProperties.PropertiesSet)
                {
                    // The profile rate is replaced only when it is faster than the switcher:
                    // 60000/1001, about 59.94, on a 30 fps switcher becomes the switcher's
                    // numerator and denominator, while 25/1 is kept. Without
                    // SwitcherProperties.PropertiesSet no cap is applied.
                    double srcFps = (double)(framerateNumerator) / (double)framerateDenominator;
                    if (srcFps > SwitcherProperties.Framerate)
                    {
                        framerateNumerator = SwitcherProperties.FramerateNumerator;
                        framerateDenominator = SwitcherProperties.FramerateDenominator;
                    }
                }
                _controller.Timecode.FramerateN = framerateNumerator;
                _controller.Timecode.FramerateD = framerateDenominator;
                // Sends a stream element with the channel id, frame count 0 and the chosen rate to
                // UI|streaming:response, the same message the NumFrames handlers send as frames
                // advance.
                using (var xmlConnection = new Xml(new XElement("stream",
                    new XAttribute("id", _controller.Index),
                    new XAttribute("no_frames", _controller.Timecode.FrameCount),
                    new XAttribute("frame_rate_n", framerateNumerator),
                    new XAttribute("frame_rate_d", framerateDenominator)).ToString()))
                {
                    xmlConnection.Send("UI|" + "streaming:response");
                }
            }));

            // Plural wording is chosen when record and stream presets together number more than
            // one.
            if ((selectedRecordItems.Count + selectedStreamItems.Count) > 1)
                message = LocalizedString.GetStringResource("StartingStreamsWithPresets") + " \"" + items + "\"";
            else
                message = LocalizedString.GetStringResource("StartingStreamWithPreset") + " \"" + items + "\"";

            NotificationSystem.Instance.AddMessage(message);

            // Each ChangeBlock loop reruns its body until ChangedAndSync(block) returns true, so
            // every step inside must give the same result when repeated; that is why the muxer
            // lists and the output's Muxers are cleared before being refilled.
            using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
            {
                try
                {

                    do
                    {
                        // add stream instance if necessary
                        while (_switcherRecord.Outputs.Count <= controller.Index)
                        {
                            // Outputs are appended in index order until controller.Index exists;
                            // for channel 1 and an empty list, outputs 0 and 1 are added, each
                            // with video and audio output 0.
                            RecordOutput output = _switcherRecord.AddDefaultItemToList("Outputs") as RecordOutput;
                            if (output != null)
                            {
                                output.VideoOutputIndex = 0;
                                output.AudioOutputIndex = 0;
                            }
                        }

                        // From here data is the channel's output; all codec settings and muxers
                        // below are written to it.
                        RecordOutput data = _switcherRecord.Outputs[controller.Index];

                        // Only when the is_mds feature setting equals true, compared without case,
                        // are the controller's AGC flag and a level of 0 dB written; otherwise
                        // those audio settings are left untouched.
                        if (string.Compare(Access.Setting("/features/is_mds"), "true", true) == 0)
                        {
                            data.AudioSettings.AGC = controller.IsAGCEnabled;
                            data.AudioSettings.LevelDB = (float)Components.UI.VideoControls.AudioUtilities.RatioToDB(1.0);  // 0dB
                        }
                        data.AudioCodecSettings.NumChannels = controller.SelectedProfile.AudioChannels;
                        // Profile bitrates are multiplied by 1000 for the codec, so an audio
                        // bitrate of 128 becomes 128000.
                        data.AudioCodecSettings.Bitrate = controller.SelectedProfile.AudioBitrate * 1000;
                        data.AudioCodecSettings.SampleRate = controller.SelectedProfile.SampleRate;
                        var profile = "unknown";
                        // Maps the profile to the codec profile and a name for the log. A profile
                        // outside these four cases leaves CodecProfile as it was and logs unknown.
                        switch (controller.SelectedProfile.Profile)
                        {
                            case H264Profile.Baseline:
                                profile = "Baseline";
                                data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_baseline;
                                break;
                            case H264Profile.Main:
                                profile = "Main";
                                data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_main;
                                break;
                            case H264Profile.High:
                                profile = "High";
                                data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_high;
                                break;
                            case H264Profile.HevcMain:
                                profile = "HevcMain";
                                data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_hevc_main;
                                break;
                        }

                        data.VideoCodecSettings.Framerate.N = framerateNumerator;
                        data.VideoCodecSettings.Framerate.D = framerateDenominator;
                        data.VideoCodecSettings.XRes = resx;
                        data.VideoCodecSettings.YRes = resy;
                        // Both dimensions must fit within 720x576: 720x480 gets the switcher
                        // aspect ratio, while 1280x720 gets 0.
                        if (resx <= 720 && resy <= 576) // only do this for SD resolutions - not supported at higher
                            data.VideoCodecSettings.AspectRatio = (float)SwitcherProperties.AspectRatioDouble;
                        else
                            data.VideoCodecSettings.AspectRatio = 0.0F;
                        data.VideoCodecSettings.AverageBitrate = controller.SelectedProfile.VideoBitrate * 1000;
                        // The maximum bitrate is 10 percent above the average: a profile of 4500
                        // gives an average of 4500000 and a maximum of 4950000 after truncation to
                        // int.
                        data.VideoCodecSettings.MaxBitrate = (int)(controller.SelectedProfile.VideoBitrate * 1000 * 1.1);
                        Utilities.FrameworkDebugOutput(string.Format("Start Streaming at {0}x{1}, {2}/{3} fps. VideoBitrate: {4} Profile: {5}", data.VideoCodecSettings.XRes, data.VideoCodecSettings.YRes, data.VideoCodecSettings.Framerate.N, data.VideoCodecSettings.Framerate.D, controller.SelectedProfile.VideoBitrate, profile), "STREAM" + _controller.Index);

                        // Starting each pass from empty lists and an empty Muxers list keeps a
                        // repeated loop body from adding a second muxer per preset.
                        _RecordMuxers.Clear();
                        _StreamMuxers.Clear();
                        data.Clear("Muxers");

                        // Add stream preset muxers based on stream protocols
                        selectedStreamItems.ForEach(delegate (StreamConnectionPreset Item)
                        {
                            // The muxer file name is the full command line from the controller;
                            // StopSingleStream and the CodecError handler regenerate it and
                            // compare strings to find this muxer again.
                            string filename = controller.GenerateStreamCommandLine(Item);

                            Utilities.FrameworkDebugOutput("commandline: " + filename, "STREAM" + controller.Index);
                            RecordOutput.Muxer muxer = data.AddDefaultItemToList("Muxers") as RecordOutput.Muxer;
                            if (muxer != null)
                            {
                                // The pair is stored and the status handler attached, so frame
                                // counts and errors of this muxer reach this instance and can be
                                // traced to Item.
                                _StreamMuxers.Add(new Tuple<Muxer, StreamConnectionPreset>(muxer, Item));

                                muxer.Status.PropertyChanged += H264_Status_PropertyChanged;
                                if (filename.ToLower().StartsWith("srt://"))
                                {
                                    muxer.MuxerSettings.Format = e_container_format.container_format_mpegts;
                                }
                                else
                                {
                                    muxer.MuxerSettings.Format = e_container_format.container_format_flv;
                                }
                                muxer.Filename = filename;
                            }
                        });

                        // Add record preset muxers (file format)
                        selectedRecordItems.ForEach(delegate (StreamConnectionPreset Item)
                        {
                            // Record muxers take the path resolved above, which carries the
                            // channel suffix, and use the asset container.
                            string filename = Item.ResolvedRecordPath;

                            RecordOutput.Muxer muxer = data.AddDefaultItemToList("Muxers") as RecordOutput.Muxer;
                            if (muxer != null)
                            {
                                _RecordMuxers.Add(new Tuple<Muxer, StreamConnectionPreset>(muxer, Item));

                                muxer.Status.PropertyChanged += H264_File_Status_PropertyChanged;
                                muxer.MuxerSettings.Format = e_container_format.container_format_asset;
                                muxer.Filename = filename;
                            }
                        });
                    } while (!_switcherRecord.ChangedAndSync(block));

                }
                catch (Exception e)
                {
                    // Any exception while building the output aborts the start: Error gets the
                    // exception text, InStart is cleared and NumStreams is not changed.
                    Utilities.FrameworkDebugOutput("StartStream: " + e.Message, "STREAM" + controller.Index);
                    Error = e.Message;
                    InStart = false;
                    return false;
                }
            }

            // NumStreams is set to the number of selected presets, and StopSingleStream lowers it
            // by one per stop; this method does not set controller.IsStreaming.
            controller.NumStreams = (selectedRecordItems.Count + selectedStreamItems.Count);
            InStart = false;
            return true;
        }

        /// <summary>
        /// Stops every muxer of the channel. Under the stop lock it disables stream muxers, then
        /// record muxers, waits 250 ms, then removes all muxers from the output and empties both
        /// lists. Afterwards the controller is marked idle and each selected non-record preset of
        /// the main or aux channel is told the stream has ended.
        /// </summary>
        public void StopStreaming(StreamController controller)
        {
            Utilities.FrameworkDebugOutput("StopStreaming (all)", "STREAM" + controller.Index);
            IsEncoding = false;
            HashSet<string> newlyRecordedFiles = new HashSet<string>();
            string message = LocalizedString.GetStringResource("StoppingAllStreams");

            NotificationSystem.Instance.AddMessage(message);
            // The channel's output is read once here and used by every step below.
            var data = _switcherRecord.Outputs[controller.Index];
            // Holding stopLockObject keeps a CodecError handler from searching the muxer lists
            // while they are disabled and cleared.
            lock (stopLockObject)
            {
                try
                {
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                    {
                        do
                        {
                            Utilities.FrameworkDebugOutput("StopStreaming: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);
                        } while (!_switcherRecord.ChangedAndSync(block));
                    }
                }
                catch (Exception e)
                {
                    Utilities.FrameworkDebugOutput("StopStream: error getting muxer count. " + e.Message, "STREAM" + controller.Index);
                }


                // disable the muxers
                using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                {
                    do
                    {
                        // Filename is cleared and the handler detached before the state changes,
                        // so the disable never reaches H264_Status_PropertyChanged and a later
                        // error search cannot match this muxer. Each item has its own try, so one
                        // failure does not skip the rest.
                        _StreamMuxers.ForEach(delegate (Tuple<RecordOutput.Muxer, StreamConnectionPreset> Item)
                        {
                            try
                            {
                                Item.Item1.Filename = string.Empty;
                                Item.Item1.Status.PropertyChanged -= H264_Status_PropertyChanged;
                                Item.Item1.Status.State = e_codec_status.codec_disabled;
                            }
                            catch (Exception e)
                            {
                                Utilities.FrameworkDebugOutput("StopStream: error closing stream muxer item. " + e.Message, "STREAM" + controller.Index);
                            }
                        });
                    } while (!_switcherRecord.ChangedAndSync(block));
                }

                // disable the muxers
                using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                {
                    do
                    {
                        // Record muxers are disabled the same way; the file name is collected
                        // first because Filename is cleared right after.
                        _RecordMuxers.ForEach(delegate (Tuple<RecordOutput.Muxer, StreamConnectionPreset> Item)
                        {
                            try
                            {
                                if (Item != null)
                                {
                                    string filename = Item.Item1.Filename;
                                    newlyRecordedFiles.Add(filename);
                                    Item.Item1.Filename = string.Empty;
                                    Item.Item1.Status.PropertyChanged -= H264_File_Status_PropertyChanged;
                                    Item.Item1.Status.State = e_codec_status.codec_disabled;
                                }
                            }
                            catch (Exception e)
                            {
                                Utilities.FrameworkDebugOutput("StopStream: error closing file muxer item. " + e.Message, "STREAM" + controller.Index);
                            }
                        });
                    } while (!_switcherRecord.ChangedAndSync(block));
                }

                // give the codec time to shut down
                Thread.Sleep(250);

                // remove the muxers
                try
                {
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                    {
                        do
                        {
                            Utilities.FrameworkDebugOutput("StopStreaming: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);

                            // clear the muxer lists
                            Utilities.FrameworkDebugOutput("StopStreaming: delete muxer lists.", "STREAM" + controller.Index);
                            // Both local lists and the output's Muxers are emptied together, so
                            // the next start sees no leftover muxers.
                            _RecordMuxers.Clear();
                            _StreamMuxers.Clear();
                            data.Clear("Muxers");

                            Utilities.FrameworkDebugOutput("StopStreaming: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStreaming: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);

                        } while (!_switcherRecord.ChangedAndSync(block));
                    }
                }
                catch (Exception e)
                {
                    Utilities.FrameworkDebugOutput("StopStream: error getting muxer count. " + e.Message, "STREAM" + controller.Index);
                }
            }
            // NumStreams and IsStreaming are reset after the lock is released, whatever errors
            // were logged above.
            controller.NumStreams = 0;
            controller.IsStreaming = false;

            List<StreamConnectionPreset> selectedStreamPresets = null;
            // Presets are read per channel: index 0 uses the main selection and index 1 the aux
            // selection; for any other index PostStopAPIExec is not called.
            if (controller.Index == 0)
                selectedStreamPresets = controller.GetSelectedMainItems(eItemType.StreamItems);
            if (controller.Index == 1)
                selectedStreamPresets = controller.GetSelectedAuxItems(eItemType.StreamItems);
            if (selectedStreamPresets != null)
            {
                foreach (var preset in selectedStreamPresets)
                {
                    if (preset.Plugin != null && !(preset.Plugin is Components.UI.RemoteStreaming.Plugins.RecordFile))
                    {
                        Utilities.FrameworkDebugOutput("Call PostStopAPIExec for " + preset.Name, "STREAM" + controller.Index);
                        // Record presets are skipped. The flag passed tells the preset whether
                        // _error holds text.
                        preset.PostStopAPIExec(!string.IsNullOrEmpty(_error));
                    }
                }
            }
            foreach (string filename in newlyRecordedFiles)
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    data = _switcherRecord.Outputs[controller.Index];
                }
            }
        }

        /// <summary>
        /// Starts streaming depending on the controller settings & the presets. 
        /// </summary>
        public bool StartSingleStream(StreamConnectionPreset preset, StreamController controller, bool restart = false)
        {
            // Adds one preset's muxer to the channel's output without touching the others. When
            // the channel is idle it also computes resolution and frame rate and writes the
            // output's codec settings; when already streaming, the new muxer joins the settings in
            // place. A restart keeps the timecode running by moving the current frame count into
            // the offset. Returns true and increments NumStreams after the record edit syncs.
            _error = string.Empty;
            string message = string.Empty;
            _controller = controller;
            AbortRestart = false;
            Error = string.Empty;

            // A null preset or plugin returns false with Error empty, before the InStart guard is
            // reached.
            if (preset == null || preset.Plugin == null)
                return false;

            if (InStart)
                return false;
            InStart = true;

            // Record presets resolve their path here with no channel suffix; #ERROR# fails the
            // start and clears ResolvedRecordPath.
            if (preset.Plugin is Components.UI.RemoteStreaming.Plugins.RecordFile)
            {
                // do stuff for record
                string filename = preset.GenerateBroadcastUrl();
                if (filename == "#ERROR#")
                {
                    preset.ResolvedRecordPath = string.Empty;
                    Error = LocalizedString.GetStringResource("RecordFilenameIsInvalid");
                    InStart = false;
                    return false;
                }
                if (filename.StartsWith("file://"))
                {
                    filename = filename.Replace("file://", "");
                }
                Utilities.FrameworkDebugOutput(string.Format("record file: {0}", filename), "STREAM" + controller.Index);
                preset.ResolvedRecordPath = filename;

            }
            else
            {
                // do stuff for stream
                string filename = preset.GenerateBroadcastUrl();

                // A preset ErrorMessage is copied into Error but does not stop the start by
                // itself; the check below decides, and its failure text replaces this one.
                if (!string.IsNullOrEmpty(preset.ErrorMessage))
                    Error = preset.ErrorMessage;

                if (string.IsNullOrEmpty(filename) || filename.StartsWith("http") ||
                    (
                    (!filename.Contains("rtmp://") && !filename.Contains("rtmps://") && !filename.Contains("srt://"))
                    || (!(filename.Contains("localhost") || filename.Contains("srt://")) && string.IsNullOrEmpty(preset.StreamID))
                    ))
                {
                    if (!string.IsNullOrEmpty(controller.Error))
                        Error = controller.Error;
                    else
                        Error = LocalizedString.GetStringResource("MissingOrInvalidBroadcastURLorStreamID");
                    InStart = false;
                    return false;
                }
            }

            int resx = controller.SelectedProfile.Framesize.FrameWidth;
            int resy = controller.SelectedProfile.Framesize.FrameHeight;

            // Resolution and frame rate are recomputed only for an idle channel; otherwise resx
            // and resy stay at the raw profile size, which the codec step below does not use, and
            // the frame rate fields keep the values of the earlier start.
            if (!controller.IsStreaming)
            {
                if (resx > SwitcherProperties.XRes)
                    resx = SwitcherProperties.XRes;
                if (resy > SwitcherProperties.YRes)
                    resy = SwitcherProperties.YRes;

                if (resx != controller.SelectedProfile.Framesize.FrameWidth ||
                resy != controller.SelectedProfile.Framesize.FrameHeight)
                {
                    message = LocalizedString.GetStringResource("StreamingResolutionHasBeenLimitedToSession");
                    NotificationSystem.Instance.AddMessage(message, PriorityLevel.Warning);
                }
                // The same rounding to a multiple of 8 as in StartStreaming: 854 becomes 861 and
                // then 856.
                resx = (resx + 7) & ~7;
                resy = (resy + 7) & ~7;
                if (resx != controller.SelectedProfile.Framesize.FrameWidth ||
                    resy != controller.SelectedProfile.Framesize.FrameHeight)
                {
                    Utilities.FrameworkDebugOutput(string.Format("adjusted resolution: xres={0} yres={1}", resx, resy), "STREAM" + controller.Index);
                }


                framerateNumerator = _controller.SelectedProfile.Framerate.Numerator;
                framerateDenominator = _controller.SelectedProfile.Framerate.Denominator;

                // Here the cap runs on the calling thread, while StartStreaming applies it inside
                // its dispatcher action.
                if (SwitcherProperties.PropertiesSet)
                {
                    double srcFps = (double)(framerateNumerator) / (double)framerateDenominator;
                    if (srcFps > SwitcherProperties.Framerate)
                    {
                        framerateNumerator = SwitcherProperties.FramerateNumerator;
                        framerateDenominator = SwitcherProperties.FramerateDenominator;
                    }
                }
            }

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                // A fresh start zeroes both the count and the offset. A restart moves the count so
                // far into the offset, so with 9000 frames counted and the new muxer reporting 30
                // frames, the NumFrames handler shows 9030.
                if (restart == false)
                {
                    _controller.Timecode.FrameCount = 0;
                    _controller.Timecode.FrameCountOffset = 0;
                }
                else
                {
                    _controller.Timecode.FrameCountOffset = _controller.Timecode.FrameCount;
                    _controller.Timecode.FrameCount = 0;
                }
                _controller.Timecode.FramerateN = framerateNumerator;
                _controller.Timecode.FramerateD = framerateDenominator;
                using (var xmlConnection = new Xml(new XElement("stream",
                    new XAttribute("id", _controller.Index),
                    new XAttribute("no_frames", _controller.Timecode.FrameCount),
                    new XAttribute("frame_rate_n", framerateNumerator),
                    new XAttribute("frame_rate_d", framerateDenominator)).ToString()))
                {
                    xmlConnection.Send("UI|" + "streaming:response");
                }
            }));

            // The notification names only this preset, whatever else is running on the channel.
            message = LocalizedString.GetStringResource("StartingStreamWithPreset") + " \"" + preset.Name + "\"";
            NotificationSystem.Instance.AddMessage(message);

            // The lists and Muxers are not cleared here, because the muxers of other presets
            // already on this output must be kept.
            using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
            {
                do
                {
                    try
                    {
                        // The channel's output is created first if it does not exist yet.
                        while (_switcherRecord.Outputs.Count <= controller.Index)
                        {
                            RecordOutput newOutput = _switcherRecord.AddDefaultItemToList("Outputs") as RecordOutput;
                            if (newOutput != null)
                            {
                                newOutput.VideoOutputIndex = 0;
                                newOutput.AudioOutputIndex = 0;
                            }
                        }
                        var data = _switcherRecord.Outputs[controller.Index];
                        // Codec settings are written only when the channel is idle, so adding a
                        // preset to a running channel leaves resolution, rate and bitrates as they
                        // are; the values are derived as in StartStreaming.
                        if (_controller.IsStreaming == false)
                        {
                            // add stream instance if necessary
                            while (_switcherRecord.Outputs.Count <= controller.Index)
                            {
                                RecordOutput output = _switcherRecord.AddDefaultItemToList("Outputs") as RecordOutput;
                                if (output != null)
                                {
                                    output.VideoOutputIndex = 0;
                                    output.AudioOutputIndex = 0;
                                }
                            }
                            data.AudioCodecSettings.NumChannels = controller.SelectedProfile.AudioChannels;
                            data.AudioCodecSettings.Bitrate = controller.SelectedProfile.AudioBitrate * 1000;
                            data.AudioCodecSettings.SampleRate = controller.SelectedProfile.SampleRate;
                            var profile = "unknown";
                            switch (controller.SelectedProfile.Profile)
                            {
                                case H264Profile.Baseline:
                                    profile = "Baseline";
                                    data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_baseline;
                                    break;
                                case H264Profile.Main:
                                    profile = "Main";
                                    data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_main;
                                    break;
                                case H264Profile.High:
                                    profile = "High";
                                    data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_high;
                                    break;
                                case H264Profile.HevcMain:
                                    profile = "HevcMain";
                                    data.VideoCodecSettings.CodecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_hevc_main;
                                    break;
                            }

                            data.VideoCodecSettings.Framerate.N = framerateNumerator;
                            data.VideoCodecSettings.Framerate.D = framerateDenominator;
                            data.VideoCodecSettings.XRes = resx;
                            data.VideoCodecSettings.YRes = resy;
                            if (resx <= 720 && resy <= 576)
                                data.VideoCodecSettings.AspectRatio = (float)SwitcherProperties.AspectRatioDouble;
                            else
                                data.VideoCodecSettings.AspectRatio = 0.0F;
                            data.VideoCodecSettings.AverageBitrate = controller.SelectedProfile.VideoBitrate * 1000;
                            data.VideoCodecSettings.MaxBitrate = (int)(controller.SelectedProfile.VideoBitrate * 1000 * 1.1);
                            Utilities.FrameworkDebugOutput(string.Format("Start Streaming at {0}x{1}, {2}/{3} fps. VideoBitrate: {4} Profile: {5}", data.VideoCodecSettings.XRes, data.VideoCodecSettings.YRes, data.VideoCodecSettings.Framerate.N, data.VideoCodecSettings.Framerate.D, controller.SelectedProfile.VideoBitrate, profile), "STREAM" + _controller.Index);
                        }

                        // The new muxer is appended to the output and to the matching local list,
                        // with the handler for its kind attached: the file handler for records,
                        // the stream handler otherwise.
                        if (preset.Plugin is Components.UI.RemoteStreaming.Plugins.RecordFile)
                        {
                            // do stuff for record
                            string filename = preset.ResolvedRecordPath;

                            RecordOutput.Muxer muxer = data.AddDefaultItemToList("Muxers") as RecordOutput.Muxer;
                            if (muxer != null)
                            {
                                _RecordMuxers.Add(new Tuple<Muxer, StreamConnectionPreset>(muxer, preset));

                                muxer.Status.PropertyChanged += H264_File_Status_PropertyChanged;
                                muxer.MuxerSettings.Format = e_container_format.container_format_asset;
                                muxer.Filename = filename;
                            }
                        }
                        else
                        {
                            // do stuff for stream
                            string filename = controller.GenerateStreamCommandLine(preset);

                            Utilities.FrameworkDebugOutput("commandline: " + filename, "STREAM" + controller.Index);
                            RecordOutput.Muxer muxer = data.AddDefaultItemToList("Muxers") as RecordOutput.Muxer;
                            if (muxer != null)
                            {
                                _StreamMuxers.Add(new Tuple<Muxer, StreamConnectionPreset>(muxer, preset));
                                muxer.Status.PropertyChanged += H264_Status_PropertyChanged;
                                if (filename.ToLower().StartsWith("srt://"))
                                {
                                    muxer.MuxerSettings.Format = e_container_format.container_format_mpegts;
                                }
                                else
                                {
                                    muxer.MuxerSettings.Format = e_container_format.container_format_flv;
                                }
                                muxer.Filename = filename;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // On an exception the start fails with the exception text, and NumStreams
                        // and IsStreaming stay as they were.
                        Utilities.FrameworkDebugOutput("StartSingleStream: " + e.Message, "STREAM" + controller.Index);
                        Error = e.Message;
                        InStart = false;
                        return false;
                    }

                } while (!_switcherRecord.ChangedAndSync(block));
            }

            // NumStreams rises by one per started preset, and IsStreaming is set true, which also
            // makes later single starts skip the codec settings.
            controller.NumStreams++;
            controller.IsStreaming = true;
            InStart = false;
            return true;
        }

        /// <summary>
        /// Stops a single stream and restarts it if requested. 
        /// </summary>
        public bool StopSingleStream(StreamConnectionPreset preset, StreamController controller, bool restart = true)
        {
            // Removes one preset's muxer from the channel's output and may restart it. It searches
            // stream muxers by regenerated command line, then record muxers by ResolvedRecordPath,
            // disabling and removing the first match. It then shifts the timecode if other streams
            // continue, calls PostStopAPIExec for stream presets, and decides on restart. Returns
            // true only when a restart was attempted and StartSingleStream succeeded.
            Utilities.FrameworkDebugOutput("StopStreaming - restart = " + restart.ToString(), "STREAM" + controller.Index);
            IsEncoding = false;
            HashSet<string> newlyRecordedFiles = new HashSet<string>();

            string message = LocalizedString.GetStringResource("StoppingStream") + " \"" + preset.Name + "\"";
            NotificationSystem.Instance.AddMessage(message);
            // The channel's output is read once and used both inside the lock and for the frame
            // count comparison after it.
            var data = _switcherRecord.Outputs[controller.Index];
            // Frame count of the muxer being stopped, read after it is disabled; it stays 0 when
            // no muxer matched.
            long framecount = 0;
            lock (stopLockObject)
            {
                try
                {
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                    {
                        do
                        {
                            Utilities.FrameworkDebugOutput("StopStream: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStream: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                            Utilities.FrameworkDebugOutput("StopStream: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);
                        } while (!_switcherRecord.ChangedAndSync(block));
                    }
                }
                catch (Exception e)
                {
                    Utilities.FrameworkDebugOutput("StopStream: error getting muxer count. " + e.Message, "STREAM" + controller.Index);
                }

                // find the preset's muxer item index & remove it
                string filename2 = controller.GenerateStreamCommandLine(preset);
                // Index of the matching entry in _StreamMuxers, or -1. The match compares each
                // Filename with the command line generated now, so when the line generated now
                // differs from the one used at start, no stream muxer matches and the record
                // search runs instead.
                int itemIndex = -1;
                try
                {
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                    {
                        do
                        {
                            // Disabling clears Filename and detaches the handler before setting
                            // the state, as in StopStreaming, so neither the state change nor a
                            // later error of this muxer is handled here.
                            foreach (var muxer in _StreamMuxers)
                            {
                                if (muxer != null)
                                {
                                    if (muxer.Item1.Filename == filename2)
                                    {
                                        muxer.Item1.Filename = string.Empty;
                                        muxer.Item1.Status.PropertyChanged -= H264_Status_PropertyChanged;
                                        muxer.Item1.Status.State = e_codec_status.codec_disabled;
                                        framecount = muxer.Item1.Status.NumFrames;
                                        itemIndex = _StreamMuxers.IndexOf(muxer);
                                        break;
                                    }
                                }
                            }
                        } while (!_switcherRecord.ChangedAndSync(block));
                    }
                }
                catch (Exception e)
                {
                    Utilities.FrameworkDebugOutput("StopStream: error finding stream preset. " + e.Message, "STREAM" + controller.Index);
                }

                Utilities.FrameworkDebugOutput("StopStream: itemIndex (stream) " + itemIndex, "STREAM" + controller.Index);
                try
                {
                    // The output entry is removed by reference to the muxer at itemIndex, and only
                    // then the list entry, because the output search reads that list entry.
                    if (itemIndex >= 0)
                    {
                        using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                        {
                            do
                            {
                                // delete the corresponding muxer in the GPUSwitcher output
                                int j = 0;
                                // Removes the output muxer that is the one disabled above. If none
                                // match, j ends equal to Muxers.Count and nothing is removed.
                                for (j = 0; j < data.Muxers.Count; ++j)
                                {
                                    if (ReferenceEquals(data.Muxers[j], _StreamMuxers[itemIndex].Item1))
                                    {
                                        data.RemoveFromList(j, "Muxers");
                                        break;
                                    }
                                }
                                Utilities.FrameworkDebugOutput("StopStream: delete output muxer " + j.ToString(), "STREAM" + controller.Index);

                            } while (!_switcherRecord.ChangedAndSync(block));
                        }

                        // delete the corresponding muxer in the local list
                        if (itemIndex <= _StreamMuxers.Count - 1)
                        {
                            Utilities.FrameworkDebugOutput("StopStream: delete stream muxer " + itemIndex.ToString(), "STREAM" + controller.Index);
                            // Removing the tuple drops the pairing, so later error searches and
                            // StopStreaming no longer see this muxer.
                            _StreamMuxers.RemoveAt(itemIndex);
                        }


                        Utilities.FrameworkDebugOutput("StopStream: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                        Utilities.FrameworkDebugOutput("StopStream: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                        Utilities.FrameworkDebugOutput("StopStream: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);
                    }
                }
                catch (Exception e)
                {
                    Utilities.FrameworkDebugOutput("StopStream: error removing stream muxer. " + e.Message, "STREAM" + controller.Index);
                }

                // Record muxers are searched only when no stream muxer matched; itemIndex is reset
                // inside the loop so each repeated pass starts from -1.
                if (itemIndex == -1)
                {
                    // find the preset's muxer item index & remove it
                    try
                    {
                        using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                        {
                            do
                            {
                                itemIndex = -1;
                                foreach (var muxer in _RecordMuxers)
                                {
                                    if (muxer != null)
                                    {
                                        // A record preset is recognized by its ResolvedRecordPath,
                                        // which the start methods stored in the muxer Filename.
                                        if (muxer.Item1.Filename == preset.ResolvedRecordPath)
                                        {
                                            string filename = muxer.Item1.Filename;
                                            newlyRecordedFiles.Add(filename);
                                            muxer.Item1.Filename = string.Empty;
                                            muxer.Item1.Status.PropertyChanged -= H264_File_Status_PropertyChanged;
                                            muxer.Item1.Status.State = e_codec_status.codec_disabled;
                                            framecount = muxer.Item1.Status.NumFrames;
                                            itemIndex = _RecordMuxers.IndexOf(muxer);
                                            break;
                                        }
                                    }
                                }
                            } while (!_switcherRecord.ChangedAndSync(block));
                        }
                    }
                    catch (Exception e)
                    {
                        Utilities.FrameworkDebugOutput("StopStream: error finding file preset. " + e.Message, "STREAM" + controller.Index);
                    }

                    Utilities.FrameworkDebugOutput("StopStream: itemIndex (file) " + itemIndex, "STREAM" + controller.Index);
                    try
                    {
                        if (itemIndex >= 0)
                        {
                            using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(_switcherRecord))
                            {
                                do
                                {
                                    // delete the corresponding muxer in the GPUSwitcher output 
                                    int j = 0;
                                    // The same removal as for stream muxers. Only the muxer
                                    // disabled above is removed.
                                    for (j = 0; j < data.Muxers.Count; ++j)
                                    {
                                        if (ReferenceEquals(data.Muxers[j], _RecordMuxers[itemIndex].Item1))
                                        {
                                            data.RemoveFromList(j, "Muxers");
                                            break;
                                        }
                                    }
                                    Utilities.FrameworkDebugOutput("StopStream: delete output muxer " + j.ToString(), "STREAM" + controller.Index);
                                } while (!_switcherRecord.ChangedAndSync(block));
                            }

                            // delete the corresponding muxer in the local list
                            if (itemIndex <= _RecordMuxers.Count - 1)
                            {
                                Utilities.FrameworkDebugOutput("StopStream: delete record muxer " + itemIndex.ToString(), "STREAM" + controller.Index);
                                _RecordMuxers.RemoveAt(itemIndex);
                            }
                        }

                        Utilities.FrameworkDebugOutput("StopStream: stream muxer count " + _StreamMuxers.Count, "STREAM" + controller.Index);
                        Utilities.FrameworkDebugOutput("StopStream: record muxer count " + _RecordMuxers.Count, "STREAM" + controller.Index);
                        Utilities.FrameworkDebugOutput("StopStream: output muxer count " + data.Muxers.Count, "STREAM" + controller.Index);
                    }
                    catch (Exception e)
                    {
                        Utilities.FrameworkDebugOutput("StopStream: error removing file muxer. " + e.Message, "STREAM" + controller.Index);
                    }
                }
                // NumStreams drops by one even when no muxer was found and is held at 0 or more;
                // reaching 0 marks the channel idle.
                controller.NumStreams--;
                if (controller.NumStreams <= 0)
                {
                    controller.NumStreams = 0;
                    controller.IsStreaming = false;
                }
            }
            // When other streams keep running, the timecode is rebased onto them. If the stopped
            // muxer had 9000 frames and the largest remaining one has 3000, then after a 250 ms
            // wait the offset becomes FrameCount minus 3000 and FrameCount 0; a later NumFrames
            // event of 3010 then shows that offset plus 3010, continuing from the count before the
            // stop.
            if (controller.NumStreams > 0)
            {
                long stoppedFrameCount = 0;
                foreach (var muxer in data.Muxers)
                {
                    if (muxer.Status.NumFrames > stoppedFrameCount)
                        stoppedFrameCount = muxer.Status.NumFrames;
                }
                if (stoppedFrameCount < framecount)
                {
                    // there are still streams running and the framecount has changed - adjust the timecode
                    Thread.Sleep(250);  // allow some time for the stream
                    _controller.Timecode.FrameCountOffset = _controller.Timecode.FrameCount - stoppedFrameCount;
                    _controller.Timecode.FrameCount = 0;
                }
            }

            Utilities.FrameworkDebugOutput("StopStream - restart check time: " + controller.Timecode.CurrentTime, "STREAM" + controller.Index);
            // Stream time is read after any rebasing above and decides below whether the stream
            // ran long enough to restart.
            double streamTime = controller.Timecode.CurrentTime;

            // Only stream presets get PostStopAPIExec, told whether _error holds text; record
            // presets are skipped.
            if (preset.Plugin != null && !(preset.Plugin is Components.UI.RemoteStreaming.Plugins.RecordFile))
            {
                Utilities.FrameworkDebugOutput("Call PostStopAPIExec for " + preset.Name, "STREAM" + controller.Index);
                preset.PostStopAPIExec(!string.IsNullOrEmpty(_error));
            }
            foreach (string filename in newlyRecordedFiles)
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    data = _switcherRecord.Outputs[controller.Index];
                }
            }

            bool restartOK = false;

            int minTime = MIN_STREAM_TIME_FOR_RESTART;
            string uri = _controller.GenerateStreamCommandLine(preset);
            if (uri.ToLower().Contains("srt://") || preset.Plugin is Plugins.SRTPlugin)
            {
                minTime = MIN_SRT_STREAM_TIME_FOR_RESTART;
            }

            // A restart needs AbortRestart false, restart true and a stream time strictly above
            // the limit; a stream that stopped before passing 30, or 5 for SRT, goes to the else
            // branch instead.
            if (AbortRestart == false && restart && streamTime > minTime)
            {
                InRestart = true;
                // IsStreaming is set true for the wait so the channel still shows as streaming; it
                // also makes StartSingleStream keep the output's codec settings and the earlier
                // frame rate.
                controller.IsStreaming = true;
                // The SRT test runs last, so it wins over the record-file delay when both apply.
                int waitTime = RESTART_WAIT_TIME;
                if (preset.Plugin != null && preset.Plugin is Components.UI.RemoteStreaming.Plugins.RecordFile)
                    waitTime = FILE_RESTART_WAIT_TIME;
                if (uri.ToLower().Contains("srt://") || preset.Plugin is Components.UI.RemoteStreaming.Plugins.SRTPlugin)
                    waitTime = SRT_RESTART_WAIT_TIME;
                // Sleeps in 500 ms steps so an abort is noticed within half a second; a 2000 ms
                // delay gives four sleeps.
                while (AbortRestart == false && waitTime > 0)
                {
                    Thread.Sleep(500);  // wait before retrying
                    waitTime -= 500;
                }
                if (AbortRestart == false)
                {
                    // StartSingleStream is called with restart true to keep the timecode running;
                    // its result sets both IsStreaming and the return value, so a failed restart
                    // leaves the channel marked as not streaming.
                    controller.IsStreaming = restartOK = StartSingleStream(preset, controller, true);
                }
                InRestart = false;
            }
            else
            {
                // if we're not restarting, see if there is anything going
                // we don't want to show "streaming" if we're not
                bool isStreaming = false;
                // Muxers in codec_starting or codec_running count as still going here.
                foreach (var muxer in _StreamMuxers)
                {
                    if (muxer.Item1.Status.State == e_codec_status.codec_starting ||
                        muxer.Item1.Status.State == e_codec_status.codec_running)
                    {
                        isStreaming = true;
                        break;
                    }
                }
                foreach (var muxer in _RecordMuxers)
                {
                    if (muxer.Item1.Status.State == e_codec_status.codec_starting ||
                        muxer.Item1.Status.State == e_codec_status.codec_running)
                    {
                        isStreaming = true;
                        break;
                    }
                }
                // Without a restart, IsStreaming is true only if some muxer still in either list
                // is starting or running.
                controller.IsStreaming = isStreaming;
                restartOK = false;
                // Any text in _error is shown to the user as an error notification.
                if (!string.IsNullOrEmpty(_error))
                {
                    NotificationSystem.Instance.AddMessage(_error, PriorityLevel.Error);
                }
            }
            return restartOK;
        }

        /// <summary>
        /// Callback called when the muxer process our frames. 
        /// </summary>
        void H264_Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles status changes of stream muxers: NumFrames advances the channel timecode on
            // the UI thread, State is logged, CodecError finds the failed preset and stops it on a
            // worker thread, and CodecMessage becomes a notification. Events for other property
            // names, or from a sender that is not a StatusType, are ignored.
            Muxer.StatusType obj = sender as Muxer.StatusType;
            if (obj != null)
            {
                if (e.PropertyName == "NumFrames")
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // FrameCount only moves forward: a zero count is ignored, and so is any
                        // offset plus count not above the current value. With offset 0 and two
                        // muxers at 500 and 480, the event for 480 changes nothing, so the
                        // timecode follows the most advanced muxer.
                        if (obj.NumFrames != 0 &&
                            (_controller.Timecode.FrameCountOffset + obj.NumFrames) > _controller.Timecode.FrameCount)
                        {
                            _controller.Timecode.FrameCount = _controller.Timecode.FrameCountOffset + obj.NumFrames;
                            using (var xmlConnection = new Xml(new XElement("stream",
                                new XAttribute("id", _controller.Index),
                                new XAttribute("no_frames", _controller.Timecode.FrameCount),
                                new XAttribute("frame_rate_n", framerateNumerator),
                                new XAttribute("frame_rate_d", framerateDenominator)).ToString()))
                            {
                                xmlConnection.Send("UI|" + "streaming:response");
                            }
                        }
                    }));
                    return;
                }

                if (e.PropertyName == "State")
                {
                    Utilities.FrameworkDebugOutput(string.Format("state: {0}", obj.State), "STREAM" + _controller.Index);
                    return;
                }

                // The error is logged before the preset search, so it appears in the log even when
                // no preset matches.
                if (e.PropertyName == "CodecError")
                {
                    Utilities.FrameworkDebugOutput(string.Format("stream error: {0}", obj.CodecError), "STREAM" + _controller.Index);

                    // The lock keeps this search from running while a stop method is editing the
                    // lists.
                    lock (stopLockObject)
                    {
                        StreamConnectionPreset preset = null;

                        // The preset comes from the first running stream muxer whose Filename
                        // equals its preset's current command line; a muxer already disabled by a
                        // stop has an empty Filename and never matches.
                        foreach (var muxer in _StreamMuxers)
                        {
                            // we need to check the filename because of when we replace the clip.
                            if (muxer.Item1.Status.State == e_codec_status.codec_running)
                            {
                                // find the preset that specifed this item
                                var resolved = _controller.GenerateStreamCommandLine(muxer.Item2);
                                if (muxer.Item1.Filename == resolved)
                                {
                                    preset = muxer.Item2;
                                    Utilities.FrameworkDebugOutput(string.Format("found stream preset {0}", preset.Name), "STREAM" + _controller.Index);
                                    break;
                                }
                            }
                        }

                        if (preset != null)
                        {
                            // show user the error
                            string message = string.Empty;
                            string streamingchannel = LocalizedString.GetStringResource("StreamingChannel");
                            string codecerror = obj.CodecError;
                            // An empty error or one starting with [ is shown as raw text after
                            // "Codec error - "; any other value is used as a resource key and its
                            // localized text shown. Channels are numbered from 1 for the user.
                            if (!string.IsNullOrEmpty(obj.CodecError) && !obj.CodecError.StartsWith("["))
                            {
                                codecerror = LocalizedString.GetStringResource(obj.CodecError);
                                message = string.Format("{0} {1}: {2}", streamingchannel, _controller.Index + 1, codecerror);
                            }
                            else
                            {
                                message = string.Format("{0} {1}: Codec error - {2}", streamingchannel, _controller.Index + 1, codecerror);
                            }
                            NotificationSystem.Instance.AddMessage(message, PriorityLevel.Error);

                            // Stream errors are eligible for restart only while the preset is
                            // still selected for this channel: the main selection for index 0, the
                            // aux selection for index 1.
                            bool bRetry = true;
                            if (_controller.Index == 0)
                                bRetry &= preset.IsSelectedForMain;
                            if (_controller.Index == 1)
                                bRetry &= preset.IsSelectedForAux;

                            // StopSingleStream can sleep for up to 30 seconds before restarting,
                            // so it runs on its own thread instead of the thread that raised the
                            // event; that thread waits for this handler to leave the lock.
                            Thread t = new Thread(new ThreadStart(delegate
                            {
                                // stop just the one stream - this will restart it
                                bool restarted = StopSingleStream(preset, _controller, bRetry);
                                // if it can't be restarted, don't let it auto restart
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                {
                                    int numStreams = 0;
                                    // Sums NumStreams over every controller in
                                    // StreamingConfiguration, so streams on any channel count.
                                    foreach (var controller in StreamingConfiguration.StreamControllerCollection)
                                        numStreams += controller.NumStreams;
                                    // When no restart happened and some stream still runs on any
                                    // channel, the preset is deselected so it is not started
                                    // again; with nothing running anywhere the selection is left
                                    // as it is.
                                    if (!restarted && numStreams > 0)
                                    {
                                        // DisableSelectionChangedEvent is set around the change so
                                        // deselecting does not trigger the usual selection
                                        // handling, and cleared straight after.
                                        preset.DisableSelectionChangedEvent = true;
                                        if (_controller.Index == 0)
                                            preset.IsSelectedForMain = false;
                                        if (_controller.Index == 1)
                                            preset.IsSelectedForAux = false;
                                        preset.DisableSelectionChangedEvent = false;
                                    }

                                }));
                            }));
                            // A background thread does not keep the process alive on exit; the
                            // name identifies it in debugging output.
                            t.IsBackground = true;
                            t.Name = "GPUStreamer:StopStreaming";
                            t.SetApartmentState(ApartmentState.STA);
                            t.Start();
                        }
                        else
                        {
                            Utilities.FrameworkDebugOutput("preset not found. can't stop it.", "STREAM" + _controller.Index);
                        }
                    }
                }
                else if (e.PropertyName == "CodecMessage")
                {
                    // Codec messages are used as resource keys and shown as plain notifications;
                    // no stop or retry follows.
                    string message = LocalizedString.GetStringResource(obj.CodecMessage);

                    NotificationSystem.Instance.AddMessage(message);
                }
            }
        }

        /// <summary>
        /// Handles status changes of record muxers like H264_Status_PropertyChanged, with two
        /// differences: the failed preset is found by ResolvedRecordPath, and a retry is allowed
        /// only for an insufficient-bandwidth error. CodecMessage events are not handled here.
        /// </summary>
        void H264_File_Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Muxer.StatusType obj = sender as Muxer.StatusType;
            if (obj != null)
            {
                if (e.PropertyName == "NumFrames")
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // The same forward-only rule as the stream handler, so stream and record
                        // muxers of one channel advance one shared timecode.
                        if (obj.NumFrames != 0 &&
                            (_controller.Timecode.FrameCountOffset + obj.NumFrames) > _controller.Timecode.FrameCount)
                        {
                            _controller.Timecode.FrameCount = _controller.Timecode.FrameCountOffset + obj.NumFrames;
                            using (var xmlConnection = new Xml(new XElement("stream",
                                new XAttribute("id", _controller.Index),
                                new XAttribute("no_frames", _controller.Timecode.FrameCount),
                                new XAttribute("frame_rate_n", framerateNumerator),
                                new XAttribute("frame_rate_d", framerateDenominator)).ToString()))
                            {
                                xmlConnection.Send("UI|" + "streaming:response");
                            }
                        }
                    }));
                    return;
                }

                if (e.PropertyName == "State")
                {
                    Utilities.FrameworkDebugOutput(string.Format("state: {0}", obj.State), "STREAM" + _controller.Index);
                    return;
                }

                if (e.PropertyName == "CodecError")
                {
                    Utilities.FrameworkDebugOutput(string.Format("record error: {0}", obj.CodecError), "STREAM" + _controller.Index);
                    // The lock keeps this search from running while a stop method is editing the
                    // record list.
                    lock (stopLockObject)
                    {
                        StreamConnectionPreset preset = null;

                        // Only running record muxers whose Filename still equals their preset's
                        // ResolvedRecordPath can match; a muxer disabled by a stop has an empty
                        // Filename.
                        foreach (var muxer in _RecordMuxers)
                        {
                            if (muxer.Item1.Status.State == e_codec_status.codec_running)
                            {
                                // find the preset that specifed this item
                                var resolved = muxer.Item2.ResolvedRecordPath;
                                if (muxer.Item1.Filename == resolved)
                                {
                                    preset = muxer.Item2;
                                    Utilities.FrameworkDebugOutput(string.Format("found record preset {0}", preset.Name), "STREAM" + _controller.Index);
                                    break;
                                }
                            }
                        }

                        if (preset != null)
                        {
                            // Record errors are retried only when the text contains Insufficient
                            // bandwidth for stream; any other record error stops the recording
                            // without restart.
                            bool bRetry = obj.CodecError.Contains("Insufficient bandwidth for stream");

                            // show user the error
                            string streamingchannel = LocalizedString.GetStringResource("StreamingChannel");
                            string message = String.Empty;
                            string codecerror = String.Empty;
                            if (!String.IsNullOrEmpty(obj.CodecError) && !obj.CodecError.StartsWith("["))
                            {
                                codecerror = LocalizedString.GetStringResource(obj.CodecError);
                                message = string.Format("{0} {1}: {2}", streamingchannel, _controller.Index + 1, codecerror);
                            }
                            else
                            {
                                message = string.Format("{0} {1}: Codec error - {2}", streamingchannel, _controller.Index + 1, obj.CodecError);
                                // For that bandwidth error in raw form the user sees Drive may be
                                // slow in place of the codec text.
                                if (bRetry)
                                {
                                    message = string.Format("{0} {1}: Codec error - {2}", streamingchannel, _controller.Index + 1, "Drive may be slow");
                                }
                            }
                            NotificationSystem.Instance.AddMessage(message, PriorityLevel.Error);

                            // The retry also needs the preset to be still selected for this
                            // channel.
                            if (_controller.Index == 0)
                                bRetry &= preset.IsSelectedForMain;
                            if (_controller.Index == 1)
                                bRetry &= preset.IsSelectedForAux;

                            // Stopped on a worker thread for the same reason as in the stream
                            // handler; with bRetry false StopSingleStream does not restart, and
                            // the preset is deselected if streams remain on any channel.
                            Thread t = new Thread(new ThreadStart(delegate
                            {
                                // stop just the one stream - this will restart it
                                bool restarted = StopSingleStream(preset, _controller, bRetry);
                                // if it can't be restarted, don't let it auto restart
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                {
                                    int numStreams = 0;
                                    foreach (var controller in StreamingConfiguration.StreamControllerCollection)
                                        numStreams += controller.NumStreams;
                                    if (!restarted && numStreams > 0)
                                    {
                                        preset.DisableSelectionChangedEvent = true;
                                        if (_controller.Index == 0)
                                            preset.IsSelectedForMain = false;
                                        if (_controller.Index == 1)
                                            preset.IsSelectedForAux = false;
                                        preset.DisableSelectionChangedEvent = false;
                                    }

                                }));
                            }));
                            t.IsBackground = true;
                            t.Name = "GPUStreamer:StopStreaming";
                            t.SetApartmentState(ApartmentState.STA);
                            t.Start();
                        }
                        else
                        {
                            Utilities.FrameworkDebugOutput("preset not found. can't stop it.", "STREAM" + _controller.Index);
                        }
                    }
                }
            }
        }
    }

}
