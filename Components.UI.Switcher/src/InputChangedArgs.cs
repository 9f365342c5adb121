using System;
using System.Collections.Generic;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Services;
using Framework.UI;

namespace Components.UI.Switcher
{
    /// <summary>The tally after a batch: what moved, where each column is, and what came on or off air.</summary>
    public class InputChangedArgs : EventArgs
    {
        public InputChangedArgs(Dictionary<eAllSwitcherSources, int> sourcesCurrentlyChanged, Dictionary<int, SourceActive> activeColumnSources,
                                Dictionary<eAllSwitcherSources, Pair<int, SourceActive>> allStates, Dictionary<int, bool> sourcesOnOutputChanged, ISourceNotifier ipSourceNotifier)
        {
            SourcesCurrentlyChanged = sourcesCurrentlyChanged;
            ActiveColumnSources = activeColumnSources;
            AllStates = allStates;
            SourcesOnOutputChanged = sourcesOnOutputChanged;
            IpSourceNotifier = ipSourceNotifier;
        }

        /// <summary>The row or keyer whose column changed, to its new column index.</summary>
        public Dictionary<eAllSwitcherSources, int> SourcesCurrentlyChanged { get; }

        public Dictionary<int, SourceActive> ActiveColumnSources { get; }

        public Dictionary<eAllSwitcherSources, Pair<int, SourceActive>> AllStates { get; }

        /// <summary>Columns that came on program (true) or went off it (false).</summary>
        public Dictionary<int, bool> SourcesOnOutputChanged { get; }

        public ISourceNotifier IpSourceNotifier { get; }
    }
}
