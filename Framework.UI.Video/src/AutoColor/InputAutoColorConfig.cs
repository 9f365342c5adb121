/*
 * Holds the auto-color mode of one input as a single InputType value and also as three flags, and
 * keeps the two in agreement. Setting InputType rewrites the flags through ProcessInputTypeChange.
 * Setting a flag recomputes InputType through ProcessPropertyChanged. While IsColorPicking is
 * true, the type is forced to AutoColorDisabled. When picking ends, the type saved when it began
 * is restored.
 */
using Framework.UI.Video.External;
using static FrameWork.Data.AutoColor.configuration.Types;
using System;
using System.ComponentModel;
using System.Windows;

namespace Framework.UI.Video.AutoColor
{
	public class InputAutoColorConfig : DependencyObject, INotifyPropertyChanged
	{
		private bool _IsColorPicking;

		private bool _Multicam;

		private bool _IsEnabled;

		private bool _IsListenOnly;

		private input_enum _InputType;

		/// <summary>
		/// Type saved when picking starts, so it can be put back when picking ends.
		/// </summary>
		private input_enum _InputTypeWhenColorPickingBegan;

		/// <summary>
		/// Set false while the flags are being written from InputType, so that the flag setters do
		/// not recompute InputType halfway through.
		/// </summary>
		private bool _listenToDpChanges = true;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised only after the restored or forced type has been applied.
		/// </summary>
		public event EventHandler IsColorPickingChanged;

		public bool IsColorPicking
		{
			get
			{
				return _IsColorPicking;
			}
			set
			{
				if (value != _IsColorPicking)
				{
					_IsColorPicking = value;
					NotifyPropertyChanged("IsColorPicking");
					if (_IsColorPicking)
					{
						_InputTypeWhenColorPickingBegan = InputType;
					}
					else
					{
						// IsColorPicking is already false here, so ProcessInputTypeChange runs and
						// the flags follow the restored type.
						InputType = _InputTypeWhenColorPickingBegan;
					}
					ProcessPropertyChanged();
					if (IsColorPickingChanged != null)
					{
						IsColorPickingChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public bool Multicam
		{
			get
			{
				return _Multicam;
			}
			set
			{
				if (value != _Multicam)
				{
					_Multicam = value;
					NotifyPropertyChanged("Multicam");
					ProcessPropertyChanged();
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				return _IsEnabled;
			}
			set
			{
				if (value != _IsEnabled)
				{
					_IsEnabled = value;
					NotifyPropertyChanged("IsEnabled");
					ProcessPropertyChanged();
				}
			}
		}

		public bool IsListenOnly
		{
			get
			{
				return _IsListenOnly;
			}
			set
			{
				if (value != _IsListenOnly)
				{
					_IsListenOnly = value;
					NotifyPropertyChanged("IsListenOnly");
					ProcessPropertyChanged();
				}
			}
		}

		[VmBinding]
		public input_enum InputType
		{
			get
			{
				return _InputType;
			}
			set
			{
				if (value != _InputType)
				{
					_InputType = value;
					NotifyPropertyChanged("InputType");
					ProcessInputTypeChange();
				}
			}
		}

		protected void ProcessInputTypeChange()
		{
			// While picking, type changes leave the flags untouched, so they keep their values
			// from before picking.
			if (!IsColorPicking)
			{
				// Without this guard, setting Multicam would first set IsEnabled true while
				// Multicam is still false. The recompute would then flip InputType to Normal.
				_listenToDpChanges = false;
				switch (InputType)
				{
				case input_enum.AutoColorDisabled:
					IsEnabled = false;
					Multicam = false;
					IsListenOnly = false;
					break;
				case input_enum.Normal:
					IsEnabled = true;
					Multicam = false;
					IsListenOnly = false;
					break;
				case input_enum.Multicam:
					IsEnabled = true;
					Multicam = true;
					IsListenOnly = false;
					break;
				case input_enum.MulticamLocked:
					IsEnabled = true;
					Multicam = true;
					IsListenOnly = true;
					break;
				}
				_listenToDpChanges = true;
			}
		}

		protected void ProcessPropertyChanged()
		{
			if (_listenToDpChanges)
			{
				// The checks run in this order. For example, IsEnabled true, Multicam true and
				// IsListenOnly false gives Multicam. IsListenOnly true with Multicam false still
				// gives Normal.
				if (!IsEnabled || IsColorPicking)
				{
					InputType = input_enum.AutoColorDisabled;
				}
				else if (!Multicam)
				{
					InputType = input_enum.Normal;
				}
				else if (!IsListenOnly)
				{
					InputType = input_enum.Multicam;
				}
				else
				{
					InputType = input_enum.MulticamLocked;
				}
			}
		}

		protected void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
