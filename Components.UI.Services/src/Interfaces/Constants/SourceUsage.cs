using System;

namespace Components.UI.Services.Interfaces.Constants
{
	/// <summary>
	/// What a source may be used for; a column combines several of these flags.
	/// </summary>
	[Flags]
	public enum SourceUsage
	{
		None = 0,
		AutoSwitching = 1,
		AutoNextClip = 2,
		MOS = 4,
		AudioMix = 8,
		Transition = 16,
		Output = 32,
		SwitcherOutput = 64,
		NonEditable = 128,
		Generic = 256
	}
}
