using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Components.UI.Controls
{
    /// <summary>
    /// A bindable object whose properties keep their values in one dictionary by name;
    /// setting a value that differs (another object, or an unequal value or string) raises PropertyChanged for it.
    /// </summary>
    public abstract class DynamicBindableObject : INotifyPropertyChanged
    {
        protected Dictionary<string, object> m_DictonaryValues = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The dispatcher of the thread that built the object.</summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        /// <summary>The stored value, or default(T) when the property was never set.</summary>
        public T GetPropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            object value;
            return m_DictonaryValues.TryGetValue(propertyName, out value) && value != null ? (T)value : default(T);
        }

        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            object old;
            // Values and strings compare by value, other objects by identity: an object's own
            // Equals may read members a placeholder has not set yet.
            if (m_DictonaryValues.TryGetValue(propertyName, out old) && (old is string || old is System.ValueType ? Equals(old, value) : ReferenceEquals(old, value)))
                return;
            m_DictonaryValues[propertyName] = value;
            NotifyPropertyChanged(propertyName);
        }

        protected void SetPropertyValue(object value, [CallerMemberName] string propertyName = null)
        {
            SetPropertyValue<object>(propertyName, value);
        }

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
