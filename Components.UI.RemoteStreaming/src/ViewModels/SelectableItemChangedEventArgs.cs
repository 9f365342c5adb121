/*
 * Event arguments carrying the SelectableItem that a selection changed to. The constructor stores
 * it through NewValue, which stays settable, so a handler that replaces it changes what later
 * readers of the same arguments see.
 */
using System;
using Components.UI.RemoteStreaming.Items;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public class SelectableItemChangedEventArgs : EventArgs
    {
        private SelectableItem _newValue;

        #region - - - - - - Properties - - - - - -

        public SelectableItem NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        #endregion - - - - - - Properties - - - - - -

        #region - - - - - - Constructor - - - - - -

        public SelectableItemChangedEventArgs(SelectableItem newValue)
        {
            NewValue = newValue;
        }

        #endregion - - - - - - Constructor - - - - - -
    }
}
