/*
 * Each DDR trigger registers with one static macros manager, created once and shared by all
 * instances.
 */
using Framework.UI.Video.Macros;

namespace Framework.UI.Video.Events
{
	public sealed class DDREventTrigger : BaseEventTrigger
	{
		private static MacrosComponentManager gInstance;

		static DDREventTrigger()
		{
			gInstance = new MacrosComponentManager("Automation: DDR");
		}

		public DDREventTrigger()
			: base(gInstance)
		{
		}
	}
}
