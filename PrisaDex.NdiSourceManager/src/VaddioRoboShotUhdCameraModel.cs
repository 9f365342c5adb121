namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Vaddio RoboSHOT UHD source: reached, built and saved like the ClearSHOT USB one, under its own
    /// CameraType.
    /// </summary>
    public class VaddioRoboShotUhdCameraModel : VaddioClearShotUsbCameraModel
    {
        public VaddioRoboShotUhdCameraModel()
        {
        }

        public VaddioRoboShotUhdCameraModel(string cameraName, string memo, string ip, string username, string password, int port, string cameraPath)
            : base(cameraName, memo, ip, username, password, port, cameraPath)
        {
        }

        public override string CameraType
        {
            get
            {
                return "Vaddio RoboSHOT UHD";
            }
        }

        public override object Clone()
        {
            return CopyModes(new VaddioRoboShotUhdCameraModel(CameraName, Memo, Ip, Username, Password, Port, CameraPath));
        }
    }
}
