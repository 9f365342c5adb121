/*
 * Carries a wait's progress fraction and whether its indicator shows.
 */
using System;

namespace Components.UI.LiveStory {
    public class WaitProgressEventArgs : EventArgs {
        public bool WaitVisible;
        public float ProgressValue;
    }
}
