using System;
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
        static Thread _Processor;

        public static event EventHandler ProcessingStateChanged;

        public static event EventHandler UpdateErrorState;

        public static bool AutoShutOff { get; set; }

        public static bool IsProcessing {
            get { lock (SyncObject) { return (_IsProcessing); } }
            set {
                lock (SyncObject) {
                    if (_IsProcessing == value) {
                        return;
                    }

                    _IsProcessing = value;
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

            while ((item = ImportManager.ImportItems.FirstOrDefault(i => i.State == ProcessingState.Configured)) != null) {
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
    }
}
