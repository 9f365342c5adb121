using System.IO;
using System.Xml.Linq;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
using Components.UI.DDR.Models;
using Xunit;

public class DDRModelTests
{
    [Fact]
    public void ModelTreeReportsChangingWhileAnyChangeBlockIsOpen()
    {
        var root = new RootViewModel();
        var outer = new RootViewModel.ChangeBlock(root);
        var inner = new RootViewModel.ChangeBlock(root);
        inner.Dispose();
        Assert.True(root.Changing);
        Assert.True(root.ChangedAndSync(outer));
        Assert.False(root.Changing);
        outer.Dispose();
        Assert.False(root.Changing);
    }

    [Fact]
    public void AddedFilesSplitIntoTransitionsAndClipsByExtension()
    {
        // Clips resolve paths against the open session, which the program opens first.
        var session = Components.UI.Config.SessionHandler.GetSessionHandler();
        if (session.GetDirectory() == null)
            session.InitSessionHandler(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
        Assert.True(ClipModel.IsFileTransition("fade"));
        Assert.True(ClipModel.IsFileTransition(@"C:\media\wipe.TRANS"));
        Assert.True(ClipModel.IsFileTransition("spin.effect"));
        Assert.False(ClipModel.IsFileTransition("clip.mov"));
        Assert.False(ClipModel.IsFileTransition(null));
    }

    [Fact]
    public void PresetSettingsAreSavedAndReadBack()
    {
        var preset = new PresetModel(null, null);
        preset.LoopEnabled = true;
        preset.Speed = 0.5;
        preset.AutoPlayInTransitionType = autoplay_transition_type_enum.Transition;
        preset.AutoPlayOutSelectedTransitionIndex = 3;
        var elm = new XElement("preset");
        Assert.True(preset.GetXML(elm));

        var copy = new PresetModel(null, null);
        copy.SetXML(elm);
        Assert.True(copy.LoopEnabled);
        Assert.Equal(0.5, copy.Speed);
        Assert.Equal(autoplay_transition_type_enum.Transition, copy.AutoPlayInTransitionType);
        Assert.Equal(3, copy.AutoPlayOutSelectedTransitionIndex);
        Assert.Empty(copy.Clips);
    }
}
