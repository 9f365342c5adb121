using System;
using System.IO;
using System.Linq;
using Components.UI.DDR;
using Components.UI.DDR.Models;
using FrameWork.Communication4.CLR;
using FrameWork.Data.DDR;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types;
using Xunit;

public class DDRTests
{
    [Fact]
    public void RunLogAppendsLinesToTheDayFileInTheMonthFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var now = DateTime.Now;
        var log = new DdrRunLog(dir);
        log.WriteLineToLog("clip 1 played");
        log.WriteLineToLog("clip 2 played");

        // The log keeps the Windows layout "<yyyy>\<MM> (<month>)\<yyyy>-<MM>-<dd>.log".
        string monthFolder = Path.Combine(dir, now.ToString("yyyy") + "\\" + now.ToString("MM") + " (" + now.ToString("MMMM)") + "\\");
        Assert.True(Directory.Exists(monthFolder));
        Assert.Equal(new[] { "clip 1 played", "clip 2 played" }, File.ReadAllLines(monthFolder + now.ToString("yyyy-MM-dd") + ".log"));
    }

    [Fact]
    public void EngineStatePlayerLoadsAsDdrXmlAndAMissingOneAsNull()
    {
        var preset = preset_type.CreateBuilder()
            .SetAutoPlayInTransitionType(preset_type.Types.autoplay_transition_type_enum.Transition);
        using (var state = new StateData<all_ddrs.Builder>("DDR.all_ddrs", all_ddrs.CreateBuilder()))
        {
            state.GetData().Clear().AddDdrs(all_ddrs.Types.ddr_type.CreateBuilder().AddPresets(preset).AddPresets(preset_type.CreateBuilder()));
            Assert.True(state.ChangedAndSync());
        }

        var ddr = DDRFC4.GetXML(0);
        Assert.Equal(new[] { "1", "0" }, ddr.Elements("preset").Select(x => x.Attribute("auto_play_in_transition_type").Value));
        Assert.Null(DDRFC4.GetXML(1));
    }
}
