/*
 * View models for the shortcut state configuration record. The root, named by its argument or by
 * the shared default name, exposes a thread-safe collection of ShortcutEntry items bound to the
 * record's entries list. Each entry mirrors four string fields, name, sender, type and value,
 * bound by their lowercase data names. Every field restores to an empty string through a custom
 * default, and each setter skips unchanged values before notifying under the property's name.
 */
using Framework.UI.Video;
using static FrameWork.Data.WebServer.ShortcutState.configuration.Types;

namespace Framework.UI.Video.WebServer
{
	public class ShortcutStateConfiguration : RootViewModel<FrameWork.Data.WebServer.ShortcutState.configuration.Builder>
	{
		public ShortcutStateConfiguration(string fcName)
			: base(fcName)
		{ }

		/// <summary>The record every program shares, "ShortcutState.configuration".</summary>
		public ShortcutStateConfiguration()
			: this("ShortcutState.configuration")
		{ }

		private ThreadSafeObservableCollection<ShortcutEntry> _Entries;

		[VmBinding("EntriesList")]
		public ThreadSafeObservableCollection<ShortcutEntry> Entries
		{
			get { return _Entries; }
			set
			{
				if (value == _Entries) { return; }
				_Entries = value;
				NotifyPropertyChanged("Entries");
			}
		}
	}

	public class ShortcutEntry : ViewModel
	{
		public ShortcutEntry(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		private string _Name;

		private string _Sender;

		private string _Type;

		private string _Value;

		/// <summary>
		/// The empty-string custom default means restoring defaults clears the name, instead of
		/// leaving it as it is or taking the protobuf default.
		/// </summary>
		[VmBinding("name")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
		public string Name
		{
			get { return _Name; }
			set
			{
				if (value == _Name) { return; }
				_Name = value;
				NotifyPropertyChanged("Name");
			}
		}

		[VmBinding("sender")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
		public string Sender
		{
			get { return _Sender; }
			set
			{
				if (value == _Sender) { return; }
				_Sender = value;
				NotifyPropertyChanged("Sender");
			}
		}

		[VmBinding("type")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
		public string Type
		{
			get { return _Type; }
			set
			{
				if (value == _Type) { return; }
				_Type = value;
				NotifyPropertyChanged("Type");
			}
		}

		[VmBinding("value")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
		public string Value
		{
			get { return _Value; }
			set
			{
				// String equality compares content, so setting an equal string from another source
				// raises no notification.
				if (value == _Value) { return; }
				_Value = value;
				NotifyPropertyChanged("Value");
			}
		}
	}
}
