using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Runs a composition (a comp bin's saved preset) on one M/E: tracks its status, keeps the
    /// state snapshots taken when the comp bin opens and the per-keyer/per-row "apply to comps"
    /// flags, and raises the comp bin events the pane view listens to.
    /// </summary>
    public class Compositions
    {
        private readonly SwitcherViewModel _viewModel;
        private readonly Dictionary<int, bool> _dskApplyToComp = new Dictionary<int, bool>();
        private readonly Dictionary<int, bool> _rowApplyToComp = new Dictionary<int, bool>();

        public event EventHandler<CompBinItemUpdateRequestEventArgs> CompBinItemUpdateRequestChanged;
        public event EventHandler OpenCompBinChanged;
        public event EventHandler CloseCompBinChanged;

        public Compositions(SwitcherViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public CompositionEventArgs.CompositionAction CompositionActinStatus { get; private set; }

        public XElement SaveCurrentPresetState { get; set; }

        public XElement SaveCurrentPresetStateWithNames { get; set; }

        // Keyers and rows apply to compositions unless switched off.
        public bool GetDskApplyToComp(int dskIndex) => !_dskApplyToComp.TryGetValue(dskIndex, out bool value) || value;

        public void SetDskApplyToComp(int dskIndex, bool value) => _dskApplyToComp[dskIndex] = value;

        public bool GetRowApplyToComp(int rowIndex) => !_rowApplyToComp.TryGetValue(rowIndex, out bool value) || value;

        public void SetRowApplyToComp(int rowIndex, bool value) => _rowApplyToComp[rowIndex] = value;

        public void CompStart() => CompositionActinStatus = CompositionEventArgs.CompositionAction.Start;

        public void CompAbort() => CompositionActinStatus = CompositionEventArgs.CompositionAction.Abort;

        public void ResetStatus() => CompositionActinStatus = CompositionEventArgs.CompositionAction.None;

        /// <summary>
        /// Loads the composition saved in xmlFile onto the M/E; the keyers and rows flagged to
        /// apply to comps take its state. A cut finishes it at once, otherwise it finishes when
        /// the background T-bar completes (TBarChanged).
        /// </summary>
        public void LetTheGamesBegin(string xmlFile, bool doCut)
        {
            XElement xeComp = XElement.Load(xmlFile);
            CompositionActinStatus = CompositionEventArgs.CompositionAction.AutoStarted;
            SwitcherOutXmlMsg.BeginChanges();
            _viewModel.DeSerialization(xeComp, true);
            SwitcherOutXmlMsg.FinishChanges();
            CompositionActinStatus = doCut ? CompositionEventArgs.CompositionAction.Finished : CompositionEventArgs.CompositionAction.AutoComplete;
        }

        /// <summary>
        /// A T-bar reaching either end finishes a composition still completing.
        /// </summary>
        public void TBarChanged(eDSK eDsk, double value)
        {
            if (CompositionActinStatus == CompositionEventArgs.CompositionAction.AutoComplete && (value <= 0.0 || value >= 1.0))
            {
                CompositionActinStatus = CompositionEventArgs.CompositionAction.Finished;
            }
        }

        public void OnCompBinItemUpdateRequestChanged(CompBinItemUpdateRequestEventArgs e) => CompBinItemUpdateRequestChanged?.Invoke(this, e);

        public void OnOpenCompBinChanged() => OpenCompBinChanged?.Invoke(this, EventArgs.Empty);

        public void OnCloseCompBinChanged() => CloseCompBinChanged?.Invoke(this, EventArgs.Empty);
    }
}
