/*
 * Describes one Lorvolin handheld RTSP source: it holds credentials and a port next to the
 * inherited name, memo and IP, builds its URL from them, and writes all of them to a registry key.
 * Clone rebuilds an equal model through the full constructor.
 */
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Lorvolin handheld source reached over RTSP at a fixed "/stream" path.
    /// </summary>
    public class LorvolinHandheldCameraModel : IpCameraModel
    {

        public string Username { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }

        public LorvolinHandheldCameraModel()
        {
            // A blank source starts on port 554, the standard RTSP port.
            Port = 554;
        }

        public LorvolinHandheldCameraModel(string cameraName, string memo, string ip, string username, string password, int port)
        {
            CameraName = cameraName;
            Memo = memo;
            Ip = ip;
            Username = username;
            Password = password;
            Port = port;
        }

        public override string Manufacturer
        {
            get
            {
                    return "Lorvolin";
            }
        }

        public override string CameraType
        {
            get
            {
                return "Lorvolin Handheld";
            }
        }

        public override string Url
        {
            get
            {
                return "rtsp://" + formatUsernameAndPassword(Username, Password) + Ip + ":" + Port + "/stream";
            }
        }

        public override void SaveToRegistry(RegistryKey key)
        {
            // The computed URL is stored next to the fields it is built from. Null strings are
            // skipped because RegistryKey.SetValue throws on a null value.
            key.SetValue("Enabled", Enabled ? 1 : 0, RegistryValueKind.DWord);
            key.SetValue("ClockType", ClockType, RegistryValueKind.DWord);
            key.SetValue("Manufacturer", Manufacturer);
            key.SetValue("CameraType", CameraType);
            key.SetValue("URL", Url);
            if (CameraName != null)
                key.SetValue("Name", CameraName);
            if (Memo != null)
                key.SetValue("Memo", Memo);
            if (Ip != null)
                key.SetValue("IP", Ip);
            if (Username != null)
                key.SetValue("Username", Username);
            if (Password != null)
                key.SetValue("Password", Password);
            key.SetValue("Port", Port, RegistryValueKind.DWord);
            // Closes the key passed in, so the caller must not use it after this call.
            key.Close();
        }

        public override object Clone()
        {
            // The copy gets the same six values and then passes through CopyModes before it is
            // returned.
            return CopyModes(new LorvolinHandheldCameraModel(CameraName, Memo, Ip, Username, Password, Port));
        }
    }
}
