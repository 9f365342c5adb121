using System.Collections.Generic;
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

            hub.TriggerShortcut("ddr_solo", true, false);
            hub.TriggerShortcut("titles_mono", true, false);
            Assert.Equal(1, solo);
            Assert.Equal(1, mono);
        }

        [Fact]
        public void RowToggleForwardsToItsRowsAndReselectingTheColorGroupClearsIt()
        {
            var hub = Hub.GetShortcuts();
            new RowToggleDelegate("t9_rowtoggle_ac", new[] { "_a", "_c" }, "_rowtoggle_ac");
            var got = new List<string>();
            hub.AttachToShortcut("t9_a_select_color_group", (s, e) => got.Add("a:" + e.Value));
            hub.AttachToShortcut("t9_c_select_color_group", (s, e) => got.Add("c:" + e.Value));

            hub.TriggerShortcut("t9_rowtoggle_ac_delegate", "t9_a|t9_c", false);
            hub.TriggerShortcut("t9_rowtoggle_ac_select_color_group", 2, false);
            hub.SetState("t9_a_select_color_group", 2);
            hub.TriggerShortcut("t9_rowtoggle_ac_select_color_group", 2, false);
            Assert.Equal(new[] { "a:2", "c:2", "a:-1", "c:-1" }, got);
        }
    }
}
