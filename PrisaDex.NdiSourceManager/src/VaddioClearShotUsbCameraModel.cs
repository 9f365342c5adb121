using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Vaddio ClearSHOT USB source reached over RTSP; CameraPath is the stream's path on the camera.
    /// </summary>
    public class VaddioClearShotUsbCameraModel : IpCameraModel
    {

        public string Username { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public string CameraPath { get; set; }

        /// <summary>
        /// New sources default to port 554, the same default used when Port is missing from saved
        /// settings.
        /// </summary>
        public VaddioClearShotUsbCameraModel()
        {
            Port = 554;
        }

        public VaddioClearShotUsbCameraModel(string cameraName, string memo, string ip, string username, string password, int port, string cameraPath)
        {
            CameraName = cameraName;
            Memo = memo;
            Ip = ip;
            Username = username;
            Password = password;
            Port = port;
            CameraPath = cameraPath;
        }

        public override string Manufacturer
        {
            get
            {
                return "Vaddio";
            }
        }

        public override string CameraType
        {
            get
            {
                return "Vaddio ClearSHOT USB";
            }
        }

        public override string Url
        {
            get
            {
                return "rtsp://" + formatUsernameAndPassword(Username, Password) + Ip + ":" + Port + "/" + CameraPath;
            }
        }

        /// <summary>
        /// Null strings are skipped. Port is always written as a DWORD so startup can read it back
        /// with an int cast. The key is closed here.
        /// </summary>
        public override void SaveToRegistry(RegistryKey key)
        {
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
            if (CameraPath != null)
                key.SetValue("CameraPath", CameraPath);
            key.Close();
        }

        public override object Clone()
        {
            return CopyModes(new VaddioClearShotUsbCameraModel(CameraName, Memo, Ip, Username, Password, Port, CameraPath));
        }
    }
}
