/*
 * Bindable view model for one remote source. It implements the same IRemoteSource interface as
 * RemoteSourceDefinition and adds a company name, a port, a URL and three flags. Each property
 * carries an Fc4Default attribute with its starting value: Undefined for the category, an empty
 * string for text, 0 for numbers and false for flags. Every setter stores a changed value and
 * raises a notification under the property's name, and Init only defers to the base class.
 */
using static FrameWork.Data.RemoteSource.identify_sources.Types.source_type.Types;

namespace Framework.UI.Video.RemoteSource
{
    public class Source : ViewModel, IRemoteSource
    {
        /// <summary>
        /// The backing fields start at the language defaults, so the string fields hold null here
        /// while their Fc4Default values are empty strings.
        /// </summary>
        private source_category _SourceType;
        private string _Description;
        private string _CompanyName;
        private uint _IpAddress;
        private uint _PortNo;
        private string _URL;
        private bool _Available;
        private bool _ConfigurationWindow;
        private bool _SupportsFc3Messages;

        public Source(RootViewModel owner, ViewModel parent) : base(owner, parent)
        {
        }

        /// <summary>
        /// Adds nothing to the base class initialisation.
        /// </summary>
        public override void Init()
        {
            base.Init();
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, source_category.Undefined)]
        public source_category SourceType
        {
            get { return this._SourceType; }
            set
            {
                if (this._SourceType == value)
                    return;
                this._SourceType = value;
                this.NotifyPropertyChanged("SourceType");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
        public string Description
        {
            get { return this._Description; }
            set
            {
                // Uses ==, so null and an empty string count as different values, and switching
                // between them notifies.
                if (this._Description == value)
                    return;
                this._Description = value;
                this.NotifyPropertyChanged("Description");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
        public string CompanyName
        {
            get { return this._CompanyName; }
            set
            {
                if (this._CompanyName == value)
                    return;
                this._CompanyName = value;
                this.NotifyPropertyChanged("CompanyName");
            }
        }         [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0)]
        public uint IPAddress
        {
            get { return this._IpAddress; }
            set
            {
                // The address is kept as a single uint; this class does no byte-order conversion
                // or formatting of it.
                if (this._IpAddress == value)
                    return;
                this._IpAddress = value;
                this.NotifyPropertyChanged("IPAddress");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0)]
        public uint PortNo
        {
            get { return this._PortNo; }
            set
            {
                // Any uint is accepted, with no check that the value fits a port range.
                if (this._PortNo == value)
                    return;
                this._PortNo = value;
                this.NotifyPropertyChanged("PortNo");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, "")]
        public string URL
        {
            get { return this._URL; }
            set
            {
                if (this._URL == value)
                    return;
                this._URL = value;
                this.NotifyPropertyChanged("URL");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Available
        {
            get { return this._Available; }
            set
            {
                if (this._Available == value)
                    return;
                this._Available = value;
                this.NotifyPropertyChanged("Available");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool ConfigurationWindow
        {
            get { return this._ConfigurationWindow; }
            set
            {
                if (this._ConfigurationWindow == value)
                    return;
                this._ConfigurationWindow = value;
                this.NotifyPropertyChanged("ConfigurationWindow");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool SupportsFc3Messages
        {
            get { return this._SupportsFc3Messages; }
            set
            {
                // Like Available and ConfigurationWindow, this is a plain flag defaulting to
                // false, and this class attaches no behaviour to it.
                if (this._SupportsFc3Messages == value)
                    return;
                this._SupportsFc3Messages = value;
                this.NotifyPropertyChanged("SupportsFc3Messages");
            }
        }
    }
}
