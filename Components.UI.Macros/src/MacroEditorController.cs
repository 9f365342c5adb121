using Components.UI.Config;
using Framework.UI;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;



namespace Components.UI.Macros
{
    /// <summary>
    /// Exposes the Macro Editor as a controller
    /// </summary>
    // Editor for macros, trapping the BackTranslation of Commands, and
    // provides storage support for for all the Macro's data inside of 
    // the Session. The way the Macro itself is displayed in a "Windows
    // Explorer" representation is in the MacroExplorerController
    public sealed class MacroEditorController : BaseNotifier
    {
        /// <summary>
        /// Triggered when the status of the reference-macro's IsPlaying Property is changed.
        /// </summary>
        public event EventHandler IsPlayingChanged;
        /// <summary>
        /// Triggered when the status of the reference-macro's IsRecording Property is changed.
        /// </summary>
        public event EventHandler IsRecordingChanged;

        // Privates
        private string _Title;
        private bool _IsApplyEnabled;
        private Visibility _Visibility;

        /// <summary>
        /// The window title of the dialog, bound to the name of the macro reference.
        /// </summary>
        public string Title
        {
            get
            {
                string result = String.Empty;
                lock (this.SyncObject)
                {
                    result = this._Title;
                }
                return result;
            }

            set
            {
                // originalValue is never compared, so Title always notifies, even when it is set
                // to the same text.
                string originalValue = this.Title;

                lock (this.SyncObject)
                {
                    this._Title = value;
                }

                NotifyPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Hook up to enable the save button determined by the current application state.
        /// </summary>
        public bool IsApplyEnabled
        {
            get
            {
                bool result = false;
                lock (this.SyncObject)
                {
                    result = this._IsApplyEnabled;
                }
                return result;
            }

            set
            {
                bool originalValue = this.IsApplyEnabled;

                lock (this.SyncObject)
                {
                    this._IsApplyEnabled = value;
                }

                if (this.ForceNotification ||
                    this.IsApplyEnabled != originalValue)
                {
                    NotifyPropertyChanged("IsApplyEnabled");
                }
            }
        }
        /// <summary>
        /// The top location of the editor.
        /// </summary>
        public double Top { get; set; }
        /// <summary>
        /// The lefst location of the editor.
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// The width of the editor.
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// The height of the editor.
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// The visibility of the editor.
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;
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

                    // Collapsing the editor detaches it from the macro's events, so a hidden
                    // editor no longer mirrors play, record or collection changes.
                    if (this.Visibility == Visibility.Collapsed)
                    {
                        this.ClearReferences();
                    }
                }
            }
        }
        /// <summary>
        /// The position of the editor in the center of the primary display, 
        /// if persisted settings in the session cannot be used. If this condition
        /// is not met, this is set to Manual.
        /// </summary>
        public WindowStartupLocation StartLocation { get; set; }
        /// <summary>
        /// The master list of entries for allowing BackTranslation 
        /// of Macro Commands bound to the view of the editor
        /// </summary>
        public ObservableCollection<ShortcutEntry> Commands { get; private set; }
        /// <summary>
        /// The structural reference of the macro being edited by the display
        /// </summary>
        public MacroController Reference { get; private set; }
        /// <summary>
        /// The master list of untouched entries, in case we need to get back.
        /// </summary>
        public ObservableCollection<ShortcutEntry> OriginalCommands { get; private set; }
        /// <summary>
        /// The controller for the transport control for recording, playing, pausing and calling states.
        /// </summary>
        public TransportController TransportControl
        {
            get { return ConfigurationManager.TransportController; }
        }

        /// <summary>
        /// Creates a new instance of a MacroEditorController
        /// </summary>
        public MacroEditorController()
        {
            // The constructor sets Visibility to Collapsed here while Reference is still null, so
            // ClearReferences does nothing at this point.
            this.Top = 0;
            this.Left = 0;
            this.Width = 0;
            this.Height = 0;
            this.Title = String.Empty;
            this.IsApplyEnabled = false;
            this.Visibility = Visibility.Collapsed;
            this.Commands = new ObservableCollection<ShortcutEntry>();
            this.OriginalCommands = new ObservableCollection<ShortcutEntry>();
        }
        /// <summary>
        /// Shows the macro as a modal dialogue. This handles the front-translation of the
        /// macro reference to the UI so it can be edited.
        /// </summary>
        /// <param name="reference">The macro controller to edit.</param>
        public void Show(MacroController reference)
        {
            if (reference == null)
            {
                return;
            }

            this.Title = reference.Name;
            // The macro is stopped before its commands are copied, so the snapshot is not taken
            // during playback or recording.
            reference.Stop();

            // Handlers are detached from any previous macro before the lists are cleared, so its
            // collection events cannot refill Commands while the new macro is loaded.
            this.DereferenceCollectionChange();
            this.Commands.Clear();
            this.OriginalCommands.Clear();

            // Each entry and its arguments are copied into new objects, so edits in the editor do
            // not reach the macro until they are applied.
            foreach (ShortcutEntry command in reference.Commands)
            {
                // Create a new entry, copying the older one
                ShortcutEntry container = new ShortcutEntry();
                container.TimeCode = command.TimeCode;
                container.Key = command.Key;
                container.Value = command.Value;
                foreach (ShortcutArg arg in command.EntryCollection)
                {
                    container.EntryCollection.Add(new ShortcutArg(arg.Key, arg.Value));
                }

                // Remove the unless-they-were-added case 
                // which leaves an empty row
                if (!String.IsNullOrEmpty(container.Key))
                {
                    this.Commands.Add(container);
                    this.OriginalCommands.Add(command);
                }
            }

            // ClearReferences and ReferenceCollectionChange run only after Reference is replaced,
            // so the new macro's handlers are attached exactly once.
            this.ClearReferences();
            this.Reference = reference;
            this.ReferenceCollectionChange();
            // Setting Visible last means bindings see a fully populated editor.
            this.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Serializes the macro to persisted settings storage.
        /// </summary>
        /// <param name="session">The persisted user settigs configuration storage (Session).</param>
        public void Serialize(SessionHandler session)
        {
            if (session == null)
            {
                return;
            }
            session.SetAttribute("WindowTop", FixedConvert.ToString(this.Top), "CommandEditor_Settings", false);
            session.SetAttribute("WindowLeft", FixedConvert.ToString(this.Left), "CommandEditor_Settings", false);
            session.SetAttribute("WindowWidth", FixedConvert.ToString(this.Width), "CommandEditor_Settings", false);
            session.SetAttribute("WindowHeight", FixedConvert.ToString(this.Height), "CommandEditor_Settings", false);
        }
        /// <summary>
        /// Loads the defaults from the session configuration.
        /// </summary>
        /// <param name="session"></param>
        public void LoadDefaults(SessionHandler session)
        {
            // Without a primary display there are no bounds to clamp to, so Top, Left, Width,
            // Height and StartLocation keep their previous values.
            if (session == null || Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay == null)
            {
                return;
            }
            // StartLocation is always Manual after this point, because both saved and centred
            // positions are written explicitly.
            this.StartLocation = WindowStartupLocation.Manual;

            System.Drawing.Rectangle screenBounds = Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay.CurrentDisplayMode.Bounds;
            double top = screenBounds.Y;
            double left = screenBounds.X;
            double width = 640;
            double height = 400;
            // try to favor the saved parameters
            string savedTop = session.GetAttribute("WindowTop", "CommandEditor_Settings");
            string savedLeft = session.GetAttribute("WindowLeft", "CommandEditor_Settings");
            string savedWidth = session.GetAttribute("WindowWidth", "CommandEditor_Settings");
            string savedHeight = session.GetAttribute("WindowHeight", "CommandEditor_Settings");
            // Check if user settings are not set or otherwise off the thing
            if (!String.IsNullOrEmpty(savedTop))
            {
                top = FixedConvert.ToDouble(savedTop);
            }
            if (!String.IsNullOrEmpty(savedLeft))
            {
                left = FixedConvert.ToDouble(savedLeft);
            }
            if (!String.IsNullOrEmpty(savedWidth))
            {
                // The saved width is clamped between 480 and the screen width. For example, 300
                // becomes 480, and 3000 on a 1920-wide screen becomes 1920.
                width = Math.Max(480, FixedConvert.ToDouble(savedWidth));
                width = Math.Min(width, screenBounds.Width);
            }
            if (!String.IsNullOrEmpty(savedHeight))
            {
                // The saved height is clamped between 488 and the screen height. The default of
                // 400 applies only when nothing is saved, so it can fall below this minimum.
                height = Math.Max(488, FixedConvert.ToDouble(savedHeight));
                height = Math.Min(height, screenBounds.Height);
            }
            // Any position on or before the screen's top or left edge, including an unsaved
            // position that equals the origin, leads to centring. For example, a 1920x1080 screen
            // at the origin with 640x400 gives top 340 and left 640.
            if (top <= screenBounds.Y || left <= screenBounds.X)
            {
                top = (screenBounds.Top + screenBounds.Height - height) / 2;
                left = (screenBounds.Left + screenBounds.Width - width) / 2;
            }
            // Save the values
            this.Top = top;
            this.Left = left;
            this.Width = width;
            this.Height = height;
        }
        /// <summary>
        /// Disconnects the handlers from the macro reference.
        /// </summary>
        private void ClearReferences()
        {
            if (this.Reference != null)
            {

                // disconnect the notifier
                this.Reference.IsPlayingChanged -= new EventHandler(OnRefrenceIsPlayingChanged);
                this.Reference.IsRecordingChanged -= new EventHandler(OnReferenceIsRecordingChanged);
                this.Reference.Commands.CollectionChanged -= 
                    new System.Collections.Specialized.NotifyCollectionChangedEventHandler(
                        OnReferenceCollectionChanged);
            }
        }
        /// <summary>
        /// Makes sure the collection is a reference type across the instance 
        /// and new creation and copying of elements occurs for UI thread safety.
        /// </summary>
        public void ReferenceCollectionChange()
        {
            if (this.Reference == null)
            {
                return;
            }

            // Detaching first keeps each handler subscribed once even if this method is called
            // repeatedly.
            this.DereferenceCollectionChange();
            this.Reference.IsPlayingChanged += new EventHandler(OnRefrenceIsPlayingChanged);
            this.Reference.IsRecordingChanged += new EventHandler(OnReferenceIsRecordingChanged);
            this.Reference.Commands.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnReferenceCollectionChanged);
        }
        /// <summary>
        /// Removes the reference and makes sure the collection is a 
        /// distinct instance between the reference and the active container
        /// </summary>
        public void DereferenceCollectionChange()
        {
            if (this.Reference == null)
            {
                return;
            }

            // Clean up a reference
            this.Reference.IsPlayingChanged -= new EventHandler(OnRefrenceIsPlayingChanged);
            this.Reference.IsRecordingChanged -= new EventHandler(OnReferenceIsRecordingChanged);
            this.Reference.Commands.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnReferenceCollectionChanged);
        }
        /// <summary>
        /// This method raises the read-only event which identies whether the
        /// editor is playing macros.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnRefrenceIsPlayingChanged(object sender, EventArgs e)
        {
            if (this.IsPlayingChanged != null)
            {
                // On the UI thread the event is raised synchronously. From any other thread it is
                // queued to the dispatcher and raised later.
                if (this.Dispatcher.CheckAccess())
                {
                    this.IsPlayingChanged.Invoke(this, e);
                }
                else
                {
                    // BeginInvoke captures the delegate's subscribers at this moment, so handlers
                    // added before the queued call runs are not included.
                    this.Dispatcher.BeginInvoke(this.IsPlayingChanged, this, e);
                }
            }
        }
        /// <summary>
        /// This event raises the read-only event if the editor is recording macros.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments to pass with the event.</param>
        private void OnReferenceIsRecordingChanged(object sender, EventArgs e)
        {
            if (this.IsRecordingChanged != null)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    this.IsRecordingChanged.Invoke(this, e);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(this.IsRecordingChanged, this, e);
                }
            }
        }


        /// <summary>
        /// This method is called when the reference (object) changes or is modified.
        /// </summary>
        /// <param name="sender">The reference object.</param>
        /// <param name="e">The event arguments.</param>
        private void OnReferenceCollectionChanged(
            object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only additions are applied incrementally, and the copies are appended at the
                    // end whatever the insertion index was. OriginalCommands is not updated here.
                    foreach (object newItem in e.NewItems)
                    {
                        if (newItem is ShortcutEntry)
                        {
                            ShortcutEntry originalItem = (ShortcutEntry)newItem;
                            ShortcutEntry container = new ShortcutEntry();
                            container.Key = originalItem.Key;
                            container.Value = originalItem.Value;
                            container.TimeCode = originalItem.TimeCode;
                            foreach (ShortcutArg argument in originalItem.EntryCollection)
                            {
                                container.EntryCollection.Add(new ShortcutArg(argument.Key, argument.Value));
                            }

                            // Make sure the container has a command
                            if (!String.IsNullOrEmpty(container.Key))
                            {
                                this.Commands.Add(container);
                            }
                        }
                    }
                    break;
                // Remove, Replace, Move and Reset all rebuild Commands from the macro, which
                // discards unsaved edits in the editor.
                default:
                    this.Commands.Clear();
                    // Reference is not checked for null here. It is non-null while the handler is
                    // attached, because ClearReferences detaches the handler before Reference
                    // changes.
                    foreach (ShortcutEntry command in this.Reference.Commands)
                    {
                        // Create a new entry, copying the older one
                        ShortcutEntry container = new ShortcutEntry();
                        container.TimeCode = command.TimeCode;
                        container.Key = command.Key;
                        container.Value = command.Value;
                        foreach (ShortcutArg arg in command.EntryCollection)
                        {
                            container.EntryCollection.Add(new ShortcutArg(arg.Key, arg.Value));
                        }

                        // Remove the unless-they-were-added case 
                        // which leaves an empty row
                        if (!String.IsNullOrEmpty(container.Key))
                        {
                            this.Commands.Add(container);
                        }
                    }
                    break;
            }
        }
    }
}
