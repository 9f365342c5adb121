/*
 * Holds the naming, persisted state and routing details for one switcher input column, and keeps
 * them in step with the session store, the shortcut system and bound UI. The constructor fixes the
 * index and id, restores saved names through LoadSerializedData, and for IP sources subscribes to
 * the external source notifier so IpSourceChanged can update the current IP source fields. The
 * long and short names shown to users are computed: when UseExternalNameForLongName is on, a
 * router or IP source name can override the custom name. Property setters persist to session
 * attributes keyed by ColumnIndex and to shortcut states keyed by the lower-cased Id, then raise
 * PropertyChanged. Shortcut callbacks feed outside changes back through the same stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Entities;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Commands;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.AutoColor;
using FrameWork.Win32Utilities;
using Components.UI.Config;
using Components.UI.Shortcuts;
using FrameWork.Versions.CLR;

namespace Components.UI.Switcher
{

    /// <summary>
    /// Implements IColumn and ISource by mapping their names and title onto the computed
    /// CustomLongName and CustomShortName rather than the raw custom fields.
    /// </summary>
    public sealed class Column : IColumn, ISource, INotifyPropertyChanged
    {
        /// <summary>
        /// CurrentPhysicalSource treats only SourceB as selecting DdrSourceB; every other value,
        /// None included, maps to DdrSourceA.
        /// </summary>
        public enum ActiveSource { SourceA, SourceB, None, Tch, Incomming, Local }; //so we don't have to send a string back and forth to set the last activated

        /// <summary>
        /// Constructor arguments kept unchanged so LoadDefaultLongName, LoadDefaultShortName and
        /// ResetAllNames can restore them; the long default also builds the default comment text.
        /// </summary>
        private readonly string m_default_long_name;
        private readonly string m_default_short_name;
        /// <summary>
        /// Extra names matched case-insensitively by AnswersToName; the constructor appends to this
        /// list, while the public setter replaces it outright.
        /// </summary>
        private List<string> _Aliases = new List<string>();

        private string m_response_name;
        private string m_command_name;

        public string DefLongName { get { return m_default_long_name; } }
        public string DefShrtName { get { return m_default_short_name; } }

        public event EventHandler<StringChangedEventArgs> PreviewShortNameChanged;

        public event EventHandler LongNameChanged;
        public event EventHandler ShortNameChanged;

        public event EventHandler CurrentIpSourceNameChanged;
        public event EventHandler CurrentIpSourceAddressChanged;
        public event EventHandler CurrentIpSourceFullNameChanged;

        private bool _isExternalSourceBlack;
        /// <summary>
        /// The comparison is made against the stored value at call time; the store and the
        /// notification happen inside the delegate passed to NetUtilities.BeginInvokeIfNecessary.
        /// </summary>
        public bool IsExternalSourceBlack
        {
            get { return _isExternalSourceBlack; }
            set
            {
                if (_isExternalSourceBlack != value)
                {
                    NetUtilities.BeginInvokeIfNecessary(() =>
                    {
                        _isExternalSourceBlack = value;
                        NotifyPropertyChanged("IsExternalSourceBlack");
                    });
                }
            }
        }

        #region Fields and properties

        private ColumnType _type;
        private IInput m_input;
        private string _Id;
        private bool _IsConnectedToRouter;
        private bool _UseExternalNameForLongName;
        private string _CustomLongName;
        private string _CustomShortName;

        public string Id
        {
            get { return _Id; }
        }

        public List<string> Aliases
        {
            get { return _Aliases; }
            set { _Aliases = value; }
        }

        public bool IsIPSource { get; private set; }

        /// <summary>
        /// Changing it re-raises the computed name properties, because CustomLongName and
        /// CustomShortName only use the router name while this flag is true.
        /// </summary>
        public bool IsConnectedToRouter
        {
            get { return _IsConnectedToRouter; }
            set
            {
                if (_IsConnectedToRouter != value)
                {
                    _IsConnectedToRouter = value;
                    NotifyPropertyChanged("IsConnectedToRouter");
                    NotifyPropertyChanged("CustomLongName");
                    NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
                    NotifyPropertyChanged("CustomShortName");
                }
            }
        }

        private string _CurrentRouterSourceName = "";
        public string CurrentRouterSourceName
        {
            get { return _CurrentRouterSourceName; }
            set
            {
                // Assigning null while no router name is held is ignored, so null and empty count
                // as the same state and nothing is persisted.
                if (value == null && string.IsNullOrEmpty(_CurrentRouterSourceName))
                {
                    return;
                }

                if (!string.Equals(_CurrentRouterSourceName, value, StringComparison.Ordinal))
                {
                    _CurrentRouterSourceName = value;
                    // Any accepted change, even to an empty string, marks the column as connected;
                    // the backing field is set directly, so no IsConnectedToRouter notification is
                    // raised.
                    _IsConnectedToRouter = true;
                    NotifyPropertyChanged("CurrentRouterSourceName");
                    NotifyPropertyChanged("CustomLongName");
                    NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
                    NotifyPropertyChanged("CustomShortName"); 
                    
                    // Persisted per ColumnIndex so LoadSerializedData can restore both the name
                    // and the connected flag on the next construction.
                    SessionHandler.GetSessionHandler().SetAttribute("CurrentRouterSourceName_" + ColumnIndex, _CurrentRouterSourceName);
                }
            }
        }

        public bool UseExternalNameForLongName
        {
            get { return _UseExternalNameForLongName; }
            set
            {
                if (_UseExternalNameForLongName != value)
                {
                    _UseExternalNameForLongName = value;
                    // Stored as bool.ToString() text; LoadSerializedData compares it with
                    // bool.TrueString, so only "True" restores the flag.
                    SessionHandler.GetSessionHandler().SetAttribute("UseExternalNameForLongName_" + ColumnIndex, _UseExternalNameForLongName.ToString());
                    NotifyPropertyChanged("UseExternalNameForLongName");
                    NotifyPropertyChanged("CustomLongName");
                    NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
                    NotifyPropertyChanged("CustomShortName"); 
                }
            }
        }

        private string _CurrentIpSourceName = "";
        public string CurrentIpSourceName
        {
            get { return _CurrentIpSourceName; }
            set
            {
                if (!string.Equals(_CurrentIpSourceName, value, StringComparison.Ordinal))
                {
                    _CurrentIpSourceName = value;
                    NotifyPropertyChanged("CurrentIpSourceName");
                    NotifyPropertyChanged("CustomLongName");
                    NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
                    NotifyPropertyChanged("CustomShortName");
                    // Raised after the PropertyChanged notifications, and only when the name
                    // actually changed under ordinal comparison.
                    if (CurrentIpSourceNameChanged != null)
                        CurrentIpSourceNameChanged.Invoke(this, new EventArgs());
                }
            }
        }

        private string _CurrentIpSourceAddress = "";
        public string CurrentIpSourceAddress
        {
            get { return _CurrentIpSourceAddress; }
            set
            {
                if (!string.Equals(_CurrentIpSourceAddress, value, StringComparison.Ordinal))
                {
                    _CurrentIpSourceAddress = value;
                    // NotifyPropertyChanged drops this property name, so bound views get no
                    // PropertyChanged for the address; listeners must use
                    // CurrentIpSourceAddressChanged instead.
                    NotifyPropertyChanged("CurrentIpSourceAddress");
                    if (CurrentIpSourceAddressChanged != null)
                        CurrentIpSourceAddressChanged.Invoke(this, new EventArgs());
                }
            }
        }

        private string _CurrentIpSourceFullName = "";
        public string CurrentIpSourceFullName
        {
            get { return _CurrentIpSourceFullName; }
            set
            {
                if (!string.Equals(_CurrentIpSourceFullName, value, StringComparison.Ordinal))
                {
                    _CurrentIpSourceFullName = value;
                    NotifyPropertyChanged("CurrentIpSourceFullName");
                    if (CurrentIpSourceFullNameChanged != null)
                        CurrentIpSourceFullNameChanged.Invoke(this, new EventArgs());
                }
            }
        }
        
        
        /// <summary>
        /// With UseExternalNameForLongName on, the name is taken in order from the router source
        /// (only while connected), then the current IP source, then the custom name; e.g. connected
        /// with router name "VS 2" gives "VS 2" whatever the IP name is.
        /// </summary>
        public string CustomLongName
        {
            get
            {
                if (_UseExternalNameForLongName)
                {
                    if (_IsConnectedToRouter && !string.IsNullOrEmpty(_CurrentRouterSourceName))
                        return _CurrentRouterSourceName;

                    if (!string.IsNullOrEmpty(_CurrentIpSourceName))
                        return _CurrentIpSourceName;
                    else
                        return _CustomLongName;
                    }
                else
                    return _CustomLongName;
            }
            // Writes only the custom name; if an external name is active the getter may still
            // return that, yet the change is still persisted, pushed to shortcut state and macro,
            // sent to the switcher datalink and announced through LongNameChanged.
            set
            {
                if (!string.Equals(_CustomLongName, value, StringComparison.Ordinal))
                {
                    _CustomLongName = value;
                    
                    SessionHandler.GetSessionHandler().SetAttribute("CustomLongName_" + ColumnIndex, _CustomLongName);
                    
                    // Shortcut keys are the lower-cased Id plus a suffix, the same keys the
                    // constructor attaches OnChangeLongName to.
                    Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_long_name", _CustomLongName);
                    NotifyPropertyChanged("CustomLongName");
                    NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
                    Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_Id.ToLower() + "_long_name", _CustomLongName);
                    Components.UI.Switcher.Switcher.UpdateSwitcherDatalink();
                    if (LongNameChanged != null)
                        LongNameChanged.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Computed from CustomLongName, so each place that notifies CustomLongName also notifies
        /// this name.
        /// </summary>
        public string CustomLongNameWithLeadingSpace
        {
            get
            {
                return " " + CustomLongName;
            }
        }

        public string CustomShortName
        {
            get
            {
                if (_UseExternalNameForLongName)
                {
                    bool IsOnly1Part = true;                 

                    //sourceName is name we use for short name if all of the values check out
                    
                    //if we have a connection to a router, then the external input we have selected in that router will be sourceName
                    //this will anser the case when we have a source that is not coming from another ISO or source selection panel
                    //in the case of ZALVIRIA, the source is a video server channel
                    string sourceName = null;
                    if (_IsConnectedToRouter && !string.IsNullOrEmpty(_CurrentRouterSourceName))
                    {
                        sourceName = _CurrentRouterSourceName;
                    }
                    //otherwise we should ge the name from the input (internal or external) that we have selected in this session
                    else if (!string.IsNullOrEmpty(_CurrentIpSourceName))
                    {
                        sourceName = _CurrentIpSourceName;
                    }                   

                    if (!string.IsNullOrEmpty(sourceName))
                    {
                       
                        // An empty separator array makes String.Split break on whitespace, so "CAM
                        // 1" yields ["CAM", "1"].
                        var parts = sourceName.Split(new char[] { });
                        
                        // A single word is rejected; the external name is used only if it has two
                        // or more parts and none is longer than four characters.
                        if (parts.Length < 2)
                            IsOnly1Part = false;
                        
                        foreach (var part in parts)
                        {
                            if (part.Length > 4)
                                IsOnly1Part = false;
                        }
                    }
                    else
                        IsOnly1Part = false;
                    
                    // Examples: "CAM 1" is returned as is, while "CAMERA" (one part) and "STUDIO
                    // B" (a six-character part) fall back to the custom short name, as does a
                    // missing external name.
                    if (!IsOnly1Part)
                    {
                        return _CustomShortName;
                    }

                    return sourceName;
                }
                else
                    return _CustomShortName;
            }
            set
            {
                // Handlers see old and new values and can veto through Cancel; this runs before
                // the equality check, so it fires even when the value is unchanged.
                if (PreviewShortNameChanged != null)
                {
                    var args = new StringChangedEventArgs(_CustomShortName, value);
                    PreviewShortNameChanged(this, args);
                    if (args.Cancel)
                        return;
                }

                // The comparison uses the raw value, before the trimming below, against the stored
                // trimmed value.
                if (!string.Equals(_CustomShortName, value, StringComparison.Ordinal))
                {
                    var str = value;
                    // Names that already contain a space are cut to 11 characters; others are cut
                    // to 10 and split after the fifth character, so "CAMERALEFT1" becomes
                    // "CAMERALEFT" and then "CAMER ALEFT", while "CAM1" is kept.
                    if (str.Contains(" "))
                    {
                        if (str.Length > 11)
                            str = str.Substring(0, 11);
                    }
                    else
                    {
                        if (str.Length > 10)
                            str = str.Substring(0, 10);

                        if (str.Length > 5)
                            str = str.Insert(5, " ");
                    }

                    _CustomShortName = str;
                    
                    SessionHandler.GetSessionHandler().SetAttribute("CustomShortName_" + ColumnIndex, _CustomShortName);
                    
                    Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_short_name", _CustomShortName);
                    NotifyPropertyChanged("CustomShortName");
                    Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_Id.ToLower() + "_short_name", _CustomShortName);
                    if (ShortNameChanged != null)
                        ShortNameChanged.Invoke(this, new EventArgs());
                }
            }
        }

        private List<int> _AudioNums = new List<int>();

        public List<int> AudioNums
        {
            get
            {
                return _AudioNums;
            }
            set
            {
                _AudioNums = value;
            }
        }

        /// <summary>
        /// First audio number in the list, or -1 when the list is empty.
        /// </summary>
        public int AudioNum
        {
            get
            {
                if (_AudioNums.Count > 0)
                    return _AudioNums[0];
                else
                    return -1;
            }
        }
        
        private string m_comment = "";
        public string Comment
        {
            get
            {
                return m_comment;
            }
            set
            {
                if (!string.Equals(m_comment, value, StringComparison.Ordinal))
                {
                    m_comment = value;
                    SessionHandler.GetSessionHandler().SetAttribute("Comment_" + ColumnIndex, m_comment);

                    Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_comment", m_comment);
                    NotifyPropertyChanged("Comment");
                    Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_Id.ToLower() + "_comment", m_comment);
                    Components.UI.Switcher.Switcher.UpdateSwitcherDatalink();
                }
            }
        }

        public String ResponseName
        {
            get { return m_response_name; }
        }

        public String CommandName
        {
            get { return m_command_name; }
        }

        /// <summary>
        /// Returns the short default, not the long one.
        /// </summary>
        public String DefaultName
        {
            get { return m_default_short_name; }
        }

        /// <summary>
        /// Restores each tally macro's saved flags and events from session keys built from the
        /// macro key and ColumnIndex, then subscribes InputTallyMacroChanged so later edits are
        /// written back under the same keys.
        /// </summary>
        public IInput Input
        {
            get { return m_input; }
            set
            {
                m_input = value;
                if (m_input.InputTallyMacrosS != null)
                {
                    foreach (var entry in m_input.InputTallyMacrosS)
                    {
                        // A flag is true only when the stored text equals bool.TrueString, so a
                        // missing attribute leaves it disabled.
                        entry.Value.IsEnabledGlobally = bool.TrueString == SessionHandler.GetSessionHandler().GetAttribute("IsEnabledGlobally." + entry.Key + "." + ColumnIndex);
                        entry.Value.IsEnabled = bool.TrueString == SessionHandler.GetSessionHandler().GetAttribute("IsEnabled" + entry.Key + "." + ColumnIndex);
                        entry.Value.SelectedOnEvent = SessionHandler.GetSessionHandler().GetAttribute("SelectedOnEvent" + entry.Key + "." + ColumnIndex);
                        entry.Value.SelectedOffEvent = SessionHandler.GetSessionHandler().GetAttribute("SelectedOffEvent" + entry.Key + "." + ColumnIndex);

                        entry.Value.InputTallyMacroChanged += InputTallyMacroChanged;
                    }

                    // Tally events count as enabled when any macro is enabled both locally and
                    // globally, or when hotspots are enabled.
                    m_input.AreAnyTallyEventsEnabled = m_input.InputTallyMacrosS.Values.Any(ITM => ITM.IsEnabled && ITM.IsEnabledGlobally) || m_input.HotspotsEnabled;
                }
            }
        }

        /// <summary>
        /// ISource consumers see the computed short name, so the external-name rules of
        /// CustomShortName apply here too.
        /// </summary>
        string ISource.Title { 
            get 
            {
                return CustomShortName; // needs to get updated when switcher updates
            } 
        }
        
        public ISourceCategory SourceCategory { get; set; }
        
        public SourceUsage SourceUsage { get; private set; }
        
        private FBBinDataItem _BufferDataItem;
        public FBBinDataItem BufferDataItem
        {
            get { return _BufferDataItem; }
            set
            {
                // Notifies only when a different item is assigned.
                if (_BufferDataItem != value)
                {
                    _BufferDataItem = value;
                    NotifyPropertyChanged("BufferDataItem");
                }
                    
            }
        }

        /// <summary>
        /// IColumn names map to the computed names, not to the defaults or the raw custom fields.
        /// </summary>
        string IColumn.ShortName { get { return this.CustomShortName; } }
        string IColumn.LongName { get { return this.CustomLongName; } }

        #endregion

        #region Methods

        /// <summary>
        /// Other gets no usage; every other type gets AutoSwitching, AutoNextClip and MOS, plus
        /// AudioMix unless FrameBuffer, Transition unless VirtualInput, and Output only for
        /// Previews. For example FrameBuffer yields AutoSwitching|AutoNextClip|MOS|Transition.
        /// </summary>
        private void UpdateSourceUsage() //required to happen each time type changes
        {
            SourceUsage = Type == ColumnType.Other ? SourceUsage.None
                        : SourceUsage.AutoSwitching | SourceUsage.AutoNextClip | SourceUsage.MOS | (Type != ColumnType.FrameBuffer ? SourceUsage.AudioMix : 0)
                        | (Type != ColumnType.VirtualInput ? SourceUsage.Transition : 0) | (Type == ColumnType.Previews ? SourceUsage.Output : 0);
        }

        /// <summary>
        /// Goes through the public setter, so a real change is persisted, sent to shortcuts and
        /// macros and raises LongNameChanged; during construction the backing field already holds
        /// the default, so it changes nothing.
        /// </summary>
        public void LoadDefaultLongName()
        {
            CustomLongName = m_default_long_name;
        }

        /// <summary>
        /// Goes through the CustomShortName setter, so the default is trimmed and spaced like user
        /// input and a PreviewShortNameChanged handler can cancel it.
        /// </summary>
        public void LoadDefaultShortName()
        {
            CustomShortName = m_default_short_name;
        }

        #endregion
        
        /// <summary>
        /// Key suffix for every session attribute of this column and index into the auto-color
        /// input configs.
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Recomputes SourceUsage on every assignment, even when the type is unchanged.
        /// </summary>
        public ColumnType Type
        {
            get { return this._type; }
            set
            {
                this._type = value;
                UpdateSourceUsage();
            }
        }

        /// <summary>
        /// Same three types as IsSimulated: DDR, VirtualInput and Previews are Simulated;
        /// PhysicalDdr and all others are Physical.
        /// </summary>
        public SwitcherType SwitcherType
        {
            get
            {
                return (this.Type == ColumnType.DDR
                        || this.Type == ColumnType.VirtualInput
                        || this.Type == ColumnType.Previews) ? 
                    SwitcherType.Simulated : 
                    SwitcherType.Physical;
            }
        }

        public bool IsSimulated
        {
            get
            {
                return this.Type == ColumnType.VirtualInput || this.Type == ColumnType.DDR || this.Type == ColumnType.Previews;
            }
        }

        /// <summary>
        /// Covers both DDR and PhysicalDdr, so it is true for one simulated and one physical type.
        /// </summary>
        public bool IsUserDdr
        {
            get
            {
                return Type == ColumnType.DDR || Type == ColumnType.PhysicalDdr;
            }
        }

        private ActiveSource _DdrActiveSource = ActiveSource.None;
        /// <summary>
        /// A new value also notifies CurrentPhysicalSource, since that property is derived from it,
        /// and then raises DdrActiveSourceChanged.
        /// </summary>
        public ActiveSource DdrActiveSource
        {
            get { return _DdrActiveSource; }
            set
            {
                if (value != _DdrActiveSource)
                {
                    _DdrActiveSource = value;
                    NotifyPropertyChanged("DdrActiveSource");
                    NotifyPropertyChanged("CurrentPhysicalSource");
                    if (DdrActiveSourceChanged != null)
                    {
                        DdrActiveSourceChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Internal fields behind public read-only views, so only code in this assembly assigns the
        /// DDR sources.
        /// </summary>
        internal int? _DdrSourceA;
        public int? DdrSourceA
        {
            get { return _DdrSourceA; }
        }

        internal int? _DdrSourceB;
        public int? DdrSourceB
        {
            get { return _DdrSourceB; }
        }

        /// <summary>
        /// Returns DdrSourceB only while SourceB is active; SourceA, None and all other values give
        /// DdrSourceA, which may be null.
        /// </summary>
        public int? CurrentPhysicalSource
        {
            get
            {
                if (DdrActiveSource == ActiveSource.SourceB)
                {
                    return _DdrSourceB;
                }
                else
                {
                    return _DdrSourceA;
                }
            }
        }

        private SimulatedInputData _simInpData = null;
        public SimulatedInputData SimInpData
        {
            get
            {
                return this._simInpData;
            }
            set
            {
                this._simInpData = value;
            }
        }

        public string SwitcherModuleId
        {
            get;
            private set;
        }


        public int? SwitcherInputNumber
        {
            get;
            private set;
        }

        public IDictionary<string, object> Params 
        { 
            get; 
            private set; 
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler DdrActiveSourceChanged;

        /// <summary>
        /// Every property notification in this class passes through here; the name check is
        /// case-insensitive.
        /// </summary>
        void NotifyPropertyChanged(string property)
        {
            // this prevents us from raising a property changed event for the current IP Source Address
            if (!string.Equals("CurrentIpSourceAddress", property, StringComparison.OrdinalIgnoreCase))
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }
        /// <summary>
        /// Order matters: ColumnIndex and _Id are set before LoadSerializedData, because session
        /// keys use the index and the fallback setters build shortcut keys from the id.
        /// </summary>
        public Column(string internal_name, string long_name, string short_name, ColumnType type, int switcherNum, string switcherModuleId,
            string responseName = null, string commandName = null, string[] aliases = null, bool isIPSource = false)
        {
            Params = new Dictionary<string, object>();
                
            this.ColumnIndex = switcherNum;
            _Id = internal_name;
            _CustomLongName = long_name;
            m_default_long_name = long_name;
            _CustomShortName = short_name;
            m_default_short_name = short_name;
            // An empty module id becomes "-1"; simulated types get a "v" prefix, so DDR with "3"
            // gives "v3", while a physical type keeps "3".
            SwitcherModuleId = string.IsNullOrEmpty(switcherModuleId) 
                ? "-1" : (type == ColumnType.DDR || type == ColumnType.VirtualInput || type == ColumnType.Previews)
                    ? "v" + switcherModuleId : switcherModuleId;
            // Converts the argument, not the prefixed id; Convert.ToInt32 maps null to 0 and
            // throws FormatException for text that is not an integer, an empty string included.
            SwitcherInputNumber = Convert.ToInt32(switcherModuleId);
            // Set through the property so SourceUsage is computed from the type.
            this.Type = type;

            // Overwrites the constructor defaults with any saved names, router name, comment and
            // external-name flag for this ColumnIndex.
            LoadSerializedData();

            m_response_name = responseName;
            m_command_name = commandName;

            UpdateSourceUsage();
            this._simInpData = null;

            if (type == ColumnType.DDR)
            {
                // DDR columns start on source A; the setter raises the change notifications and
                // DdrActiveSourceChanged.
                DdrActiveSource = ActiveSource.SourceA;
            }

            if (aliases != null)
            {
                foreach (string alias in aliases)
                {
                    this._Aliases.Add(alias);
                }
            }

            IsIPSource = isIPSource;
            if (isIPSource)
            {
                // The callback resolves the source service and reads the source currently on this
                // switcher index to seed the IP fields, then subscribes IpSourceChanged for later
                // changes.
                ServiceResolver.AddServiceNotifier<ISourceService>(obj =>
                {
                    ISourceNotifier externalNotifier = ServiceResolver.ResolveService<ISourceService>().GetNotifierForExternalInputViewModel("Video");
                    if (externalNotifier.GetSourceOnSwitcher(this.ColumnIndex) != null)
                    {
                        this.CurrentIpSourceAddress = externalNotifier.GetSourceOnSwitcher(this.ColumnIndex).URL;
                        this.CurrentIpSourceFullName = externalNotifier.GetSourceOnSwitcher(this.ColumnIndex).Name;
                        // A label with one bracketed part splits into three pieces, so "Studio
                        // (Cam 2)" gives ["Studio ", "Cam 2", ""] and the name becomes "Cam 2";
                        // any other shape keeps the whole label, unless category labels are
                        // enabled.
                        var ipSourceLabel = externalNotifier.GetSourceOnSwitcher(this.ColumnIndex).DisplayItemLabel.Split(new [] {'(', ')'});
                        if (IpSourceNameUsesCategory)
                            this.CurrentIpSourceName = externalNotifier.GetSourceOnSwitcher(this.ColumnIndex).DisplayCategory;
                        else if (ipSourceLabel.Length == 3)
                            this.CurrentIpSourceName = ipSourceLabel[1];
                        else
                            this.CurrentIpSourceName = externalNotifier.GetSourceOnSwitcher(this.ColumnIndex).DisplayItemLabel;
                    }

                    externalNotifier.SourceChanged += this.IpSourceChanged;
                });
            }

            // Shortcut listeners and initial states are set up only for listening types; the
            // property setters still write shortcut state for the others.
            if (this.ListensToShortcuts)
            {
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_Id.ToLower() + "_long_name", OnChangeLongName);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_Id.ToLower() + "_short_name", OnChangeShortName);
                Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_long_name", _CustomLongName);
                Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_short_name", _CustomShortName);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_Id.ToLower() + "_comment", OnChangeComment);
                Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_comment", m_comment);
            }
        }

        /// <summary>
        /// The notifier serves all switcher indexes, so events for other indexes and events without
        /// a source are ignored; name parsing matches the constructor's.
        /// </summary>
        private void IpSourceChanged(object sender, SourceChangedEventArgs e)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                if (e.SwitcherIndex == this.ColumnIndex && e.Source != null)
                {
                    this.CurrentIpSourceAddress = e.Source.URL;
                    this.CurrentIpSourceFullName = e.Source.Name;
                    var ipSourceLabel = e.Source.DisplayItemLabel.Split(new [] {'(', ')'});
                    if (IpSourceNameUsesCategory)
                        this.CurrentIpSourceName = e.Source.DisplayCategory;
                    else if (ipSourceLabel.Length == 3)
                        this.CurrentIpSourceName = ipSourceLabel[1];
                    else
                        this.CurrentIpSourceName = e.Source.DisplayItemLabel;
                    
                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Ip Source Changed checking SupportsAutoColor.", "ACQUERY");
                    // When the new source cannot do auto color, hotspots, the object-tracking UI
                    // and this column's auto-color config are switched off; the config is touched
                    // only when ColumnIndex is within the config list.
                    if (!(e.Source.SupportsAutoColor) && this.Input != null)
                    {
                        this.Input.HotspotsEnabled = false;
                        this.Input.ObjectTracking.IsUiEnabled = false;
                        InputAutoColorConfig config = (ColumnIndex >= 0 && ColumnIndex < ColumnList.AutoColorConfig.InputConfigs.Count) ? ColumnList.AutoColorConfig.InputConfigs[ColumnIndex] : null;
                        if (config != null)
                        {
                            config.IsEnabled = false;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Case-insensitive through ToLower; null aliases are skipped, aliases are checked first
        /// and the Id last.
        /// </summary>
        public bool AnswersToName(string nameParam)
        {
            foreach (var alias in this._Aliases)
            {
                if (alias != null && alias.ToLower().Equals(nameParam.ToLower()))
                {
                    return true;
                }
            }

            return this.Id.ToLower().Equals(nameParam.ToLower());
        }

        /// <summary>
        /// Resets through the public setters, so each field that differs is persisted and
        /// announced; the comment becomes empty rather than the localized default
        /// LoadSerializedData builds.
        /// </summary>
        public void ResetAllNames()
        {
            LoadDefaultLongName();
            LoadDefaultShortName();
            this.Comment = "";
        }

        /// <summary>
        /// Each read builds a new DelegateCommand bound to ResetAllNames.
        /// </summary>
        public System.Windows.Input.ICommand ResetCommand
        {
            get
            {
                return new DelegateCommand(ResetAllNames);
            }
        }

        /// <summary>
        /// Raw DDR, preview and audio columns and the column with Id "Black" (any case) do not
        /// attach to the name and comment shortcuts.
        /// </summary>
        public bool ListensToShortcuts
        {
            get
            {
                return this.Type != ColumnType.RawDdr 
                    && this.Type != ColumnType.Previews
                    && this.Type != ColumnType.Audio
                    && !string.Equals(Id, "Black", StringComparison.OrdinalIgnoreCase);
            }
        }

        private bool _hasNDIOutput;
        public bool HasNDIOutput => _hasNDIOutput;

        /// <summary>
        /// Only turns the flag on; nothing here turns it off or raises a notification.
        /// </summary>
        public void EnableNDIOutput()
        {
            _hasNDIOutput = true;
        }

        #region Private Methods

        /// <summary>
        /// For each name a non-empty saved value wins; otherwise, when the crosspoint-name setting
        /// is on, the crosspoint channel name for this index is used, and if that is empty the
        /// default is reloaded.
        /// </summary>
        private void LoadSerializedData()
        {
            if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("CustomLongName_" + ColumnIndex)))
                _CustomLongName = SessionHandler.GetSessionHandler().GetAttribute("CustomLongName_" + ColumnIndex);
            else if (UseZalviriaCrossPointNames)
            {
                var tmp = VerdiCrosspointConfig.GetVideoChannelName(ColumnIndex);
                if(!string.IsNullOrEmpty(tmp))
                    _CustomLongName = tmp;
                else
                    LoadDefaultLongName();
            }
            else
                LoadDefaultLongName();

            if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("CustomShortName_" + ColumnIndex)))
                _CustomShortName = SessionHandler.GetSessionHandler().GetAttribute("CustomShortName_" + ColumnIndex);
            else if (UseZalviriaCrossPointNames)
            {
                var tmp = VerdiCrosspointConfig.GetVideoChannelName(ColumnIndex);
                if(!string.IsNullOrEmpty(tmp))
                    _CustomShortName = tmp;
                else
                    LoadDefaultShortName();
            }
            else
                LoadDefaultShortName();

            // A restored router name also restores the connected flag; a missing one clears the
            // field to empty but leaves the flag as it was.
            if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("CurrentRouterSourceName_" + ColumnIndex)))
            {
                _CurrentRouterSourceName = SessionHandler.GetSessionHandler().GetAttribute("CurrentRouterSourceName_" + ColumnIndex);
                if (!string.IsNullOrEmpty(_CurrentRouterSourceName))
                    _IsConnectedToRouter = true;
            }
            else
                _CurrentRouterSourceName = string.Empty;

            // Without a saved comment the text is the localized prompt resource, a space and the
            // default long name.
            if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("Comment_" + ColumnIndex)))
                m_comment = SessionHandler.GetSessionHandler().GetAttribute("Comment_" + ColumnIndex);
            else
                m_comment = LocalizedString.GetStringResource("EnterACommentFor") + " " + m_default_long_name;

            // Sets the field directly, so loading raises no notification and nothing is written
            // back.
            _UseExternalNameForLongName = bool.TrueString == SessionHandler.GetSessionHandler().GetAttribute("UseExternalNameForLongName_" + ColumnIndex);
        }

        /// <summary>
        /// Sets the field directly, so unlike the CustomLongName setter it sends nothing to the
        /// macro, leaves the datalink alone and raises no LongNameChanged; a non-string value
        /// becomes null.
        /// </summary>
        private void OnChangeLongName(object sender, ShortcutEventArgs e)
        {
            _CustomLongName = e.Value as string;
            
            SessionHandler.GetSessionHandler().SetAttribute("CustomLongName_" + ColumnIndex, _CustomLongName);
            
            Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_long_name", _CustomLongName);
            NotifyPropertyChanged("CustomLongName");
            NotifyPropertyChanged("CustomLongNameWithLeadingSpace");
        }

        private void OnChangeShortName(object sender, ShortcutEventArgs e)
        {
            // No trimming or space insertion is applied and PreviewShortNameChanged is not raised,
            // so a shortcut value is stored as sent.
            _CustomShortName = e.Value as string;
            
            SessionHandler.GetSessionHandler().SetAttribute("CustomShortName_" + ColumnIndex, _CustomShortName);
            
            Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_short_name", _CustomShortName);
            NotifyPropertyChanged("CustomShortName");
        }

        private void OnChangeComment(object sender, ShortcutEventArgs e)
        {
            // Unlike the Comment setter, no macro is sent and the datalink is not updated.
            m_comment = e.Value as string;

            SessionHandler.GetSessionHandler().SetAttribute("Comment_" + ColumnIndex, m_comment);

            Shortcuts.Shortcuts.GetShortcuts().SetState(_Id.ToLower() + "_comment", m_comment);
            NotifyPropertyChanged("Comment");
        }
        
        /// <summary>
        /// Any macro change rewrites the settings of every macro of the current input, using the
        /// same keys the Input setter reads.
        /// </summary>
        private void InputTallyMacroChanged(object sender, EventArgs e)
        {
            if (m_input.InputTallyMacrosS != null)
            {
                foreach (var entry in m_input.InputTallyMacrosS)
                {
                    SessionHandler.GetSessionHandler().SetAttribute("IsEnabledGlobally." + entry.Key + "." + ColumnIndex, entry.Value.IsEnabledGlobally.ToString());
                    SessionHandler.GetSessionHandler().SetAttribute("IsEnabled" + entry.Key + "." + ColumnIndex, entry.Value.IsEnabled.ToString());
                    SessionHandler.GetSessionHandler().SetAttribute("SelectedOnEvent" + entry.Key + "." + ColumnIndex, entry.Value.SelectedOnEvent);
                    SessionHandler.GetSessionHandler().SetAttribute("SelectedOffEvent" + entry.Key + "." + ColumnIndex, entry.Value.SelectedOffEvent);
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Read once when the type is initialized; true only when the setting is exactly "true",
        /// compared case-sensitively.
        /// </summary>
        public static bool IpSourceNameUsesCategory = string.Equals(Access.Setting("/features/iso_category_labels"), "true");

        /// <summary>
        /// Same rule; when true, LoadSerializedData tries crosspoint channel names before the
        /// defaults.
        /// </summary>
        public static bool UseZalviriaCrossPointNames = string.Equals(Access.Setting("/features/use_zalviria_crosspoint_names"),"true");
    }

    /// <summary>
    /// Represents event data for changes to a string in a switcher column
    /// </summary>
    public class StringChangedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Derives from CancelEventArgs so a PreviewShortNameChanged handler can set Cancel to keep
        /// the old short name.
        /// </summary>
        public StringChangedEventArgs(string oldString, string newString)
        {
            this.OldString = oldString;
            this.NewString = newString;
        }

        public string OldString { get; set; }

        public string NewString { get; set; }
    }

    public class ColumnEventArgs : EventArgs
    {
        private Column _Column;
        public Column Column
        {
            get { return _Column; }
            set { _Column = value; }
        }
        
        /// <summary>
        /// Leaves Column null until a caller sets it.
        /// </summary>
        public ColumnEventArgs() : base() { }
    }
}
