using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A user's account on a site, saved as a "user" element. The password (Auth) is saved
    /// encrypted for the current Windows user; the sign-in progress and messages are not saved.
    /// </summary>
    public sealed class Account : BaseNotifier {
        string _SiteName, _UserName, _Auth, _PresetName, _RemoteMediaLocation, _ErrorMessage;
        MediaType _MediaType = MediaType.Both;
        bool _IsDefault, _IsAuthenticated, _IsAuthorized, _IsAuthorizing, _HasError, _CanSetMediaType, _RequiresClipsPreset;
        EncodingPreset _SelectedEncoding;
        EncodingGroup _SelectedEncodingGroup;
        Guid _SelectedClipsDependency;

        Account(Guid id, Guid siteID) {
            ID = id;
            SiteID = siteID;
        }

        public Guid ID { get; private set; }
        public Guid SiteID { get; private set; }
        public Site Site { get { return (SiteManager.Find(SiteID)); } }

        public string SiteName { get { return (_SiteName); } set { Set(ref _SiteName, value, "SiteName"); } }
        public MediaType MediaType { get { return (_MediaType); } set { Set(ref _MediaType, value, "MediaType"); } }
        public string UserName { get { return (_UserName); } set { Set(ref _UserName, value, "UserName"); } }
        public string Auth { get { return (_Auth); } set { Set(ref _Auth, value, "Auth"); } }
        public string PresetName { get { return (_PresetName); } set { Set(ref _PresetName, value, "PresetName"); } }
        public string RemoteMediaLocation { get { return (_RemoteMediaLocation); } set { Set(ref _RemoteMediaLocation, value, "RemoteMediaLocation"); } }
        public bool IsDefault { get { return (_IsDefault); } set { Set(ref _IsDefault, value, "IsDefault"); } }
        public bool IsAuthenticated { get { return (_IsAuthenticated); } set { Set(ref _IsAuthenticated, value, "IsAuthenticated"); } }
        public bool IsAuthorized { get { return (_IsAuthorized); } set { Set(ref _IsAuthorized, value, "IsAuthorized"); } }
        public bool IsAuthorizing { get { return (_IsAuthorizing); } set { Set(ref _IsAuthorizing, value, "IsAuthorizing"); } }
        public bool HasError { get { return (_HasError); } set { Set(ref _HasError, value, "HasError"); } }
        public string ErrorMessage { get { return (_ErrorMessage); } set { Set(ref _ErrorMessage, value, "ErrorMessage"); } }
        public EncodingPreset SelectedEncoding { get { return (_SelectedEncoding); } set { Set(ref _SelectedEncoding, value, "SelectedEncoding"); } }
        public EncodingGroup SelectedEncodingGroup { get { return (_SelectedEncodingGroup); } set { Set(ref _SelectedEncodingGroup, value, "SelectedEncodingGroup"); } }
        public bool CanSetMediaType { get { return (_CanSetMediaType); } set { Set(ref _CanSetMediaType, value, "CanSetMediaType"); } }
        /// <summary>
        /// The site publishes clips only through another (clips) account, chosen as SelectedClipsDependency.
        /// </summary>
        public bool RequiresClipsPreset { get { return (_RequiresClipsPreset); } set { Set(ref _RequiresClipsPreset, value, "RequiresClipsPreset"); } }
        public Guid SelectedClipsDependency { get { return (_SelectedClipsDependency); } set { Set(ref _SelectedClipsDependency, value, "SelectedClipsDependency"); } }
        public bool ClipsMediaTypeSelected { get { return ((MediaType & MediaType.Clips) != 0); } }

        void Set<T>(ref T field, T value, string propertyName) {
            if (!EqualityComparer<T>.Default.Equals(field, value)) {
                field = value;
                NotifyPropertyChanged(propertyName);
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
                SiteName = element.GetValueFromAttribute<string>("site_name"),
                MediaType = element.GetValueFromAttribute<MediaType>("media_type"),
                UserName = element.GetValueFromAttribute<string>("user_name"),
                Auth = Unprotect(element.GetValueFromAttribute<string>("auth")),
                PresetName = element.GetValueFromAttribute<string>("preset_name"),
                RemoteMediaLocation = element.GetValueFromAttribute<string>("remote_location"),
                IsDefault = element.GetValueFromAttribute<bool>("is_default"),
                IsAuthenticated = element.GetValueFromAttribute<bool>("authenticated")
            };

            return (true);
        }

        public XElement Serialize() {
            return new XElement("user",
                new XAttribute("id", ID),
                new XAttribute("site_id", SiteID),
                new XAttribute("site_name", SiteName ?? string.Empty),
                new XAttribute("media_type", MediaType),
                new XAttribute("user_name", UserName ?? string.Empty),
                new XAttribute("auth", Protect(Auth)),
                new XAttribute("preset_name", PresetName ?? string.Empty),
                new XAttribute("remote_location", RemoteMediaLocation ?? string.Empty),
                new XAttribute("is_default", IsDefault),
                new XAttribute("authenticated", IsAuthenticated));
        }

        static string Protect(string value) {
            if (string.IsNullOrEmpty(value)) {
                return (string.Empty);
            }

            return (Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)));
        }

        /// <summary>
        /// A password saved by another user or machine cannot be read back and is left empty.
        /// </summary>
        static string Unprotect(string value) {
            try {
                return (string.IsNullOrEmpty(value) ? value : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser)));
            } catch (Exception) {
                return (string.Empty);
            }
        }
    }
}
