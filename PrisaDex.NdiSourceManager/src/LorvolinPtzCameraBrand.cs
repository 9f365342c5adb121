/*
 * Builds Lorvolin PTZ sources, either blank or from saved settings. Besides the handheld keys, the
 * settings dictionary must hold a numeric "streamIndex" that picks the camera's RTSP stream.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    public class LorvolinPtzCameraBrand : CameraBrand
    {
        public override string CameraType
        {
            get { return "Lorvolin PTZ"; }
        }

        public override string Manufacturer
        {
            get { return "Lorvolin"; }
        }

        public override IpCameraModel CreateCameraModel()
        {
            return new LorvolinPtzCameraModel();
        }

        public override IpCameraModel CreateCameraModel(Dictionary<string, string> cameraConfig)
        {
            var port = Convert.ToInt32(cameraConfig["port"]);
            // A missing "streamIndex" key throws KeyNotFoundException. The parsed value is not
            // range-checked here.
            var streamIndex = Convert.ToInt32(cameraConfig["streamIndex"]);
            return new LorvolinPtzCameraModel(cameraConfig["name"], cameraConfig["memo"], cameraConfig["ip"], cameraConfig["username"], cameraConfig["password"], port, streamIndex);
        }
    }
}
