using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Components.UI.Config {
    /// <summary>
    /// The folders the launcher configures, by kind. A kind may have several folders; the first
    /// is the default. Kinds whose names differ only in case or a plural "s" ("clips", "CLIPS",
    /// "Clip") share their folders. Every folder is kept ending with a separator.
    /// </summary>
    public static class DirectoryProperties {
        /// <summary>
        /// Kinds of folders. The file-browser categories are single bits (FilterType_FCPX also
        /// carries the Audio bit, and a player's Normal and Stills its clips' and stills' Video
        /// and Still bits; None is no bit) so they combine with OR; every other kind is a plain value
        /// above them. The browser's added locations and recent folders carry AllMedia's bits
        /// (their files are listed by every extension the browser knows), and the other names
        /// its code gives them (and its Titles library) are the same kinds.
        /// </summary>
        [Flags]
        public enum ShortcutType {
            Unknown = 1 << 28,
            Video = 1 << 0,
            Audio = 1 << 1,
            Still = 1 << 2,
            Stills = Still | 1 << 3,
            Images = 1 << 4,
            Documents = 1 << 5,
            Flash = 1 << 6,
            CGMedia = 1 << 7,
            Media = 1 << 8,
            Applications = 1 << 9,
            CGTemplate = 1 << 10,
            SvgImages = 1 << 11,
            CG = 1 << 12,
            Effects = 1 << 13,
            Animationstore = 1 << 14,
            Normal = Video | 1 << 15,
            AllowAudioDir = 1 << 16,
            Webdownload = 1 << 17,
            LiveHUD = 1 << 18,
            Desktop = 1 << 19,
            FilterType_VideoTitle = 1 << 20,
            FilterType_FCPX = Audio | 1 << 21,
            LivePanel = 1 << 22,
            LiveGFX = 1 << 23,
            LIVETRANS = 1 << 24,
            Liveset = 1 << 25,
            ANIMATION = (1 << 28) + 1,
            ANIMATION_FRAME_BUFFER = (1 << 28) + 2,
            ANIM_SOUND = (1 << 28) + 3,
            ATEM_STILL = (1 << 28) + 4,
            ATEM_VIDEO = (1 << 28) + 5,
            AUDIO = (1 << 28) + 6,
            AllMedia = (1 << 28) + 7,
            AnimatedTitleEffects = (1 << 28) + 8,
            AnimationStores = (1 << 28) + 9,
            Backups = (1 << 28) + 10,
            Bin = (1 << 28) + 11,
            Bitmap = (1 << 28) + 12,
            Blanking = (1 << 28) + 13,
            Borders = (1 << 28) + 14,
            Bumper = (1 << 28) + 15,
            CLIP = (1 << 28) + 16,
            CLIPS = (1 << 28) + 17,
            COMMON = (1 << 28) + 18,
            Camera = (1 << 28) + 19,
            CategoryAddedMedia = MyLocations,
            CategoryRecentlyVisitedPage = RecentFolders,
            Clips = (1 << 28) + 22,
            CommonAppData = (1 << 28) + 23,
            Configuration = (1 << 28) + 24,
            ControlPanelImages = (1 << 28) + 25,
            CustomizeFileOpen = (1 << 28) + 26,
            DOCUMENTS = (1 << 28) + 27,
            DVDISOBURN = MyLocations,
            DefaultApplicationData = (1 << 28) + 29,
            Directory = (1 << 28) + 30,
            EDITING = (1 << 28) + 31,
            EFFECT = (1 << 28) + 32,
            FLARE = (1 << 28) + 33,
            Favourites = (1 << 28) + 34,
            FolderLocation = (1 << 28) + 35,
            FrameBuffer = (1 << 28) + 36,
            FramebufferAnimations = (1 << 28) + 37,
            GRAPHIC = (1 << 28) + 38,
            GeneratorId = (1 << 28) + 39,
            Grab = (1 << 28) + 40,
            Grabs = (1 << 28) + 41,
            GraphicsLinkApp = (1 << 28) + 42,
            IMAGES = (1 << 28) + 43,
            IndependentScripts = (1 << 28) + 44,
            Input = (1 << 28) + 45,
            LIVESET = (1 << 28) + 46,
            LIVESETS = (1 << 28) + 47,
            LastRecOnFilesLoadAndSaveUNC = (1 << 28) + 48,
            LastRecOnSessionName = (1 << 28) + 49,
            LensFlares = (1 << 28) + 50,
            LibraryLocation = MyLocations,
            LiveSet = (1 << 28) + 52,
            LiveSets = (1 << 28) + 53,
            Local = (1 << 28) + 54,
            MACROS = (1 << 28) + 55,
            MEDIA = (1 << 28) + 56,
            Macros = (1 << 28) + 57,
            Macros_Automation = (1 << 28) + 58,
            MediaInDir = (1 << 28) + 59,
            Movie = (1 << 28) + 60,
            MyLocations = AllMedia | 1 << 26,
            NONE = (1 << 28) + 62,
            Ncs = (1 << 28) + 63,
            NdiThumbnail = (1 << 28) + 64,
            None = 0,
            OFX = (1 << 28) + 66,
            OUTPUT_GRAPHICS = (1 << 28) + 67,
            OverlayEffects = (1 << 28) + 68,
            PATH_USER_CONFIG = (1 << 28) + 69,
            PHOTOSHOP_MULTIPLANE = (1 << 28) + 70,
            PRODUCT_DATA = (1 << 28) + 71,
            PROGRAM_DATA = (1 << 28) + 72,
            Play = (1 << 28) + 73,
            Recent = (1 << 28) + 74,
            RecentFolders = AllMedia | 1 << 27,
            Record = (1 << 28) + 76,
            Recorder = (1 << 28) + 77,
            Recordings = (1 << 28) + 78,
            SEQUENCE = (1 << 28) + 79,
            SESSIONS = (1 << 28) + 80,
            SOURCE_ANIMATIONS = (1 << 28) + 81,
            SPREADSHEET = (1 << 28) + 82,
            ST_SHARE = (1 << 28) + 83,
            ST_WATCHFORENDOFSESSION = (1 << 28) + 84,
            Session = (1 << 28) + 85,
            Stream = (1 << 28) + 86,
            Streaming = (1 << 28) + 87,
            TEMPLATES = (1 << 28) + 88,
            TITLE = (1 << 28) + 89,
            TRANS = (1 << 28) + 90,
            Titles = (1 << 28) + 91,
            Transition = (1 << 28) + 92,
            Transitions = (1 << 28) + 93,
            Usb = (1 << 28) + 94,
            UserData = (1 << 28) + 95,
            VIDEO = (1 << 28) + 96,
            Wifi = (1 << 28) + 97,
            Wrapper = (1 << 28) + 98,
            ddrdirectory = (1 << 28) + 99,
            image = (1 << 28) + 100,
            wipe = (1 << 28) + 101,
        }

        static readonly object m_Lock = new object();
        static readonly Dictionary<string, List<string>> m_Directories = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, string> m_ShareDirectories = new Dictionary<string, string>();

        /// <summary>Raised by InvokeDirectoriesSet once the launcher has set every folder.</summary>
        public static event EventHandler DirectoriesSet;

        static string Key(ShortcutType type) {
            return type.ToString().ToUpperInvariant().TrimEnd('S');
        }

        static string WithSeparator(string directory) {
            return directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
        }

        /// <summary>The kind named by a launcher tag, ignoring case; Unknown when none matches.</summary>
        public static ShortcutType GetShortcutType(string tag) {
            ShortcutType type;
            return Enum.TryParse(tag, true, out type) && Enum.IsDefined(typeof(ShortcutType), type) ? type : ShortcutType.Unknown;
        }

        /// <summary>
        /// Adds a folder of a kind (once). A non-empty share names the folder to share on the
        /// network for that kind in place of its first folder.
        /// </summary>
        public static void SetProperties(ShortcutType type, string directory, string share = "") {
            if (string.IsNullOrEmpty(directory))
                return;
            directory = WithSeparator(directory);
            lock (m_Lock) {
                List<string> list;
                if (!m_Directories.TryGetValue(Key(type), out list))
                    m_Directories[Key(type)] = list = new List<string>();
                if (!list.Contains(directory, StringComparer.OrdinalIgnoreCase))
                    list.Add(directory);
                if (!string.IsNullOrEmpty(share))
                    m_ShareDirectories[Key(type)] = WithSeparator(share);
            }
        }

        public static void InvokeDirectoriesSet(object sender) {
            DirectoriesSet?.Invoke(sender, EventArgs.Empty);
        }

        public static List<string> GetDirectories(ShortcutType type) {
            lock (m_Lock) {
                List<string> list;
                return m_Directories.TryGetValue(Key(type), out list) ? new List<string>(list) : new List<string>();
            }
        }

        /// <summary>The folders of a kind; each one missing on disk is reported in errors.</summary>
        public static List<string> GetDirectories(ShortcutType type, ref string errors) {
            List<string> directories = GetDirectories(type);
            foreach (string directory in directories.Where(d => !Directory.Exists(d)))
                errors += "Directory not found: " + directory + Environment.NewLine;
            return directories;
        }

        /// <summary>The default folder of a kind, or an empty string when none is set.</summary>
        public static string GetFirstDirectory(ShortcutType type) {
            return GetDirectories(type).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>The root of the default folder's drive, or an empty string.</summary>
        public static string GetDrive(ShortcutType type) {
            string directory = GetFirstDirectory(type);
            return directory.Length == 0 ? string.Empty : Path.GetPathRoot(directory);
        }

        /// <summary>The folder shared on the network for a kind.</summary>
        public static string GetShareDirectory(ShortcutType type) {
            lock (m_Lock) {
                string share;
                if (m_ShareDirectories.TryGetValue(Key(type), out share))
                    return share;
            }
            return GetFirstDirectory(type);
        }

        /// <summary>The session's folder in the default folder of a kind (created), where media is imported.</summary>
        public static string GetImportDirectory(ShortcutType type) {
            string directory = WithSeparator(Path.Combine(GetFirstDirectory(type), SessionHandler.GetSessionHandler().GetSessionName() ?? string.Empty));
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>The first record folder of a kind (created), where captures go.</summary>
        public static string GetCaptureDirectory(ShortcutType type) {
            string directory = GetAllRecordDirectories(type, true, true).FirstOrDefault();
            return directory == null ? string.Empty : WithSeparator(directory);
        }

        /// <summary>
        /// The record folders of a kind, without a trailing separator: in session mode
        /// "&lt;folder&gt;\&lt;session&gt;\Capture" for each folder of the kind, else the folders
        /// themselves. With create, missing folders are made.
        /// </summary>
        public static List<string> GetAllRecordDirectories(ShortcutType type, bool session = true, bool create = false) {
            string sessionName = SessionHandler.GetSessionHandler().GetSessionName() ?? string.Empty;
            List<string> directories = GetDirectories(type)
                .Select(d => session ? Path.Combine(d, sessionName, "Capture") : d.TrimEnd(Path.DirectorySeparatorChar))
                .ToList();
            if (create)
                directories.ForEach(d => Directory.CreateDirectory(d));
            return directories;
        }

        /// <summary>The record folders of clips.</summary>
        public static List<string> GetAllRecordDirectories(bool session) {
            return GetAllRecordDirectories(ShortcutType.Clips, session);
        }

        /// <summary>The record folders of audio.</summary>
        public static List<string> GetAllRecordDirectoriesForAudio(bool session) {
            return GetAllRecordDirectories(ShortcutType.Audio, session);
        }

        /// <summary>Where streams are saved: the first record folder of clips.</summary>
        public static string GetSavedStreamsDirectory() {
            return GetCaptureDirectory(ShortcutType.Clips);
        }
    }
}
