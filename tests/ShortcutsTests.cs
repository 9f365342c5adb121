using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Xunit;
using Hub = Components.UI.Shortcuts.Shortcuts;

namespace FrontEnd.Tests
{
    public class ShortcutsTests
    {
        [Fact]
        public void ControlSurfaceFollowsModifierShortcuts()
        {
            var surface = LazyControlSurface.Instance;
            string lastKey = null;
            surface.ModifierKeyChanged += (s, e) => lastKey = e.ModifierKey;

            Hub.GetShortcuts().TriggerShortcut("cs_ctrl_changed", "TRUE");
            Hub.GetShortcuts().TriggerShortcut("cs_keypad2_lock_changed", "true");
            Assert.True(surface.Ctrl);
            Assert.True(surface.Lock);
            Assert.Equal("geminikeypad2_lock", lastKey);

            // Anything but true/false releases the button.
            Hub.GetShortcuts().TriggerShortcut("cs_ctrl_changed", "yes");
            Assert.False(surface.Ctrl);
        }

        [Fact]
        public void ReleasingTheChordRequestsOledRedrawOnce()
        {
            var surface = LazyControlSurface.Instance;
            var hub = Hub.GetShortcuts();
            int requests = 0;
            hub.SurfaceOledRequest += (s, e) => requests++;

            hub.TriggerShortcut("cs_ctrl_changed", "true");
            hub.TriggerShortcut("cs_alt_changed", "true");
            Assert.Equal(0, requests);
            hub.TriggerShortcut("cs_shift_changed", "true");
            Assert.Equal(0, requests);
            hub.TriggerShortcut("cs_shift_changed", "false");
            hub.TriggerShortcut("cs_alt_changed", "false");
            Assert.Equal(1, requests);
        }

        // A Gemini strip's bank holds eight names per LCD (Modules.UI's ProductSurfaceDelegate); its M/E
        // list goes to every strip.
        [Fact]
        public void EachGeminiLcdShowsTheEightNamesAboveItsKeysAndTheMEListReachesEveryStrip()
        {
            var hub = Hub.GetShortcuts();
            var lcds = new ControlSurfaceLCDPanels(4, 3, "panel{0}_row{1}_gemini");
            lcds.FillByStripFromList(2, System.Linq.Enumerable.Range(1, 24).Select(i => "SRC" + i).ToList());
            lcds.SendLCDStateForStrip(2);
            Assert.Equal("SRC9      SRC10     SRC11     SRC12     SRC13     SRC14     SRC15     SRC16     ", hub.GetState("panel2_row1_gemini"));
            Assert.Equal("SRC17", ((string)hub.GetState("panel2_row2_gemini")).Substring(0, 5));

            lcds.FillAllPanelsFromList(new List<string> { "Main", "A very long M/E name", "PrVz" });
            lcds.SendLCDStateForAll();
            Assert.Equal("Main      A very lonPrVz      " + new string(' ', 50), hub.GetState("panel4_row0_gemini"));
            Assert.Equal(new string(' ', 80), hub.GetState("panel4_row1_gemini"));
        }

        [Fact]
        public void RemovedHandlerNoLongerHearsAndStateOnlyReportsChanges()
        {
            var hub = Hub.GetShortcuts();
            int fired = 0, reported = 0;
            System.EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> handler = (s, e) => fired++;
            hub.AttachToShortcut("test_remove", handler);
            hub.TriggerShortcut("TEST_REMOVE", 1);
            hub.RemoveFromShortcut("test_remove", handler);
            hub.TriggerShortcut("test_remove", 2);
            Assert.Equal(1, fired);

            hub.AttachToStateChange("test_state", (s, e) => reported++);
            hub.SetState("test_state", 5);
            hub.SetState("test_state", 5);
            hub.SetAndSendState("test_state", 5);
            Assert.Equal(2, reported);
            Assert.Equal(5, hub.GetState("test_state"));
        }
        private class Provider : IShortcutProvider
        {
            public object Taken;
            public IShortcutsService ShortcutsService { get; set; }
            public IShortcutProvider ParentShortcutsProvider { get; set; }
            public string ShortcutPrefix { get; set; }
            public IShortcutProvider[] ShortcutProviderChildren { get; set; } = new IShortcutProvider[0];
            public ICommand[] Commands => new ICommand[] { new Command(this, "take", s => Taken = s.Value) };
            public void ShortcutsRegisterBegin() { }
            public void ShortcutsRegisterEnd() { }
        }

        [Fact]
        public void CommandsAnswerToTheirProviderChainName()
        {
            var main = new Provider { ShortcutPrefix = "svc_main" };
            var dsk = new Provider { ShortcutPrefix = "background" };
            main.ShortcutProviderChildren = new IShortcutProvider[] { dsk };
            var service = new ShortcutsService(Hub.GetShortcuts());
            service.RegisterProvider(main, true);

            Hub.GetShortcuts().TriggerShortcut("svc_main_background_take", 7);
            Assert.Equal(7, dsk.Taken);
            Assert.Null(main.Taken);
            service.UpdateState(dsk, "take", true);
            Assert.Equal(true, Hub.GetShortcuts().GetState("svc_main_background_take"));
        }
        // A keyer's set_transition (Components.UI.Switcher's DskModel, the transition preset browse) is triggered with
        // its named values (index, path) in a ShortcutEventArgs; the command gets those values.
        [Fact]
        public void CommandTriggeredWithNamedValuesGetsThem()
        {
            var dsk = new Provider { ShortcutPrefix = "svc_named_dsk1" };
            var service = new ShortcutsService(Hub.GetShortcuts());
            service.RegisterProvider(dsk, true);
            var se = new Components.UI.Shortcuts.ShortcutEventArgs();
            se.SetValue("index", 1);
            se.SetValue("path", "wipe.trans");

            service.TriggerCommand(dsk, "take", se);

            var values = Assert.IsType<System.Collections.Generic.Dictionary<string, object>>(dsk.Taken);
            Assert.Equal("wipe.trans", values["path"]);
        }
        [Fact]
        public void XmlShortcutsArriveTypedWithParametersAndUnlogged()
        {
            var hub = Hub.GetShortcuts();
            object number = null, param = null;
            int recorded = 0;
            hub.AddShortcut("xml_number", typeof(int), typeof(int));
            hub.AttachToShortcut("xml_number", (s, e) => number = e.Value);
            hub.AttachToShortcut("xml_params", (s, e) => param = e.GetValue("file"));
            System.EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> record = (s, e) => recorded++;
            hub.RecordShortcut += record;
            hub.SendXmlDirectly("<shortcuts sender='macros' islogged='false'><shortcut name='xml_number' value='5'/>"
                + "<shortcut name='xml_params'><entry key='file' value='a.mov'/></shortcut></shortcuts>");
            hub.RecordShortcut -= record;

            Assert.Equal(5, number);
            Assert.Equal("a.mov", param);
            Assert.Equal(0, recorded);
        }
        // The UI thread's context (Mono's WindowsBase has no DispatcherSynchronizationContext).
        private sealed class DispatcherContext : System.Threading.SynchronizationContext
        {
            public readonly Dispatcher Dispatcher = Dispatcher.CurrentDispatcher;
            public override void Send(System.Threading.SendOrPostCallback work, object state)
            {
                var done = new System.Threading.ManualResetEvent(false);
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)(() => { work(state); done.Set(); }));
                done.WaitOne();
            }
        }

        [Fact]
        public void XmlOrTriggeredShortcutFromAnotherThreadRunsOnTheHubsThread()
        {
            Hub hub = null;
            DispatcherContext context = null;
            var ready = new System.Threading.ManualResetEvent(false);
            var hubThread = new System.Threading.Thread(() =>
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context = new DispatcherContext());
                hub = (Hub)System.Activator.CreateInstance(typeof(Hub), true);
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            hubThread.Start();
            ready.WaitOne();
            System.Threading.Thread ran = null;
            hub.AttachToShortcut("thread_check", (s, e) => ran = System.Threading.Thread.CurrentThread);

            hub.SendXmlDirectly("<shortcuts><shortcut name='thread_check'/></shortcuts>");
            var ranByXml = ran;
            ran = null;
            hub.TriggerShortcut("thread_check", 1);
            context.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)context.Dispatcher.InvokeShutdown);
            Assert.Same(hubThread, ranByXml);
            Assert.Same(hubThread, ran);
        }
        private class TwoBusDelegate : Components.UI.Shortcuts.Delegate
        {
            public TwoBusDelegate() : base("tbd", "tbd_delegate") { Init(); }
            public override string[] Options => new[] { "tbd1", "tbd2" };
            public override string[] ClientShortcuts => new[] { "tbd_select" };
        }

        [Fact]
        public void DelegateForwardsToSelectedOptionsAndMirrorsTheirState()
        {
            var hub = Hub.GetShortcuts();
            var del = new TwoBusDelegate();
            var got = new System.Collections.Generic.List<string>();
            hub.AttachToShortcut("tbd1_select", (s, e) => got.Add("1:" + e.Value));
            hub.AttachToShortcut("tbd2_select", (s, e) => got.Add("2:" + e.Value));

            Assert.Equal("tbd1", hub.GetState("tbd_delegate"));
            hub.TriggerShortcut("tbd_delegate_flags", 3L);
            Assert.Equal(3L, hub.GetState("tbd_delegate_flags"));
            hub.TriggerShortcut("tbd_select", 4);
            Assert.Equal(new[] { "1:4", "2:4" }, got);

            hub.SetState("tbd1_select", 4);
            hub.SetState("tbd2_select", 4);
            Assert.Equal(4, hub.GetState("tbd_select"));
            hub.SetState("tbd2_select", 5);
            Assert.Equal(-1, hub.GetState("tbd_select"));
        }

        // What a filter (e.g. Modules.UI's ShortcutTranslator, which casts (int)args.Value and needs WPF to load) is
        // handed.
        private class SeenFilter : Components.UI.Shortcuts.Filter
        {
            public object Seen;
            public override Components.UI.Shortcuts.ShortcutEventArgs FilterShortcut(Components.UI.Shortcuts.ShortcutEventArgs args)
            {
                Seen = args.Value;
                return args;
            }
        }

        [Fact]
        public void SurfaceFlagsSentAsTextReachTheFiltersAsTheirDeclaredInt()
        {
            var hub = (Hub)System.Activator.CreateInstance(typeof(Hub), true);
            var filter = new SeenFilter();
            hub.AddFilter(filter);
            hub.AddShortcut("geminijoystickme1_delegate_flags", typeof(int), typeof(int));

            hub.SendXmlDirectly("<shortcuts sender='surface'><shortcut name='geminijoystickme1_delegate_flags' value='1024'/></shortcuts>");

            Assert.Equal(1024, filter.Seen);
        }
    }
}
