using System.Drawing;
using Framework.UI.UnifiedDisplayManager;
using Xunit;

namespace FrontEnd.Tests
{
public class DisplayManagerTests
{
    [Fact]
    public void HighestCommonDpiIsTheLowestMaximum()
    {
        // One display goes up to 200%, the other up to 300%: 200% is the highest both support.
        var dpi = DisplayManager.GetHighestCommonDPI(new uint[] { 200, 300 }, new[] { new Size(2560, 1440), new Size(3840, 2160) }, null, null);
        Assert.Same(DPI.DPI_200, dpi);
        dpi = DisplayManager.GetHighestCommonDPI(new uint[] { 300, 200 }, new[] { new Size(3840, 2160), new Size(2560, 1440) }, null, null);
        Assert.Same(DPI.DPI_200, dpi);
    }

    [Fact]
    public void HighestCommonDpiStepsDownUntilTheMinimumResolutionFits()
    {
        // 2560 wide at 200% or 175% is below 1600 wide; at 150% it is 1706x960.
        var dpi = DisplayManager.GetHighestCommonDPI(new uint[] { 200, 300 }, new[] { new Size(2560, 1440), new Size(3840, 2160) }, 1600, 900);
        Assert.Same(DPI.DPI_150, dpi);
    }
}
}
