using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Framework.UI.Video
{
	/// <summary>
	/// Observable collection that may be changed from any thread. Each change to the items runs
	/// under one lock; the change notice is raised after the lock is let go, so a handler that
	/// takes locks of its own cannot deadlock against another thread's change.
	/// </summary>
	public class ThreadSafeObservableCollection<T> : ObservableCollection<T>, System.IDisposable
	{
		private readonly object _lock = new object();

		public ThreadSafeObservableCollection()
		{
		}

		public ThreadSafeObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		protected override void InsertItem(int index, T item)
		{
			lock (_lock) { Items.Insert(index, item); }
			Notify(true, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
		}

		protected override void RemoveItem(int index)
		{
			T item;
			lock (_lock)
			{
				item = Items[index];
				Items.RemoveAt(index);
			}
			Notify(true, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
		}

		protected override void SetItem(int index, T item)
		{
			T old;
			lock (_lock)
			{
				old = Items[index];
				Items[index] = item;
			}
			Notify(false, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
		}

		protected override void MoveItem(int oldIndex, int newIndex)
		{
			T item;
			lock (_lock)
			{
				item = Items[oldIndex];
				Items.RemoveAt(oldIndex);
				Items.Insert(newIndex, item);
			}
			Notify(false, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
		}

		protected override void ClearItems()
		{
			lock (_lock) { Items.Clear(); }
			Notify(true, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Set once the owner lets the collection go; workers still filling it check it and stop.
		/// </summary>
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
		}

		private void Notify(bool countChanged, NotifyCollectionChangedEventArgs e)
		{
			if (countChanged) OnPropertyChanged(new PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(e);
		}
	}
}
