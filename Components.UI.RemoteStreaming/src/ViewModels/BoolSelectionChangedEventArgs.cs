/*
 * Event arguments carrying one bool as the new value of a selection change. The constructor stores
 * it through NewValue, and handlers can still overwrite it.
 */
using System;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public class BoolSelectionChangedEventArgs : EventArgs
    {
        private bool _newValue;

        #region - - - - - - Properties - - - - - -

        public bool NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        #endregion - - - - - - Properties - - - - - -

        #region - - - - - - Constructor - - - - - -

        public BoolSelectionChangedEventArgs(bool newValue)
        {
            NewValue = newValue;
        }

        #endregion - - - - - - Constructor - - - - - -
    }
}
