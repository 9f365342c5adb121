/*
 * Event arguments carrying the PluginChannel that a selection changed to. The constructor stores
 * it through NewValue, which stays settable, and a null channel is stored as given.
 */
using System;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public class ChannelSelectionChangedEventArgs : EventArgs
    {
        private PluginChannel _newValue;

        #region - - - - - - Properties - - - - - -

        public PluginChannel NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        #endregion - - - - - - Properties - - - - - -

        #region - - - - - - Constructor - - - - - -

        public ChannelSelectionChangedEventArgs(PluginChannel newValue)
        {
            NewValue = newValue;
        }

        #endregion - - - - - - Constructor - - - - - -
    }
}
