using System;
using System.Windows;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Event for when the data item associated with a bin item changes.
    /// </summary>
    public class CompBinItemUpdateRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the data item whose change triggered the update request.
        /// </summary>
        public readonly CompDataItem cdi;

        /// <summary>
        /// Stores the given item as is; null is not rejected.
        /// </summary>
        public CompBinItemUpdateRequestEventArgs(CompDataItem CDI)
        {
            cdi = CDI;
        }
    }
}
