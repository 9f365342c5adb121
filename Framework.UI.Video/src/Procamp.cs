using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// The procamp (colour correction) of an input; picking a colour from the preview raises
	/// IsColorPickingChanged.
	/// </summary>
	public class Procamp : InputModule
	{
		private bool _isColorPicking;

		public event EventHandler IsColorPickingChanged;

		public Procamp(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsColorPicking
		{
			get { return _isColorPicking; }
			set
			{
				if (value == _isColorPicking) { return; }
				_isColorPicking = value;
				NotifyPropertyChanged("IsColorPicking");
				IsColorPickingChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
