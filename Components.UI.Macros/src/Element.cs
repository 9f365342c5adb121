using System;
using System.Collections.ObjectModel;

namespace Components.UI.Macros
{
    /// <summary>
    /// An item of the macro tree (folder or macro): its identity, name and play settings.
    /// </summary>
    public abstract class Element : BaseNotifier
    {
        private string _Name = string.Empty;
        private bool _IsDisabled;
        private bool _IsReadOnly;
        private bool _IsFavorite;
        private bool _IsLooped;
        private bool _IsAddOn;
        private double _Playspeed = 100;
        private ElementType _Type;

        protected Element(Guid identifier)
        {
            this.Identifier = identifier;
            this.Commands = new ObservableCollection<ShortcutEntry>();
        }

        public Guid Identifier { get; set; }

        public ObservableCollection<ShortcutEntry> Commands { get; private set; }

        public virtual string Name
        {
            get { lock (this.SyncObject) { return this._Name; } }
            set { if (this.SetField(ref this._Name, value)) { this.NotifyPropertyChanged("Name"); } }
        }

        public virtual bool IsDisabled
        {
            get { lock (this.SyncObject) { return this._IsDisabled; } }
            set { lock (this.SyncObject) { this._IsDisabled = value; } }
        }

        public ElementType Type
        {
            get { lock (this.SyncObject) { return this._Type; } }
            set { if (this.SetField(ref this._Type, value)) { this.NotifyPropertyChanged("Type"); } }
        }

        public bool IsReadOnly
        {
            get { lock (this.SyncObject) { return this._IsReadOnly; } }
            set { if (this.SetField(ref this._IsReadOnly, value)) { this.NotifyPropertyChanged("IsReadOnly"); } }
        }

        public bool IsFavorite
        {
            get { lock (this.SyncObject) { return this._IsFavorite; } }
            set { if (this.SetField(ref this._IsFavorite, value)) { this.NotifyPropertyChanged("IsFavorite"); } }
        }

        public bool IsLooped
        {
            get { lock (this.SyncObject) { return this._IsLooped; } }
            set { if (this.SetField(ref this._IsLooped, value)) { this.NotifyPropertyChanged("IsLooped"); } }
        }

        public bool IsAddOn
        {
            get { lock (this.SyncObject) { return this._IsAddOn; } }
            set { if (this.SetField(ref this._IsAddOn, value)) { this.NotifyPropertyChanged("IsAddOn"); } }
        }

        /// <summary>
        /// Percent of real time; -1 plays everything at once (snapshot), NaN marks a folder.
        /// </summary>
        public double Playspeed
        {
            get { lock (this.SyncObject) { return this._Playspeed; } }
            set { if (this.SetField(ref this._Playspeed, value)) { this.NotifyPropertyChanged("Playspeed"); } }
        }

        protected void SetIndentifier(Guid identifier)
        {
            this.Identifier = identifier;
        }

        /// <summary>
        /// Stores the value; true when it changed or ForceNotification is set.
        /// </summary>
        private bool SetField<T>(ref T field, T value)
        {
            bool changed;
            lock (this.SyncObject)
            {
                changed = !Equals(field, value);
                field = value;
            }
            return changed || this.ForceNotification;
        }
    }
}
