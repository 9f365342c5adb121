// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Google.ProtocolBuffers.Collections
{
	public interface IPopsicleList<T> : IList<T>
	{
		void Add(IEnumerable<T> collection);
	}

	/// <summary>
	/// A list that can be frozen once: after MakeReadOnly every change throws.
	/// </summary>
	public sealed class PopsicleList<T> : IPopsicleList<T>, IList
	{
		private readonly List<T> items = new List<T>();
		private bool readOnly;

		public void MakeReadOnly()
		{
			readOnly = true;
		}

		private void ValidateModification()
		{
			if (readOnly)
			{
				throw new NotSupportedException("List is read-only");
			}
		}

		public void Add(IEnumerable<T> collection)
		{
			ValidateModification();
			ThrowHelper.ThrowIfNull(collection, "collection");
			foreach (T item in collection)
			{
				ThrowHelper.ThrowIfNull(item, "collection");
				items.Add(item);
			}
		}

		public T this[int index]
		{
			get { return items[index]; }
			set { ValidateModification(); items[index] = value; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsReadOnly
		{
			get { return readOnly; }
		}

		public void Add(T item)
		{
			ValidateModification();
			items.Add(item);
		}

		public void Clear()
		{
			ValidateModification();
			items.Clear();
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			ValidateModification();
			items.Insert(index, item);
		}

		public bool Remove(T item)
		{
			ValidateModification();
			return items.Remove(item);
		}

		public void RemoveAt(int index)
		{
			ValidateModification();
			items.RemoveAt(index);
		}
	
		bool IList.IsFixedSize
		{
			get { return readOnly; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (T)value; }
		}

		int IList.Add(object value)
		{
			Add((T)value);
			return items.Count - 1;
		}

		bool IList.Contains(object value)
		{
			return value is T && Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return value is T ? IndexOf((T)value) : -1;
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			if (value is T)
			{
				Remove((T)value);
			}
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return items; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}
	}
}
