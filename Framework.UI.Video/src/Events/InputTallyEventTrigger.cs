/*
 * Every instance shares one static "State Changes" macros manager. SetGloballyEnabled switches
 * that shared manager for all instances.
 */
using Framework.UI.Video.Macros;

namespace Framework.UI.Video.Events
{
	public sealed class InputTallyEventTrigger : BaseEventTrigger
	{
		private static MacrosComponentManager gInstance;

		static InputTallyEventTrigger()
		{
			gInstance = new MacrosComponentManager("Automation: State Changes");
		}

		public InputTallyEventTrigger()
			: base(gInstance)
		{
		}

		public static void SetGloballyEnabled(bool value)
		{
			gInstance.GloballyEnabled = value;
		}
	}
}
