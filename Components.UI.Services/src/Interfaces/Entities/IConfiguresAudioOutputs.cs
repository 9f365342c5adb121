using System.Collections.Generic;

namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// The audio mixer as seen by the output and record panels: its meters and the routing of
	/// logical mixes to physical outputs.
	/// </summary>
	public interface IConfiguresAudioOutputs
	{
		/// <summary>
		/// Meter levels (left, right) by input or mix name.
		/// </summary>
		Dictionary<string, (double, double)> VuLookup { get; }
		int NumIpInputs { get; }

		void SetAudioOutputs(params OutputAudioConfig2[] configs);
	}

	/// <summary>
	/// Routes the logical mix or input named LogicalOutput to the physical output PhysicalOutput.
	/// </summary>
	public class OutputAudioConfig2
	{
		public OutputAudioConfig2(string physicalOutput, string logicalOutput)
		{
			PhysicalOutput = physicalOutput;
			LogicalOutput = logicalOutput;
		}

		public string PhysicalOutput { get; private set; }
		public string LogicalOutput { get; private set; }
	}
}
