using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Copies one file with the system file copy on a background task, reporting progress in
    /// percent and, at the end, whether the copy succeeded. Setting pbCancel to a non-zero value
    /// cancels the copy at its next progress report.
    /// </summary>
    public class FileCopy
    {
        public class CopyProgressEventArgs : EventArgs
        {
            public double percentage;
        }

        public class FileCopyCompletedEventArgs : EventArgs
        {
            public bool Successful { get; set; }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, CopyCallBackDelegate lpProgressRoutine, IntPtr lpData, ref int pbCancel, uint dwCopyFlags);

        public event EventHandler<CopyProgressEventArgs> CopyProgress;
        public event EventHandler<FileCopyCompletedEventArgs> FileCopyCompleted;

        public int pbCancel;

        public void CopyFile(string source, string destination)
        {
            Task.Run(() =>
            {
                CopyCallBackDelegate progress = (total, transferred, streamSize, streamTransferred, stream, reason, hSource, hDestination, data) =>
                {
                    if (total > 0 && CopyProgress != null)
                        CopyProgress(this, new CopyProgressEventArgs { percentage = transferred * 100.0 / total });
                    return pbCancel != 0 ? CopyProgressResult.PROGRESS_CANCEL : CopyProgressResult.PROGRESS_CONTINUE;
                };
                int cancel = 0;
                bool successful = CopyFileEx(source, destination, progress, IntPtr.Zero, ref cancel, 0) && pbCancel == 0;
                GC.KeepAlive(progress);
                if (FileCopyCompleted != null)
                    FileCopyCompleted(this, new FileCopyCompletedEventArgs { Successful = successful });
            });
        }
    }

    /// <summary>
    /// The copier the media importer uses.
    /// </summary>
    public class Robocopy : FileCopy
    {
    }
}
