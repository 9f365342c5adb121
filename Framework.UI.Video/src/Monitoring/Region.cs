using Framework.UI.Video;

namespace FrameWork.Protocols.Framework.UI.Components.UI.Monitoring
{
	/// <summary>
	/// A window's place in pixels, bound to the rectangle record of its video source.
	/// </summary>
	public class Region : ViewModel
	{
		private int _Left;

		private int _Top;

		private int _Right;

		private int _Bottom;

		public Region(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		[VmBinding]
		public int Left
		{
			get { return _Left; }
			set
			{
				if (value == _Left) return;
				_Left = value;
				NotifyPropertyChanged("Left");
			}
		}

		[VmBinding]
		public int Top
		{
			get { return _Top; }
			set
			{
				if (value == _Top) return;
				_Top = value;
				NotifyPropertyChanged("Top");
			}
		}

		[VmBinding]
		public int Right
		{
			get { return _Right; }
			set
			{
				if (value == _Right) return;
				_Right = value;
				NotifyPropertyChanged("Right");
			}
		}

		[VmBinding]
		public int Bottom
		{
			get { return _Bottom; }
			set
			{
				if (value == _Bottom) return;
				_Bottom = value;
				NotifyPropertyChanged("Bottom");
			}
		}
	}
}
