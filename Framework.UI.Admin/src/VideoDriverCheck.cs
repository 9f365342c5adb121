/*
 * Decides whether the installed graphics drivers are recent enough by running wmic and comparing
 * each adapter's driver date and version with per-vendor minimums. CheckDrivers first calls
 * CheckWindows10, which reads the OS version and clears DriverList, and then runs the adapter
 * query. Both queries send their output lines to ProcessAuthResponse, which stores column offsets
 * from the header line in FieldPos and collects the data lines in DriverList. CheckDrivers slices
 * each line by those offsets. For adapters whose vendor column starts with one of two prefixes, it
 * may show message boxes, open a download page and clear the pass result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Windows.Forms;
using Components.UI.Controls;
using FrameWork.Win32Utilities;
using Framework.Publishing;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Minimums are plain integers: dates as yyyyMMdd and versions as the last two dotted parts of
    /// the driver version joined together, so both are compared with a simple less-than.
    /// </summary>
    public class VideoDriverCheck
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VideoDriverCheck()
        {
            // Starts empty; CheckWindows10 and CheckDrivers both fill it through
            // ProcessAuthResponse from the output handler.
            DriverList = new List<String>();
            // The browser path is built from the ProgramFiles variable, and StartBreakawayProcess
            // later runs it with a download address as its argument.
            IE_process = Environment.GetEnvironmentVariable("ProgramFiles") +
                        "\\Internet Explorer\\iexplore.exe";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public VideoDriverCheck(int intelMinVersion, int intelMinDate,
                                int nvidiaMinVersion, int nvidiaMinDate)
        {
            // Field initializers run before this body, so these arguments replace the built-in
            // minimums. When CheckWindows10 returns false, CheckDrivers still overwrites the two
            // Intel values with the IntelWin7 ones.
            this.IntelMinVersion = intelMinVersion;
            this.IntelMinDate = intelMinDate;
            this.NVidiaMinVersion = nvidiaMinVersion;
            this.NVidiaMinDate = nvidiaMinDate;

            DriverList = new List<String>();
            IE_process = Environment.GetEnvironmentVariable("ProgramFiles") +
                        "\\Internet Explorer\\iexplore.exe";
        }

        /// <summary>
        /// Check that the video drivers are up to date.
        /// </summary>
        /// <returns>true if the drivers pass.</returns>
        public bool CheckDrivers(bool OpenBrowser = true, bool OpenMsgBox = true)
        {
            // PassedDrvCheck is the return value and is cleared by a failing adapter or an
            // exception. CheckedDrivers turns false only in the catch, and then it triggers the
            // generic warning box.
            bool PassedDrvCheck = true;
            bool CheckedDrivers = true;

            try
            {
                // This must run before the adapter query. It parses its own wmic output out of
                // DriverList and then clears the list, so the adapter lines start from an empty
                // list.
                IsWindows10 = CheckWindows10();

                // build wmi query
                String args = "path win32_VideoController get AdapterCompatibility,DriverDate,DriverVersion,Name";

                // create process
                ProcessStartInfo ProcessInfo = new ProcessStartInfo
                {
                    FileName = "wmic.exe",
                    Arguments = args,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true
                };

                // and process
                Process WmiProcess = new Process { StartInfo = ProcessInfo };

                if (WmiProcess == null)
                {
                    Utilities.FrameworkDebugOutput("failed to get wmic process.", "DrvCheck");
                }

                WmiProcess.Start();
                // Closing the redirected input right after Start gives wmic end of input on its
                // stdin.
                WmiProcess.StandardInput.Close();

                // Output lines are raised on a background thread only after BeginOutputReadLine.
                // Each line is logged when non-empty and passed to ProcessAuthResponse, which
                // ignores the null that marks end of stream.
                WmiProcess.OutputDataReceived += (sender, e) => ExceptionLogger.PerformActionAndLogExceptions<String>(outputData =>
                {
                    if (!string.IsNullOrEmpty(outputData))
                    {
                        Utilities.FrameworkDebugOutput("wmi string \"" + outputData + "\"", "DrvCheck");
                    }

                    ProcessAuthResponse(outputData);
                }, e.Data);

                //
                // run query, get result strings
                //
                WmiProcess.BeginOutputReadLine();
                // The parameterless WaitForExit also waits for the redirected-output handlers to
                // finish, so DriverList holds every line before the loop below reads it.
                WmiProcess.WaitForExit();

                // Outside Windows 10 the IntelWin7 minimums replace IntelMinDate and
                // IntelMinVersion, including any values passed to the four-argument constructor.
                if (!IsWindows10)
                {
                    IntelMinDate = IntelWin7MinDate;
                    IntelMinVersion = IntelWin7MinVersion;
                }

                // An empty list is only logged; the loop then does nothing and the method returns
                // true.
                if (DriverList.Count == 0)
                {
                    Utilities.FrameworkDebugOutput("DriverList line is empty!", "DrvCheck");
                }

                foreach (String Line in DriverList)
                {
                    // Slots follow the CARDNAME, DRVDATE, DRVVERS and DESCR constants, which also
                    // index the rows of FieldPos.
                    string[] Fields = new string[4];

                    // IndexOf gives -1 for a header column it did not find, and then no line is
                    // sliced. Before any header is parsed, every FieldPos entry is 0, so the
                    // slices below come out empty and the line is dropped at the empty-value
                    // check.
                    if (FieldPos[CARDNAME, POS] != -1 &&
                        FieldPos[DRVDATE, POS] != -1 &&
                        FieldPos[DRVVERS, POS] != -1 &&
                        FieldPos[DESCR, POS] != -1)
                    {
                        // wmic prints fixed-width columns, so each field is the span from its
                        // header's start to the next header's start, trimmed. Name is last and
                        // runs to the end of the line. A line shorter than a span throws and ends
                        // the whole check through the outer catch.
                        Fields[CARDNAME] = Line.Substring(FieldPos[CARDNAME, POS],
                                                      FieldPos[CARDNAME, LEN]).Trim();
                        Fields[DRVDATE] = Line.Substring(FieldPos[DRVDATE, POS],
                                                         FieldPos[DRVDATE, LEN]).Trim();
                        Fields[DRVVERS] = Line.Substring(FieldPos[DRVVERS, POS],
                                                         FieldPos[DRVVERS, LEN]).Trim();
                        Fields[DESCR] = Line.Substring(FieldPos[DESCR, POS]).Trim();

                        Utilities.FrameworkDebugOutput("card name string: \"" + Fields[CARDNAME] + "\"", "DrvCheck");
                        Utilities.FrameworkDebugOutput("driver date string: \"" + Fields[DRVDATE] + "\"", "DrvCheck");
                        Utilities.FrameworkDebugOutput("driver vers string: \"" + Fields[DRVVERS] + "\"", "DrvCheck");
                        Utilities.FrameworkDebugOutput("descr string: \"" + Fields[DESCR] + "\"", "DrvCheck");

                        // Name may be blank; the other three fields must be present for the entry
                        // to be judged.
                        if (String.IsNullOrEmpty(Fields[CARDNAME]) ||
                            String.IsNullOrEmpty(Fields[DRVDATE]) ||
                            String.IsNullOrEmpty(Fields[DRVVERS]))
                        {
                            Utilities.FrameworkDebugOutput("driver entry skipped, empty value.", "DrvCheck");
                            continue;
                        }

                        // The fallback label is used whichever vendor branch the row goes to.
                        String DisplayName = (String.IsNullOrEmpty(Fields[DESCR])) ? "nVidia GPU" : Fields[DESCR];

                        var Date = 0;
                        var Version = 0;

                        // DriverDate is a WMI datetime such as "20180123000000.000000-000"; its
                        // first 8 characters give 20180123, which compares directly with the
                        // yyyyMMdd minimums. A failed parse leaves 0, which is below any positive
                        // minimum.
                        var Len = Fields[DRVDATE].Length;
                        Int32.TryParse(Fields[DRVDATE].Substring(0, (Len < 8) ? Len : 8), out Date);
                        Utilities.FrameworkDebugOutput("date parsed: " + Date, "DrvCheck");

                        // Only the last two dotted parts count: "23.21.13.9077" gives "13" +
                        // "9077" = "139077", parsed as 139077, which equals the default
                        // NVidiaMinVersion and passes. A version with fewer than two parts throws
                        // here and fails the whole check.
                        String[] Tokens = Fields[DRVVERS].Split('.');
                        String VersStr = Tokens[Tokens.Length - 2] + Tokens[Tokens.Length - 1];

                        Utilities.FrameworkDebugOutput("version string: " + VersStr, "DrvCheck");

                        if (Tokens.Length >= 1)
                        {
                            Int32.TryParse(VersStr, out Version);
                        }

                        Utilities.FrameworkDebugOutput("version parsed: " + Version, "DrvCheck");

                        // The vendor is chosen by a case-sensitive prefix of the
                        // AdapterCompatibility column. Adapters matching neither prefix are logged
                        // above but not judged.
                        if (Fields[CARDNAME].StartsWith("NVIDIA"))
                        {
                            Utilities.FrameworkDebugOutput("Check NVIDIA", "DrvCheck");
                            Utilities.FrameworkDebugOutput("!((Version >= NVidiaMinVersion) && (Date >= NVidiaMinDate))", "DrvCheck");
                            Utilities.FrameworkDebugOutput("Version: " + Version + " " +
                                                 "NVidiaMinVersion: " + NVidiaMinVersion + " " +
                                                 "Date: " + Date + " " +
                                                 "NVidiaMinDate: " + NVidiaMinDate, "DrvCheck");

                            // Failing either test is enough, so a high version with an old date
                            // still fails.
                            if ((Version < NVidiaMinVersion) || (Date < NVidiaMinDate))
                            {
                                // The Windows 10 branch and the other branch differ only in the
                                // message text and the page that is opened.
                                if (IsWindows10)
                                {
                                    if (OpenMsgBox)
                                    {
                                        MessageBox.Show(new NativeWindow(), "Please update your " + DisplayName +
                                                                            " drivers before you use this product. " +
                                                                            "Be sure to select the x64 standard version of the drivers.",
                                                        DisplayName + " drivers required.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Exclamation);
                                    }

                                    // The page opens in a separate process through
                                    // StartBreakawayProcess, whether or not the message box was
                                    // shown.
                                    if (OpenBrowser)
                                    {
                                        WindowsLock.StartBreakawayProcess(IE_process, (" https://www.nvidia.com/Download/Find.aspx"));
                                    }
                                }
                                else
                                {
                                    if (OpenMsgBox)
                                    {
                                        MessageBox.Show(new NativeWindow(), "Please update your " + DisplayName +
                                                                            " drivers before you use this product.",
                                                        DisplayName + " drivers required.",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Exclamation);
                                    }

                                    if (OpenBrowser)
                                    {
                                        WindowsLock.StartBreakawayProcess(IE_process, (" https://www.nvidia.com/Drivers"));
                                    }
                                }

                                PassedDrvCheck = false;
                            }
                            else
                            {
                                Utilities.FrameworkDebugOutput("Passed.", "DrvCheck");
                            }
                        }
                        else if (Fields[CARDNAME].StartsWith("Intel"))
                        {
                            Utilities.FrameworkDebugOutput("Check Intel", "DrvCheck");
                            Utilities.FrameworkDebugOutput("!((Version >= IntelMinVersion) && (Date >= IntelMinDate))", "DrvCheck");
                            Utilities.FrameworkDebugOutput("Version: " + Version + " " +
                                                 "IntelMinVersion: " + IntelMinVersion + " " +
                                                 "Date: " + Date + " " +
                                                 "IntelMinDate: " + IntelMinDate, "DrvCheck");

                            // Same rule as the other vendor: failing either the version or the
                            // date test counts as outdated.
                            if ((Version < IntelMinVersion) || (Date < IntelMinDate))
                            {
                                if (IsWindows10)
                                {
                                    if (OpenMsgBox)
                                    {
                                        MessageBox.Show(new NativeWindow(), "Please update your Intel GPU drivers before you use this product.",
                                                        DisplayName,
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Exclamation);
                                    }

                                    if (OpenBrowser)
                                    {
                                        WindowsLock.StartBreakawayProcess(IE_process, (" https://downloadcenter.intel.com/download/24345/Intel-Driver-Update-Utility"));
                                    }
                                    // On Windows 10 an outdated adapter of this kind always fails;
                                    // only the other branch offers a way to continue.
                                    PassedDrvCheck = false;
                                }
                                else
                                {
                                    if (OpenMsgBox)
                                    {
                                        // The prompt is shown unless show_win7driver can be read
                                        // as an int of 0 or less. A missing key, a missing value
                                        // or a non-int value all keep the default true.
                                        var usingWin7Prompt = true;
                                        RegistryKey key = null;

                                        try
                                        {
                                            // Opened for reading only; an exception here leaves
                                            // key null and is treated like a missing key.
                                            key = Registry.LocalMachine.OpenSubKey("Software\\ZennoNia\\Version", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
                                        }
                                        catch { }

                                        if (key != null)
                                        {
                                            try
                                            {
                                                // Unboxing a missing value (null) or a non-int value
                                                // throws, and the catch turns that back into showing
                                                // the prompt.
                                                usingWin7Prompt = (int)key.GetValue("show_win7driver") > 0;
                                                Utilities.FrameworkDebugOutput("prompt value: " + usingWin7Prompt.ToString(), "DrvCheck");
                                            }
                                            catch
                                            {
                                                Utilities.FrameworkDebugOutput("Could not read prompt value", "DrvCheck");
                                                usingWin7Prompt = true;
                                            }
                                        }
                                        else
                                        {
                                            Utilities.FrameworkDebugOutput("Could not open version subkey", "DrvCheck");
                                        }

                                        // When the prompt is skipped, PassedDrvCheck keeps its
                                        // earlier value, so an outdated adapter here does not
                                        // change the result.
                                        if (usingWin7Prompt)
                                        {
                                            MessageBox.Show(new NativeWindow(), "Please update your Intel GPU drivers before you use this product.",
                                                            DisplayName,
                                                            MessageBoxButtons.OK,
                                                            MessageBoxIcon.Exclamation);

                                            // The user's answer becomes the result: Yes sets it to
                                            // true, and No sets it to false.
                                            PassedDrvCheck = (MessageBox.Show(new NativeWindow(), "Do you want to continue without updating?\n(Please only do this if you know you cannot update Intel drivers.)",
                                                                              DisplayName,
                                                                              MessageBoxButtons.YesNo,
                                                                              MessageBoxIcon.Exclamation)
                                                              == DialogResult.Yes) ? true : false;

                                            // After a Yes, 0 is written so later runs skip both
                                            // dialogs, and write failures are only logged. The ?.
                                            // skips the write when the key cannot be opened.
                                            if (PassedDrvCheck)
                                            {
                                                try
                                                {
                                                    Registry.LocalMachine.OpenSubKey("Software\\ZennoNia\\Version", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey)?.SetValue("show_win7driver", 0);
                                                }
                                                catch
                                                {
                                                    Utilities.FrameworkDebugOutput("Could not write prompt value", "DrvCheck");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With message boxes disabled there is no way to accept,
                                        // so the check fails.
                                        PassedDrvCheck = false;
                                    }

                                    // The download page opens only when the result is false, so a
                                    // Yes at the prompt or a stored 0 with an earlier pass skips
                                    // it.
                                    if (OpenBrowser && (PassedDrvCheck == false))
                                    {
                                        WindowsLock.StartBreakawayProcess(IE_process, (" https://downloadcenter.intel.com/download/24345/Intel-Driver-Update-Utility"));
                                    }
                                }
                            }
                            else
                            {
                                Utilities.FrameworkDebugOutput("Passed.", "DrvCheck");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from Process.Start when wmic cannot run, fails the
                // check and marks it as unverified.
                Utilities.FrameworkDebugOutput("Exception caught: " + e.Message, "DrvCheck");
                PassedDrvCheck = false;
                CheckedDrivers = false;
            }

            if (!CheckedDrivers)
            {
                // This box is shown even when OpenMsgBox is false.
                MessageBox.Show(new NativeWindow(), "Warning. Unable to verify video drivers.",
                                    "GPU Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
            }

            return PassedDrvCheck;
        }


        /// <summary>
        /// Check is Windows 10 is running to determine
        /// whether we need Intel drivers Fall 2017 or
        /// Fall 2016, due to change in drivers and recommended
        /// version for Windows 7 vs. Windows 10
        /// </summary>
        public bool CheckWindows10()
        {
            // Defaults to true, so an exception or an empty first line selects the Windows 10
            // thresholds.
            bool Windows10 = true;

            try
            {
                // build wmi query
                String args = "path Win32_OperatingSystem get version";

                // create process
                ProcessStartInfo ProcessInfo = new ProcessStartInfo
                {
                    FileName = "wmic.exe",
                    Arguments = args,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true
                };

                // and process
                Process WmiProcess = new Process { StartInfo = ProcessInfo };

                if (WmiProcess == null)
                {
                    Utilities.FrameworkDebugOutput("failed to get wmic process.", "DrvCheck");
                }

                WmiProcess.Start();
                WmiProcess.StandardInput.Close();
                // Uses the same handler as the adapter query. ProcessAuthResponse drops the
                // "Version" header line, so the first collected line is the version value.
                WmiProcess.OutputDataReceived += (sender, e) => ExceptionLogger.PerformActionAndLogExceptions<String>(outputData =>
                {
                    if (!string.IsNullOrEmpty(outputData))
                    {
                        Utilities.FrameworkDebugOutput("wmi string \"" + outputData + "\"", "DrvCheck");
                    }

                    ProcessAuthResponse(outputData);
                }, e.Data);

                //
                // run query, get result strings
                //
                WmiProcess.BeginOutputReadLine();
                WmiProcess.WaitForExit();

                // Indexing an empty list throws; the catch logs it and the default true is
                // returned.
                if (!String.IsNullOrEmpty(DriverList[0]))
                {
                    var WinOSVersion = DriverList[0];
                    Utilities.FrameworkDebugOutput("os version string: \"" + WinOSVersion + "\"", "DrvCheck");

                    // Only the number before the first dot counts: "10.0.19041" gives 10 and true,
                    // while "6.1.7601" gives 6 and false. With no dot, osVersionNum stays 0 and
                    // the result is false.
                    var Dot = WinOSVersion.IndexOf('.');

                    var osVersionNum = 0;

                    if (Dot >= 0)
                    {
                        Int32.TryParse(WinOSVersion.Substring(0, Dot), out osVersionNum);
                    }

                    Windows10 = (osVersionNum >= 10);

                    Utilities.FrameworkDebugOutput("value of IsWIndows10: " + Windows10.ToString(), "DrvCheck");
                }
                else
                {
                    Utilities.FrameworkDebugOutput("first DriverList line is empty!", "DrvCheck");
                }
            }
            catch (Exception e)
            {
                Utilities.FrameworkDebugOutput("Exception caught: " + e.Message, "DrvCheck");
            }

            // Cleared on every path so that the adapter query in CheckDrivers starts with an empty
            // DriverList.
            DriverList.Clear();
            return Windows10;
        }

        /// <summary>
        /// Sorts each wmic output line: null, empty and "Version"-header lines are dropped, the
        /// adapter header sets FieldPos, and every other line is appended to DriverList.
        /// </summary>
        private void ProcessAuthResponse(String response)
        {
            if (!String.IsNullOrEmpty(response) && !response.StartsWith("Version"))
            {
                if (response.StartsWith("AdapterCompatibility"))
                {
                    // Example: in a header starting "AdapterCompatibility  DriverDate", DriverDate
                    // sits at 22, so CARDNAME gets POS 0 and LEN 22. wmic pads every row to the
                    // same columns, so these offsets fit the data lines. Name is the last column
                    // and gets no length.
                    FieldPos[CARDNAME, POS] = response.IndexOf("AdapterCompatibility");
                    FieldPos[DRVDATE, POS] = response.IndexOf("DriverDate");
                    FieldPos[DRVVERS, POS] = response.IndexOf("DriverVersion");
                    FieldPos[DESCR, POS] = response.IndexOf("Name");

                    FieldPos[CARDNAME, LEN] = FieldPos[DRVDATE, POS] - FieldPos[CARDNAME, POS];
                    FieldPos[DRVDATE, LEN] = FieldPos[DRVVERS, POS] - FieldPos[DRVDATE, POS];
                    FieldPos[DRVVERS, LEN] = FieldPos[DESCR, POS] - FieldPos[DRVVERS, POS];
                }
                else
                {
                    DriverList.Add(response);
                }
            }
        }


        /// <summary>
        /// Shared buffer: the output handler thread fills it, the code reads it after WaitForExit,
        /// and CheckWindows10 clears it.
        /// </summary>
        private List<String> DriverList { get; set; }
        private string IE_process;
        private bool IsWindows10;
        private const int CARDNAME = 0;
        private const int DRVDATE = 1;
        private const int DRVVERS = 2;
        private const int DESCR = 3;
        private const int POS = 0;
        private const int LEN = 1;
        /// <summary>
        /// Rows are indexed by CARDNAME to DESCR and columns by POS and LEN. The values are
        /// refreshed whenever a header line arrives and are kept between calls.
        /// </summary>
        private int[,] FieldPos = new int[4, 2];
        /// <summary>
        /// Defaults used when the parameterless constructor is called; dates are yyyyMMdd and
        /// versions use the two-part form parsed in CheckDrivers.
        /// </summary>
        private int NVidiaMinVersion = 139077;
        private int NVidiaMinDate = 20180123;
        private int IntelMinVersion = 154000;
        private int IntelMinDate = 20150115;
        /// <summary>
        /// These replace IntelMinVersion and IntelMinDate when CheckWindows10 returns false.
        /// </summary>
        private int IntelWin7MinVersion = 144000;
        private int IntelWin7MinDate = 20160101;
    }
}
