using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace FrameWork.Versions.Base.CLR
{
    /// <summary>
    /// Machine identities and unlock-code binding behind add-on feature licences.
    /// </summary>
    public partial class PluginFeature
    {
        /// <summary>
        /// The machine's hardware id number <paramref name="index"/>: the addresses of its
        /// network adapters in a fixed order, each repeated to 19 characters or more, as long as
        /// the expiry ticks FeatureRegistration's cipher keys with it (the caller pads the unlock
        /// code the same way). Past the last adapter the id is empty, which ends a caller's
        /// search through the ids.
        /// </summary>
        public static string HardwareId(int index)
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Length > 0 && a.Any(c => c != '0'))
                .Distinct()
                .OrderBy(a => a, StringComparer.Ordinal)
                .ToList();

            if (index < 0 || index >= addresses.Count)
                return string.Empty;
            string id = addresses[index];
            while (id.Length < 19) id += id;
            return id;
        }

        /// <summary>
        /// The unlock code as stored for this machine: keyed by the hardware id, so a stored code
        /// copied to another machine does not match there.
        /// </summary>
        public static string UnlockCode(string code, string hardwareId)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(hardwareId)))
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(code))).Replace("-", "");
        }
    }
}
