using System.Collections;
using System.Collections.Generic;

namespace Framework.UI
{
    /// <summary>
    /// A list that several threads may use at once; enumerating walks a copy.
    /// </summary>
    public class ThreadSafeList<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public void Add(T item)
        {
            lock (_items) _items.Add(item);
        }

        public bool Remove(T item)
        {
            lock (_items) return _items.Remove(item);
        }

        public void Clear()
        {
            lock (_items) _items.Clear();
        }

        public bool Contains(T item)
        {
            lock (_items) return _items.Contains(item);
        }

        public T[] ToArray()
        {
            lock (_items) return _items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
