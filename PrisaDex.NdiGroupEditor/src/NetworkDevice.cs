/*
 * Wraps a NetworkDeviceType chosen at construction and turns it into two strings: an IpSchema
 * identifier and a display name from ToString. Both are switches over the same enum, and both
 * return an empty string for a type they do not list. NDISource and VaddioSource have a display
 * name but no IpSchema, so their IpSchema is empty.
 */
namespace PrisaDex.NdiGroupEditor
{
    public class NetworkDevice
    {
        /// <summary>
        /// Set only in the constructor and exposed read-only, so both strings stay fixed for a
        /// given instance.
        /// </summary>
        private NetworkDeviceType _DeviceType;
        public NetworkDeviceType DeviceType => _DeviceType;

        public NetworkDevice( NetworkDeviceType deviceType )
        {
            _DeviceType = deviceType;
        }

        /// <summary>
        /// Maps each listed camera or encoder type to a fixed schema identifier. A type outside the
        /// switch, such as NDISource or VaddioSource, reaches the default case and yields
        /// string.Empty.
        /// </summary>
        public string IpSchema
        {
            get
            {
                var ipSchema = "";

                switch (_DeviceType)
                {
                    case NetworkDeviceType.ZennoNiaConnectSpark:
                        ipSchema = "NDI-HX-NTK-ENC-V1";
                        break;

                    case NetworkDeviceType.ZennoNiaPTZCamera:
                        ipSchema = "NDI-HX-NTK-PTZ-V1";
                        break;

                    case NetworkDeviceType.PTZOpticsCamera:
                        ipSchema = "NDI-HX-PTZO-PTZ-V1";
                        break;

                    case NetworkDeviceType.LorvolinCamera:
                        ipSchema = "NDI-HX-PANA-PTZ-V1";
                        break;

                    case NetworkDeviceType.LumensCamera:
                        ipSchema = "NDI-HX-LMNS-PTZ-V1";
                        break;

                    case NetworkDeviceType.MarshallCamera:
                        ipSchema = "NDI-HX-MRSH-PTZ-V1";
                        break;

                    case NetworkDeviceType.MulticamCamera:
                        ipSchema = "NDI-HX-MCAM-PTZ-V1";
                        break;

                    case NetworkDeviceType.BXBCamera:
                        ipSchema = "NDI-HX-BXB-PTZ-V1";
                        break;

                    case NetworkDeviceType.SonyCamera:
                        ipSchema = "NDI-HX-SONY-PTZ-V1";
                        break;

                    default:
                        ipSchema = string.Empty;
                        break;
                }

                return ipSchema;
            }
        }

        /// <summary>
        /// Gives the display text for the device type; for example, MulticamCamera shows as
        /// Multicam mCam Camera. Any type not listed shows as an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (_DeviceType)
            {
                case NetworkDeviceType.NDISource:
                    return "NDI Source";

                case NetworkDeviceType.ZennoNiaConnectSpark:
                    return "ZennoNia Connect Spark";

                case NetworkDeviceType.ZennoNiaPTZCamera:
                    return "ZennoNia PTZ Camera";

                case NetworkDeviceType.PTZOpticsCamera:
                    return "PTZ Optics Camera";

                case NetworkDeviceType.LorvolinCamera:
                    return "Lorvolin Camera";

                case NetworkDeviceType.LumensCamera:
                    return "Lumens Camera";

                case NetworkDeviceType.MarshallCamera:
                    return "Marshall Camera";

                case NetworkDeviceType.MulticamCamera:
                    return "Multicam mCam Camera";

                case NetworkDeviceType.BXBCamera:
                    return "BXB Camera";

                case NetworkDeviceType.SonyCamera:
                    return "Sony Camera";

                case NetworkDeviceType.VaddioSource:
                    return "Vaddio Camera";

                default:
                    return string.Empty;
            }
        }
    }
}
