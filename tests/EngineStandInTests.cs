using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Macros.Input;
using Components.UI.Switcher;
using FrameWork.Communication3.CLR;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Launcher;
using Xunit;

// The program's start and exit with the engine stand-in (stubs/EngineStandIn) and the settings store.
public class EngineStandInTests
{
    internal class Inbox : CommunicationsServerInterface
    {
        public readonly BlockingCollection<XElement> Got = new BlockingCollection<XElement>();
        public override void ProcessXml(Xml p_msg) { Got.Add(XElement.Parse(p_msg.GetDataString())); }

        public XElement Next()
        {
            XElement xml;
            return Got.TryTake(out xml, 10000) ? xml : null;
        }

        public bool Seen(string name)
        {
            for (XElement xml = Next(); xml != null; xml = Next())
                if (xml.Name == name) return true;
            return false;
        }
    }

    [Fact]
    public void KeyMapLoadsWithASettingsKeyWithoutItsSlash()
    {
        string path = Path.Combine(Path.GetTempPath(), "keys_" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(path, "<keyboard><keyboard_mapping shortcut=\"play\" key=\"Space\" modifiers=\"ctrl\" />" +
            "<keyboard_mapping shortcut=\"test\" key=\"T\" av_test_only=\"true\" /></keyboard>");

        KeyboardConfiguration keys = KeyboardConfiguration.Load(path);

        // "av_test" (no "/") is read as "/av_test": absent, so the test-only mapping is left out.
        Assert.Equal("play", Assert.Single(keys).Shortcut);
        Assert.Equal("", FrameWork.Versions.CLR.Access.Setting("/av_test"));
        File.Delete(path);
    }

    [Fact]
    public void TheLauncherRecordsMacrosFolderHoldsTheKeyMap()
    {
        Assembly.Load("EngineStandIn").GetType("EngineStandIn.Launcher").GetMethod("WriteConfiguration")
            .Invoke(null, new object[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.xml") });

        // What the main window does with the record's folders (Modules.UI's TCHDLive.StartupAndStatePages.cs
        // InitFC3Servers), for the macros folder only: the record folders stay as the other tests (and the drive list's
        // first look) find them.
        using (var record = new StateData<configuration.Builder>("Launcher.configuration", configuration.CreateBuilder()))
            foreach (var pair in record.GetData().DirectoryPairList.Where(pair => pair.Tag == "macros"))
                foreach (string path in pair.PathsList)
                    DirectoryProperties.SetProperties(DirectoryProperties.GetShortcutType(pair.Tag), path, "");

        Assert.True(KeyboardConfiguration.TryLoad(out KeyboardConfiguration keys));
        Assert.Equal("Record", keys.Single(key => key.Shortcut == "record_toggle").Alias);
    }

    // The column list (WPF statics) makes each simulated input's column: its id the upper-cased internal name,
    // which the switcher parses into the state it keys (eSimInpDataType); its short name picks the state's set-up.
    [Fact]
    public void StandInConfigBuildsTheSwitcherInputsWithThePreviewsTheMELookAheadsTheFrameBuffersAndTheirMixerAudio()
    {
        XElement config = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
        int before = SwitcherInputs.GetSimulatedInputs().Count, physicalBefore = SwitcherInputs.GetPhysicalInputs().Count;

        InputConfiguration.SetupInputConfig(config.Element("input_config"), config.Element("audiomixer_config"));

        var simulated = SwitcherInputs.GetSimulatedInputs().Skip(before).ToList();
        foreach (eSimInpDataType state in new[] { eSimInpDataType.PREVIEW, eSimInpDataType.ME_PREVIEW, eSimInpDataType.ME_FOLLOW })
        {
            SimulatedInputSwitcher input = Assert.Single(simulated, i => (eSimInpDataType)Enum.Parse(typeof(eSimInpDataType), i.InternalName.ToUpper()) == state);
            Assert.Equal(("previews", state.ToString()), (input.Type, input.DefaultShortName));
        }
        // The frame buffers (the buffers bin's bfr1, bfr2) are physical inputs whose numbers no other physical input takes.
        var physical = SwitcherInputs.GetPhysicalInputs().Skip(physicalBefore).ToList();
        Assert.Equal(new[] { "bfr1", "bfr2" }, physical.Where(input => input.Type == "framebuffer").Select(input => input.InternalName));
        Assert.Equal(physical.Count, physical.Select(input => input.SwitcherInputNumber).Distinct().Count());
        // M/E n is simulated input n ("v" + n, as the effects pane and the M/E's messages name it), the previz the next.
        Assert.Equal(new[] { 1, 2, 3 }, simulated.Where(input => input.Type == "virtualinput" || input.InternalName == "previz").Select(input => input.SwitcherInputNumber));
        Assert.Equal(0, Assert.Single(SwitcherInputs.GetPhysicalInputs().Last(input => input.InternalName == "input1").ListOfAudioInputs).index);
    }

    [Fact]
    public void TheUIsNormalExitIsAnsweredWithExitAndEndsTheStandIn()
    {
        var ui = new Inbox();
        using (new Server("UI:command", ui))
        {
            MethodInfo main = Assembly.Load("EngineStandIn").EntryPoint;
            Task<object> standIn = Task.Run(() => main.Invoke(null, new object[] { new string[0] }));
            Assert.True(ui.Seen("config"));

            // What the main window's clean-up for exit does (Modules.UI's TCHDLive.ExitAndAudioMixer.xaml.cs).
            using (var hide = new EventWaitHandle(false, EventResetMode.ManualReset, "ZennoNia_Hide_Launcher"))
                hide.Set();

            Assert.True(ui.Seen("exit"));
            Assert.True(standIn.Wait(10000));
            Assert.Equal(0, standIn.Result);
        }
    }
}
