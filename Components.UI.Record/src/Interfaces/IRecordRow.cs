/*
 * Record row contract that joins the services-layer row with change notification and adds
 * record-side data such as the owning recorder, record type, source index, gain and AGC.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Components.UI.Record.Interfaces
{
	public interface IRecordRow : Components.UI.Services.Interfaces.Services.IRecordRow, INotifyPropertyChanged
	{
		string Comment { get; }
		string BaseName { get; }
		string Folder { get; }
		IRecorder Recorder { get; }

		RecordTypeEnum RecordType { get; }
		int SourceIndex { get; set; }
		double Gain { get; set; }
		bool AGC { get; set; }

		int Index { get; }
		int LocalIndex { get; }

		bool CanReplay { get; }

		IEnumerable<IRecordRow> AllRows { get; }
	}
}
