using Components.UI.Services.Interfaces.Entities;
using System;

namespace Components.UI.Services.Interfaces.Services
{
    /// <summary>
    /// A class that provides access to key modifiers for the control surface extensions.
    /// </summary>
    public interface IControlSurface
    {
        /// <summary>
        /// Triggered when the modifier key has changed (currently only Ctrl but might include Alt and Shift)
        /// </summary>
        event EventHandler<ModifierKeyChangedEventArgs> ModifierKeyChanged;

        /// <summary>
        /// Is the Ctrl key pressed? This might be useful to indicate on the control surface 
        /// that the extension is reversing the action normally performed (as in record, for example).
        /// </summary>
        bool Ctrl { get; }

        /// <summary>
        /// Is the Shift key pressed?
        /// </summary>
        bool Shift { get; }

        /// <summary>
        /// Is the Alt key pressed?
        /// </summary>
        bool Alt { get; }

        /// <summary>
        /// Is a 'virtual' Macro key pressed? This must be implemented in the control surface extension if used.
        /// </summary>
        bool Macro { get; }
    }
}
