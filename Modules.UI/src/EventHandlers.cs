/*
 * Provides a generic EventArgs that carries one value, plus null-safe extension methods for
 * raising events. Each Raise overload returns without doing anything when no handler is attached,
 * so callers can raise an event field directly without checking it for null first.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Modules.UI
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }
        public T Value { get; private set; }
    }

    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
    public static class EventRaiser
    {
        public static void Raise(this EventHandler handler, object sender)
        {
            if (handler == null)
                return;

            handler(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the raw value in a new EventArgs&lt;T&gt;, so subscribers read it from Value.
        /// </summary>
        public static void Raise<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            if (handler == null)
                return;

            handler(sender, new EventArgs<T>(value));
        }

        public static void Raise<T>(this EventHandler<T> handler, object sender, T value) where T : EventArgs
        {
            if (handler == null)
                return;

            handler(sender, value);
        }

        public static void Raise<T>(this EventHandler<EventArgs<T>> handler, object sender, EventArgs<T> value)
        {
            if (handler == null)
                return;

            handler(sender, value);
        }
    }
}
