using System.Collections.Generic;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A clip selected in a clip grid and the angles (0-based) selected on it.
    /// </summary>
    public class SelectedClip
    {
        public SelectedClip(Clip clip)
        {
            Clip = clip;
        }

        public Clip Clip { get; private set; }
        public List<int> Angles { get; } = new List<int>();
    }
}
