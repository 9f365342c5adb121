using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace Modules.UI
{
    /// <summary>
    /// Watches the dispatcher of the thread that creates it: a background thread posts an empty
    /// call to it every threshold and writes a trace line whenever one waits longer than the
    /// threshold (milliseconds) to run. It stops when the dispatcher shuts down.
    /// </summary>
    public class UiBlockDetector
    {
        public UiBlockDetector(int thresholdMs)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            var thread = new Thread(() =>
            {
                while (!dispatcher.HasShutdownStarted)
                {
                    var watch = Stopwatch.StartNew();
                    DispatcherOperation op = dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => { }));
                    if (op.Wait(TimeSpan.FromMilliseconds(thresholdMs)) != DispatcherOperationStatus.Completed)
                    {
                        if (op.Wait() != DispatcherOperationStatus.Completed)
                            return;
                        Trace.WriteLine("UI thread blocked for " + watch.ElapsedMilliseconds + " ms", "UiBlockDetector");
                    }
                    Thread.Sleep(thresholdMs);
                }
            });
            thread.IsBackground = true;
            thread.Name = "UiBlockDetector";
            thread.Start();
        }
    }
}
