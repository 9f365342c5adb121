/*
 * Wraps Win32 networking calls from mpr.dll, Netapi32.dll and shlwapi.dll for three jobs: mapping
 * or unmapping a drive letter to a share, listing a server's shares, and turning a local or mapped
 * path into its UNC name. The connect and disconnect wrappers return null on success and otherwise
 * a text found in ERROR_LIST through getErrorForNumber. Share listing asks NetShareEnum for every
 * entry in one native buffer, copies each record into a managed struct, filters by share type and
 * then frees the buffer. UNC lookup calls WNetGetUniversalName twice: first to learn the buffer
 * size, then to fill a buffer of that size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
///     DllImport class over the Win32 API
///     to map a network drive to a drive letter
///     that Explorer can use.
/// </summary>
namespace Components.UI.VideoControls.API
{
  public static class WNetConnectionMethods
  {
    #region Fields

    /// <summary>
    /// Values below are bit flags and are combined with |; RESOURCETYPE_DISK is the only value
    /// written to NETRESOURCE.dwType here.
    /// </summary>
    public const int RESOURCETYPE_DISK = 0x00000001;
    public const int CONNECT_UPDATE_PROFILE = 0x00000001;
    public const int CONNECT_INTERACTIVE = 0x00000008;
    public const int CONNECT_PROMPT = 0x00000010;
    public const int CONNECT_REDIRECT = 0x00000080;
    public const int CONNECT_COMMANDLINE = 0x00000800;
    public const int CONNECT_CMD_SAVECRED = 0x00001000;

    /// <summary>
    /// Passed as prefmaxlen so NetShareEnum allocates a buffer large enough for all entries, which
    /// lets both enumerators read everything in one call without reusing resume_handle.
    /// </summary>
    public const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;
    // Status Codes
    public const int NERR_Success = 0;
    // Error Codes
    private const int NO_ERROR = 0;
    private const int ERROR_ACCESS_DENIED = 5;
    private const int ERROR_ALREADY_ASSIGNED = 85;
    private const int ERROR_BAD_DEVICE = 1200;
    private const int ERROR_BAD_NET_NAME = 67;
    private const int ERROR_BAD_PROVIDER = 1204;
    private const int ERROR_CANCELLED = 1223;
    private const int ERROR_EXTENDED_ERROR = 1208;
    private const int ERROR_INVALID_ADDRESS = 487;
    private const int ERROR_INVALID_PARAMETER = 87;
    private const int ERROR_INVALID_PASSWORD = 1216;
    private const int ERROR_MORE_DATA = 234;
    private const int ERROR_NO_MORE_ITEMS = 259;
    private const int ERROR_NO_NET_OR_BAD_PATH = 1203;
    private const int ERROR_NO_NETWORK = 1222;
    private const int ERROR_BAD_PROFILE = 1206;
    private const int ERROR_CANNOT_OPEN_PROFILE = 1205;
    private const int ERROR_DEVICE_IN_USE = 2404;
    private const int ERROR_NOT_CONNECTED = 2250;
    private const int ERROR_OPEN_FILES = 2401;

    /// <summary>
    /// Lookup table for getErrorForNumber, which scans it in order and returns the first entry
    /// whose code matches.
    /// </summary>
    private static ErrorClass[] ERROR_LIST = new ErrorClass[] {
            new ErrorClass(ERROR_ACCESS_DENIED, "Error: Access Denied"),
            new ErrorClass(ERROR_ALREADY_ASSIGNED, "Error: Already Assigned"),
            new ErrorClass(ERROR_BAD_DEVICE,"Error: Bad Device"),
            new ErrorClass(ERROR_BAD_NET_NAME,"Error: Bad Net Name"),
            new ErrorClass(ERROR_BAD_PROVIDER,"Error: Bad Provider"),
            new ErrorClass(ERROR_CANCELLED,"Error: Cancelled"),
            new ErrorClass(ERROR_EXTENDED_ERROR,"Error: Extended Error"),
            new ErrorClass(ERROR_INVALID_ADDRESS,"Error: Invalid Address"),
            new ErrorClass(ERROR_INVALID_PARAMETER,"Error: Invalid Parameter"),
            new ErrorClass(ERROR_INVALID_PASSWORD,"Error: Invalid Password"),
            new ErrorClass(ERROR_MORE_DATA,"Error: More Data"),
            new ErrorClass(ERROR_NO_MORE_ITEMS,"Error: No More Items"),
            new ErrorClass(ERROR_NO_NET_OR_BAD_PATH ,"Error: No Net Or Bad Path"),
            new ErrorClass(ERROR_NO_NETWORK,"Error: No Network"),
            new ErrorClass(ERROR_BAD_PROFILE,"Error: Bad Profile"),
            new ErrorClass(ERROR_CANNOT_OPEN_PROFILE,"Error: Cannot Open Profile"),
            new ErrorClass(ERROR_DEVICE_IN_USE,"Error: Device In Use"),
            new ErrorClass(ERROR_EXTENDED_ERROR,"Error: Extended Error"),
            new ErrorClass(ERROR_NOT_CONNECTED,"Error: Not Connected"),
            new ErrorClass(ERROR_OPEN_FILES,"Error: Open Files")};

    #endregion Fields

    #region Structs

    /// <summary>
    /// Pairs a native error code with the message returned to callers.
    /// </summary>
    private struct ErrorClass
    {
      #region Fields

      public int num;
      public string message;

      #endregion Fields

      #region Constructors

      public ErrorClass(int num, string message)
      {
        this.num = num;
        this.message = message;
      }

      #endregion Constructors
    } // ErrorClass

    // DllImport declarations
    [StructLayout(LayoutKind.Sequential)]
    public class NETRESOURCE
    {
      /// <summary>
      /// Fields follow the native NETRESOURCE order, and sequential layout keeps that order when
      /// the object is marshalled; ConnectToRemote sets only dwType, lpRemoteName and lpLocalName.
      /// </summary>
      public int dwScope = 0;
      public int dwType = 0;
      public int dwDisplayType = 0;
      public int dwUsage = 0;
      public string lpLocalName = "";
      public string lpRemoteName = "";
      public string lpComment = "";
      public string lpProvider = "";
    } // NETRESOURCE

    /// <summary>
    /// Passed as dwInfoLevel to WNetGetUniversalName; GetUNCPath only uses UniversalName.
    /// </summary>
    public enum InfoLevel
    {
      UniversalName = 1,
      RemoteName = 2
    }

    #endregion Structs

    #region DLL Imports

    /// <summary>
    /// The managed name differs from the native function: EntryPoint binds this declaration to
    /// WNetUseConnection. ConnectToRemote always passes null for the last three arguments.
    /// </summary>
    [DllImport("mpr.dll", EntryPoint = "WNetUseConnection")]
    public static extern int WNetAddConnection3(
        IntPtr hWndOwner,
        NETRESOURCE lpNetResource,
        string lpPassword,
        string lpUserName,
        int dwFlags,
        string lpAccessName,
        string lpBufferSize,
        string lpResult);

    [DllImport("mpr.dll")]
    public static extern int WNetCancelConnection2(
        string lpName,
        int dwFlags,
        bool bForce);

    /// <summary>
    /// Holds a single string pointer, so Marshal.SizeOf gives only the pointer size. That is too
    /// small for the name data and makes the first call in GetUNCPath report ERROR_MORE_DATA with
    /// the size it needs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct UNIVERSAL_NAME_INFO
    {
      [MarshalAs(UnmanagedType.LPTStr)]
      public string lpUniversalName;
    }

    /// <summary>
    /// Overload used for the size probe; the struct is passed by reference.
    /// </summary>
    [DllImport("mpr.dll", CharSet = CharSet.Auto)]
    public static extern int WNetGetUniversalName(string lpLocalPath, InfoLevel dwInfoLevel, ref UNIVERSAL_NAME_INFO lpBuffer, ref int lpBufferSize);

    /// <summary>
    /// Overload used for the real read into an unmanaged buffer sized by the probe.
    /// </summary>
    [DllImport("mpr.dll", CharSet = CharSet.Auto)]
    public static extern int WNetGetUniversalName(string lpLocalPath, InfoLevel dwInfoLevel, IntPtr lpBuffer, ref int lpBufferSize);

    #endregion DLL Imports

    #region Connect remembered

    /// <summary>
    /// Unknown codes give "Error: Unknown, " plus the number, e.g. 1234 gives "Error: Unknown,
    /// 1234".
    /// </summary>
    private static string getErrorForNumber(int errNum)
    {
      foreach (ErrorClass er in ERROR_LIST)
      {
        if (er.num == errNum) return er.message;
      }
      return "Error: Unknown, " + errNum;
    }

    /// <summary>
    /// Same as the five-argument overload with promptUser false, so the given credentials are used
    /// and the mapping is saved.
    /// </summary>
    public static string ConnectToRemote(string remoteUNC, string mappedDrive, string username, string password)
    {
      return ConnectToRemote(remoteUNC, mappedDrive, username, password, false);
    }

    /// <summary>
    /// Returns null on success, otherwise a message text. With promptUser, Windows asks for
    /// credentials. Without it, the given username and password are used, and the mapping is saved
    /// in the user profile so it comes back at the next logon.
    /// </summary>
    public static string ConnectToRemote(string remoteUNC, string mappedDrive, string username, string password, bool promptUser)
    {
      NETRESOURCE nr = new NETRESOURCE();
      nr.dwType = RESOURCETYPE_DISK;
      nr.lpRemoteName = remoteUNC;
      nr.lpLocalName = mappedDrive;

      int ret;
      // Interactive flags are 0x8 | 0x10 = 0x18 and empty credentials are sent. The other branch
      // sends 0x1000 | 0x1 = 0x1001 with the caller's credentials.
      if (promptUser)
        ret = WNetAddConnection3(IntPtr.Zero, nr, "", "", CONNECT_INTERACTIVE | CONNECT_PROMPT, null, null, null);
      else
        ret = WNetAddConnection3(IntPtr.Zero, nr, password, username, CONNECT_CMD_SAVECRED | CONNECT_UPDATE_PROFILE, null, null, null);

      // Zero is NO_ERROR; any other code is turned into text.
      if (ret == 0) return null;
      return getErrorForNumber(ret);
    }

    public static string DisconnectRemote(string mappedDrive)
    {
      // CONNECT_UPDATE_PROFILE also drops the remembered mapping, and bForce false does not force
      // the disconnect. The null-or-message result is the same as ConnectToRemote.
      int ret = WNetCancelConnection2(mappedDrive, CONNECT_UPDATE_PROFILE, false);
      if (ret == 0) return null;
      return getErrorForNumber(ret);
    }

    #endregion Connect remembered

    #region Network shares

    // We need a Platform Invoke (P/Invoke) declaration so that the .NET CLR will let us call the API routine
    [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
    private static extern int NetShareEnum(
         StringBuilder ServerName,
         int level,
         ref IntPtr bufPtr,
         uint prefmaxlen,
         ref int entriesread,
         ref int totalentries,
         ref int resume_handle);

    /// <summary>
    /// Releases the buffer that NetShareEnum allocated; the enumerators call it only after every
    /// record has been copied out.
    /// </summary>
    [DllImport("Netapi32.dll", SetLastError = true)]
    public static extern int NetApiBufferFree(IntPtr Buffer);

    /// <summary>
    /// Mirrors the native level-1 share record; the Unicode char set matches the Unicode
    /// NetShareEnum import. ToString gives the share name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_1
    {
      public string shi1_netname;
      public uint shi1_type;
      public string shi1_remark;

      public SHARE_INFO_1(string sharename, uint sharetype, string remark)
      {
        this.shi1_netname = sharename;
        this.shi1_type = sharetype;
        this.shi1_remark = remark;
      }

      public override string ToString()
      {
        return shi1_netname;
      }
    }

    /// <summary>
    /// Mirrors the native level-2 record, which adds permissions, user counts, local path and
    /// password. ToString gives the path, not the name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_2
    {
      public string shi2_netname;
      public uint shi2_type;
      public string shi2_remark;
      public uint shi2_permissions;
      public uint shi2_max_users;
      public uint shi2_current_users;
      public string shi2_path;
      public string shi2_passwd;

      public SHARE_INFO_2(string sharename, uint sharetype, string remark,
          uint permissions, uint max_users, uint current_users, string path, string pass)
      {
        this.shi2_netname = sharename;
        this.shi2_type = sharetype;
        this.shi2_remark = remark;
        this.shi2_permissions = permissions;
        this.shi2_max_users = max_users;
        this.shi2_current_users = current_users;
        this.shi2_path = path;
        this.shi2_passwd = pass;
      }

      public override string ToString()
      {
        return shi2_path;
      }
    }

    // Status Codes
    private enum NetError : uint
    {
      // Success
      NERR_Success = 0,
      // Base of network error code
      NERR_BASE = 2100,
      // The device or directory does not exist.
      NERR_UnknownDevDir = (NERR_BASE + 16),
      // The sharename is already in use.
      NERR_DuplicateShare = (NERR_BASE + 18),
      // Buffer too small
      NERR_BufTooSmall = (NERR_BASE + 23)
    }

    /// <summary>
    /// The low byte (STYPE_MASK) holds the share kind, and the high bit (STYPE_SPECIAL) marks
    /// special shares.
    /// </summary>
    private enum SHARE_TYPE : uint
    {
      STYPE_DISKTREE = 0,
      STYPE_PRINTQ = 1,
      STYPE_DEVICE = 2,
      STYPE_IPC = 3,
      STYPE_MASK = 0xFF,
      STYPE_SPECIAL = 0x80000000
    }

    /// <summary>
    /// Lists a server's shares at level 1 and leaves out those with the special bit set. On failure
    /// it returns one sentinel entry instead of throwing.
    /// </summary>
    public static SHARE_INFO_1[] EnumNetShares(string Server)
    {
      List<SHARE_INFO_1> ShareInfos = new List<SHARE_INFO_1>();
      int entriesread = 0;
      int totalentries = 0;
      int resume_handle = 0;
      // Stride between records: records sit back to back, so entry i starts at bufPtr + i *
      // structSize.
      int structSize = Marshal.SizeOf(typeof(SHARE_INFO_1));
      IntPtr bufPtr = IntPtr.Zero;
      int ret = NetShareEnum(new StringBuilder(Server), 1, ref bufPtr, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume_handle);
      if (ret == NO_ERROR)
      {
        IntPtr currentPtr = bufPtr;
        for (int i = 0; i < entriesread; i++)
        {
          SHARE_INFO_1 shi1 = (SHARE_INFO_1)Marshal.PtrToStructure(currentPtr, typeof(SHARE_INFO_1));
          currentPtr = new IntPtr(currentPtr.ToInt64() + structSize);
          // Only the special bit is tested here, so print, device and IPC shares without that bit
          // are kept.
          if ((shi1.shi1_type & (uint)SHARE_TYPE.STYPE_SPECIAL) == 0)
          {
            ShareInfos.Add(shi1);
          }
        }
        // PtrToStructure has already copied the strings into managed strings, so freeing the
        // native buffer leaves the returned records valid.
        NetApiBufferFree(bufPtr);
        return ShareInfos.ToArray();
      }
      else
      {
        // On failure the result holds one entry named "ERROR=" plus the code, e.g. "ERROR=53",
        // with type 10 and an empty remark.
        ShareInfos.Add(new SHARE_INFO_1("ERROR=" + ret.ToString(), 10, string.Empty));
        return ShareInfos.ToArray();
      }
    }

    /// <summary>
    /// Same pattern as EnumNetShares at level 2, but keeps only non-special disk shares.
    /// </summary>
    public static SHARE_INFO_2[] EnumerateNetworkShares(string Server)
    {
      List<SHARE_INFO_2> ShareInfos = new List<SHARE_INFO_2>();
      int entriesread = 0;
      int totalentries = 0;
      int resume_handle = 0;
      int structSize = Marshal.SizeOf(typeof(SHARE_INFO_2));
      IntPtr bufPtr = IntPtr.Zero;
      int ret = NetShareEnum(new StringBuilder(Server), 2, ref bufPtr, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume_handle);
      if (ret == NO_ERROR)
      {
        IntPtr currentPtr = bufPtr;
        for (int i = 0; i < entriesread; i++)
        {
          SHARE_INFO_2 shi2 = (SHARE_INFO_2)Marshal.PtrToStructure(currentPtr, typeof(SHARE_INFO_2));
          currentPtr = new IntPtr(currentPtr.ToInt64() + structSize);
          // Both tests must pass: the special bit is clear and the low byte is 0 (STYPE_DISKTREE),
          // so printers (1), devices (2) and IPC (3) are dropped.
          if ((shi2.shi2_type & (uint)SHARE_TYPE.STYPE_SPECIAL) == 0 && (shi2.shi2_type & (uint)SHARE_TYPE.STYPE_MASK) == 0)
          {
            ShareInfos.Add(shi2);
          }
        }
        NetApiBufferFree(bufPtr);
        return ShareInfos.ToArray();
      }
      else
      {
        // Failure sentinel as in EnumNetShares, with every other field zero or empty.
        ShareInfos.Add(new SHARE_INFO_2("ERROR=" + ret.ToString(), 10, string.Empty, 0, 0, 0, string.Empty, string.Empty));
        return ShareInfos.ToArray();
      }
    }

    #endregion Network shares

    #region Universal (UNC) names for paths

    /// <summary>
    /// Returns the UNC form of a path on a mapped drive. It returns null when the first call does
    /// not report ERROR_MORE_DATA or the second call fails, because ni keeps its default null
    /// string.
    /// </summary>
    public static string GetUNCPath(string drive)
    {
      UNIVERSAL_NAME_INFO ni = new UNIVERSAL_NAME_INFO();
      int ret = 0;
      int bufferSize = Marshal.SizeOf(ni);

      // Size probe: on ERROR_MORE_DATA the API writes the required byte count into bufferSize.
      if (ERROR_MORE_DATA == WNetGetUniversalName(drive, InfoLevel.UniversalName, ref ni, ref bufferSize))
      {
        IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
        try
        {
          ret = WNetGetUniversalName(drive, InfoLevel.UniversalName, buffer, ref bufferSize);
          if (ret == NO_ERROR)
          {
            // The struct at the start of the buffer points at the string stored later in the same
            // buffer; it is copied into a managed string before the finally block frees the
            // memory.
            ni = (UNIVERSAL_NAME_INFO)Marshal.PtrToStructure(buffer, typeof(UNIVERSAL_NAME_INFO));
          }
        }
        finally
        {
          Marshal.FreeHGlobal(buffer);
        }
      }
      return ni.lpUniversalName;
    }

    [DllImport("shlwapi.dll", EntryPoint = "PathIsUNCW", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern bool PathIsUNC([MarshalAs(UnmanagedType.LPWStr)] string pszPath);

    /// <summary>
    /// True either for UNC syntax, e.g. \\server\share, or for a path that resolves to a UNC name
    /// through a mapped drive, e.g. a path on a mapped Z: drive.
    /// </summary>
    public static bool IsUNCPath(string path)
    {
      if (PathIsUNC(path)) return true;
      if (!string.IsNullOrEmpty(GetUNCPath(path))) return true;
      return false;
    }

    #endregion Universal (UNC) names for paths
  }
}
