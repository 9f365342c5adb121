using System;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// One account a queue item may be published to, and whether it is chosen for the item.
    /// A read-only entry (local export when no account fits) cannot be toggled.
    /// </summary>
    public sealed class AccountInfo : BaseNotifier {
        string _PresetName;
        bool _IsSelected, _HasError;
        ProcessingState _State = ProcessingState.Idle;

        public Guid ID { get; set; }
        public Guid SiteID { get; set; }
        public bool IsReadOnly { get; set; }
        public string PresetName { get { return (_PresetName); } set { _PresetName = value; NotifyPropertyChanged("PresetName"); } }
        public ProcessingState State { get { return (_State); } set { _State = value; NotifyPropertyChanged("State"); } }
        public bool HasError { get { return (_HasError); } set { _HasError = value; NotifyPropertyChanged("HasError"); } }

        public bool IsSelected {
            get { return (_IsSelected); }
            set {
                if (_IsSelected != value) {
                    _IsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public static AccountInfo Create(XElement element) {
            return new AccountInfo {
                ID = element.GetValueFromAttribute<Guid>("id"),
                SiteID = element.GetValueFromAttribute<Guid>("site_id"),
                PresetName = element.GetValueFromAttribute<string>("preset_name"),
                IsReadOnly = element.GetValueFromAttribute<bool>("read_only"),
                IsSelected = element.GetValueFromAttribute<bool>("selected")
            };
        }

        public XElement Serialize() {
            return new XElement("account",
                new XAttribute("id", ID),
                new XAttribute("site_id", SiteID),
                new XAttribute("preset_name", PresetName ?? string.Empty),
                new XAttribute("read_only", IsReadOnly),
                new XAttribute("selected", IsSelected));
        }
    }
}
