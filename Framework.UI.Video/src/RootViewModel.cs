using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace Framework.UI.Video
{
	/// <summary>
	/// Top of a view-model tree and its own Owner. It holds the lock that guards every record
	/// builder in the tree and the list of open change blocks. While a block is open,
	/// ChangedAndSync only marks the change; the tree is written when the last block closes.
	/// </summary>
	public class RootViewModel : ViewModel
	{
		public readonly object _ProtoDataLock = new object();

		private List<ChangeBlock> _changeBlocks = new List<ChangeBlock>();

		public RootViewModel()
			: base(null, null)
		{
			_owner = this;
		}

		/// <summary>
		/// True while any change block is open on this root.
		/// </summary>
		public bool Changing
		{
			get
			{
				lock (_changeBlocks)
				{
					return _changeBlocks.Count > 0;
				}
			}
		}

		/// <summary>
		/// Takes in the newest record data. A root with no record has nothing to take.
		/// </summary>
		public virtual bool Sync()
		{
			return true;
		}

		/// <summary>
		/// Writes the changed tree out. Inside a change block the write waits for the block, and
		/// true is returned. False means the record was changed elsewhere first: the view models
		/// now show that data and the caller repeats its edit.
		/// </summary>
		public virtual bool ChangedAndSync()
		{
			if (Changing) return true;
			return Commit();
		}

		/// <summary>
		/// Closes the block and writes the tree once no other block is open. When the write fails
		/// the block stays open, so the caller's repeated edit is still gathered into one write.
		/// </summary>
		public virtual bool ChangedAndSync(ChangeBlock block)
		{
			lock (_changeBlocks)
			{
				_changeBlocks.Remove(block);
				if (_changeBlocks.Count > 0) return true;
			}
			if (Commit()) return true;
			lock (_changeBlocks)
			{
				_changeBlocks.Add(block);
			}
			return false;
		}

		/// <summary>
		/// Builds every dirty child into this root's records. A root with no record has nowhere
		/// further to write.
		/// </summary>
		protected virtual bool Commit()
		{
			SyncProto();
			return true;
		}

		/// <summary>
		/// Opens on creation, with the root's newest data taken in first. Disposing a block that
		/// was not passed to ChangedAndSync writes what it gathered.
		/// </summary>
		public class ChangeBlock : IDisposable
		{
			public ChangeBlock(RootViewModel owner)
			{
				Owner = owner;
				if (!Owner.Changing)
				{
					Owner.Sync();
				}
				lock (Owner._changeBlocks)
				{
					Owner._changeBlocks.Add(this);
				}
			}

			public RootViewModel Owner { get; private set; }

			public void Dispose()
			{
				bool open;
				lock (Owner._changeBlocks)
				{
					open = Owner._changeBlocks.Contains(this);
				}
				if (open)
				{
					Owner.ChangedAndSync(this);
					lock (Owner._changeBlocks)
					{
						Owner._changeBlocks.Remove(this);
					}
				}
			}
		}
	}

	/// <summary>
	/// Root view model bound to one engine record, named by fcName. The record is read at
	/// creation and again whenever the engine reports a change; edits are written back through
	/// ChangedAndSync.
	/// </summary>
	public class RootViewModel<T> : RootViewModel where T : IBuilderLite
	{
		protected VmStateData<T> _StateData;

		/// <summary>
		/// Raised after a change made elsewhere has been taken into the view models.
		/// </summary>
		public event EventHandler DataChanged;

		public RootViewModel(string fcName)
		{
			_StateData = new VmStateData<T>(fcName);
			_StateData.Sync();
			AddData(_StateData.GetBuilder());
			Init();
			// A record the engine has just created takes the view models' defaults.
			if (((IVmStateData)_StateData).RequiresRestoreDefaults())
			{
				RestoreDefaults(false);
			}
			_StateData.DataChanged += OnStateDataChanged;
		}

		public override bool Sync()
		{
			if (Changing) return false;
			lock (_ProtoDataLock)
			{
				IMessageLite shown = _buffers[0].WeakBuild();
				bool result = _StateData.Sync();
				TakeStateData(shown);
				return result;
			}
		}

		protected override bool Commit()
		{
			lock (_ProtoDataLock)
			{
				SyncProto();
				IMessageLite shown = _buffers[0].WeakBuild();
				bool result = _StateData.ChangedAndSync();
				TakeStateData(shown);
				return result;
			}
		}

		/// <summary>
		/// Shows the state's builder, which may be a new object, and pushes whatever differs from
		/// what was shown before into the view models.
		/// </summary>
		private void TakeStateData(IMessageLite shown)
		{
			IBuilderLite current = _StateData.GetBuilder();
			IBuilderLite previous = _buffers[0];
			_buffers[0] = current;
			if (!ReferenceEquals(previous, current) || !shown.Equals(current.WeakBuild()))
			{
				SetNewData(shown.WeakToBuilder(), current);
			}
		}

		private void OnStateDataChanged(object sender, EventArgs e)
		{
			Sync();
			if (DataChanged != null) DataChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Root view model for a record whose changes the engine signals as events.
	/// </summary>
	public class RootViewModelEvent<T> : RootViewModel<T> where T : IBuilderLite
	{
		public RootViewModelEvent(string fcName)
			: base(fcName)
		{
		}
	}
}
