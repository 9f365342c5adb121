using System;

namespace Components.UI.Switcher
{
    /// <summary>A control surface connected or disconnected.</summary>
    public class GeminiEventArgs : EventArgs
    {
        public enum Geminis { NONE, Connect, Connected, MAINONLY }

        public GeminiEventArgs(Geminis g)
        {
            GeminiConnected = g;
        }

        public Geminis GeminiConnected { get; private set; }
    }

    /// <summary>The engine swapped program and preview of the M/E of a virtual input.</summary>
    public class SwitcherSwappedArgs : EventArgs
    {
        public int VirtualIndex { get; set; }
    }

    /// <summary>An effect file reached a cache state on the engine.</summary>
    public class SwitcherEffectLoaded : EventArgs
    {
        public string strEFXPath { get; set; }

        public Switcher.eSwitcherCache eSC { get; set; }
    }
}
