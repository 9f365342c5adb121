/*
 * Each hotspots trigger registers with one static macros manager, created once and shared by all
 * instances.
 */
using Framework.UI.Video.Macros;

namespace Framework.UI.Video.Events
{
	public sealed class HotspotsEventTrigger : BaseEventTrigger
	{
		private static MacrosComponentManager gInstance;

		static HotspotsEventTrigger()
		{
			gInstance = new MacrosComponentManager("Automation: Hotspots");
		}

		public HotspotsEventTrigger()
			: base(gInstance)
		{
		}
	}
}
