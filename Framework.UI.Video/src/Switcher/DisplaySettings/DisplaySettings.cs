using System;
using FrameWork.Components.UI.Controls;

namespace Framework.UI.Video.Switcher.DisplaySettings
{
	/// <summary>
	/// Root view model for the switcher's display settings record: the monitor windows, a procamp
	/// per display, the scopes and the developer (windowed) mode. The window handles the engine
	/// shares with the UI live in a second record, read through SwitcherWindows.
	/// </summary>
	public class DisplaySettings : RootViewModel<FrameWork.Data.Switcher.display_settings.Builder>
	{
		private ThreadSafeObservableCollection<VideoSource> _windows;
		private ThreadSafeObservableCollection<WindowProcamp> _windowProcamps;
		private ScopesVisual _scopes;
		private long _hwndToUse;
		private bool _developerMode;

		/// <summary>
		/// Raised after DeveloperMode takes a new value.
		/// </summary>
		public event EventHandler<DevModeEventArgs> DeveloperModeChanged;

		public DisplaySettings()
			: this("Switcher.display_settings", "Switcher.display_settings.UI")
		{ }

		public DisplaySettings(string fcName, string uiFcName)
			: base(fcName)
		{
			SwitcherWindows = new SwitcherWindows(uiFcName);
		}

		public SwitcherWindows SwitcherWindows { get; private set; }

		[VmBinding("WindowsList")]
		public ThreadSafeObservableCollection<VideoSource> Windows
		{
			get { return _windows; }
			set
			{
				if (value == _windows) { return; }
				_windows = value;
				NotifyPropertyChanged("Windows");
			}
		}

		[VmBinding("WindowProcampsList")]
		public ThreadSafeObservableCollection<WindowProcamp> WindowProcamps
		{
			get { return _windowProcamps; }
			set
			{
				if (value == _windowProcamps) { return; }
				_windowProcamps = value;
				NotifyPropertyChanged("WindowProcamps");
			}
		}

		[VmBinding]
		public ScopesVisual Scopes
		{
			get { return _scopes; }
			set
			{
				if (value == _scopes) { return; }
				_scopes = value;
				NotifyPropertyChanged("Scopes");
			}
		}

		[VmBinding]
		public long HwndToUse
		{
			get { return _hwndToUse; }
			set
			{
				if (value == _hwndToUse) { return; }
				_hwndToUse = value;
				NotifyPropertyChanged("HwndToUse");
			}
		}

		[VmBinding]
		public bool DeveloperMode
		{
			get { return _developerMode; }
			set
			{
				if (value == _developerMode) { return; }
				_developerMode = value;
				NotifyPropertyChanged("DeveloperMode");
				if (DeveloperModeChanged != null) DeveloperModeChanged(this, new DevModeEventArgs(value));
			}
		}
	}

	/// <summary>
	/// The engine's switcher window handles, from the display settings UI record.
	/// </summary>
	public class SwitcherWindows : RootViewModel<FrameWork.Data.Switcher.display_settings.Builder>
	{
		private long _hwndPreviews;
		private long _hwndContainer;

		/// <summary>
		/// Raised with the new handle after HwndContainer changes.
		/// </summary>
		public event EventHandler<IntPtr> HwndContainerUpdated;

		public SwitcherWindows(string fcName)
			: base(fcName)
		{ }

		[VmBinding]
		public long HwndPreviews
		{
			get { return _hwndPreviews; }
			set
			{
				if (value == _hwndPreviews) { return; }
				_hwndPreviews = value;
				NotifyPropertyChanged("HwndPreviews");
			}
		}

		[VmBinding]
		public long HwndContainer
		{
			get { return _hwndContainer; }
			set
			{
				if (value == _hwndContainer) { return; }
				_hwndContainer = value;
				NotifyPropertyChanged("HwndContainer");
				if (HwndContainerUpdated != null) HwndContainerUpdated(this, (IntPtr)value);
			}
		}
	}

	/// <summary>
	/// The picture adjustment of one display: whether the module and the UI apply it, and its brightness, contrast and saturation.
	/// </summary>
	public class WindowProcamp : ViewModel
	{
		private bool _isModuleEnabled;
		private bool _isUiEnabled;
		private float _brightness;
		private float _contrast;
		private float _saturation;

		public WindowProcamp(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsModuleEnabled
		{
			get { return _isModuleEnabled; }
			set
			{
				if (value == _isModuleEnabled) { return; }
				_isModuleEnabled = value;
				NotifyPropertyChanged("IsModuleEnabled");
			}
		}

		[VmBinding]
		public bool IsUiEnabled
		{
			get { return _isUiEnabled; }
			set
			{
				if (value == _isUiEnabled) { return; }
				_isUiEnabled = value;
				NotifyPropertyChanged("IsUiEnabled");
			}
		}

		[VmBinding]
		public float Brightness
		{
			get { return _brightness; }
			set
			{
				if (value == _brightness) { return; }
				_brightness = value;
				NotifyPropertyChanged("Brightness");
			}
		}

		[VmBinding]
		public float Contrast
		{
			get { return _contrast; }
			set
			{
				if (value == _contrast) { return; }
				_contrast = value;
				NotifyPropertyChanged("Contrast");
			}
		}

		[VmBinding]
		public float Saturation
		{
			get { return _saturation; }
			set
			{
				if (value == _saturation) { return; }
				_saturation = value;
				NotifyPropertyChanged("Saturation");
			}
		}
	}

	/// <summary>
	/// The scopes: the waveform and vectorscope looks, which source they measure, the switcher row and the output number.
	/// </summary>
	public class ScopesVisual : ViewModel
	{
		private Scope _waveform;
		private Scope _vectorscope;
		private FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum _scopesType;
		private int _scopesRowNumber;
		private int _outputNum;

		public ScopesVisual(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public Scope Waveform
		{
			get { return _waveform; }
			set
			{
				if (value == _waveform) { return; }
				_waveform = value;
				NotifyPropertyChanged("Waveform");
			}
		}

		[VmBinding]
		public Scope Vectorscope
		{
			get { return _vectorscope; }
			set
			{
				if (value == _vectorscope) { return; }
				_vectorscope = value;
				NotifyPropertyChanged("Vectorscope");
			}
		}

		[VmBinding]
		public FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum ScopesType
		{
			get { return _scopesType; }
			set
			{
				if (value == _scopesType) { return; }
				_scopesType = value;
				NotifyPropertyChanged("ScopesType");
			}
		}

		[VmBinding]
		public int ScopesRowNumber
		{
			get { return _scopesRowNumber; }
			set
			{
				if (value == _scopesRowNumber) { return; }
				_scopesRowNumber = value;
				NotifyPropertyChanged("ScopesRowNumber");
			}
		}

		[VmBinding]
		public int OutputNum
		{
			get { return _outputNum; }
			set
			{
				if (value == _outputNum) { return; }
				_outputNum = value;
				NotifyPropertyChanged("OutputNum");
			}
		}
	}

	/// <summary>
	/// The look of one scope: its brightness, whether it shows the source colours, and its trace colour.
	/// </summary>
	public class Scope : ViewModel
	{
		private float _brightness;
		private bool _showSourceVideoColors;
		private GearColor _color;

		public Scope(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public float Brightness
		{
			get { return _brightness; }
			set
			{
				if (value == _brightness) { return; }
				_brightness = value;
				NotifyPropertyChanged("Brightness");
			}
		}

		[VmBinding]
		public bool ShowSourceVideoColors
		{
			get { return _showSourceVideoColors; }
			set
			{
				if (value == _showSourceVideoColors) { return; }
				_showSourceVideoColors = value;
				NotifyPropertyChanged("ShowSourceVideoColors");
			}
		}

		[VmBinding]
		public GearColor Color
		{
			get { return _color; }
			set
			{
				if (value == _color) { return; }
				_color = value;
				NotifyPropertyChanged("Color");
			}
		}
	}

	/// <summary>
	/// Tells whether the module now runs in developer (windowed) mode.
	/// </summary>
	public class DevModeEventArgs : EventArgs
	{
		public DevModeEventArgs(bool isInDevMode)
		{
			IsInDevMode = isInDevMode;
		}

		public bool IsInDevMode { get; private set; }
	}
}
