/*
 * Builds webstream or file sources, which need only a name, a memo and an address.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    public class WebstreamCameraBrand : CameraBrand
    {
        public override string ToString()
        {
            // This label is the text shown for the brand, while CameraType stays "Webstream".
            return "Webstream or File";
        }

        public override string CameraType
        {
            get { return "Webstream"; }
        }

        public override IpCameraModel CreateCameraModel()
        {
            return new WebstreamCameraModel();
        }

        public override IpCameraModel CreateCameraModel(Dictionary<string, string> cameraConfig)
        {
            // Only the "name", "memo" and "ip" keys are read; any others are ignored.
            return new WebstreamCameraModel(cameraConfig["name"], cameraConfig["memo"], cameraConfig["ip"]);
        }
    }
}
