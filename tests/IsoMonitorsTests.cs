using Components.UI.IsoMonitors;
using Xunit;

namespace FrontEnd.Tests
{
    public class IsoMonitorsTests
    {
        [Fact]
        public void TileFindsItsSourceAgainAndClearingForgetsIt()
        {
            var tile = new IsoMonitorData("test_main_slot1_3");
            tile.BusFollowing = IsoBus.Preview;
            tile.SwitcherIoIndex = 4;
            tile.HasTitleSafe = true;
            tile.IsFullScreen = true;

            var again = new IsoMonitorData("test_main_slot1_3");
            Assert.Equal(IsoBus.Preview, again.BusFollowing);
            Assert.Equal(4, again.SwitcherIoIndex);
            Assert.True(again.HasTitleSafe);
            Assert.False(again.IsFullScreen);

            again.ClearData();
            var cleared = new IsoMonitorData("test_main_slot1_3");
            Assert.Equal(IsoBus.None, cleared.BusFollowing);
            Assert.Equal(-1, cleared.SwitcherIoIndex);
            Assert.Equal(IsoMode.Monitor, cleared.IsoMode);
        }

        // Freezing, unfreezing and toggling keep one frozen flag per input, padding with live inputs.
        [Fact]
        public void FreezeCommandsKeepAFlagPerInput()
        {
            var master = new FreezeCommandMaster("tests:freeze_" + System.Guid.NewGuid().ToString("N"));

            master.FreezeInputCommand.Execute("2");
            master.FreezeInputCommand.Execute("2");
            Assert.Equal(new[] { false, false, true }, master.Frozen_State_Collection);

            master.LiveInputCommand.Execute("2");
            master.Toggle_Freeze_Live_Input.Execute(1);
            Assert.Equal(new[] { false, true, false }, master.Frozen_State_Collection);
        }
    }
}
