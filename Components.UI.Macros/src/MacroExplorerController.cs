using System.Collections.ObjectModel;
using System.Windows;

namespace Components.UI.Macros
{
    /// <summary>
    /// Exposes the Macro Explorer independent of the UI representation
    /// </summary>
    // The way the Macro itself is displayed in a "Windows Explorer" representation
    // and status functions, which serve to expose the MacroEditorController(s)
    public sealed class MacroExplorerController : BaseNotifier
    {
        // Privates
        private double _Top;
        private double _Left;
        private double _Width;
        private double _Height;
        private bool _SystemMacrosOnly;
        private bool _EnableEditor;
        private bool _EditorVisible;

        private Visibility _Visibility;


        /// <summary>
        /// Left location of the explorer window
        /// </summary>
        public double X
        {
            get
            {
                // NaN is only the initial value of this local, so the getter returns the field as
                // set, and the field is 0 until it is assigned.
                double result = double.NaN; // Use NaN to leave the OS/Presenter to make the call
                lock (this.SyncObject)
                {
                    result = this._Left;
                }
                return result;
            }

            set
            {
                double originalValue = this.X;

                lock (this.SyncObject)
                {
                    this._Left = value;
                }
                // The comparison uses !=, so a value that stays NaN is treated as changed and
                // always notifies.
                if (this.ForceNotification ||
                    this.X != originalValue)
                {
                    NotifyPropertyChanged("X");
                }
            }
        }
        /// <summary>
        /// Top location of the explorer window
        /// </summary>
        public double Y
        {
            get
            {
                double result = double.NaN; // Use NaN to leave the OS/Presenter to make the call
                lock (this.SyncObject)
                {
                    result = this._Top;
                }
                return result;
            }

            set
            {
                double originalValue = this.Y;

                lock (this.SyncObject)
                {
                    this._Top = value;
                }
                if (this.ForceNotification ||
                    this.Y != originalValue)
                {
                    NotifyPropertyChanged("Y");
                }
            }
        }
        /// <summary>
        /// Width location of the explorer window
        /// </summary>
        public double Width
        {
            get
            {
                double result = double.NaN; // Use NaN to leave the OS/Presenter to make the call
                lock (this.SyncObject)
                {
                    result = this._Width;
                }
                return result;
            }

            set
            {
                double originalValue = this.Width;

                lock (this.SyncObject)
                {
                    this._Width = value;
                }
                if (this.ForceNotification ||
                    this.Width != originalValue)
                {
                    NotifyPropertyChanged("Width");
                }
            }
        }
        /// <summary>
        /// Height location of the explorer window
        /// </summary>
        public double Height
        {
            get
            {
                double result = double.NaN; // Use NaN to leave the OS/Presenter to make the call
                lock (this.SyncObject)
                {
                    result = this._Height;
                }
                return result;
            }

            set
            {
                double originalValue = this.Height;

                lock (this.SyncObject)
                {
                    this._Height = value;
                }
                if (this.ForceNotification ||
                    this.Height != originalValue)
                {
                    NotifyPropertyChanged("Height");
                }
            }
        }
        /// <summary>
        /// Determines if the editor is visible
        /// </summary>
        public bool IsEditorVisible
        {
            get
            {
                bool result = false;
                lock (this.SyncObject)
                {
                    result = this._EditorVisible;
                }
                return result;
            }

            set
            {
                bool originalValue = this.IsEditorVisible;

                lock (this.SyncObject)
                {
                    this._EditorVisible = value;
                }

                if (this.ForceNotification ||
                    this.IsEditorVisible != originalValue)
                {
                    NotifyPropertyChanged("IsEditorVisible");
                }
            }
        }
        /// <summary>
        /// Determines if the editor is to be supported as an option
        /// for locked instances
        /// </summary>
        public bool EnableEditor
        {
            get
            {
                bool result = false;
                lock (this.SyncObject)
                {
                    result = this._EnableEditor;
                }
                return result;
            }

            set
            {
                bool originalValue = this.EnableEditor;

                lock (this.SyncObject)
                {
                    this._EnableEditor = value;
                }

                if (this.ForceNotification ||
                    this.EnableEditor != originalValue)
                {
                    NotifyPropertyChanged("EnableEditor");
                }
            }
        }
        /// <summary>
        /// Determines if we are to show emppty folders
        /// </summary>
        public bool SystemMacrosOnly
        {
            get
            {
                bool result = false;
                lock (this.SyncObject)
                {
                    result = this._SystemMacrosOnly;
                }
                return result;
            }

            set
            {
                bool originalValue = this.SystemMacrosOnly;

                lock (this.SyncObject)
                {
                    this._SystemMacrosOnly = value;
                }

                // Unlike the other setters, this one ignores ForceNotification and notifies only
                // on a real change.
                if (this.SystemMacrosOnly != originalValue)
                {
                    NotifyPropertyChanged("SystemMacrosOnly");
                }
            }
        }
        /// <summary>
        /// Visibility of the interface(s) as Collapsed, Visible or Hidden
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                Visibility result = Visibility.Visible;
                lock (this.SyncObject)
                {
                    result = this._Visibility;
                }
                return result;
            }

            set
            {
                Visibility originalValue = this.Visibility;

                lock (this.SyncObject)
                {
                    this._Visibility = value;
                }

                if (this.ForceNotification ||
                    this.Visibility != originalValue)
                {
                    NotifyPropertyChanged("Visibility");
                }
            }
        }
        /// <summary>
        /// Controller for the transport control
        /// </summary>
        public TransportController TransportControl
        {
            // TransportControl, SelectedFolder and Items are read straight from
            // ConfigurationManager, so every explorer and editor shares the same instances.
            get { return ConfigurationManager.TransportController; }
        }
        /// <summary>
        /// The selected folder; a top level list of macros
        /// </summary>
        public MacroController SelectedFolder
        {
            get { return ConfigurationManager.SelectedFolder; }
        }
        /// <summary>
        /// Collection of Folders from the configuration manager
        /// </summary>
        public ObservableCollection<MacroController> Folders { get; private set; }
        /// <summary>
        /// Collection of macro items from the selected folder
        /// </summary>
        public ObservableCollection<MacroController> Items
        {
            get { return ConfigurationManager.Controllers; }
        }


        /// <summary>
        /// Instantiates a new controller object for an editor to support a 
        /// ligh-weight, more powerful UI usage than can be constructed into 
        /// code - IMO, you should NOT use behind-the-code UI patching, it
        /// is a really weird kludge
        /// </summary>
        public MacroExplorerController()
        {
            // These values are assigned through the setters, so each one notifies during
            // construction. Because the getters start from 0, the first assignment always counts
            // as a change.
            this.X = 100; // arbitrary
            this.Y = 100;
            this.Width = 596;
            this.Height = 496;
            this.Visibility = Visibility.Visible;

            // The lambda is registered on a static event and never removed, so
            // ConfigurationManager keeps this instance alive.
            ConfigurationManager.SelectedFolderChanged += (sender, args) =>
            {
                this.NotifyPropertyChanged("SelectedFolder");
            };
            // Registration happens last, so the manager only receives an explorer whose position,
            // size and visibility are already set.
            ConfigurationManager.AddEditor(this);
        }
    }
}
