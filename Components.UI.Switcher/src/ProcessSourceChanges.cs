using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Works out the tally after each batch of switcher messages in one direction: which column is
    /// on program, on preview or keyed on air. Listeners get one InputChanged per batch that moved
    /// a source, or per TriggerSourceChange.
    /// </summary>
    public sealed class ProcessSourceChanges
    {
        public enum xml_direction { Incoming, Outgoing, ProcessResponses = Incoming }

        private static readonly Dictionary<xml_direction, ProcessSourceChanges> ms_instances = new Dictionary<xml_direction, ProcessSourceChanges>();

        /// <summary>Each M/E layer to the kind of lever it has (V1_Dsk2 is a DSK2 lever).</summary>
        public static readonly Dictionary<eDSK, eTBarType> dictEDSK2ETBARTYPE = Enum.GetValues(typeof(eDSK)).Cast<eDSK>().Distinct()
            .ToDictionary(d => d, d => (eTBarType)(((int)d) % 6));

        /// <summary>An M/E's source A row to the number of its virtual input (V3_InputA is 3); the previz's
        /// rows to the number after the last virtual input, as Switcher.Construct numbers its pane.</summary>
        public static readonly Dictionary<eAllSwitcherSources, int> dict_eSourceButtonRows_Mapped2_VIIndex = Enum.GetValues(typeof(eAllSwitcherSources)).Cast<eAllSwitcherSources>().Distinct()
            .Where(s => s.ToString().Length > 3 && (s.ToString()[0] == 'V' && char.IsDigit(s.ToString()[1]) || s.ToString().StartsWith("PREVIZ")) && s.ToString().Contains("_Input"))
            .ToDictionary(s => s, s => s.ToString()[0] == 'V' ? (int)char.GetNumericValue(s.ToString()[1]) : ColumnList.GetColumnList().CountOfType(ColumnType.VirtualInput) + 1);

        private readonly xml_direction m_direction;
        private Dictionary<eAllSwitcherSources, Pair<int, SourceActive>> m_lastStates = new Dictionary<eAllSwitcherSources, Pair<int, SourceActive>>();
        private Dictionary<int, SourceActive> m_lastActive = new Dictionary<int, SourceActive>();
        private List<Framework.UI.Video.Network.Output.Output> m_hwOutputs;

        public event EventHandler<InputChangedArgs> InputChanged;

        private ProcessSourceChanges(xml_direction direction)
        {
            m_direction = direction;
            Switcher.FinishedProcessingMsgs += (s, e) => { if (e.Direction == m_direction) Process(false); };
        }

        public static ProcessSourceChanges Instance(xml_direction direction)
        {
            lock (ms_instances)
            {
                if (!ms_instances.TryGetValue(direction, out ProcessSourceChanges instance))
                    ms_instances[direction] = instance = new ProcessSourceChanges(direction);
                return instance;
            }
        }

        /// <summary>
        /// The hardware outputs fed by the switcher inputs (index = switcher input number): each
        /// gets the tally of its input from then on.
        /// </summary>
        public void SetupHWOutputs(List<Framework.UI.Video.Network.Output.Output> hwOutputs)
        {
            m_hwOutputs = hwOutputs;
        }

        /// <summary>Sends the tally now, even if nothing moved, naming the source that asks.</summary>
        public void TriggerSourceChange(eAllSwitcherSources source)
        {
            Process(true, source);
        }

        /// <summary>
        /// The sources a new M/E state starts with: the first four inputs for levels A-D, and black
        /// for each keyer the edition has (null for the keyers it lacks).
        /// </summary>
        public static void GetDefaultSources(SimulatedInputData.SaveSourceAsInputName saveAs, out string level1, out string level2, out string level3, out string level4,
                                             out string key1, out string key2, out string key3, out string key4)
        {
            var inputs = Switcher.TheColumnList.Where(col => col.Type == ColumnType.AV || col.Type == ColumnType.Input).Select(col => col.SwitcherModuleId).ToList();
            string black = Switcher.TheColumnList.GetColumnByName("black")?.SwitcherModuleId;
            string Level(int i) => i < inputs.Count ? inputs[i] : black;
            string Key(int i) => i <= Switcher.iMain_num_dsks ? black : null;
            level1 = Level(0); level2 = Level(1); level3 = Level(2); level4 = Level(3);
            key1 = Key(1); key2 = Key(2); key3 = Key(3); key4 = Key(4);
        }

        private void Process(bool force, eAllSwitcherSources trigger = eAllSwitcherSources.None)
        {
            var all = Switcher.AllSimulatedInputData;
            if (all == null || !all.TryGetValue(eSimInpDataType.Main, out SimulatedInputData main))
                return;
            if (m_direction == xml_direction.Incoming && main.Twin != null)
                main = main.Twin;

            var states = new Dictionary<eAllSwitcherSources, Pair<int, SourceActive>>();
            void Put(eAllSwitcherSources slot, string source, SourceActive active)
            {
                Column col = Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(source);
                if (col != null)
                    states[slot] = new Pair<int, SourceActive>(col.ColumnIndex, active);
            }
            // Mid transition both background sources are on air.
            bool mixing = (main.BKGDTBarPositionDbl ?? 0) > 0;
            Put(eAllSwitcherSources.Main, main.SourceASource, SourceActive.ActiveOnMain);
            Put(eAllSwitcherSources.Preview, main.SourceBSource, mixing ? SourceActive.Main_AND_Preview : SourceActive.ActiveOnPreview);
            double[] positions = { main.DSK1TBarPosition, main.DSK2TBarPosition, main.DSK3TBarPosition, main.DSK4TBarPosition };
            string[] keys = { main.DSK1Source, main.DSK2Source, main.DSK3Source, main.DSK4Source };
            for (int i = 0; i < main.iDSKCount && i < 4; i++)
                Put(eAllSwitcherSources.Dsk1 + i, keys[i], positions[i] > 0 ? SourceActive.ActiveOnMain : SourceActive.None);

            var active = Switcher.TheColumnList.Select(col => col.ColumnIndex).Distinct().ToDictionary(col => col, col => SourceActive.None);
            foreach (var st in states.Values)
                active[st.First] = (active.TryGetValue(st.First, out SourceActive a) ? a : SourceActive.None) | st.Second;

            var changed = states.Where(kv => !m_lastStates.TryGetValue(kv.Key, out var old) || old.First != kv.Value.First)
                                .ToDictionary(kv => kv.Key, kv => kv.Value.First);
            if (trigger != eAllSwitcherSources.None && states.TryGetValue(trigger, out var trig))
                changed[trigger] = trig.First;

            bool OnMain(Dictionary<int, SourceActive> d, int col) => d.TryGetValue(col, out SourceActive a) && (a & SourceActive.ActiveOnMain) != 0;
            var onOutput = active.Keys.Union(m_lastActive.Keys).Where(col => OnMain(active, col) != OnMain(m_lastActive, col))
                                 .ToDictionary(col => col, col => OnMain(active, col));

            if (m_hwOutputs != null)
                for (int i = 0; i < m_hwOutputs.Count; i++)
                {
                    Column col = Switcher.TheColumnList.GetColumnBySwitcherInputNumber(i, SwitcherType.Video);
                    SourceActive a = col != null && active.TryGetValue(col.ColumnIndex, out SourceActive s) ? s : SourceActive.None;
                    m_hwOutputs[i].Tally.IsOnProgram = (a & SourceActive.ActiveOnMain) != 0;
                    m_hwOutputs[i].Tally.IsOnPreview = (a & SourceActive.ActiveOnPreview) != 0;
                }

            bool moved = changed.Count > 0 || !active.OrderBy(kv => kv.Key).SequenceEqual(m_lastActive.OrderBy(kv => kv.Key));
            m_lastStates = states;
            m_lastActive = active;
            if (moved || force)
                InputChanged?.Invoke(this, new InputChangedArgs(changed, active, states, onOutput,
                    ServiceResolver.ResolveService<ISourceService>()?.IpNotifiers?.FirstOrDefault()));
        }
    }

    /// <summary>Raised when a batch of switcher messages in one direction has been applied.</summary>
    public class FinishedProcessingMsgsEventArgs : EventArgs
    {
        public FinishedProcessingMsgsEventArgs(ProcessSourceChanges.xml_direction direction)
        {
            Direction = direction;
        }

        public ProcessSourceChanges.xml_direction Direction { get; }
    }
}
