using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Framework.Publishing.Descriptors;

namespace Framework.Publishing {
    /// <summary>
    /// Keeps the accounts and the import queue in the user's publishing file, and runs the import
    /// queue: each configured file (new items are Configured) is copied into its export folder on a background thread.
    /// </summary>
    public static class PublishingServices {
        static readonly object SyncObject = new object();
        static bool _IsProcessing;
        static Thread _Processor, _Publisher;
        static readonly Plugin _Plugin = new Plugin();

        public static event EventHandler ProcessingStateChanged;

        public static event EventHandler UpdateErrorState;

        public static bool AutoShutOff { get; set; }

        /// <summary>
        /// The helper program that publishes a file to an account's site, shipped beside the application.
        /// </summary>
        public static string PluginLocation { get; set; } = Path.Combine(AssemblyResolver.BaseDirectory, "Publisher.exe");

        public static bool IsProcessing {
            get { lock (SyncObject) { return (_IsProcessing); } }
            set {
                lock (SyncObject) {
                    if (_IsProcessing == value) {
                        return;
                    }

                    _IsProcessing = value;
                }

                if (value) {
                    LaunchPublisher();
                } else {
                    _Plugin.Stop();
                }

                if (ProcessingStateChanged != null) {
                    ProcessingStateChanged(null, EventArgs.Empty);
                }
            }
        }

        static string SettingsFile {
            get { return (Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZennoNia", "Publishing.xml")); }
        }

        /// <summary>
        /// Loads the saved accounts and import queue; a queue with unfinished items is started.
        /// </summary>
        public static void Initialize() {
            ExceptionLogger.PerformActionAndLogExceptions(() => {
                if (File.Exists(SettingsFile)) {
                    XElement root = XElement.Load(SettingsFile);

                    AccountManager.Load(root.Element("Accounts"));
                    ImportManager.Load(root.Element("ImportItems"));
                    QueueManager.Load(root.Element("QueueItems"));
                }
            });

            if (ImportManager.IsDirty) {
                LaunchProcessor();
            }
        }

        public static void Save() {
            ExceptionLogger.PerformActionAndLogExceptions(() => {
                XElement root = new XElement("Publishing", AccountManager.Serialize(), ImportManager.Serialize(), QueueManager.Serialize());

                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                root.Save(SettingsFile);
            });
        }

        /// <summary>
        /// Tells the listeners that an item's account error flag changed.
        /// </summary>
        public static void TriggerUpdateErrorState() {
            if (UpdateErrorState != null) {
                UpdateErrorState(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Starts the import thread unless it is already running; it works until no item is
        /// left to import.
        /// </summary>
        public static void LaunchProcessor() {
            lock (SyncObject) {
                if (_Processor != null && _Processor.IsAlive) {
                    return;
                }

                _Processor = new Thread(ProcessImports) { IsBackground = true, Name = "Import processor" };
                _Processor.Start();
            }
        }

        static void ProcessImports() {
            ImportItem item;

            // Each Configured item is taken under SyncObject, and the thread gives up its place there
            // once none is left, so an item created while it finishes starts a new thread. The list is
            // read under the lock ImportManager changes it under (taken first, as Create does).
            while (true) {
                lock (ImportManager.SyncObject) lock (SyncObject) {
                    if ((item = ImportManager.ImportItems.FirstOrDefault(i => i.State == ProcessingState.Configured)) == null) {
                        _Processor = null;
                        break;
                    }
                }

                try {
                    Directory.CreateDirectory(item.ExportLocation);
                    File.Copy(item.FileLocation, Path.Combine(item.ExportLocation, Path.GetFileName(item.FileLocation)), true);
                    item.State = ProcessingState.Complete;
                } catch (Exception e) {
                    ExceptionLogger.LogException(e);
                    item.State = ProcessingState.Failed;
                }
            }

            ImportManager.IsDirty = false;
            ImportManager.RemoveCompletedItems();
            Save();
        }

        /// <summary>
        /// Starts the publish thread unless it is already running; it publishes each waiting item
        /// (Idle, or queued as IsDirty) to its chosen accounts through the helper, one at a time,
        /// while processing is on. With AutoShutOff, processing turns off once no item waits.
        /// </summary>
        static void LaunchPublisher() {
            lock (SyncObject) {
                if (_Publisher != null && _Publisher.IsAlive) {
                    return;
                }

                _Publisher = new Thread(ProcessQueue) { IsBackground = true, Name = "Publish processor" };
                _Publisher.Start();
            }
        }

        static void ProcessQueue() {
            while (IsProcessing) {
                QueueItem item = QueueManager.GetQueueCollection().FirstOrDefault(i => !i.IsRecording && i.State.HasAny(new List<ProcessingState> { ProcessingState.Idle, ProcessingState.IsDirty }));

                if (item == null) {
                    if (AutoShutOff) {
                        IsProcessing = false;
                    } else {
                        Thread.Sleep(500);
                    }

                    continue;
                }

                item.IsPublishing = true;
                item.State = ProcessingState.Waiting;

                foreach (AccountInfo info in item.Accounts.Where(a => a.IsSelected).ToList()) {
                    Account account = AccountManager.Find(info.ID);

                    // The read-only "Export Media File" entry has no account: the file itself is the export.
                    if (account == null) {
                        info.State = ProcessingState.Complete;
                        continue;
                    }

                    info.State = _Plugin.Start(PluginLocation, PublishArguments(account, item), progress => item.Progress = progress) ? ProcessingState.Complete
                        : IsProcessing ? ProcessingState.Failed : ProcessingState.Canceled;
                    info.HasError = info.State == ProcessingState.Failed;
                }

                item.CheckForAccountErrors();
                item.State = item.Accounts.Any(a => a.State == ProcessingState.Canceled) ? ProcessingState.Canceled
                    : item.HasAccountError ? ProcessingState.Failed : ProcessingState.Complete;
                item.IsPublishing = item.IsQueued = false;
                TriggerUpdateErrorState();
                Save();
            }
        }

        static string PublishArguments(Account account, QueueItem item) {
            return string.Format("-mode \"Publish\" -site \"{0}\" -user \"{1}\" -file \"{2}\" -title \"{3}\" -comment \"{4}\" -location \"{5}\"",
                Plugin.EscapeArgument(account.SiteName), Plugin.EscapeArgument(account.UserName), Plugin.EscapeArgument(item.MediaInfo.SourceLocation),
                Plugin.EscapeArgument(item.Title), Plugin.EscapeArgument(item.Comment), Plugin.EscapeArgument(account.RemoteMediaLocation));
        }
    }
}
