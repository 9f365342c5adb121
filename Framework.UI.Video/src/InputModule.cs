using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// A processing module of an input (matte, procamp, crop, tracking) that the user can switch
	/// on and off.
	/// </summary>
	public class InputModule : ViewModel
	{
		private bool _isUiEnabled;
		private ViewModel _limit;

		public event EventHandler IsUiEnabledChanged;

		public InputModule(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsUiEnabled
		{
			get { return _isUiEnabled; }
			set
			{
				if (value == _isUiEnabled) { return; }
				_isUiEnabled = value;
				NotifyPropertyChanged("IsUiEnabled");
				IsUiEnabledChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The limits of the module (object tracking's tracker limits).
		/// </summary>
		public ViewModel Limit
		{
			get { return _limit ?? (_limit = new ViewModel(_owner, this)); }
		}
	}
}
