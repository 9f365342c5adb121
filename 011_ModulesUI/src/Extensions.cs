using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// Collection helper the control-surface delegates call as System.Extensions.ForEach.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Runs the action on each item. Not an extension method, so it does not clash with
        /// Components.UI.Controls.ControlsHelper.ForEach.
        /// </summary>
        public static void ForEach<T>(IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}
