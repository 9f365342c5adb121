namespace Framework.UI.Video.External
{
	/// <summary>
	/// An external video input; Fc3DestinationList and SwitcherRowsList are kept parallel, one
	/// entry per switcher row the input feeds.
	/// </summary>
	public class VideoInput : Input
	{
		private ThreadSafeObservableCollection<string> _Fc3DestinationList;

		private ThreadSafeObservableCollection<int> _SwitcherRowsList;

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

		[VmBinding("SwitcherRowsList")]
		public ThreadSafeObservableCollection<int> SwitcherRowsList
		{
			get
			{
				return _SwitcherRowsList;
			}
			set
			{
				if (_SwitcherRowsList != value)
				{
					_SwitcherRowsList = value;
					NotifyPropertyChanged("SwitcherRowsList");
				}
			}
		}

		private bool _TallyProgram;

		private bool _TallyPreview;

		/// <summary>The input is on program (the main window's tally); not part of the record.</summary>
		public bool TallyProgram
		{
			get
			{
				return _TallyProgram;
			}
			set
			{
				if (_TallyProgram != value)
				{
					_TallyProgram = value;
					NotifyPropertyChanged("TallyProgram");
				}
			}
		}

		/// <summary>The input is on preview; not part of the record.</summary>
		public bool TallyPreview
		{
			get
			{
				return _TallyPreview;
			}
			set
			{
				if (_TallyPreview != value)
				{
					_TallyPreview = value;
					NotifyPropertyChanged("TallyPreview");
				}
			}
		}

		public VideoInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}
	}
}
