using System;

namespace Components.UI.Switcher
{
    /// <summary>An effect file reached a cache state on the engine.</summary>
    public class SwitcherEffectLoaded : EventArgs
    {
        public string strEFXPath { get; set; }

        public Switcher.eSwitcherCache eSC { get; set; }
    }
}
