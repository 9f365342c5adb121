/*
 * Turns shortcut events into XML message strings and delivers each one to every recorder that is
 * currently recording. Each recorder raises ShortcutRecorded with the message and the milliseconds
 * measured on its own stopwatch. A static list guarded by SyncContext holds the active recorders:
 * Record adds, Stop removes, and IsRecording is membership in that list. Because
 * ProcessCommunications is static, either input handler reaches all active recorders, whichever
 * instance it is attached to.
 */
using Components.UI.Shortcuts;
using FrameWork.Communication3.CLR.Experimental;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Macros
{
    internal sealed class ShortcutRecorder : BaseNotifier
    {
        private bool _IsEnabled;
        private Stopwatch Timer;
        private static object SyncContext;
        private static List<ShortcutRecorder> Recorders;
        /// <summary>
        /// Stopwatch ticks per millisecond; with a frequency of 10,000,000 ticks per second this is
        /// 10000, so 25000 elapsed ticks read as 2.5 ms.
        /// </summary>
        private static double Frequency = (Stopwatch.Frequency / 1000.0);
        public bool IsRecording
        {
            get
            {
                bool value = false;
                lock (SyncContext)
                {
                    value = Recorders.Contains(this);
                }
                return value;
            }
        }
        public bool IsEnabled
        {
            get
            {
                bool value = false;
                lock (SyncObject)
                {
                    value = this._IsEnabled;
                }
                return value;
            }
            set
            {
                // The old value is read before the write, so notification happens only on a real
                // change or when ForceNotification is set; turning a recording recorder off stops
                // it.
                bool isEnabled = IsEnabled;
                lock (SyncObject)
                {
                    this._IsEnabled = value;
                }
                if (ForceNotification || (IsEnabled != isEnabled))
                {
                    if (!(IsEnabled) && IsRecording)
                    {
                        Stop();
                    }

                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        public event ShortcutRecorderEventHandler ShortcutRecorded;

        static ShortcutRecorder()
        {
            SyncContext = new object();
            Recorders = new List<ShortcutRecorder>();
        }
        public ShortcutRecorder()
        {
            this.IsEnabled = true;
            this.Timer = new Stopwatch();
        }
        /// <summary>
        /// Pausing stops the stopwatch without resetting it, so time resumes counting from where it
        /// stopped.
        /// </summary>
        public void Pause()
        {
            if (!(this.IsRecording))
            {
                return;
            }

            this.Timer.Stop();
        }
        /// <summary>
        /// Starts the stopwatch in every case except when this recorder is recording and the
        /// stopwatch is already running.
        /// </summary>
        public void Resume()
        {
            if ((this.IsRecording) && (this.Timer.IsRunning))
            {
                return;
            }

            this.Timer.Start();
        }
        /// <summary>
        /// The stopwatch is reset as well as stopped, so the next recording starts measuring from
        /// zero.
        /// </summary>
        public void Stop()
        {
            if (!(this.IsRecording))
            {
                return;
            }

            this.Timer.Stop();
            this.Timer.Reset();

            lock (SyncContext)
            {
                Recorders.Remove(this);
            }

            this.NotifyPropertyChanged("IsRecording");
        }
        /// <summary>
        /// Recording does not start the stopwatch; the first delivered message does, so it is
        /// stamped 0 and later ones are timed from it.
        /// </summary>
        public void Record()
        {
            if ((this.IsRecording) || !(IsEnabled))
            {
                return;
            }

            lock (SyncContext)
            {
                ShortcutRecorder.Recorders.Add(this);
            }

            NotifyPropertyChanged("IsRecording");
        }
        /// <summary>
        /// Skips timing entirely when nobody listens. A stopwatch that is not running, for example
        /// after Pause, is started after the event is raised.
        /// </summary>
        private void TriggerRecordedEvent(CommunicationsMessageEventArgs e)
        {
            if (ShortcutRecorded == null)
            {
                return;
            }

            // Get the time in a predefined format (milliseconds)
            double time = this.Timer.ElapsedTicks / ShortcutRecorder.Frequency;

            // Raise the recorded event with the message and the elapsed time
            ShortcutRecorded(time, e.Message);

            if (!(this.Timer.IsRunning))
            {
                this.Timer.Start();
            }
        }

        /// <summary>
        /// Builds, for example, a shortcut element with name "save" and one entry child per
        /// dictionary pair (key "path", value "a"); null dictionary values become empty strings,
        /// and a non-dictionary value becomes a value attribute.
        /// </summary>
        public void OnRecordShortcut(object sender, ShortcutEventArgs eShortcut)
        {
            if (ShortcutRecorder.Recorders.Count < 1)
            {
                return;
            }
            
            XElement element = new XElement("shortcut", new XAttribute("name", eShortcut.ShortcutName));

            if (eShortcut.Value != null && eShortcut.Value is Dictionary<string, object>)
            {
                foreach (var entry in (Dictionary<string, object>)(Object)eShortcut.Value)
                {
                    XElement subElement = new XElement("entry", new object[] {
                        new XAttribute("key", entry.Key),
                        new XAttribute("value", (entry.Value == null ? "" : entry.Value))
                    });

                    element.Add(subElement);
                }
            }
            else if (eShortcut.Value != null)
            {
                // Specify a value attribute if present
                element.Add(new XAttribute("value", eShortcut.Value));
            }

            // Trigger the event in the recorder for the shortcuts
            ProcessCommunications(element.ToString());
        }

        public void OnInsertPause(object sender, ShortcutEventArgs e)
        {
            XElement element = new XElement("shortcut", new object[] {
                new XAttribute("name", "#pause")
            });

            ProcessCommunications(element.ToString());
        }

        /// <summary>
        /// Recipients are snapshotted under the lock and raised outside it, so a handler that calls
        /// Stop or Record changes the list without disturbing this loop.
        /// </summary>
        private static void ProcessCommunications(string messageElement)
        {
            List<ShortcutRecorder> recorders = null;
            lock (SyncContext)
            {
                recorders = new List<ShortcutRecorder>(Recorders);
            }

            foreach (ShortcutRecorder recorder in recorders)
            {
                recorder.TriggerRecordedEvent(new CommunicationsMessageEventArgs(messageElement));
            }
        }
    }
}
