/*
 * Tracks free space on the drives that hold recording directories and grades it against three byte
 * thresholds. A static constructor builds the single shared instance, and its constructor calls
 * UpdateDrives to choose acceptable drives and seed the cache through GetDriveSpaceInfo. Space
 * figures live in a static cache of DriveSpaceInfo entries, refreshed at most every 30 seconds and
 * exposed as the read-only Drives collection for binding. Later UpdateDrives calls compare
 * readiness and sizes with the previous call and raise DrivesChanged on a difference, while
 * GetDrviesRestriction grades the cached free space.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Components.UI.Config;

namespace Components.UI.Record.Drives
{
	/// <summary>
	/// Severity grades from GetDrviesRestriction; NotReady also covers a space lookup that throws
	/// or returns nothing.
	/// </summary>
	public enum DriveRestriction
	{
		Ok,
		Warning,
		PreFatal,
		Fatal,
		NotReady,
	}

	public class DriveManager
	{
		/// <summary>
		/// Keyed by lower-cased drive name; each entry added here is also appended to _drivesList,
		/// so both hold the same drives.
		/// </summary>
		static Dictionary<string, DriveSpaceInfo> DriveSpaceInfoCache = new Dictionary<string, DriveSpaceInfo>();
		static ObservableCollection<DriveSpaceInfo> _drivesList = new ObservableCollection<DriveSpaceInfo>();

		public static DriveManager Singleton { get; private set; }

		public ulong MinWarningSpace { get; private set; }
		public ulong MinPreWorkingSpace { get; private set; }
		public ulong MinWorkingSpace { get; private set; }

		public bool IncludeRemovables { get; private set; }
		public bool IncludeNetworks { get; private set; }
		public bool ExcludeFAT32 { get; private set; }
		
		public DriveInfo[] AcceptableDrives { get; set; }
		/// <summary>
		/// Parallel to AcceptableDrives by index, as are lastFreeSpace and lastTotalSize;
		/// UpdateDrives rewrites all of them together.
		/// </summary>
		public bool[] DrivesStatus { get; set; }
		long[] lastFreeSpace;
		long[] lastTotalSize;

		public event EventHandler DrivesChanged;

		DriveManager(ulong minWarningSpace, ulong minPreWorkingSpace, ulong minWorkingSpace, bool includeRemovables, bool includeNetworks, bool excludeFAT32)
		{
			this.MinWarningSpace = minWarningSpace;
			this.MinPreWorkingSpace = minPreWorkingSpace;
			this.MinWorkingSpace = minWorkingSpace;

			this.IncludeRemovables = includeRemovables;
			this.IncludeNetworks = includeNetworks;
			this.ExcludeFAT32 = excludeFAT32;

			this.UpdateDrives();
		}

		/// <summary>
		/// Static field initializers run before this body, so the cache and list exist when the
		/// instance constructor fills them. Thresholds follow the constructor's order (warning,
		/// pre-working, working), with warning the largest so the grading can test from most to
		/// least severe.
		/// </summary>
		static DriveManager()
		{
			Drives = new ReadOnlyObservableCollection<DriveSpaceInfo>(_drivesList);
			Singleton = new DriveManager(
				2254857830,
				524288000,
				419430400,
				true,
				true,
				false);
		}

		/// <summary>
		/// Returns without change when no Input directory is configured. The first full call fixes
		/// the set of drives; later calls only re-read those same drive names.
		/// </summary>
		public void UpdateDrives()
		{
			// Reduces each record directory to its lower-cased root, so a path on drive D becomes
			// "d:\", and drops empty entries.
			string[] knownDirs = DirectoryProperties.GetAllRecordDirectories(true)
				.Select(x => string.IsNullOrEmpty(x) ? string.Empty : Path.GetPathRoot(x).ToLower())
				.Where(x => !string.IsNullOrEmpty(x))
				.ToArray();

			string recordPath = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Input);
			if (string.IsNullOrEmpty(recordPath))
				return;

			var recordDrive = Path.GetPathRoot(recordPath);

			if (this.AcceptableDrives == null)
			{
				// FAT32 is rejected only when ExcludeFAT32 is set, CD-ROM always; fixed drives are
				// kept, removable and RAM drives only with IncludeRemovables, network drives only
				// with IncludeNetworks.
				this.AcceptableDrives = knownDirs
					.Select(x => new DriveInfo(x))
					.Where(x =>
						((this.ExcludeFAT32 && x.DriveFormat == "FAT32") ? false :
						(((x.DriveType == DriveType.CDRom) ? false :
						(
							((x.DriveType == DriveType.Fixed) ? true : 
							(this.IncludeRemovables && (x.DriveType == DriveType.Removable || x.DriveType == DriveType.Ram))) ||
							(this.IncludeNetworks && (x.DriveType == DriveType.Network)))))))
					.ToArray();
				// Falls back to drive C when no root passes the filter, so the parallel arrays are
				// never empty.
				if (this.AcceptableDrives.Length < 1)
					this.AcceptableDrives = new DriveInfo[] { new DriveInfo("c:") };

				this.DrivesStatus = this.AcceptableDrives.Select(x => x.IsReady).ToArray();
				// Not-ready drives store 0 for both sizes, the same value later calls compare
				// against for a drive that is still not ready.
				this.lastFreeSpace = this.AcceptableDrives.Select((x, i) => this.DrivesStatus[i] ? x.AvailableFreeSpace : 0L).ToArray();
				this.lastTotalSize = this.AcceptableDrives.Select((x, i) => this.DrivesStatus[i] ? x.TotalSize : 0L).ToArray();

				foreach (var drive in AcceptableDrives)
					GetDriveSpaceInfo(drive.Name);
			}
			else
			{
				var newDriveInfo = new DriveInfo[AcceptableDrives.Length];

				bool trigger = false;
				for (int i = 0; i < this.AcceptableDrives.Length; i++)
				{
					var item = this.AcceptableDrives[i];
					var newItem = new DriveInfo(this.AcceptableDrives[i].Name);
					var oldStatus = this.DrivesStatus[i];
					var newStatus = newItem.IsReady;

					newDriveInfo[i] = newItem;
					this.DrivesStatus[i] = newStatus;
					long newFree = newStatus ? newItem.AvailableFreeSpace : 0L;
					long newTotal = newStatus ? newItem.TotalSize : 0L;
					// Size differences count only while the drive is ready; a change in readiness
					// triggers on its own. Example: 10 GB free last call, 9 GB now, still ready,
					// so trigger.
					if (newStatus != oldStatus ||
						(newStatus &&
						(newFree != this.lastFreeSpace[i] ||
						newTotal != this.lastTotalSize[i])))
					{
						trigger = true;
					}
					this.lastFreeSpace[i] = newFree;
					this.lastTotalSize[i] = newTotal;
				}
				this.AcceptableDrives = newDriveInfo;
				// DrivesChanged fires at most once per call, after all arrays hold the new values.
				if (trigger)
					this.DrivesChanged?.Invoke(this, new EventArgs());
            }
		}

		[DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
		public static extern long StrFormatByteSize(
			long fileSize,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder buffer, int bufferSize);

		/// <summary>
		/// Checks drives in the given order and returns the grade of the first drive that is not
		/// Ok, with outDrive naming it. When all are Ok, outDrive is the last drive, and it stays
		/// null for an empty array. Example with the default thresholds: 450000000 free bytes is
		/// not below 419430400 but is below 524288000, so PreFatal.
		/// </summary>
		public DriveRestriction GetDrviesRestriction(string[] drives, out string outDrive)
		{
			outDrive = null;
			foreach (var name in drives)
			{
				outDrive = name;
				DriveSpaceInfo driveInfo = null;
				try
				{
					driveInfo = GetDriveSpaceInfo(name);
				}
				catch
				{
					return DriveRestriction.NotReady;
				}
				if (driveInfo == null || !driveInfo.IsReady)
					return DriveRestriction.NotReady;

				var quickSize = driveInfo.AvailableFreeSpace;
				if (quickSize < MinWorkingSpace)
					return DriveRestriction.Fatal;
				if (quickSize < MinPreWorkingSpace)
					return DriveRestriction.PreFatal;
				if (quickSize < MinWarningSpace)
					return DriveRestriction.Warning;
			}

			return DriveRestriction.Ok;
		}

		/// <summary>
		/// Removes every double quote so a path cannot end the quoted arguments that CreateLink
		/// builds.
		/// </summary>
		static string StripQuotes(string value)
		{
			return value == null ? null : value.Replace("\"", string.Empty);
		}

		/// <summary>
		/// Starts cmd's mklink /J to make destPath a directory junction to sourcePath. It then
		/// starts icacls to grant the current user full control, inherited by files and subfolders,
		/// on the parent folder of sourcePath. Neither process is awaited, and only a failure to
		/// start one reaches the notification.
		/// </summary>
		internal void CreateLink(string sourcePath, string destPath)
		{
			try
			{
				string mainString = "mklink /J \"" + StripQuotes(destPath) + "\" \"" + StripQuotes(sourcePath) + "\"";
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.WindowStyle = ProcessWindowStyle.Hidden;
				psi.RedirectStandardOutput = true;
				psi.UseShellExecute = false;
				psi.CreateNoWindow = true;
				psi.Arguments = " /C " + mainString;
				psi.FileName = "cmd.exe";
				psi.WindowStyle = ProcessWindowStyle.Normal;
				Process.Start(psi);


				Process perm = new Process();
				perm.StartInfo.FileName = "Icacls.exe";
				perm.StartInfo.Arguments = string.Format("\"{0}\" /grant \"{1}\\{2}:(OI)(CI)F\" /inheritance:e /T /C", Path.GetDirectoryName(StripQuotes(sourcePath)), Environment.UserDomainName, Environment.UserName);
				perm.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				perm.Start();
			}
			catch
			{
				NotificationSystem.Instance.AddMessage("Could not Create Clips Directory Links");
			}
		}

		public static ReadOnlyObservableCollection<DriveSpaceInfo> Drives { get; private set; }

		/// <summary>
		/// Setters raise PropertyChanged only when the value really changes. The volume label is
		/// read once, at construction, and only if the drive is ready then.
		/// </summary>
		public class DriveSpaceInfo : INotifyPropertyChanged
		{
			public DriveSpaceInfo(string drive)
			{
				this.Drive = drive.ToUpper();
				var d = new DriveInfo(drive);
				if (d.IsReady)
					this.VolumeLabel = d.VolumeLabel;
			}

			public string Drive { get; private set; }
			public string VolumeLabel { get; private set; }


			bool _ready;
			public ulong TotalSize
			{
				get => this._total;
				set
				{
					if (this._total == value)
						return;
					this._total = value;
					OnPropertyChanged(nameof(TotalSize));
				}
			}
			ulong _total;
			public ulong AvailableFreeSpace
			{
				get => this._available;
				set
				{
					if (this._available == value)
						return;
					this._available = value;
					OnPropertyChanged(nameof(AvailableFreeSpace));
				}
			}
			ulong _available;
			public bool IsReady
			{
				get => this._ready;
				set
				{
					if (this._ready == value)
						return;
					this._ready = value;
					OnPropertyChanged(nameof(IsReady));
				}
			}

			/// <summary>
			/// Starts at DateTime.MinValue, so the first GetDriveSpaceInfo call refreshes a new
			/// entry at once.
			/// </summary>
			public DateTime UpdateTime { get; set; }

			public override string ToString() => this.Drive;

			public event PropertyChangedEventHandler PropertyChanged;
			protected void OnPropertyChanged(string prop)
			{
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
			}
		}

		public event EventHandler DrivesSpaceChanged;
		/// <summary>
		/// Raises DrivesSpaceChanged with a null sender and refreshes no figures itself.
		/// </summary>
		internal void UpdateDriveSpaceInfos()
		{
			this.DrivesSpaceChanged?.Invoke(null, EventArgs.Empty);
		}

		internal DriveSpaceInfo GetDriveSpaceInfo(string drive)
		{
			return GetDriveSpaceInfo(drive, out _);
        }

        /// <summary>
        /// Returns null for a null or empty name, otherwise the cached entry, created on first use.
        /// updated becomes true only on a refresh that changed readiness or, while ready, either
        /// size.
        /// </summary>
        internal DriveSpaceInfo GetDriveSpaceInfo(string drive, out bool updated)
		{
			updated = false;
			if (string.IsNullOrEmpty(drive))
				return null;
			drive = drive.ToLower();

			DriveSpaceInfo item = null;
			if (!DriveSpaceInfoCache.ContainsKey(drive))
			{
				item = new DriveSpaceInfo(drive);
				DriveSpaceInfoCache.Add(drive, item);
				_drivesList.Add(item);
			}
			else
			{
				item = DriveSpaceInfoCache[drive];
			}

			if ((DateTime.Now - item.UpdateTime).TotalSeconds > 30)
			{
				ulong driveFreeBytes = 0L;
				ulong totalSize = 0L;
				ulong driveTotalBytes = 0L;

				ulong lastTotal = item.TotalSize;
				ulong lastAvail = item.AvailableFreeSpace;
				var lastIsReady = item.IsReady;
				try
				{
					DiskSpaceChecker.QueryDiskSpace(drive,
						ref driveFreeBytes, ref totalSize, ref driveTotalBytes);
					item.TotalSize = totalSize;
					item.AvailableFreeSpace = driveFreeBytes;
					// A zero total counts as not ready; if the query throws, only IsReady changes
					// and the old sizes stay.
					item.IsReady = totalSize != 0;
				}
				catch
				{
					item.IsReady = false;
				}
				if (lastIsReady != item.IsReady ||
					(item.IsReady && (lastTotal != totalSize || lastAvail != driveFreeBytes)))
				{
					updated = true;
				}
				// Stamped even after a failure, so a failing drive is queried at most once every
				// 30 seconds.
				item.UpdateTime = DateTime.Now;
			}

			return item;
		}
	}
}
