/*
 * Event data carrying a LAP value and the list of sources on preview; the constructor stores both
 * references as given.
 */
using System;
using System.Collections.Generic;

namespace Components.UI.Switcher
{

    public class LookAheadPreviewEventArgs : EventArgs
    {
        public LAP LAP;
        public List<int> SourcesOnPreview;

        public LookAheadPreviewEventArgs(LAP lap, List<int> SOP)
        {
            this.LAP = lap;
            this.SourcesOnPreview = SOP;
        }
    }
}
