/*
 * Builds Lorvolin handheld sources, either blank or from a dictionary of saved settings, and
 * reports the "Lorvolin" manufacturer and "Lorvolin Handheld" type strings.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    public class LorvolinHandheldCameraBrand : CameraBrand
    {
        public override string CameraType
        {
            get { return "Lorvolin Handheld"; }
        }

        public override string Manufacturer
        {
            get { return "Lorvolin"; }
        }

        public override IpCameraModel CreateCameraModel()
        {
            return new LorvolinHandheldCameraModel();
        }

        public override IpCameraModel CreateCameraModel(Dictionary<string, string> cameraConfig)
        {
            // Needs the "port", "name", "memo", "ip", "username" and "password" keys; a missing
            // key throws KeyNotFoundException and a non-numeric port throws FormatException.
            var port = Convert.ToInt32(cameraConfig["port"]);
            return new LorvolinHandheldCameraModel(cameraConfig["name"], cameraConfig["memo"], cameraConfig["ip"], cameraConfig["username"], cameraConfig["password"], port);
        }
    }
}
