/*
 * Holds back the start of recording until each drive behind a record path has taken a small direct
 * write, and stops recording straight away. StartRecording collects the record paths of either the
 * NDI recorders or the network output recorders and keeps one path per drive root. It then starts
 * one background thread per drive. Each thread writes a temporary file and posts a decrement of a
 * shared counter to the dispatcher, and the post that brings it to zero clears the monitor state
 * and starts recording. A dispatcher timer shows a waiting notice while drives are outstanding,
 * and a record id changed on every monitored start and stop makes late callbacks from an earlier
 * start do nothing.
 */
using Components.UI.Ext;
using Components.UI.Shortcuts;
using Framework.UI.Admin;
using Framework.UI.Localization;
using Framework.UI.Video;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// One drive to wake for one start: the drive root, the record path whose directory gets the
    /// temporary file, and the start it belongs to.
    /// </summary>
    public struct SmartDriveInfo
    {
        public string KeepAliveDrive { get; set; }
        public string KeepAlivePath { get; set; }
        /// <summary>
        /// Copy of _recordId when the entry was built; the dispatcher callback compares it with the
        /// current id and ignores the entry once they differ.
        /// </summary>
        public int RecordId { get; set; }
    }

    /// <summary>
    /// Single shared instance, reached through Instance; all counter, popup and timer state lives
    /// here and is changed on the dispatcher thread except where a keep-alive thread posts back.
    /// </summary>
    public class SmartDriveMonitor
    {
        #region PrivateVariables
        private RemoteCaptureApp _App;
        private DispatcherTimer _timer;
        /// <summary>
        /// Number of keep-alive callbacks still expected for the current start; recording starts
        /// from the callback that brings it to zero.
        /// </summary>
        private int _threadCounter;
        /// <summary>
        /// Non-null once the waiting notice has been shown during the current start; Reset sets it
        /// back to null.
        /// </summary>
        private Popup _WarningPopup;
        private static string m_systemDrive;
        /// <summary>
        /// Raised by every monitored start and every monitored stop, so it tells stale keep-alive
        /// callbacks apart from current ones.
        /// </summary>
        private int _recordId;

        #endregion

        public static SmartDriveMonitor Instance
        {
            get;
            private set;
        }
        
        /// <summary>
        /// The private constructor reads Application.Current, so if the type is first used before
        /// the RemoteCaptureApp exists, _App stays null and every later call through it throws.
        /// </summary>
        static SmartDriveMonitor()
        {
            m_systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
            Instance = new SmartDriveMonitor();
        }

        /// <summary>
        /// Serializes NDI start and stop calls so two requests cannot interleave across the
        /// recorder list.
        /// </summary>
        private object _RecordLock = new object();

        private SmartDriveMonitor()
        {
            _App = Application.Current as RemoteCaptureApp;
            _threadCounter = 0;
            _recordId = 0;
        }

        #region PrivateMethods

        /// <summary>
        /// With the default -1 it returns the path of every recorder that has a model; with a
        /// channel index it returns only that recorder's path. For example, with three recorders
        /// and forChannel 1 the list holds only the second path. The list is empty when that model
        /// is null or the index is past the end.
        /// </summary>
        private List<string> GetNdiRecordPaths(int forChannel = -1)
        {
            List<string> _NdiRecordPaths = new List<string>();

            for (int ch = 0; ch < _App.NDIRecorderList.Count; ch++)
            {
                NDIRecorderModel mdl = _App.NDIRecorderList[ch].NDIRecordModel;
                if (mdl == null) { continue; }
                if (ch == forChannel)
                {
                    _NdiRecordPaths.Add(mdl.RecordPath);
                    break;
                }
                else if (forChannel < 0)
                {
                    _NdiRecordPaths.Add(mdl.RecordPath);
                }
            }
            return _NdiRecordPaths;
        }


        /// <summary>
        /// Same selection as GetNdiRecordPaths over the network output recorders, without a null
        /// check on the recorder entry.
        /// </summary>
        private List<string> GetNetworkOutputRecordPaths(int forChannel = -1)
        {
            List<string> _NetworkOutputRecordPaths = new List<string>();

            for (int ch = 0; ch < _App.RecordConfiguration.Recorders.Count; ch++)
            {
                if (ch == forChannel)
                {
                    _NetworkOutputRecordPaths.Add(_App.RecordConfiguration.Recorders[ch].Path);
                    break;
                }
                else if (forChannel < 0)
                {
                    _NetworkOutputRecordPaths.Add(_App.RecordConfiguration.Recorders[ch].Path);
                }
            }
            return _NetworkOutputRecordPaths;
        }

        #endregion

        #region OpenMethods

        public void StartRecording(int forChannel = -1)
        {
            if (_App.EnableSmartDriveMonitor)
            {
                // A new id for this start, so callbacks still pending from an earlier start are
                // dropped.
                _recordId++;
                var pathsToTrack = _App.UsingNDIRecorder ? GetNdiRecordPaths(forChannel) : GetNetworkOutputRecordPaths(forChannel);

                List<SmartDriveInfo> infoList = new List<SmartDriveInfo>();
                try
                {
                    for (int i = 0; i < pathsToTrack.Count; i++)
                    {
                        // An empty record path is skipped here, as the record routines skip it too.
                        if (string.IsNullOrEmpty(pathsToTrack[i])) { continue; }

                        // Paths such as "D:\Rec\ch1" and "D:\Rec\ch2" both give "D:\", so only the
                        // first of them becomes an entry.
                        string drive = System.IO.Path.GetPathRoot(pathsToTrack[i]);
                        // One keep-alive write is made per drive root, because a single write is
                        // enough to wake that drive.
                        if (!infoList.Any(x => x.KeepAliveDrive.Equals(drive)))
                        {
                            infoList.Add(new SmartDriveInfo() { KeepAliveDrive = drive, KeepAlivePath = pathsToTrack[i], RecordId = _recordId });
                        }
                    }

                    // This must be set before any thread starts. Each thread decrements it on the
                    // dispatcher, and recording starts only when it reaches zero.
                    _threadCounter = infoList.Count;

                    // When there are no paths, no threads run and the counter stays 0, so
                    // recording is never started here.
                    for (int i = 0; i < _threadCounter; i++)
                    {
                        var info = infoList[i];
                        // The per-iteration local makes each lambda capture its own entry;
                        // forChannel is passed on so the final start targets the same channel.
                        Thread job = new Thread(() => ThreadProc(info, forChannel));
                        // Background threads do not keep the process alive if the application
                        // exits while a drive is still slow to answer.
                        job.IsBackground = true;
                        job.Start();
                    }

                    // display wake up dialog only if something went wrong or long wait
                    DriveMonitoring_Start();
                }
                catch
                {
                    // Any exception while building the list or starting threads clears the
                    // counter, notice and timer, and this call then starts no recording.
                    Reset();
                }
            }
            else
            {
                // With the monitor off there is nothing to wait for, so recording starts at once.
                StartStopRecording(true, forChannel);
            }
        }

        /// <summary>
        /// Stopping never waits for drives; with the monitor on it also cancels any start still
        /// pending.
        /// </summary>
        public void StopRecording(int forChannel = -1)
        {
            if(_App.EnableSmartDriveMonitor)
            {
                // Bumping the id makes any keep-alive threads still running for the previous start
                // see a stale RecordId. They then do not start recording after a stop.
                _recordId++;
                Reset();
            }
            StartStopRecording(false, forChannel);
        }        

        #endregion

        #region PrivateRecordMethods

        /// <summary>
        /// Runs on a keep-alive thread; the write blocks until the drive answers, and only then is
        /// the dispatcher told this drive is done.
        /// </summary>
        private void ThreadProc(SmartDriveInfo info, int recordCh)
        {
            if (!string.IsNullOrEmpty(info.KeepAlivePath))
            {
                try
                {
                    string dir = Path.GetDirectoryName(info.KeepAlivePath);
                    // When the directory does not exist, no write is made, but the callback below
                    // is still posted so the counter keeps counting down.
                    if (Directory.Exists(dir))
                    {
                        // The file has a 1-byte buffer and is opened with WriteThrough and
                        // DeleteOnClose. The 4 KB write goes to the disk itself to spin it up, and
                        // the file disappears when the stream closes.
                        using (Stream s = File.Create(Path.Combine(dir, "qjjvus.dat"), 1, FileOptions.WriteThrough | FileOptions.DeleteOnClose))
                        {
                            BinaryWriter binaryWriter = new BinaryWriter(s);
                            // 4096 bytes, each set to 255.
                            byte[] bytes = Enumerable.Repeat<byte>(255, 4096).ToArray<byte>();
                            binaryWriter.Write(bytes);
                        }
                    }

                }
                catch
                {
                    // A failed write is only logged; the thread still reports back, so one failing
                    // drive does not hold the start back for good.
                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Couldn't create the temp file for writing.", "WPF");
                }
            }
            // During application shutdown no callback is posted, so this start never reaches zero
            // and never starts recording.
            if (Application.Current != null && Application.Current.Dispatcher != null && !Application.Current.Dispatcher.HasShutdownStarted)
            {
                try
                {
                    // BeginInvoke queues the callback and returns without waiting, so the thread
                    // ends right after posting.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // This runs on the dispatcher thread, so the counter is only changed there
                        // and the threads do not race on it.
                        if (_recordId != info.RecordId) { return; }
                        _threadCounter--;
                        // With two drives the counter starts at 2; the first callback leaves 1 and
                        // the second leaves 0, which starts recording.
                        if (_threadCounter == 0 && _recordId == info.RecordId)
                        {
                            // Reset comes first so the timer stops and the notice closes before
                            // recording begins.
                            Reset();

                            StartStopRecording(true, recordCh);
                        }
                    }),
                    DispatcherPriority.Background, null);
                }
                catch (TaskCanceledException) { }
            }
        }

        /// <summary>
        /// A timer is created only when none exists, so a second start while one is pending keeps
        /// the running timer.
        /// </summary>
        private void DriveMonitoring_Start()
        {
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
                // The waiting notice appears only if the drives have not all answered within 3
                // seconds after the first tick. The timer keeps ticking until Reset.
                _timer.Interval = TimeSpan.FromSeconds(3);
                _timer.Tick += OnTimerEvent;
                _timer.Start();
            }
        }

        private void OnTimerEvent(object sender, EventArgs e)
        {
            // _WarningPopup stays set after OK closes the popup, so the notice is shown only once
            // per start.
            if(_threadCounter != 0 && _WarningPopup == null)
            {
                OpenDialog();
            }
        }

        /// <summary>
        /// Detaches the handler and drops the timer so the next start builds a fresh one.
        /// </summary>
        public void DriveMonitoring_Stop()
        {
            if(_timer == null) { return; }
            _timer.Stop();
            _timer.Tick -= OnTimerEvent;
            _timer = null;
        }

        /// <summary>
        /// Returns the monitor to idle: closes any open notice, forgets it, zeroes the counter and
        /// stops the timer.
        /// </summary>
        private void Reset()
        {
            if(_WarningPopup != null)
            {
                _WarningPopup.IsOpen = false;
            }
            _WarningPopup = null;
            _threadCounter = 0;

            DriveMonitoring_Stop();            
        }

        #endregion
        
        #region PrivateUIMethods

        /// <summary>
        /// Builds the waiting notice as a one-button common dialog inside a popup centered on the
        /// main window.
        /// </summary>
        private void OpenDialog()
        {
            var commonDialog = new Framework.UI.Admin.Common_Dialog();

            commonDialog.Focusable = true;
            commonDialog.Dialog_Title.Content = "NC1 IO Recording...";
            commonDialog.Dialog_Warning.Text = LocalizedString.GetStringResource("NotificationDialog_Dialog_Title");
            commonDialog.Dialog_Message.Text = "Currently waking up the record drives. This may take a few seconds.";
            commonDialog.Button_1.Content = LocalizedString.GetStringResource("OK");
            commonDialog.Button_2.Visibility = Visibility.Collapsed;

            commonDialog.Warning_Border.Visibility = Visibility.Visible;

            if (_WarningPopup == null)
            {
                _WarningPopup = new Popup();
            }
            _WarningPopup.AllowsTransparency = true;
            // OK only hides the popup; the wait goes on, and recording still starts when the
            // counter reaches zero.
            commonDialog.Button_1.Click += (sender2, e2) =>
            {
                if (_WarningPopup != null) 
                {
                    _WarningPopup.IsOpen = false;
                }
                e2.Handled = true;
            };

            _WarningPopup.Placement = PlacementMode.Center;
            _WarningPopup.PlacementTarget = Application.Current.MainWindow;
            _WarningPopup.Child = commonDialog;
            _WarningPopup.IsOpen = true;
            // Focus goes to the OK button so the notice can be dismissed from the keyboard.
            Keyboard.Focus(commonDialog.Button_1);            
        }
        #endregion

        #region StartStopRecord

        /// <summary>
        /// Sets IsRecording on each recorder that can record and has a non-empty path, inside a
        /// change block on the record configuration.
        /// </summary>
        private void StartStopNetworkOutputRecord(bool record, int forChannel = -1)
        {
            using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(_App.RecordConfiguration))
            {
                // The whole set of changes is applied again each time ChangedAndSync returns
                // false, and the loop ends only when it returns true.
                do
                {
                    if (forChannel >= 0)
                    {
                        if (_App.RecordConfiguration.Recorders[forChannel].CanRecord &&
                            _App.RecordConfiguration.Recorders[forChannel].Path != string.Empty)
                        {
                            _App.RecordConfiguration.Recorders[forChannel].IsRecording = record;
                        }
                    }
                    else
                    {
                        for (int ch = 0; ch < _App.RecordConfiguration.Recorders.Count; ch++)
                        {
                            if (_App.RecordConfiguration.Recorders[ch].CanRecord &&
                                _App.RecordConfiguration.Recorders[ch].Path != string.Empty)
                            {
                                _App.RecordConfiguration.Recorders[ch].IsRecording = record;
                            }
                        }
                    }
                } while (!_App.RecordConfiguration.Owner.ChangedAndSync(changeBlock));
            }
        }


        /// <summary>
        /// Calls StartRecording or StopRecording on each NDI recorder whose model exists, can
        /// record and has a non-empty path, or on the one given channel only.
        /// </summary>
        private void StartStopNDIRecord(bool record, int forChannel = -1)
        {
            lock(_RecordLock)
            {
                if (forChannel >= 0)
                {
                    if (_App.NDIRecorderList[forChannel].NDIRecordModel?.CanRecord == true &&
                        _App.NDIRecorderList[forChannel].NDIRecordModel.RecordPath != string.Empty)
                    {
                        if (record)
                        {
                            _App.NDIRecorderList[forChannel].StartRecording();
                        }
                        else
                        {
                            _App.NDIRecorderList[forChannel].StopRecording();
                        }

                    }
                }
                else
                {
                    for (int ch = 0; ch < _App.NDIRecorderList.Count; ch++)
                    {
                        if (_App.NDIRecorderList[ch].NDIRecordModel?.CanRecord == true &&
                            _App.NDIRecorderList[ch].NDIRecordModel.RecordPath != string.Empty)
                        {
                            if (record)
                            {
                                _App.NDIRecorderList[ch].StartRecording();
                            }
                            else
                            {
                                _App.NDIRecorderList[ch].StopRecording();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a start or stop either through the shortcut handler or directly to the active
        /// recorder type, and then updates the NDI viewer's drive timer.
        /// </summary>
        private void StartStopRecording(bool record, int forChannel = -1)
        {
            if (_App.SupportsShortcuts)
            {
                ShortcutEventArgs e = new ShortcutEventArgs();
                e.Value = record;
                // When shortcuts are supported, recording goes through the shortcut handler so the
                // shortcut state stays in sync. The prefix matches ShortcutManager's 1-based
                // names.
                string prefix = forChannel >= 0 ? string.Format(ShortcutManager.InputPrefixFormat, forChannel + 1) : string.Empty;
                // For forChannel 0 the prefix is formatted with 1 and the action is that prefix
                // plus "_record"; for -1 the action is "record_all".
                string actionName = forChannel >= 0 ? $"{prefix}_record" : $"record_all";
                Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(actionName, e);
            }
            else
            {
                if (_App.UsingNDIRecorder)
                {
                    StartStopNDIRecord(record, forChannel);
                }
                else
                {
                    StartStopNetworkOutputRecord(record, forChannel);
                }
            }

            // The drive timer in the NDI viewer follows the record state on every path.
            if (_App.Window is NDIViewerWindow NDIViewer)
            {
                NDIViewer.UpdateDrivesTimer(record);
            }
        }

        #endregion
    }
} 
