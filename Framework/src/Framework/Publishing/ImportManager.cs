/*
 * Holds the process-wide queue of import jobs, each a file paired with an export location, exposed
 * to callers read-only. Create adds new pairs as Configured, then starts the processor and saves
 * once anything was added; RemoveCompletedItems drops finished jobs, reports failed ones and saves
 * after a removal. Load and Serialize move the queue to and from an ImportItems element, skipping
 * completed jobs on load and setting IsDirty when a loaded job was not Waiting. SyncObject is
 * internal so other code in the assembly can lock the same object as these methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Config;
using Framework.Publishing.Descriptors;

namespace Framework.Publishing {
    public sealed class ImportManager : BaseNotifier {
        #region Members
        internal static object SyncObject = new object();
        static ObservableCollection<ImportItem> _ImportItems = new ObservableCollection<ImportItem>();
        /// <summary>
        /// Wraps _ImportItems, so readers see additions and removals live but cannot change the
        /// queue.
        /// </summary>
        static ReadOnlyObservableCollection<ImportItem> _ReadOnlyImportItems = new ReadOnlyObservableCollection<ImportItem>(_ImportItems);
        #endregion Members

        #region Properties
        /// <summary>
        /// Set by Load; nothing shown here clears it.
        /// </summary>
        public static bool IsDirty { get; set; }
        public static ReadOnlyObservableCollection<ImportItem> ImportItems { get { return _ReadOnlyImportItems; } }
        #endregion Properties

        #region Methods
        public static ImportItem Find(Guid ID) {
            ImportItem result = null;

            lock (SyncObject) {
                result = _ImportItems.Where(item => item.ID == ID).FirstOrDefault();
            }

            return (result);
        }

        public static void Clear() {
            lock (SyncObject) {
                _ImportItems.Clear();
            }
        }

        public static void Create(string fileLocation, string exportLocation) {
            Create(new string[] { fileLocation }, exportLocation);
        }

        /// <summary>
        /// Returns without changes when exportLocation is null or empty; null or empty file paths
        /// are skipped.
        /// </summary>
        public static void Create(IEnumerable<string> filelocations, string exportLocation) {
            if (string.IsNullOrEmpty(exportLocation)) {
                return;
            }

            int count;

            // Under the lock the processing thread reads the list and removes completed items under,
            // so the count compared below changes only by the items added here.
            lock (SyncObject) {
                count = ImportItems.Count;
                foreach (string location in filelocations) {
                    // A pair already queued is skipped, and since new items join _ImportItems at
                    // once, repeats inside the same batch are skipped too: paths a, b, a with one
                    // export folder add two items.
                    if (!string.IsNullOrEmpty(location) &&
                        _ImportItems.Where(item => item.FileLocation == location && item.ExportLocation == exportLocation).FirstOrDefault() == null) {
                        _ImportItems.Add(new ImportItem(location, exportLocation) { State = ProcessingState.Configured });
                    }
                }
            }

            // Compared with the count taken before adding; when every path was a duplicate,
            // nothing is launched or saved.
            if (count != ImportItems.Count) {
                PublishingServices.LaunchProcessor();
                PublishingServices.Save();
            }
        }

        /// <summary>
        /// The name must be exactly ImportItems, as Serialize writes it; any other element leaves
        /// the queue untouched.
        /// </summary>
        public static void Load(XElement element) {
            if (element == null || element.Name.LocalName != "ImportItems") {
                return;
            }

            // The lock covers the whole if/else, both the replacing path and the clearing path.
            lock (SyncObject)
            if (element.HasElements) {
                // Snapshot taken so the catch block can put back items lost if parsing throws
                // partway through.
                List<ImportItem> importItemsHolder = new List<ImportItem>(_ImportItems);

                try {
                    IEnumerable<XElement> elements = element.Elements("import_item");

                    // When the element has children but none is an import_item, the queue is kept
                    // rather than cleared.
                    if (elements != null && elements.Count() > 0) {
                        _ImportItems.Clear();

                        foreach (XElement elem in elements) {
                            ImportItem item = ImportItem.Create(elem);

                            // Items missing either location are dropped; Complete items are not
                            // queued again, yet like every state other than Waiting they still set
                            // IsDirty.
                            if (item != null && !string.IsNullOrEmpty(item.FileLocation) && !string.IsNullOrEmpty(item.ExportLocation)) {
                                if (item.State != ProcessingState.Complete)
                                    _ImportItems.Add(item);

                                if (item.State != ProcessingState.Waiting) {
                                    IsDirty = true;
                                }
                            }
                        }
                    }
                } catch {
                    // Items parsed before the failure stay first, and snapshot items not already
                    // present are appended behind them.
                    foreach (ImportItem item in importItemsHolder) {
                        if (!_ImportItems.Contains(item)) {
                            _ImportItems.Add(item);
                        }
                    }
                }
            } else {
                // An element with no children at all empties the queue.
                _ImportItems.Clear();
            }
        }

        public static string Serialize(SaveOptions options) {
            return (Serialize().ToString(options));
        }

        public static XElement Serialize() {
            XElement result = new XElement("ImportItems");

            foreach (ImportItem item in _ImportItems) {
                result.Add(item.Serialize());
            }

            return (result);
        }

        /// <summary>
        /// Only Complete items are removed; Failed items stay queued and are reported again on each
        /// call. One failure names the file, as in "clip.mov failed to import", while two or more
        /// give a count, as in "(3) items failed to import".
        /// </summary>
        public static void RemoveCompletedItems() {
            bool somethingToRemove = false;

            lock (SyncObject) {
                List<ImportItem> failedItems = _ImportItems.Where(item => item.State == ProcessingState.Failed).ToList();
                List<ImportItem> successItems = _ImportItems.Where(item => item.State == ProcessingState.Complete).ToList();

                if (successItems != null && successItems.Count > 0) {
                    successItems.ForEach(item => _ImportItems.Remove(item));
                }

                somethingToRemove = (successItems != null && successItems.Count > 0);

                if (failedItems.Count > 0) {
                    if (failedItems.Count == 1) {
                        string failedItemsStringCollection = string.Empty;

                        failedItems.ForEach(
                            item => failedItemsStringCollection += string.Format("{0} ", Path.GetFileName(item.FileLocation))
                        );

                        NotificationSystem.Instance.AddMessage(failedItemsStringCollection + "failed to import", PriorityLevel.Warning);
                    } else {
                        NotificationSystem.Instance.AddMessage(string.Format("({0}) items failed to import", failedItems.Count), PriorityLevel.Warning);
                    }
                }
            }

            // Saving happens after the lock is released and only when a completed item was
            // removed.
            if (somethingToRemove) {
                PublishingServices.Save();
            }
        }
        #endregion Methods
    }
}
