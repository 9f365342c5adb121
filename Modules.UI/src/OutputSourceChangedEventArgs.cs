using System;
using Modules.UI.OutputConfig;

namespace Modules.UI
{
    /// <summary>
    /// Names the output row whose video source has changed.
    /// </summary>
    public class OutputSourceChangedEventArgs : EventArgs
    {
        public OutputSourceChangedEventArgs(OutputConfigRow row)
        {
            Row = row;
        }

        public OutputConfigRow Row { get; private set; }
    }
}
