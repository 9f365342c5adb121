using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// The window's data: the brands offered for new sources and the sources, loaded from and saved
    /// to the subkeys of one HKCU key.
    /// </summary>
    public class NdiSourceManager
    {
        public List<CameraBrand> CameraBrands { get; } = new List<CameraBrand>
        {
            new WebstreamCameraBrand(),
            new LorvolinHandheldCameraBrand(),
            new LorvolinPtzCameraBrand(),
            new VaddioClearShotUsbCameraBrand(),
            new VaddioRoboShotUhdCameraBrand()
        };

        public ObservableCollection<IpCameraModel> CameraList { get; } = new ObservableCollection<IpCameraModel>();

        /// <summary>
        /// Names of the subkeys loaded at startup. Saving deletes exactly these before it writes
        /// the current list.
        /// </summary>
        private List<string> cameraKeyNames = new List<string>();
        private RegistryKey cameraKey;

        /// <summary>
        /// Subkeys whose CameraType matches no brand are not loaded and not added to
        /// cameraKeyNames, so saving never deletes them.
        /// </summary>
        public void LoadFromRegistry(string regPath)
        {
            cameraKey = Registry.CurrentUser.OpenSubKey(regPath, true);

            if (cameraKey != null)
            {
                var subKeys = cameraKey.GetSubKeyNames();
                for (int i = 0; i < subKeys.Length; i++)
                {
                    var cameraRegKey = Registry.CurrentUser.OpenSubKey(regPath + "\\" + subKeys[i], false);
                    if (cameraRegKey != null)
                    {
                        var cameraConfig = new Dictionary<string, string>();
                        // String values default to "" when absent. A value stored with a different
                        // registry type makes these casts throw.
                        cameraConfig["cameraType"] = (string)cameraRegKey.GetValue("CameraType", "");
                        cameraConfig["name"] = (string)cameraRegKey.GetValue("Name", "");
                        cameraConfig["memo"] = (string)cameraRegKey.GetValue("Memo", "");
                        cameraConfig["ip"] = (string)cameraRegKey.GetValue("IP", "");
                        // An absent Port reads as 554 and an absent StreamIndex as -1. These
                        // values must be DWORDs or the int cast throws.
                        cameraConfig["port"] = ((int)cameraRegKey.GetValue("Port", 554)).ToString();
                        cameraConfig["username"] = (string)cameraRegKey.GetValue("Username", "");
                        cameraConfig["password"] = (string)cameraRegKey.GetValue("Password", "");
                        cameraConfig["cameraPath"] = (string)cameraRegKey.GetValue("CameraPath", "");
                        cameraConfig["streamIndex"] = ((int)cameraRegKey.GetValue("StreamIndex", -1)).ToString();
                        // An absent value counts as 1, so it reads as "True". Any stored value
                        // other than 1 reads as "False".
                        cameraConfig["previewMode"] = (int)cameraRegKey.GetValue("PreviewMode", 1) == 1 ? "True" : "False";
                        cameraConfig["udpMode"] = (int)cameraRegKey.GetValue("UdpMode", 1) == 1 ? "True" : "False";

                        // The first brand whose CameraType matches wins, so CameraType strings
                        // must be unique across brands.
                        CameraBrand matchingBrand = null;
                        foreach (var brand in CameraBrands)
                        {
                            if (null != brand && brand.CameraType == cameraConfig["cameraType"])
                            {
                                matchingBrand = brand;
                                break;
                            }
                        }
                        if (null != matchingBrand)
                        {
                            var model = matchingBrand.CreateCameraModel(cameraConfig);
                            model.PreviewMode = cameraConfig["previewMode"] == "True";
                            model.UdpMode = cameraConfig["udpMode"] == "True";
                            CameraList.Add(model);
                            cameraKeyNames.Add(subKeys[i]);
                        }
                    }
                }
            }
            else
            {
                // On first run this creates the key, so saving always has a parent key to write
                // under.
                cameraKey = Registry.CurrentUser.CreateSubKey(regPath);
            }
        }

        /// <summary>
        /// Order matters here. All subkeys loaded at startup are deleted first, then the list is
        /// written as Camera0 to CameraN-1 in list order. Deletions and reordering are therefore
        /// reflected by renumbering. Each model closes its own subkey.
        /// </summary>
        public void SaveToRegistry()
        {
            while (cameraKeyNames.Count > 0)
            {
                string keyName = cameraKeyNames[0];
                cameraKey.DeleteSubKey(keyName);
                cameraKeyNames.RemoveAt(0);
            }

            for (int i = 0; i < CameraList.Count; i++)
            {
                IpCameraModel model = CameraList[i];
                string subKeyName = "Camera" + i;
                RegistryKey subKey = cameraKey.CreateSubKey(subKeyName);
                subKey.SetValue("PreviewMode", model.PreviewMode ? 1 : 0, RegistryValueKind.DWord);
                subKey.SetValue("UdpMode", model.UdpMode ? 1 : 0, RegistryValueKind.DWord);
                model.SaveToRegistry(subKey);
            }
        }
    }
}
