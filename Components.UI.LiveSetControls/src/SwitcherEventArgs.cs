using System;
using Components.UI.VideoControls.Interfaces;

// Raised by the switcher's keyers and by the live set layer (LiveSetModel), so they stand below both.
namespace Components.UI.Switcher
{
    /// <summary>A keyer asks its M/E to delegate it.</summary>
    public class DelegatedEventArgs : EventArgs
    {
        public DelegatedEventArgs(DelegateAction action)
        {
            Action = action;
        }

        public DelegateAction Action { get; private set; }
    }

    /// <summary>Zoom and pan speeds from a LiveSet controller.</summary>
    public class TBarSpeedChangedEventArgs : EventArgs
    {
        public TBarSpeedChangedEventArgs(bool isHoloset, double zoomSpeed, double panXSpeed, double panYSpeed)
        {
            IsHoloset = isHoloset;
            ZoomSpeed = zoomSpeed;
            PanXSpeed = panXSpeed;
            PanYSpeed = panYSpeed;
        }

        public bool IsHoloset { get; private set; }

        public double ZoomSpeed { get; private set; }

        public double PanXSpeed { get; private set; }

        public double PanYSpeed { get; private set; }
    }
}
