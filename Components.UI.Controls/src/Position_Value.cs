using System.Collections.Generic;
using System.ComponentModel;

namespace Components.UI.Controls
{
    /// <summary>A T-bar reading (its position or direction) that tells listeners when it changes.</summary>
    public class Position_Value<T> : INotifyPropertyChanged
    {
        private T _value;

        public Position_Value(T value)
        {
            _value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Setting a different value raises PropertyChanged for <see cref="TBarDirection.DirectionCheck"/>.</summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TBarDirection.DirectionCheck)));
            }
        }
    }

    public enum TBarDirection
    {
        NOT_SET,
        NONE,
        AT_TOP,
        AT_BOTTOM,
        GOING_UP,
        GOING_DOWN,
        HELD_IN_MIDDLE,
        keep,
        DirectionCheck
    }

    /// <summary>Where an overlay stands in the take-off sequence while the switcher runs in Ross mode.</summary>
    public enum RossMode
    {
        NotInRossMode,
        InRossMode_NormalOnOutput,
        InRossMode_IsManualTakingOn,
        InRossMode_IsTakingOff,
        InRossMode_IsNormalTakingOff,
        InRossMode_WillBeTakenOff,
        InRossMode_WillBeIgnored
    }
}
