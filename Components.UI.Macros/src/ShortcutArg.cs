using System;

namespace Components.UI.Macros
{
    /// <summary>
    /// A representation of a macro shortcut command argument,
    /// which is a key/value pair
    /// </summary>
    public sealed class ShortcutArg : BaseNotifier
    {
        // PrivateS
        private string _Key;
        private string _Value;
        /// <summary>
        /// Argument items are like a settings array
        /// per command and parameter.
        /// </summary>
        public string Key
        {
            get
            {
                string result = String.Empty;
                lock (this.SyncObject)
                {
                    result = this._Key;
                }
                return result;
            }

            set
            {
                // The old value is read through the getter, which takes the lock, before the lock
                // is taken again for the write, so the comparison uses a consistent snapshot.
                string originalValue = this.Key;
                lock (this.SyncObject)
                {
                    this._Key = value;
                }

                // ForceNotification raises PropertyChanged even when the key is unchanged, so
                // bindings can be refreshed without a real edit.
                if (this.ForceNotification ||
                    this.Key != originalValue)
                {
                    NotifyPropertyChanged("Key");
                }
            }
        }
        /// <summary>
        /// Value of the argument
        /// </summary>
        public string Value
        {
            get
            {
                string result = String.Empty;
                lock (this.SyncObject)
                {
                    result = this._Value;
                }
                return result;
            }

            set
            {
                // The comparison below is made against the fixed-up value, so a paste that only
                // adds control characters raises no notification.
                string originalValue = this.Value;
                lock (this.SyncObject)
                {
                    this._Value = PerformValueFixup(value);
                }

                if (this.ForceNotification ||
                    this.Value != originalValue)
                {
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// The default constructor for a new instance of a ShortcutArg
        /// </summary>
        public ShortcutArg() : this(String.Empty, String.Empty)
        { }
        /// <summary>
        /// Creates a new instance of a ShortcutArg
        /// </summary>
        /// <param name="key">The key, or name of the argument</param>
        public ShortcutArg(string key) : this(key, String.Empty)
        { }
        /// <summary>
        /// Creates a new instance of a ShortcutArg
        /// </summary>
        /// <param name="key">The key, or name of the argument</param>
        /// <param name="value">The value of the argument</param>
        public ShortcutArg(string key, string value)
        {
            // The constructor writes the fields directly, so the value given here skips the
            // control-character fixup and raises no notification.
            this._Key = key;
            this._Value = value;
        }
        /// <summary>
        /// Performs fixup on the value of the argument
        /// </summary>
        /// <param name="newValue">The proposed argument value Eg. when
        /// pasting a string with invalid control characters </param>
        /// <returns>The value of the argument minus the control
        /// chracters</returns>
        private string PerformValueFixup(string newValue)
        {
            // Null becomes String.Empty, so Value never holds null after the setter runs.
            if (String.IsNullOrEmpty(newValue))
            {
                return String.Empty;
            }

            // Capacity is length plus one, so the builder never grows, because filtering can only
            // shorten the text.
            System.Text.StringBuilder result = 
                new System.Text.StringBuilder(newValue.Length + 1);
            lock (SyncObject)
            {
                foreach (char character in newValue)
                {
                    // Carriage return and line feed are kept so multi-line values survive, and
                    // every other control character is dropped. For example, "a\tb\r\n" becomes
                    // "ab\r\n".
                    if (!Char.IsControl(character) || 
                        character == '\r' ||
                        character == '\n')
                    {
                        result.Append(character);
                    }
                }
            }
            return result.ToString();
        }
    }
}
