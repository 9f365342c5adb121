using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Services;
using Xunit;
using Hub = Components.UI.Shortcuts.Shortcuts;

namespace FrontEnd.Tests
{
    public class ShortcutsTests
    {
        [Fact]
        public void ControlSurfaceFollowsModifierShortcuts()
        {
            var surface = LazyControlSurface.Instance;
            string lastKey = null;
            surface.ModifierKeyChanged += (s, e) => lastKey = e.ModifierKey;

            Hub.GetShortcuts().TriggerShortcut("cs_ctrl_changed", "TRUE");
            Hub.GetShortcuts().TriggerShortcut("cs_keypad2_lock_changed", "true");
            Assert.True(surface.Ctrl);
            Assert.True(surface.Lock);
            Assert.Equal("geminikeypad2_lock", lastKey);

            // Anything but true/false releases the button.
            Hub.GetShortcuts().TriggerShortcut("cs_ctrl_changed", "yes");
            Assert.False(surface.Ctrl);
        }

        [Fact]
        public void ReleasingTheChordRequestsOledRedrawOnce()
        {
            var surface = LazyControlSurface.Instance;
            var hub = Hub.GetShortcuts();
            int requests = 0;
            hub.SurfaceOledRequest += (s, e) => requests++;

            hub.TriggerShortcut("cs_ctrl_changed", "true");
            hub.TriggerShortcut("cs_alt_changed", "true");
            Assert.Equal(0, requests);
            hub.TriggerShortcut("cs_shift_changed", "true");
            Assert.Equal(0, requests);
            hub.TriggerShortcut("cs_shift_changed", "false");
            hub.TriggerShortcut("cs_alt_changed", "false");
            Assert.Equal(1, requests);
        }

        [Fact]
        public void RemovedHandlerNoLongerHearsAndStateOnlyReportsChanges()
        {
            var hub = Hub.GetShortcuts();
            int fired = 0, reported = 0;
            System.EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> handler = (s, e) => fired++;
            hub.AttachToShortcut("test_remove", handler);
            hub.TriggerShortcut("TEST_REMOVE", 1);
            hub.RemoveFromShortcut("test_remove", handler);
            hub.TriggerShortcut("test_remove", 2);
            Assert.Equal(1, fired);

            hub.AttachToStateChange("test_state", (s, e) => reported++);
            hub.SetState("test_state", 5);
            hub.SetState("test_state", 5);
            hub.SetAndSendState("test_state", 5);
            Assert.Equal(2, reported);
            Assert.Equal(5, hub.GetState("test_state"));
        }
    }
}
