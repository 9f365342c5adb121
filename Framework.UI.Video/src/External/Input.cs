using System;

namespace Framework.UI.Video.External
{
	/// <summary>
	/// One external device entry: its name, maker, whether it is present, and the format chosen
	/// from the formats it offers.
	/// </summary>
	public class Input : ViewModel
	{
		private string _Name;

		private string _Manufacturer;

		private bool _Available;

		private int _FormatNo;

		private ThreadSafeObservableCollection<string> _FormatNamesList;

		/// <summary>
		/// Raised after FormatNo takes a new value.
		/// </summary>
		public event EventHandler FormatNoChanged;

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.None)]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				if (_Name != value)
				{
					_Name = value;
					NotifyPropertyChanged("Name");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.None)]
		public string Manufacturer
		{
			get
			{
				return _Manufacturer;
			}
			set
			{
				if (_Manufacturer != value)
				{
					_Manufacturer = value;
					NotifyPropertyChanged("Manufacturer");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.None)]
		public bool Available
		{
			get
			{
				return _Available;
			}
			set
			{
				if (_Available != value)
				{
					_Available = value;
					NotifyPropertyChanged("Available");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0)]
		public int FormatNo
		{
			get
			{
				return _FormatNo;
			}
			set
			{
				if (_FormatNo != value)
				{
					_FormatNo = value;
					NotifyPropertyChanged("FormatNo");
					if (FormatNoChanged != null) FormatNoChanged(this, EventArgs.Empty);
				}
			}
		}

		[VmBinding("FormatNamesList")]
		public ThreadSafeObservableCollection<string> FormatNamesList
		{
			get
			{
				return _FormatNamesList;
			}
			set
			{
				if (_FormatNamesList != value)
				{
					_FormatNamesList = value;
					NotifyPropertyChanged("FormatNamesList");
				}
			}
		}

		public Input(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}
	}
}
