using System;

namespace Components.UI.LiveStory {
    /// <summary>
    /// Raised as the prompter output scrolls; Time is its top-of-screen position.
    /// </summary>
    public class PrompterUpdateEventArgs : EventArgs {
        public long Time;
    }
}
