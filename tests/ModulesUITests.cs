using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Components.UI.Ext;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Modules.UI;
using Xunit;
using Hub = Components.UI.Shortcuts.Shortcuts;

namespace FrontEnd.Tests
{
    public class ModulesUITests
    {
        [Fact]
        public void LegacyNameForwardsEachShortcutOnce()
        {
            new LegacySourceNameFilter();
            var hub = Hub.GetShortcuts();
            int solo = 0, mono = 0;
            hub.AttachToShortcut("ddr1_solo", (s, e) => solo++);
            hub.AttachToShortcut("gfx2_mono", (s, e) => mono++);

            hub.TriggerShortcut("ddr_solo", true, false);
            hub.TriggerShortcut("titles_mono", true, false);
            Assert.Equal(1, solo);
            Assert.Equal(1, mono);
        }

        [Fact]
        public void RowToggleForwardsToItsRowsAndReselectingTheColorGroupClearsIt()
        {
            var hub = Hub.GetShortcuts();
            new RowToggleDelegate("t9_rowtoggle_ac", new[] { "_a", "_c" }, "_rowtoggle_ac");
            var got = new List<string>();
            hub.AttachToShortcut("t9_a_select_color_group", (s, e) => got.Add("a:" + e.Value));
            hub.AttachToShortcut("t9_c_select_color_group", (s, e) => got.Add("c:" + e.Value));

            hub.TriggerShortcut("t9_rowtoggle_ac_delegate", "t9_a|t9_c", false);
            hub.TriggerShortcut("t9_rowtoggle_ac_select_color_group", 2, false);
            hub.SetState("t9_a_select_color_group", 2);
            hub.TriggerShortcut("t9_rowtoggle_ac_select_color_group", 2, false);
            // Only the row that already had the group clears it; the C row still gets it.
            Assert.Equal(new[] { "a:2", "c:2", "a:-1", "c:2" }, got);
        }

        [Fact]
        public void TransitionBankLeftBehindByTheLeverWaitsTillTheLeverReachesIt()
        {
            var hub = Hub.GetShortcuts();
            var del = new TransitionDelegate("t8", new[] { "t8_background" }, false);
            var got = new List<object>();
            hub.AttachToShortcut("t8_background_value", (s, e) => got.Add(e.Value));
            hub.SetState("t8_value", 0.5);

            del.ProcessTbarChangedWithoutMe(0.1);
            hub.TriggerShortcut("t8_value", 0.3, false);
            hub.TriggerShortcut("t8_value", 0.6, false);
            hub.TriggerShortcut("t8_value", 0.7, false);
            Assert.Equal(new object[] { 0.6, 0.7 }, got);
        }

        // A DDR autoplay's auto with its speed (ProcessAutoPlay) and a Gemini strip's fade pick
        // (VirtualInputsDelegate) are fired on the bank; they reach its selected layer.
        [Fact]
        public void BankAutoWithSpeedAndFadePickReachTheSelectedLayer()
        {
            var hub = Hub.GetShortcuts();
            new TransitionDelegate("t4", new[] { "t4_background", "t4_dsk1" }, false);
            var got = new List<string>();
            hub.AttachToShortcut("t4_background_auto_with_speed", (s, e) => got.Add(e.ShortcutName + ":" + e.Value));
            hub.AttachToShortcut("t4_background_select_fade", (s, e) => got.Add(e.ShortcutName));

            hub.TriggerShortcut("t4_auto_with_speed", 0.25, false);
            hub.TriggerShortcut("t4_select_fade", null, false);
            Assert.Equal(new[] { "t4_background_auto_with_speed:0.25", "t4_background_select_fade" }, got);
        }

        // XDDelegateManager gives each of the four Gemini strips a copy of every bank's delegate.
        [Fact]
        public void OneTakeOnABankTakesOnceThoughTheStripsHoldCopiesOfIt()
        {
            var hub = Hub.GetShortcuts();
            var names = new[] { "t5_background", "t5_dsk1" };
            new TransitionDelegate("t5", names, false);
            for (int strip = 1; strip <= 4; strip++)
                new TransitionDelegate("t5", names, true);
            var got = new List<string>();
            hub.AttachToShortcut("t5_background_take", (s, e) => got.Add(e.ShortcutName));
            hub.AttachToShortcut("t5_dsk1_value", (s, e) => got.Add(e.ShortcutName));

            hub.TriggerShortcut("t5_delegate", "t5_background|t5_dsk1", false);
            hub.TriggerShortcut("t5_take", null, false);
            hub.TriggerShortcut("t5_value", 0.4, false);
            Assert.Equal(new[] { "t5_background_take", "t5_dsk1_value" }, got);
        }

        [Fact]
        public void GeminiRowToggleDrivesOneRowAtATime()
        {
            var hub = Hub.GetShortcuts();
            new GeminiRowToggleDelegate("t7_rowtoggle_acbd", new[] { "_a", "_c", "_b", "_d" }, "_rowtoggle_acbd");
            hub.TriggerShortcut("t7_rowtoggle_acbd_delegate", "t7_a|t7_b", false);
            Assert.Equal("t7_a", hub.GetState("t7_rowtoggle_acbd_delegate"));
        }

        [Fact]
        public void EngineErrorIsShownWithItsPriorityOrAsError()
        {
            var queue = Components.UI.Config.NotificationSystem.Instance.MessageQueue;
            using (var server = new ErrorServer())
            {
                server.ProcessXml(new FrameWork.Communication3.CLR.Xml("<errors><error message='disk gone' priority='warning'/><error message='engine stalled'/></errors>"));
            }
            Assert.Equal("engine stalled", queue[0].Message);
            Assert.Equal(Components.UI.Config.PriorityLevel.Error, queue[0].Priority);
            Assert.Equal(Components.UI.Config.PriorityLevel.Warning, queue[1].Priority);
        }

        [Fact]
        public void ReplayDelegateDrivesOneDdrAndNoGraphics()
        {
            var hub = Hub.GetShortcuts();
            new TimewarpDelegate();
            hub.TriggerShortcut("timewarp_delegate", "gfx1", false);
            hub.TriggerShortcut("timewarp_delegate", "ddr2|ddr1", false);
            Assert.Equal("ddr1", hub.GetState("timewarp_delegate"));
        }
        [Fact]
        public void DskSourceDelegateFollowsTheFlagBit()
        {
            var hub = Hub.GetShortcuts();
            var dsk = new TcsDskSrcDelegate();
            hub.SetState("tcs_dsk_src_delegate_flags", 4);
            Assert.True(dsk.IsDsk2Selected && !dsk.IsDsk1Selected);
            hub.SetState("tcs_dsk_src_delegate_flags", 1);
            Assert.False(dsk.IsDsk1Selected || dsk.IsDsk2Selected);
        }

        [Fact]
        public void PalOutputFormatsRunAt25Or50AndSdIs576i()
        {
            var formats = Components.UI.Services.Helpers.SourceHelper.GetConnectionAllFormats(true).ToList();
            Assert.All(formats, f => Assert.Contains(f.m_sample_rate, new[] { "25", "50" }));
            Assert.Equal(new[] { "576i" }, formats.Where(f => f.m_isSD).Select(f => f.m_signal_type).Distinct());
            Assert.Equal("Y/C", Components.UI.Controls.ConnectionFormat.GetConnectionTypeFirendlyName("y/c"));
        }

        [Fact]
        public void RecentFileIsListedOnceUntilTheListIsCleared()
        {
            var service = new Modules.UI.Importing.FileNotificationService();
            int changes = 0;
            service.RecentFilesChanged += (s, e) => changes++;
            service.NotifyRecentlyChangedFile("clip.mov", true);
            service.NotifyRecentlyChangedFile("CLIP.mov", true);
            Assert.Equal(1, service.RecentlyChangedFiles);
            service.ClearRecentList();
            Assert.Equal(0, service.RecentlyChangedFiles);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void PickedImageGoesToTheTopOfTheRecentPathsOnce()
        {
            var recent = new Modules.UI.OutputConfig.RecentPaths("test_recent_paths_" + System.Guid.NewGuid().ToString("N"), true, Modules.UI.OutputConfig.RecentPaths.PathType.File, 2);
            recent.SelectedPath = new Modules.UI.OutputConfig.Path("a.png");
            recent.SelectedPath = new Modules.UI.OutputConfig.Path("b.png");
            recent.SelectedPath = new Modules.UI.OutputConfig.Path("a.png");
            recent.SelectedPath = new Modules.UI.OutputConfig.Path("c.png");
            var paths = recent.LastPaths.ToList();
            Assert.Equal(new[] { "c.png", "a.png" }, paths.Take(2).Select(p => p.FullPath));
            Assert.True(paths[2].IsSeparator && paths[3].IsBrowse);
            Assert.Equal("c.png", recent.SelectedPath.FullPath);
        }
        [Fact]
        public void StripBitmapIsResentOnlyWhenChangedOrAfterReconnect()
        {
            var surface = new GeminiSurface("CS-test", "strip1", "strip2") { Connected = true };
            Assert.True(surface.SetStripeBitmap("strip1", "AA"));
            Assert.False(surface.SetStripeBitmap("strip1", "AA"));
            Assert.True(surface.SetStripeBitmap("strip2", "AA"));
            surface.Connected = false;
            Assert.True(surface.SetStripeBitmap("strip1", "AA"));
        }
    

        private class TeeInbox : IXmlMessageReceiver
        {
            public XElement Got;
            public readonly AutoResetEvent Seen = new AutoResetEvent(false);
            public void ReceiveXml(XElement xml) { Got = xml; Seen.Set(); }
        }

        [Fact]
        public void ExternalOutputOnABusClearsItsTeeRoute()
        {
            var inbox = new TeeInbox();
            using (new XmlCommunicationServer(inbox, TeeManager.EngineEndpoint))
            {
                var tee = new TriCasterTeeConfiguration();
                tee.SetOutputSource(1, new Source(new Bus("program", "Program", Rows.Program, "main"), "Program"));
                Assert.True(inbox.Seen.WaitOne(5000));
                XElement map = inbox.Got.Element("video").Elements("map").Single(m => (string)m.Attribute("dst_type") == "output" && (int)m.Attribute("dst_index") == 1);
                Assert.Null(map.Attribute("src_type"));
            }
        }

        [Fact]
        public void CaptureFinishedReachesThirdPartyListeners()
        {
            var inbox = new TeeInbox();
            using (new XmlCommunicationServer(inbox, FC3ThirdPartyService.Endpoint))
            {
                new FC3ThirdPartyService().NotifyCaptureFinished("grab1.png");
                Assert.True(inbox.Seen.WaitOne(5000));
                Assert.Equal("capture_finished", inbox.Got.Name.LocalName);
                Assert.Equal("grab1.png", (string)inbox.Got.Attribute("path"));
            }
        }

        [Fact]
        public void TitleEditorReadsTheTitleTextFieldsAndWritesAKeptEditBack()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<title><data><line tag=\"name\" text=\"Jane Doe\"/><line text=\"First&#10;Second\"/><image filename=\"a.png\"/></data></title>");
            var fields = TitleText.Read(file);
            Assert.Equal(new[] { "Jane Doe", "First\nSecond" }, fields.Select(f => f.Text));
            Assert.Equal(new[] { false, true }, fields.Select(f => f.IsParagraph));

            fields[0].Text = "John Roe";
            TitleText.Write(file, fields);
            Assert.Equal(new[] { "John Roe", "First\nSecond" }, TitleText.Read(file).Select(f => f.Text));
            Assert.Equal("name", (string)XElement.Load(file).Element("data").Element("line").Attribute("tag"));
            Assert.Empty(TitleText.Read(string.Empty));
        }

        [Fact]
        public void StartFindsEveryWorkspaceLayoutItNamesAndTheThemeBrushInTheAppResources()
        {
            var program = typeof(LegacySourceNameFilter).Assembly;
            var resources = new Dictionary<string, byte[]>();
            using (var reader = new ResourceReader(program.GetManifestResourceStream("Modules.UI.g.resources")))
                foreach (DictionaryEntry e in reader)
                    using (var copy = new MemoryStream()) { ((Stream)e.Value).CopyTo(copy); resources[(string)e.Key] = copy.ToArray(); }

            // The pack URIs the window's code names, as they stand among the program's string literals.
            byte[] image = File.ReadAllBytes(program.Location);
            var named = new[] { 0, 1 }.SelectMany(o => Regex.Matches(Encoding.Unicode.GetString(image, o, image.Length - o), @"Modules\.UI;Component/(Workspaces/[\w-]+\.xaml)").Cast<Match>())
                .Select(m => m.Groups[1].Value.ToLowerInvariant()).Distinct().ToList();
            Assert.Equal(23, named.Count);
            XNamespace wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation", x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string name in named)
            {
                Assert.Contains(name, resources.Keys);
                // WorkspaceManager reads the template keys in document order from the XAML text.
                var templates = XElement.Load(new MemoryStream(resources[name])).Descendants(wpf + "ControlTemplate").ToList();
                Assert.NotEmpty(templates);
                Assert.All(templates, t => Assert.True(t.Attribute(x + "Key") != null && t.Descendants(wpf + "Grid").Any(g => (string)g.Attribute(x + "Name") == "TopGrid"), name));
            }
            Assert.Contains("UIThemeColorBrush", Encoding.UTF8.GetString(resources["src/tapp.baml"]));
        }

        [Fact]
        public void TheArtTheSourceModelsNameShipsBesideTheMainProgram()
        {
            // Components.UI.Ext's source models load these pack URIs in static fields, which the main window's
            // constructor reaches.
            var ext = typeof(Components.UI.Ext.ExternalSourceModel).Assembly;
            byte[] image = File.ReadAllBytes(ext.Location);
            var named = new[] { 0, 1 }.SelectMany(o => Regex.Matches(Encoding.Unicode.GetString(image, o, image.Length - o), @"Components\.UI\.RemoteCapture;component/(Images/[A-Za-z0-9_]+\.(png|bmp))").Cast<Match>())
                .Select(m => m.Groups[1].Value.ToLowerInvariant()).Distinct().ToList();
            Assert.NotEmpty(named);

            string program = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../Modules.UI/bin/Debug/net48");
            Assert.True(File.Exists(Path.Combine(program, "Components.UI.RemoteCapture.dll")));
            var keys = new List<string>();
            using (var reader = new ResourceReader(typeof(Components.UI.RemoteCapture.ShortcutManager).Assembly.GetManifestResourceStream("Components.UI.RemoteCapture.g.resources")))
                foreach (DictionaryEntry e in reader)
                    keys.Add((string)e.Key);
            Assert.All(named, n => Assert.Contains(n, keys));
        }

        [Fact]
        public void ServiceRequestFiresItsShortcutAndABrokenOneIsAnsweredAsIncomplete()
        {
            var got = new List<object>();
            Hub.GetShortcuts().AttachToShortcut("t6_service_test", (s, e) => got.Add(e.Value));
            using (var service = new Fc3ServiceDelegate())
            {
                service.ProcessXml(new FrameWork.Communication3.CLR.Xml("<shortcuts><shortcut name='t6_service_test' value='on'/></shortcuts>"));
                service.ProcessXml(new FrameWork.Communication3.CLR.Xml("<shortcuts>"));
            }
            Assert.Equal(new object[] { "on" }, got);
            Assert.Contains(Components.UI.Config.NotificationSystem.Instance.MessageQueue.ToList(), m => m.Message == "Incomplete service request.");
        }

        [Fact]
        public void AudioEffectThatFailsToLoadIsShownAsAWarning()
        {
            using (var server = new AudioEffectsResponseServer("t6_audio_effects"))
                server.ProcessXml(new FrameWork.Communication3.CLR.Xml("<slots><slot no='3' filename='reverb.dll' error='not found'/><slot no='4' filename='eq.dll'/></slots>"));
            var queue = Components.UI.Config.NotificationSystem.Instance.MessageQueue.ToList();
            Assert.Contains(queue, m => m.Message == "Audio effect 3 (reverb.dll) failed to load: not found" && m.Priority == Components.UI.Config.PriorityLevel.Warning);
            Assert.DoesNotContain(queue, m => m.Message.Contains("eq.dll"));
        }

        [Fact]
        public void WatchFolderReportsAClipAndAStillAndRefusesAnUnknownFolder()
        {
            // The extensions file the launcher names (the same as ConfigTests writes).
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ext = Path.GetTempFileName();
            File.WriteAllText(ext, "<extensions><filter type=\"Video\"><ext>.MOV</ext><ext>.mp4</ext></filter>" +
                                   "<filter type=\"Audio\"><ext>.wav</ext></filter><filter type=\"Bogus\"><ext>.x</ext></filter></extensions>");
            Components.UI.Config.ExtensionHandler.GetExtensionHandler().ParseExtensionsXML(ext);
            Directory.CreateDirectory(dir);
            var service = new Modules.UI.Importing.FileNotificationService();
            service.AddWatchFolder(dir);
            // A folder made there (the session's capture folder) is no received file.
            Directory.CreateDirectory(Path.Combine(dir, "Show", "Capture"));
            File.WriteAllText(Path.Combine(dir, "a.mov"), "");
            File.WriteAllText(Path.Combine(dir, "b.png"), "");

            Assert.True(SpinWait.SpinUntil(() => service.RecentlyChangedFiles == 2, 5000));
            Assert.Equal(new[] { true, false }, service.GetRecentlyChangedFiles().OrderBy(f => f.FileLocation).Select(f => f.IsClip));
            Assert.True(service.ClearWatchFolder(dir));
            Assert.False(service.ClearWatchFolder(dir));
        }

        // A surface bank delegate's flags name two of its suffixes ("_transition_delegate_flags" and
        // "_transition_delegate"); the bank gets them once.
        [Fact]
        public void Swit45TransitionFlagsReachTheSelectedBankOnce()
        {
            var hub = Hub.GetShortcuts();
            new Swit45Delegate("t1swit", "t1swit_delegate");
            int flags = 0;
            hub.AttachToShortcut("v7_delegate_flags", (s, e) => flags++);
            hub.TriggerShortcut("t1swit_delegate", "v7", false);
            hub.TriggerShortcut("t1swit_transition_delegate_flags", 4L, false);
            Assert.Equal(1, flags);
        }

        [Fact]
        public void DskRowReselectingAColorGroupClearsItOnlyWhereItIsActive()
        {
            var hub = Hub.GetShortcuts();
            new DskRowDelegate("t2_dskrow");
            var got = new List<string>();
            hub.AttachToShortcut("t2_dsk1_select_color_group", (s, e) => got.Add("dsk1:" + e.Value));
            hub.AttachToShortcut("t2_dsk2_select_color_group", (s, e) => got.Add("dsk2:" + e.Value));

            hub.TriggerShortcut("t2_dskrow_delegate", "t2_dsk1|t2_dsk2", false);
            hub.SetState("t2_dsk1_select_color_group", 3);
            hub.TriggerShortcut("t2_dskrow_select_color_group", 3, false);
            Assert.Equal(new[] { "dsk1:-1", "dsk2:3" }, got);
        }

        [Fact]
        public void Lc11SecondJoystickMovesTheSecondKeyer()
        {
            var hub = Hub.GetShortcuts();
            var moved = new ManualResetEventSlim();
            hub.AttachToShortcut("main_dsk2_position_x_delta_value", (s, e) => moved.Set());
            new JoystickDelegateLC11();

            hub.TriggerShortcut("joysticklc11_position_1_x", 255.0, false);
            Assert.True(moved.Wait(5000));
            hub.TriggerShortcut("joysticklc11_position_1_x", 128.0, false);
        }

        [Fact]
        public void AuxBusAndMediaDelegatesDriveTheSelectedTargets()
        {
            var hub = Hub.GetShortcuts();
            var got = new List<string>();
            foreach (string name in new[] { "fx_select", "auxout_select", "ddr1_loop_mode_toggle", "ddr2_loop_mode_toggle" })
                hub.AttachToShortcut(name, (s, e) => got.Add(name + "=" + e.Value));

            // The fx bus takes 16 sources, the aux output 32.
            new AuxBusDelegate();
            hub.TriggerShortcut("auxbus_delegate", "fx|auxout", false);
            hub.TriggerShortcut("auxbus_select", 20, false);
            // A synced toggle switches every selected player on unless all are on already.
            new MediaDelegate("t6media");
            hub.TriggerShortcut("t6media_delegate", "ddr1|ddr2", false);
            hub.SetState("ddr1_loop_mode_toggle", true);
            hub.SetState("ddr2_loop_mode_toggle", false);
            hub.TriggerShortcut("t6media_loop_mode_toggle", null, false);
            Assert.Equal(new[] { "auxout_select=20", "ddr1_loop_mode_toggle=True", "ddr2_loop_mode_toggle=True" }, got);
        }

        // A strip's DSK row reads its rows' states under their names without the strip.
        [Fact]
        public void StripDskRowShowsTheSourceItsRowsShareOrNoneWhenTheyDiffer()
        {
            var hub = Hub.GetShortcuts();
            new DskRowDelegate("strip8_tb1_dskrow");
            hub.SetState("tb1_dsk1_select", "input3");
            hub.SetState("tb1_dsk2_select", "input3");
            hub.TriggerShortcut("strip8_tb1_dskrow_delegate", "strip8_tb1_dsk1|strip8_tb1_dsk2", false);
            Assert.Equal("input3", hub.GetState("strip8_tb1_dskrow_select"));
            hub.SetState("tb1_dsk2_select", "input4");
            hub.TriggerShortcut("strip8_tb1_dskrow_delegate", "strip8_tb1_dsk1|strip8_tb1_dsk2", false);
            Assert.Equal("", hub.GetState("strip8_tb1_dskrow_select"));
        }

        [Fact]
        public void LoggedLaunchRunsAToolFromItsFolderThatWritesMuchOutput()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), tool = Path.Combine(dir, "chatty_tool");
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Logs"));
            File.WriteAllText(tool, "#!/bin/sh\nhead -c 300000 /dev/zero | tr '\\0' x\n");
            System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();
            System.Activator.CreateInstance(typeof(LegacySourceNameFilter).Assembly.GetType("Modules.UI.LaunchExeAgent"), true);

            var args = new Components.UI.Shortcuts.ShortcutEventArgs();
            args.SetValue("file_path", tool);
            var run = System.Threading.Tasks.Task.Run(() => Hub.GetShortcuts().TriggerShortcut("launch_and_log_exe", args));
            Assert.True(run.Wait(20000));
            Assert.Equal(0, Hub.GetShortcuts().GetState("launch_and_log_exe"));
        }
    }
}
