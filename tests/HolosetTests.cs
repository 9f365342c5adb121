using Components.UI.Holoset.Models;
using Xunit;

public class HolosetTests
{
    [Fact]
    public void CameraPresetLabelNamesTheProjectionAndRoundsTheFovs()
    {
        Assert.Equal("Cylinder, 90, 60", new SettingsModel { CameraMode = 0, XFov = 90.4, YFov = 59.6 }.ToString());
        Assert.Equal("Spherical, 360, 180", new SettingsModel { CameraMode = 2, XFov = 360, YFov = 180 }.ToString());
    }
}
