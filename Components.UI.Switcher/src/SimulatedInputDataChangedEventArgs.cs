/*
 * Carries two maps from change kind to wrapped value: the new values and the earlier ones. The
 * constructor copies both maps, so later edits to the caller's dictionaries do not reach the
 * event, though the wrapper objects themselves are shared.
 */
using Components.UI.Controls.Utilities;
using System.Collections.Generic;

namespace Components.UI.Switcher
{
    public class SimulatedInputDataChangedEventArgs : System.EventArgs
    {
        public readonly Dictionary<eSimInpDataChanged, IValueWrapper> DataChanged;
        public readonly Dictionary<eSimInpDataChanged, IValueWrapper> PreviousData;
        public SimulatedInputDataChangedEventArgs(Dictionary<eSimInpDataChanged, IValueWrapper> dataChanged, Dictionary<eSimInpDataChanged, IValueWrapper> previousData)
        {
            DataChanged = new Dictionary<eSimInpDataChanged, IValueWrapper>(dataChanged);
            PreviousData = new Dictionary<eSimInpDataChanged, IValueWrapper>(previousData);
        }
    }
}
