using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using Components.UI.Config;
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.VideoControls;

using FrameWork.Versions.Base.CLR;

using Framework.UI.Localization;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class RecordFile : Plugin
    {
        /// <summary>
        /// Union of both invalid-character sets without duplicates, used to sanitise expanded
        /// names.
        /// </summary>
        static public char[] InvalidChars = Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars()).ToArray();

        public override string Name => "File Capture";

        public override bool IsTCDefault => true;

        public override string UsernameLabel => "File Name";

        public override string PasswordLabel => "Destination";

        public override bool IsRecorder => true;

        public override bool AllowMultiChannelSelections => false;

        public override Guid Identifier => new Guid("88C0F39B-8069-415C-AE0F-D8C889E46F5D");

        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }

        public override string OptionName => LocalizedString.GetStringResource("UseSessionClipsSlashCaptureFolder");

        /// <summary>
        /// Used when the preset gives no path or its Option flag is set; stays null if the
        /// constructor throws first.
        /// </summary>
        string _default_path;
        DataLinkDataProvider _dtp;

        /// <summary>
        /// Any exception during setup is swallowed, so _dtp or _default_path can be left null.
        /// </summary>
        public RecordFile() : base()
        {
            try
            {
                this._dtp = new DataLinkDataProvider();

                this.SelectableItemCollection = new ObservableCollection<SelectableItem>();

                if (FrameWork.Versions.CLR.Access.ProductType() == ProductType.Connect_Spark)
                    _default_path = Path.GetFullPath(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
                        "ZennoNia"));
                else _default_path = Components.UI.Config.DirectoryProperties.GetSavedStreamsDirectory();
            }
            catch { }
        }

        public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
        {
            if (preset == null) return string.Empty;

            string extension = "mp4";
            // Without a file name, the file time of the current moment keeps generated names
            // distinct.
            string source_name = !string.IsNullOrEmpty(preset.FileName) ? preset.FileName : $"VideoFile_{DateTime.Now.ToFileTime()}";
            string record_path = string.IsNullOrEmpty(preset.RecordPath) || preset.Option ? _default_path : preset.RecordPath;
            // Survives only if the try block below throws before either branch reassigns it.
            string out_url = Path.GetFullPath($"{record_path}/{$"VideoFile_{DateTime.Now.ToFileTime()}"}.{extension}");

            try
            {
                try
                {
                    if (!Directory.Exists(record_path))
                        Directory.CreateDirectory(record_path);
                }
                catch
                {
                    NotificationSystem.Instance.AddMessage("Unable to create a directory for the given path", PriorityLevel.High);
                    // A marker string rather than a path, so no URL is built for an unusable
                    // folder.
                    return "#ERROR#";
                }

                if (ContainsDataLinkKey(source_name))
                {
                    var tmp = _dtp.GetFinalString(source_name);

                    // Characters are replaced only when the expanded name fails validation, so
                    // valid expansions stay unchanged.
                    if (!IsValidFilePath(record_path, tmp))
                    {
                        foreach (char c in InvalidChars)
                            tmp = tmp.Replace(c, '-');
                    }

                    source_name = tmp;

                    out_url = IncrementFilename(record_path, source_name, extension);
                }
                else if (IsValidFilePath(record_path, source_name))
                {
                    out_url = IncrementFilename(record_path, source_name, extension);
                }
                else return "#ERROR#";
            }
            catch { }

            // When the path cannot form an absolute URI, the '%' markers are stripped and the file
            // name is rebuilt from the folder.
            if (!Uri.TryCreate(out_url, UriKind.Absolute, out Uri o))
            {
                source_name = CleanupFilename(source_name);
                return Path.GetFullPath($"file://{record_path}/{source_name}.{extension}");
            }
            else return $"file://{out_url}";
        }

        private bool ContainsDataLinkKey(string name)
        {
            // Example: "%Date%_clip" has two '%' and counts as a key; "50%" has one and does not.
            var count = name.Where(chr => chr == '%').Count();
            return count != 0 && count % 2 == 0;
        }

        private string CleanupFilename(string name)
        {
            // Trace for "ab %X% c": start = 2 and end = 4, so Remove(2, 4) drops " %X%" and leaves
            // "ab c". A leading '%' gives start = -1, and the name is returned unchanged.
            int start = name.IndexOf('%') - 1;
            int end = name.LastIndexOf('%') - 1;

            if (start < 0) return name;
            else return name.Remove(start, end - start + 2).Trim();
        }

        private bool IsValidFilePath(string recordPath, string filename)
        {
            // Blank or whitespace-only names are rejected.
            if (string.IsNullOrEmpty(filename) || string.IsNullOrWhiteSpace(filename)) return false;

            if (filename.Where(item => Path.GetInvalidFileNameChars().Contains(item)).Count() > 0) return false;

            string extension = "mp4";
            string source_name = !string.IsNullOrEmpty(filename) ? filename : $"VideoFile_{DateTime.Now.ToFileTime()}";
            string record_path = string.IsNullOrEmpty(recordPath) ? _default_path : recordPath;
            int n = 1;

            try
            {
                string out_url = Path.GetFullPath($"{record_path}/{source_name}.{extension}");
                // If "clip.mp4" exists, this tries "clip (1).mp4", then "clip (2).mp4", and so on.
                while (File.Exists(out_url))
                    out_url = Path.GetFullPath($"{record_path}/{source_name} ({n++}).{extension}");

                // The result depends on whether the free path parses as an absolute URI;
                // exceptions from path handling fall through to false.
                return Uri.TryCreate(out_url, UriKind.Absolute, out Uri o);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// This only checks for existing files and creates nothing, returning the first free full
        /// path.
        /// </summary>
        private string IncrementFilename(string directory, string filename, string extension)
        {
            int n = 1;
            string out_url = Path.GetFullPath($"{directory}/{filename}.{extension}");
            while (File.Exists(out_url))
                out_url = Path.GetFullPath($"{directory}/{filename} ({n++}).{extension}");

            return out_url;
        }
    }
}
