using System;
using System.Collections;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
	public interface IOutputConfigPanel
	{
		IList NetoutOutputClones { get; }

		/// <summary>
		/// The row of output index.
		/// </summary>
		IOutputConfigRow this[int index] { get; }

		event EventHandler<OutputVideoSourceChanged> OutputVideoSourceChanged;
		event EventHandler<OutputAudioSourceEventArgs> OutputAudioSourceChanged;

		/// <summary>
		/// The index of the output showing the column, or null if none does.
		/// </summary>
		int? GetOutputIndexByColumnId(string colId);

		/// <summary>
		/// What the output shows; sourceData is its column when sourceType is Column.
		/// </summary>
		void GetOutputVideoSource(int outputIndex, out GrabSourceTypeEnum sourceType, out object sourceData);
	}

	public interface IInputConfigPanel
	{
		IList NetoutInputClones { get; }
		IList NetoutDDRClones { get; }
	}

	/// <summary>
	/// The program's timecode server; users cast it to the interface they need.
	/// </summary>
	public interface ITimecodeServer
	{
	}

	/// <summary>
	/// Raised when an output's video source changed.
	/// </summary>
	public class OutputVideoSourceChanged : EventArgs
	{
	}

	/// <summary>
	/// Names the output whose audio source changed.
	/// </summary>
	public class OutputAudioSourceEventArgs : EventArgs
	{
		public int OutputIndex { get; set; }
	}
}
