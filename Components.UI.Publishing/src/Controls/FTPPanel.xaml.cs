using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Framework.Publishing;
using Framework.Publishing.Descriptors;

namespace Components.UI.Publishing.Controls
{
    /// <summary>
    /// A control for Editing account properties for when a user is
    /// Adding or Editing an Account.
    /// </summary>
    public partial class FTPPanel : UserControl
	{
		/// <summary>
		/// Set while this panel writes to the Account itself, so OnAccountPropertyChanged skips
		/// those changes.
		/// </summary>
		private bool _IgnoreNotifications;

		public FTPPanel()
		{
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				//Make sure that there is not a bound account yet.
				Loaded += OnLoaded;
			}

			InitializeComponent();
		}

		public Account Account { get; set; }

		private object SyncContext = new object();

		/// <summary>
		/// Authenticates the account with the account site. This is an asynchronous
		/// action, and will probably finish AFTER the account dialog closes. Subscribe
		/// to the Site's AfterAuthentication to be notified when authentication is successful.
		/// </summary>
		private void Authenticate()
		{
			// FirstOrDefault gives null when no site matches the SiteID. The cursor and button
			// still change below, but no authentication starts.
			var site = Account == null ? null : SiteManager.Sites.Where(aSite => aSite.Identifier == Account.SiteID).FirstOrDefault();
			if (Account != null)
			{
				Account.HasError = false;
				Account.ErrorMessage = string.Empty;
			}

			// The wait cursor and the disabled button stay until an Account property change
			// reaches OnAccountPropertyChanged, which restores the arrow cursor.
			Cursor = System.Windows.Input.Cursors.Wait;
			Authorization_btn.IsEnabled = false;

			if (site != null)
			{
				site.TryAuthenticate(Account);
			}
		}

		/// <summary>
		/// Closes any ongoing authentication and authorization.
		/// </summary>
		private void ResetAuthentication()
		{
			if (Account != null)
			{
				// Notifications are suppressed so that clearing these four flags does not rerun
				// the handler's state checks partway through the reset.
				SetIgnoreNotifications(value: true);

				Account.IsAuthorized = false;
				Account.IsAuthenticated = false;
				Account.HasError = false;
				Account.ErrorMessage = string.Empty;

				SetIgnoreNotifications(value: false);
			}
		}

		private void SetIgnoreNotifications(bool value)
		{
			lock (SyncContext)
			{
				_IgnoreNotifications = value;
			}
		}

		private bool GetIgnoreNotifications()
		{
			var value = false;

			lock (SyncContext)
			{
				value = _IgnoreNotifications;
			}

			return value;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Loaded -= OnLoaded;

			//If this is a newly created account, then we do not
			//have a bound account yet but will so we set the
			//DataContextChanged event notification.
			if (DataContext != null && DataContext is Account)
			{
				Account = DataContext as Account;
				Account.PropertyChanged += OnAccountPropertyChanged;
				// The button is enabled only when the account is not yet authenticated and both
				// UserName and Auth are filled in.
				Authorization_btn.IsEnabled = !Account.IsAuthenticated
						 && !string.IsNullOrEmpty(Account.UserName)
						 && !string.IsNullOrEmpty(Account.Auth);
			}

			Authorization_btn.Click += OnAuthenticateButtonClicked;
			//Watch for when the DataContext changes to an Account.
			DataContextChanged += OnDataContextChanged;
		}

		private void OnAuthenticateButtonClicked(object sender, RoutedEventArgs e)
		{
			Authenticate();
		}

		/// <summary>
		/// Watches for when the DataContext changes to an Account.
		/// Once that happens, we need to hook up the Account's PropertyChanged
		/// events so that we can know when to authenticate, and update properly.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			//Before we change the Account, we must unsubscribe from the Account property changed event.
			//Otherwise we will memory leak when the Account is not disposed of.
			if (Account != null)
			{
				Account.PropertyChanged -= OnAccountPropertyChanged;
				Account.RemoveHandlers = true;
				Account.RemoveNotificationHandlers();
				Account = null;
			}

			//Change Account.
			if (e.NewValue != null
				&& e.NewValue is Account)
			{
				Account = e.NewValue as Account;
				Account.PropertyChanged += OnAccountPropertyChanged;
				Authorization_btn.IsEnabled = !Account.IsAuthenticated
						 && !string.IsNullOrEmpty(Account.UserName)
						 && !string.IsNullOrEmpty(Account.Auth);
			}
		}

		/// <summary>
		/// Watches for when an account changes so we can determine if we should
		/// authenticate, and update goi appropriately.
		/// </summary>
		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//If we are ignoring notifications, it means that we are doing certain actions
			//and we want to prevent ourselves from running authentication code.
			if (GetIgnoreNotifications())
			{
				return;
			}


			//If we are not ignoring notifications, but this is some code that the library
			//was looking for notifications for, we should also not run the rest.
			if (e.PropertyName == @"IsAuthorizing" && Account.IsAuthorizing)
			{
				return;
			}

			Cursor = System.Windows.Input.Cursors.Arrow;

			// If any credentials change, close the pending log in and force the user to just hit it again when ready.
			if (e.PropertyName == @"UserName" || e.PropertyName == @"Auth" || e.PropertyName == @"RemoteMediaLocation")
			{
				// After the reset, IsAuthorized is false, so IsAuthenticated below also comes out
				// false.
				ResetAuthentication();
			}

			// Authenticated needs authorization plus a preset name, a location and an encoding.
			// Unlike the file copy panel, default accounts get no exception to the encoding rule.
			Account.IsAuthenticated = Account.IsAuthorized
				&& !string.IsNullOrEmpty(Account.PresetName)
				&& !string.IsNullOrEmpty(Account.RemoteMediaLocation)
				&& Account.SelectedEncoding != null;

			// Once authorized, the button stays disabled. It also needs a location here, which the
			// checks at load and on DataContext change do not.
			Authorization_btn.IsEnabled = !Account.IsAuthorized
						&& !string.IsNullOrEmpty(Account.UserName)
						&& !string.IsNullOrEmpty(Account.Auth)
						&& !string.IsNullOrEmpty(Account.RemoteMediaLocation);

			if (Account.IsAuthenticated)
			{
				// The success message goes through the error fields. Notifications are suppressed
				// so that these writes do not rerun this handler.
				SetIgnoreNotifications(value: true);

				Account.HasError = true;
				Account.ErrorMessage = @"Authentication Succeeded";
				SetIgnoreNotifications(value: false);
			}
		}
	}
}
