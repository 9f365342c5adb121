/*
 * Runs the sign-in controls for one publishing account that arrives as the DataContext. On load it
 * takes the Account, finds the matching site in SiteManager.Sites by SiteID, and uses the site
 * metadata to choose web sign-in or user-name sign-in. Each PropertyChanged from the account that
 * is not suppressed recomputes whether Auth_btn is enabled, derives IsAuthenticated and normalises
 * ErrorMessage. Writes the handler makes to the account itself are wrapped in
 * SetIgnoreNotifications(true/false), so the events they raise return early instead of
 * re-entering. Replacing the DataContext detaches the old account and attaches the new one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.Linq;
using System.Windows.Input;

using Framework.Publishing;
using Framework.Publishing.Descriptors;

namespace Components.UI.Publishing.Controls
{
    public partial class PluginPanel : System.Windows.Controls.UserControl
    {
        #region Properties

        /// <summary>
        /// Set from the DataContext in OnLoaded or OnDataContextChanged and null while the
        /// DataContext is not an Account; the button handlers read it directly.
        /// </summary>
        public Account Account { get; set; }
        /// <summary>
        /// Backed by a dependency property and chooses which of the two rule sets in
        /// OnAccountPropertyChanged applies.
        /// </summary>
        public bool UseWebAuthentication
        {
            get { return (bool)GetValue(UseWebAuthenticationProperty); }
            set { SetValue(UseWebAuthenticationProperty, value); }
        }

        public bool ShowYouTubeLegal
        {
            get { return (bool)GetValue(ShowYouTubeLegalProperty); }
            set { SetValue(ShowYouTubeLegalProperty, value); }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// While true, OnAccountPropertyChanged returns right after resetting the cursor, so the
        /// panel's own writes to Account do not start another pass; read and written only under
        /// SyncContext.
        /// </summary>
        private bool _IgnoreNotifications;
        /// <summary>
        /// Defaults to false, so the user-name rules apply until a matching site says otherwise.
        /// </summary>
        public static readonly DependencyProperty UseWebAuthenticationProperty = DependencyProperty.Register("UseWebAuthentication", typeof(bool), typeof(PluginPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowYouTubeLegalProperty = DependencyProperty.Register("ShowYouTubeLegal", typeof(bool), typeof(PluginPanel), new PropertyMetadata(false));

        #endregion Fields

        #region  Ctor

        /// <summary>
        /// Lock object shared by SetIgnoreNotifications and GetIgnoreNotifications.
        /// </summary>
        object SyncContext = new object();
        public PluginPanel()
        {
            // In the designer no Loaded handler is attached, so no account lookup or button wiring
            // happens there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
            }

            InitializeComponent();
        }

        #endregion Ctor



        #region Methods

        /// <summary>
        /// Puts the panel into a waiting state (wait cursor, Auth_btn disabled, sign-out button
        /// hidden, previous error cleared) and then asks the account's site to authenticate; if no
        /// site matches SiteID the waiting state is set but no attempt is made.
        /// </summary>
        private void Authenticate()
        {
            var site = Framework.Publishing.SiteManager.Sites.Where(aSite => aSite.Identifier == Account.SiteID).FirstOrDefault();

            this.Cursor = Cursors.Wait;
            Auth_btn.IsEnabled = false;
            Auth_btn.Visibility = Visibility.Visible;
            UnAuth_btn.Visibility = Visibility.Collapsed;
            Account.HasError = false;
            Account.ErrorMessage = string.Empty;

            if (site != null)
                site.TryAuthenticate(Account);
        }

        /// <summary>
        /// Clears IsAuthorized and IsAuthenticated with notifications suppressed, so the handler
        /// does not recompute state from half-reset values; each flag is written only when
        /// currently true.
        /// </summary>
        private void ResetAuthentication()
        {
            if (Account != null)
            {
                SetIgnoreNotifications(true);
                if (Account.IsAuthorized)
                    Account.IsAuthorized = false;

                if (Account.IsAuthenticated)
                    Account.IsAuthenticated = false;

                SetIgnoreNotifications(false);
            }
        }

        private void SetIgnoreNotifications(bool value)
        {
            lock (this.SyncContext)
            {
                this._IgnoreNotifications = value;
            }
        }

        private bool GetIgnoreNotifications()
        {
            bool val = false;

            lock (this.SyncContext)
            {
                val = this._IgnoreNotifications;
            }

            return val;
        }

        #endregion Methods



        #region EventHandlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once because WPF can raise Loaded again when the control re-enters
            // the visual tree, which would otherwise attach the handlers twice.
            this.Loaded -= OnLoaded;

            // A DataContext that is not an Account leaves Account null, but the button and
            // DataContextChanged handlers are still wired below.
            if (this.DataContext != null && this.DataContext is Account)
            {
                this.Account = this.DataContext as Account;
                this.Account.PropertyChanged += OnAccountPropertyChanged;
                // Initial user-name rule: enabled only when not authorizing, not authenticated,
                // and both UserName and Auth are filled; UserName "a" with an empty Auth gives
                // false.
                this.Auth_btn.IsEnabled = !this.Account.IsAuthorizing && !this.Account.IsAuthenticated && !string.IsNullOrEmpty(this.Account.UserName) && !string.IsNullOrEmpty(this.Account.Auth);

                var site = Framework.Publishing.SiteManager.Sites.Where(aSite => aSite.Identifier == Account.SiteID).FirstOrDefault();

                if (site != null)
                {
                    UseWebAuthentication = site.Metadata.UseWebAuthentication;
                    // For a web sign-in site this overwrites the result computed from UserName and
                    // Auth above, so only the web sign-in rule decides.
                    if (UseWebAuthentication)
                        Auth_btn.IsEnabled = UseWebAuthentication && !string.IsNullOrEmpty(PresetName_tb.Text) && !Account.IsAuthenticated;

                    // When the site identifier equals this fixed GUID, ShowYouTubeLegal is set;
                    // nothing in this class clears it again.
                    if (site.Identifier == (Guid.Parse("11A70960-2F19-48AD-88DE-4ECF8E502769")))
                        this.ShowYouTubeLegal = true;
                }
            }

            // Click handlers are attached only after load, so the buttons do nothing before the
            // first Loaded.
            Auth_btn.Click += OnAuthenticateButtonClicked;
            UnAuth_btn.Click += OnUnAuthenticateButtonClicked;
            this.DataContextChanged += OnDataContextChanged;
        }

        private void OnAuthenticateButtonClicked(object sender, RoutedEventArgs e)
        {
            Authenticate();
        }

        /// <summary>
        /// The helper forgets the account's stored sign-in token off the UI thread; the account
        /// then reads as signed out.
        /// </summary>
        private void OnUnAuthenticateButtonClicked(object sender, RoutedEventArgs e)
        {
            // Values are copied to locals before the task starts, so the background call reads
            // neither Account nor a dependency property off the UI thread; the account is reset
            // straight away without waiting for the task.
            string username = Account.UserName;
            bool showBrowser = UseWebAuthentication;

            System.Threading.Tasks.Task.Run(() => new Plugin().DeleteToken(PublishingServices.PluginLocation, username, showBrowser));
            ResetAuthentication();
        }

        private void OnYouTubeTOSClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the link with the shell's default handler.
            System.Diagnostics.Process.Start("https://www.youtube.com/t/terms");
        }

        private void OnGooglePrivacyClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://policies.google.com/privacy");
        }

        private void OnYouTubeRevokePermission(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://security.google.com/settings/security/permissions");
        }

        /// <summary>
        /// Detaches from the old account first, asking it to drop its own notification handlers,
        /// then attaches to the new one; the enable rule here checks only IsAuthenticated, UserName
        /// and Auth, and ShowYouTubeLegal is not re-evaluated.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Account != null)
            {
                this.Account.PropertyChanged -= OnAccountPropertyChanged;
                this.Account.RemoveHandlers = true;
                this.Account.RemoveNotificationHandlers();
                this.Account = null;
            }

            if (e.NewValue != null && e.NewValue is Account)
            {
                this.Account = e.NewValue as Account;
                this.Account.PropertyChanged += OnAccountPropertyChanged;
                this.Auth_btn.IsEnabled = !this.Account.IsAuthenticated && !string.IsNullOrEmpty(this.Account.UserName) && !string.IsNullOrEmpty(this.Account.Auth);

                var site = Framework.Publishing.SiteManager.Sites.Where(aSite => aSite.Identifier == Account.SiteID).FirstOrDefault();
                if (site != null)
                    UseWebAuthentication = site.Metadata.UseWebAuthentication;
            }
        }

        private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reset first so that any change, even a suppressed one, ends the wait cursor set by
            // Authenticate.
            this.Cursor = Cursors.Arrow;

            if (this.GetIgnoreNotifications())
                return;

            if (!UseWebAuthentication)
            {
                // enableAuth is false only when a clips preset is required, the clips media type
                // is selected and no clips dependency is chosen; true, true and Guid.Empty give
                // false.
                var enableAuth = !this.Account.RequiresClipsPreset || !this.Account.ClipsMediaTypeSelected || (this.Account.SelectedClipsDependency != Guid.Empty);

                this.Auth_btn.IsEnabled =
                                        !this.Account.IsAuthorizing &&
                                        !this.Account.IsAuthenticated &&
                                        !string.IsNullOrEmpty(this.Account.UserName) &&
                                        !string.IsNullOrEmpty(this.Account.Auth) && enableAuth;

                // While authorization is running nothing else is derived; the button has already
                // been disabled by IsAuthorizing above.
                if (e.PropertyName == "IsAuthorizing" && this.Account.IsAuthorizing)
                    return;

                // Changing credentials voids an earlier sign-in; the reset is suppressed, so the
                // next step sees IsAuthorized false and derives IsAuthenticated false.
                if (e.PropertyName == "UserName" || e.PropertyName == "Auth")
                {
                    this.ResetAuthentication();
                }

                // IsAuthenticated is derived here from IsAuthorized, a non-empty PresetName and
                // enableAuth; this write is not suppressed, so any event it raises runs this
                // handler again.
                this.Account.IsAuthenticated = this.Account.IsAuthorized && !string.IsNullOrEmpty(this.Account.PresetName) && enableAuth;

                if (this.Account.IsAuthorized && !string.IsNullOrEmpty(this.Account.PresetName))
                {
                    SetIgnoreNotifications(true);
                    // Success is reported through HasError and ErrorMessage, suppressed so the
                    // writes do not loop back here.
                    this.Account.HasError = true;
                    this.Account.ErrorMessage = "Authentication Succeeded";
                    SetIgnoreNotifications(false);
                }

                // Appends a period to any message lacking one: "Authentication Succeeded" becomes
                // "Authentication Succeeded.", and a message already ending in "." is left alone,
                // so repeated passes add nothing more.
                if (!string.IsNullOrEmpty(this.Account.ErrorMessage) && !this.Account.ErrorMessage.EndsWith("."))
                {
                    SetIgnoreNotifications(true);
                    this.Account.ErrorMessage = this.Account.ErrorMessage + ".";
                    SetIgnoreNotifications(false);
                }
            }
            else
            {
                var enableAuth = !this.Account.RequiresClipsPreset || !this.Account.ClipsMediaTypeSelected || (this.Account.SelectedClipsDependency != Guid.Empty);

                // For web sign-in the button depends on the preset name text box rather than on
                // UserName or Auth.
                this.Auth_btn.IsEnabled =
                                        !this.Account.IsAuthorizing &&
                                        !this.Account.IsAuthenticated &&
                                        !string.IsNullOrEmpty(this.PresetName_tb.Text) && enableAuth;

                // State is derived only when IsAuthorizing turns false, meaning an attempt has
                // finished; any other property change just refreshes the button.
                if (e.PropertyName == "IsAuthorizing")
                {
                    if (this.Account.IsAuthorizing)
                        return;

                    this.Cursor = Cursors.Arrow;
                    this.Account.IsAuthenticated = this.Account.IsAuthorized && !string.IsNullOrEmpty(this.Account.PresetName) && enableAuth;
                    if (this.Account.IsAuthorized && !string.IsNullOrEmpty(this.Account.PresetName))
                    {
                        SetIgnoreNotifications(true);
                        this.Account.HasError = true;
                        this.Account.ErrorMessage = "Authentication Succeeded";
                        SetIgnoreNotifications(false);
                    }

                    if (!string.IsNullOrEmpty(this.Account.ErrorMessage) && !this.Account.ErrorMessage.EndsWith("."))
                    {
                        SetIgnoreNotifications(true);
                        this.Account.ErrorMessage = this.Account.ErrorMessage + ".";
                        SetIgnoreNotifications(false);
                    }
                }
            }
            this.Cursor = Cursors.Arrow;
        }

        #endregion EventHandlers
    }
}
