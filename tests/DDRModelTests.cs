using System.IO;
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
}
