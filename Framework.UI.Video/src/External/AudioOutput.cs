/*
 * A view model for one audio output's settings. Each bound property carries an Fc4Default value
 * and raises a change notification only when its value actually changes. ClippingLevelOverride is
 * neither bound nor notified. WindowsDeviceLevel starts at -1 and sets a flag once it changes.
 */
using static FrameWork.Data.Ext.Output.input_settings;

namespace Framework.UI.Video.External
{
	public class AudioOutput : Input
	{
		private string _Fc3Destination;

		private float _AudioGainDb;

		private bool _Clocked;

		/// <summary>
		/// Once set, the flag stays true; nothing here clears it.
		/// </summary>
		private bool _HasSetWindowsDeviceLevel;

		/// <summary>
		/// The starting value -1 matches the attribute default on WindowsDeviceLevel.
		/// </summary>
		private int _WindowsDeviceLevel = -1;

		private double? _ClippingLevelOverride;

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
		public string Fc3Destination
		{
			get
			{
				return _Fc3Destination;
			}
			set
			{
				// Strings are compared by value, so assigning an equal string raises no
				// notification.
				if (!(_Fc3Destination == value))
				{
					_Fc3Destination = value;
					NotifyPropertyChanged("Fc3Destination");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0f)]
		public float AudioGainDb
		{
			get
			{
				return _AudioGainDb;
			}
			set
			{
				if (_AudioGainDb != value)
				{
					_AudioGainDb = value;
					NotifyPropertyChanged("AudioGainDb");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
		public bool Clocked
		{
			get
			{
				return _Clocked;
			}
			set
			{
				if (_Clocked != value)
				{
					_Clocked = value;
					NotifyPropertyChanged("Clocked");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -1)]
		public int WindowsDeviceLevel
		{
			get
			{
				return _WindowsDeviceLevel;
			}
			set
			{
				// Every differing value is accepted; the flag records that a value has been set.
				if (_WindowsDeviceLevel != value)
				{
					_WindowsDeviceLevel = value;
					_HasSetWindowsDeviceLevel = true;
					NotifyPropertyChanged("WindowsDeviceLevel");
				}
			}
		}

		/// <summary>
		/// Every assignment is stored, including equal values and null, and none raises a
		/// notification.
		/// </summary>
		public double? ClippingLevelOverride
		{
			get
			{
				return _ClippingLevelOverride;
			}
			set
			{
				_ClippingLevelOverride = value;
			}
		}

		public AudioOutput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		public override void Init()
		{
			base.Init();
		}
	}
}
