namespace Framework.UI.Video.External
{
	/// <summary>
	/// An external audio input with its gain (both channels, or each alone) and its Windows
	/// device levels.
	/// </summary>
	public class AudioInput : Input
	{
		private ThreadSafeObservableCollection<string> _Fc3DestinationList;

		private float _AudioGainDb;

		private float _AudioGainDbLeft;

		private float _AudioGainDbRight;

		private int _WindowsDeviceLevel = -1;

		private int _WindowsDeviceMicGain = -1;

		private double? _ClippingLevelOverride;

		[VmBinding("Fc3DestinationList")]
		public ThreadSafeObservableCollection<string> Fc3DestinationList
		{
			get
			{
				return _Fc3DestinationList;
			}
			set
			{
				if (_Fc3DestinationList != value)
				{
					_Fc3DestinationList = value;
					NotifyPropertyChanged("Fc3DestinationList");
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
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0f)]
		public float AudioGainDbLeft
		{
			get
			{
				return _AudioGainDbLeft;
			}
			set
			{
				if (_AudioGainDbLeft != value)
				{
					_AudioGainDbLeft = value;
					NotifyPropertyChanged("AudioGainDbLeft");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0f)]
		public float AudioGainDbRight
		{
			get
			{
				return _AudioGainDbRight;
			}
			set
			{
				if (_AudioGainDbRight != value)
				{
					_AudioGainDbRight = value;
					NotifyPropertyChanged("AudioGainDbRight");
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
				if (_WindowsDeviceLevel != value)
				{
					_WindowsDeviceLevel = value;
					NotifyPropertyChanged("WindowsDeviceLevel");
				}
			}
		}

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -1)]
		public int WindowsDeviceMicGain
		{
			get
			{
				return _WindowsDeviceMicGain;
			}
			set
			{
				if (_WindowsDeviceMicGain != value)
				{
					_WindowsDeviceMicGain = value;
					NotifyPropertyChanged("WindowsDeviceMicGain");
				}
			}
		}

		/// <summary>
		/// Kept locally only; null means the input uses the standard clipping level.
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

		public AudioInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		/// <summary>
		/// Puts the three gains back to their defaults.
		/// </summary>
		public void RestoreGainDefaults()
		{
			RestoreDefault("AudioGainDb");
			RestoreDefault("AudioGainDbLeft");
			RestoreDefault("AudioGainDbRight");
		}
	}
}
