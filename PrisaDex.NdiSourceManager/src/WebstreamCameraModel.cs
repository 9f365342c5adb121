/*
 * Describes a webstream or file source whose "IP" field holds the full address. Its URL is that
 * text unchanged. It saves only the enabled flag, the clock type, the type, the URL, the name, the
 * memo and the address, with no manufacturer, credentials or port.
 */
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    public class WebstreamCameraModel : IpCameraModel
    {
        public WebstreamCameraModel()
        {
        }

        public WebstreamCameraModel(string cameraName, string memo, string ip)
        {
            CameraName = cameraName;
            Memo = memo;
            Ip = ip;
        }

        public override int ClockType
        {
            get
            {
                // Fixed at 2 for every webstream source, and SaveToRegistry writes it as the
                // "ClockType" DWORD.
                return 2;
            }
        }

        public override string CameraType
        {
            get
            {
                return "Webstream";
            }
        }

        public override string Url
        {
            get
            {
                    // Returns the address as entered, with no prefix added; a null Ip gives an
                    // empty string, so the URL written to the registry is never null.
                    return Ip ?? "";
            }
        }

        public override void SaveToRegistry(RegistryKey key)
        {
            key.SetValue("Enabled", Enabled ? 1 : 0, RegistryValueKind.DWord);
            key.SetValue("ClockType", ClockType, RegistryValueKind.DWord);
            // No "Manufacturer" value is written for this source type.
            key.SetValue("CameraType", CameraType);
            key.SetValue("URL", Url);
            if (CameraName != null)
                key.SetValue("Name", CameraName);
            if (Memo != null)
                key.SetValue("Memo", Memo);
            if (Ip != null)
                key.SetValue("IP", Ip);
            // Closes the key passed in, so the caller must not use it after this call.
            key.Close();
        }

        public override object Clone()
        {
            // Clone copies the three strings and then passes the copy through CopyModes.
            return CopyModes(new WebstreamCameraModel(CameraName, Memo, Ip));
        }
    }
}
