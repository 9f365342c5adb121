/*
 * View models for the switcher's thumbnail settings record. ThumbnailSettings is the root, bound
 * to the record named "Switcher.thumbnail_settings", and exposes its thumbnails list as a
 * thread-safe observable collection of Thumbnail items. Each Thumbnail mirrors one thumbnail_type
 * entry through properties marked with VmBinding; a name given in the attribute selects the data
 * field when it differs from the property name. Every setter returns early on an unchanged value,
 * and otherwise stores it and raises a change notification under the property's own name.
 */
using Framework.UI.Video;
using static FrameWork.Data.Switcher.thumbnail_settings.Types;

namespace Framework.UI.Video.Switcher.Thumbnail
{
	public class ThumbnailSettings : RootViewModel<FrameWork.Data.Switcher.thumbnail_settings.Builder>
	{
		public ThumbnailSettings()
			: base("Switcher.thumbnail_settings")
		{ }

		private ThreadSafeObservableCollection<Thumbnail> _thumbnails;

		[VmBinding("ThumbnailsList")]
		public ThreadSafeObservableCollection<Thumbnail> Thumbnails
		{
			get { return _thumbnails; }
			set
			{
				if (value == _thumbnails) { return; }
				_thumbnails = value;
				NotifyPropertyChanged("Thumbnails");
			}
		}
	}

	public class Thumbnail : ViewModel<FrameWork.Data.Switcher.thumbnail_settings.Types.thumbnail_type.Builder>
	{
		public Thumbnail(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		/// <summary>
		/// Several members share a value: Program and video_source_output are both 1, and Column
		/// and Tch are both 6, so a stored value can't tell which name was used. Enum.ToString on
		/// such a value gives no guarantee which of its names it returns.
		/// </summary>
		public enum VideoSourceType
		{
			video_source_none = 0,
			video_source_output = 1,
			video_source_clean = 2,
			video_source_main = 3,
			video_source_preview = 4,
			video_source_physical = 5,
			video_source_simulated = 6,
			video_source_simulated_clean = 9,
			// Names other parts use for the values above.
			Program = video_source_output,
			CleanOut = video_source_clean,
			Preview = video_source_preview,
			Input = video_source_physical,
			Column = video_source_simulated,
			Tch = video_source_simulated,
		}

		private VideoSourceType _videoType;

		private int _videoRowNumber;

		private int _xres;

		private int _yres;

		private float _aspectRatio;

		private string _filename;

		private string _fc3_destination;

		private string _named_event;

		/// <summary>
		/// The bare attribute leaves DataPropertyName null, unlike the named bindings below.
		/// </summary>
		[VmBinding]
		public VideoSourceType VideoType
		{
			get { return _videoType; }
			set
			{
				if (value == _videoType) { return; }
				_videoType = value;
				NotifyPropertyChanged("VideoType");
			}
		}

		[VmBinding]
		public int VideoRowNumber
		{
			get { return _videoRowNumber; }
			set
			{
				if (value == _videoRowNumber) { return; }
				_videoRowNumber = value;
				NotifyPropertyChanged("VideoRowNumber");
			}
		}

		/// <summary>
		/// The data field is "Xres" while notifications use "XRes", so renaming either side means
		/// updating the attribute string as well as the property.
		/// </summary>
		[VmBinding("Xres")]
		public int XRes
		{
			get { return _xres; }
			set
			{
				if (value == _xres) { return; }
				_xres = value;
				NotifyPropertyChanged("XRes");
			}
		}

		[VmBinding("Yres")]
		public int YRes
		{
			get { return _yres; }
			set
			{
				if (value == _yres) { return; }
				_yres = value;
				NotifyPropertyChanged("YRes");
			}
		}

		[VmBinding]
		public float AspectRatio
		{
			get { return _aspectRatio; }
			set
			{
				// Exact float comparison: a value that differs only in its last bits still counts
				// as a change and raises a notification.
				if (value == _aspectRatio) { return; }
				_aspectRatio = value;
				NotifyPropertyChanged("AspectRatio");
			}
		}

		/// <summary>
		/// Exposed as Path but bound to the data field "Filename"; the change notification uses
		/// "Path".
		/// </summary>
		[VmBinding("Filename")]
		public string Path
		{
			get { return _filename; }
			set
			{
				if (value == _filename) { return; }
				_filename = value;
				NotifyPropertyChanged("Path");
			}
		}

		[VmBinding("Fc3Destination")]
		public string FC3Destination
		{
			get { return _fc3_destination; }
			set
			{
				if (value == _fc3_destination) { return; }
				_fc3_destination = value;
				NotifyPropertyChanged("FC3Destination");
			}
		}

		[VmBinding("NamedEvent")]
		public string EventName
		{
			get { return _named_event; }
			set
			{
				if (value == _named_event) { return; }
				_named_event = value;
				NotifyPropertyChanged("EventName");
			}
		}
	}
}
