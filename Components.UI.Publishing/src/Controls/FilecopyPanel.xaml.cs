using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace Components.UI.Publishing.Controls
{
    /// <summary>
    /// A control for Editing account properties for when a user is
    /// Adding or Editing an Account.
    /// </summary>
    public partial class FilecopyPanel : System.Windows.Controls.UserControl
    {
		/// <summary>
		/// The Loaded handler is not attached in design mode, so the designer never reads an
		/// Account or touches the file system.
		/// </summary>
		public FilecopyPanel()
		{
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				//Make sure that there is not a bound account yet.
				Loaded += OnLoaded;
			}

			InitializeComponent();
		}

		public Account Account { get; set; }

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribes at once so this setup runs only on the first Loaded, even if the
			// control is loaded again.
			Loaded -= OnLoaded;

			if (DataContext != null && DataContext is Account)
			{
				var authLocation = false;

				Account = DataContext as Account;
				if (!string.IsNullOrEmpty(Account.RemoteMediaLocation))
				{
					// A path ending in a colon, such as a bare drive name "D:", is never accepted,
					// even when Directory.Exists reports it.
					authLocation = Directory.Exists(Account.RemoteMediaLocation) && !Account.RemoteMediaLocation.EndsWith(@":");
				}

				// Non-default accounts also need an encoding; default accounts are ready with a
				// name and a valid folder alone.
				if (!Account.IsDefault)
				{
					Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
											  && authLocation
											  && Account.SelectedEncoding != null;
				}
				else
				{
					Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
											  && authLocation;
				}
				Account.PropertyChanged += OnAccountPropertyChanged;
			}

			//Watch for when the DataContext changes to an Account.
			DataContextChanged += OnDataContextChanged;

			// DataContextChanged is hooked only after the first Account is handled, so later
			// Account swaps go through OnDataContextChanged.
			DirectoryPicker_btn.Click += OnDirectoryPickerButtonClicked;
		}

		private void OnDirectoryPickerButtonClicked(object sender, RoutedEventArgs e)
		{
			using (var dialog = new FolderBrowserDialog())
			{
				// Cancelling the dialog leaves the current location unchanged.
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					Account.RemoteMediaLocation = dialog.SelectedPath;
				}
			}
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

				var authLocation = false;

				if (!string.IsNullOrEmpty(Account.RemoteMediaLocation))
				{
					authLocation = Directory.Exists(Account.RemoteMediaLocation) && !Account.RemoteMediaLocation.EndsWith(@":");
				}

				if (!Account.IsDefault)
				{
					Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
											  && authLocation
											  && Account.SelectedEncoding != null;
				}
				else
				{
					Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
											  && authLocation;
				}
				Account.PropertyChanged += OnAccountPropertyChanged;
			}
		}

		/// <summary>
		/// When something happens in the account, we need to check
		/// if we must re-authenticate.
		/// </summary>
		private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var authLocation = false;

			//Attempt to determine Medium.
			if (e.PropertyName == @"SelectedEncodingGroup" && Account.SelectedEncodingGroup != null)
			{
				// The media type can be chosen only when the group supports both stills and clips.
				// Otherwise it is fixed: clips only gives Clip, and stills only or neither gives
				// Still.
				Account.CanSetMediaType = Account.SelectedEncodingGroup.SupportsStills && Account.SelectedEncodingGroup.SupportsClips;
				Account.MediaType = Account.CanSetMediaType ? MediaType.Clip | MediaType.Still : Account.SelectedEncodingGroup.SupportsClips ? MediaType.Clip : MediaType.Still;
			}

			// The folder is checked again on every property change, not just location changes, so
			// a folder removed in the meantime is caught on the next edit.
			if (!string.IsNullOrEmpty(Account.RemoteMediaLocation))
			{
				authLocation = Directory.Exists(Account.RemoteMediaLocation) && !Account.RemoteMediaLocation.EndsWith(@":");
			}

			if (!Account.IsDefault)
			{
				Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
										  && authLocation
										  && Account.SelectedEncoding != null;
			}
			else
			{
				//Default accounts do not require Encoding Groups or Encodings to be set.
				Account.IsAuthenticated = !string.IsNullOrEmpty(Account.PresetName)
										  && authLocation;
			}
		}
	}


}
