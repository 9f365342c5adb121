using static FrameWork.Data.Switcher.input_settings;

namespace Framework.UI.Video
{
	/// <summary>
	/// The switcher's input settings: the engine record named by fcName combined with the UI's own
	/// record (uiFcName) that holds what only the front end keeps, such as hotspots. The input
	/// lists are bound to the record's lists: adding or removing an entry makes or drops its view
	/// model and its record entry; a modelType given is kept in the entry's ViewModelClass.
	/// </summary>
	public class CombInputSettings : RootViewModel<Builder>
	{
		private bool _areHotSpotsEnabled;

		public CombInputSettings(string fcName, string uiFcName)
			: base(fcName)
		{
			UiFcName = uiFcName;
		}

		public string UiFcName { get; private set; }

		[VmBinding("PhysicalInputsList")]
		public ThreadSafeObservableCollection<PhysicalInput> PhysicalInputs { get; private set; }

		[VmBinding("SimulatedInputsList")]
		public ThreadSafeObservableCollection<PhysicalInput> SimulatedInputs { get; private set; }

		public bool AreHotSpotsEnabled
		{
			get { return _areHotSpotsEnabled; }
			set { if (value != _areHotSpotsEnabled) { _areHotSpotsEnabled = value; NotifyPropertyChanged("AreHotSpotsEnabled"); } }
		}
	}
}
