using System;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Custom event for when something in composition changes.
    /// </summary>
    public class CompositionEventArgs : EventArgs
    {
        public enum CompositionAction { None = 0, Start = 1, Abort = 2, AutoStarted = 3, AutoComplete = 4, Finished = 5 }
        public readonly CompositionAction FXTransPreviewAction;
        public readonly bool IsMain;
        public readonly int SimInpNumber;

        /// <summary>
        /// CompositionEvent Constructor
        /// </summary>
        /// <param name="fxtransAction"></param>
        /// <param name="isMain">if true is main background, else PIP, false</param>
        /// <param name="siminpnum">Input number for it unless -1 if none found</param>
        public CompositionEventArgs(CompositionAction fxtransAction, bool isMain, int siminpnum)
        {
            FXTransPreviewAction = fxtransAction;
            IsMain = isMain;
            SimInpNumber = siminpnum;
        }
    }
}
