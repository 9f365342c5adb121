/*
 * View models for the timecode input configuration record. Configuration is the root, created with
 * the record name passed in, and exposes the inputs list as a thread-safe observable collection of
 * Input items. Each Input carries a timecode source and its number, and each setter skips
 * unchanged values before notifying.
 */
using Framework.UI.Video;
using static FrameWork.Data.Timecode.Input.configuration.Types;

namespace Framework.UI.Video.Timecode
{
	public class Configuration : RootViewModel<FrameWork.Data.Timecode.Input.configuration.Builder>
	{
		public Configuration(string fcName)
			: base(fcName)
		{ }

		private ThreadSafeObservableCollection<Input> _inputs;

		[VmBinding("InputsList")]
		public ThreadSafeObservableCollection<Input> Inputs
		{
			get { return _inputs; }
			set
			{
				if (_inputs == value) { return; }
				_inputs = value;
				NotifyPropertyChanged("Inputs");
			}
		}
	}

	public class Input : ViewModel
	{
		public Input(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		private e_timecode_source _source;

		private int _sourceNum;

		/// <summary>
		/// Restoring defaults sets Source to system_time rather than to the protobuf's own default.
		/// </summary>
		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, e_timecode_source.system_time)]
		public e_timecode_source Source
		{
			get { return _source; }
			set
			{
				if (_source == value) { return; }
				_source = value;
				NotifyPropertyChanged("Source");
			}
		}

		/// <summary>
		/// SourceNum takes its default from the protobuf definition.
		/// </summary>
		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseProtoDefault)]
		public int SourceNum
		{
			get { return _sourceNum; }
			set
			{
				if (value == _sourceNum) { return; }
				_sourceNum = value;
				NotifyPropertyChanged("SourceNum");
			}
		}
	}
}
