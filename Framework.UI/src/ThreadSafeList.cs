using System.Collections;
using System.Collections.Generic;

namespace Framework.UI
{
    /// <summary>
    /// A list that several threads may use at once; enumerating walks a copy. A list (IList), as the
    /// view models' data bindings fill list properties.
    /// </summary>
    public class ThreadSafeList<T> : IList<T>, IList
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

        public T this[int index]
        {
            get { lock (_items) return _items[index]; }
            set { lock (_items) _items[index] = value; }
        }

        public int IndexOf(T item)
        {
            lock (_items) return _items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            lock (_items) _items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            lock (_items) _items.RemoveAt(index);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_items) _items.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly => false;

        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => true;

        object ICollection.SyncRoot => _items;

        object IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }

        int IList.Add(object value)
        {
            lock (_items) { _items.Add((T)value); return _items.Count - 1; }
        }

        bool IList.Contains(object value) => value is T && Contains((T)value);

        int IList.IndexOf(object value) => value is T ? IndexOf((T)value) : -1;

        void IList.Insert(int index, object value) => Insert(index, (T)value);

        void IList.Remove(object value)
        {
            if (value is T) Remove((T)value);
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            lock (_items) ((ICollection)_items).CopyTo(array, index);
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
