/*
 * Holds a product ID, hardware ID and serial number, and opens a registration web page built from
 * them when VisitRegistrationCommand runs. Clone copies all three values into a new instance.
 */
using System.Windows.Input;
using System.Diagnostics;
using Framework.UI.Commands;

namespace Framework.UI.Admin
{
    public class FirstTimeRegistrationDialogModel : DialogModel
    {
        /// <summary>
        /// The placeholders are filled in order from product ID, hardware ID and serial, and are
        /// inserted without URL encoding.
        /// </summary>
        const string RegistrationUrl = "http://register.vendor.example/register.aspx?ProductID={0}&ToasterId={1}&SerialNo={2}";

        private string _HardwareId;
        private string _ProductId;
        private string _SerialNum;

        public string HardwareId
        {
            get { return _HardwareId; }
            set { _HardwareId = value; }
        }
        public string ProductId
        {
            get { return _ProductId; }
            set { _ProductId = value; }
        }
        public string SerialNum
        {
            get { return _SerialNum; }
            set { _SerialNum = value; }
        }

        /// <summary>
        /// Copies the three fields so the clone opens the same registration page.
        /// </summary>
        public override object Clone()
        {
            return new FirstTimeRegistrationDialogModel() { HardwareId = _HardwareId, ProductId = _ProductId, SerialNum = _SerialNum };
        }

        public ICommand VisitRegistrationCommand
        {
            get
            {
                return new DelegateCommand(VisitRegistration);
            }
        }

        public void VisitRegistration()
        {
            // Hands the formatted address to Process.Start; null fields become empty segments in
            // the query string.
            Process.Start(string.Format(RegistrationUrl, _ProductId, _HardwareId, _SerialNum));
        }
    }
}
