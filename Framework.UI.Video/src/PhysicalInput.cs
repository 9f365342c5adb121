using Framework.UI.Video.Events;
using System.Collections.Generic;

namespace Framework.UI.Video
{
	/// <summary>
	/// One switcher input (a physical one, or a simulated one such as a DDR's) with its processing
	/// modules.
	/// </summary>
	public class PhysicalInput : ViewModel, IInput
	{
		private bool _premultipliedAlpha;
		private bool _generateAlpha;
		private int _videoFromSource = -1;
		private bool _areAnyTallyEventsEnabled;
		private bool _hotspotsEnabled;

		public PhysicalInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			Matte = new Matte(owner, this);
			Procamp = new Procamp(owner, this);
			Crop = new InputModule(owner, this);
			ObjectTracking = new InputModule(owner, this);
			Transform = new Transform(owner, this);
			InputTallyMacrosS = new Dictionary<string, InputTallyMacro>();
			HotSpots = new List<HotSpot>();
		}

		/// <summary>
		/// Points of the input's picture (-1..1 each way) that trigger its hot-spot events.
		/// </summary>
		public List<HotSpot> HotSpots { get; private set; }

		public void AddHotSpot()
		{
			HotSpots.Add(new HotSpot());
			NotifyPropertyChanged("HotSpots");
		}

		[VmBinding]
		public Matte Matte { get; private set; }

		[VmBinding]
		public Procamp Procamp { get; private set; }

		[VmBinding]
		public InputModule Crop { get; private set; }

		[VmBinding]
		public InputModule ObjectTracking { get; private set; }

		[VmBinding]
		public Transform Transform { get; private set; }

		public Dictionary<string, InputTallyMacro> InputTallyMacrosS { get; private set; }

		[VmBinding]
		public bool PremultipliedAlpha
		{
			get { return _premultipliedAlpha; }
			set { if (value != _premultipliedAlpha) { _premultipliedAlpha = value; NotifyPropertyChanged("PremultipliedAlpha"); } }
		}

		[VmBinding]
		public bool GenerateAlpha
		{
			get { return _generateAlpha; }
			set { if (value != _generateAlpha) { _generateAlpha = value; NotifyPropertyChanged("GenerateAlpha"); } }
		}

		/// <summary>
		/// The source whose video this input takes; -1 for its own.
		/// </summary>
		[VmBinding]
		public int VideoFromSource
		{
			get { return _videoFromSource; }
			set { if (value != _videoFromSource) { _videoFromSource = value; NotifyPropertyChanged("VideoFromSource"); } }
		}

		public bool AreAnyTallyEventsEnabled
		{
			get { return _areAnyTallyEventsEnabled; }
			set { if (value != _areAnyTallyEventsEnabled) { _areAnyTallyEventsEnabled = value; NotifyPropertyChanged("AreAnyTallyEventsEnabled"); } }
		}

		public bool HotspotsEnabled
		{
			get { return _hotspotsEnabled; }
			set { if (value != _hotspotsEnabled) { _hotspotsEnabled = value; NotifyPropertyChanged("HotspotsEnabled"); } }
		}
	}

	/// <summary>
	/// The simulated input a DDR feeds into the switcher.
	/// </summary>
	public class DdrSimulatedInput : PhysicalInput
	{
		public DdrSimulatedInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		/// <summary>The physical inputs the DDR's A and B players play out on.</summary>
		public PhysicalInput SourceA { get; set; }

		public PhysicalInput SourceB { get; set; }
	}

	/// <summary>One hot spot of an input.</summary>
	public class HotSpot
	{
		public float X { get; set; }

		public float Y { get; set; }
	}
}
