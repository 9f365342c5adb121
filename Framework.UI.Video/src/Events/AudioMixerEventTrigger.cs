/*
 * Every instance shares one static macros manager for the audio mixer. SetGloballyEnabled switches
 * that shared manager for all instances.
 */
using Framework.UI.Video.Macros;

namespace Framework.UI.Video.Events
{
	public sealed class AudioMixerEventTrigger : BaseEventTrigger
	{
		private static MacrosComponentManager gInstance;

		static AudioMixerEventTrigger()
		{
			gInstance = new MacrosComponentManager("Automation: Audio Mixer");
		}

		public AudioMixerEventTrigger()
			: base(gInstance)
		{
		}

		public static void SetGloballyEnabled(bool value)
		{
			gInstance.GloballyEnabled = value;
		}
	}
}
