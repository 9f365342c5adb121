/*
 * Event data carrying a clip count and a still count, fixed at construction and exposed as
 * read-only fields.
 */
using System;

namespace Components.UI.FileBrowsers
{
    public class RecentFilesChangedEventArgs : EventArgs
    {
        public readonly int ClipCount;

        public readonly int StillCount;

        public RecentFilesChangedEventArgs(int cntClip, int cntStill)
        {
            ClipCount = cntClip;
            StillCount = cntStill;
        }
    }
}
