namespace Framework.UI.Video
{
	/// <summary>
	/// The live matte (chroma or luminance key) of an input.
	/// </summary>
	public class Matte : InputModule
	{
		private bool _isModuleEnabled;
		private bool _isUltra;
		private bool _isLuminanceKey;
		private float _toleranceC;
		private float _toleranceY;
		private float _smoothness;

		public Matte(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			Color = new MatteColor(owner, this);
			SpillSuppression = new MatteSpillSuppression(owner, this);
			GarbageMatte = new ViewModel(owner, this);
		}

		[VmBinding]
		public MatteColor Color { get; private set; }

		[VmBinding]
		public MatteSpillSuppression SpillSuppression { get; private set; }

		public ViewModel GarbageMatte { get; private set; }

		[VmBinding]
		public bool IsModuleEnabled
		{
			get { return _isModuleEnabled; }
			set { if (value != _isModuleEnabled) { _isModuleEnabled = value; NotifyPropertyChanged("IsModuleEnabled"); } }
		}

		[VmBinding]
		public bool IsUltra
		{
			get { return _isUltra; }
			set { if (value != _isUltra) { _isUltra = value; NotifyPropertyChanged("IsUltra"); } }
		}

		[VmBinding]
		public bool IsLuminanceKey
		{
			get { return _isLuminanceKey; }
			set { if (value != _isLuminanceKey) { _isLuminanceKey = value; NotifyPropertyChanged("IsLuminanceKey"); } }
		}

		[VmBinding]
		public float ToleranceC
		{
			get { return _toleranceC; }
			set { if (value != _toleranceC) { _toleranceC = value; NotifyPropertyChanged("ToleranceC"); } }
		}

		[VmBinding]
		public float ToleranceY
		{
			get { return _toleranceY; }
			set { if (value != _toleranceY) { _toleranceY = value; NotifyPropertyChanged("ToleranceY"); } }
		}

		[VmBinding]
		public float Smoothness
		{
			get { return _smoothness; }
			set { if (value != _smoothness) { _smoothness = value; NotifyPropertyChanged("Smoothness"); } }
		}
	}

	/// <summary>
	/// The key colour of a matte.
	/// </summary>
	public class MatteColor : ViewModel
	{
		private float _red;
		private float _green;
		private float _blue;

		public MatteColor(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public float Red
		{
			get { return _red; }
			set { if (value != _red) { _red = value; NotifyPropertyChanged("Red"); } }
		}

		[VmBinding]
		public float Green
		{
			get { return _green; }
			set { if (value != _green) { _green = value; NotifyPropertyChanged("Green"); } }
		}

		[VmBinding]
		public float Blue
		{
			get { return _blue; }
			set { if (value != _blue) { _blue = value; NotifyPropertyChanged("Blue"); } }
		}
	}

	/// <summary>
	/// The spill suppression of a matte.
	/// </summary>
	public class MatteSpillSuppression : ViewModel
	{
		private float _tolerance;
		private float _smoothness;

		public MatteSpillSuppression(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public float Tolerance
		{
			get { return _tolerance; }
			set { if (value != _tolerance) { _tolerance = value; NotifyPropertyChanged("Tolerance"); } }
		}

		[VmBinding]
		public float Smoothness
		{
			get { return _smoothness; }
			set { if (value != _smoothness) { _smoothness = value; NotifyPropertyChanged("Smoothness"); } }
		}
	}
}
