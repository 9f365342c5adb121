/*
 * Two global shortcuts are handled here. "share_add" turns a dictionary payload into a queue item,
 * analyses the media file on a background thread, and adds the item to QueueManager.QueueItems on
 * the queue dispatcher. "toggle_publishing" switches PublishingServices.IsProcessing and raises an
 * event. Recording .mov files are tracked in RecordingItems, guarded by RecordingItemLock, and a
 * shared timer polls them until recording stops. Initialize creates that timer before it attaches
 * the handlers, so the timer already exists when a recording item is added.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Framework.Publishing.Descriptors;
using Components.UI.Shortcuts;
using Framework.Publishing;
using System.Reflection;
using Processing.FileReader.Main.CLR.Base;
using System.Windows.Threading;
using System.Threading.Tasks;
using Processing.QuickTime.CLR;
using System.Threading;

using Path = System.IO.Path;

namespace Components.UI.Publishing.Data
{
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;
    public static class ShortcutManager
    {
        /// <summary>
        /// Loaded by reflection from the folder of the executing assembly when a share shortcut is
        /// analysed.
        /// </summary>
        public const string FileReaderDllName = "Processing.FileReader.Main.CLR.x64.dll";

        /// <summary>
        /// Links a queue item to a RecordingFileInfo for its source file, so each timer tick can
        /// copy the recording state and current duration back onto the item.
        /// </summary>
        private sealed class RecordingItem : IDisposable
        {
            private RecordingFileInfo _RecordingFileInfo;

            public QueueItem QueueItem { get; private set; }

            public RecordingItem(QueueItem item)
            {
                QueueItem = item;
            }

            /// <summary>
            /// Does nothing when there is no queue item. Otherwise the file info is created on the
            /// first call and reused on later calls.
            /// </summary>
            public void Update()
            {
                if (QueueItem != null)
                {
                    if (_RecordingFileInfo == null)
                    {
                        _RecordingFileInfo = new RecordingFileInfo(QueueItem.MediaInfo.SourceLocation);
                    }

                    if (_RecordingFileInfo != null)
                    {
                        QueueItem.IsRecording = _RecordingFileInfo.IsRecording();
                        QueueItem.MediaInfo.Duration = _RecordingFileInfo.Duration();
                    }
                }
            }

            public void Dispose()
            {
                _RecordingFileInfo.Dispose();
            }
        }

        /// <summary>
        /// Backing flag for IsInitialized. It is read and written only under SyncContext.
        /// </summary>
        private static bool _IsInitialized;

        /// <summary>
        /// Guards RecordingItems and the timer Change calls made alongside list changes, so a list
        /// change and its timer reschedule happen together.
        /// </summary>
        private static object RecordingItemLock = new object();
        private static object SyncContext = new object();

        /// <summary>
        /// Starts with due time 0 and an infinite period, so it fires once at once on an empty list
        /// and then stays idle until AddRecordingItem reschedules it.
        /// </summary>
        private static Timer InfoRecordingTimer;
        private static List<RecordingItem> RecordingItems = new List<RecordingItem>();

        public static bool IsInitialized
        {
            get
            {
                bool result = false;
                lock(SyncContext)
                {
                    result = _IsInitialized;
                }
                return result;
            }
            private set
            {
                lock(SyncContext)
                {
                    _IsInitialized = value;
                }
            }
        }

        public static event ShortcutTriggeredEvent OnShareShortcutTriggered;
        public static event ShortcutToggledEvent OnTogglePublishingTriggered;

        /// <summary>
        /// A second call returns at once. Failures while attaching shortcuts are swallowed, and
        /// IsInitialized stays true.
        /// </summary>
        public static void Initialize()
        {
            if (IsInitialized) return;
            IsInitialized = true;
            InfoRecordingTimer = new Timer((state) => { UpdateRecordingInfo(); }, null, 0, Timeout.Infinite);
            try
            {
                Shortcuts.GetShortcuts().AttachToShortcut("share_add", OnAddShareShortcut);
                Shortcuts.GetShortcuts().AttachToShortcut("toggle_publishing", OnTogglePublishingShortcut);
            }
            catch { }
        }

        /// <summary>
        /// Only dictionary payloads are handled. The item is built on the queue dispatcher's
        /// thread, so a call from another thread is marshalled there synchronously.
        /// </summary>
        private static void OnAddShareShortcut(object sender, ShortcutEventArgs args)
        {
            if (args.Value is Dictionary<string, object>)
            {
                Dispatcher dispatcher = QueueManager.gDispatcher;
                Action addQueueItemAction = () =>
                {
                    string title = string.Empty;
                    string comment = string.Empty;
                    List<string> presetNames = new List<string>();
                    try
                    {
                        // GetMediaInfo fills title, comment and presetNames through its ref
                        // parameters, so they are ready before the analysis thread reads
                        // presetNames.
                        QueueItem queueItem = new QueueItem() { MediaInfo = GetMediaInfo(args, ref title, ref comment, ref presetNames), Title = title, Comment = comment };

                        // Analysis runs off the UI thread, and each change to the item is pushed
                        // back through dispatcher.Invoke. The item joins the queue only at the
                        // end, so it never appears half-analysed. As a background thread it does
                        // not keep the process alive.
                        Thread mediaAnalysis = new Thread(() =>
                        {
                            Action<QueueItem, BaseMediaInfoReader> applyInfoToItemBlock = (item, contentReader) =>
                            {
                                double inpoint = item.MediaInfo.Inpoint;
                                double outpoint = item.MediaInfo.Outpoint;
                                item.MediaInfo.IsClip = contentReader.IsClip;
                                item.MediaInfo.Framerate = contentReader.Framerate;
                                item.MediaInfo.Duration = contentReader.Duration;
                                item.MediaInfo.HasError = contentReader.HasError;
                                // With a clip whose inpoint is 2.0 and outpoint is 5.5,
                                // ClipDuration is 3.5. With outpoint 0 (unset) or outpoint below
                                // inpoint, it falls back to the full Duration.
                                item.MediaInfo.ClipDuration =
                                    ((contentReader.IsClip && outpoint >= inpoint && outpoint > 0) ? (outpoint - inpoint) : contentReader.Duration);

                                List<Account> accountClipInfos = AccountManager.GetClipAccounts();
                                List<Account> accountStillInfos = AccountManager.GetStillAccounts();

                                List<Account> accountInfos = null;
                                // A clip exported as a still uses the still accounts, matching the
                                // IsQueued rule below.
                                if (item.MediaInfo.IsClip && !item.MediaInfo.ClipAsStill)
                                {
                                    accountInfos = accountClipInfos;
                                }
                                else
                                {
                                    accountInfos = accountStillInfos;
                                }

                                if (accountInfos.Count > 0)
                                {
                                    foreach (Account accountInfo in accountInfos)
                                    {
                                        AccountInfo newItem = new AccountInfo()
                                        {
                                            ID = accountInfo.ID,
                                            PresetName = accountInfo.PresetName,
                                            IsSelected = accountInfo.IsDefault,
                                            SiteID = accountInfo.SiteID
                                        };
                                        item.Accounts.Add(newItem);
                                    }
                                    // Explicit preset names replace the default selection. With
                                    // presets "A|B", accounts whose preset is A or B become
                                    // selected, and a default account with preset C is deselected.
                                    if (presetNames.Count > 0)
                                    {
                                        foreach (AccountInfo accountInfo in item.Accounts)
                                        {
                                            if (presetNames.Contains(accountInfo.PresetName))
                                            {
                                                accountInfo.IsSelected = true;
                                            }
                                            else
                                            {
                                                accountInfo.IsSelected = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With no configured accounts, a single read-only, preselected
                                    // export entry is added so the item still has a target.
                                    item.Accounts.Add(new AccountInfo() { PresetName = "Export Media File", IsReadOnly = true, IsSelected = true });
                                }

                                // Auto-upload is chosen per kind: clips follow AutoUploadClips,
                                // while stills and clips sent as stills follow AutoUploadStills.
                                item.IsQueued = (QueueManager.AutoUploadClips && item.MediaInfo.IsClip && !item.MediaInfo.ClipAsStill) ||
                                                (QueueManager.AutoUploadStills && (!item.MediaInfo.IsClip || item.MediaInfo.ClipAsStill));

                                if (item.IsQueued)
                                {
                                    item.State = ProcessingState.IsDirty;
                                }

                                PublishingServices.Save();
                            };

                            Action<QueueItem, MediaContentReader> applyContentToItemBlock = (item, contentReader) =>
                            {
                                if (contentReader != null && contentReader.ThumbnailSource != null)
                                {
                                    // The thumbnail is copied before ReleaseResources, so the item
                                    // keeps an image that does not depend on the reader.
                                    item.MediaInfo.Thumbnail = contentReader.ThumbnailSource.CloneCurrentValue();
                                    item.IsInitialized = true;
                                    contentReader.ReleaseResources();
                                }
                            };

                            try
                            {
                                // The type lookup does not throw and ignores case. A missing type
                                // skips this step, and any exception (missing DLL, unreadable
                                // file) is caught, leaving the item with its default media info.
                                Type MediaInfoReaderType = Assembly.LoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + FileReaderDllName).GetType("Processing.FileReader.Main.CLR.MediaInfoReader", false, true);
                                if (MediaInfoReaderType != null)
                                {
                                    BaseMediaInfoReader contentReader = (BaseMediaInfoReader)Activator.CreateInstance(MediaInfoReaderType, new object[] { queueItem.MediaInfo.SourceLocation });
                                    // Invoke is synchronous, so the thread waits until the info
                                    // and accounts have been applied before it reads the
                                    // thumbnail.
                                    if(dispatcher != null)
                                        dispatcher.Invoke(applyInfoToItemBlock, new object[] { queueItem, contentReader });
                                }
                            }
                            catch { } // failure, file could not be read... move on
                            // Runs whether or not the info step succeeded, so account-bound views
                            // refresh after the account list may have been used.
                            if(dispatcher != null)
                                dispatcher.Invoke(new Action(AccountManager.TriggerAccountsPropertyChanged));
                            try
                            {
                                MediaContentReader contentReader = new MediaContentReader(queueItem.MediaInfo.SourceLocation);
                                // The thumbnail is taken at the frame position carried in the
                                // media info.
                                contentReader.SetThumbnail(queueItem.MediaInfo.Frameposition);
                                if(dispatcher != null)
                                    dispatcher.Invoke(applyContentToItemBlock, new object[] { queueItem, contentReader });

                                // Reached only when the thumbnail step did not throw. Recording
                                // detection then runs on the thread pool without blocking this
                                // thread.
                                CheckForRecording(queueItem);
                            }
                            catch { } // failure... move on

                            // The final step on the dispatcher: the item enters the queue and
                            // OnShareShortcutTriggered is raised only after all analysis above.
                            Action finalizeAddingQueueItem = () => 
                            {
                                QueueManager.QueueItems.Add(queueItem);

                                if (OnShareShortcutTriggered != null)
                                {
                                    OnShareShortcutTriggered();
                                }
                            };
                            if(dispatcher != null)
                                dispatcher.Invoke(finalizeAddingQueueItem);
                        });
                        mediaAnalysis.IsBackground = true;
                        mediaAnalysis.Start();
                    }
                    catch { }
                };
                
                if (dispatcher.CheckAccess())
                {
                    addQueueItemAction();
                }
                else
                {
                    dispatcher.Invoke(addQueueItemAction);
                }
            }
        }

        /// <summary>
        /// Payloads that are not bool are ignored entirely. For a bool, the processing state is set
        /// before listeners are told.
        /// </summary>
        private static void OnTogglePublishingShortcut(object sender, ShortcutEventArgs args)
        {
            if (args.Value is bool)
            {
                PublishingServices.IsProcessing = (bool)args.Value;
            }

            if (args.Value is bool && OnTogglePublishingTriggered != null)
            {
                OnTogglePublishingTriggered((bool)args.Value);
            }
        }

        /// <summary>
        /// Known keys are read one by one. A missing key or a wrongly typed value leaves that field
        /// at its default, and title, comment and presetNames are overwritten only when a string is
        /// present.
        /// </summary>
        private static MediaInfo GetMediaInfo(ShortcutEventArgs args, ref string title, ref string comment, ref List<string> presetNames)
        {
            MediaInfo result = new MediaInfo();

            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            object value = args.Value;
            Dictionary<string, object> items = value as Dictionary<string, object>;

            object FilenameValue = null;
            object TitleValue = null;
            object CommentValue = null;
            object InpointValue = null;
            object OutpointValue = null;
            object ClipAsStillValue = null;
            object PresetNamesValue = null;

            if (items.ContainsKey("filename")) FilenameValue = items["filename"];
            if (items.ContainsKey("title")) TitleValue = items["title"];
            if (items.ContainsKey("comment")) CommentValue = items["comment"];
            // The "as double?" conversion yields null for a boxed value of another type, such as
            // an int 5, so Inpoint keeps its default in that case.
            if (items.ContainsKey("inpoint")) InpointValue = items["inpoint"] as double?;
            if (items.ContainsKey("outpoint")) OutpointValue = items["outpoint"] as double?;
            if (items.ContainsKey("asStill")) ClipAsStillValue = items["asStill"] as bool?;
            if (items.ContainsKey("presets")) PresetNamesValue = items["presets"] as string;

            if (FilenameValue != null && FilenameValue is string)
            {
                result.SourceLocation = FilenameValue as string;
            }
            if (InpointValue != null && InpointValue is double?)
            {
                result.Inpoint = (double)InpointValue;
            }
            if (OutpointValue != null && OutpointValue is double?)
            {
                result.Outpoint = (double)OutpointValue;
            }
            if (ClipAsStillValue != null && ClipAsStillValue is bool?)
            {
                result.ClipAsStill = (bool)ClipAsStillValue;
            }

            if (TitleValue != null && TitleValue is string)
            {
                title = TitleValue as string;
            }
            if (CommentValue != null && CommentValue is string)
            {
                comment = CommentValue as string;
            }
            if (PresetNamesValue != null && PresetNamesValue is string)
            {
                presetNames.Clear();
                // Preset names are separated by '|'. For example, "A||B|" splits into "A", "", "B"
                // and "", and the empty parts are dropped, giving [A, B].
                string[] splitPresets = ((string)PresetNamesValue).Split('|');
                foreach (string presetName in splitPresets)
                {
                    if (!string.IsNullOrEmpty(presetName))
                    {
                        presetNames.Add(presetName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs on each timer tick. It takes a snapshot under the lock, then does the file reads
        /// outside it, so AddRecordingItem and RemoveRecordingItem are not blocked by slow I/O.
        /// </summary>
        private static void UpdateRecordingInfo()
        {
            List<RecordingItem> recordingItems = new List<RecordingItem>();
            lock(RecordingItemLock)
            {
                recordingItems.AddRange(RecordingItems);
            }

            foreach (RecordingItem item in recordingItems)
            {
                item.Update();
                // Once the file reports that recording has stopped, the item leaves the polled
                // list. Its duration was already refreshed by the Update above.
                if (!item.QueueItem.IsRecording)
                {
                    RemoveRecordingItem(item);
                }
            }
        }

        /// <summary>
        /// Only .mov files (case-insensitive) are checked. An item is tracked only if its first
        /// Update already reports recording.
        /// </summary>
        private static void CheckForRecording(QueueItem item)
        {
            Task.Run(()=>
            {
                if (string.Equals(Path.GetExtension(item.MediaInfo.SourceLocation), ".mov", StringComparison.OrdinalIgnoreCase))
                {
                    RecordingItem recordingItem = new RecordingItem(item);
                    recordingItem.Update();
                    if (item.IsRecording)
                    {
                        AddRecordingItem(recordingItem);
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Each addition restarts the timer: the first tick comes after one second, then ticks
        /// repeat every ten seconds.
        /// </summary>
        private static void AddRecordingItem(RecordingItem item)
        {
            lock(RecordingItemLock)
            {
                RecordingItems.Add(item);
                // reset timer
                InfoRecordingTimer.Change(1000, 10000);
            }
        }

        /// <summary>
        /// When the last item is removed, Change(0, Infinite) triggers one immediate tick over an
        /// empty list and then stops the timer until the next addition.
        /// </summary>
        private static void RemoveRecordingItem(RecordingItem item)
        {
            lock (RecordingItemLock)
            {
                RecordingItems.Remove(item);
                if (RecordingItems.Count == 0)
                {
                    InfoRecordingTimer.Change(0, Timeout.Infinite);
                }
            }
        }
    }
}
