using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// Visual tree lookups and network shares of local folders.
    /// </summary>
    public static class UiUtils
    {
        /// <summary>
        /// The nearest visual ancestor of the given type, or null.
        /// </summary>
        public static T GetVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child != null ? VisualTreeHelper.GetParent(child) : null;
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// Shares the folder on the network under the name; false when the share could not be made.
        /// </summary>
        public static bool SharePath(string path, string shareName)
        {
            var info = new SHARE_INFO_2
            {
                shi2_netname = shareName,
                shi2_type = STYPE_DISKTREE,
                shi2_remark = string.Empty,
                shi2_permissions = 0,
                shi2_max_uses = -1,
                shi2_current_uses = 0,
                shi2_path = path,
                shi2_passwd = null
            };
            int parm_err;
            return NetShareAdd(null, 2, ref info, out parm_err) == 0;
        }

        /// <summary>
        /// Removes the network share of that name; false when there was none.
        /// </summary>
        public static bool UnshareSharePath(string shareName)
        {
            return NetShareDel(null, shareName, 0) == 0;
        }

        private const uint STYPE_DISKTREE = 0;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHARE_INFO_2
        {
            public string shi2_netname;
            public uint shi2_type;
            public string shi2_remark;
            public int shi2_permissions;
            public int shi2_max_uses;
            public int shi2_current_uses;
            public string shi2_path;
            public string shi2_passwd;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareAdd(string serverName, int level, ref SHARE_INFO_2 buf, out int parm_err);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareDel(string serverName, string netName, int reserved);
    }
}
