using System;
using Framework.UI.Video;

namespace FrameWork.Components.UI.Controls
{
	/// <summary>
	/// The colour of a preview window's gear, as red, green and blue from 0 to 1, bound to the
	/// window settings' colour record. A parent that processes gear colour changes is told of each
	/// change.
	/// </summary>
	public class GearColor : ViewModel
	{
		private float _Red;

		private float _Green;

		private float _Blue;

		public GearColor(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		[VmBinding]
		public float Red
		{
			get { return _Red; }
			set
			{
				if (value == _Red) return;
				_Red = value;
				NotifyPropertyChanged("Red");
				ColorChanged();
			}
		}

		[VmBinding]
		public float Green
		{
			get { return _Green; }
			set
			{
				if (value == _Green) return;
				_Green = value;
				NotifyPropertyChanged("Green");
				ColorChanged();
			}
		}

		[VmBinding]
		public float Blue
		{
			get { return _Blue; }
			set
			{
				if (value == _Blue) return;
				_Blue = value;
				NotifyPropertyChanged("Blue");
				ColorChanged();
			}
		}

		/// <summary>
		/// The colour as a WPF colour (opaque). A method, not a property, so the bound properties
		/// the view-model binding reads carry no WPF type.
		/// </summary>
		public System.Windows.Media.Color GetNetColor()
		{
			return System.Windows.Media.Color.FromRgb(ToByte(_Red), ToByte(_Green), ToByte(_Blue));
		}

		public void SetNetColor(System.Windows.Media.Color color)
		{
			Red = color.R / 255f;
			Green = color.G / 255f;
			Blue = color.B / 255f;
		}

		private static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
		}

		private void ColorChanged()
		{
			(_parent as IProcessGearColorChanges)?.UpdateControlsVisibility();
		}
	}
}
