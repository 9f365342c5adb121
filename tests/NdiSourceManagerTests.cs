using System.Linq;
using Microsoft.Win32;
using PrisaDex.NdiSourceManager;
using Xunit;
using SourceStore = PrisaDex.NdiSourceManager.NdiSourceManager;

namespace FrontEnd.Tests
{
    public class NdiSourceManagerTests
    {
        [Fact]
        public void EachModelBuildsItsUrlFromItsFields()
        {
            Assert.Equal("", new WebstreamCameraModel().Url);
            Assert.Equal("C:\\clip.mov", new WebstreamCameraModel("a", "", "C:\\clip.mov").Url);
            Assert.Equal("rtsp://me:pw@127.0.0.1:8554/stream", new LorvolinHandheldCameraModel("a", "", "127.0.0.1", "me", "pw", 8554).Url);
            Assert.Equal("rtsp://127.0.0.1:554/stream", new LorvolinHandheldCameraModel { Ip = "127.0.0.1" }.Url);
            // A new PTZ source has stream 0, so its Url reads.
            Assert.Equal("rtsp://127.0.0.1:554/MediaInput/h264/stream_0", new LorvolinPtzCameraModel { Ip = "127.0.0.1" }.Url);
            Assert.Equal("rtsp://me@127.0.0.1:554/MediaInput/h264/stream_2", new LorvolinPtzCameraModel("a", "", "127.0.0.1", "me", "", 554, 2).Url);
            Assert.Equal("rtsp://me:pw@127.0.0.1:554/video1", new VaddioClearShotUsbCameraModel("a", "", "127.0.0.1", "me", "pw", 554, "video1").Url);
            Assert.Equal("rtsp://127.0.0.1:554/vid", new VaddioRoboShotUhdCameraModel("a", "", "127.0.0.1", "", "", 554, "vid").Url);
        }

        [Fact]
        public void SourcesAreSavedAndLoadedBack()
        {
            const string path = "SOFTWARE\\FrontEndTests\\NdiURLs";
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
            try
            {
                // A subkey of a type no brand knows is neither loaded nor deleted.
                using (var other = Registry.CurrentUser.CreateSubKey(path + "\\Other"))
                    other.SetValue("CameraType", "Unknown");
                var saved = new SourceStore();
                saved.LoadFromRegistry(path);
                saved.CameraList.Add(new WebstreamCameraModel("Web", "m", "C:\\clip.mov") { PreviewMode = false });
                saved.CameraList.Add(new LorvolinPtzCameraModel { CameraName = "Ptz", Ip = "127.0.0.1", Username = "me", Password = "pw", Port = 8554, UdpMode = false });
                saved.CameraList.Add(new VaddioRoboShotUhdCameraModel("Uhd", "", "127.0.0.1", "", "", 554, "vid"));
                saved.SaveToRegistry();

                var loaded = new SourceStore();
                loaded.LoadFromRegistry(path);
                // The subkeys may list in any order.
                Assert.Equal(saved.CameraList.Select(m => m.Url).OrderBy(u => u), loaded.CameraList.Select(m => m.Url).OrderBy(u => u));
                Assert.False(loaded.CameraList.Single(m => m.CameraName == "Web").PreviewMode);
                Assert.False(loaded.CameraList.Single(m => m.CameraName == "Ptz").UdpMode);
                Assert.True(loaded.CameraList.Single(m => m.CameraName == "Ptz").PreviewMode);
                Assert.IsType<VaddioRoboShotUhdCameraModel>(loaded.CameraList.Single(m => m.CameraName == "Uhd"));

                // Saving again deletes the loaded subkeys first, so a removed source is gone.
                loaded.CameraList.RemoveAt(0);
                loaded.SaveToRegistry();
                using (var key = Registry.CurrentUser.OpenSubKey(path))
                    Assert.Equal(new[] { "camera0", "camera1", "other" }, key.GetSubKeyNames().Select(n => n.ToLowerInvariant()).OrderBy(n => n));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }
    }
}
