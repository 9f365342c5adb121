using System.ComponentModel;
using System.Text.RegularExpressions;

namespace PrisaDex.NdiGroupEditor
{
    /// <summary>
    /// View model for the multicast fields. Values are kept as strings so the UI can hold and flag
    /// bad input. The IsValid flags start false and are changed only by the IDataErrorInfo indexer.
    /// </summary>
    public class MulticastModel : IDataErrorInfo, INotifyPropertyChanged
    {
        private bool _IsEnabled;

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // Equal values return early so bindings are not notified again for an unchanged
                // value.
                if (value == _IsEnabled) return;
                _IsEnabled = value;

                NotifyPropertyChanged("IsEnabled");
            }
        }

        private string _NetPrefix;

        public string NetPrefix
        {
            get { return _NetPrefix; }
            set
            {
                if (value == _NetPrefix) return;
                _NetPrefix = value;

                NotifyPropertyChanged("NetPrefix");
            }
        }

        private string _NetMask;

        public string NetMask
        {
            get { return _NetMask; }
            set
            {
                if (value == _NetMask) return;
                _NetMask = value;

                NotifyPropertyChanged("NetMask");
            }
        }

        private string _TTL;

        public string TTL
        {
            get { return _TTL; }
            set
            {
                if (value == _TTL) return;
                _TTL = value;

                NotifyPropertyChanged("TTL");
            }
        }

        private bool _IsValidNetPrefix;
        private bool _IsValidNetMask;
        private bool _IsValidTTL;

        /// <summary>
        ///     Does the model currently satisfy all data requirements?
        /// </summary>
        public bool IsValid
        {
            // This stays false until the indexer has checked all three columns at least once, even
            // when the stored values are good.
            get { return _IsValidNetPrefix && _IsValidNetMask && _IsValidTTL; }
        }

        /// <summary>
        ///     Check if the Prefix specific data is valid
        /// </summary>
        public bool IsValidNetPrefix
        {
            get { return _IsValidNetPrefix; }
            set
            {
                if (value == _IsValidNetPrefix) return;
                _IsValidNetPrefix = value;

                NotifyPropertyChanged("IsValidNetPrefix");
            }
        }

        /// <summary>
        ///     Check if the Mask specific data is valid
        /// </summary>
        public bool IsValidNetMask
        {
            get { return _IsValidNetMask; }
            set
            {
                if (value == _IsValidNetMask) return;
                _IsValidNetMask = value;

                NotifyPropertyChanged("IsValidNetMask");
            }
        }

        /// <summary>
        ///     Check if the TTL specific data is valid
        /// </summary>
        public bool IsValidTTL
        {
            get { return _IsValidTTL; }
            set
            {
                if (value == _IsValidTTL) return;
                _IsValidTTL = value;

                NotifyPropertyChanged("IsValidTTL");
            }
        }

        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        ///     Tests the user input and confirms a valid IP/Mask and TTL has been provided.
        /// </summary>
        /// <param name="columnName">column (field) we are testing the data in</param>
        /// <returns>An error if the value is NOT a valie IP/Mask or TTL, else null if no errors are found.</returns>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Each branch sets its validity flag as a side effect, which raises
                // PropertyChanged while the binding is still being validated.
                if (columnName == "NetPrefix")
                {
                    if (!Regex.IsMatch(NetPrefix ?? "", @"^((25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(25[0-5]|2[0-4]\d|[01]?\d?\d)$"))
                    {
                        IsValidNetPrefix = false;
                        return "Valid IP only. Ex: 192.0.2.0";
                    }

                    IsValidNetPrefix = true;
                }

                if (columnName == "NetMask")
                {
                    if (!Regex.IsMatch(NetMask ?? "", @"^((25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(25[0-5]|2[0-4]\d|[01]?\d?\d)$"))
                    {
                        IsValidNetMask = false;
                        return "Valid Mask only. Ex: 192.0.2.0";
                    }


                    IsValidNetMask = true;
                }

                if (columnName == "TTL")
                {
                    // The digits-only check rejects signs, spaces and decimals before parsing.
                    // TryParse then rejects digit strings too long for an int, such as
                    // "99999999999".
                    if (!Regex.IsMatch(TTL ?? "", @"^\d+$"))
                    {
                        IsValidTTL = false;
                        return "TTL must be a value between 1 and 255.";
                    }

                    int ttl;
                    // Bounds are inclusive: "1" and "255" pass, "0" and "256" fail.
                    if (!int.TryParse(TTL, out ttl) || ttl < 1 || ttl > 255)
                    {
                        IsValidTTL = false;
                        return "TTL must be a value between 1 and 255.";
                    }

                    IsValidTTL = true;
                }

                // A null result means no error. Columns not listed above are always accepted.
                return null;
            }
        }

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public MulticastModel()
        {
        }

        /// <summary>
        ///     Constructor with settings.
        /// </summary>
        public MulticastModel(bool isEnabled, string netPrefix, string netMask, string ttl)
        {
            // Assigning through the properties raises PropertyChanged but does not run validation,
            // so the validity flags stay false.
            IsEnabled = isEnabled;
            NetPrefix = netPrefix;
            NetMask = netMask;
            TTL = ttl;
        }


        #region INotifyPropertyChangedMembers

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Use this to notify the UI that a property has changed.
        /// </summary>
        /// <param name="info"></param>
        protected void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        #endregion
    }
}
