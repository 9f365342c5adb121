using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.VideoControls.PresetDock;
using Framework.UI;
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Thumbnail = Framework.UI.Video.Switcher.Thumbnail.Thumbnail;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Preset files, memory and comp memory presets, the save scheduling, fade-to-black shortcuts
    /// and the T-bar progress values of an M/E.
    /// </summary>
    public sealed partial class SwitcherViewModel
    {
        /// <summary>T-bar positions of the preview, in percent.</summary>
        private const double IncomingOutgoingZero = 0.0;
        private const double IncomingOutgoingOneHundred = 100.0;

        private double _inputBGKDProgressBarValue, _inputDSK1ProgressBarValue, _inputDSK2ProgressBarValue,
                       _inputDSK3ProgressBarValue, _inputDSK4ProgressBarValue, _inputFTBProgressBarValue;
        private bool _isFTBBlinking;

        public double Input_BGKD_ProgressBarValue { get => _inputBGKDProgressBarValue; set { _inputBGKDProgressBarValue = value; NotifyPropertyChanged(nameof(Input_BGKD_ProgressBarValue)); } }
        public double Input_DSK1_ProgressBarValue { get => _inputDSK1ProgressBarValue; set { _inputDSK1ProgressBarValue = value; NotifyPropertyChanged(nameof(Input_DSK1_ProgressBarValue)); } }
        public double Input_DSK2_ProgressBarValue { get => _inputDSK2ProgressBarValue; set { _inputDSK2ProgressBarValue = value; NotifyPropertyChanged(nameof(Input_DSK2_ProgressBarValue)); } }
        public double Input_DSK3_ProgressBarValue { get => _inputDSK3ProgressBarValue; set { _inputDSK3ProgressBarValue = value; NotifyPropertyChanged(nameof(Input_DSK3_ProgressBarValue)); } }
        public double Input_DSK4_ProgressBarValue { get => _inputDSK4ProgressBarValue; set { _inputDSK4ProgressBarValue = value; NotifyPropertyChanged(nameof(Input_DSK4_ProgressBarValue)); } }
        public double Input_FTB_ProgressBarValue { get => _inputFTBProgressBarValue; set { _inputFTBProgressBarValue = value; NotifyPropertyChanged(nameof(Input_FTB_ProgressBarValue)); } }

        /// <summary>True while fade to black is (partly) on: the FTB button blinks.</summary>
        public bool IsFTBBlinking
        {
            get => _isFTBBlinking;
            private set { _isFTBBlinking = value; NotifyPropertyChanged(nameof(IsFTBBlinking)); }
        }

        #region Saving

        /// <summary>Writes the M/E's state (a new default one, or the current one) to its preset file.</summary>
        private void CreatePresetFileAndSerialize(IsNewPreset isNewPreset, SimulatedInputData.SaveSourceAsInputName saveAsInputName)
        {
            if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(TheSwitcherPaneData.PresetFileName))
                return;
            XElement preset = isNewPreset == IsNewPreset.Yes ? SaveNewStateToPreset(saveAsInputName) : SaveCurrentStateToPreset(saveAsInputName);
            if (preset == null)
                return;
            lock (m_SerializationObjectLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(TheSwitcherPaneData.PresetFileName));
                preset.Save(TheSwitcherPaneData.PresetFileName);
            }
        }

        /// <summary>Stores the current state in the session once every preset has loaded.</summary>
        private void NotifyChangeSave()
        {
            if (!Switcher.bLoadedAllSwitcherPreset || Switcher.bSwitcherExiting)
                return;
            SaveSession(IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes);
        }

        private void NotifyChangeSaveWithDelay(int milliseconds) => DeferSaveToPresetAction(milliseconds);

        /// <summary>Runs the action on the UI thread once the work now queued there is done.</summary>
        private static void DoDeffered(Action action) => Dispatcher.CurrentDispatcher.BeginInvoke(action, DispatcherPriority.Background);

        #endregion

        #region Memory presets

        private void OnMemPresetSave(object sender, MemPresetEventArgs e)
        {
            MemPreset memPreset = MemPresetDockModel.MemPresets.ElementAt(e.MemPreset.Index);
            XElement state = SaveCurrentStateToPreset(SimulatedInputData.SaveSourceAsInputName.Yes);
            if (state == null)
                return;
            memPreset.SaveXmlToPreset(state);
            SaveCompBinItemsForMemPreset(e.MemPreset.Index);
            TakeThumbnail(memPreset.SavedThumbFilename, () => memPreset.RefreshThumbnail());
        }

        /// <summary>Stores the current state in the session and, when one is given, in a memory preset.</summary>
        internal void SaveToSessionAndMaybeToMemPreset(MemPreset memPreset, IsNewPreset isNewPreset)
        {
            XElement state = SaveSession(isNewPreset, SimulatedInputData.SaveSourceAsInputName.Yes);
            if (memPreset != null && state != null)
                memPreset.SaveXmlToPreset(state);
        }

        /// <summary>Gives a memory preset a snapshot of the M/E's output as its thumbnail.</summary>
        internal void CreateMemPresetThumbnail(MemPreset memPreset) => TakeThumbnail(memPreset.SavedThumbFilename, () => memPreset.RefreshThumbnail());

        /// <summary>Snapshots the M/E's output into a file, then runs done.</summary>
        private void TakeThumbnail(string filename, Action done)
        {
            CG.UI.VideoSourceType iVST = IsMain ? CG.UI.VideoSourceType.MainProgramOutput : CG.UI.VideoSourceType.SimulatedInput;
            TeeManager.SingletonInstance.TakeSnapshot((Thumbnail.VideoSourceType)iVST, IsMain ? -1 : TheSwitcherPaneData.iSimulatedInputNumber, filename, null, 480, true, true,
                (Action<string, string, string, object>)((ok, s, thumbnailFile, o) => NetUtilities.BeginInvokeIfNecessary(done)), null);
        }

        /// <summary>A comp memory preset's save stores the current state in its comp bin slot.</summary>
        private void OnCompMemPresetSave(object sender, MemPresetEventArgs e)
        {
            int index = _CompMemPresetModel.MemPresets.IndexOf(e.MemPreset);
            if (index < 0 || index >= TheSwitcherPaneData.CompDataItems.Count)
                return;
            SaveToCompBinItem(TheSwitcherPaneData.CompDataItems[index]);
            SaveToCompMemPreset(e.MemPreset);
        }

        private void OnCompMemPresetLoad(object sender, MemPresetEventArgs e) => SelectCompBinItem(_CompMemPresetModel.MemPresets.IndexOf(e.MemPreset));

        /// <summary>A comp memory preset's default empties its comp bin slot.</summary>
        private void OnCompMemPresetDefault(object sender, MemPresetEventArgs e)
        {
            int index = _CompMemPresetModel.MemPresets.IndexOf(e.MemPreset);
            if (index >= 0 && index < TheSwitcherPaneData.CompDataItems.Count)
                TheSwitcherPaneData.CompDataItems[index].Clear();
        }

        private void MemCompPresetChanged(object sender, MemPresetChangedEventArgs e)
        {
            if (e.MemPresetChangeType == MemPresetChangeType.Removed && e.MemPresetIndex >= 0 && e.MemPresetIndex < TheSwitcherPaneData.CompDataItems.Count)
                TheSwitcherPaneData.CompDataItems[e.MemPresetIndex].Clear();
        }

        /// <summary>Copies the matching comp bin slot (state, thumbnail, name) into a comp memory preset.</summary>
        internal void SaveToCompMemPreset(MemPreset memPreset)
        {
            int index = _CompMemPresetModel.MemPresets.IndexOf(memPreset);
            if (index < 0 || index >= TheSwitcherPaneData.CompDataItems.Count)
                return;
            CompDataItem cdi = TheSwitcherPaneData.CompDataItems[index];
            if (!File.Exists(cdi.SavedXmlFilename))
                return;
            memPreset.SaveXmlToPreset(XElement.Load(cdi.SavedXmlFilename));
            if (File.Exists(cdi.SavedThumbFilename))
                File.Copy(cdi.SavedThumbFilename, memPreset.SavedThumbFilename, true);
            memPreset.DisplayName = cdi.Alias;
            memPreset.RefreshThumbnail();
        }

        private static void DeleteCompMemPreset(MemPreset memPreset) => memPreset.Clear();

        /// <summary>Gives every comp memory preset of an M/E the content of its comp bin slot.</summary>
        internal void CopyCompBinItemsToCompMemPresets(SwitcherViewModel svm)
        {
            if (svm._CompMemPresetModel == null)
                return;
            foreach (MemPreset memPreset in svm._CompMemPresetModel.MemPresets)
                svm.SaveToCompMemPreset(memPreset);
        }

        #endregion

        #region Fade to black

        /// <summary>The fade-to-black shortcuts (take, auto, reversed, directional) and the LiveSet zoom duration.</summary>
        private void OnShortcutFTBChanged(object sender, ShortcutEventArgs e)
        {
            var data = TheSwitcherPaneData;
            if (e.ShortcutName == data.LIVESET_ZOOM_DURATION)
            {
                if (e.Value != null && data.LiveSet != null && data.LiveSet.Count > 0)
                    data.LiveSet.First().TransitionSpeed = FixedConvert.ToDouble(e.Value);
                return;
            }
            int layerIndex = data.iFTBIndex - data.iBkgdIndex;
            bool? direction = e.Value as bool?;
            if (e.ShortcutName == data.FTBTake || e.ShortcutName == data.FTBTakeDirectional)
            {
                DSK_Take(eTransitionTypes.FTB, data.FTB_DSK_ShortCutName, 0, layerIndex, e.ShortcutName == data.FTBTakeDirectional ? direction : null);
            }
            else if (e.ShortcutName == data.FTBAuto || e.ShortcutName == data.FTBAutoDirectional || e.ShortcutName == data.FTBAutoReverse)
            {
                DSK_Auto(eTransitionTypes.FTB, data.FTB_DSK_ShortCutName, 0, e.ShortcutName == data.FTBAutoReverse, 1.0, layerIndex,
                         e.ShortcutName == data.FTBAutoDirectional ? direction : null);
            }
        }

        private void BlinkFTB(bool on)
        {
            if (IsFTBBlinking != on)
                IsFTBBlinking = on;
        }

        /// <summary>Stops the blinking once fade to black has gone back off.</summary>
        private void BlinkFTBCheck() => NetUtilities.BeginInvokeIfNecessary(() => BlinkFTB(TheSwitcherPaneData.OutSimInpData.FTBTBarPosition > 0.0001));

        #endregion

        #region Preview

        /// <summary>Puts the preview's background T-bar at a position (percent).</summary>
        private void UpdatePreview(eSimInpDataType type, double position)
        {
            SimulatedInputData preview = TheSwitcherPaneData.OutSimInpData.LookAheadPreview;
            if (type == eSimInpDataType.PREVIZ && preview != null)
                preview.BKGDTBarPositionDbl = position / IncomingOutgoingOneHundred;
        }

        /// <summary>Brings the effect bin page up to date with the comp bin names.</summary>
        private void UpdateFxBinValues()
        {
            shortCuts.SetState(ShortcutPrefix + "_comp_names", string.Join("|", TheSwitcherPaneData.CompDataItems.Select(cdi => cdi.Alias)));
        }

        #endregion
    }
}
