/*
 * Holds one time span of automation: the commands or datalink pairs that apply from StartTime up
 * to, but not including, EndTime.
 */
using Processing.FuzzyCommands.CLR;
using System.Collections.Generic;

namespace Components.UI.LiveStory {
    public class Zone {
        public StateType RunType;
        private long _start;
        private long _end;
        public long StartTime { get => _start; set => _start = value; }
        public long EndTime { get => _end; set => _end = value; }
        public List<AutomationCommand> Commands = new List<AutomationCommand>();
        public Dictionary<string, string> DatalinkPairs = new Dictionary<string, string>();
        /// <summary>
        /// Half-open: with start 100 and end 200, 199 matches but 200 does not.
        /// </summary>
        public bool ContainsTime(long time) {
            if (time < _start || time >= _end) return false;
            return true;
        }
    }
}
