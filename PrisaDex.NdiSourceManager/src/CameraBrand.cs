using System.Collections.Generic;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// A kind of source offered in the brand picker; it makes new models and rebuilds saved ones.
    /// </summary>
    public abstract class CameraBrand
    {
        public abstract string CameraType { get; }

        public virtual string Manufacturer
        {
            get { return CameraType; }
        }

        public abstract IpCameraModel CreateCameraModel();
        public abstract IpCameraModel CreateCameraModel(Dictionary<string, string> cameraConfig);

        /// <summary>
        /// What the brand picker shows.
        /// </summary>
        public override string ToString()
        {
            return CameraType;
        }
    }
}
