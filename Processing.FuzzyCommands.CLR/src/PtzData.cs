using System;

namespace Processing.FuzzyCommands.CLR
{
    /// <summary>
    /// A named PTZ preset of the camera on switcher input InputSwitcherId.
    /// </summary>
    public class PtzData
    {
        public String Alias { get; set; }
        public String Comment { get; set; }
        public int Index { get; set; }
        public String InputSwitcherId { get; set; }
        public String InputShortcutPrefix { get; set; }
    }
}
