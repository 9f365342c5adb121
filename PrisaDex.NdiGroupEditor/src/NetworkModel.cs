/*
 * Backs a dialog that sets up one remote network video source: its device type, address, display
 * name, channel and, for one device type, login credentials. The device type is held twice, as an
 * integer index for list selection and as a NetworkDevice instance, and the setters keep the two
 * in step and raise change notifications so bound fields refresh. Validation through
 * IDataErrorInfo checks the address and updates IsValid as a side effect. When a secure connection
 * is on, the username, password and host are built into one URL, protected with Windows DPAPI
 * using a fixed entropy, then Base64-encoded behind the CryptoUrl prefix. OnLoaded reverses this
 * to refill the fields, and EncryptPasswordAndContinue produces it before closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Framework.UI;
using Framework.UI.Commands;
using static Framework.UI.Crypto;
using PasswordBox = System.Windows.Controls.PasswordBox;

namespace PrisaDex.NdiGroupEditor
{
    public class NetworkModel : BaseModel, IDataErrorInfo
    {

        public override string DialogTitle => "Configure Remote NDI Source";

        /// <summary>
        /// Passed as the extra entropy to both CryptProtectData and CryptUnprotectData, so it must
        /// stay byte-for-byte identical or previously stored values can no longer be decrypted.
        /// </summary>
        public const string PasswordEntropy = "PASSWORD_ENTROPY_PLACEHOLDER";

        /// <summary>
        /// Marks an encoded address; OnLoaded removes it before Base64 decoding, so it must match
        /// what EncryptPasswordAndContinue prepends.
        /// </summary>
        public const string CryptoUrl = "NDI-HX-CRYPTO-V1://";

        private bool _IsValid;

        private string _DeviceName;

        private string _DeviceChannel;

        private bool _UseSecureConnection;

        private string _Username;

        private string _EncryptedPassword;

        private int _DeviceIndex;

        private NetworkDevice _Device;

        private string _Ip;

        private string _EncodedDeviceIp;

        /// <summary>
        /// Builds a new list on every read, one entry per enum value in declaration order, so a
        /// device's list position equals its integer enum value as long as the enum keeps default
        /// numbering; DeviceIndex relies on this when it casts the index back.
        /// </summary>
        public List<NetworkDevice> NetworkDevices
        {
            get
            {
                var devices = new List<NetworkDevice>();
                foreach (NetworkDeviceType deviceType in Enum.GetValues(typeof(NetworkDeviceType)).Cast<NetworkDeviceType>())
                {
                    devices.Add(new NetworkDevice(deviceType));
                }

                return devices;
            }
        }

        /// <summary>
        /// Written only by the validation indexer; notifies only on an actual change.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this._IsValid;
            }

            set
            {
                if (value == this._IsValid)
                {
                    return;
                }

                this._IsValid = value;
                this.NotifyPropertyChanged(nameof(this.IsValid));
            }
        }

        /// <summary>
        /// Falls back in stages: no name and no device gives "NDISource"; no name with an NDI or
        /// Vaddio device also gives "NDISource"; otherwise a null or empty name gives
        /// Device.ToString(). An empty string with an NDISource device therefore yields
        /// Device.ToString(), not "NDISource".
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (this._DeviceName == null && this._Device == null)
                {
                    return "NDISource";
                }

                if (this._DeviceName == null)
                {
                    if (this._Device.DeviceType == NetworkDeviceType.NDISource || this._Device.DeviceType == NetworkDeviceType.VaddioSource)
                    {
                        return "NDISource";
                    }
                }

                return string.IsNullOrEmpty(this._DeviceName) ? this.Device.ToString() : this._DeviceName;
            }

            set
            {
                if (value == this._DeviceName)
                {
                    return;
                }

                this._DeviceName = value;
                this.NotifyPropertyChanged(nameof(this.DeviceName));
            }
        }

        /// <summary>
        /// Every null or empty case ends as "Chan 1". The setter ignores null and empty input, so a
        /// channel can't be cleared, and it raises no change notification.
        /// </summary>
        public string DeviceChannel
        {
            get
            {
                if (this._DeviceChannel == null && this._Device == null)
                {
                    return "Chan 1";
                }

                if (this._DeviceChannel == null)
                {
                    if (this._Device.DeviceType == NetworkDeviceType.NDISource || this._Device.DeviceType == NetworkDeviceType.VaddioSource)
                    {
                        return "Chan 1";
                    }
                }

                return string.IsNullOrEmpty(this._DeviceChannel) ? "Chan 1" : this._DeviceChannel;
            }

            set
            {
                if (value == this._DeviceChannel || string.IsNullOrEmpty(value))
                {
                    return;
                }

                this._DeviceChannel = value;
            }
        }

        /// <summary>
        /// True only when the selected index is SonyCamera; DeviceIndex uses it to decide whether a
        /// secure connection may stay on.
        /// </summary>
        public bool HasSecureOption => this._DeviceIndex == (int)NetworkDeviceType.SonyCamera;

        public bool UseSecureConnection
        {
            get => this._UseSecureConnection;
            set
            {
                if (this._UseSecureConnection != value)
                {
                    this._UseSecureConnection = value;
                    this.NotifyPropertyChanged(nameof(this.UseSecureConnection));
                }
            }
        }

        public string Username
        {
            get => this._Username;
            set
            {
                if (this._Username != value)
                {
                    this._Username = value;
                    base.NotifyPropertyChanged(nameof(this.Username));
                }
            }
        }

        public string EncryptedPassword
        {
            get => this._EncryptedPassword;
            set => this._EncryptedPassword = value;
        }

        /// <summary>
        /// Changing the index replaces the device with a fresh instance and, for any type other
        /// than SonyCamera, turns the secure connection off, then notifies every property derived
        /// from the device.
        /// </summary>
        public int DeviceIndex
        {
            get
            {
                return this._DeviceIndex;
            }

            set
            {
                if (value == this._DeviceIndex)
                {
                    return;
                }

                this._DeviceIndex = value;
                this._Device = new NetworkDevice((NetworkDeviceType)value);

                if (!this.HasSecureOption)
                {
                    this.UseSecureConnection = false;
                }

                this.NotifyPropertyChanged(nameof(this.Device));
                this.NotifyPropertyChanged(nameof(this.DeviceName));
                this.NotifyPropertyChanged(nameof(this.DeviceChannel));
                this.NotifyPropertyChanged(nameof(this.HasSecureOption));
            }
        }

        public NetworkDevice Device
        {
            get
            {
                // With no device set, a new instance is made from the index on every read, so a
                // default-constructed model reports NDISource (index 0).
                return this._Device == null ? new NetworkDevice((NetworkDeviceType)this._DeviceIndex) : this._Device;
            }

            set
            {
                if (value == this._Device)
                {
                    return;
                }

                this._Device = value;
                this._DeviceIndex = (int)this._Device.DeviceType;
                this.NotifyPropertyChanged(nameof(this.Device));
                this.NotifyPropertyChanged(nameof(this.DeviceName));
                this.NotifyPropertyChanged(nameof(this.DeviceChannel));
            }
        }

        public string Ip
        {
            get
            {
                return this._Ip;
            }

            set
            {
                if (value == this._Ip)
                {
                    return;
                }

                var split = value.Split(new string[] { "://" }, StringSplitOptions.None);
                if (split.Length == 2)
                {
                    //Should be schema://address:port
                    this._Ip = split[1];
                }
                else
                {
                    this._Ip = value;
                }

                this.NotifyPropertyChanged(nameof(this.Ip));
            }
        }

        public string EncodedDeviceIp => this._EncodedDeviceIp;

        public string DeviceIp =>
            (this.Device.DeviceType == NetworkDeviceType.NDISource || this.Device.DeviceType == NetworkDeviceType.VaddioSource)
                ? this.Ip 
                : $"{this.Device.IpSchema}://{this.Ip}";
        
        #region Constructors

        public NetworkModel()
        {
        }

        /// <summary>
        /// Fields are written directly, so no notifications fire and the secure flag is not reset
        /// by device type; only Ip passes through its setter, so a scheme prefix is removed.
        /// </summary>
        public NetworkModel(string ipAddress, string deviceName, string deviceChannel, NetworkDeviceType deviceType, bool useSecurity = false, string encodedIpAddress = null)
        { 
            this.Ip = ipAddress;
            this._DeviceName = deviceName;
            this._DeviceChannel = deviceChannel;
            this._Device = new NetworkDevice(deviceType);
            this._DeviceIndex = (int)this._Device.DeviceType;
            this._UseSecureConnection = useSecurity;
            this._EncodedDeviceIp = encodedIpAddress;
        }

        public NetworkModel(string ipAddress, string deviceName, string deviceChannel, NetworkDevice device, bool useSecurity = false, string encodedIpAddress = null)
        {
            this.Ip = ipAddress;
            this._DeviceName = deviceName;
            this._DeviceChannel = deviceChannel;
            this._Device = device;
            this._DeviceIndex = (int)this._Device.DeviceType;
            this._UseSecureConnection = useSecurity;
            this._EncodedDeviceIp = encodedIpAddress;
        }
        #endregion

        public override object Clone()
        {
            // Passes the raw name but the DeviceChannel getter, so a null channel becomes "Chan 1"
            // in the copy; the same Device instance is handed to the new model.
            return new NetworkModel(this.Ip, this._DeviceName, this.DeviceChannel, this.Device, this.UseSecureConnection, this._EncodedDeviceIp);
        }

        #region Validation

        string IDataErrorInfo.Error => null;

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "Ip":
                        // Regex to validate common URLs, including those like example.com without "www."
                        if (!Regex.IsMatch(this.Ip == null ? "" : this.Ip.ToLower().Replace("https://", "").Replace("http://", ""), @"^[a-z0-9-.]+[.][a-z0-9-.]+$"))
                        {
                            this.IsValid = false;
                            result = "IP or Domains only. Ex: 192.0.2.0 or example.com";
                        }else
                        {
                            this.IsValid = true;
                        }
                            
                        break;
                }

                return result;
            }
        }
        #endregion

        /// <summary>
        /// A new command object is created on each read; the view is expected to pass the
        /// PasswordBox as the parameter.
        /// </summary>
        public ICommand LoadedCommand => new DelegateCommand<object>(this.OnLoaded);

        /// <summary>
        /// Runs only when the model was built with security on and an encoded address, and it
        /// refills the username, the password box and the host from that value.
        /// </summary>
        public void OnLoaded(object parameter)
        {
            var pwBox = parameter as PasswordBox;
            if (this._UseSecureConnection && !string.IsNullOrEmpty(this._EncodedDeviceIp))
            {
                try
                {
                    // Undoes the last two encoding steps of EncryptPasswordAndContinue: strip the
                    // prefix, then Base64-decode.
                    var retrieveEncryptedData = Convert.FromBase64String(this._EncodedDeviceIp.Replace(NetworkModel.CryptoUrl, ""));
                    // DATA_BLOB needs unmanaged memory, so the ciphertext and entropy are copied
                    // into buffers from AllocHGlobal.
                    var dataPointer = Marshal.AllocHGlobal(retrieveEncryptedData.Length);
                    Marshal.Copy(retrieveEncryptedData, 0, dataPointer, retrieveEncryptedData.Length);
                    var storedEntropy = Encoding.ASCII.GetBytes(NetworkModel.PasswordEntropy);
                    var entropyPointer = Marshal.AllocHGlobal(storedEntropy.Length);
                    Marshal.Copy(storedEntropy, 0, entropyPointer, storedEntropy.Length);
                    var inBlob = new DATA_BLOB(dataPointer, retrieveEncryptedData.Length);
                    var entropyBlob = new DATA_BLOB(entropyPointer, storedEntropy.Length);
                    var outBlob = new DATA_BLOB();
                    var ps = new CRYPTPROTECT_PROMPTSTRUCT();

                    // Uses the same entropy and local-machine flag as the protect call, which
                    // makes the data readable on this machine rather than only for one user.
                    var success = Crypto.CryptUnprotectData(ref inBlob, null, ref entropyBlob, IntPtr.Zero, ref ps, CryptProtectFlags.CRYPTPROTECT_LOCAL_MACHINE, ref outBlob);
                    var data = new byte[outBlob.cbData];
                    Marshal.Copy(outBlob.pbData, data, 0, outBlob.cbData);
                    var decryptedData = new Uri(Encoding.Default.GetString(data));

                    // Handle parsing the data out of the NDI|HX SONY schema here
                    if (decryptedData.UserInfo.Contains(':'))
                    {
                        // For UserInfo "admin:secret" this gives username "admin" and password
                        // "secret"; the password goes straight into the PasswordBox because it
                        // can't be bound.
                        this.Username = decryptedData.UserInfo.Split(':')[0];
                        pwBox.Password = decryptedData.UserInfo.Split(':')[1];
                    }

                    // Keeps only the host, so the scheme, credentials and any port are dropped
                    // from Ip.
                    this.Ip = decryptedData.Host;
                }
                catch
                {
                    // Any exception in decoding, decrypting or parsing is shown in a message box
                    // instead of propagating; fields already set before the failure keep their new
                    // values.
                    System.Windows.Forms.MessageBox.Show("Stored IP not recognized. Please check all camera fields are correct.");
                }
            }
        }

        public ICommand EncryptPasswordAndContinueCommand => new DelegateCommand<object>(this.EncryptPasswordAndContinue);

        /// <summary>
        /// Credential checks apply only when secure and a PasswordBox was passed; a failed check
        /// returns before the dialog result is set, leaving the dialog open for correction.
        /// </summary>
        public void EncryptPasswordAndContinue(object parameter)
        {
            var pwBox = parameter as PasswordBox;
            if (this.UseSecureConnection && pwBox != null)
            {
                if ((this.Username?.Length ?? 0) < 3)
                {
                    System.Windows.Forms.MessageBox.Show("Username must be at least 3 characters long.");
                    return;
                }

                if (pwBox.Password.Length < 4)
                {
                    System.Windows.Forms.MessageBox.Show("Password must be at least 4 characters long.");
                    return;
                }

                try
                {
                    // Create a NDI|HX URL string for the device here
                    var urlToEncrypt = $"{this.Device.IpSchema}://{this.Username}:{pwBox.Password}@{this.Ip}";
                    var dataToEncrypt = Encoding.ASCII.GetBytes(urlToEncrypt);
                    var dataPointer = Marshal.AllocHGlobal(dataToEncrypt.Length);
                    Marshal.Copy(dataToEncrypt, 0, dataPointer, dataToEncrypt.Length);
                    var entropyBytes = Encoding.ASCII.GetBytes(NetworkModel.PasswordEntropy);
                    var entropyPointer = Marshal.AllocHGlobal(entropyBytes.Length);
                    Marshal.Copy(entropyBytes, 0, entropyPointer, entropyBytes.Length);
                    var inBlob = new DATA_BLOB(dataPointer, dataToEncrypt.Length);
                    var entropyBlob = new DATA_BLOB(entropyPointer, entropyBytes.Length);
                    var outBlob = new DATA_BLOB();
                    var ps = new CRYPTPROTECT_PROMPTSTRUCT();

                    var success = Crypto.CryptProtectData(ref inBlob, null, ref entropyBlob, IntPtr.Zero, ref ps, CryptProtectFlags.CRYPTPROTECT_LOCAL_MACHINE, ref outBlob);
                    var data = new byte[outBlob.cbData];
                    Marshal.Copy(outBlob.pbData, data, 0, outBlob.cbData);
                    var encryptedData = Convert.ToBase64String(data);
                    // Stored as prefix plus Base64 ciphertext; it becomes visible through
                    // EncodedDeviceIp and Clone.
                    this._EncodedDeviceIp = $"{NetworkModel.CryptoUrl}{encryptedData}";
                }
                catch
                {
                    // On failure the secure connection is switched off, but execution still falls
                    // through to close the dialog with a true result.
                    this.UseSecureConnection = false;
                    System.Windows.Forms.MessageBox.Show("Failed to store password. Please attempt to re-edit or call customer support. http://www.vendor.example/contact-us.html");
                }
            }

            // The model's result is always set; the templated dialog is closed only if it exists
            // and is still visible.
            this.DialogResult = true;
            if (this.TemplatedDialog != null && this.TemplatedDialog.IsVisible)
            {
                this.TemplatedDialog.DialogResult = true;
                this.TemplatedDialog.Close();
            }
        }
    }
}
