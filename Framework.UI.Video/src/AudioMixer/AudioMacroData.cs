using Framework.UI.Video.Events;
using System;

namespace Framework.UI.Video.AudioMixer
{
	/// <summary>
	/// The level macros of an audio input: OnEvent runs when the level rises over MacroThreshold
	/// (for DelayMs), OffEvent when it falls back.
	/// </summary>
	public class AudioMacroData : ViewModel
	{
		private bool _isEnabled;
		private double _macroThreshold;
		private int _delayMs;

		public event EventHandler ThresholdChanged;

		public AudioMacroData(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			OnEvent = new AudioMixerEventTrigger() { Name = "OnEvent" };
			OffEvent = new AudioMixerEventTrigger() { Name = "OffEvent" };
		}

		public AudioMixerEventTrigger OnEvent { get; private set; }

		public AudioMixerEventTrigger OffEvent { get; private set; }

		[VmBinding]
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { if (value != _isEnabled) { _isEnabled = value; NotifyPropertyChanged("IsEnabled"); } }
		}

		/// <summary>
		/// All audio mixer triggers share one global switch.
		/// </summary>
		public bool IsEnabledGlobally
		{
			get { return OnEvent.IsGloballyEnabled; }
			set { AudioMixerEventTrigger.SetGloballyEnabled(value); NotifyPropertyChanged("IsEnabledGlobally"); }
		}

		/// <summary>
		/// The level, in dB, the input must pass.
		/// </summary>
		[VmBinding]
		public double MacroThreshold
		{
			get { return _macroThreshold; }
			set
			{
				if (value == _macroThreshold) { return; }
				_macroThreshold = value;
				NotifyPropertyChanged("MacroThreshold");
				ThresholdChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[VmBinding]
		public int DelayMs
		{
			get { return _delayMs; }
			set { if (value != _delayMs) { _delayMs = value; NotifyPropertyChanged("DelayMs"); } }
		}

		public bool TriggerOnEvent()
		{
			return OnEvent.Execute();
		}

		public bool TriggerOffEvent()
		{
			return OffEvent.Execute();
		}
	}
}
