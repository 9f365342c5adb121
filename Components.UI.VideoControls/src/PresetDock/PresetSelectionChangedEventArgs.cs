/*
 * Event data carrying the old and new indexes of a preset selection change.
 */
using System;

using Components.UI.VideoControls.PresetDock;

namespace Components.UI.VideoControls.PresetDock
{
    public class PresetSelectionChangedEventArgs : EventArgs
    {
        public int OldIndex { get; set; }
        public int NewIndex { get; set; }
        /// <summary>
        /// Both indexes are stored as given, with no range check, and stay writable after
        /// construction.
        /// </summary>
        public PresetSelectionChangedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }
    }
}
