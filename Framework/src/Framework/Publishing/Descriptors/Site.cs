using System;
using System.Net;
using System.Threading.Tasks;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A destination accounts publish to: the media it takes, whether the file is exported to it
    /// (FTP, e-mail, folder) and how its accounts sign in.
    /// </summary>
    public sealed class Site {
        readonly object SyncObject = new object();
        WebRequest _AuthRequest;

        public Site(Guid identifier, string name, bool isFTPPlugin) {
            Identifier = identifier;
            Name = name;
            IsFTPPlugin = isFTPPlugin;
            IsExportPlugin = true;
            Formats = new SiteFormats { ClipsSupported = true, StillsSupported = true };
            Metadata = new SiteMetadata();
        }

        public Guid Identifier { get; private set; }
        public string Name { get; private set; }
        public bool IsExportPlugin { get; private set; }
        public bool IsFTPPlugin { get; private set; }
        public SiteFormats Formats { get; private set; }
        public SiteMetadata Metadata { get; private set; }

        /// <summary>
        /// Signs the account in on a worker thread: IsAuthorizing while it runs, then IsAuthorized,
        /// or HasError with the reason. An FTP account signs in by listing its remote folder.
        /// </summary>
        public void TryAuthenticate(Account account) {
            account.IsAuthorizing = true;

            Task.Run(() => {
                try {
                    if (!IsFTPPlugin) {
                        throw new NotSupportedException(Name + " has no sign-in.");
                    }

                    WebRequest request = WebRequest.Create(account.RemoteMediaLocation);
                    request.Method = WebRequestMethods.Ftp.ListDirectory;
                    request.Credentials = new NetworkCredential(account.UserName, account.Auth);

                    lock (SyncObject) {
                        _AuthRequest = request;
                    }

                    using (request.GetResponse()) {
                    }

                    account.IsAuthorized = true;
                } catch (Exception e) {
                    account.ErrorMessage = e.Message;
                    account.HasError = true;
                } finally {
                    lock (SyncObject) {
                        _AuthRequest = null;
                    }

                    account.IsAuthorizing = false;
                }
            });
        }

        /// <summary>
        /// Abandons a sign-in still running; it ends with an error.
        /// </summary>
        public void TerminateAuthPlugin() {
            lock (SyncObject) {
                if (_AuthRequest != null) {
                    _AuthRequest.Abort();
                }
            }
        }
    }

    public sealed class SiteFormats {
        public bool ClipsSupported { get; set; }
        public bool StillsSupported { get; set; }
    }

    /// <summary>
    /// UseWebAuthentication: accounts sign in through the site's web page rather than with a
    /// user name and password.
    /// </summary>
    public sealed class SiteMetadata {
        public bool UseWebAuthentication { get; set; }
    }
}
