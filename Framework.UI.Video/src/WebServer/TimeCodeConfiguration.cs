/*
 * View models for the web server timecode configuration. The root, named by its constructor
 * argument, exposes a thread-safe collection of TimecodeEntry items bound to the entries list.
 * Each entry carries a timer id, a timecode and a frame rate, and each has a custom default used
 * when defaults are restored.
 */
using Framework.UI.Video;
using static FrameWork.Data.WebServer.TimeCode.configuration.Types;

namespace Framework.UI.Video.WebServer
{
	public class TimeCodeConfiguration : RootViewModel<FrameWork.Data.WebServer.TimeCode.configuration.Builder>
	{
		public TimeCodeConfiguration(string fcName)
			: base(fcName)
		{ }

		private ThreadSafeObservableCollection<TimecodeEntry> _Entries;

		[VmBinding("EntriesList")]
		public ThreadSafeObservableCollection<TimecodeEntry> Entries
		{
			get { return _Entries; }
			set
			{
				if (value == _Entries) { return; }
				_Entries = value;
				NotifyPropertyChanged("Entries");
			}
		}
	}

	public class TimecodeEntry : ViewModel
	{
		public TimecodeEntry(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		private int _TimerID;

		private long _Timecode;

		private double _FrameRate;

		/// <summary>
		/// Restoring defaults sets TimerID to -1 rather than 0.
		/// </summary>
		[VmBinding("timerid")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -1)]
		public int TimerID
		{
			get { return _TimerID; }
			set
			{
				if (value == _TimerID) { return; }
				_TimerID = value;
				NotifyPropertyChanged("TimerID");
			}
		}

		/// <summary>
		/// The literals are typed, 0L and 0d, so the boxed CustomDefault has the property's own
		/// type: long here and double below.
		/// </summary>
		[VmBinding("timecode")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0L)]
		public long Timecode
		{
			get { return _Timecode; }
			set
			{
				if (value == _Timecode) { return; }
				_Timecode = value;
				NotifyPropertyChanged("Timecode");
			}
		}

		[VmBinding("framerate")]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0d)]
		public double FrameRate
		{
			get { return _FrameRate; }
			set
			{
				// Exact double comparison: a recomputed rate that differs only in rounding counts
				// as a change.
				if (value == _FrameRate) { return; }
				_FrameRate = value;
				NotifyPropertyChanged("FrameRate");
			}
		}
	}
}
