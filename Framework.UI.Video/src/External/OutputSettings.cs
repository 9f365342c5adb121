/*
 * The root view model for output settings. It holds thread-safe collections of video and audio
 * outputs and one GenlockInput. It is built on the same output data type as AudioOutput and
 * GenlockInput. Each setter notifies only when a different object is assigned.
 */
using static FrameWork.Data.Ext.Output.input_settings;

namespace Framework.UI.Video.External
{
	public class OutputSettings : RootViewModel<Builder>
	{
		private ThreadSafeObservableCollection<VideoOutput> _VideoOutputs;

		private ThreadSafeObservableCollection<AudioOutput> _AudioOutputs;

		/// <summary>
		/// Holds a GenlockInput object despite its name. Its fields notify on their own.
		/// </summary>
		private GenlockInput _GenlockType;

		[VmBinding("VideoOutputsList")]
		public ThreadSafeObservableCollection<VideoOutput> VideoOutputs
		{
			get
			{
				return _VideoOutputs;
			}
			set
			{
				if (_VideoOutputs != value)
				{
					_VideoOutputs = value;
					NotifyPropertyChanged("VideoOutputs");
				}
			}
		}

		[VmBinding("AudioOutputsList")]
		public ThreadSafeObservableCollection<AudioOutput> AudioOutputs
		{
			get
			{
				return _AudioOutputs;
			}
			set
			{
				if (_AudioOutputs != value)
				{
					_AudioOutputs = value;
					NotifyPropertyChanged("AudioOutputs");
				}
			}
		}

		[VmBinding("GenlockType")]
		public GenlockInput GenlockType
		{
			get
			{
				return _GenlockType;
			}
			set
			{
				// A reference check, so edits to the current GenlockInput raise no notification
				// here.
				if (_GenlockType != value)
				{
					_GenlockType = value;
					NotifyPropertyChanged("GenlockType");
				}
			}
		}

		public OutputSettings(string fcName)
			: base(fcName)
		{
		}
	}
}
