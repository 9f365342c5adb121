using Framework.UI.Video.Network.Output;

namespace Framework.UI.Video.Network.Input
{
	/// <summary>
	/// The record feedback of the network input recorders, one per network input.
	/// </summary>
	public class Record : RootViewModel<FrameWork.Data.Network.Input.@record.Builder>
	{
		private readonly ThreadSafeObservableCollection<RecordFeedback> _recorders = new ThreadSafeObservableCollection<RecordFeedback>();

		public Record()
			: base("Network.Input.record")
		{ }

		[VmBinding("RecordersList")]
		public ThreadSafeObservableCollection<RecordFeedback> Recorders
		{
			get { return _recorders; }
		}
	}
}
