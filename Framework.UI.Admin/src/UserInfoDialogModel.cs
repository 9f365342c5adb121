using System;
using System.Linq;

using Microsoft.Win32;

namespace Framework.UI.Admin {
    /// <summary>
    /// The registered user's contact details: the name and email of MarketoUserInfoDialogModel plus
    /// address and phone. They are kept in the registry beside flags telling which party has
    /// received them.
    /// </summary>
    public class UserInfoDialogModel : MarketoUserInfoDialogModel {
        private const string UserInfoKey = "Software\\ZennoNia\\UserInfo";
        private const string SentToZennoNia = "SentToZennoNia";
        private const string SentToWowza = "SentToWowza";

        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string PhoneNumber { get; set; }

        #region Public Interface
        public new void SaveToRegistry(RegistryKey regKey) {
            base.SaveToRegistry(regKey);
            regKey.SetValue("StreetAddress", StreetAddress ?? "");
            regKey.SetValue("City", City ?? "");
            regKey.SetValue("State", State ?? "");
            regKey.SetValue("PostalCode", PostalCode ?? "");
            regKey.SetValue("PhoneNumber", PhoneNumber ?? "");
        }

        public new void LoadFromRegistry(RegistryKey regKey) {
            base.LoadFromRegistry(regKey);
            StreetAddress = regKey.GetValue("StreetAddress", "") as string;
            City = regKey.GetValue("City", "") as string;
            State = regKey.GetValue("State", "") as string;
            PostalCode = regKey.GetValue("PostalCode", "") as string;
            PhoneNumber = regKey.GetValue("PhoneNumber", "") as string;
        }

        public override object Clone() {
            return new UserInfoDialogModel() {
                FirstName = FirstName, LastName = LastName, Email = Email,
                StreetAddress = StreetAddress, City = City, State = State, PostalCode = PostalCode, PhoneNumber = PhoneNumber
            };
        }

        /// <summary>
        /// A valid email, both names, the whole address and a phone number of at least 7 digits.
        /// </summary>
        public bool IsValid() {
            return HasValidEmail &&
                   !String.IsNullOrWhiteSpace(FirstName) && !String.IsNullOrWhiteSpace(LastName) &&
                   !String.IsNullOrEmpty(StreetAddress) && !String.IsNullOrEmpty(City) &&
                   !String.IsNullOrEmpty(State) && !String.IsNullOrEmpty(PostalCode) &&
                   PhoneNumber != null && PhoneNumber.Count(c => char.IsDigit(c)) >= 7;
        }

        /// <summary>
        /// The key holding the details, created with the product's registry security when missing.
        /// </summary>
        public static RegistryKey GetUserInfoRegistryKey() {
            return Registry.LocalMachine.CreateSubKey(UserInfoKey, RegistryKeyPermissionCheck.ReadWriteSubTree, ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity());
        }

        public static bool HasUserInfoBeenSentToZennoNia() {
            return IsFlagSet(SentToZennoNia);
        }

        public static bool HasUserInfoBeenSentToWowza() {
            return IsFlagSet(SentToWowza);
        }

        public static void ClearHasUserInfoBeenSent() {
            using (RegistryKey key = GetUserInfoRegistryKey()) {
                key.DeleteValue(SentToZennoNia, false);
                key.DeleteValue(SentToWowza, false);
            }
        }

        /// <summary>
        /// Asks for the details (starting from the stored ones), stores them and sends them through
        /// the licence server, which passes them on to the destination. Each party the server
        /// accepted them for is flagged as sent. A cancelled dialog sends nothing.
        /// </summary>
        public static void OpenDialogAndSendUserInfo(string serial, string hardwareId, UserInfoDestination destination) {
            using (RegistryKey key = GetUserInfoRegistryKey()) {
                var userInfo = new UserInfoDialogModel { EditMode = true };
                userInfo.LoadFromRegistry(key);
                userInfo = (UserInfoDialogModel)OpenDialog(userInfo, null);
                if (userInfo.DialogResult != true)
                    return;

                userInfo.SaveToRegistry(key);
                ZennoNiaLrsError error;
                string json;
                ZennoNiaSubscriptionCheck.SendUserInfo(serial, hardwareId, userInfo, out error, out json);
                if (error != ZennoNiaLrsError.OK)
                    return;
                if (destination != UserInfoDestination.Wowza)
                    key.SetValue(SentToZennoNia, 1, RegistryValueKind.DWord);
                if (destination != UserInfoDestination.ZennoNia)
                    key.SetValue(SentToWowza, 1, RegistryValueKind.DWord);
            }
        }
        #endregion

        private static bool IsFlagSet(string name) {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UserInfoKey))
                return key != null && key.GetValue(name) is int flag && flag == 1;
        }
    }
}
