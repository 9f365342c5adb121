/*
 * Launches and supervises an external RTMP encoder process for one stream controller, and checks
 * record-file targets before anything starts. StartStreaming validates the selected presets and
 * record paths, clamps and rounds the output size, sends the timecode and frame rate as an XML
 * message on the UI dispatcher, and then, only when stream targets exist, builds a command line
 * and hands it to LauchFFMPEG. While the encoder runs, its stderr lines are matched against
 * ErrorList; the first match is stored in _error and stops streaming on a background thread, and a
 * process exit with no error also stops it. StopStreaming asks the process to quit, kills it after
 * a timeout, runs each stream preset's post-stop hook and posts any stored error. _process,
 * IsEncoding and _error are shared between the caller, the process event threads and that stop
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Communication3.CLR;
using FrameWork.Win32Utilities;
using Framework.UI.Localization;
using System.Windows;
using System.Windows.Threading;


namespace Components.UI.RemoteStreaming
{
	/// <summary>
	/// Holds at most one encoder process at a time in _process, replaced on each launch and cleared
	/// by StopStreaming.
	/// </summary>
	public class SimulationStreamer
	{
		
		private const int SWITCHER_RECORD_START_TIMEOUT = 7000;
		
		/// <summary>
		/// Milliseconds StopStreaming waits for a graceful exit before killing the process.
		/// </summary>
		private const int FFMPEG_EXIT_TIMEOUT = 5000;
		
		private const int MIN_STREAM_TIME_FOR_RESTART = 30;

		
		private const int ERROR_MSG_TIMEOUT = 5000;

		
		private const int RESTART_WAIT_TIME = 5000;

		private StreamController _controller;

		private Process _process;

		private string applicationPath;

		/// <summary>
		/// OffsetTime of the controller's timecode captured right after launch; subtracted from the
		/// time of the first progress line.
		/// </summary>
		private double ffmpeg_start_time;

		/// <summary>
		/// Seconds between launch and the first progress line; 0.0 means no progress line has been
		/// seen since the last launch.
		/// </summary>
		private double stream_connected_offset;

		/// <summary>
		/// Frame rate as numerator/denominator, taken from the selected profile and possibly
		/// lowered to the configured maximum before being sent out.
		/// </summary>
		private int framerateNumerator;

		private int framerateDenominator;

		
		/// <summary>
		/// Reason the last StartStreaming call failed, for the caller; errors found later in the
		/// encoder output go to _error instead.
		/// </summary>
		public string Error
		{
			get;
			set;
		}

		
		
		
		
		/// <summary>
		/// True from a successful process start until StopStreaming runs; StartStreaming returns it
		/// as its result.
		/// </summary>
		public bool IsEncoding
		{
			get;
			set;
		}

		private string _error = string.Empty;

		
		public SimulationStreamer()
		{
			// ffmpeg location
			string fileName = "ffmpegrtmp.x64.exe";
			string destinationPath = "C:\\";
			DirectoryInfo parent = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			if (parent != null)
			{
				destinationPath = parent.FullName;
			}
			// The executable name is appended straight to the directory string, then the
			// sub-folders below are tried in turn until one holds the file.
			applicationPath = destinationPath + fileName;
			if (!File.Exists(applicationPath))
			{
				applicationPath = destinationPath + "bin64\\utilities\\" + fileName;
			}
			if (!File.Exists(applicationPath))
			{
				applicationPath = destinationPath + "utilities\\" + fileName;
			}
			if (!File.Exists(applicationPath))
			{
				// The last candidate is kept even if it does not exist; StartStreaming checks
				// existence before launching.
				applicationPath = destinationPath + "..\\..\\Common\\Bin\\Debug\\Utilities\\" + fileName;
			}
			IsEncoding = false;
			_process = null;
		}

		
		public bool StartStreaming(StreamController controller, bool restart = false)
		{
			_error = string.Empty;
			Error = string.Empty;
			_controller = controller;
			List<StreamConnectionPreset> selectedStreamItems = controller.GetSelectedItems(eItemType.StreamItems);
			List<StreamConnectionPreset> selectedRecordItems = controller.GetSelectedItems(eItemType.RecordItems);
			// With neither stream nor record targets selected, nothing is started and the caller
			// gets a localized reason.
			if (selectedStreamItems.Count == 0 && selectedRecordItems.Count == 0)
			{
				Error = LocalizedString.GetStringResource("NothingToStreamPleaseCheckYourSelectedStreamSettings");
				return false;
			}
			List<string> createdRecordFiles = new List<string>();
			foreach (StreamConnectionPreset streamConnectionPreset in selectedRecordItems)
			{
				string recordPath = streamConnectionPreset.GenerateBroadcastUrl();
				// The "#ERROR#" result marks a record name that could not be resolved; the loop
				// stops, but the clean-up below still runs for earlier presets before the return
				// at the Error check.
				if (recordPath == "#ERROR#")
				{
					streamConnectionPreset.ResolvedRecordPath = string.Empty;
					Error = LocalizedString.GetStringResource("RecordFilenameIsInvalid");
					break;
				}
				if (recordPath.StartsWith("file://"))
				{
					// Dropping the scheme leaves a plain path the File calls accept.
					recordPath = recordPath.Replace("file://", "");
				}
				// With several record targets, each file that does not exist yet is created and then deleted below. This
				// checks that every resolved path can be written before anything starts, and
				// leaves no empty files behind. Failures are ignored on purpose.
				if (selectedRecordItems.Count > 1)
				{
					try
					{
						if (!File.Exists(recordPath))
						{
							File.Create(recordPath).Close();
							createdRecordFiles.Add(recordPath);
						}
					}
					catch
					{
					}
				}
				Utilities.FrameworkDebugOutput($"record file: {recordPath}", "STREAM" + controller.Index);
				streamConnectionPreset.ResolvedRecordPath = recordPath;
			}
			if (selectedRecordItems.Count > 1)
			{
				foreach (StreamConnectionPreset item in selectedRecordItems)
				{
					try
					{
						// Only files this call created are removed, so a recording that already
						// existed at that path is left alone.
						if (!string.IsNullOrEmpty(item.ResolvedRecordPath) && createdRecordFiles.Contains(item.ResolvedRecordPath) && File.Exists(item.ResolvedRecordPath))
						{
							File.Delete(item.ResolvedRecordPath);
						}
					}
					catch
					{
					}
				}
			}
			if (!string.IsNullOrEmpty(Error))
			{
				return false;
			}
			// The encoder executable and stream arguments are only needed when there are stream
			// targets; record-only runs skip these checks.
			if (selectedStreamItems.Count > 0)
			{
				if (!File.Exists(applicationPath))
				{
					Error = LocalizedString.GetStringResource("UnableToLaunchRTMPProcess");
					return false;
				}
				if (!controller.StreamArgumentsValid())
				{
					if (!string.IsNullOrEmpty(controller.Error))
					{
						// The controller's own message is preferred; the generic one is used only
						// when it gives none.
						Error = controller.Error;
					}
					else
					{
						Error = LocalizedString.GetStringResource("MissingOrInvalidBroadcastURLorStreamID");
					}
					return false;
				}
			}
			int width = controller.SelectedProfile.Framesize.FrameWidth;
			int height = controller.SelectedProfile.Framesize.FrameHeight;
			// The profile size is clamped to the switcher's session resolution, and the user is
			// told when that happened.
			if (width > SwitcherProperties.XRes)
			{
				width = SwitcherProperties.XRes;
			}
			if (height > SwitcherProperties.YRes)
			{
				height = SwitcherProperties.YRes;
			}
			if (width != controller.SelectedProfile.Framesize.FrameWidth || height != controller.SelectedProfile.Framesize.FrameHeight)
			{
				string message = LocalizedString.GetStringResource("StreamingResolutionHasBeenLimitedToSession");
				NotificationSystem.Instance.AddMessage(message, PriorityLevel.About);
			}
			// Rounds up to a multiple of 8: 1366 becomes (1373 & -8) = 1368, while 1080 stays
			// 1080.
			width = (width + 7) & -8;
			height = (height + 7) & -8;
			// Compared after rounding, so a change from either clamping or rounding is logged.
			if (width != controller.SelectedProfile.Framesize.FrameWidth || height != controller.SelectedProfile.Framesize.FrameHeight)
			{
				Utilities.FrameworkDebugOutput($"adjusted resolution: xres={width} yres={height}", "STREAM" + controller.Index);
			}
			framerateNumerator = _controller.SelectedProfile.Framerate.Numerator;
			framerateDenominator = _controller.SelectedProfile.Framerate.Denominator;
			// Invoke blocks until the delegate has run, so the frame rate fields below are final
			// before the method goes on.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
			{
				if (!restart)
				{
					_controller.Timecode.FrameCount = 0L;
					_controller.Timecode.FrameCountOffset = 0L;
				}
				else
				{
					// On restart the frames counted so far move into the offset, e.g. 900 frames
					// become FrameCountOffset 900 and FrameCount starts again at 0.
					_controller.Timecode.FrameCountOffset = _controller.Timecode.FrameCount;
					_controller.Timecode.FrameCount = 0L;
				}
				// don't exceed max framerate in the config
				if (SwitcherProperties.PropertiesSet && (double)framerateNumerator / (double)framerateDenominator > SwitcherProperties.Framerate)
				{
					// Both parts of the configured rate are taken together: a profile of 60/1
					// (60.0) with a configured 30 uses the configured pair.
					framerateNumerator = SwitcherProperties.FramerateNumerator;
					framerateDenominator = SwitcherProperties.FramerateDenominator;
				}
				// no_frames carries the FrameCount just reset to 0; the message goes out for
				// record-only runs as well.
				using (Xml xml = new Xml(new XElement("stream", new XAttribute("id", _controller.Index), new XAttribute("no_frames", _controller.Timecode.FrameCount), new XAttribute("frame_rate_n", framerateNumerator), new XAttribute("frame_rate_d", framerateDenominator)).ToString()))
				{
					xml.Send("UI|streaming:response");
				}
			}));
			// Record-only: the message above was sent and no encoder is launched, so this counts
			// as success.
			if (selectedStreamItems.Count == 0)
			{
				return true;
			}
			// The input clip path is built from the process's current directory, not from the
			// encoder's folder.
			string command_line = controller.GenerateStreamCommandLine(Directory.GetCurrentDirectory() + "\\media\\clips\\balloonloop.mp4");
			// Inserting -re makes the encoder read the looping clip at its native frame rate
			// rather than as fast as it can decode. Only the first "-i" option, the clip's, gets
			// it; other options and text that start with "-i" are left as they are.
			command_line = new System.Text.RegularExpressions.Regex(@"(?<=^|\s)-i(?=\s)").Replace(command_line, "-re -i", 1);
			Utilities.FrameworkDebugOutput("commandline: " + command_line, "STREAM" + controller.Index);
			LauchFFMPEG(command_line, controller);
			// False if the launch failed, because LauchFFMPEG then calls StopStreaming, which
			// clears IsEncoding.
			return IsEncoding;
		}

		/// <summary>
		/// Checked in order and the first match wins, so entries with a second search text come
		/// before the generic entry that shares their first text. A null ErrorString makes the raw
		/// output line the message.
		/// </summary>
		private static searchStrings[] ErrorList = new searchStrings[]
		{
			new searchStrings { cSearch1 = "Video encoding failed", cSearch2 = null, ErrorString = "VideoEncodingFailed" },
			new searchStrings { cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2 = "10061", ErrorString = "ConnectionRefusedByServer" },
			new searchStrings { cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2 = "10060", ErrorString = "ConnectionToServerTimedOut" },
			new searchStrings { cSearch1 = "RTMP_Connect0, failed to connect socket.", cSearch2 = null, ErrorString = "CannotConnectToRTMPServer" },
			new searchStrings { cSearch1 = "RTMP_Connect0, SOCKS negotiation failed.", cSearch2 = null, ErrorString = "CannotConnectToRTMPServer" },
			new searchStrings { cSearch1 = "RTMP_Connect0, failed to create socket.", cSearch2 = null, ErrorString = "CannotConnectToRTMPServer" },
			new searchStrings { cSearch1 = "Setting socket timeout to", cSearch2 = "failed!", ErrorString = null },
			new searchStrings { cSearch1 = "Setting socket send buffer to size", cSearch2 = "failed!", ErrorString = null },
			new searchStrings { cSearch1 = "Setting socket TCP_NODELAY to", cSearch2 = "failed!", ErrorString = null },
			new searchStrings { cSearch1 = "TLS_Connect failed", cSearch2 = null, ErrorString = "CannotConnectPeriodTLSConnectFailed" },
			new searchStrings { cSearch1 = "handshake failed.", cSearch2 = null, ErrorString = "CannotConnectPeriodHandshakeFailed" },
			new searchStrings { cSearch1 = "RTMP connect failed", cSearch2 = null, ErrorString = "CannotConnectPeriodRTMPConnectToServerFailed" },
			new searchStrings { cSearch1 = "wrong pubUser & pubPasswd for publisher auth", cSearch2 = null, ErrorString = "AuthenticationFailedPeriodWrongCredentials" },
			new searchStrings { cSearch1 = "need to set pubUser & pubPasswd for publisher auth", cSearch2 = null, ErrorString = "AuthenticationRequired" },
			new searchStrings { cSearch1 = "Authentication failed: wrong password", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "Authentication failed: no such user", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "Authentication failed: unknown auth mode:", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "PublisherAuth, Authentication failed", cSearch2 = null, ErrorString = "AuthenticationFailedPeriodWrongCredentials" },
			new searchStrings { cSearch1 = "rtmp server sent error", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "rtmp server requested close", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "RTMP send error", cSearch2 = null, ErrorString = "ConnectionLostPeriodAborted" },
			new searchStrings { cSearch1 = "RTMP_ReadPacket, failed to read RTMP packet header", cSearch2 = null, ErrorString = "CantReadFromRTMPServerPeriodConnectionLost" },
			new searchStrings { cSearch1 = "authentication failed.", cSearch2 = null, ErrorString = "RTMPServerSaysAuthenticationFailed" },
			new searchStrings { cSearch1 = "Property:", cSearch2 = "No such application.", ErrorString = "RTMPServerSaysNoSuchApplication" },
			new searchStrings { cSearch1 = "NetStream.Publish.Failed", cSearch2 = null, ErrorString = "RTMPPublishFailedPeriodCheckAccountSettings" },
			new searchStrings { cSearch1 = "NetStream.Publish.Denied", cSearch2 = null, ErrorString = "RTMPPublishDeniedPeriodPossibleDuplicateMBRStreamIDsPeriodCheckAccountSettings" },
			new searchStrings { cSearch1 = "Problem accessing the DNS", cSearch2 = null, ErrorString = "StreamingColonProblemAccessingTheDNSPeriod" },
			new searchStrings { cSearch1 = "No such file or directory", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "Selected ratecontrol mode is not supported by the QSV runtime.", cSearch2 = null, ErrorString = null },
			new searchStrings { cSearch1 = "Error while opening encoder for output", cSearch2 = null, ErrorString = "EncoderSettingsErrorPeridoMayBeBitrateCommaWidthCommaOrHeight" },
			new searchStrings { cSearch1 = "Unknown error", cSearch2 = null, ErrorString = null }
		};

		
		/// <summary>
		/// Called by the caller, by the process Exited handler, by the error thread and by a failed
		/// launch; restart is only logged.
		/// </summary>
		public void StopStreaming(StreamController controller, bool restart = true)
		{
			Utilities.FrameworkDebugOutput("StopStreaming - restart = " + restart.ToString(), "STREAM" + controller.Index);
			IsEncoding = false;
			bool isRunning = false;
			try
			{
				// HasExited throws when no process was ever started, which the empty catch turns
				// into "not running".
				isRunning = (_process != null && !_process.HasExited);
			}
			catch
			{
			}
			if (isRunning)
			{
				if (_process.StartInfo.RedirectStandardInput)
				{
					// A 'q' on stdin asks the encoder to finish and exit on its own.
					_process.StandardInput.Write('q');
				}
				_process.WaitForExit(FFMPEG_EXIT_TIMEOUT);
			}
			try
			{
				isRunning = (_process != null && !_process.HasExited);
			}
			catch
			{
			}
			if (isRunning)
			{
				Utilities.FrameworkDebugOutput("StopStreaming - ffmpeg did not exit.", "STREAM" + controller.Index);
				// Reached only when the process is still alive after the timeout.
				_process.Kill();
			}
			// Cleared so later checks and calls see no running process.
			_process = null;
			foreach (StreamConnectionPreset streamConnectionPreset in controller.GetSelectedItems(eItemType.StreamItems))
			{
				// Each preset's hook is told whether the run ended with an error.
				streamConnectionPreset.PostStopAPIExec(!string.IsNullOrEmpty(_error));
			}
			controller.IsStreaming = (IsEncoding = false);
			
			// _error is not cleared here; StartStreaming clears it on the next start.
			if (!string.IsNullOrEmpty(_error))
			{
				NotificationSystem.Instance.AddMessage(_error, PriorityLevel.Very_High);
			}
		}

		
		/// <summary>
		/// Starts the encoder with its stderr read line by line, wires exit and error detection to
		/// StopStreaming, and reports a failed start itself.
		/// </summary>
		private void LauchFFMPEG(string command_line, StreamController controller)
		{
			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			processStartInfo.WorkingDirectory = Path.GetDirectoryName(applicationPath);
			processStartInfo.FileName = applicationPath;
			processStartInfo.Arguments = command_line;
			processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			processStartInfo.CreateNoWindow = true;
			processStartInfo.ErrorDialog = false;
			processStartInfo.UseShellExecute = false;
			processStartInfo.RedirectStandardOutput = true;
			processStartInfo.RedirectStandardError = true;
			// Standard input must be redirected for StopStreaming to send its quit key.
			processStartInfo.RedirectStandardInput = true;
			_process = new Process();
			// Without this the Exited event is not raised.
			_process.EnableRaisingEvents = true;
			_process.Exited += delegate(object sender, EventArgs Args)
			{
				Utilities.FrameworkDebugOutput($"ffmpeg process {((Process)sender).Id} exitted. IsStreaming {controller.IsStreaming}, error '{_error}'", "STREAM" + controller.Index);
				
				// ffmpeg process exited without error: stop streaming
				if (IsEncoding && controller.IsStreaming && string.IsNullOrEmpty(_error))
				{
					StopStreaming(controller, true);
				}
			};
			_process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs dataArgs)
			{
				Framework.Publishing.ExceptionLogger.PerformActionAndLogExceptions(delegate ()
				{
					if (dataArgs.Data != null)
					{
						Utilities.FrameworkDebugOutput($"({((Process)sender).Id}) {dataArgs.Data}", "STREAM" + controller.Index);
						// Progress lines carry both "frame=" and "time="; they are never searched
						// for errors.
						if (dataArgs.Data.Contains("frame=") && dataArgs.Data.Contains("time="))
						{
							if (stream_connected_offset == 0.0)
							{
								// Set once per launch: started at 12.0 with the first progress
								// line at 14.5 gives 2.5.
								stream_connected_offset = controller.Timecode.CurrentTime - ffmpeg_start_time;
							}
							return;
						}
						// Only the first matched error is kept; later lines are logged but not
						// matched.
						if (string.IsNullOrEmpty(_error))
						{
							for (int i = 0; i < ErrorList.Length; i++)
							{
								// cSearch1 must appear in the line, and cSearch2 too unless it is
								// empty.
								if (dataArgs.Data.Contains(ErrorList[i].cSearch1) && (
									string.IsNullOrEmpty(ErrorList[i].cSearch2) || dataArgs.Data.Contains(ErrorList[i].cSearch2)))
								{
									if (!string.IsNullOrEmpty(ErrorList[i].ErrorString))
									{
										_error = LocalizedString.GetStringResource(ErrorList[i].ErrorString);
									}
									else
									{
										// The raw line is capped at 250 characters.
										_error = dataArgs.Data.Substring(0, Math.Min(dataArgs.Data.Length, 250));
									}
									string channelLabel = LocalizedString.GetStringResource("StreamingChannel");
									// Channel index 0 is shown to the user as 1.
									_error = $"{channelLabel} {_controller.Index + 1}: {_error}";
									
									// encoder error: stop streaming
									Thread thread = new Thread(delegate ()
									{
										StopStreaming(controller, true);
									});
									// Running the stop on its own thread lets this output handler
									// return instead of waiting up to FFMPEG_EXIT_TIMEOUT for the
									// process inside its own callback.
									thread.IsBackground = true;
									thread.Name = "GPUStreamer:StopStreaming";
									thread.SetApartmentState(ApartmentState.STA);
									thread.Start();
									return;
								}
							}
						}
					}
				});
			};
			try
			{
				_process.StartInfo = processStartInfo;
				_process.Start();
				// Only stderr is read asynchronously; this call is what makes ErrorDataReceived
				// fire.
				_process.BeginErrorReadLine();
				
				// Set only when Start did not throw.
				IsEncoding = true;
			}
			catch
			{
			}
			ffmpeg_start_time = controller.Timecode.OffsetTime;
			// Reset for the new run so the first progress line records a fresh offset.
			stream_connected_offset = 0.0;
			bool isRunning = false;
			try
			{
				isRunning = (_process != null && !_process.HasExited);
			}
			catch
			{
			}
			if (!isRunning)
			{
				Error = LocalizedString.GetStringResource("UnableToLaunchRTMPProcess");
				string channelLabel = LocalizedString.GetStringResource("StreamingChannel");
				string message = $"{channelLabel} {controller.Index + 1}: {Error}";
				NotificationSystem.Instance.AddMessage(message, PriorityLevel.Very_High);
				// StopStreaming clears IsEncoding here, so StartStreaming reports failure; restart
				// is false since nothing ran.
				StopStreaming(controller, false);
			}
		}

		
		/// <summary>
		/// One ErrorList entry: the text or texts to look for in an output line, and the resource
		/// key of the message, or null to show the line itself.
		/// </summary>
		private struct searchStrings
		{
			public string cSearch1;

			public string cSearch2;

			public string ErrorString;
		}
	}
}
