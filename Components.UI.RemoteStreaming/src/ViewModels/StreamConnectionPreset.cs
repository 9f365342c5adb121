/*
 * Holds one streaming or recording connection preset as a bindable view model: credentials, target
 * URLs, stream id, channels, record location and the main/aux selection, mostly kept in the base
 * class's keyed value store. Instances come only from the static CreatePreset overloads, which
 * build the preset, let the Plugin initialize it and, for the XML overload, run LoadState. Most
 * actions hand the preset to its Plugin or to StreamingConfiguration, and asynchronous plugin
 * calls report back through callbacks that set the authentication flags. SaveState and LoadState
 * round-trip the same 'connection' XML shape, and Clone copies the stored values into a fresh
 * instance.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.OAuthBrowser;
using Components.UI.RemoteStreaming.Controls;
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.Plugins;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Commands;
using FrameWork.Versions.Base.CLR;
using Framework.UI.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.Controls.Utilities;
using Path = System.IO.Path;
using FrameWork.Versions.CLR;

namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    /// Several setters here do more than store: FileName validates, the selection pair enforces the
    /// main/aux rule, IsAuthenticated rewrites IsBrowserOpen, and SelectedChannel and
    /// SelectableItem raise events.
    /// </summary>
    public sealed class StreamConnectionPreset : DynamicBindableObject
    {
        #region Private Fields

        /// <summary>
        /// Default record folder, chosen in the constructor by product type; it must be set before
        /// FileName is first assigned, because IsValidFilePath falls back to it while RecordPath is
        /// still empty.
        /// </summary>
        private string _default_path;
        /// <summary>
        /// Resolves names that contain data-link keys for the FileName setter; it is created only
        /// when the Plugin is a recorder and otherwise stays null.
        /// </summary>
        private DataLinkDataProvider _dtp;
        /// <summary>
        /// Backing field for ResolvedRecordPath; it lives outside the value store, so it raises no
        /// change notification and Clone does not copy it.
        /// </summary>
        private string resolvedPath;
        /// <summary>
        /// Set to true by the constructor and not changed elsewhere in this class; as a plain field
        /// it is left true on a copy made by Clone.
        /// </summary>
        private bool isNewInstance;

        #endregion

        #region Events

        /// <summary>
        /// IsSelectedChanged is raised from NotifyPropertyChanged whenever IsSelected is reported,
        /// and IsBrowserOpenChanged likewise follows IsBrowserOpen notifications.
        /// </summary>
        public event EventHandler IsSelectedChanged;
            public event EventHandler<BoolSelectionChangedEventArgs> IsBrowserOpenChanged;

            /// <summary>
            /// Raised by the selection setters only when the value actually changes and
            /// DisableSelectionChangedEvent is false.
            /// </summary>
            public event EventHandler<BoolSelectionChangedEventArgs> IsSelectedForMainChanged;
            public event EventHandler<BoolSelectionChangedEventArgs> IsSelectedForAuxChanged;
        /// <summary>
        /// Raised after SelectedChannel is stored, on every assignment, even when the same channel
        /// is assigned again.
        /// </summary>
        public event EventHandler<ChannelSelectionChangedEventArgs> IsChannelChanged;
            /// <summary>
            /// Raised before the new item is stored, so a handler that reads SelectableItem still
            /// sees the previous item.
            /// </summary>
            public event EventHandler<SelectableItemChangedEventArgs> IsSelectableItemChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// The plain properties below read and write the base class store keyed by property name,
        /// which is what lets Clone copy them in one pass over m_DictonaryValues.
        /// </summary>
        public string Name { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public bool MDSOnly { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public string Username { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string Password { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string Pin { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string StreamID { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string Title { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string Description { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public bool Option { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public bool IsCtrlVisible { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
		public string AlternateBroadcastURL { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string BroadcastURL { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string StartStreamURL { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string StopStreamURL { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }


        /// <summary>
        /// ErrorMessage and HasError are written together by the plugin callbacks and cleared by
        /// ResetAuthenticationState, Configure and Refresh.
        /// </summary>
        public string ErrorMessage { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        /// <summary>
        /// Loaded from and saved to the credentials 'token' attribute; nothing else in this class
        /// sets it.
        /// </summary>
        public string AuthToken { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }

        /// <summary>
        /// The setter acts only when the value differs. A name with a non-zero even count of '%' is
        /// expanded through _dtp to check the result, with RecordFile.InvalidChars replaced by '-'
        /// before a second check; other names are checked as given. A failed check only posts a
        /// high-priority notification, and the unexpanded value is stored either way. Example:
        /// 'Show_%x%' has two '%' and is expanded first, while '50%' has one and is checked
        /// literally.
        /// </summary>
        public string FileName { get { return this.GetPropertyValue<string>(); } set { if (value != this.GetPropertyValue<string>())
                {
                    var tempname = value;
                    if (ContainsDataLinkKey(tempname))
                    {
                        var finalname = _dtp.GetFinalString(tempname);
                        if (!IsValidFilePath(finalname))
                        {
                            // The replacement changes only the local copy used for the second
                            // check, never the stored name.
                            foreach (var c in RecordFile.InvalidChars)
                            {
                                finalname = finalname.Replace(c, '-');
                            }
                        }
                        
                        if (!IsValidFilePath(finalname))
                        {
                            NotificationSystem.Instance.AddMessage("Filename has invalid characters", PriorityLevel.High);
                        }
                    }
                    else if (!IsValidFilePath(tempname))
                    {
                        NotificationSystem.Instance.AddMessage("Filename has invalid characters", PriorityLevel.High);
                    }
                    this.SetPropertyValue(tempname);
                }
            } }
        /// <summary>
        /// Written to XML only for recorder plugins; IsValidFilePath uses it as the target folder
        /// and falls back to _default_path when it is empty.
        /// </summary>
        public string RecordPath { get { return this.GetPropertyValue<string>(); } set { this.SetPropertyValue(value); } }
        public string ResolvedRecordPath { get { return resolvedPath; } set { resolvedPath = value; } }

        
        public bool IsNewInstance { get { return isNewInstance; } set { isNewInstance = value; } }

        /// <summary>
        /// False whenever no Plugin is set; otherwise the plugin decides whether several channels
        /// may be chosen at once.
        /// </summary>
        public bool MultiChannelEnabled
        {
            get
            {
                return this.Plugin != null && this.Plugin.AllowMultiChannelSelections;
            }
        }

        /// <summary>
        /// Suppresses only the IsSelectedForMainChanged and IsSelectedForAuxChanged events; storing
        /// the value, mirroring or clearing the other flag and ApplyStreamConnectionChanges still
        /// happen.
        /// </summary>
        public bool DisableSelectionChangedEvent { get; set; }
        /// <summary>
        /// A write is accepted only when it differs from the stored value and either nothing is
        /// streaming, aux is off, or the preset is multichannel, meaning MultiChannelEnabled plus a
        /// StreamID containing '%i' or ';'. While streaming with aux on, a non-multichannel preset
        /// ignores every write here, true or false. The value-differs test also ends the mutual
        /// recursion with IsSelectedForAux: mirroring main=true sets aux=true, whose setter mirrors
        /// main=true again and stops there.
        /// </summary>
        public bool IsSelectedForMain
        {
            get { return this.GetPropertyValue<bool>(); } 
            set
            {
                // OR of IsStreaming over every controller, so a single streaming controller is
                // enough to lock the pair.
                var streaming = false;
                foreach (var streamController in StreamingConfiguration.StreamControllerCollection)
                    streaming |= streamController.IsStreaming;
                // StreamID is dereferenced here, so it must be non-null before either selection
                // flag is written; the constructor sets it to empty and LoadState assigns it
                // before the flags.
                var isMultiChannelOrAuth = MultiChannelEnabled && (StreamID.Contains("%i") || StreamID.Contains(';'));
                if (value != IsSelectedForMain && (!streaming || !IsSelectedForAux || isMultiChannelOrAuth))
                {
                    this.SetPropertyValue(value);
                    if (!DisableSelectionChangedEvent)
                    {
                        IsSelectedForMainChanged?.Invoke(this, new BoolSelectionChangedEventArgs(value));
                    }

                    // toggle other off if multichannel is disabled.
                    if (value && !isMultiChannelOrAuth)
                    { 
                        // Example, nothing streaming and not multichannel: main becomes true while
                        // aux is true; the aux setter stores false and applies changes, then main
                        // applies its own, so ApplyStreamConnectionChanges runs twice.
                        IsSelectedForAux = false;
                    }

                    // set both if multichannel is enabled.
                    if (isMultiChannelOrAuth)
                    { 
                        IsSelectedForAux = value; 
                    }

                    StreamingConfiguration.ApplyStreamConnectionChanges(this);
                }
            }
        }
        /// <summary>
        /// Mirror of IsSelectedForMain with the roles swapped: the same streaming lock, the same
        /// exclusion without multichannel and the same mirroring with it.
        /// </summary>
        public bool IsSelectedForAux
        {
            get { return this.GetPropertyValue<bool>(); }
            set
            {
                var streaming = false;
                foreach (var streamController in StreamingConfiguration.StreamControllerCollection)
                    streaming |= streamController.IsStreaming;
                var isMultiChannelOrAuth = MultiChannelEnabled && (StreamID.Contains("%i") || StreamID.Contains(';'));
                if (value != IsSelectedForAux && (!streaming || !IsSelectedForMain || isMultiChannelOrAuth))
                {
                    this.SetPropertyValue(value);
                    if (!DisableSelectionChangedEvent)
                    {
                        IsSelectedForAuxChanged?.Invoke(this, new BoolSelectionChangedEventArgs(value));
                    }
                    
                    // toggle other off if multichannel is disabled.
                    if (value && !isMultiChannelOrAuth)
                    { 
                        // Selecting aux alone clears main through main's setter, which runs its
                        // own ApplyStreamConnectionChanges before the one below.
                        IsSelectedForMain = false;
                    }
                    
                    // set both if multichannel is enabled.
                    if (isMultiChannelOrAuth) 
                    { 
                        IsSelectedForMain = value; 
                    }

                    StreamingConfiguration.ApplyStreamConnectionChanges(this);
                }
            }
        }

        /// <summary>
        /// Recomputed from the settings on every read. A count that fails to parse stays 0, and the
        /// extra encoder counts only when its setting is 'true' in any case. Example: no
        /// non-configurable encoders, one configurable and the extra flag on gives 1+1=2, which is
        /// over 1, so aux is supported; with the flag off the total is 1 and it is not.
        /// </summary>
        public bool SupportsAux
        {
            get
            {
                var extra_encoder = string.Equals(Access.Setting("/streaming/add_an_extra_configurable_encoder"), "true", StringComparison.OrdinalIgnoreCase);
                var num_non_configurable_encoders = 0;
                var num_configurable_encoders = 0;
                int.TryParse(Access.Setting("/streaming/num_non_configurable_encoders"),out num_non_configurable_encoders);
                int.TryParse(Access.Setting("/streaming/num_configurable_encoders"), out num_configurable_encoders);
                return (num_non_configurable_encoders>1 || (num_configurable_encoders+(extra_encoder?1:0))>1);
            }
        }

        /// <summary>
        /// Writing false also rewrites IsBrowserOpen. browserOpen is read after the stored flag is
        /// already false, so it holds the stored browser flag alone rather than the OR in the
        /// getter, and writing it back leaves that flag as it was.
        /// </summary>
        public bool IsAuthenticated { get { return this.GetPropertyValue<bool>();  }
                                      set { this.SetPropertyValue(value); 
                                            if (!value)
                                            {
                                                var browserOpen = IsBrowserOpen;
                                                IsBrowserOpen = false;
                                                IsBrowserOpen = browserOpen; // notify browser is being deauthorized.
                                            }
                                      }
                                    }
        public bool IsAuthenticating { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        /// <summary>
        /// Reads true while authenticated even when the stored flag is false, while the setter
        /// writes only the stored flag. Example: stored false and authenticated true reads true.
        /// </summary>
        public bool IsBrowserOpen { get { return this.GetPropertyValue<bool>() || IsAuthenticated; } set { this.SetPropertyValue(value); } }
        public bool IsConfigured { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }

        /// <summary>
        /// Example: IsSelected true with multichannel off gives false. NotifyPropertyChanged
        /// re-reports this whenever IsSelected or MultiChannelEnabled is reported.
        /// </summary>
        public bool CanSelect { get { return !IsSelected || MultiChannelEnabled; } }

        /// <summary>
        /// Only a non-empty Name is required; SaveState likewise produces nothing without one.
        /// </summary>
        public bool CanAcceptChanges { get { return !string.IsNullOrEmpty(Name); } }
        public bool IsSelected { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public bool HasError { get { return this.GetPropertyValue<bool>(); } set { this.SetPropertyValue(value); } }
        public Guid Identifier { get { return this.GetPropertyValue<Guid>(); } set { this.SetPropertyValue(value); } }
        public Plugin Plugin { get { return this.GetPropertyValue<Plugin>(); } set { this.SetPropertyValue(value); } }
        public PluginChannel SelectedChannel { get { return this.GetPropertyValue<PluginChannel>(); } set { this.SetPropertyValue(value); IsChannelChanged?.Invoke(this, new ChannelSelectionChangedEventArgs(value)); } }
        public SelectableItem SelectableItem { get { return this.GetPropertyValue<SelectableItem>(); } set { this.IsSelectableItemChanged?.Invoke(this, new SelectableItemChangedEventArgs(value));  this.SetPropertyValue(value); } }
        /// <summary>
        /// Replaced with a new instance only on a copy made by Clone; LoadState clears and refills
        /// the existing collection, so the same instance stays bound.
        /// </summary>
        public ObservableCollection<PluginChannel> PluginChannelCollection { get; private set; }

        #endregion

        #region Public Commands

        /// <summary>
        /// Each command getter builds a new DelegateCommand on every read, bound to the matching
        /// method of this preset.
        /// </summary>
        public ICommand AuthenticateCommand
        {
            get
            {
                return new DelegateCommand(() => Authenticate());
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new DelegateCommand(() => Refresh());
            }
        }

        public ICommand DeauthorizeCommand
        {
            get
            {
                return new DelegateCommand(() => Deauthorize());
            }
        }

        public ICommand AutoConfigureCommand
        {
            get
            {
                return new DelegateCommand(() => Autoconfigure());
            }
        }

        public ICommand ConfigureCommand
        {
            get
            {
                return new DelegateCommand(() => Configure());
            }
        }

        public ICommand SignUpCommand
        {
            get
            {
                return new DelegateCommand(() => SignUp());
            }
        }

        public ICommand WebPageCommand
        {
            get
            {
                return new DelegateCommand(() => WebPage());
            }
        }

        /// <summary>
        /// Cancel does not discard edits: it runs ApplyChangesOnClose, which keeps a configured
        /// preset and otherwise asks to delete it.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(() => ApplyChangesOnClose());
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new DelegateCommand(() => DeleteState());
            }
        }


        public ICommand ToggleSelectionCommand
        {
            get
            {
                return new DelegateCommand(() => ToggleSelection());
            }
        }

        public ICommand OpenDirectoryPickerCommand
        {
            get
            {
                return new DelegateCommand(() => OpenDirectoryPicker());
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                return new DelegateCommand(() => ImportSettings());
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Private, so presets come only from CreatePreset, which rejects a null plugin; this
        /// constructor dereferences Plugin for IsRecorder and for its SelectableItemCollection.
        /// </summary>
        private StreamConnectionPreset(Plugin plugin, Guid identifier)
        {
            if (Access.ProductType() == ProductType.BUFFALO)
            {
                _default_path = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "ZennoNia"));
            }
            else
            {
                _default_path = DirectoryProperties.GetSavedStreamsDirectory();
            }

            // String values start empty rather than null; StreamID in particular must be non-null
            // for the selection setters.
            AlternateBroadcastURL = string.Empty;
            BroadcastURL = string.Empty;
            StartStreamURL = string.Empty;
            StopStreamURL = string.Empty;
            ErrorMessage = string.Empty;
            HasError = false;
            Identifier = identifier;
			IsAuthenticated = false;
			IsAuthenticating = false;
            IsSelected = false;
            Name = string.Empty;
            Password = string.Empty;
            Pin = string.Empty;
            Plugin = plugin;
            Option = false;
            StreamID = string.Empty;
            Username = string.Empty;
            IsNewInstance = true;
			IsConfigured = true;
            // Runs the FileName setter: 'VideoFile' has no '%', so _dtp is not needed yet, and the
            // validity check uses _default_path because RecordPath is still unset.
            FileName = "VideoFile";
            RecordPath = _default_path;
            SelectedChannel = null;
            // Created once here; the getter returns this same instance unless Clone replaces it on
            // a copy.
            PluginChannelCollection = new ObservableCollection<PluginChannel>();
            DisableSelectionChangedEvent = false;

            if (Plugin.IsRecorder)
            {
                _dtp = new DataLinkDataProvider();
            }

            // Default pick: the first item whose IsDefault value is true, else the first item,
            // else null when the plugin has no items.
            if (SelectableItem == null)
            {
                var selected = Plugin.SelectableItemCollection.Where(item => item.GetPropertyValue<bool>("IsDefault")).FirstOrDefault();

                if (selected != null)
                {
                    SelectableItem = selected;
                }
                else
                {
                    SelectableItem = Plugin.SelectableItemCollection.FirstOrDefault();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Lets the Plugin finish setup from the current values and does nothing without one;
        /// LoadState calls it at the end.
        /// </summary>
        public void AcceptChanges()
        {
            if (Plugin != null)
                Plugin.PostInitializeChanges(this);
        }

        /// <summary>
        /// Clears the authentication state, marks the preset as authenticating and lets the Plugin
        /// configure it. The callback records success, clears the busy flag and copies the plugin's
        /// message into ErrorMessage, even on success.
        /// </summary>
        public void Autoconfigure()
        {
            if (Plugin != null)
            {
                ResetAuthenticationState();
                IsAuthenticating = true;
                Plugin.Autoconfigure(this, (s, args) =>
                {
                    IsAuthenticated = args.IsSuccessful;
                    IsAuthenticating = false;
                    HasError = !args.IsSuccessful;
                    ErrorMessage = args.Message;
                });
            }
        }

        /// <summary>
        /// Same flow as Autoconfigure but through AuthenticatePreset; only this callback has the
        /// extra success step noted inside.
        /// </summary>
        public void Authenticate()
        {
            if (Plugin != null)
            {
                ResetAuthenticationState();
                IsAuthenticating = true;
                Plugin.AuthenticatePreset(this, (s, args) =>
                {
                    IsAuthenticated = args.IsSuccessful;
                    IsAuthenticating = false;
                    HasError = !args.IsSuccessful;
                    ErrorMessage = args.Message;
                    // The channels stream from their own copies: the sign-in reaches them and is saved.
                    if (args.IsSuccessful)
                        StreamingConfiguration.ApplyStreamConnectionChanges(this);
                });
            }
        }

        /// <summary>
        /// Clears any previous error before handing the preset to StreamingConfiguration, and does
        /// nothing without a Plugin.
        /// </summary>
        public void Configure()
        {
            if (Plugin != null)
            {
                HasError = false;
                ErrorMessage = string.Empty;
                StreamingConfiguration.ConfigureConnectionPreset(this);
            }
        }

        /// <summary>
        /// Opens sign-up only when the plugin supplies a non-empty URL.
        /// </summary>
        public void SignUp()
        {
            if (Plugin != null && !string.IsNullOrEmpty(Plugin.SignUpUrl))
            {
                Plugin.Signup(Plugin.SignUpUrl);
            }
        }

        /// <summary>
        /// Same guard as SignUp, using the plugin's manage URL.
        /// </summary>
        public void WebPage()
        {
            if (Plugin != null && !string.IsNullOrEmpty(Plugin.ManageUrl))
            {
                Plugin.WebPage(Plugin.ManageUrl);
            }
        }

        /// <summary>
        /// Unlike Authenticate it does not reset IsAuthenticated first, so the preset keeps its
        /// current authenticated state until the callback reports the refresh result.
        /// </summary>
        public void Refresh()
        {
            if (Plugin != null)
            {
                HasError = false;
                ErrorMessage = string.Empty;
                IsAuthenticating = true;
                Plugin.Refresh(this, (s, args) =>
                {
                    IsAuthenticated = args.IsSuccessful;
                    IsAuthenticating = false;
                    HasError = !args.IsSuccessful;
                    ErrorMessage = args.Message;
                });
            }
        }

        /// <summary>
        /// A configured preset with a Plugin is kept: an empty Name becomes 'Custom &lt;plugin
        /// name&gt; Connection', then the Plugin post-processes it and StreamingConfiguration
        /// applies it. Otherwise the confirmation of DeleteState runs, so an unconfigured preset is
        /// removed only if the user agrees.
        /// </summary>
        public void ApplyChangesOnClose()
        {
            if (IsConfigured && Plugin != null)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Name = $"Custom {Plugin.Name} Connection";
                }

                Plugin.PostInitializeChanges(this);
				StreamingConfiguration.ApplyStreamConnectionChanges(this);
            }
            else
            {
                DeleteState();
            }
        }

        /// <summary>
        /// Clears authentication first, which also rewrites IsBrowserOpen through IsAuthenticated.
        /// When the plugin asks for it, a prompt is shown with a beep, and its answer, true only
        /// when the dialog result is true, is passed to DeleteAuthentication. Username and Password
        /// are cleared even without a Plugin.
        /// </summary>
        public void Deauthorize()
        {
            ResetAuthenticationState();
            var result = false;
            if (Plugin != null)
            {
                if (Plugin.BrowserPompt)
                {
                    var prompt = new BrowserPrompt();
                    SystemSounds.Beep.Play();
                    result = DialogModel.OpenDialog(prompt, Application.Current.MainWindow).DialogResult == true;
                }
                Plugin.DeleteAuthentication(this,result);
            }
            Username = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// Asks for confirmation with the plugin's name in the prompt. On yes it deauthorizes,
        /// which can show a second prompt, and then removes the preset from StreamingConfiguration;
        /// a no or a closed dialog leaves the preset untouched.
        /// </summary>
        public void DeleteState()
        {
            if (Plugin != null)
            {
                var prompt = new DeletePrompt();
                prompt.PresetName = Plugin.Name;
                SystemSounds.Beep.Play();
                var response = DialogModel.OpenDialog(prompt, Application.Current.MainWindow).DialogResult; ;
                if (response == true)
                {
                    Deauthorize();
                    StreamingConfiguration.RemoveConnection(this);
                }
            }
        }

        /// <summary>
        /// Lets the user pick an XML profile and copies its target URL, stream name and credentials
        /// into this preset.
        /// </summary>
        public void ImportSettings()
        {
            #region "File Read" 
            // Start folder for the file dialog, read from a per-user registry value; any failure
            // leaves it empty.
            string download_directory = string.Empty;
            try
            {
                download_directory = (string)Registry.CurrentUser?.OpenSubKey(@"Software\Microsoft\Internet Explorer", false)?.GetValue("Download Directory");
            }
            catch { }
            var filter = "Flash XML documents|*.xml";
            var win = Application.Current.MainWindow;
            // Runs after the dialog with the chosen paths; only the first is used, and an empty
            // list does nothing.
            Action<List<string>> OpenFileCallback = uriList =>
            {
                if (uriList.Count > 0)
                {
                    string newFile = uriList.First();
                    try
                    {
                        // Load and parse errors are swallowed, so an unreadable or malformed file
                        // changes nothing and reports nothing.
                        var xmlexport = XElement.Load(newFile);
                        // Set when the root has one of two accepted names, compared
                        // case-insensitively; the second name is accepted only with a matching
                        // 'source' attribute.
                        bool go_go_go = false;
                        if (string.Compare(xmlexport.Name.LocalName, "flashmedialiveencoder_profile", true) == 0)
                        {
                            go_go_go = true;
                        }
                        else if (string.Compare(xmlexport.Name.LocalName, "encoder_profile", true) == 0 && xmlexport.Attribute("source") != null)
                        {
                            if (string.Compare(xmlexport.Attribute("source")?.Value, "wowza_v1", true) == 0)
                            {
                                go_go_go = true;
                            }

                        }

                        // Reads output/rtmp; each of url, stream, username and password is copied
                        // only when present, so missing elements keep the current values. Example:
                        // a file with only output/rtmp/url changes BroadcastURL alone.
                        if (go_go_go && xmlexport.Element("output") != null)
                        {
                            var output = xmlexport.Element("output");
                            if (output != null && output.Element("rtmp") != null)
                            {
                                var rtmp = output.Element("rtmp");
                                if (rtmp!=null)
                                {

                                    if (rtmp.Element("url") != null)
                                    {
                                        BroadcastURL = rtmp.Element("url")?.Value;
                                        NotifyPropertyChanged(nameof(BroadcastURL));
                                    }

                                    if (rtmp.Element("stream") != null)
                                    {
                                        StreamID = rtmp.Element("stream")?.Value;
                                        NotifyPropertyChanged(nameof(StreamID));
                                    }

                                    if (rtmp.Element("username") != null)
                                    {
                                        Username = rtmp.Element("username")?.Value;
                                        NotifyPropertyChanged(nameof(Username));
                                    }

                                    if (rtmp.Element("password") != null)
                                    {
                                        Password = rtmp.Element("password")?.Value;
                                        NotifyPropertyChanged(nameof(Password));
                                    }
                                }
                            }
                            
                        }
                    }
                    catch { }
                   
                }
            };

            Win32OpenFileDialogUtil.ShowOpenFileDialog(Framework.UI.Localization.LocalizedString.GetStringResource("ImportFile"), download_directory, filter, false, OpenFileCallback, null, win);
            #endregion
        }

        /// <summary>
        /// Only for recorder plugins. StreamingConfiguration.IsSubWindowOpen is true while the
        /// folder dialog is up; an OK result replaces RecordPath, and a cancel keeps it.
        /// </summary>
        public void OpenDirectoryPicker()
        {
            if (Plugin != null && Plugin.IsRecorder)
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    StreamingConfiguration.IsSubWindowOpen = true;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        RecordPath = dialog.SelectedPath;
                    }
                    // The flag is cleared on a pool thread about 100 ms after the dialog returns,
                    // so it stays true briefly past the dialog whatever the result.
                    Task.Run(() =>
                    {
                        Task.Delay(100).Wait();
                        StreamingConfiguration.IsSubWindowOpen = false;
                    });
                }
            }
        }

        /// <summary>
        /// Whether and how the selection flips is decided by StreamingConfiguration, not by this
        /// preset.
        /// </summary>
        public void ToggleSelection()
        {
            StreamingConfiguration.ToggleSelectionState(this);
        }

        /// <summary>
        /// Empty string without a Plugin; otherwise whatever the plugin builds from this preset.
        /// </summary>
        public string GetConnectionString()
        {
            var url = string.Empty;
            if (Plugin != null)
            {
                url = Plugin.GenerateConnectionString(this);
            }

            return url;
        }

        /// <summary>
        /// Precedence: BroadcastURL, then AlternateBroadcastURL, then a URL generated by the
        /// Plugin, whose non-empty Error is copied to ErrorMessage. Example: an empty BroadcastURL
        /// with a set AlternateBroadcastURL returns the alternate without asking the plugin. The
        /// generating branch needs a non-null Plugin.
        /// </summary>
        public string GenerateBroadcastUrl()
        {
            if (string.IsNullOrEmpty(BroadcastURL) && string.IsNullOrEmpty(AlternateBroadcastURL))
            {
                var url = this.Plugin.GenerateBroadcastUrl(this);
                if (!string.IsNullOrEmpty(this.Plugin.Error))
                {
                    this.ErrorMessage = this.Plugin.Error;
                }
                return url;
            }
            
            if (!string.IsNullOrEmpty(BroadcastURL))
            {
                return BroadcastURL;
            }

            return AlternateBroadcastURL;
        }

        /// <summary>
        /// Empty without a Plugin; otherwise the plugin's stream id arguments for the given encoder
        /// profile.
        /// </summary>
        public string GenerateStreamIDArgs(StreamingProfile encoderProfile)
        {
            var id = string.Empty;
            if (Plugin != null)
            {
                id = Plugin.GenerateStreamIDArgs(this, encoderProfile);
            }

            return id;
        }

        /// <summary>
        /// Both post-exec calls require a Plugin and return its result unchanged.
        /// </summary>
        public bool PostStartAPIExec()
        {
            return Plugin.PostStartAPIExec(this);
        }

        public bool PostStopAPIExec(bool StopResult)
        {
            return Plugin.PostStopAPIExec(this, StopResult);
        }

        #endregion

        #region Save & Restore

        /// <summary>
        /// Applies a saved 'connection' element. A null or differently named element returns at
        /// once without calling AcceptChanges; any other element ends in AcceptChanges, even after
        /// a parse error. Values are gathered into locals first and assigned only when the id
        /// parses as a non-empty GUID and the name is non-empty, so a bad id leaves every property
        /// unchanged.
        /// </summary>
        public void LoadState(XElement element)
        {
            if (element == null || string.Compare(element.Name.LocalName, "connection", true) != 0)
                return;

            try
            {
                // Defaults used for parts missing from the XML; recordpath follows the same
                // product rule as the constructor.
                var name = "File Capture";
                var identifier = new Guid();
                var username = string.Empty;
                var title = string.Empty;
                var description = string.Empty;
                var password = string.Empty;
                var talent = string.Empty;
                var token = string.Empty;
				var pin = string.Empty;
                var option = false;
                var streamid = string.Empty;
                var alternate = string.Empty;
                var broadcast = string.Empty;
                var start_url = string.Empty;
                var stop_url = string.Empty;
                var selectedItemName = string.Empty;
                var is_selected_for_main = string.Empty;
                var is_selected_for_aux = string.Empty;
                var filename = "VideoFile";
                var recordpath = DirectoryProperties.GetSavedStreamsDirectory();
                if (Access.ProductType() == ProductType.BUFFALO)
                {
                    recordpath = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "ZennoNia"));
                }

                
                PluginChannel selectedChannel = null;
                var channelCollection = new List<PluginChannel>();

                // Nothing below is read unless 'id' parses; identifier then stays the empty GUID
                // and the assignment block is skipped.
                if (element.Attribute("id") != null && Guid.TryParse(element.Attribute("id")?.Value, out identifier))
                {
                    if (element.Element("name") != null)
                    {
                        name = element.Element("name")?.Value;
                        // A saved name 'Record File', in any case, is renamed to 'File Capture'.
                        if (string.Compare(name, "Record File", true) == 0)
                        {
                            name = "File Capture";
                        }
                    }

                    if (element.Element("title") != null)
                    {
                        title = element.Element("title")?.Value;
                    }

                    if (element.Element("description") != null)
                    {
                        description = element.Element("description")?.Value;
                    }

                    if (element.Element("recordpath") != null)
                    {
                        recordpath = element.Element("recordpath")?.Value;
                    }

                    if (element.Element("filename") != null)
                    {
                        filename = element.Element("filename")?.Value;
                    }

                    // option is true only for the text 'true', compared case-insensitively.
                    if (element.Element("option") != null)
                    {
                        option = string.Compare(element.Element("option")?.Value, "true", true) == 0;
                    }

                    // The credentials and configuration parts are optional, and each missing
                    // attribute keeps its default.
                    var credentials = element.Element("credentials");
                    if (credentials != null)
                    {
                        if (credentials.Attribute("username") != null)
                        {
                            username = credentials.Attribute("username")?.Value;
                        }

                        if (credentials.Attribute("password") != null)
                        {
                            password = credentials.Attribute("password")?.Value;
                        }

                        if (credentials.Attribute("pin") != null)
                        {
                            pin = credentials.Attribute("pin")?.Value;
                        }

                        // talent holds the authenticated attribute as text; it counts only when it
                        // is exactly 'True', the form SaveState writes with bool.ToString().
                        if (credentials.Attribute("authenticated") != null)
                        {
                            talent = credentials.Attribute("authenticated")?.Value;
                        }

                        if (credentials.Attribute("token") != null)
                        {
                            token = credentials.Attribute("token")?.Value;
                        }
                    }

                    var configuration = element.Element("configuration");
                    if (configuration != null)
                    {
                        if (configuration.Attribute("streamid") != null)
                        {
                            streamid = configuration.Attribute("streamid")?.Value;
                        }

                        if (configuration.Attribute("alternate") != null)
                        {
                            alternate = configuration.Attribute("alternate")?.Value;
                        }

                        if (configuration.Attribute("broadcast") != null)
                        {
                            broadcast = configuration.Attribute("broadcast")?.Value;
                        }

                        if (configuration.Attribute("start_url") != null)
                        {
                            start_url = configuration.Attribute("start_url")?.Value;
                        }

                        if (configuration.Attribute("stop_url") != null)
                        {
                            stop_url = configuration.Attribute("stop_url")?.Value;
                        }

                        if (configuration.Attribute("is_selected_for_main") != null)
                        {
                            is_selected_for_main = configuration.Attribute("is_selected_for_main")?.Value;
                        }

                        if (configuration.Attribute("is_selected_for_aux") != null)
                        {
                            is_selected_for_aux = configuration.Attribute("is_selected_for_aux")?.Value;
                        }

                        if (configuration.Attribute("selecteditem") != null)
                            selectedItemName = configuration.Attribute("selecteditem")?.Value;

                        // Every channel child becomes a new PluginChannel, and only the attributes
                        // present are copied.
                        var nodeCollection = configuration.Elements("channel");
                        if (nodeCollection != null)
                        {
                            foreach (var node in nodeCollection)
                            {
                                var channel = new PluginChannel();
                                
                                if (node.Attribute("name") != null)
                                {
                                    channel.Name = node.Attribute("name")?.Value;
                                }
                                if (node.Attribute("protocol") != null)
                                {
                                    channel.Protocol = node.Attribute("protocol")?.Value;
                                }
                                if (node.Attribute("streamid") != null)
                                {
                                    channel.StreamId = node.Attribute("streamid")?.Value;
                                }
                                if (node.Attribute("primary") != null)
                                {
                                    channel.PrimaryUrl = node.Attribute("primary")?.Value;
                                }
                                if (node.Attribute("backup") != null)
                                {
                                    channel.BackupUrl = node.Attribute("backup")?.Value;
                                }
                                if (node.Attribute("id") != null)
                                {
                                    channel.ID = node.Attribute("id")?.Value;
                                }
                                if (node.Attribute("token") != null)
                                {
                                    channel.AccessToken = node.Attribute("token")?.Value;
                                }
                                if (node.Attribute("refresh") != null)
                                {
                                    channel.RefreshToken = node.Attribute("refresh")?.Value;
                                }
                                // The presence of 'selected' marks the channel whatever its value;
                                // with several marked, the last one wins.
                                if (node.Attribute("selected") != null)
                                {
                                    selectedChannel = channel;
                                }
                                channelCollection.Add(channel);
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(name))
                {
                    if (identifier!=default)
                    {
                        Name = name;
                        Identifier = identifier;
                        Title = title;
                        Description = description;
                        Username = username;
                        Password = password;
                        IsAuthenticated = !string.IsNullOrEmpty(talent) && talent == "True";
                        AuthToken = token;
						Pin = pin;
						Option = option;
                        // StreamID is assigned before the selection flags because their setters
                        // read it.
                        StreamID = streamid;
                        AlternateBroadcastURL = alternate;
                        BroadcastURL = broadcast;
                        StartStreamURL = start_url;
                        StopStreamURL = stop_url;
                        RecordPath = recordpath;
                        FileName = filename;
                        // The flags go through their setters, so the streaming lock, mirroring,
                        // events and ApplyStreamConnectionChanges all apply. Main is set before
                        // aux: with nothing streaming and no multichannel, loading both as true
                        // ends with aux true and main false.
                        if (Boolean.TryParse(is_selected_for_main, out var selectedMain))
                            IsSelectedForMain = selectedMain;
                        if (Boolean.TryParse(is_selected_for_aux, out var selectedAux))
                            IsSelectedForAux = selectedAux;
                        SelectedChannel = selectedChannel;

                        // The existing collection instance is cleared and refilled rather than
                        // replaced.
                        PluginChannelCollection.Clear();
                        foreach (var channel in channelCollection)
                        {
                            PluginChannelCollection.Add(channel);
                        }

                        // With a saved name the item is matched case-insensitively, and a miss
                        // falls back to the IsDefault item or the first one; without a saved name
                        // the current item stays unless it is null.
                        if (Plugin.SelectableItemCollection.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(selectedItemName))
                            {
                                SelectableItem = Plugin.SelectableItemCollection.Where(item => string.Compare(item.Name, selectedItemName, true) == 0).FirstOrDefault();
                            }
                            
                            if (SelectableItem == null)
                            {
                                var selected = Plugin.SelectableItemCollection.Where(item => item.GetPropertyValue<bool>("IsDefault")).FirstOrDefault();

                                if (selected != null)
                                {
                                    SelectableItem = selected;
                                }
                                else
                                {
                                    SelectableItem = Plugin.SelectableItemCollection.FirstOrDefault();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Errors are only logged; properties assigned before the failure keep their new
                // values.
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Preset.LoadState() got an error. possible parsing error.","STREAMING");
                
            }

            AcceptChanges();
        }

        /// <summary>
        /// Returns null when Name is empty or no Plugin is set. Optional values are written only
        /// when non-empty, and the record path and file name only for recorder plugins. The output
        /// is the shape LoadState reads.
        /// </summary>
        public XElement SaveState()
        {
            XElement output = null;
            if (!string.IsNullOrEmpty(Name) && Plugin != null)
            {
                output = new XElement("connection", new XAttribute("id", Identifier), new XAttribute("plugin", Plugin.Identifier));
                output.Add(new XElement("name", Name ?? string.Empty));

                if (!string.IsNullOrEmpty(Title))
                {
                    output.Add(new XElement("title", Title));
                }
                if (!string.IsNullOrEmpty(Description))
                {
                    output.Add(new XElement("description", Description));
                }

                // Written as the text form of the bool, which LoadState compares
                // case-insensitively with 'true'.
                output.Add(new XElement("option", Option));

				if (Plugin.IsRecorder && !string.IsNullOrEmpty(RecordPath))
				{
                    output.Add(new XElement("recordpath", RecordPath));
				}

				if (Plugin.IsRecorder && !string.IsNullOrEmpty(FileName))
				{
                    output.Add(new XElement("filename", FileName));
				}

                var credentials = new XElement("credentials");

                if (!string.IsNullOrEmpty(Username))
                {
                    credentials.Add(new XAttribute("username", Username));
                }
                if (!string.IsNullOrEmpty(Password))
                {
                    credentials.Add(new XAttribute("password", Password));
                }
                if (!string.IsNullOrEmpty(Pin))
                {
                    credentials.Add(new XAttribute("pin", Pin));
                }

                if (!string.IsNullOrEmpty(AuthToken))
                {
                    credentials.Add(new XAttribute("token", AuthToken));
                }
                // authenticated is always added, so the credentials element is always present in
                // the output.
                credentials.Add(new XAttribute("authenticated", IsAuthenticated.ToString()));

                if (credentials.HasAttributes)
                {
                    output.Add(credentials);
                }

                var configuration = new XElement("configuration");

                if (!string.IsNullOrEmpty(StreamID))
                {
                    configuration.Add(new XAttribute("streamid", StreamID));
                }

                if (!string.IsNullOrEmpty(AlternateBroadcastURL))
                {
                    configuration.Add(new XAttribute("alternate", AlternateBroadcastURL));
                }

                if (!string.IsNullOrEmpty(BroadcastURL))
                {
                    configuration.Add(new XAttribute("broadcast", BroadcastURL));
                }

                if (!string.IsNullOrEmpty(StartStreamURL))
                {
                    configuration.Add(new XAttribute("start_url", StartStreamURL));
                }

                if (!string.IsNullOrEmpty(StopStreamURL))
                {
                    configuration.Add(new XAttribute("stop_url", StopStreamURL));
                }

                if (SelectableItem != null && !string.IsNullOrEmpty(SelectableItem.Name))
                {
                    configuration.Add(new XAttribute("selecteditem", SelectableItem.Name));
                }

                // is_selected_for_main is always written, so the configuration element is always
                // present; the aux flag is written only when SupportsAux reads true at save time.
                configuration.Add(new XAttribute("is_selected_for_main", IsSelectedForMain));
                if (SupportsAux)
                    configuration.Add(new XAttribute("is_selected_for_aux",IsSelectedForAux));

                if (this.PluginChannelCollection.Count > 0)
                {
                    foreach (var channel in this.PluginChannelCollection)
                    {
                        // The selected channel is found by comparing each item with
                        // SelectedChannel using ==; LoadState only checks whether the 'selected'
                        // attribute is present.
                        var selected = channel == this.SelectedChannel;
                        var node = new XElement("channel");
                        if (!string.IsNullOrEmpty(channel.Name))
                        {
                            node.Add(new XAttribute("name", channel.Name));
                        }
                        if (!string.IsNullOrEmpty(channel.Protocol))
                        {
                            node.Add(new XAttribute("protocol", channel.Protocol));
                        }
                        if (!string.IsNullOrEmpty(channel.StreamId))
                        {
                            node.Add(new XAttribute("streamid", channel.StreamId));
                        }
                        if (!string.IsNullOrEmpty(channel.PrimaryUrl))
                        {
                            node.Add(new XAttribute("primary", channel.PrimaryUrl));
                        }
                        if (!string.IsNullOrEmpty(channel.BackupUrl))
                        {
                            node.Add(new XAttribute("backup", channel.BackupUrl));
                        }
                        if (!string.IsNullOrEmpty(channel.ID))
                        {
                            node.Add(new XAttribute("id", channel.ID));
                        }
                        if (!string.IsNullOrEmpty(channel.AccessToken))
                        {
                            node.Add(new XAttribute("token", channel.AccessToken));
                        }
                        if (!string.IsNullOrEmpty(channel.RefreshToken))
                        {
                            node.Add(new XAttribute("refresh", channel.RefreshToken));
                        }
                        if (selected)
                        {
                            node.Add(new XAttribute("selected", "true"));
                        }
                        // A channel that is not selected and has no non-empty field produces no
                        // node.
                        if (node.HasAttributes)
                        {
                            configuration.Add(node);
                        }
                    }
                }

                if (configuration.HasAttributes || configuration.HasElements)
                {
                    output.Add(configuration);
                }
            }

            return output;
        }

        /// <summary>
        /// Smaller form holding only id, plugin, name and the selection flags; null under the same
        /// conditions as SaveState.
        /// </summary>
        public XElement SaveSelectionState()
        {
            XElement output = null;
            if (!string.IsNullOrEmpty(Name) && Plugin != null)
            {
                output = new XElement("connection", new XAttribute("id", Identifier), new XAttribute("plugin", Plugin.Identifier));
                output.Add(new XElement("name", Name ?? string.Empty));

                var configuration = new XElement("configuration");

                configuration.Add(new XAttribute("is_selected_for_main", IsSelectedForMain));
                if (SupportsAux)
                    configuration.Add(new XAttribute("is_selected_for_aux",IsSelectedForAux));

                if (configuration.HasAttributes || configuration.HasElements)
                {
                    output.Add(configuration);
                }
            }

            return output;
        }
        #endregion
        #region Clone
        /// <summary>
        /// Builds a fresh preset through the private constructor, so its defaults and side effects
        /// run first, then overwrites every stored value directly in the store. Setters are
        /// bypassed, so no validation, selection rules or events run for the copied values. The
        /// channel list is a new collection holding the same PluginChannel objects. Plain fields
        /// such as ResolvedRecordPath and DisableSelectionChangedEvent are not copied, and
        /// IsNewInstance is true on the copy.
        /// </summary>
        public StreamConnectionPreset Clone()
        {
            var preset = new StreamConnectionPreset(Plugin, Identifier);
            
            foreach (var kVp in m_DictonaryValues)
            {
                preset.m_DictonaryValues.AddOrUpdate(kVp.Key, kVp.Value);
                
            }
            preset.PluginChannelCollection = new ObservableCollection<PluginChannel>(PluginChannelCollection);
            
            return preset;
        }

        /// <summary>
        /// Copies every stored value of the given preset into this one and reports each key as a
        /// changed property. The channel collection and plain fields stay as they are, and the ref
        /// parameter is not reassigned.
        /// </summary>
        public void Clone(ref StreamConnectionPreset preset)
        {
            foreach (var kVp in preset.m_DictonaryValues)
            {
                m_DictonaryValues.AddOrUpdate(kVp.Key, kVp.Value);
                NotifyPropertyChanged(kVp.Key);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Setting IsAuthenticated to false here also triggers the IsBrowserOpen rewrite in its
        /// setter.
        /// </summary>
        private void ResetAuthenticationState()
        {
            IsAuthenticated = false;
            IsAuthenticating = false;
            HasError = false;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// The base notification runs first, then the derived ones: IsSelected also reports
        /// CanSelect and raises IsSelectedChanged, IsBrowserOpen raises IsBrowserOpenChanged with
        /// the getter's value, which is true while authenticated even if the stored flag is false,
        /// and MultiChannelEnabled reports CanSelect.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            if (string.Compare(propertyName, nameof(IsSelected)) == 0)
            {
                NotifyPropertyChanged(nameof(CanSelect));
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }

            if (string.Compare(propertyName, nameof(IsBrowserOpen)) == 0)
            {
                IsBrowserOpenChanged?.Invoke(this, new BoolSelectionChangedEventArgs(IsBrowserOpen));
            }
            if (string.Compare(propertyName, nameof(MultiChannelEnabled)) == 0)
            {
                NotifyPropertyChanged(nameof(CanSelect));
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns null for a null plugin. The preset is built, the plugin initializes it, MDSOnly
        /// is forced on if either the plugin or the caller asks, and only then is the main
        /// selection written through its setter, so the selection rules see a preset the plugin has
        /// already set up.
        /// </summary>
        public static StreamConnectionPreset CreatePreset(Plugin plugin, Guid identifier = default, bool mdsOnly = false, bool isSelected = false)
        {
            var id = identifier;
            StreamConnectionPreset output = null;

            if (plugin != null)
            {
                if (id == Guid.Empty)
                {
                    // An empty identifier gets a random GUID whose first eight characters are
                    // replaced by those of the plugin identifier. Example: random 9f00e1c2-...
                    // with plugin 1234abcd-... gives 1234abcd-... with the rest random.
                    var guid1 = Guid.NewGuid().ToString();
                    var guid2 = plugin.Identifier.ToString();
                    var guid3 = guid1.Replace(guid1.Substring(0, 8), guid2.Substring(0, 8));
                    id = new Guid(guid3);
                }

                output = new StreamConnectionPreset(plugin, id);

                plugin.InitializeConnection(output);

                if (plugin.MDSOnly || mdsOnly)
                {
                    output.MDSOnly = true;
                }
                // With isSelected false on a fresh preset the value does not differ, so the setter
                // does nothing.
                output.IsSelectedForMain = isSelected;
            }

            return output;
        }

        /// <summary>
        /// Same identifier scheme as the other overload, but LoadState then overwrites Identifier
        /// with the saved id when that id is valid.
        /// </summary>
        public static StreamConnectionPreset CreatePreset(Plugin plugin, XElement element)
        {
            StreamConnectionPreset output = null;

            if (plugin != null)
            {
                var guid1 = Guid.NewGuid().ToString();
                var guid2 = plugin.Identifier.ToString();
                var guid3 = guid1.Replace(guid1.Substring(0, 8), guid2.Substring(0, 8));
                var identifier = new Guid(guid3);

                output = new StreamConnectionPreset(plugin, identifier);
                plugin.InitializeConnection(output);
                output.LoadState(element);

                // After loading, this one plugin type always has AlternateBroadcastURL cleared, so
                // a saved alternate URL is not kept.
                if (plugin is FacebookPlugin)
                {
                    output.AlternateBroadcastURL = string.Empty;
                }

                // Here MDSOnly comes from the plugin alone, as there is no caller flag.
                if (plugin.MDSOnly)
                {
                    output.MDSOnly = true;
                }
            }

            return output;
        }

        #endregion

        #region Browser Event 

        /// <summary>
        /// Writes only the stored flag; the IsBrowserOpen getter still reads true while
        /// authenticated.
        /// </summary>
        public void OnBrowserOpenChanged(object sender, Components.UI.OAuthBrowser.OAuthBrowser.BoolSelectionChangedEventArgs e)
        {
            IsBrowserOpen = e.NewValue;
        }

        #endregion
        /// <summary>
        /// Checks a file name against the current record folder; empty or whitespace fails at once.
        /// It builds '&lt;folder&gt;/&lt;name&gt;.mp4', using _default_path when RecordPath is
        /// empty, steps past files that already exist as 'name (1).mp4', 'name (2).mp4' and so on,
        /// and succeeds when the final path forms an absolute URI. Any exception while building the
        /// path counts as invalid.
        /// </summary>
        bool IsValidFilePath(string filename)
        {
            if (string.IsNullOrEmpty(filename) || string.IsNullOrWhiteSpace(filename))
                return false;

            const string EXTENTION = "mp4";
            string FILENAME = !string.IsNullOrEmpty(filename) ? filename : $"VideoFile_{DateTime.Now.ToFileTime()}";
            string FILEDIRECTORY = string.IsNullOrEmpty(RecordPath) ? _default_path : RecordPath;
            int iteration = 1;

            try
            {
                var finalPath = Path.GetFullPath($@"{FILEDIRECTORY}/{FILENAME}.{EXTENTION}");
                // Example: if 'clip.mp4' and 'clip (1).mp4' exist, the loop stops at 'clip
                // (2).mp4', and only that path goes to Uri.TryCreate.
                while (File.Exists(finalPath))
                {
                    finalPath = Path.GetFullPath($@"{FILEDIRECTORY}/{FILENAME} ({iteration++}).{EXTENTION}");
                }

                Uri uriResult;
                return Uri.TryCreate(finalPath, UriKind.Absolute,out uriResult);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// True for a non-zero even count of '%'. Examples: '%a%' and '%a%%b%' are true, while 'a%'
        /// and 'abc' are false.
        /// </summary>
        bool ContainsDataLinkKey(string name)
        {
            var count = name.Where(chr => chr == '%').Count();
            return count != 0 && count % 2 == 0;
        }
    }
}
