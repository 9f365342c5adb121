/*
 * Recorder contract covering start and stop, timecode and frame-rate reporting, source selection,
 * option dialogs, XML state and macro changes. The events notify listeners of recording start,
 * stop and timecode updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using Framework.UI;

namespace Components.UI.Record.Interfaces
{
	public interface IRecorder : INotifyPropertyChanged
	{
		event EventHandler StartedRecording;
		event EventHandler StoppedRecording;
        event EventHandler TimecodeUpdated;
		bool IsRecording { get; }
		double Timecode { get; }
        double RecordedTimecode { get; }
        double Framerate { get; }

        IRecordRow Row { get; }
        IList<Components.UI.Services.Interfaces.Services.IRecordSource> Sources { get; }
		string RecordPath { get; }
		string AudioName { get; }

		bool HasOptions { get; }
		Framework.UI.DialogModel Options { get; set; }

		void StartRecording();
		/// <summary>
		/// force defaults to false, as does noISO in CanSetCheck.
		/// </summary>
		void StopRecording(bool force = false);
		bool CanSetCheck(Components.UI.Services.Interfaces.Services.IRecordSource source, bool isChecked, bool noISO = false);

		IEnumerable<XObject> XML { get; set; }

		/// <summary>
		/// Produces string name/value pairs from two dialog models, the same shape that
		/// ApplyMacorCommand takes.
		/// </summary>
		Dictionary<string, string> GetChangesForMacroRecording(DialogModel old_data, DialogModel new_data);
		void ApplyMacorCommand(string name, string value);
	}
}
