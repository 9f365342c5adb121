using System;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Raised when a crosspoint row is switched to another source; the row is read back through
    /// IHasCrosspointRows.GetCrosspointSource.
    /// </summary>
    public class CrosspointRowChangedSourceEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised when a transition's direction (normal, reverse, ping-pong) changes.
    /// </summary>
    public class TransitionDirectionChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Carries the name of the rate preset picked: "slow", "medium", "fast" or "cut".
    /// </summary>
    public class RatePresetChangedEventArgs : EventArgs
    {
        public RatePresetChangedEventArgs(string ratePreset)
        {
            RatePreset = ratePreset;
        }

        public string RatePreset { get; private set; }
    }
}
