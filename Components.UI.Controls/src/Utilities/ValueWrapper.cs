using System.Collections.Generic;

namespace Components.UI.Controls.Utilities
{
    /// <summary>A value of any type kept in one dictionary of changes.</summary>
    public interface IValueWrapper
    {
        object Value { get; }
    }

    public class ValueWrapper<T> : IValueWrapper
    {
        public ValueWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        object IValueWrapper.Value
        {
            get { return Value; }
        }
    }

    public static class ValueWrapperExtensions
    {
        /// <summary>Stores <paramref name="value"/> under <paramref name="key"/>, wrapped unless it is a wrapper already.</summary>
        public static void AddOrUpdate<TKey, T>(this IDictionary<TKey, IValueWrapper> values, TKey key, T value)
        {
            values[key] = value as IValueWrapper ?? new ValueWrapper<T>(value);
        }

        /// <summary>True when <paramref name="key"/> is present and holds a value of type T.</summary>
        public static bool TryGetWrappedValue<TKey, T>(this IDictionary<TKey, IValueWrapper> values, TKey key, out ValueWrapper<T> value)
        {
            IValueWrapper found;
            value = values.TryGetValue(key, out found) ? found as ValueWrapper<T> : null;
            return value != null;
        }
    }
}
