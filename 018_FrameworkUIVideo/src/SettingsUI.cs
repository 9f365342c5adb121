using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// The switcher's UI settings record (named by fcName): one entry per video source with the
	/// source's default name and its tally. DataChanged is raised after the entries change.
	/// </summary>
	public class SettingsUI : RootViewModel
	{
		private ThreadSafeObservableCollection<VideoSourceDesc> _videoSources = new ThreadSafeObservableCollection<VideoSourceDesc>();

		public event EventHandler DataChanged;

		public SettingsUI(string fcName)
		{
			FcName = fcName;
			_videoSources.CollectionChanged += (s, e) => DataChanged?.Invoke(this, EventArgs.Empty);
		}

		public string FcName { get; private set; }

		public ThreadSafeObservableCollection<VideoSourceDesc> VideoSources
		{
			get { return _videoSources; }
		}

		/// <summary>
		/// Appends a new entry to VideoSources; other lists go to the bound records.
		/// </summary>
		public new object AddDefaultItemToList(string listProperty, Type modelType = null)
		{
			if (!string.Equals(listProperty, "VideoSources", StringComparison.OrdinalIgnoreCase)) { return base.AddDefaultItemToList(listProperty, modelType); }
			var source = new VideoSourceDesc(this, this);
			_videoSources.Add(source);
			return source;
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

		public Tally Tally { get; private set; }
	}
}
