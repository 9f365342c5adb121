using System;

namespace Components.UI.Ext
{
    /// <summary>
    /// Names the property of an input whose name changed.
    /// </summary>
    public class NameChangeEventArgs : EventArgs
    {
        public NameChangeEventArgs(string property)
        {
            Property = property;
        }

        public string Property { get; private set; }
    }
}
