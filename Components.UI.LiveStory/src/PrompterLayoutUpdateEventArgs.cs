using System;
using System.Collections.Generic;
using Components.UI.Switcher;
using Processing.FuzzyCommands.CLR;

namespace Components.UI.LiveStory {
    /// <summary>
    /// Raised when the script's layout is known: its commands with their times, its data-link
    /// zones and section offsets, the files buffers start with, and the frame buffers to load.
    /// </summary>
    public class PrompterLayoutUpdateEventArgs : EventArgs {
        public List<AutomationCommand> CommandList = new List<AutomationCommand>();
        public List<Zone> DatalinkZones = new List<Zone>();
        public List<int> SectionLocations = new List<int>();
        public Dictionary<int, string> InitialBuffers = new Dictionary<int, string>();
        public List<FrameBufferItem> Buffers;
    }
}
