using System.Text.RegularExpressions;
using Framework.UI.Commands;

namespace PrisaDex.NdiGroupEditor
{
    /// <summary>
    ///  Type of group contained in category.
    /// </summary>
    public enum GroupType
    {
        /// <summary>
        /// Group is output only type.
        /// </summary>
        Output,
        /// <summary>
        /// Group is receiving type.
        /// </summary>
        Receive,
    }

    /// <summary>
    /// The numeric values are stored as DeviceIndex and used as list positions, so reordering or
    /// inserting members changes which device a stored index means.
    /// </summary>
    public enum NetworkDeviceType
    {
        NDISource,
        BXBCamera,
        LumensCamera,
        MarshallCamera,
        MulticamCamera,
        ZennoNiaConnectSpark,
        ZennoNiaPTZCamera,
        LorvolinCamera,
        PTZOpticsCamera,
        SonyCamera,
        VaddioSource
    }
}
