using System.Collections;
using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// Small helpers the control-surface delegates use on bit masks, shortcut names and lists.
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

        /// <summary>The mask as a number: bit i set gives 2^i.</summary>
        public static int ToInt(this BitArray bits)
        {
            int value = 0;
            for (int i = 0; i < bits.Length && i < 32; i++)
                if (bits[i])
                    value |= 1 << i;
            return value;
        }

        /// <summary>The text without <paramref name="end"/> when it ends with it, else the text unchanged.</summary>
        public static string RemoveStrFromEnd(this string s, string end)
        {
            return s.EndsWith(end, StringComparison.Ordinal) ? s.Substring(0, s.Length - end.Length) : s;
        }

        /// <summary>The text <paramref name="count"/> times, numbered from <paramref name="first"/> ("a", 3, 1 gives a1, a2, a3).</summary>
        public static IEnumerable<string> RepeatStringWithIndexAppended(this string s, int count, int first)
        {
            for (int i = 0; i < count; i++)
                yield return s + (first + i);
        }
    }
}
