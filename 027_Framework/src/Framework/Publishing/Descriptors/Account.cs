using System;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A user's account on a site, saved as a "user" element.
    /// </summary>
    public sealed class Account : BaseNotifier {
        string _SiteName;
        MediaType _MediaType = MediaType.Both;

        Account(Guid id, Guid siteID) {
            ID = id;
            SiteID = siteID;
        }

        public Guid ID { get; private set; }
        public Guid SiteID { get; private set; }
        public string UserName { get; set; }

        public string SiteName {
            get { return (_SiteName); }
            set {
                _SiteName = value;
                NotifyPropertyChanged("SiteName");
            }
        }

        public MediaType MediaType {
            get { return (_MediaType); }
            set {
                _MediaType = value;
                NotifyPropertyChanged("MediaType");
            }
        }

        /// <summary>
        /// Reads a saved account; an element without an id or a site id gives no account. The id
        /// is recorded so new accounts never take it.
        /// </summary>
        public static bool TryLoad(XElement element, out Account account) {
            account = null;

            Guid id = element.GetValueFromAttribute<Guid>("id");
            Guid siteID = element.GetValueFromAttribute<Guid>("site_id");

            if (id == Guid.Empty || siteID == Guid.Empty) {
                return (false);
            }

            AccountManager.TryAddID(ref id);

            account = new Account(id, siteID) {
                UserName = element.GetValueFromAttribute<string>("user_name"),
                SiteName = element.GetValueFromAttribute<string>("site_name"),
                MediaType = element.GetValueFromAttribute<MediaType>("media_type")
            };

            return (true);
        }

        public XElement Serialize() {
            return new XElement("user",
                new XAttribute("id", ID),
                new XAttribute("site_id", SiteID),
                new XAttribute("site_name", SiteName ?? string.Empty),
                new XAttribute("user_name", UserName ?? string.Empty),
                new XAttribute("media_type", MediaType));
        }
    }
}
