using Framework.UI;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Base of the source models. Each is edited in a dialog drawn by the DataTemplate for its type
    /// and saved as one registry subkey.
    /// </summary>
    public abstract class IpCameraModel : DialogModel
    {
        public string CameraName { get; set; }
        public string Memo { get; set; }
        public string Ip { get; set; }
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Kept as loaded (absent reads as on) and written back on save.
        /// </summary>
        public bool PreviewMode { get; set; } = true;
        public bool UdpMode { get; set; } = true;

        public virtual int ClockType
        {
            get { return 0; }
        }

        /// <summary>
        /// A type with no separate maker name counts as its own maker.
        /// </summary>
        public virtual string Manufacturer
        {
            get { return CameraType; }
        }

        public abstract string CameraType { get; }
        public abstract string Url { get; }
        public abstract void SaveToRegistry(RegistryKey key);

        /// <summary>
        /// "user:password@" for the URL, "user@" without a password, and "" without a user.
        /// </summary>
        protected string formatUsernameAndPassword(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
                return "";
            if (string.IsNullOrEmpty(password))
                return username + "@";
            return username + ":" + password + "@";
        }

        /// <summary>
        /// Carries the modes into a copy made by Clone.
        /// </summary>
        protected IpCameraModel CopyModes(IpCameraModel copy)
        {
            copy.PreviewMode = PreviewMode;
            copy.UdpMode = UdpMode;
            return copy;
        }
    }
}
