using System;
using System.Collections;
using static FrameWork.Data.Switcher.input_settings;

namespace Framework.UI.Video
{
	/// <summary>
	/// The switcher's input settings: the engine record named by fcName combined with the UI's own
	/// record (uiFcName) that holds what only the front end keeps, such as hotspots. The input
	/// lists are the view models' own: adding or removing an entry makes or drops its view model.
	/// </summary>
	public class CombInputSettings : RootViewModel<Builder>
	{
		private bool _areHotSpotsEnabled;

		public CombInputSettings(string fcName, string uiFcName)
			: base(fcName)
		{
			UiFcName = uiFcName;
			PhysicalInputs = new ThreadSafeObservableCollection<PhysicalInput>();
			SimulatedInputs = new ThreadSafeObservableCollection<PhysicalInput>();
		}

		public string UiFcName { get; private set; }

		public ThreadSafeObservableCollection<PhysicalInput> PhysicalInputs { get; private set; }

		public ThreadSafeObservableCollection<PhysicalInput> SimulatedInputs { get; private set; }

		public bool AreHotSpotsEnabled
		{
			get { return _areHotSpotsEnabled; }
			set { if (value != _areHotSpotsEnabled) { _areHotSpotsEnabled = value; NotifyPropertyChanged("AreHotSpotsEnabled"); } }
		}

		public new object AddDefaultItemToList(string listProperty, Type modelType = null)
		{
			return InsertDefaultItemToList(-1, listProperty, modelType);
		}

		/// <summary>
		/// Makes an input of modelType (PhysicalInput when null) at index; an index below zero or
		/// past the end appends.
		/// </summary>
		public new object InsertDefaultItemToList(int index, string listProperty, Type modelType = null)
		{
			IList list = GetList(listProperty);
			if (list == null) { return base.InsertDefaultItemToList(index, listProperty, modelType); }
			object input = Activator.CreateInstance(modelType ?? typeof(PhysicalInput), this, this);
			if (index < 0 || index > list.Count) { index = list.Count; }
			list.Insert(index, input);
			return input;
		}

		public new bool RemoveFromList(int index, string listProperty)
		{
			IList list = GetList(listProperty);
			if (list == null) { return base.RemoveFromList(index, listProperty); }
			if (index < 0 || index >= list.Count) { return false; }
			list.RemoveAt(index);
			return true;
		}

		private IList GetList(string listProperty)
		{
			if (string.Equals(listProperty, "PhysicalInputs", StringComparison.OrdinalIgnoreCase)) { return PhysicalInputs; }
			if (string.Equals(listProperty, "SimulatedInputs", StringComparison.OrdinalIgnoreCase)) { return SimulatedInputs; }
			return null;
		}
	}
}
