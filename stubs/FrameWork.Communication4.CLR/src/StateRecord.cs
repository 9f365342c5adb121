// Stand-in for the shared store behind FrameWork.Communication4.CLR (the engine's named state records).
// Each record is a file in one folder (the environment variable FC4_STATE_DIR, else a folder in the
// temp folder) holding a version number and the serialized protocol buffer, so every process on this
// machine sees the same records. A writer takes the record's lock file, checks the version, writes the
// next version into a temp file and renames it over the record, so a reader always opens one whole
// version. A folder watcher sets the change events of a process's holders when another process writes
// a record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FrameWork.Communication4.CLR
{
    internal sealed class StateRecord
    {
        private static readonly Dictionary<string, StateRecord> ms_records = new Dictionary<string, StateRecord>(StringComparer.OrdinalIgnoreCase);
        private static readonly string ms_folder = Folder();
        private static FileSystemWatcher ms_watcher;

        private readonly string m_path;
        public byte[] Data = new byte[0];
        public long Version;
        public readonly List<ICallbackInterface> Callbacks = new List<ICallbackInterface>();

        private StateRecord(string fileName)
        {
            m_path = Path.Combine(ms_folder, fileName);
        }

        private static string Folder()
        {
            string folder = Environment.GetEnvironmentVariable("FC4_STATE_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetTempPath(), "FrameWork.Communication4");
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static StateRecord Get(string name)
        {
            string fileName = string.Join("_", name.Split(Path.GetInvalidFileNameChars())) + ".state";
            lock (ms_records)
            {
                if (ms_watcher == null)
                {
                    ms_watcher = new FileSystemWatcher(ms_folder, "*.state");
                    ms_watcher.Changed += OnFileChanged;
                    ms_watcher.Created += OnFileChanged;
                    ms_watcher.Renamed += OnFileChanged;
                    ms_watcher.EnableRaisingEvents = true;
                }
                StateRecord record;
                if (!ms_records.TryGetValue(fileName, out record))
                    ms_records[fileName] = record = new StateRecord(fileName);
                return record;
            }
        }

        private static void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            StateRecord record;
            lock (ms_records)
                ms_records.TryGetValue(e.Name, out record);
            if (record == null)
                return;

            List<ICallbackInterface> callbacks;
            lock (record)
            {
                long before = record.Version;
                record.Refresh();
                if (record.Version == before)
                    return; // this process wrote it, or nothing new
                callbacks = new List<ICallbackInterface>(record.Callbacks);
            }
            Signal(callbacks);
        }

        public static void Signal(List<ICallbackInterface> callbacks)
        {
            foreach (ICallbackInterface callback in callbacks)
            {
                var changed = callback as ManagedEvent;
                if (changed != null)
                    NativeUtilities.SetEvent(changed.GetEventHandle());
            }
        }

        /// <summary>Reads the record's file when it holds a newer version. Call under lock(this).</summary>
        public void Refresh()
        {
            if (!File.Exists(m_path))
                return;
            using (FileStream file = Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                Read(file);
        }

        /// <summary>
        /// Writes data as the next version when the file still holds the expected version; otherwise
        /// reads the newer one and answers false. Call under lock(this).
        /// </summary>
        public bool Commit(byte[] data, long expectedVersion)
        {
            using (Lock())
            {
                Refresh();
                if (Version != expectedVersion)
                    return false;
                string temp = m_path + ".tmp"; // not "*.state": the watcher sees only the rename
                using (var writer = new BinaryWriter(new FileStream(temp, FileMode.Create, FileAccess.Write)))
                {
                    writer.Write(Version + 1);
                    writer.Write(data);
                }
                if (File.Exists(m_path))
                    File.Replace(temp, m_path, null);
                else
                    File.Move(temp, m_path);
                Version++;
                Data = data;
                return true;
            }
        }

        // The writers' lock between processes: the lock file is created only when absent (O_EXCL) and goes
        // when closed. A lock file older than a second was left by a process that died holding it.
        private FileStream Lock()
        {
            string path = m_path + ".lock";
            for (;;)
            {
                var lockFile = new FileInfo(path);
                if (lockFile.Exists && lockFile.LastWriteTimeUtc < DateTime.UtcNow.AddSeconds(-1))
                    lockFile.Delete();
                try
                {
                    return new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
                }
                catch (IOException)
                {
                    Thread.Sleep(2);
                }
            }
        }

        private void Read(FileStream file)
        {
            if (file.Length < sizeof(long))
                return;
            file.Position = 0;
            var reader = new BinaryReader(file);
            long version = reader.ReadInt64();
            if (version <= Version)
                return;
            Data = reader.ReadBytes((int)(file.Length - sizeof(long)));
            Version = version;
        }

        // Another process may hold the file for a moment: retry for up to a second.
        private FileStream Open(FileMode mode, FileAccess access, FileShare share)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(m_path, mode, access, share);
                }
                catch (IOException)
                {
                    if (attempt >= 500)
                        throw;
                    Thread.Sleep(2);
                }
            }
        }
    }
}
