using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// The switcher's UI settings record (named by fcName): one entry per video source with the
	/// source's default name and its tally. DataChanged is raised after the entries or their values change.
	/// </summary>
	public class SettingsUI : RootViewModel<FrameWork.Data.Switcher.settings_ui.Builder>
	{
		private ThreadSafeObservableCollection<VideoSourceDesc> _videoSources = new ThreadSafeObservableCollection<VideoSourceDesc>();

		public event EventHandler DataChanged;

		public SettingsUI(string fcName)
			: base(fcName)
		{
			FcName = fcName;
			_videoSources.CollectionChanged += (s, e) => DataChanged?.Invoke(this, EventArgs.Empty);
			// A change the engine makes within the entries (a tally) comes as the record's own DataChanged.
			base.DataChanged += (s, e) => DataChanged?.Invoke(this, EventArgs.Empty);
		}

		public string FcName { get; private set; }

		[VmBinding("VideoSourcesList")]
		public ThreadSafeObservableCollection<VideoSourceDesc> VideoSources
		{
			get { return _videoSources; }
		}
	}

	/// <summary>
	/// One video source of the switcher's UI settings.
	/// </summary>
	public class VideoSourceDesc : ViewModel
	{
		private string _defaultName;
		private int _switcherRowNumber;

		public VideoSourceDesc(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			Tally = new Tally(owner, this);
		}

		[VmBinding]
		public string DefaultName
		{
			get { return _defaultName; }
			set { if (value != _defaultName) { _defaultName = value; NotifyPropertyChanged("DefaultName"); } }
		}

		[VmBinding]
		public int SwitcherRowNumber
		{
			get { return _switcherRowNumber; }
			set { if (value != _switcherRowNumber) { _switcherRowNumber = value; NotifyPropertyChanged("SwitcherRowNumber"); } }
		}

		[VmBinding]
		public Tally Tally { get; private set; }
	}
}
