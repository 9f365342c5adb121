using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Components.UI.VideoControls.Entities;
using FrameWork.Data.AudioMixer;
using Xunit;

namespace FrontEnd.Tests
{
    public class VideoControlsTests
    {
        [Fact]
        public void EqualFrameRatesHashAlike()
        {
            var rates = new[] { new VideoFramerate(30000, 1001), new VideoFramerate(30000, 1001), new VideoFramerate(60, 2) };
            Assert.Equal(2, rates.Distinct().Count());
            Assert.Equal(rates[0].GetHashCode(), rates[1].GetHashCode());
        }

        [Fact]
        public void MemPresetChangesReadAsWords()
        {
            Assert.Equal("new", MemPresetChangeType.Added.ToFriendlyString());
            Assert.Equal("deleted", MemPresetChangeType.Removed.ToFriendlyString());
            Assert.Equal("", MemPresetChangeType.Renamed.ToFriendlyString());
        }

        private class TitleWindow : IHasDatalink
        {
            public int Changes;
            public void OnDataLinkChanged() { Changes++; }
        }

        [Fact]
        public void DataLinkChangeRefreshesTheTitle()
        {
            var title = new TitleWindow();
            new DataLinkCallback(title).Changed<vu_meters.Builder>(null);
            Assert.Equal(1, title.Changes);
        }

        private class Inbox : IXmlMessageReceiver
        {
            public XElement Got;
            public int Count;
            public readonly ManualResetEventSlim Seen = new ManualResetEventSlim();
            public void ReceiveXml(XElement xml) { Got = xml; Count++; Seen.Set(); }
        }

        [Fact]
        public void BusMessagesArriveParsedAndBadOnesAreDropped()
        {
            var inbox = new Inbox();
            using (var server = new XmlCommunicationServer(inbox, "tests:xml_receiver"))
            {
                server.Send("tests:xml_receiver", true, "<unclosed");
                server.Send("tests:xml_receiver", true, new XElement("exit", new XAttribute("code", 3)));
                Assert.True(inbox.Seen.Wait(5000));
                Assert.Equal("exit", inbox.Got.Name.LocalName);
                Assert.Equal(1, inbox.Count);
            }
        }

        [Fact]
        public void ChoosingANetSourceAsksTheInputToConnectToIt()
        {
            var inbox = new Inbox();
            string command = "tests:net_input_" + System.Guid.NewGuid().ToString("N");
            using (new XmlCommunicationServer(inbox, command))
            {
                var input = new NetInput(command + "_reply", command, 0, 0);
                input.Current = new DisplayNetItem(new NetItem("STUDIO (Cam 2)", "studio.local:5961", NetItem.ItemType.Source));
                input.RefreshCurrentConnection();
                Assert.True(inbox.Seen.Wait(5000));
                Assert.Equal("connect", inbox.Got.Name.LocalName);
                Assert.Equal("STUDIO (Cam 2)", (string)inbox.Got.Attribute("name"));
                Assert.Equal("studio.local:5961", (string)inbox.Got.Attribute("address"));
            }
        }

        [Fact]
        public void VideoFormatReadsBackTheXmlItWrites()
        {
            var sent = new VideoFormat();
            Assert.False(sent.TryLoadDataObject(null));
            Assert.True(sent.TryLoadDataObject(XElement.Parse("<video_format name=\"1080i\" broadcast_format=\"pal\">" +
                "<properties aspect_ratio_type=\"4:3\" width=\"1920\" height=\"1080\" interlaced=\"true\" framerate_n=\"25\" framerate_d=\"1\"/></video_format>")));

            XElement xml = sent.SerializeDataObject();
            Assert.Equal("4:3", (string)xml.Element("properties").Attribute("aspect_ratio_type"));
            var got = new VideoFormat();
            Assert.True(got.TryLoadDataObject(xml));
            Assert.Equal("1080i", got.Name);
            Assert.Equal(BroadcastFormatType.PAL, got.BroadcastFormat);
            Assert.Equal(1920, got.XRes);
            Assert.Equal(1080, got.YRes);
            Assert.True(got.IsInterlaced);
            Assert.Equal(25, got.Framerate.Numerator);
            Assert.Equal(AspectRatioType.FourByThree, got.AspectRatioType);
        }

        [Fact]
        public void A720WideSdFormatIsNotHD()
        {
            var pal = new VideoFormat { XRes = 720, YRes = 576 };
            Assert.False(pal.IsHD);
            Assert.Equal("ccir_601", pal.ColorSpace);
            Assert.Equal(0, pal.AudioLatency);
        }

        [Fact]
        public void TeeConfigMapsIndexesAndRejectsThoseBeyondTheSlots()
        {
            var teeConfig = new TeeConfig();
            Assert.Equal(TeeOutID_Video.ExtHWOut1, teeConfig.IndexToVidOutID_ExtOut(0));
            Assert.Equal(TeeOutID_Video.None, teeConfig.IndexToVidOutID_ExtOut(8));
            Assert.Equal(TeeInID_Video.NDI_9, teeConfig.IndexToVidInID_NDI(8));
            Assert.Equal(TeeInID_Video.Ext_NotFound, teeConfig.IndexToVidInID_NDI(9));
        }

        [Fact]
        public void SnapshotReplyReachesItsCallbackOnce()
        {
            var manager = new TeeManager("tests:tee_reply");
            int calls = 0;
            string path = null, error = null;
            object data = null;
            manager.TakeSnapshot(new TeeSource(TeeSourceType.input, 2), "a.jpg", null, null, false, true,
                (p, w, e, d) => { calls++; path = p; error = e; data = d; }, "mine");
            manager.ReceiveXml(new XElement("snapshot", new XAttribute("id", 1), new XAttribute("path", "a.jpg"), new XAttribute("error", "")));
            manager.ReceiveXml(new XElement("snapshot", new XAttribute("id", 1), new XAttribute("path", "b.jpg")));
            Assert.Equal(1, calls);
            Assert.Equal("a.jpg", path);
            Assert.Equal("", error);
            Assert.Equal("mine", data);
        }

        [Fact]
        public void DataLinkNamesCompleteOnlyInsideAnOpenPlaceholder()
        {
            string key = "take" + System.Guid.NewGuid().ToString("N");
            Framework.UI.Video.DataLink.DataLinkStateData.GetDataLinkStateData().SetKey(key, "1");
            var provider = new DataLinkDataProvider();

            string text = "Show %TAKE";
            Assert.Equal(new[] { "%" + key + "%" }, provider.GetItems(text, text.Length).Where(k => k.Contains(key)).ToArray());
            Assert.Empty(provider.GetItems("Show %x% TAKE", 13));

            int caret = text.Length;
            Assert.Equal("Show %" + key + "% end", provider.GetText(text + " end", "%" + key + "%", ref caret));
            Assert.Equal(("Show %" + key + "%").Length, caret);
        }
    }
}
