using System;
using System.Windows;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// The live set view moves to a new zoom (scale) and pan (offset). IsTracking is set while the
    /// user drags, when the move should follow at once rather than animate.
    /// </summary>
    public class LiveSetPresetChangedEventArgs : EventArgs
    {
        public LiveSetPresetChangedEventArgs(double newScale, Point newOffset, bool isTracking)
        {
            NewScale = newScale;
            NewOffset = newOffset;
            IsTracking = isTracking;
        }

        public double NewScale { get; private set; }

        public Point NewOffset { get; private set; }

        public bool IsTracking { get; private set; }
    }
}
