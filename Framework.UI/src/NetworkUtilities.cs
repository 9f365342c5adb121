using System.Net;

namespace Framework.UI
{
    public static class NetworkUtilities
    {
        /// <summary>
        /// This machine's host name, as other machines on the network reach it.
        /// </summary>
        public static string GetComputerName()
        {
            return Dns.GetHostName();
        }
    }
}
