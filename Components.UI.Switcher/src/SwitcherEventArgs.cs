using System;
using System.ComponentModel;
using System.Xml.Linq;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.Switcher
{
    /// <summary>A control surface connected or disconnected.</summary>
    public class GeminiEventArgs : EventArgs
    {
        // The surface's notice (MAINONLY) is what the players wait for (Connect) and the switcher (Connected).
        public enum Geminis { NONE, MAINONLY, Connect = MAINONLY, Connected = MAINONLY }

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

    /// <summary>A frame buffer's .lnkxml changed; LnkXml is a copy of the new document.</summary>
    public class UpdateBufferXmlEventArgs : EventArgs
    {
        public XElement LnkXml { get; set; }
    }

    /// <summary>A keyer is about to switch its effect bin page; a handler that takes it over sets Handled.</summary>
    public class SwitchBinEventArgs : HandledEventArgs
    {
        public int Seed { get; set; }
    }

    /// <summary>
    /// A keyer is about to apply a transition preset; a handler that takes it over sets Handled
    /// and gives back the index to restore in SavePresetIndex.
    /// </summary>
    public class UpdatingTransitionEventArgs : HandledEventArgs
    {
        public int PresetIndex { get; set; }

        public int SavePresetIndex { get; set; }
    }
}
