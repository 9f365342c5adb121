/*
 * A WPF panel that edits the SMTP settings of an Account taken from its DataContext and lets the
 * user test them. When the panel loads or the context changes, it fills the text boxes and check
 * boxes from the account's RemoteMediaLocation, decoded by SMTPData.FromExportLocation, or from
 * defaults. It then subscribes to the account's PropertyChanged and enables the test button only
 * when the required fields are filled. Testing builds an SMTPData from the fields, awaits
 * NetworkSocketManager.TestSMTP_Async and writes the result and the encoded settings back to the
 * account. The panel's own writes to the account are bracketed by a flag so that its change
 * handler skips them.
 */
using Components.UI.Controls;
using Components.UI.Publishing.Data;
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using Framework.UI.Localization;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Components.UI.Publishing.Controls
{
    public partial class SMTPPanel : UserControl, IComponentConnector
    {
        /// <summary>
        /// While true, OnAccountPropertyChanged returns at once. Each write the panel makes to
        /// Account sets this before and clears it after, so those writes neither reset
        /// authentication nor recompute the button.
        /// </summary>
        private bool _IgnoreNotifications = false;
        /// <summary>
        /// Lock object guarding every read and write of _IgnoreNotifications.
        /// </summary>
        private object SyncContext = new object();

        /// <summary>
        /// The bound account, set in OnLoaded or OnDataContextChanged; it stays null while the
        /// context is not an Account.
        /// </summary>
        public Account Account { get; set; }

        public SMTPPanel()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Defaults are written here, before Loaded, so the validity checks in OnLoaded see a
        /// filled host, port, sender and recipient even for an account with no saved location. In
        /// design mode nothing is filled and no Loaded handler is attached.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Host_tb.Text = LocalizedString.GetStringResource("SmtpPeriodSomewherePeriodCom");
                this.Port_tb.Text = LocalizedString.GetStringResource("Num25");
                this.Sender_tb.Text = "noreply@mailer.example";
                this.Recipient_tb.Text = "recipient@somewhere.com";

                this.Loaded += this.OnLoaded;
            }
            base.OnInitialized(e);
        }

        /// <summary>
        /// Overwrites every field from decoded settings; the port is shown as its integer text and
        /// both check boxes take the stored booleans.
        /// </summary>
        private void ShowSMTPData(SMTPData shareData)
        {
            this.Host_tb.Text = shareData.Host;
            this.Port_tb.Text = shareData.Port.ToString();
            this.Sender_tb.Text = shareData.Sender;
            this.Recipient_tb.Text = shareData.Recipient;
            this.UseAuthentication_cb.IsChecked = shareData.UseAuthentication;
            this.EnableSSL_cb.IsChecked = shareData.EnableSSL;
            this.Username_tb.Text = shareData.Username;
            this.Password_tb.Text = shareData.Password;
        }

        /// <summary>
        /// Unsubscribes itself first, so a later Loaded event does not attach the handlers below a
        /// second time.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.OnLoaded;

            if (this.DataContext != null && this.DataContext is Account)
            {
                this.Account = DataContext as Account;
                this.Account.PropertyChanged += this.OnAccountPropertyChanged;

                // A saved location replaces the defaults, and IsAuthenticated is cleared, so the
                // button treats saved settings as untested.
                if (!string.IsNullOrEmpty(this.Account.RemoteMediaLocation))
                {
                    this.ShowSMTPData(SMTPData.FromExportLocation(this.Account.RemoteMediaLocation));
                    this.Account.IsAuthenticated = false;
                }

                bool configValid = !string.IsNullOrEmpty(this.Host_tb.Text) && !string.IsNullOrEmpty(this.Port_tb.Text);
                bool SenderRecipientIsValid = !string.IsNullOrEmpty(this.Sender_tb.Text) && !string.IsNullOrEmpty(this.Recipient_tb.Text);
                // Credentials only count when authentication is checked: unchecked gives true even
                // with an empty username, while checked with an empty password gives false and the
                // button stays disabled.
                bool credentialsAreValid = (this.UseAuthentication_cb.IsChecked == true) ? !string.IsNullOrEmpty(this.Username_tb.Text) && !string.IsNullOrEmpty(this.Password_tb.Text) : true;

                this.Authorization_btn.IsEnabled = !this.Account.IsAuthenticated && configValid && SenderRecipientIsValid && credentialsAreValid;

                Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "./Zennonia/Publishing"));
            }
            // These handlers are attached after the initial fill, so the IsChecked assignments in
            // ShowSMTPData during load do not run the check box handlers.
            this.Authorization_btn.Click += this.OnAuthenticateButtonClicked;
            this.DataContextChanged += OnDataContextChanged;

            this.UseAuthentication_cb.Checked += this.OnUseAuthenticationChanged;
            this.UseAuthentication_cb.Unchecked += this.OnUseAuthenticationChanged;
            this.EnableSSL_cb.Checked += this.OnEnableTLSChanged;
            this.EnableSSL_cb.Unchecked += this.OnEnableTLSChanged;


            // Comparing with true treats an indeterminate (null) check box as unchecked, which
            // disables the credential fields.
            this.Username_lbl.IsEnabled = this.Username_tb.IsEnabled = this.UseAuthentication_cb.IsChecked == true;
            this.Password_lbl.IsEnabled = this.Password_tb.IsEnabled = this.UseAuthentication_cb.IsChecked == true;
            this.Publish_cb.SelectedIndex = 2;
        }

        /// <summary>
        /// Credential fields follow the check box. For an account that is already authenticated,
        /// the current fields are re-encoded into RemoteMediaLocation with notifications ignored.
        /// Without that flag, the handler would see RemoteMediaLocation change and reset
        /// authentication. Unauthenticated accounts are not written until tested.
        /// </summary>
        private void OnUseAuthenticationChanged(object sender, RoutedEventArgs e)
        {
            this.Username_lbl.IsEnabled = this.Username_tb.IsEnabled = this.UseAuthentication_cb.IsChecked == true;
            this.Password_lbl.IsEnabled = this.Password_tb.IsEnabled = this.UseAuthentication_cb.IsChecked == true;

            if (this.Account != null && this.Account.IsAuthenticated)
            {
                int port = 0;
                SMTPData shareData = new SMTPData()
                {
                    Host = this.Host_tb.Text,
                    Sender = this.Sender_tb.Text,
                    Recipient = this.Recipient_tb.Text,
                    UseAuthentication = this.UseAuthentication_cb.IsChecked == true,
                    EnableSSL = this.EnableSSL_cb.IsChecked == true,
                    Username = this.Username_tb.Text,
                    Password = this.Password_tb.Text
                };

                // Port is assigned only when the text parses; for text such as "abc" the SMTPData
                // keeps its own default port.
                if (Int32.TryParse(this.Port_tb.Text, out port))
                {
                    shareData.Port = port;
                }

                this.SetIgnoreNotifications(true);
                this.Account.RemoteMediaLocation = shareData.GetExportLocation();
                this.SetIgnoreNotifications(false);
            }
        }

        /// <summary>
        /// Same write-back as OnUseAuthenticationChanged, triggered by the SSL check box, without
        /// changing which fields are enabled.
        /// </summary>
        private void OnEnableTLSChanged(object sender, RoutedEventArgs e)
        {
            if (this.Account != null && this.Account.IsAuthenticated)
            {
                int port = 0;
                SMTPData shareData = new SMTPData()
                {
                    Host = this.Host_tb.Text,
                    Sender = this.Sender_tb.Text,
                    Recipient = this.Recipient_tb.Text,
                    UseAuthentication = this.UseAuthentication_cb.IsChecked == true,
                    EnableSSL = this.EnableSSL_cb.IsChecked == true,
                    Username = this.Username_tb.Text,
                    Password = this.Password_tb.Text
                };

                if (Int32.TryParse(this.Port_tb.Text, out port))
                {
                    shareData.Port = port;
                }

                this.SetIgnoreNotifications(true);
                this.Account.RemoteMediaLocation = shareData.GetExportLocation();
                this.SetIgnoreNotifications(false);
            }
        }

        private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.GetIgnoreNotifications())
            {
                return;
            }

            // While a test is running (IsAuthorizing true), the handler returns before the cursor
            // is reset, so the wait cursor stays.
            if (e.PropertyName == "IsAuthorizing" && this.Account.IsAuthorizing)
            {
                return;
            }

            this.Cursor = Cursors.Arrow;

            // External changes to the username, Auth or location clear authentication.
            // ResetAuthentication sets the ignore flag itself, so its writes do not re-enter this
            // handler.
            if (e.PropertyName == "UserName" || e.PropertyName == "Auth" || e.PropertyName == "RemoteMediaLocation")
            {
                this.ResetAuthentication();
            }

            bool configValid = !string.IsNullOrEmpty(this.Host_tb.Text) && !string.IsNullOrEmpty(this.Port_tb.Text);
            bool SenderRecipientIsValid = !string.IsNullOrEmpty(this.Sender_tb.Text) && !string.IsNullOrEmpty(this.Recipient_tb.Text);
            // Unlike the load and context-switch checks, this credential check reads
            // Account.UserName and Account.Auth instead of the text boxes.
            bool credentialsAreValid = (this.UseAuthentication_cb.IsChecked == true) ? !string.IsNullOrEmpty(this.Account.UserName) && !string.IsNullOrEmpty(this.Account.Auth) : true;

            this.Authorization_btn.IsEnabled = !this.Account.IsAuthenticated && configValid && SenderRecipientIsValid && credentialsAreValid;

            // After a successful test, a status text is written through HasError and ErrorMessage
            // with notifications ignored. When authentication is checked, the text adds that the
            // credentials were not verified.
            if (this.Account.IsAuthenticated)
            {
                this.SetIgnoreNotifications(true);
                this.Account.HasError = true;
                this.Account.ErrorMessage = this.Account.IsAuthenticated ? "SMTP communications successful." + (this.UseAuthentication_cb.IsChecked == true ? 
                    " *Unable to verify Authentication Credentials" : "") : "Unable to connect using smtp validation";
                this.SetIgnoreNotifications(false);
            }
        }

        /// <summary>
        /// Writes the flag under the same lock that GetIgnoreNotifications reads it with.
        /// </summary>
        private void SetIgnoreNotifications(bool value)
        {
            lock (this.SyncContext)
            {
                this._IgnoreNotifications = value;
            }
        }

        /// <summary>
        /// Clears the previous error, shows the wait cursor and disables the button before awaiting
        /// the test. This method does not re-enable the button itself.
        /// </summary>
        private async void Authenticate()
        {
            if (this.Account == null)
            {
                return;
            }

            this.Account.HasError = false;
            this.Account.ErrorMessage = string.Empty;
            this.Cursor = Cursors.Wait;
            this.Authorization_btn.IsEnabled = false;
            int port = 0;
            SMTPData smtpData = new SMTPData()
            {
                Host = this.Host_tb.Text,
                Sender = this.Sender_tb.Text,
                Recipient = this.Recipient_tb.Text,
                UseAuthentication = this.UseAuthentication_cb.IsChecked == true,
                EnableSSL = this.EnableSSL_cb.IsChecked == true,
                Username = this.Username_tb.Text,
                Password = this.Password_tb.Text
            };

            if (Int32.TryParse(this.Port_tb.Text, out port))
            {
                smtpData.Port = port;
            }

            // IsAuthenticated is set before the ignore flag is raised. If Account raises
            // PropertyChanged for it, the handler runs normally: it restores the cursor and
            // recomputes the button.
            this.Account.IsAuthenticated = await NetworkSocketManager.TestSMTP_Async(smtpData);
            this.SetIgnoreNotifications(true);
            if (!this.Account.IsAuthenticated)
            {
                this.Account.HasError = true;
                this.Account.ErrorMessage = "Unable to authenticate communications";
            }
            // The tested settings are stored whether or not the test succeeded. The flag keeps
            // this write from resetting the authentication just set.
            this.Account.RemoteMediaLocation = smtpData.GetExportLocation();
            this.SetIgnoreNotifications(false);
            this.Cursor = Cursors.Arrow;
        }



        /// <summary>
        /// Reads the flag under the lock and returns a copy.
        /// </summary>
        private bool GetIgnoreNotifications()
        {
            bool value = false;
            lock (this.SyncContext)
            {
                value = this._IgnoreNotifications;
            }
            return value;
        }

        /// <summary>
        /// Clears the authorized, authenticated and error state with notifications ignored, so
        /// OnAccountPropertyChanged does not react to these four writes.
        /// </summary>
        private void ResetAuthentication()
        {
            if (this.Account != null)
            {
                this.SetIgnoreNotifications(true);
                this.Account.IsAuthorized = false;
                this.Account.IsAuthenticated = false;
                this.Account.HasError = false;
                this.Account.ErrorMessage = string.Empty;
                this.SetIgnoreNotifications(false);
            }
        }

        /// <summary>
        /// Authenticate is async void, so this call returns at the first await and the test
        /// finishes later.
        /// </summary>
        private void OnAuthenticateButtonClicked(object sender, RoutedEventArgs e)
        {
            Authenticate();
        }

        /// <summary>
        /// Detaches from the previous account before anything else: it unsubscribes, sets
        /// RemoveHandlers, calls RemoveNotificationHandlers and clears Account.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Account != null)
            {
                this.Account.PropertyChanged -= this.OnAccountPropertyChanged;
                this.Account.RemoveHandlers = true;
                this.Account.RemoveNotificationHandlers();
                this.Account = null;
            }

            // A context that is not an Account leaves Account null and the fields and button as
            // they were.
            if (e.NewValue != null && e.NewValue is Account)
            {
                Account newAccount = e.NewValue as Account;
                if (!string.IsNullOrEmpty(newAccount.RemoteMediaLocation))
                {
                    this.ShowSMTPData(SMTPData.FromExportLocation(newAccount.RemoteMediaLocation));
                }
                else
                {
                    // An account with no saved location starts from the same defaults as a new panel.
                    this.Host_tb.Text = LocalizedString.GetStringResource("SmtpPeriodSomewherePeriodCom");
                    this.Port_tb.Text = LocalizedString.GetStringResource("Num25");
                    this.Sender_tb.Text = "noreply@mailer.example";
                    this.Recipient_tb.Text = "recipient@somewhere.com";
                    this.UseAuthentication_cb.IsChecked = false;
                    this.EnableSSL_cb.IsChecked = false;
                    this.Username_tb.Text = string.Empty;
                    this.Password_tb.Text = string.Empty;
                }

                // Account is assigned only after the fields are filled. Check box handlers fired
                // by that fill therefore find Account null and write nothing back.
                this.Account = newAccount;
                this.Account.PropertyChanged += this.OnAccountPropertyChanged;
                // On a context switch the button uses the same checks as when the panel loads.
                bool configValid = !string.IsNullOrEmpty(this.Host_tb.Text) && !string.IsNullOrEmpty(this.Port_tb.Text);
                bool SenderRecipientIsValid = !string.IsNullOrEmpty(this.Sender_tb.Text) && !string.IsNullOrEmpty(this.Recipient_tb.Text);
                bool credentialsAreValid = (this.UseAuthentication_cb.IsChecked == true) ? !string.IsNullOrEmpty(this.Username_tb.Text) && !string.IsNullOrEmpty(this.Password_tb.Text) : true;
                this.Authorization_btn.IsEnabled = !this.Account.IsAuthenticated && configValid && SenderRecipientIsValid && credentialsAreValid;
            }
        }
    }
}
