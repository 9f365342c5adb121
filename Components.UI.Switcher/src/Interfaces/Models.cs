using System;

namespace Components.UI.Switcher.Interfaces.Models
{
    /// <summary>The T-bar of a layer: its position and its take/auto-take buttons.</summary>
    public interface ITBar
    {
        event EventHandler StatusChanged;

        event EventHandler<TBarEventArgs> TakePushed;

        event EventHandler<TBarEventArgs> AutoTakePushed;

        event EventHandler<PositionChangedEventArgs> PositionChanged;

        event EventHandler RehearsalStopped;

        bool HasTaken { get; set; }

        bool IsTaking { get; set; }

        bool IsReverse { get; set; }

        double Position { get; set; }
    }

    /// <summary>A take or auto-take on a T-bar; View is the layer panel that owns the T-bar.</summary>
    public class TBarEventArgs : EventArgs
    {
        public TBarEventArgs(ITBar tbar, object view)
        {
            TBar = tbar;
            View = view;
        }

        public ITBar TBar { get; private set; }

        public object View { get; private set; }

        public bool Rehearsal { get; set; }

        public bool CreatedByDelegate { get; set; }

        public bool? DirectionalValue { get; set; }

        public double? TransitionSpeed { get; set; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(double oldPosition, double newPosition)
        {
            OldPosition = oldPosition;
            NewPosition = newPosition;
        }

        public double OldPosition { get; private set; }

        public double NewPosition { get; private set; }
    }

    /// <summary>The effect a layer transitions with.</summary>
    public interface ITransition
    {
        event EventHandler<TransitionChangeEventArgs> Changed;

        /// <summary>The playback time: the speed setting times the effect's duration.</summary>
        double Speed { get; }

        int SourceIndex { get; set; }

        bool Reverse { get; set; }

        string EffectPath { get; }

        string AudioPathFwd { get; }

        string AudioPathRev { get; }

        /// <summary>The effect's own length.</summary>
        double Duration { get; set; }

        bool PingPong { get; }

        string SourceName { get; }

        /// <summary>On while the effect loads.</summary>
        bool IsLoading { get; set; }
    }

    public class TransitionChangeEventArgs : EventArgs
    {
        public TransitionChangeEventArgs(ITransition transition, object model)
        {
            Transition = transition;
            Model = model;
        }

        public ITransition Transition { get; private set; }

        public object Model { get; private set; }
    }
}
