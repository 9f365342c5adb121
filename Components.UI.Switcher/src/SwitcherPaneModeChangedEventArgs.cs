/*
 * Event data holding the configuration mode a switcher pane changed to, fixed when the event data
 * is created.
 */
using Components.UI.Switcher.Interfaces.Constants;
using System;

namespace Components.UI.Switcher
{
    public class SwitcherPaneModeChangedEventArgs : EventArgs
    {
        public readonly SwitcherConfigurationMode Mode;

        public SwitcherPaneModeChangedEventArgs(SwitcherConfigurationMode scm)
        {
            Mode = scm;
        }
    }
}
