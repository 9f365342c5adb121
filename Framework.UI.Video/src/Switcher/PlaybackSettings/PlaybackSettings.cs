namespace Framework.UI.Video.Switcher.PlaybackSettings
{
	/// <summary>
	/// Root view model for the switcher's playback settings record: one entry per switcher input
	/// column that plays (the frame buffers), bound as PhysicalInputsList.
	/// </summary>
	public class PlaybackSettings : RootViewModel<FrameWork.Data.Switcher.playback_settings.Builder>
	{
		private ThreadSafeObservableCollection<PhysicalInput> _physicalInputs;

		public PlaybackSettings()
			: this("Switcher.playback_settings")
		{ }

		public PlaybackSettings(string fcName)
			: base(fcName)
		{ }

		[VmBinding("PhysicalInputsList")]
		public ThreadSafeObservableCollection<PhysicalInput> PhysicalInputs
		{
			get { return _physicalInputs; }
			set
			{
				if (value == _physicalInputs) { return; }
				_physicalInputs = value;
				NotifyPropertyChanged("PhysicalInputs");
			}
		}
	}
}
