/*
 * Runs delegates while catching every exception they throw and passing it to LogException, which
 * writes the first known source line and the full exception text to the framework's debug output
 * and posts a warning notification. A null delegate is ignored without running anything.
 */
using System;
using System.Diagnostics;
using Components.UI.Config;
using FrameWork.Win32Utilities;

namespace Framework.Publishing {
    public class ExceptionLogger {
        #region Actions
        #region Methods
        public static void PerformActionAndLogExceptions(Action action) {
            if (action == null) {
                return;
            }

            try {
                action();
            } catch (Exception e) {
                LogException(e);
            }
        }

        public static void PerformActionAndLogExceptions<T>(Action<T> action, T parameter) {
            if (action == null) {
                return;
            }

            try {
                action(parameter);
            } catch (Exception e) {
                LogException(e);
            }
        }

        /// <summary>
        /// The parameters array reaches the action as a single argument, not as separate calls per
        /// item.
        /// </summary>
        public static void PerformActionAndLogExceptions(Action<object[]> action, params object[] parameters) {
            if (action == null) {
                return;
            }

            try {
                action(parameters);
            } catch (Exception e) {
                LogException(e);
            }
        }
        #endregion Methods
        #endregion Actions

        #region Methods
        /// <summary>
        /// Scans frames from the throw site outward and stops at the first with a line number above
        /// zero; when no frame carries line information, as without debug symbols, 0 is logged.
        /// </summary>
        public static void LogException(Exception e) {
            StackTrace trace = new StackTrace(e, true);
            int lineNumber = 0;

            for (int i = 0; i < trace.FrameCount && lineNumber <= 0; ++i) {
                lineNumber = trace.GetFrame(i).GetFileLineNumber();
            }

            Utilities.FrameworkDebugOutput("Exception on Line Number: " + lineNumber.ToString(), "WPF");
            Utilities.FrameworkDebugOutput(e.ToString(), "WPF");

            NotificationSystem.Instance.AddMessage("Exception Logged.", PriorityLevel.Warning);
        }
        #endregion Methods
    }
}
