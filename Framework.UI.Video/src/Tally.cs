using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// The tally of a source: whether it is on program or on preview. Each flag raises
	/// its own event when it changes.
	/// </summary>
	public class Tally : ViewModel
	{
		private bool _isOnProgram;
		private bool _isOnPreview;

		public event EventHandler IsOnProgramChanged;
		public event EventHandler IsOnPreviewChanged;

		public Tally(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsOnProgram
		{
			get { return _isOnProgram; }
			set
			{
				if (value == _isOnProgram) { return; }
				_isOnProgram = value;
				NotifyPropertyChanged("IsOnProgram");
				IsOnProgramChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[VmBinding]
		public bool IsOnPreview
		{
			get { return _isOnPreview; }
			set
			{
				if (value == _isOnPreview) { return; }
				_isOnPreview = value;
				NotifyPropertyChanged("IsOnPreview");
				IsOnPreviewChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
