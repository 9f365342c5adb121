using System;
using System.IO;
using Modules2.Replay.WPF;
using Xunit;

public class ReplayTests
{
    [Fact]
    public void IndexHeaderGivesItsFrameRate()
    {
        // 16-byte MPEG index header: frame-rate code 7 (59.94) in bits 6-9 of the information fields.
        byte[] bytes = new byte[16];
        BitConverter.GetBytes((ushort)1920).CopyTo(bytes, 8);
        BitConverter.GetBytes((ushort)(7 << 6 | 1 << 10)).CopyTo(bytes, 12);

        MpgHeader header;
        Assert.True(IndexLoader.Read(new BinaryReader(new MemoryStream(bytes)), out header));
        Assert.Equal(1920, header.xRes);
        Assert.True(header.Progressive);

        bool isDropFrame;
        Assert.Equal(59.94, IndexLoader.GetFrameRate(header.FrameRateValue, out isDropFrame), 2);
        Assert.True(isDropFrame);
        Assert.False(IndexLoader.Read(new BinaryReader(new MemoryStream(new byte[8])), out header));
    }

    [Fact]
    public void InvertedSurfaceRangeIsComparedOnTheFaderScale()
    {
        var fader = new FaderData { Inverse = true, UserSetPosn = 0.5 };

        Assert.False(fader.FilterSurfaceTbar(32, 28));
        Assert.True(fader.FilterSurfaceTbar(52, 48));
    }

    [Fact]
    public void ClockSourcesReadBackFromTheirDescriptions()
    {
        string name = ProductionClockModel.GetEnumDescription<ClockSourceType>(ClockSourceType.eSystemclock);

        Assert.Equal(ClockSourceType.eSystemclock, ProductionClockModel.GetValueFromDescription<ClockSourceType>(name));
        Assert.Throws<ArgumentException>(() => ProductionClockModel.GetValueFromDescription<ClockSourceType>("nothing"));
    }
}
