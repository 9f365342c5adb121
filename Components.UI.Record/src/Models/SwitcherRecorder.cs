using Components.UI.Config;
using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Video.Network.Output;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Record.Models
{
	/// <summary>
	/// Records through the engine's own recorders. An ISO recorder drives the input recorders
	/// (RecordService.NetworkInputRecorders), any other the output recorders; each engine recorder
	/// is one source. Starting gives the chosen recorder a file path and enables it, stopping
	/// disables it, and the recorder's IsRecording feedback is this recorder's state.
	/// </summary>
	public class SwitcherRecorder : IRecorder, INotifyPropertyChanged
	{
		private class SwitcherRecordSource : RecordSource
		{
			public Recorder Recorder { get; set; }
			public int Index { get; set; }
			public bool IsInput { get; set; }
			/// <summary>
			/// Display names are 1-based: Index 0 is "Input1" or "Output1".
			/// </summary>
			public override string Name { get { return (IsInput ? "Input" : "Output") + (Index + 1); } }
		}

		bool _recording;
		DateTime _startTime;
		Recorder _active;
		readonly DataLinkDataProvider _dtp;
		readonly bool _iso;

		public event EventHandler StartedRecording, StoppedRecording;
		public event EventHandler TimecodeUpdated;
		public event PropertyChangedEventHandler PropertyChanged;

		public SwitcherRecorder(IRecordService recordService, DataLinkDataProvider dtp, IRecordRow row, bool iso)
		{
			_dtp = dtp;
			_iso = iso;
			RecordService = recordService;
			Row = row;
			IList recorders = iso ? recordService.NetworkInputRecorders : recordService.NetworkOutputRecorders;
			Sources = recorders == null ? new IRecordSource[0] : recorders.Cast<Recorder>().Select((r, i) =>
				(IRecordSource)new SwitcherRecordSource { Recorder = r, Index = i, IsInput = iso, Title = (iso ? "Input " : "Output ") + (i + 1) }).ToArray();
		}

		public IRecordService RecordService { get; private set; }
		public IRecordRow Row { get; private set; }
		public IList<IRecordSource> Sources { get; private set; }
		public string RecordPath { get; private set; }

		public bool IsRecording
		{
			get { return _recording; }
			private set
			{
				if (_recording == value)
					return;
				_recording = value;
				if (value)
					_startTime = DateTime.Now;
				OnPropertyChanged("IsRecording");
				var handler = value ? StartedRecording : StoppedRecording;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Seconds since the engine reported the recording started; 0 when not recording.
		/// </summary>
		public double Timecode
		{
			get { return IsRecording ? (DateTime.Now - _startTime).TotalSeconds : 0.0; }
		}
		double IRecorder.RecordedTimecode { get { return Timecode; } }
		public double Framerate { get { return SwitcherProperties.Framerate; } }

		public string AudioName
		{
			get
			{
				var source = Row.Source as SwitcherRecordSource;
				return source == null ? null : string.Format("{0}{1}", _iso ? "input" : "output", source.Index + 1);
			}
		}

		public bool HasOptions { get { return false; } }
		public DialogModel Options { get { return null; } set { } }

		public IEnumerable<XObject> XML
		{
			get { return new XObject[0]; }
			set { }
		}

		/// <summary>
		/// The file is the row's name (data-link placeholders filled; the source title when blank)
		/// in the row's folder; the engine adds its extension.
		/// </summary>
		public void StartRecording()
		{
			var source = Row.Source as SwitcherRecordSource;
			if (IsRecording || source == null || source.Recorder == null)
				return;

			var name = string.IsNullOrEmpty(Row.BaseName) ? string.Empty : _dtp.GetFinalString(Row.BaseName);
			if (string.IsNullOrEmpty(name))
				name = source.Title;
			foreach (char invalidChar in RecordConfiguration.InvalidChars)
				name = name.Replace(invalidChar, '-');
			var path = string.IsNullOrEmpty(Row.Folder) ? name : Path.Combine(Row.Folder, name);

			Watch(source.Recorder);
			RecordPath = path;
			Apply(source.Recorder, path, true);
			RecordConfiguration.AddRecordPathToSession(path);
		}

		public void StopRecording(bool force = false)
		{
			if (_active != null)
				Apply(_active, _active.Path, false);
		}

		public bool CanSetCheck(IRecordSource source, bool isChecked, bool noISO = false)
		{
			// The source cannot change under a running recording.
			return !IsRecording || source == Row.Source;
		}

		public Dictionary<string, string> GetChangesForMacroRecording(DialogModel old_data, DialogModel new_data)
		{
			return null;
		}

		public void ApplyMacorCommand(string name, string value)
		{
		}

		private void Watch(Recorder recorder)
		{
			if (_active == recorder)
				return;
			if (_active != null)
				_active.PropertyChanged -= Recorder_PropertyChanged;
			_active = recorder;
			_active.PropertyChanged += Recorder_PropertyChanged;
		}

		/// <summary>
		/// Writes path and enabled state to the engine record, repeating the edit (at most 10
		/// times) while the record was changed elsewhere first.
		/// </summary>
		private static void Apply(Recorder recorder, string path, bool enabled)
		{
			for (int trial = 0; trial < 10; trial++)
			{
				recorder.Path = path;
				recorder.CanRecord = enabled;
				if (recorder.Owner == null || recorder.Owner.ChangedAndSync())
					break;
			}
		}

		private void Recorder_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsRecording")
				IsRecording = _active.IsRecording;
			if (TimecodeUpdated != null)
				TimecodeUpdated(this, EventArgs.Empty);
		}

		private void OnPropertyChanged(string prop) { if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
	}
}
