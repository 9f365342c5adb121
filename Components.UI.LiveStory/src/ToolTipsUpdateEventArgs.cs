using System;
using System.Collections.Generic;

namespace Components.UI.LiveStory {
    /// <summary>
    /// The matched-command tooltips and doubtful-match flags of a parsed script, keyed by run index.
    /// </summary>
    public class ToolTipsUpdateEventArgs : EventArgs {
        public Dictionary<int, string> ToolTipTextList = new Dictionary<int, string>();
        public Dictionary<int, bool> ParseErrors = new Dictionary<int, bool>();
    }
}
