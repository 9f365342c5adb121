using Framework.UI.Video.Events;
using System.Collections.Generic;

namespace Framework.UI.Video
{
	/// <summary>
	/// One switcher input as the panes see it: its processing modules and its tally macros.
	/// </summary>
	public interface IInput
	{
		Matte Matte { get; }

		Procamp Procamp { get; }

		InputModule Crop { get; }

		InputModule ObjectTracking { get; }

		Transform Transform { get; }

		/// <summary>
		/// The tally macros of the input, by name.
		/// </summary>
		Dictionary<string, InputTallyMacro> InputTallyMacrosS { get; }

		bool AreAnyTallyEventsEnabled { get; set; }

		bool HotspotsEnabled { get; set; }

		bool PremultipliedAlpha { get; set; }

		List<HotSpot> HotSpots { get; }
	}
}
