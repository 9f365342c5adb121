using System;
using System.ComponentModel;

namespace Framework.UI.Video
{
	/// <summary>
	/// The production's master timecode: its frame rate and the start and end times set by the
	/// user (TimeSpan.MinValue: not set). Commands to the engine are sent through it.
	/// </summary>
	public class MasterTimecode : INotifyPropertyChanged
	{
		private double _framerate;
		private TimeSpan _startTime = TimeSpan.MinValue;
		private TimeSpan _endTime = TimeSpan.MinValue;

		public event PropertyChangedEventHandler PropertyChanged;

		static MasterTimecode()
		{
			CurrentMasterTimecode = new MasterTimecode();
		}

		public static MasterTimecode CurrentMasterTimecode { get; private set; }

		/// <summary>
		/// Frames per second (e.g. 30000/1001).
		/// </summary>
		public double Framerate
		{
			get { return _framerate; }
			set
			{
				if (value == _framerate) { return; }
				_framerate = value;
				NotifyPropertyChanged("Framerate");
			}
		}

		public TimeSpan StartTime
		{
			get { return _startTime; }
			set
			{
				if (value == _startTime) { return; }
				_startTime = value;
				NotifyPropertyChanged("StartTime");
			}
		}

		public TimeSpan EndTime
		{
			get { return _endTime; }
			set
			{
				if (value == _endTime) { return; }
				_endTime = value;
				NotifyPropertyChanged("EndTime");
			}
		}

		/// <summary>
		/// Sends the XML text to the named bus endpoint; false when it could not be delivered.
		/// </summary>
		public bool SendXmlString(string destination, string xml)
		{
			using (var message = new FrameWork.Communication3.CLR.Xml(xml))
			{
				return message.Send(destination);
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
