using System;
using System.ComponentModel;
using System.Drawing;
using Components.UI.VideoControls;

namespace Components.UI.Switcher.Interfaces.Models
{
    public class Scale
    {
        public double Horizontoal { get; set; } = 1.0;

        public double Vertical { get; set; } = 1.0;
    }

    public class Rotation
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }

    /// <summary>Crop edges in percent of the picture; Feather is the edge softness.</summary>
    public class Crop
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public double Feather { get; set; }
    }

    /// <summary>Where a keyer or row source sits in the picture: offset, scale, rotation, crop, border, layer and tracking.</summary>
    public interface IPositioning : INotifyPropertyChanged
    {
        event EventHandler<PositioningChangedEventArgs> Changed;

        PointF Position { get; set; }
        Scale Scale { get; set; }
        Rotation Rotation { get; set; }
        Crop Crop { get; set; }
        bool KeepAspectRatio { get; set; }
        bool IsPositioningEnabled { get; set; }
        bool IsCropEnabled { get; set; }
        /// <summary>Both positioning and crop: reads true when either is on, sets both.</summary>
        bool IsPositionAndCropEnabled { get; set; }
        bool IsApplyToCompsEnabled { get; set; }
        int ZIndex { get; set; }
        bool IsTrackingEnabled { get; set; }
        /// <summary>The column index followed when tracking; -1 for none.</summary>
        int TrackingSource { get; set; }
        bool IsLockedToVirtualSet { get; set; }
        double Parallex { get; set; }
        bool IsBorderEnabled { get; set; }
        int BorderIndex { get; set; }
        BorderPreset[] BorderPresets { get; }
        /// <summary>The file of the selected border preset.</summary>
        string BorderPath { get; }
        bool IsPositioningStarted { get; set; }

        void ResetPositionAndCropData();
    }

    public class PositioningChangedEventArgs : EventArgs
    {
        public PositioningChangedEventArgs(object view, PositioningChangeType changeType, IPositioning positioning)
        {
            View = view;
            ChangeType = changeType;
            Positioning = positioning;
        }

        /// <summary>The owner of the positioning: a keyer (IDsk) or a row (RowOptionsModel).</summary>
        public object View { get; }

        public PositioningChangeType ChangeType { get; }

        public IPositioning Positioning { get; }
    }
}
