using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Framework.UI.Admin.FileCopy;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Copies one file in the background with the system's copy (CopyFileEx), reporting progress
    /// in percent. Setting pbCancel to 1 aborts the copy. FileCopyCompleted always ends it.
    /// </summary>
    public class Robocopy
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, CopyCallBackDelegate lpProgressRoutine, IntPtr lpData, ref int pbCancel, uint dwCopyFlags);

        public int pbCancel;

        public event EventHandler<CopyProgressEventArgs> CopyProgress;
        public event EventHandler<FileCopyCompletedEventArgs> FileCopyCompleted;

        public void CopyFile(string source, string destination)
        {
            Task.Run(() =>
            {
                bool ok = false;
                try
                {
                    CopyCallBackDelegate progress = (total, transferred, streamSize, streamTransferred, streamNumber, reason, hSource, hDestination, data) =>
                    {
                        CopyProgress?.Invoke(this, new CopyProgressEventArgs(total == 0 ? 100.0 : transferred * 100.0 / total));
                        return pbCancel != 0 ? CopyProgressResult.PROGRESS_CANCEL : CopyProgressResult.PROGRESS_CONTINUE;
                    };
                    ok = CopyFileEx(source, destination, progress, IntPtr.Zero, ref pbCancel, 0);
                    GC.KeepAlive(progress);
                }
                finally
                {
                    FileCopyCompleted?.Invoke(this, new FileCopyCompletedEventArgs(ok));
                }
            });
        }
    }
}

namespace Framework.UI.Admin.FileCopy
{
    public class CopyProgressEventArgs : EventArgs
    {
        public CopyProgressEventArgs(double percentage)
        {
            this.percentage = percentage;
        }

        public readonly double percentage;
    }

    public class FileCopyCompletedEventArgs : EventArgs
    {
        public FileCopyCompletedEventArgs(bool successful)
        {
            Successful = successful;
        }

        public bool Successful { get; private set; }
    }
}
