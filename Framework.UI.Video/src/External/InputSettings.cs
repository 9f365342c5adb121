/*
 * The root view model for input settings. It holds separate thread-safe collections of video and
 * audio inputs, each bound by its own list name. Replacing either collection notifies only when
 * the new collection is a different reference.
 */
using static FrameWork.Data.Ext.Input.input_settings;

namespace Framework.UI.Video.External
{
	public class InputSettings : RootViewModel<Builder>
	{
		private ThreadSafeObservableCollection<VideoInput> _VideoInputs;

		private ThreadSafeObservableCollection<AudioInput> _AudioInputs;

		[VmBinding("VideoInputsList")]
		public ThreadSafeObservableCollection<VideoInput> VideoInputs
		{
			get
			{
				return _VideoInputs;
			}
			set
			{
				// This is a reference check, so changes inside the collection do not pass through
				// here.
				if (_VideoInputs != value)
				{
					_VideoInputs = value;
					NotifyPropertyChanged("VideoInputs");
				}
			}
		}

		[VmBinding("AudioInputsList")]
		public ThreadSafeObservableCollection<AudioInput> AudioInputs
		{
			get
			{
				return _AudioInputs;
			}
			set
			{
				if (_AudioInputs != value)
				{
					_AudioInputs = value;
					NotifyPropertyChanged("AudioInputs");
				}
			}
		}

		public InputSettings(string fcName)
			: base(fcName)
		{
		}
	}
}
