using System;

namespace Components.UI.Switcher
{
    /// <summary>A lever (T-bar) moved to a new position.</summary>
    public class PositionValueEventArgs : EventArgs
    {
        public PositionValueEventArgs(double newValue)
        {
            dNewValue = newValue;
        }

        public double dNewValue { get; }
    }
}
