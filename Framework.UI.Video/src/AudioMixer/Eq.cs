using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Framework.UI.Video.AudioMixer
{
	/// <summary>
	/// The graphic equaliser of an audio stream: one gain ratio per band (1.0 is flat). Any
	/// change raises EqChanged.
	/// </summary>
	public class Eq : ViewModel
	{
		private bool _isEnabled;
		private readonly ThreadSafeObservableCollection<float> _bands = new ThreadSafeObservableCollection<float>();

		public event EventHandler EqChanged;

		public Eq(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			_bands.CollectionChanged += (s, e) => EqChanged?.Invoke(this, EventArgs.Empty);
		}

		[VmBinding]
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (value == _isEnabled) { return; }
				_isEnabled = value;
				NotifyPropertyChanged("IsEnabled");
				EqChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public ThreadSafeObservableCollection<float> Bands
		{
			get { return _bands; }
		}

		/// <summary>
		/// Appends a flat band to Bands; other lists go to the bound records.
		/// </summary>
		public new object AddDefaultItemToList(string listProperty, Type modelType = null)
		{
			if (!string.Equals(listProperty, "Bands", StringComparison.OrdinalIgnoreCase)) { return base.AddDefaultItemToList(listProperty, modelType); }
			_bands.Add(1.0f);
			return 1.0f;
		}

		/// <summary>
		/// One band element per band, numbered from 0, for the engine's filtering message.
		/// </summary>
		public IEnumerable<XElement> GetXmlElements()
		{
			return _bands.Select((gain, i) => new XElement("band",
				new XAttribute("no", i),
				new XAttribute("gain", gain.ToString(CultureInfo.InvariantCulture)))).ToList();
		}
	}
}
