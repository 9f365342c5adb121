using Modules.UI;
using Xunit;
using Hub = Components.UI.Shortcuts.Shortcuts;

namespace FrontEnd.Tests
{
    public class ModulesUITests
    {
        [Fact]
        public void LegacyNameForwardsEachShortcutOnce()
        {
            new LegacySourceNameFilter();
            var hub = Hub.GetShortcuts();
            int solo = 0, mono = 0;
            hub.AttachToShortcut("ddr1_solo", (s, e) => solo++);
            hub.AttachToShortcut("gfx2_mono", (s, e) => mono++);

            hub.TriggerShortcut("ddr_solo", true);
            hub.TriggerShortcut("titles_mono", true);
            Assert.Equal(1, solo);
            Assert.Equal(1, mono);
        }
    }
}
