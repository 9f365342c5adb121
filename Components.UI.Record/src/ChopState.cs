/*
 * Mutable value type holding per-chop recording state; as a struct it is copied on assignment, and
 * chopOuts stays null until Reset runs.
 */
using System;
using System.Collections.Generic;

namespace Components.UI.Record
{
    internal struct ChopState
    {
        public int? chop;
        public int chop_index;
        public double chopIn;
        public bool hasChopIn;
        public List<double> chopOuts;
        public bool replay;
        public DateTime lastTimecodeUpdate;
        /// <summary>
        /// Clears chop, chop-in and replay flags and gives chopOuts a fresh list; chop_index and
        /// lastTimecodeUpdate keep their values.
        /// </summary>
        internal void Reset()
        {
            chop = null;
            chopIn = 0;
            chopOuts = new List<double>();
            hasChopIn = false;
            replay = false;
           
        }
    }
}
