using System.IO;
using Components.UI.Config;
using Components.UI.RemoteCapture;
using Xunit;

public class RemoteCaptureTests
{
    [Fact]
    public void MonitorLayoutAndRecordFolderComeBackFromTheSession()
    {
        string sessions = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SessionHandler.GetSessionHandler().InitSessionHandler(sessions);
        new SerializedSettings(4) { PrimaryMonitorWorkspace = 3, SecondaryMonitorWorkspace = 1, RecordFolder = Path.Combine(sessions, "capture"), CanShareRecFolders = false }.Save();

        SessionHandler.GetSessionHandler().InitSessionHandler(sessions);
        var read = new SerializedSettings(4);

        Assert.Equal(new object[] { 3, 1, Path.Combine(sessions, "capture"), false },
            new object[] { read.PrimaryMonitorWorkspace, read.SecondaryMonitorWorkspace, read.RecordFolder, read.CanShareRecFolders });
    }
}
