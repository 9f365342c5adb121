using System;

namespace Components.UI.Macros
{
    /// <summary>
    /// A key combination or surface button bound to a macro. Triggering it plays the owner.
    /// </summary>
    public sealed class Gesture : BaseNotifier
    {
        private GestureType _Type;
        private string _Value;
        private bool _IsEnabled = true;
        private bool _IsConflicted;

        public event EventHandler Triggered;
        public event EventHandler ConflictedChanged;

        public Gesture(GestureType type, string value)
        {
            this._Type = type;
            this._Value = InKeyMapForm(type, value);
        }

        /// <summary>
        /// A keyboard value in the key map's form, which key presses meet: ModifierKeys names
        /// ("Alt, Control + Space", "Control+Space") become "ALT+CTRL+Space", without spaces.
        /// </summary>
        private static string InKeyMapForm(GestureType type, string value)
        {
            if (type != GestureType.Keyboard || value == null)
                return value ?? string.Empty;
            value = value.Replace(" ", string.Empty).Replace(',', '+');
            return value.Replace("Alt+", "ALT+").Replace("Control+", "CTRL+").Replace("Shift+", "SHIFT+").Replace("Windows+", "WIN+");
        }

        public MacroController Owner { get; set; }

        /// <summary>
        /// Set from the incoming key event: true for a held key's repeats.
        /// </summary>
        public bool IsRepeat { get; set; }

        public GestureType Type
        {
            get { lock (this.SyncObject) { return this._Type; } }
        }

        public string Value
        {
            get { lock (this.SyncObject) { return this._Value; } }
        }

        /// <summary>
        /// The value as shown to the user; "None" when no gesture is set.
        /// </summary>
        public string UserFriendlyValue
        {
            get
            {
                string value = this.Value;
                return string.IsNullOrEmpty(value) ? "None" : value;
            }
        }

        public bool IsEnabled
        {
            get { lock (this.SyncObject) { return this._IsEnabled; } }
            set
            {
                bool original = this.IsEnabled;
                lock (this.SyncObject) { this._IsEnabled = value; }
                if (this.ForceNotification || original != value)
                {
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsConflicted
        {
            get { lock (this.SyncObject) { return this._IsConflicted; } }
            set
            {
                bool original = this.IsConflicted;
                lock (this.SyncObject) { this._IsConflicted = value; }
                if (this.ForceNotification || original != value)
                {
                    this.NotifyPropertyChanged("IsConflicted");
                    this.ConflictedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void SetGesture(GestureType type, string value)
        {
            lock (this.SyncObject)
            {
                this._Type = type;
                this._Value = InKeyMapForm(type, value);
            }
            this.NotifyPropertyChanged("Type");
            this.NotifyPropertyChanged("Value");
            this.NotifyPropertyChanged("UserFriendlyValue");
        }

        /// <summary>
        /// Clears the gesture (an empty keyboard gesture) and its conflict mark.
        /// </summary>
        public void Reset()
        {
            this.SetGesture(GestureType.Keyboard, string.Empty);
            this.IsConflicted = false;
        }

        /// <summary>
        /// Raises Triggered while the gesture is enabled.
        /// </summary>
        public void Trigger()
        {
            if (this.IsEnabled)
            {
                this.Triggered?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
