using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Framework.UI;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// Transcodes player clips one at a time through the program's transcoding service, into a
    /// file beside the source ("name_transcoded.ext"). Clips of that source then play the new file.
    /// </summary>
    public class Transcoder
    {
        public static readonly Transcoder Instance = new Transcoder();

        private static readonly string[] Supported = { ".mov", ".mp4", ".m4v" };

        private class Job
        {
            public ClipModel Clip;
            public string Source;
            public int DDRIndex;
            public bool Done;
        }

        private readonly object _lock = new object();
        private readonly List<Job> _jobs = new List<Job>();
        private readonly Dictionary<string, string> _transcoded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Job _running;
        private bool _working;

        public event EventHandler IsTranscodingChanged;

        public bool SupportsTranscoding(string path)
        {
            return !string.IsNullOrEmpty(path) && Supported.Contains(Path.GetExtension(path).ToLowerInvariant())
                && ServiceResolver.ResolveService<ITranscodingService>() != null;
        }

        public void Add(ClipModel clip)
        {
            lock (_lock)
            {
                if (_jobs.Any(x => !x.Done && x.Clip == clip))
                    return;
                _jobs.Add(new Job { Clip = clip, Source = clip.Path, DDRIndex = clip.Preset.DDR.DDRIndex });
                if (!_working)
                {
                    _working = true;
                    Task.Run(() => Run());
                }
            }
            clip.IsTranscoding = true;
            OnIsTranscodingChanged();
        }

        public void Cancel(string path)
        {
            Cancel(x => string.Equals(x.Source, path, StringComparison.OrdinalIgnoreCase));
        }

        public void CancelAll()
        {
            Cancel(x => true);
        }

        /// <summary>
        /// A path that was transcoded becomes the path of its transcoded file, while that exists.
        /// </summary>
        public void ReplaceDuplicatePath(ClipModel clip, ref string path)
        {
            string transcoded;
            lock (_lock)
            {
                if (path == null || !_transcoded.TryGetValue(path, out transcoded))
                    return;
            }
            if (File.Exists(transcoded))
                path = transcoded;
        }

        public void UpdateTranscodingInfo(ClipModel clip)
        {
            lock (_lock)
                clip.IsTranscoding = _jobs.Any(x => !x.Done && x.Clip == clip);
        }

        /// <summary>
        /// Percent of the player's queued clips done since its queue was last empty.
        /// </summary>
        public double GetProgressByDDR(int ddrIndex, out bool isTranscoding)
        {
            lock (_lock)
            {
                var jobs = _jobs.Where(x => x.DDRIndex == ddrIndex).ToArray();
                isTranscoding = jobs.Any(x => !x.Done);
                return jobs.Length == 0 ? 0 : 100.0 * jobs.Count(x => x.Done) / jobs.Length;
            }
        }

        private void Cancel(Func<Job, bool> match)
        {
            var cancelled = new List<Job>();
            lock (_lock)
            {
                foreach (var job in _jobs.Where(x => !x.Done && match(x)).ToArray())
                {
                    if (job == _running)
                        ServiceResolver.ResolveService<ITranscodingService>().CancelTranscoding();
                    else
                        _jobs.Remove(job);
                    cancelled.Add(job);
                }
            }
            foreach (var job in cancelled)
                NetUtilities.InvokeIfNecessary(() => job.Clip.IsTranscoding = false);
            OnIsTranscodingChanged();
        }

        private void Run()
        {
            while (true)
            {
                lock (_lock)
                {
                    _running = _jobs.FirstOrDefault(x => !x.Done);
                    if (_running == null)
                    {
                        // The queue is empty: the next batch counts its progress afresh.
                        _jobs.Clear();
                        _working = false;
                        break;
                    }
                }

                var job = _running;
                string destination = Path.Combine(Path.GetDirectoryName(job.Source),
                    Path.GetFileNameWithoutExtension(job.Source) + "_transcoded" + Path.GetExtension(job.Source));
                IImportableItem result;
                bool success = ServiceResolver.ResolveService<ITranscodingService>().StartTranscoding(job.Source, destination, out result);

                lock (_lock)
                {
                    job.Done = true;
                    if (success)
                        _transcoded[job.Source] = destination;
                }

                NetUtilities.InvokeIfNecessary(() =>
                {
                    job.Clip.IsTranscoding = false;
                    if (success)
                    {
                        job.Clip.ShouldTranscode = false;
                        job.Clip.Path = destination;
                    }
                });
                OnIsTranscodingChanged();
            }
            OnIsTranscodingChanged();
        }

        private void OnIsTranscodingChanged()
        {
            var handler = IsTranscodingChanged;
            if (handler != null)
                NetUtilities.InvokeIfNecessary(() => handler(this, EventArgs.Empty));
        }
    }
}
