/*
 * Formats a DriveSpaceInfo for display as its drive letter, a readable free-space figure and the
 * volume label. It prefers the manager's refreshed cache entry for the same drive over the bound
 * item. Any other value, and any exception, passes through unchanged, and only one-way conversion
 * is supported.
 */
using System;
using System.Runtime.Remoting;
using System.Text;
using System.Windows.Data;
using System.Windows.Threading;
using Components.UI.Config;

namespace Components.UI.Record.Drives
{
	public class DriveInfoConverter : IValueConverter
	{
		[System.Runtime.InteropServices.DllImport("Shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern long StrFormatByteSize(
		long fileSize,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] StringBuilder buffer, int bufferSize);

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				var item = value as DriveManager.DriveSpaceInfo;
				if (item == null)
					return value;

				// The lookup may refresh the shared cache entry if it is older than 30 seconds; a
				// null result falls back to the bound item's own figures.
				var info = DriveManager.Singleton.GetDriveSpaceInfo(item.Drive);
				if (info == null)
					info = item;

				var buffer = new StringBuilder();
				// The Shlwapi call writes a human-readable form of the byte count into the
				// builder.
				StrFormatByteSize((long)info.AvailableFreeSpace, buffer, buffer.Capacity);

				// Readiness and figures come from the refreshed entry, but the not-ready text uses
				// the bound item's drive name.
				return info.IsReady ?
					$"{info.Drive.ToUpper()} ({buffer.ToString()}) {info.VolumeLabel}" :
					$"{item.Drive.ToUpper()} (Not ready)";
			}
			catch
			{
				return value;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
