using System.Windows.Controls;

namespace Components.UI.Publishing.Controls {
    /// <summary>
    /// A password entry whose masked text the account panels read and set as Text.
    /// </summary>
    public class AccountConfigurationPasswordBox : UserControl {
        readonly PasswordBox _PasswordBox = new PasswordBox();

        public AccountConfigurationPasswordBox() {
            this.Content = _PasswordBox;
        }

        public string Text {
            get { return (_PasswordBox.Password); }
            set { _PasswordBox.Password = value; }
        }
    }
}
