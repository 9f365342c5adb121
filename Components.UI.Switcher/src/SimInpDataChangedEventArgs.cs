using System;

namespace Components.UI.Switcher
{
    public class SimInpDataChangedEventArgs : EventArgs
    {
        public readonly eSimInpDataChanged enumSimInpDataChanged;       //Which parameter was changed
        public readonly ProcessSourceChanges.xml_direction XmlDir;      //('Incoming' or 'Outgoing') XML direction and data affected by the change
        public readonly object value;                                   //The value changed
        public readonly object prevValue;                               //Previous value before this change
        public readonly bool IsString;
        public readonly bool IsInt;

        public SimInpDataChangedEventArgs(eSimInpDataChanged eSIDC, ProcessSourceChanges.xml_direction XMLDIR, object Value, object PrevValue = null)
        {
            enumSimInpDataChanged = eSIDC;
            XmlDir = XMLDIR;
            value = Value;
            // Both flags are false for a null value. A boxed long or double does not set IsInt.
            IsString = Value is string;
            IsInt = Value is int;
            prevValue = PrevValue;
        }
    }
}
