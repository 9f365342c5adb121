/*
 * Holds first name, last name and email for a user-information dialog, saves them as three string
 * values of a registry key the caller supplies, and validates them before closing.
 * ValidateAndContinue, reached through ValidateAndContinueCommand, checks the email first and then
 * both names. It shows a message for the first failure and returns, and only when all checks pass
 * does it set the dialog result to true and close the templated dialog. The properties raise no
 * change notifications.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Microsoft.Win32;

using Framework.UI.Localization;
using Framework.UI.Commands;

namespace Framework.UI.Admin {
    public class MarketoUserInfoDialogModel : DialogModel {
        public string OkButtonLabel { get { return LocalizedString.GetStringResource("OK"); } }
        public string CancelButtonLabel { get { return LocalizedString.GetStringResource("Cancel"); } }

        #region Public Interface
        public void SaveToRegistry(RegistryKey regKey) {
            // Null is stored as an empty string because RegistryKey.SetValue rejects a null value.
            regKey.SetValue("FirstName", FirstName ?? "");
            regKey.SetValue("LastName", LastName ?? "");
            regKey.SetValue("Email", Email ?? "");
        }

        public void LoadFromRegistry(RegistryKey regKey) {
            // A missing value yields the "" default. A value of a non-string kind, such as a
            // DWORD, becomes null through the "as" cast.
            FirstName = regKey.GetValue("FirstName", "") as string;
            LastName = regKey.GetValue("LastName", "") as string;
            Email = regKey.GetValue("Email", "") as string;            
        }

        /// <summary>
        /// Besides the three strings, the comparison includes EditMode.
        /// </summary>
        public bool Equals(UserInfoDialogModel compareTo){
            return String.Equals(FirstName, compareTo.FirstName) &&
                    String.Equals(LastName, compareTo.LastName) &&
                    String.Equals(Email, compareTo.Email) &&
                    EditMode == compareTo.EditMode;                    
        }

        public override object Clone() {
            return new MarketoUserInfoDialogModel()
            {
                FirstName = this.FirstName,
                LastName = this.LastName,
                Email = this.Email
            };
        }

        public ICommand ValidateAndContinueCommand
        {
            get
            {
                // Each read creates a new DelegateCommand instance.
                return new DelegateCommand(ValidateAndContinue);
            }
        }

        public void ValidateAndContinue()
        {
            if (!HasValidEmail)
            {
                MessageBox.Show("Email address invalid.");
                return;
            }
            // IsNullOrWhiteSpace already covers empty strings, so a name made only of spaces is
            // rejected.
            if (String.IsNullOrEmpty(FirstName) || String.IsNullOrWhiteSpace(FirstName))
            {
                MessageBox.Show("First name invalid.");
                return;
            }
            if (String.IsNullOrEmpty(LastName) || String.IsNullOrWhiteSpace(LastName))
            {
                MessageBox.Show("Last name invalid");
                return;
            }
            base.DialogResult = true;
            if (TemplatedDialog != null)
            {
                TemplatedDialog.DialogResult = true;
                TemplatedDialog.Close();
            }
        }

        public bool HasValidEmail
        {
            get
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // A null email counts as invalid without running the regex.
                return Email != null && regex.IsMatch(Email);
            }
        }
        #endregion

        private String _FirstName;
        private String _LastName;
        private String _Email;
        private bool _EditMode = false;

        #region Public Properties
        public String FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
            }
        }

        public String LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
            }
        }

        public String Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }

        public bool EditMode
        {
            get
            {
                return _EditMode;
            }
            set
            {
                _EditMode = value;
            }
        }
        #endregion
    }
}
