using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace Framework.UI
{
    /// <summary>
    /// Watches the UI thread it is made on. A background thread hands that thread an empty job
    /// and, when the job waits longer than the threshold, writes to the trace how long the UI
    /// thread was blocked. It stops when the dispatcher shuts down.
    /// </summary>
    public class UiBlockDetector
    {
        public UiBlockDetector(int thresholdMilliseconds)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            new Thread(() =>
            {
                var done = new ManualResetEventSlim();
                while (!dispatcher.HasShutdownStarted)
                {
                    done.Reset();
                    Stopwatch watch = Stopwatch.StartNew();
                    dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(done.Set));
                    if (!done.Wait(thresholdMilliseconds))
                    {
                        while (!done.Wait(1000) && !dispatcher.HasShutdownStarted) { }
                        Trace.WriteLine(string.Format("UI thread blocked for {0} ms", watch.ElapsedMilliseconds));
                    }
                    Thread.Sleep(thresholdMilliseconds);
                }
            }) { IsBackground = true, Name = "UiBlockDetector" }.Start();
        }
    }
}
