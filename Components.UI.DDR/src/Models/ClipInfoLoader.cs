using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Components.UI.Config;
using Framework.Publishing;
using Framework.UI;
using Processing.QuickTime.CLR;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// Reads the media info of clips (duration, frame rate, recording state) in the background,
    /// one batch after the other, and marks each clip as loaded.
    /// </summary>
    public class ClipInfoLoader
    {
        public static readonly ClipInfoLoader Instance = new ClipInfoLoader();

        private static readonly string[] QuickTimeExtensions = { ".mov", ".mp4", ".m4v", ".qt" };

        /// <summary>
        /// Info handed over with pasted clips, by path; such a path is not read again.
        /// </summary>
        private static readonly Dictionary<string, ClipInfo> _knownInfo = new Dictionary<string, ClipInfo>(StringComparer.OrdinalIgnoreCase);

        private readonly object _lock = new object();
        private Task _work = Task.FromResult(0);

        private class ClipInfo
        {
            public double Duration;
            public double Framerate;
            public double? StartTime;
            public ShortcutType? Type;
            public bool? HasAudio;
            public bool? IsRecording;
        }

        public void Add(ClipModel clip)
        {
            Add(new[] { clip });
        }

        /// <summary>
        /// Queues the clips; loaded runs on the UI thread once all of them are read (its callers update the view).
        /// </summary>
        public void Add(IEnumerable<ClipModel> clips, Action loaded = null)
        {
            var list = clips.Where(x => x != null).ToArray();
            lock (_lock)
                _work = _work.ContinueWith(t => Load(list, loaded), TaskScheduler.Default);
        }

        /// <summary>
        /// Gives a (pasted) clip the info its source already had, so its file is not read.
        /// </summary>
        public static void AddClip(ClipModel clip, double duration, double framerate, double startTime, ShortcutType type, bool hasAudio)
        {
            var info = new ClipInfo { Duration = duration, Framerate = framerate, StartTime = startTime, Type = type, HasAudio = hasAudio };
            if (!string.IsNullOrEmpty(clip.Path))
            {
                lock (_knownInfo)
                    _knownInfo[clip.Path] = info;
            }
            Apply(clip, info);
        }

        /// <summary>
        /// Checks on the thread pool whether the file exists (network paths can be slow) and hands
        /// the answer to done on the UI thread.
        /// </summary>
        public static void DoesFileExist(string path, Action<bool> done)
        {
            Task.Run(() => !string.IsNullOrEmpty(path) && File.Exists(path))
                .ContinueWith(t => NetUtilities.BeginInvokeIfNecessary(done, !t.IsFaulted && t.Result));
        }

        private static void Load(ClipModel[] clips, Action loaded)
        {
            foreach (var clip in clips)
            {
                ClipInfo info = null;
                bool exists = false;
                try
                {
                    info = Read(clip.Path);
                    exists = File.Exists(clip.Path);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.LogException(ex);
                }
                NetUtilities.InvokeIfNecessary(() => Apply(clip, info, exists));
            }

            if (loaded != null)
                NetUtilities.InvokeIfNecessary(loaded);
        }

        /// <summary>
        /// The info of the file; null when the file is missing or of a kind no reader knows
        /// (stills, sounds, titles, transitions); Apply gives a still or a sound its kind by its extension.
        /// </summary>
        private static ClipInfo Read(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            lock (_knownInfo)
            {
                ClipInfo known;
                if (_knownInfo.TryGetValue(path, out known))
                    return known;
            }

            if (!File.Exists(path) || !QuickTimeExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
                return null;

            using (var file = new RecordingFileInfo(path))
            {
                var info = new ClipInfo { IsRecording = file.IsRecording(), Duration = file.Duration(), Type = ShortcutType.Play };
                int frames = file.NumberOfFrames();
                if (frames > 0 && info.Duration > 0)
                    info.Framerate = frames / info.Duration;
                return info;
            }
        }

        private static void Apply(ClipModel clip, ClipInfo info, bool exists = false)
        {
            if (info != null)
            {
                if (info.IsRecording.HasValue)
                    clip.IsRecording = info.IsRecording.Value;
                if (info.Framerate > 0)
                    clip.Framerate = info.Framerate;
                if (info.StartTime.HasValue)
                    clip.StartTime = info.StartTime.Value;
                // A clip that has a kind (pasted, a transition, a title) keeps it.
                if (info.Type.HasValue && clip.Type == ShortcutType.None)
                    clip.Type = info.Type.Value;
                if (info.HasAudio.HasValue)
                    clip.HasAudio = info.HasAudio.Value;
                // A file still being written has no duration yet; the clip keeps its own.
                if (info.Duration > 0 || info.IsRecording != true)
                    clip.Duration = info.Duration;
                // A movie read with a length can be played (and goes into the player's playlist).
                clip.IsValid = info.Duration > 0;
            }
            // A file that no reader reads (a still, a sound, another format, a title) is played as it is;
            // transitions are never played as clips. A still or a sound without a kind gets it from the
            // extension handler's lists.
            else if (exists && !clip.IsTransition)
            {
                clip.IsValid = true;
                var extension = Path.GetExtension(clip.Path).ToLowerInvariant();
                var extensions = ExtensionHandler.GetExtensionHandler();
                if (clip.Type == ShortcutType.None && extensions.GetExtensions(ExtensionHandler.FilterType.Still).Contains(extension))
                    clip.Type = ShortcutType.Still;
                else if (clip.Type == ShortcutType.None && extensions.GetExtensions(ExtensionHandler.FilterType.Audio).Contains(extension))
                    clip.Type = ShortcutType.Audio;
            }
            clip.InfoLoaded = true;
        }
    }
}
