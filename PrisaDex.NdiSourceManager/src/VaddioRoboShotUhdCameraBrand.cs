/*
 * Builds Vaddio RoboSHOT UHD sources, either blank or from saved settings, and reports the
 * "Vaddio" manufacturer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    public class VaddioRoboShotUhdCameraBrand : CameraBrand
    {
        public override string CameraType
        {
            get { return "Vaddio RoboSHOT UHD"; }
        }

        public override string Manufacturer
        {
            get { return "Vaddio"; }
        }

        public override IpCameraModel CreateCameraModel()
        {
            return new VaddioRoboShotUhdCameraModel();
        }

        public override IpCameraModel CreateCameraModel(Dictionary<string, string> cameraConfig)
        {
            var port = Convert.ToInt32(cameraConfig["port"]);
            // Besides the shared keys, the settings need "cameraPath" and a numeric "port"; a
            // missing key throws KeyNotFoundException.
            return new VaddioRoboShotUhdCameraModel(cameraConfig["name"], cameraConfig["memo"], cameraConfig["ip"], cameraConfig["username"], cameraConfig["password"], port, cameraConfig["cameraPath"]);
        }
    }
}
