/*
 * Backs a dialog that turns password protection for a web panel on or off by creating or deleting
 * a password file under ProgramData. The constructor derives the file's folder from the running
 * executable's location and sets PasswordEnabled from whether that file exists. Both editable
 * properties raise change notices only for IsOkEnabled, so the OK button follows them. Ok then
 * either deletes the file or writes one digest line built from the machine's domain name and the
 * new password, and closes the templated dialog with a true result.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Framework.UI.Admin
{
	public class LivePanelPasswordDialogModel : DialogModel, INotifyPropertyChanged
	{
		#region UI Properties
		public string NewPassword
		{
			get
			{
				return _NewPassword;
			}
			set
			{
				if (_NewPassword != value)
				{
					_NewPassword = value;
					// Only IsOkEnabled is announced, because the password text itself is not shown
					// back through binding.
					NotifyPropertyChanged("IsOkEnabled");
				}
			}
		}

		public bool PasswordEnabled
		{
			get
			{
				return _PasswordEnabled;
			}
			set
			{
				if (PasswordEnabled != value)
				{
					_PasswordEnabled = value;
					NotifyPropertyChanged("IsOkEnabled");
				}
			}
		}
		#endregion

		#region Public Interface
		#region Construction
		public LivePanelPasswordDialogModel ()
		{
			String FolderPath = @"TriCaster";
			System.IO.DirectoryInfo FolderInfo = new System.IO.DirectoryInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));
			// The markers are checked in order and the first one found in the folder path picks
			// the subfolder. If none matches, the default folder name is kept.
			if (FolderInfo.FullName.Contains("VMC1"))
				FolderPath = @"VMC1";
			else if (FolderInfo.FullName.Contains("3Play"))
				FolderPath = @"3Play";
			else if (FolderInfo.FullName.Contains("HLC"))
				FolderPath = @"HLC";
						
			_PasswordFilePath = String.Format(@"C:\ProgramData\ZennoNia\{0}\Configuration\web_passwords",FolderPath);
			// The property setter is used here, so the IsOkEnabled notice fires only when the file
			// exists, since the field starts false.
			PasswordEnabled = System.IO.File.Exists(_PasswordFilePath);
		}
		#endregion

		#region Manage oK close 
		public override void Ok ()
		{
			// Turning protection off deletes an existing file. A failed delete only shows a
			// message, and the dialog still closes with a true result.
			if (!_PasswordEnabled && System.IO.File.Exists(_PasswordFilePath))
			{
				try
				{
					System.IO.File.Delete(_PasswordFilePath);
				}
				catch
				{
					System.Windows.Forms.MessageBox.Show("Failed to remove old password. Please reboot and try again.");
				}
			}
			else if (_PasswordEnabled && !String.IsNullOrEmpty(NewPassword))
			{
				// The domain name is empty on a machine outside a domain, which gives
				// "admin::password" as the hashed text.
				String domain = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
				// For domain "corp.local" and password "pw", this hashes "admin:corp.local:pw" and
				// writes the line "admin:corp.local:" followed by 32 lowercase hex digits.
				String line = CreateMD5(String.Format("admin:{0}:{1}", domain, NewPassword));
				try
				{
					// ToLower is needed because CreateMD5 emits uppercase hex.
					System.IO.File.WriteAllText(_PasswordFilePath, String.Format("admin:{0}:{1}",domain, line.ToLower()));
				}
				catch
				{
					System.Windows.Forms.MessageBox.Show("Failed to write to password file. Please reboot and try again.");
				}
			}
			// The result is true even when the file write or delete above failed. An empty
			// password with protection on writes nothing, but IsOkEnabled keeps OK disabled in
			// that case.
			base.DialogResult = true;
			if (TemplatedDialog != null)
			{
				TemplatedDialog.DialogResult = true;
				TemplatedDialog.Close();
			}
		}
		/// <summary>
		/// Closes without setting a result, unlike Ok and Cancel.
		/// </summary>
		public override void Close ()
		{
			if (TemplatedDialog != null)
				TemplatedDialog.Close();
		}
		public override void Cancel ()
		{
			base.DialogResult = false;
			if ( TemplatedDialog != null )
			{
				TemplatedDialog.DialogResult = false;
				TemplatedDialog.Close();
			}
		}

		#endregion

		#region Private Member
		private String _NewPassword = "";
		private bool _PasswordEnabled = false;
		private String _PasswordFilePath = "";
		#endregion
		#endregion

		#region Manage Strings
		/// <summary>
		/// The new instance runs the constructor again, which recomputes the file path and re-reads
		/// the file's existence. The initializer then overrides PasswordEnabled with this
		/// instance's value.
		/// </summary>
		public override Object Clone ()
		{
			return new LivePanelPasswordDialogModel()
			{
				NewPassword = this.NewPassword,
				PasswordEnabled = this.PasswordEnabled
			};
		}
		#endregion

		#region Helper
		protected static string CreateMD5 ( string input )
		{
			// Step 2, calculate MD5 hash from input
			using ( System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create() )
			{
				// Characters outside ASCII are encoded as '?' before hashing.
				byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
				byte[] hash = md5.ComputeHash(inputBytes);

				// Step 3, convert byte array to hex string
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for ( int i = 0; i < hash.Length; i++ )
				{
					// "X2" gives two uppercase hex digits per byte, so the 16-byte digest becomes
					// 32 characters.
					sb.Append(hash[i].ToString("X2"));
				}
				return sb.ToString();
			}
		}
		#endregion

		#region INotifyPropertyChanged Implementation
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged ( string property )
		{
			// Copying the delegate to a local keeps a handler removed on another thread from
			// causing a null call between the check and the invoke.
			var propChanged = this.PropertyChanged;
			if ( propChanged != null )
				propChanged(this, new PropertyChangedEventArgs(property));
		}
		#endregion
	
		public bool IsOkEnabled
		{
			get
			{
				// OK is allowed when protection is off, or when it is on and a non-empty password
				// has been typed.
				return !PasswordEnabled || !String.IsNullOrEmpty(NewPassword);
			}
		}

	}
}
