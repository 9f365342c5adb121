using System;

namespace Components.UI.LiveStory {
    /// <summary>
    /// Raised while a script loads (Progress 0 to 100) and once when it is done.
    /// </summary>
    public class PrompterLoadProgressEventArgs : EventArgs {
        public int Progress;
        public bool IsLoading;
        public bool IsRightToLeft;
    }
}
