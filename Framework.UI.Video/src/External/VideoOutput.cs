namespace Framework.UI.Video.External
{
	/// <summary>
	/// An external video output: the destination it plays out and whether it is clocked.
	/// </summary>
	public class VideoOutput : Input
	{
		private string _Fc3Destination;

		private bool _Clocked;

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
				if (_Fc3Destination != value)
				{
					_Fc3Destination = value;
					NotifyPropertyChanged("Fc3Destination");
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

		public VideoOutput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}
	}
}
