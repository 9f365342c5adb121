using System.Collections;

namespace Components.UI.Services.Interfaces.Services
{
	public interface IOutputConfigPanel
	{
		IList NetoutOutputClones { get; }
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
}
