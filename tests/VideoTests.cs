using System;
using System.Linq;
using Components.UI.Shortcuts;
using Framework.UI.Video;
using Framework.UI.Video.DataLink;
using FrameWork.Communication4.CLR;
using Xunit;
using TcConfig = FrameWork.Data.Timecode.Input.configuration;
using InputSettings = FrameWork.Data.Switcher.input_settings;
using SettingsUi = FrameWork.Data.Switcher.settings_ui;
using PhysicalInputType = FrameWork.Data.Switcher.input_settings.Types.physical_input_type;
using Rotation = FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type;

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

        public class TcRootEx : TcRoot
        {
            public TcRootEx(string fcName) : base(fcName) { }

            [VmBinding("InputsList")]
            public ThreadSafeObservableCollection<TcInput> Spares { get; set; }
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

            // A view-model can also start from a record of its own, under the root's lock.
            new ViewModel(engine.GetData(), root, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static WeakReference DroppedStateData()
        {
            return new WeakReference(new VmStateData<TcConfig.Builder>("Timecode.Input.configuration." + Guid.NewGuid()));
        }

        // State data that nothing uses any more is finalized, which takes its event off the wait thread.
        [Fact]
        public void StateDataNoLongerUsedIsFinalized()
        {
            WeakReference dropped = DroppedStateData();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(dropped.IsAlive);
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

        // A slave has the model's type or one derived from it, so it has every property the model binds.
        [Fact]
        public void ASlaveIsOfTheModelsTypeOrDerivedFromIt()
        {
            string name = "Timecode.Input.configuration." + Guid.NewGuid();
            var root = new TcRoot(name);
            var derived = new TcRootEx(name + ".b");
            Assert.True(root.AddSlave(derived));
            Assert.False(derived.AddSlave(new TcRoot(name + ".c")));
        }

        // A child taken out of its parent's list no longer follows the parent's shortcut prefix.
        [Fact]
        public void ARemovedChildNoLongerFollowsTheParentsPrefix()
        {
            var root = new TcRoot("Timecode.Input.configuration." + Guid.NewGuid());
            var input = (TcInput)root.AddDefaultItemToList("Inputs");
            root.Inputs.RemoveAt(0);
            root.ShortcutsPrefix = "tc_root1_";
            Assert.Null(input.ShortcutsPrefix);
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
        public void InputAlphaAndTransformReachTheRecordAndTheEngineMatteComesBack()
        {
            string name = "Switcher.input_settings." + Guid.NewGuid();
            var settings = new CombInputSettings(name, name + ".UI");
            settings.AddDefaultItemToList("PhysicalInputs");
            settings.PhysicalInputs[0].GenerateAlpha = true;
            settings.PhysicalInputs[0].Transform.Rotation = Rotation.ninety_degrees;

            var engine = new StateData<InputSettings.Builder>(name, InputSettings.CreateBuilder());
            engine.Sync();
            var input = engine.GetData().GetPhysicalInputs(0);
            Assert.True(input.GenerateAlpha);
            Assert.Equal(Rotation.ninety_degrees, input.Transform.Rotation);
            Assert.Equal(-1, input.VideoFromSource);

            engine.GetData().SetPhysicalInputs(0, input.ToBuilder()
                .SetProcamp(PhysicalInputType.Types.procamp_type.CreateBuilder().SetIsUiEnabled(true))
                .SetMatte(PhysicalInputType.Types.matte_type.CreateBuilder().SetColor(PhysicalInputType.Types.matte_type.Types.color_type.CreateBuilder().SetGreen(0.5f))));
            Assert.True(engine.ChangedAndSync());
            settings.Sync();
            Assert.True(settings.PhysicalInputs[0].Procamp.IsUiEnabled);
            Assert.Equal(0.5f, settings.PhysicalInputs[0].Matte.Color.Green);
            Assert.Equal(Rotation.ninety_degrees, settings.PhysicalInputs[0].Transform.Rotation);
        }

        [Fact]
        public void SwitcherUiSettingsShowTheEngineSourcesAndTally()
        {
            string name = "Switcher.settings_ui." + Guid.NewGuid();
            var engine = new StateData<SettingsUi.Builder>(name, SettingsUi.CreateBuilder());
            engine.GetData().AddVideoSources(SettingsUi.Types.video_source_desc_type.CreateBuilder().SetDefaultName("Cam 1").SetSwitcherRowNumber(2)
                .SetTally(SettingsUi.Types.video_source_desc_type.Types.tally_type.CreateBuilder().SetIsOnProgram(true)));
            Assert.True(engine.ChangedAndSync());

            var ui = new SettingsUI(name);
            Assert.Equal("Cam 1", ui.VideoSources[0].DefaultName);
            Assert.Equal(2, ui.VideoSources[0].SwitcherRowNumber);
            Assert.True(ui.VideoSources[0].Tally.IsOnProgram);
            Assert.False(ui.VideoSources[0].Tally.IsOnPreview);

            // A tally the engine changes later is told through DataChanged (the PTZ cameras' and DDRs' tally follow it).
            var changed = new System.Threading.ManualResetEventSlim();
            ui.DataChanged += (s, e) => changed.Set();
            engine.GetData().SetVideoSources(0, engine.GetData().GetVideoSources(0).ToBuilder()
                .SetTally(SettingsUi.Types.video_source_desc_type.Types.tally_type.CreateBuilder().SetIsOnPreview(true)));
            Assert.True(engine.ChangedAndSync());
            Assert.True(changed.Wait(5000));
            Assert.True(ui.VideoSources[0].Tally.IsOnPreview);
        }

        [Fact]
        public void AnAudioOutputLevelTheEngineChangesAgainReachesTheViewModel()
        {
            string name = "ext.output." + Guid.NewGuid();
            var engine = new StateData<FrameWork.Data.Ext.Output.input_settings.Builder>(name, FrameWork.Data.Ext.Output.input_settings.CreateBuilder());
            engine.GetData().AddAudioOutputs(FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.CreateBuilder().SetWindowsDeviceLevel(50));
            Assert.True(engine.ChangedAndSync());

            var outputs = new Framework.UI.Video.External.OutputSettings(name);
            Assert.Equal(50, outputs.AudioOutputs[0].WindowsDeviceLevel);

            engine.GetData().SetAudioOutputs(0, engine.GetData().GetAudioOutputs(0).ToBuilder().SetWindowsDeviceLevel(80));
            Assert.True(engine.ChangedAndSync());
            outputs.Sync();
            Assert.Equal(80, outputs.AudioOutputs[0].WindowsDeviceLevel);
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

        [Fact]
        public void AudioGainAndMuteReachTheRecordAndReadBack()
        {
            string name = "AudioControl.configuration." + Guid.NewGuid();
            var audio = new Framework.UI.Video.AudioControl.Configuration(name);
            audio.AddDefaultItemToList("Input");
            audio.Input[0].AudioLevel.Add(1f);
            audio.Input[0].Mute.Add(false);
            // As the gain shortcut and the window set them.
            audio.Input[0].AudioLevel[0] = 0.5f;
            audio.Input[0].Mute[0] = true;

            var engine = new StateData<FrameWork.Data.AudioControl.configuration.Builder>(name, FrameWork.Data.AudioControl.configuration.CreateBuilder());
            Assert.Equal(0.5f, engine.GetData().GetInput(0).GetAudioLevel(0));
            var again = new Framework.UI.Video.AudioControl.Configuration(name);
            Assert.Equal(0.5f, again.Input[0].AudioLevel[0]);
            Assert.True(again.Input[0].Mute[0]);
        }
    }
}
