using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Components.UI.Config.Config2 {
    /// <summary>
    /// A show whose recordings span several drives. It is kept as "&lt;name&gt;.show" in the show's
    /// folder under the sessions folder, listing each drive with the cameras it records:
    /// &lt;show&gt;&lt;drive name="e:\" camA="1" camB="2" backup="false"/&gt;...&lt;/show&gt;, plus the
    /// drive kept for thumbnails. On each drive the show has a folder at the same place as
    /// under the sessions folder.
    /// </summary>
    public class Show {
        public const string ShowExtension = ".show";

        readonly string m_RelativePath;
        readonly List<ShowDrive> m_Drives;

        Show(string sessionPath, string sessionName, List<ShowDrive> drives) {
            string folder = Path.Combine(sessionPath, sessionName);
            m_RelativePath = folder.Substring(Path.GetPathRoot(folder).Length);
            m_Drives = drives;
        }

        public int DriveCount {
            get { return m_Drives.Count; }
        }

        static string ShowFile(string sessionPath, string sessionName) {
            return Path.Combine(sessionPath, sessionName, sessionName + ShowExtension);
        }

        public static bool IsUniqueName(string sessionPath, string sessionName) {
            return !Directory.Exists(Path.Combine(sessionPath, sessionName));
        }

        /// <summary>Reads the show; null when it is missing or unreadable.</summary>
        public static Show Load(string sessionPath, string sessionName) {
            string path = ShowFile(sessionPath, sessionName);
            if (!File.Exists(path))
                return null;
            try {
                List<ShowDrive> drives = XElement.Load(path).Elements("drive").Select(d => new ShowDrive {
                    m_drive_name = (string)d.Attribute("name"),
                    m_camA = (int)d.Attribute("camA"),
                    m_camB = (int)d.Attribute("camB"),
                    m_backup = (bool)d.Attribute("backup"),
                    m_thumbnails = (bool?)d.Attribute("thumbnails") ?? false
                }).ToList();
                return new Show(sessionPath, sessionName, drives);
            }
            catch (Exception e) when (e is XmlException || e is FormatException || e is ArgumentNullException) {
                return null;
            }
        }

        /// <summary>Creates a show recording on primary drives mirrored on backup drives.</summary>
        public static Show New(string sessionPath, string sessionName, List<ShowDrive> primaryDrives, List<ShowDrive> backupDrives, string thumbnailDrive) {
            var drives = primaryDrives.Select(d => Copy(d, false)).Concat(backupDrives.Select(d => Copy(d, true))).ToList();
            return Create(sessionPath, sessionName, drives, thumbnailDrive);
        }

        /// <summary>Creates a show recording on one list of drives, as primary or backup drives.</summary>
        public static Show New(string sessionPath, string sessionName, List<ShowDrive> drives, string thumbnailDrive, bool backup) {
            return Create(sessionPath, sessionName, drives.Select(d => Copy(d, backup)).ToList(), thumbnailDrive);
        }

        static ShowDrive Copy(ShowDrive drive, bool backup) {
            return new ShowDrive { m_drive_name = drive.m_drive_name, m_camA = drive.m_camA, m_camB = drive.m_camB, m_backup = backup };
        }

        /// <summary>Writes the show file; null when it cannot be written.</summary>
        static Show Create(string sessionPath, string sessionName, List<ShowDrive> drives, string thumbnailDrive) {
            if (!string.IsNullOrEmpty(thumbnailDrive) && !drives.Any(d => string.Equals(d.m_drive_name, thumbnailDrive, StringComparison.OrdinalIgnoreCase)))
                drives.Add(new ShowDrive { m_drive_name = thumbnailDrive });
            drives.ForEach(d => d.m_thumbnails = string.Equals(d.m_drive_name, thumbnailDrive, StringComparison.OrdinalIgnoreCase));

            var show = new Show(sessionPath, sessionName, drives);
            try {
                string path = ShowFile(sessionPath, sessionName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XElement("show", drives.Select(d => new XElement("drive",
                    new XAttribute("name", d.m_drive_name),
                    new XAttribute("camA", d.m_camA),
                    new XAttribute("camB", d.m_camB),
                    new XAttribute("backup", d.m_backup),
                    new XAttribute("thumbnails", d.m_thumbnails)))).Save(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return null;
            }
            show.ValidateDrives();
            return show;
        }

        public bool IsDriveMounted(int index) {
            return Directory.Exists(m_Drives[index].m_drive_name);
        }

        /// <summary>The show's folder on a drive.</summary>
        public string GetSessionPathOnDrive(int index) {
            return Path.Combine(m_Drives[index].m_drive_name, m_RelativePath);
        }

        /// <summary>Makes the show's folder on every mounted drive; true when all drives are mounted.</summary>
        public bool ValidateDrives() {
            bool allMounted = true;
            for (int i = 0; i < m_Drives.Count; i++) {
                if (IsDriveMounted(i))
                    Directory.CreateDirectory(GetSessionPathOnDrive(i));
                else
                    allMounted = false;
            }
            return allMounted;
        }

        /// <summary>Whether the drive records the input (camera, from 1).</summary>
        public bool IsDriveRecordingInputNo(int index, int input) {
            return m_Drives[index].m_camA == input || m_Drives[index].m_camB == input;
        }

        /// <summary>
        /// The file name of a recording: the show's name, {0} the input and {1} the recorder's
        /// clip number.
        /// </summary>
        public string RecordedFilenameFormat {
            get { return Path.GetFileName(m_RelativePath) + " - CAM{0} - {1}.mov"; }
        }

        /// <summary>The drive kept for thumbnails, "" when none (or, with mountedOnly, when it is not mounted).</summary>
        public string GetDedicatedThumbnailDrive(bool mountedOnly) {
            ShowDrive drive = m_Drives.FirstOrDefault(d => d.m_thumbnails);
            return drive == null || (mountedOnly && !Directory.Exists(drive.m_drive_name)) ? "" : drive.m_drive_name;
        }

        /// <summary>The inputs (cameras) recorded on the drives, in order.</summary>
        public List<int> GetRecordedInputs() {
            return m_Drives.SelectMany(d => new[] { d.m_camA, d.m_camB }).Where(c => c > 0).Distinct().OrderBy(c => c).ToList();
        }
    }

    /// <summary>A drive of a show and the cameras it records (0 = none).</summary>
    public class ShowDrive {
        public string m_drive_name;
        public int m_camA;
        public int m_camB;
        public bool m_backup;
        public bool m_thumbnails;
    }

    /// <summary>The drives of the machine.</summary>
    public class DiskManager {
        public static DiskManager Inst { get; } = new DiskManager();

        public IEnumerable<DriveInfo> GetDrives(bool readyOnly) {
            return DriveInfo.GetDrives().Where(d => !readyOnly || d.IsReady);
        }
    }
}
