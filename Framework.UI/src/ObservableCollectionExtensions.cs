using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one (one Add notification each).
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
