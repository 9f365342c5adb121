using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;

namespace Components.UI.Record.Models
{
	/// <summary>
	/// An MP4 or MP3 recording of an output, made by the engine's output recorders; the
	/// output's own audio goes with it, so the mixer is not needed here.
	/// </summary>
	public class TeeRecorder : SwitcherRecorder
	{
		public TeeRecorder(IRecordService recordService, DataLinkDataProvider dtp, Components.UI.Services.Interfaces.Entities.IConfiguresAudioOutputs audioMixer, IRecordRow row)
			: base(recordService, dtp, row, false)
		{
		}
	}
}
