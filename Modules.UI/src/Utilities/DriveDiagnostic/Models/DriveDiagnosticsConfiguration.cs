/*
 * Runs an external drive recording benchmark and turns its results and the drive's free space into
 * the text and ratios shown by the drive diagnostics view. A static scan records each ready drive
 * once, and each instance fills its DiagnosticProperties from that scan; changing the selected
 * drive refreshes the figures. StartDriveDiagnostics runs the benchmark twice on a worker task and
 * parses a stream count from its XML output into a shared per-drive cache. It then returns to the
 * dispatcher thread to raise OnCompleteEvent and refresh. The drive list, selection and cache are
 * static, so all instances see the same state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

using Components.UI.Controls;
using Components.UI.WindowedControls;

namespace Modules.UI.Utilities.DriveDiagnostic.Models
{
    public sealed class DriveDiagnosticsConfiguration : DynamicBindableObject
    {
        private Process RunningProcess = null;
        static List<string> HardDriveCollection = new List<string>();
        /// <summary>
        /// Shared selection: a change made through any instance becomes the starting selection for
        /// instances created later.
        /// </summary>
        static string SelectedRootDrive = Path.GetPathRoot(Environment.SystemDirectory);
        static Dictionary<string, DiagnosticTestResultCache> DrivespeedResultsMapping = new Dictionary<string, DiagnosticTestResultCache>();
        /// <summary>
        /// Fallback returned by GetResultForDrive when no cached drive matches, keyed to the system
        /// drive root.
        /// </summary>
        static DiagnosticTestResultCache DefaultDrivespeedResult = new DiagnosticTestResultCache
        {
            DriveRoot = Path.GetPathRoot(Environment.SystemDirectory)
        };

        /// <summary>
        /// Guards one instance against a second Start until the completion callback clears it.
        /// </summary>
        bool IsCurrentlyTesting = false;

        public DiagnosticProperties DiagnosticProperties
        {
            get { return GetPropertyValue<DiagnosticProperties>("DiagnosticProperties"); }
            set { SetPropertyValue("DiagnosticProperties", value); }
        }

        public event DriveDiagnosticTestDelegate OnCompleteEvent;

        static DriveDiagnosticsConfiguration()
        {
            // Drives that aren't ready at type initialization are left out of both the list and
            // the cache, so lookups for them fall back to the default entry.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady == true)
                {
                    var drive_path = drive.RootDirectory.FullName;
                    DrivespeedResultsMapping.Add(drive_path, new DiagnosticTestResultCache
                    {
                        DriveRoot = drive_path,
                        TotalSpace = drive.TotalSize,
                        AvailableFreeSpace = drive.AvailableFreeSpace,
                    });

                    HardDriveCollection.Add(drive_path);
                }
            }
        }

        public DriveDiagnosticsConfiguration()
        {
            DiagnosticProperties = new DiagnosticProperties();

            DiagnosticProperties.ForceNotifications = true;

            foreach (var drive in HardDriveCollection)
                DiagnosticProperties.HardDriveCollection.Add(drive);

            DiagnosticProperties.SelectedDriveRoot = SelectedRootDrive;

            DiagnosticProperties.ForceNotifications = false;

            UpdateBindingResults();

            // The handler is attached after the first UpdateBindingResults, so that call's
            // assignment of SelectedDriveRoot can't trigger it; afterwards each selection change
            // updates the shared selection and refreshes.
            DiagnosticProperties.SelectedDriveRootChangedEvent += (object sender, EventArgs args) =>
             {
                 SelectedRootDrive = DiagnosticProperties.SelectedDriveRoot;
                 UpdateBindingResults();
             };
        }

        /// <summary>
        /// Kills the benchmark in progress; a killed process normally exits with a nonzero code,
        /// which ends the worker loop.
        /// </summary>
        public void CancelDriveDiagnostics()
        {
            if (RunningProcess != null)
                RunningProcess.Kill();
        }

        public void StartDriveDiagnostics(string DirectoryLocation)
        {
            if (IsCurrentlyTesting)
                return;

            IsCurrentlyTesting = DiagnosticProperties.IsCurrentlyTesting = true;

            DiagnosticProperties properties = this.DiagnosticProperties;

            Task.Factory.StartNew(() =>
            {
                try
                {
                // Pass 0 tests 1080p60 for FHDStreams and pass 1 tests 2160p60 for UHDStreams; a
                // nonzero exit ends the loop, so a failed 1080p60 pass skips the 2160p60 one.
                for (int i = 0; i < 2; i++)
                {
                    SelectedRootDrive = properties.SelectedDriveRoot;
                    var results = new DiagnosticTestResultCache
                    {
                        DriveRoot = SelectedRootDrive
                    };

                    string mode = string.Empty;
                    if (i == 0) mode = "1080p60";
                    else mode = "2160p60";

                    // Only the first character of the root is used, so a root of "D:\" gives -root
                    // "d:/" -s "44" -t "1080p60".
                    var arg = string.Format("-root \"{0}:/\" -s \"44\" -t \"{1}\"",
                        SelectedRootDrive.Substring(0, 1).ToLower(), mode);

                    var executable = "./Utilities.NDI.DriveRecorderTest.x86.exe";
                    // An 8-byte pointer means a 64-bit process, which selects the x64 build; if
                    // the chosen file is missing, the pass does nothing and completion is still
                    // reported.
                    if (IntPtr.Size == 8)
                        executable = "./Utilities.NDI.DriveRecorderTest.x64.exe";

                    var path = Path.GetFullPath(AssemblyResolver.BaseDirectory + executable);

                    if (File.Exists(path))
                    {
                        ProcessStartInfo processInfo = new ProcessStartInfo(path, arg)
                        {
                            CreateNoWindow = true,
                            RedirectStandardOutput = true,
                            UseShellExecute = false,
                            WindowStyle = ProcessWindowStyle.Hidden,
                        };

                        RunningProcess = new Process
                        {
                            StartInfo = processInfo
                        };

                        RunningProcess.Start();

                        // All output is read before waiting, since waiting first could block once
                        // the child fills the redirected output pipe.
                        string xml = RunningProcess.StandardOutput.ReadToEnd();
                        RunningProcess.WaitForExit();
                        if (RunningProcess.ExitCode != 0)
                            break;

                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xml);

                        string xpath = "diagnostic_result";
                        // The XPath is relative to the document, so it matches a root element
                        // named diagnostic_result, and the first attribute of that element holds
                        // the count.
                        var nodes = doc.SelectNodes(xpath);
                        var result = nodes[0].Attributes[0].Value;

                        RunningProcess.WaitForExit();

                        if (RunningProcess.ExitCode != -1)
                        {
                            if (!DrivespeedResultsMapping.ContainsKey(results.DriveRoot))
                                DrivespeedResultsMapping.Add(results.DriveRoot, results);
                            else
                            {
                                // For a cached root, pass 0 writes FHDStreams and pass 1 writes
                                // UHDStreams; int.Parse throws on a non-numeric value, which the
                                // catch below traces.
                                if (i == 0)
                                    DrivespeedResultsMapping[results.DriveRoot].FHDStreams = int.Parse(result);
                                else
                                    DrivespeedResultsMapping[results.DriveRoot].UHDStreams = int.Parse(result);
                            }
                        }

                        RunningProcess = null;
                    }
                }
                }
                catch (Exception ex)
                {
                    // Any failure, including malformed XML or a missing diagnostic_result element,
                    // is traced, and completion is still reported below.
                    Trace.TraceError(ex.ToString());
                    RunningProcess = null;
                }

                // Back on the dispatcher thread at Background priority, subscribers are notified
                // before the guard flags are cleared and the figures refreshed.
                Dispatcher.Invoke(new Action(() =>
                {
                    OnCompleteEvent.Invoke(this);
                    IsCurrentlyTesting = properties.IsCurrentlyTesting = false;
                    UpdateBindingResults();
                }), System.Windows.Threading.DispatcherPriority.Background);
            });
        }

        /// <summary>
        /// Matches on the first character only, ignoring case, so "d:/" finds the "D:\" entry; a
        /// null, empty or unknown root returns the shared system-drive default.
        /// </summary>
        public DiagnosticTestResultCache GetResultForDrive(string DriveRoot)
        {
            var ret = DefaultDrivespeedResult;

            if (!string.IsNullOrEmpty(DriveRoot))
            {
                var match_drive = DriveRoot.Substring(0, 1).ToLower();
                foreach (var item_drive in DrivespeedResultsMapping.Keys)
                {
                    var test_drive = item_drive.Substring(0, 1).ToLower();
                    if (string.CompareOrdinal(test_drive, match_drive) == 0)
                        return DrivespeedResultsMapping[item_drive];
                }
            }

            return ret;
        }

        void UpdateBindingResults()
        {
            var results = GetResultForDrive(SelectedRootDrive);
            int total_streams;
            // Nothing is recomputed unless the recording count setting parses as a positive
            // integer, but the selection is still written back below.
            if (int.TryParse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_ndi_recordings"), out total_streams) && total_streams > 0)
            {
                var number_streams = total_streams;
                var driveInfo = new DriveInfo(results.DriveRoot);
                var percentage_free = (float)driveInfo.AvailableFreeSpace / driveInfo.TotalSize * 100;
                // Free bytes times 8e-6 give megabits, which are divided by a fixed divisor per
                // mode to get seconds: 500 GB free is 4,000,000 megabits, and 4,000,000 /
                // 132.14256 is about 30,270 s, or 504.5 minutes.
                var free_space_megabits = driveInfo.AvailableFreeSpace * 8e-06f;
                var minutes_up = TimeSpan.FromSeconds(free_space_megabits / 156.24985f);
                var minutes_fhd = TimeSpan.FromSeconds(free_space_megabits / 132.14256f);
                var minutes_uhd = TimeSpan.FromSeconds(free_space_megabits / 249.99985f);

                // From 504.5 minutes, hours are floored to 8 and the remaining 24.5 minutes are
                // rounded up to 25, shown as 8 hours and 25 minutes.
                var totalhours = (int)Math.Floor(minutes_fhd.TotalHours);
                var totalminutes = (int)Math.Ceiling(minutes_fhd.TotalMinutes % 60);
                var fhd_streams = results.FHDStreams;

                DiagnosticProperties.FHD60Results.RecordingTimeInfoText = string.Format("{0} hours and {1} minutes available to record", totalhours, totalminutes);
                // minutes_fhd / minutes_up equals 156.24985 / 132.14256, about 1.18, halved to
                // about 0.59, so 50 percent free space gives about 29.6.
                DiagnosticProperties.FHD60Results.RecordingTimeRatio = percentage_free * (float)(minutes_fhd.TotalSeconds / minutes_up.TotalSeconds * 0.5);
                // 4 streams out of a configured 8 gives 50; counts of 0 or below give 0, and only
                // a negative count shows the prompt to run the test.
                DiagnosticProperties.FHD60Results.StreamNumberRatio = fhd_streams <= 0 ? 0 : (float)fhd_streams / number_streams * 100;
                DiagnosticProperties.FHD60Results.StreamsInfoText = fhd_streams < 0 ? "Please click test to benchmark disk" : string.Format("{0} streams can be reliably recorded at once", fhd_streams);
                DiagnosticProperties.FHD60Results.TestMode = "1080p60";

                totalhours = (int)Math.Floor(minutes_uhd.TotalHours);
                totalminutes = (int)Math.Ceiling(minutes_uhd.TotalMinutes % 60);
                var uhd_streams = results.UHDStreams;

                DiagnosticProperties.UHD60Results.RecordingTimeInfoText = string.Format("{0} hours and {1} minutes available to record", totalhours, totalminutes);
                DiagnosticProperties.UHD60Results.RecordingTimeRatio = percentage_free * (float)(minutes_uhd.TotalSeconds / minutes_up.TotalSeconds * 0.5);
                DiagnosticProperties.UHD60Results.StreamNumberRatio = uhd_streams <= 0 ? 0 : (float)uhd_streams / number_streams * 100;
                DiagnosticProperties.UHD60Results.StreamsInfoText = uhd_streams < 0 ? "Please click test to benchmark disk" : string.Format("{0} streams can be reliably recorded at once", uhd_streams);
                DiagnosticProperties.UHD60Results.TestMode = "4kp60";
            }

            // When the selected drive has no cache entry, this moves the selection to the system
            // drive root.
            DiagnosticProperties.SelectedDriveRoot = results.DriveRoot;
        }
    }
}
