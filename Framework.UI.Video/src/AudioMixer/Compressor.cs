using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Framework.UI.Video.AudioMixer
{
	/// <summary>
	/// The compressor/limiter of an audio stream. Any change raises CompressorChanged.
	/// </summary>
	public class Compressor : ViewModel
	{
		private bool _isEnabled;
		private double _threshold;
		private double _ratio = 1.0;

		public event EventHandler CompressorChanged;

		public Compressor(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { if (value != _isEnabled) { _isEnabled = value; Changed("IsEnabled"); } }
		}

		/// <summary>
		/// The level, in dB, above which the compressor acts.
		/// </summary>
		[VmBinding]
		public double Threshold
		{
			get { return _threshold; }
			set { if (value != _threshold) { _threshold = value; Changed("Threshold"); } }
		}

		[VmBinding]
		public double Ratio
		{
			get { return _ratio; }
			set { if (value != _ratio) { _ratio = value; Changed("Ratio"); } }
		}

		/// <summary>
		/// The settings as attributes for the engine's compressor message.
		/// </summary>
		public IEnumerable<XAttribute> GetXmlAttributes()
		{
			return new[]
			{
				new XAttribute("threshold", _threshold.ToString(CultureInfo.InvariantCulture)),
				new XAttribute("ratio", _ratio.ToString(CultureInfo.InvariantCulture)),
			};
		}

		private void Changed(string propertyName)
		{
			NotifyPropertyChanged(propertyName);
			CompressorChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
