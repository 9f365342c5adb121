using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Runs the inputs' tally macros: when a column comes on air (or goes off), each of its tally
    /// macros that is enabled both here and globally sends its on (or off) event to the scheduler.
    /// </summary>
    public class ProcessTally
    {
        public ProcessTally()
        {
            ProcessSourceChanges.Instance(ProcessSourceChanges.xml_direction.Incoming).InputChanged += OnInputChanged;
        }

        private void OnInputChanged(object sender, InputChangedArgs e)
        {
            if (e?.SourcesOnOutputChanged == null || Switcher.TheColumnList == null)
                return;

            foreach (var kv in e.SourcesOnOutputChanged)
            {
                var input = Switcher.TheColumnList.GetColumnByColumnIndex(kv.Key)?.Input;
                if (input == null || !input.AreAnyTallyEventsEnabled || input.InputTallyMacrosS == null)
                    continue;

                foreach (var macro in input.InputTallyMacrosS.Values.Where(m => m.IsEnabled && m.IsEnabledGlobally))
                {
                    string evt = kv.Value ? macro.SelectedOnEvent : macro.SelectedOffEvent;
                    if (!string.IsNullOrEmpty(evt))
                        Switcher.SendTriggersToScheduler(new XElement("trigger", new XAttribute("value", evt)).ToString());
                }
            }
        }
    }
}
