/*
 * Keeps a process-wide list of publishing accounts, loads it from an accounts XML element, writes
 * it back, and picks out the accounts usable for clips or for stills. Load empties the list and
 * then adds each user element that Account.TryLoad accepts, copying the site name from SiteManager
 * when the account's site is known. Serialize writes the list back as an Accounts element, which
 * Load accepts because it compares the name in any letter case. The two filters match an account's
 * media type and then require its SiteID to appear among the sites SiteManager reports for that
 * media. A separate GUID list tracks registered identifiers so new ones don't repeat them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Framework.Publishing.Descriptors;

namespace Framework.Publishing {
    public sealed class AccountManager : BaseNotifier {
        #region Members
        /// <summary>
        /// Lock for _Accounts, taken while clearing, loading, serializing and reading the Accounts
        /// property.
        /// </summary>
        static object SyncObject = new object();
        /// <summary>
        /// Filled by TryAddID and emptied by RemoveUID; GenerateUniqueID avoids these values but
        /// does not add its result, so a new ID is only avoided later once registered with
        /// TryAddID.
        /// </summary>
        static List<Guid> UniqueIdentifiers = new List<Guid>();
        static ObservableCollection<Account> _Accounts = new ObservableCollection<Account>();

        public static event EventHandler AccountsPropertyChanged;
        #endregion Members

        #region Properties
        /// <summary>
        /// Returns the live collection, not a copy; the lock covers only reading the reference, so
        /// a caller's enumeration runs outside it.
        /// </summary>
        public static ObservableCollection<Account> Accounts {
            get {
                ObservableCollection<Account> retval = null;

                lock (SyncObject) {
                    retval = _Accounts;
                }

                return (retval);
            }
        }
        #endregion Properties

        #region Methods
        public static void Clear() {
            lock (SyncObject) {
                _Accounts.Clear();
            }
        }

        /// <summary>
        /// Returns null when no account has the ID; with repeated IDs the first in list order wins.
        /// </summary>
        public static Account Find(Guid id) {
            return Accounts.Where(item => id == item.ID).FirstOrDefault();
        }

        public static Guid GenerateUniqueID() {
            Guid result = Guid.NewGuid();

            while (UniqueIdentifiers.Contains(result))
                result = Guid.NewGuid();

            return result;
        }

        public static void RemoveUID(Guid value) {
            UniqueIdentifiers.Remove(value);
        }

        /// <summary>
        /// Adds the value only if it is not yet listed, so a second call leaves one entry; the ref
        /// parameter is never reassigned.
        /// </summary>
        public static void TryAddID(ref Guid value) {
            if (!UniqueIdentifiers.Contains(value)) {
                UniqueIdentifiers.Add(value);
            }
        }

        /// <summary>
        /// Null input or an element not named accounts in any letter case leaves the list as it
        /// was; otherwise the list is emptied first, so a valid element without user children
        /// leaves it empty, and elements TryLoad rejects are skipped.
        /// </summary>
        public static void Load(XElement element) {
            if (element == null || element.Name.LocalName.ToLower() != "accounts")
                return;

            Clear();

            IEnumerable<XElement> elements = element.Elements("user");

            if (elements != null && elements.Count() > 0) {
                foreach (XElement elem in elements) {
                    Account account = null;

                    if (Account.TryLoad(elem, out account)) {
                        lock (SyncObject) {
                            // SiteName is set only when the site is found; for an unknown SiteID
                            // it stays as loaded.
                            Site site = SiteManager.Find(account.SiteID);

                            if (site != null) {
                                account.SiteName = site.Name;
                            }

                            _Accounts.Add(account);
                        }
                    }
                }
            }
        }

        public static XElement Serialize() {
            XElement result = new XElement("Accounts");

            lock (SyncObject) {
                foreach (Account account in _Accounts) {
                    result.Add(account.Serialize());
                }
            }

            return (result);
        }

        /// <summary>
        /// Raised with a null sender because the event is static; nothing shown here calls it.
        /// </summary>
        public static void TriggerAccountsPropertyChanged() {
            if (AccountsPropertyChanged != null) {
                AccountsPropertyChanged(null, EventArgs.Empty);
            }
        }

        public static string Serialize(SaveOptions options) {
            return (Serialize().ToString(options));
        }

        /// <summary>
        /// Copies Accounts before filtering, then keeps accounts whose media type is Both or Clips
        /// and whose SiteID equals a clip site's Identifier; the Contains check drops repeated
        /// references, so each account appears once, in list order. A Stills account on a clip site
        /// is left out.
        /// </summary>
        public static List<Account> GetClipAccounts() {
            List<Site> clipSites = SiteManager.GetClipSites();
            List<Account> userAccounts = new List<Account>(AccountManager.Accounts);
            List<Account> StillAccounts = new List<Account>();

            foreach (Account account in userAccounts) {
                if (account.MediaType == MediaType.Both || account.MediaType == MediaType.Clips) {
                    Site site = clipSites.Where(siteQuery => siteQuery.Identifier == account.SiteID).FirstOrDefault();

                    if (site != null) {
                        if (!StillAccounts.Contains(account))
                            StillAccounts.Add(account);
                    }
                }
            }

            return (StillAccounts);
        }

        /// <summary>
        /// Same filter as GetClipAccounts with stills sites and the Both or Stills types; a Both
        /// account whose site is listed for both media appears in both results.
        /// </summary>
        public static List<Account> GetStillAccounts() {
            List<Site> stillSites = SiteManager.GetStillsSites();
            List<Account> userAccounts = new List<Account>(AccountManager.Accounts);
            List<Account> StillAccounts = new List<Account>();

            foreach (Account account in userAccounts) {
                if (account.MediaType == MediaType.Both || account.MediaType == MediaType.Stills) {
                    Site site = stillSites.Where(siteQuery => siteQuery.Identifier == account.SiteID).FirstOrDefault();

                    if (site != null) {
                        if (!StillAccounts.Contains(account))
                            StillAccounts.Add(account);
                    }
                }
            }

            return (StillAccounts);
        }
        #endregion Methods
    }
}
