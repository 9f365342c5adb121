using System;
using System.Collections.Generic;

namespace Components.UI.Switcher
{
    /// <summary>The T-bar was taken by the layers named (e.g. "background").</summary>
    public class TbarGrabbedEventArgs : EventArgs
    {
        public TbarGrabbedEventArgs(List<string> delegates)
        {
            Delegates = delegates;
        }

        public List<string> Delegates { get; }
    }

    /// <summary>The user took hold of the T-bar (true) or let it go (false).</summary>
    public class ManualTbarGrabbedEventArgs : EventArgs
    {
        public ManualTbarGrabbedEventArgs(bool grab)
        {
            Grab = grab;
        }

        public bool Grab { get; }
    }
}
