/*
 * Runs an external helper program and watches it. Start launches it hidden at below-normal
 * priority, reads its standard output line by line to report progress, record an error code and
 * keep a link line, and polls every 100 ms until it exits or Stop is called, which kills it.
 * DeleteToken runs the same program in a token-deletion mode and waits for it to end. IsRunning,
 * guarded by SyncObject, keeps a second call from starting while one is active, and EscapeArgument
 * prepares user values for a quoted command-line argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Components.UI.Config;

namespace Framework.Publishing {
    public sealed class Plugin {
        /// <summary>
        /// Guards _IsRunning and _errcode, which both the output handler's thread and the caller's
        /// thread read and write.
        /// </summary>
        private object SyncObject = new object();
        private bool _IsRunning;
        private uint _errcode;

        public bool IsRunning {
            get {
                bool result = false;

                lock (SyncObject) {
                    result = _IsRunning;
                }

                return (result);
            }
            private set {
                lock (SyncObject) {
                    _IsRunning = value;
                }
            }
        }

        public uint ErrCode {
            get {
                uint result = 0;

                lock (SyncObject) {
                    result = _errcode;
                }

                return (result);
            }
            private set {
                lock (SyncObject) {
                    _errcode = value;
                }
            }
        }

        public string Link { get; private set; }

        /// <summary>
        /// Returns true only when the file exists, no Error line other than the all-zero code
        /// arrived, and Stop was not called; any exception, including one from starting the
        /// process, gives false, as does a call made while already running.
        /// </summary>
        public bool Start(string appLocation, string args, Action<double> progressCallback) {
            bool result = false;

            if (IsRunning) {
                return result;
            }

            IsRunning = true;
            // Cleared for each run so a link from an earlier run is not reported; ErrCode keeps
            // its last value.
            Link = string.Empty;

            try {
                if (File.Exists(appLocation)) {
                    ProcessStartInfo processInfo = new ProcessStartInfo(appLocation, args) { CreateNoWindow = true, UseShellExecute = false, WindowStyle = ProcessWindowStyle.Hidden, RedirectStandardOutput = true };
                    double lastProgress = 0;
                    bool error = false;

                    Process p = new Process { StartInfo = processInfo };
                    p.EnableRaisingEvents = true;

                    p.OutputDataReceived += new DataReceivedEventHandler(
                        (object sender, DataReceivedEventArgs dataArgs) => {
                            // Parsing errors are logged instead of escaping onto the output
                            // reader's thread; null data, which arrives when the stream closes, is
                            // ignored.
                            ExceptionLogger.PerformActionAndLogExceptions<string>(
                                (outputData) => {
                                    if (IsRunning) {
                                        string outputString = outputData;

                                        if (!string.IsNullOrEmpty(outputString)) {
                                            double progress = 0;

                                            ///[0] => start
                                            ///[*] => progres where * is between 1 and 99
                                            ///[100] => finish                                        
                                            if (double.TryParse(outputString.Replace("[", "").Replace("%]", ""), out progress)) {
                                                if (lastProgress != progress && progressCallback != null) {
                                                    // BeginInvoke runs the callback asynchronously with
                                                    // EndInvoke as its completion, so a slow callback
                                                    // does not hold up output reading and calls may
                                                    // finish out of order.
                                                    progressCallback.BeginInvoke(progress, progressCallback.EndInvoke, null);
                                                    lastProgress = progress;
                                                }
                                            } else if (outputString.StartsWith("Error:")) {
                                                string _errmsg = ErrorCodes.FormatErrorMessage(ErrorCode.None);

                                                // A line carrying the all-zero code is not an error.
                                                // Otherwise the text after "Error: " is read as hex,
                                                // so "Error: 0000001a" sets ErrCode to 26;
                                                // unparsable text leaves ErrCode unchanged but still
                                                // marks the run failed.
                                                if (!outputString.Contains(string.Format("{0:x8}", 0u))) {
                                                    try {
                                                        string errorString = outputString.Replace("Error: ", "");
                                                        if (!string.IsNullOrEmpty(errorString)) {
                                                            ErrCode = Convert.ToUInt32(errorString, 16);
                                                        }
                                                    } catch { }
                                                    error = true;
                                                }
                                            } else if (outputString.StartsWith("link:")) {
                                                // The whole line, prefix included, is kept, and a
                                                // later link line replaces an earlier one.
                                                Link = outputString;
                                            }
                                        }
                                    }
                                },
                                dataArgs.Data
                            );
                        }
                    );

                    p.Start();
                    p.PriorityClass = ProcessPriorityClass.BelowNormal;
                    p.BeginOutputReadLine();

                    // Stop clears IsRunning from another thread; this loop notices within about
                    // 100 ms, kills the process, and because the flag stays false the run returns
                    // false.
                    while (!p.HasExited) {
                        if (!IsRunning) {
                            p.Kill();
                            p.WaitForExit();
                        } else {
                            Thread.Sleep(100);
                        }
                    }

                    // Waits until the asynchronous output reader has delivered the last lines.
                    p.WaitForExit();

                    result = !error && IsRunning;
                }
            } catch {
            }

            IsRunning = false;
            return result;
        }

        /// <summary>
        /// Holds IsRunning for its duration, so it does nothing while Start runs and makes a
        /// concurrent Start return false; it waits for exit with no timeout and reports no outcome.
        /// </summary>
        public void DeleteToken(string appLocation, string username, bool ShowBrowser = false) {
            if (IsRunning) {
                return;
            }

            IsRunning = true;

            try {
                if (File.Exists(appLocation)) {
                    // The escaped name is wrapped in quotes so spaces and quotes in it stay one
                    // argument.
                    string args = string.Format("-mode \"DeleteToken\" -user \"{0}\"", EscapeArgument(username));

                    if (ShowBrowser == true) {
                        args += " -showbrowser";
                    }

                    ProcessStartInfo processInfo = new ProcessStartInfo(appLocation, args) { CreateNoWindow = true, UseShellExecute = false, WindowStyle = ProcessWindowStyle.Hidden, RedirectStandardOutput = true };
                    Process p = new Process { StartInfo = processInfo };
                    p.Start();
                    p.WaitForExit();
                }
            } catch {
            }
            IsRunning = false;
        }

        /// <summary>
        /// Only clears the flag; Start's polling loop kills the process, and the output handler
        /// ignores lines from then on.
        /// </summary>
        public void Stop() {
            IsRunning = false;
        }

        /// <summary>
        /// Counts backslashes until the next character, writes them doubled plus one before a quote
        /// so the quote stays literal, unchanged before other characters, and doubled at the end so
        /// the caller's closing quote is not escaped. Input a"b becomes a\"b and dir\ becomes
        /// dir\\; null or empty gives an empty string.
        /// </summary>
        internal static string EscapeArgument(string value) {
            if (string.IsNullOrEmpty(value)) {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            int backslashes = 0;

            foreach (char c in value) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }

                if (c == '"') {
                    builder.Append('\\', backslashes * 2 + 1);
                } else {
                    builder.Append('\\', backslashes);
                }

                builder.Append(c);
                backslashes = 0;
            }

            builder.Append('\\', backslashes * 2);

            return builder.ToString();
        }
    }
}
