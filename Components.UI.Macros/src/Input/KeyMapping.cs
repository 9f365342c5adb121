/*
 * Holds one key mapping: several string fields (shortcut, alias, key, value, modifiers), a hidden
 * flag, a Guid and a list of conditions. Each property getter copies its backing field under one
 * shared lock. Each setter writes under that lock and raises PropertyChanged, outside it, only if
 * the stored value changed. Events are raised on the thread that constructed the object, directly
 * or marshalled to it. GetKeyboardShortcut joins Modifiers and Key into one plus-separated
 * keystroke string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace Components.UI.Macros.Input
{
    public sealed class KeyMapping : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// One lock guards every backing field below; MappingConditions is not covered by it.
        /// </summary>
        object SyncObject;

        string _Alias;
        string _Shortcut;
        string _Key;
        string _Value;
        string _Modifiers;
        bool _IsHidden;
        Guid _Identifier;

        /// <summary>
        /// Dispatcher of the constructing thread, used by NotifyPropertyChanged to choose where
        /// handlers run.
        /// </summary>
        Dispatcher Dispatcher;

        #endregion

        #region Properties
        public string Shortcut
        {
            get
            {
                string _String = string.Empty;
                lock (SyncObject)
                {
                    _String = _Shortcut;
                }
                return _String;
            }
            set
            {
                // The old value is read through the getter and the new one is re-read after the
                // write, each under its own lock acquisition; notification happens after the lock
                // is released, so handlers never run while it is held.
                string currentValue = Shortcut;
                lock (SyncObject)
                {
                    _Shortcut = value;
                }
                if (Shortcut != currentValue)
                {
                    NotifyPropertyChanged("Shortcut");
                }
            }
        }
        public string Alias
        {
            get
            {
                string _String = string.Empty;
                lock (SyncObject)
                {
                    _String = _Alias;
                }
                return _String;
            }
            set
            {
                string currentValue = Alias;
                lock (SyncObject)
                {
                    _Alias = value;
                }
                if (Alias != currentValue)
                {
                    NotifyPropertyChanged("Alias");
                }
            }
        }
        public bool IsHidden
        {
            get
            {
                var _bool = false;
                lock (SyncObject)
                {
                    _bool = _IsHidden;
                }
                return _bool;
            }
            set
            {
                bool currentValue = IsHidden;
                lock (SyncObject)
                {
                    _IsHidden = value;
                }
                if (IsHidden != currentValue)
                {
                    NotifyPropertyChanged("IsHidden");
                }
            }
        }
        public string Value
        {
            get
            {
                string _String = string.Empty;
                lock (SyncObject)
                {
                    _String = _Value;
                }
                return _String;
            }
            set
            {
                string currentValue = Value;
                lock (SyncObject)
                {
                    _Value = value;
                }
                if (Value != currentValue)
                {
                    NotifyPropertyChanged("Value");
                }
            }
        }
        public string Key
        {
            get
            {
                string _String = string.Empty;
                lock (SyncObject)
                {
                    _String = _Key;
                }
                return _String;
            }
            set
            {
                string currentValue = Key;
                lock (SyncObject)
                {
                    _Key = value;
                }
                if (Key != currentValue)
                {
                    NotifyPropertyChanged("Key");
                }
            }
        }
        public string Modifiers
        {
            get
            {
                string _String = string.Empty;
                lock (SyncObject)
                {
                    _String = _Modifiers;
                }
                return _String;
            }
            set
            {
                string currentValue = Modifiers;
                lock (SyncObject)
                {
                    _Modifiers = value;
                }
                if (Modifiers != currentValue)
                {
                    NotifyPropertyChanged("Modifiers");
                }
            }
        }
        public Guid Identifier
        {
            get
            {
                Guid _Guid = new Guid();
                lock (SyncObject)
                {
                    _Guid = _Identifier;
                }
                return _Guid;
            }
            set
            {
                Guid currentValue = _Identifier;
                lock (SyncObject)
                {
                    _Identifier = value;
                }
                if (Identifier != currentValue)
                {
                    NotifyPropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// Created empty in the constructor and replaceable only inside this class; callers change
        /// the list itself, with no change notification or locking.
        /// </summary>
        public List<MappingCondition> MappingConditions { get; private set; }        
 
        #endregion

        public KeyMapping()
        {
            SyncObject = new object();
            // Captures the current thread's dispatcher, creating one if that thread has none, so
            // the object must be built on the thread whose listeners are to receive notifications.
            Dispatcher = Dispatcher.CurrentDispatcher;
            MappingConditions = new List<MappingCondition>();
        }

        /// <summary>
        /// Builds a keystroke string from Modifiers and Key. Example: Modifiers "Ctrl++Shift" and
        /// Key "5" give Ctrl and Shift, rejoined as "Ctrl+Shift"; "5" parses as a number and
        /// becomes "D5", giving "Ctrl+Shift+D5". Null Modifiers and Key "A" give "A"; an empty Key
        /// gives the modifiers alone.
        /// </summary>
        public string GetKeyboardShortcut()
        {
            string _Keystroke = "";

            string _LiteralKey = Key;
            string _ModifierKeys = Modifiers;

            if (Modifiers != null)
            {
                // RemoveEmptyEntries drops doubled, leading or trailing plus signs, so "+Alt+"
                // becomes "Alt".
                string[] _SplitKeys = Modifiers.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                _ModifierKeys = string.Join("+", _SplitKeys);
                _Keystroke += _ModifierKeys;
            }
            int _KeyNumberParsing = 0;
            if (int.TryParse(Key, out _KeyNumberParsing))
            {
                // Digit keys get a D prefix, matching the D0 to D9 names in WPF's Key enumeration.
                _LiteralKey = "D" + Key;
            }

            if (!string.IsNullOrEmpty(Key))
            {
                // The joining plus is added only when some modifier text remains; this also covers
                // a null Modifiers, since _ModifierKeys then stays null.
                _Keystroke += (string.IsNullOrEmpty(_ModifierKeys) ? _LiteralKey : "+" + _LiteralKey);
            }

            return (_Keystroke);
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// The explicit implementation forwards subscriptions to the private event, so handlers can
        /// only be attached through the INotifyPropertyChanged interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Helpers
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs _Arguments = new PropertyChangedEventArgs(propertyName);
                // On the owning thread, handlers run immediately. From any other thread,
                // Dispatcher.Invoke runs them synchronously on the owning thread, blocking the
                // setter's caller until they finish.
                if (Dispatcher.CheckAccess())
                {
                    PropertyChanged(this, _Arguments); 
                }
                else
                {
                    Dispatcher.Invoke(PropertyChanged, this, _Arguments);
                }
            }
        }
        #endregion 
    }
}
