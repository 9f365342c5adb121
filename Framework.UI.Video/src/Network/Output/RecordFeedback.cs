namespace Framework.UI.Video.Network.Output
{
	/// <summary>
	/// What the engine reports back about one NDI recorder: the FourCC of the video it receives.
	/// </summary>
	public class RecordFeedback : ViewModel
	{
		private uint _ndiVideo4CC;

		public RecordFeedback(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public uint NdiVideo4CC
		{
			get { return _ndiVideo4CC; }
			set
			{
				if (value == _ndiVideo4CC) { return; }
				_ndiVideo4CC = value;
				NotifyPropertyChanged("NdiVideo4CC");
			}
		}
	}
}
