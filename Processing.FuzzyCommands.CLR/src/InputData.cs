using System;

namespace Processing.FuzzyCommands.CLR
{
    /// <summary>
    /// A switcher input found by name; an empty SwitcherId means none was found.
    /// </summary>
    public class InputData
    {
        public InputData(String switcherId, String alias)
        {
            SwitcherId = switcherId;
            Alias = alias;
        }

        public String SwitcherId { get; }
        public String Alias { get; }

        /// <summary>Set when the name matched a PTZ preset, which is recalled with ShortcutPrefix and PtzPresetIndex.</summary>
        public bool IsPtzPreset { get; internal set; }
        public String ShortcutPrefix { get; internal set; } = String.Empty;
        public int PtzPresetIndex { get; internal set; }
    }
}
