using Components.UI.PTZ.Models;
using Xunit;

namespace FrontEnd.Tests
{
    public class PTZModelsTests
    {
        [Fact]
        public void PresetCommentDialogCopyKeepsAliasAndComment()
        {
            var dlg = new CommentDialogModel("Wide", "stage left") { DialogResult = true };
            var copy = (CommentDialogModel)dlg.Clone();
            dlg.Alias = "Close";

            Assert.Equal("Wide", copy.Alias);
            Assert.Equal("stage left", copy.Comment);
            Assert.True(copy.DialogResult);
        }
    }
}
