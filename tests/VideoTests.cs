using System;
using System.Linq;
using Components.UI.Shortcuts;
using Framework.UI.Video;
using Framework.UI.Video.DataLink;
using FrameWork.Communication4.CLR;
using Xunit;
using TcConfig = FrameWork.Data.Timecode.Input.configuration;

namespace FrontEnd.Tests
{
    public class VideoTests
    {
        public class TcInput : ViewModel
        {
            private int _sourceNum;
            public TcInput(RootViewModel owner, ViewModel parent) : base(owner, parent) { }

            [VmBinding]
            [Fc4Default(Fc4Default.DefaultType.UseProtoDefault)]
            public int SourceNum
            {
                get { return _sourceNum; }
                set { if (_sourceNum == value) return; _sourceNum = value; NotifyPropertyChanged("SourceNum"); }
            }
        }

        public class TcRoot : RootViewModel<TcConfig.Builder>
        {
            private ThreadSafeObservableCollection<TcInput> _inputs;
            public TcRoot(string fcName) : base(fcName) { }

            [VmBinding("InputsList")]
            public ThreadSafeObservableCollection<TcInput> Inputs
            {
                get { return _inputs; }
                set { if (_inputs == value) return; _inputs = value; NotifyPropertyChanged("Inputs"); }
            }
        }

        public class Probe : ViewModel<TcConfig.Builder>
        {
            public Probe(RootViewModel owner) : base(owner, null)
            {
                AddRoutedShortcut("level", GetType().GetProperty("Level"), () => this);
            }

            public int Level { get; set; }
        }

        private static StateData<TcConfig.Builder> Seed(string name, int sourceNum)
        {
            var state = new StateData<TcConfig.Builder>(name, TcConfig.CreateBuilder());
            state.GetData().AddInputs(TcConfig.Types.input_type.CreateBuilder().SetSourceNum(sourceNum).Build());
            Assert.True(state.ChangedAndSync());
            return state;
        }

        [Fact]
        public void ViewModelTakesRecordAndWritesEditBack()
        {
            string name = "Timecode.Input.configuration." + Guid.NewGuid();
            var engine = Seed(name, 3);
            var root = new TcRoot(name);
            Assert.Equal(3, root.Inputs[0].SourceNum);

            root.Inputs[0].SourceNum = 9;
            engine.Sync();
            Assert.Equal(9, engine.GetData().InputsList[0].SourceNum);
        }

        [Fact]
        public void RestoreDefaultKeepsNewViewModelValue()
        {
            var root = new TcRoot("Timecode.Input.configuration." + Guid.NewGuid());
            root.AddDefaultItemToList("Inputs");
            root.Inputs[0].SourceNum = 5;
            Assert.False(root.Inputs[0].RestoreDefault("SourceNum", true));
            Assert.Equal(5, root.Inputs[0].SourceNum);
            Assert.True(root.Inputs[0].RestoreDefault("SourceNum"));
            Assert.Equal(-1, root.Inputs[0].SourceNum);
        }

        [Fact]
        public void ShortcutWithPrefixSetsProperty()
        {
            var probe = new Probe(new TcRoot("Timecode.Input.configuration." + Guid.NewGuid()));
            probe.ShortcutsPrefix = "video_probe1_";
            Shortcuts.GetShortcuts().TriggerShortcut("video_probe2_level", "7");
            Shortcuts.GetShortcuts().TriggerShortcut("video_probe1_level", "42");
            Assert.Equal(42, probe.Level);
        }

        [Fact]
        public void DisplaySettingsTakesEngineWindowHandleFromUiRecord()
        {
            string name = "Switcher.display_settings." + Guid.NewGuid();
            var engine = new StateData<FrameWork.Data.Switcher.display_settings.Builder>(name + ".UI", FrameWork.Data.Switcher.display_settings.CreateBuilder());
            engine.GetData().SetHwndContainer(0x1234);
            Assert.True(engine.ChangedAndSync());

            var settings = new Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings(name, name + ".UI");
            Assert.Equal(0x1234, settings.SwitcherWindows.HwndContainer);
            Assert.Equal(0, settings.HwndToUse);
        }

        [Fact]
        public void DataLinkSubstitutesKeysAndForgetsRemovedOnes()
        {
            var dataLink = DataLinkStateData.GetDataLinkStateData();
            string key = "name" + Guid.NewGuid().ToString("N");
            dataLink.SetKey(key, "Cam");
            Assert.Equal("Hi Cam 50%", dataLink.GetFinalString("Hi %" + key.ToUpper() + "% 50%%"));

            dataLink.RemoveKey(key);
            Assert.Equal("Hi !", dataLink.GetFinalString("Hi %" + key + "%!"));
        }

        [Fact]
        public void CombInputSettingsMakesInputsOfTheAskedTypeWhereAsked()
        {
            var settings = new CombInputSettings("Switcher.input_settings." + Guid.NewGuid(), "Switcher.input_settings.UI");
            settings.AddDefaultItemToList("SimulatedInputs");
            var ddr = settings.InsertDefaultItemToList(0, "SimulatedInputs", typeof(DdrSimulatedInput));
            Assert.Same(ddr, settings.SimulatedInputs[0]);
            Assert.IsType<DdrSimulatedInput>(ddr);
            Assert.Equal(-1, settings.SimulatedInputs[1].VideoFromSource);
            Assert.False(settings.RemoveFromList(2, "SimulatedInputs"));
            Assert.True(settings.RemoveFromList(0, "SimulatedInputs"));
            Assert.IsNotType<DdrSimulatedInput>(settings.SimulatedInputs[0]);
        }

        [Fact]
        public void TallyMacroReportsOnlyRealChanges()
        {
            var macro = new Framework.UI.Video.Events.InputTallyMacro();
            int changes = 0;
            macro.InputTallyMacroChanged += (s, e) => changes++;
            macro.IsEnabled = true;
            macro.IsEnabled = true;
            macro.SelectedOnEvent = "m1";
            Assert.Equal(2, changes);
        }

        [Fact]
        public void EqBandsGoToTheEngineNumberedFromZero()
        {
            var eq = new Framework.UI.Video.AudioMixer.Eq(null, null);
            int changes = 0;
            eq.EqChanged += (s, e) => changes++;
            eq.AddDefaultItemToList("Bands");
            eq.AddDefaultItemToList("Bands");
            eq.Bands[1] = 0.5f;
            var bands = eq.GetXmlElements().ToList();
            Assert.Equal(3, changes);
            Assert.Equal("1", (string)bands[1].Attribute("no"));
            Assert.Equal("0.5", (string)bands[1].Attribute("gain"));
            Assert.Equal("1", (string)bands[0].Attribute("gain"));
        }
    }
}
