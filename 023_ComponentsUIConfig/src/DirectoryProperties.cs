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
        public enum ShortcutType {
            Unknown = 0,
            ANIMATION,
            ANIMATION_FRAME_BUFFER,
            ANIM_SOUND,
            ATEM_STILL,
            ATEM_VIDEO,
            AUDIO,
            AllMedia,
            AllowAudioDir,
            AnimatedTitleEffects,
            AnimationStores,
            Animationstore,
            Applications,
            Audio,
            Backups,
            Bin,
            Bitmap,
            Blanking,
            Borders,
            Bumper,
            CG,
            CGMedia,
            CGTemplate,
            CLIP,
            CLIPS,
            COMMON,
            Camera,
            CategoryAddedMedia,
            CategoryRecentlyVisitedPage,
            Clips,
            CommonAppData,
            Configuration,
            ControlPanelImages,
            CustomizeFileOpen,
            DOCUMENTS,
            DVDISOBURN,
            DefaultApplicationData,
            Desktop,
            Directory,
            Documents,
            EDITING,
            EFFECT,
            Effects,
            FLARE,
            Favourites,
            FilterType_FCPX,
            FilterType_VideoTitle,
            Flash,
            FolderLocation,
            FrameBuffer,
            FramebufferAnimations,
            GRAPHIC,
            GeneratorId,
            Grab,
            Grabs,
            GraphicsLinkApp,
            IMAGES,
            Images,
            IndependentScripts,
            Input,
            LIVESET,
            LIVESETS,
            LIVETRANS,
            LastRecOnFilesLoadAndSaveUNC,
            LastRecOnSessionName,
            LensFlares,
            LibraryLocation,
            LiveGFX,
            LiveHUD,
            LivePanel,
            LiveSet,
            LiveSets,
            Liveset,
            Local,
            MACROS,
            MEDIA,
            Macros,
            Macros_Automation,
            Media,
            MediaInDir,
            Movie,
            MyLocations,
            NONE,
            Ncs,
            NdiThumbnail,
            None,
            Normal,
            OFX,
            OUTPUT_GRAPHICS,
            OverlayEffects,
            PATH_USER_CONFIG,
            PHOTOSHOP_MULTIPLANE,
            PRODUCT_DATA,
            PROGRAM_DATA,
            Play,
            Recent,
            RecentFolders,
            Record,
            Recorder,
            Recordings,
            SEQUENCE,
            SESSIONS,
            SOURCE_ANIMATIONS,
            SPREADSHEET,
            ST_SHARE,
            ST_WATCHFORENDOFSESSION,
            Session,
            Still,
            Stills,
            Stream,
            Streaming,
            SvgImages,
            TEMPLATES,
            TITLE,
            TRANS,
            Titles,
            Transition,
            Transitions,
            Usb,
            UserData,
            VIDEO,
            Video,
            Webdownload,
            Wifi,
            Wrapper,
            ddrdirectory,
            image,
            wipe,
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
