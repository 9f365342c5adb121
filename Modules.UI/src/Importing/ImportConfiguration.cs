/*
 * Keeps one process-wide queue of media files to import into the program's import directories,
 * together with its selection, drag reordering, persistence in the session XML and background
 * workers that copy or transcode each queued file. The static constructor builds the clip and
 * still bin lists from the column list. Initialize restores the queue from the session, drops
 * finished items, saves, registers watch folders and an exit hook, and starts the sequential loop
 * if importing was already switched on. AddItems appends items at once and then probes their media
 * on a task, marshalling every property write to the caller's dispatcher. BeginProcessing and
 * BeginFastProcessing set the shared flags and start FastProcessingThreadFunction, which runs one
 * task per item up to TotalParallelProcesses and fires bin shortcuts when an item completes. Every
 * field is static, so all instances share one queue, and ImportSyncContext guards the collection,
 * the selection, the anchor item and the state flags.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Framework.UI.Admin;
using Framework.UI.Localization;
using Modules.UI.Importing.ViewModels;
using Components.UI.Publishing.Data;
using Processing.FileReader.Main.CLR.Base;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Services = Components.UI.Services;

namespace Modules.UI.Importing
{
	/// <summary>
	/// Instances hold no state of their own: the instance members only read or change the static
	/// queue and flags and raise the static ImportStateChanged event, so any two instances behave
	/// the same.
	/// </summary>
	public class ImportConfiguration : DynamicBindableObject
	{
		/// <summary>
		/// The assembly is loaded from the folder of the executing assembly, and the media info
		/// reader type is looked up in it by reflection for each probed file.
		/// </summary>
		public const string FileReaderDllName = "Processing.FileReader.Main.CLR.x64.dll";

		/// <summary>
		/// Upper bound on import tasks running at once in FastProcessingThreadFunction.
		/// BeginProcessing sets it to 1 and BeginFastProcessing to processor count minus one, never
		/// below 1; for example 8 cores give 7 tasks. The loop reads it on every pass, so a change
		/// takes effect without a restart.
		/// </summary>
		private static int TotalParallelProcesses = 1;

		/// <summary>
		/// Set by the session's save-for-exit handler; the probing loops in AddItems and
		/// LoadContent check it after each item and stop early.
		/// </summary>
		private static bool IsExiting = false;
		/// <summary>
		/// Once set, later Initialize calls return at once, so watch folders and the exit handler
		/// are registered only one time.
		/// </summary>
		private static bool IsInitialized = false;
		private static bool IsInitializing = false;
		/// <summary>
		/// True while a processing loop is running; a second loop that starts while it is set
		/// returns at once.
		/// </summary>
		private static bool IsThreadProcessRunning = false;
		/// <summary>
		/// Held around ProcessShortcuts so that checking and setting IsShortcutTriggerRunning is
		/// one step for all callers.
		/// </summary>
		private static object ShortcutSyncObject = new object();
		/// <summary>
		/// Fetched lazily by the processing loops before the first shortcut can be triggered.
		/// </summary>
		private static Shortcuts gShortcuts;

		/// <summary>
		/// Dispatcher of the thread that first touched this class; RemoveCompletedItems removes
		/// items on it so bound views see the change on their own thread.
		/// </summary>
		private static Dispatcher g_Dispatcher;
		/// <summary>
		/// Guards _ImportItemCollection, _SelectedItems, LastSelectedItem and the importing, fast
		/// and loading flags. It is also registered for WPF collection synchronization, so the
		/// binding engine takes this same lock when it reads the collection.
		/// </summary>
		private static object ImportSyncContext = new object();
		/// <summary>
		/// Taken around removals from the queue; DeleteSelections takes it while already holding
		/// ImportSyncContext.
		/// </summary>
		private static object RemovalSyncContext = new object();
		/// <summary>
		/// Serializes CreateAutoIncrementedFile so parallel tasks cannot both pick the same free
		/// file name.
		/// </summary>
		private static object FileLockSyncContext = new object();
		/// <summary>
		/// Built on the first pass that starts a task and reused for every item and every later
		/// loop.
		/// </summary>
		private static Action<ImportItem> ImportAction;

		/// <summary>
		/// Bins that accept clips; all of them are also in the still list, which additionally holds
		/// every other importable column.
		/// </summary>
		private static List<ImportBin> _AvailableClipBins;
		private static List<ImportBin> _AvailableStillBins;
		/// <summary>
		/// Selection order matters: ConfigureDrag drags items in this order, and a shift range is
		/// stored from the clicked item toward the anchor.
		/// </summary>
		private static ObservableCollection<ImportItem> _SelectedItems;
		private static ObservableCollection<ImportItem> _ImportItemCollection;

		private static bool _IsImporting = false;
		private static bool _IsFastProcessing = false;
		/// <summary>
		/// False while AddItems is probing newly added files; it starts true because nothing is
		/// loading yet.
		/// </summary>
		private static bool _IsLoadingCompleted = true;

		/// <summary>
		/// Set once the shortcut consumer task has been started; it is never cleared, so only one
		/// consumer exists.
		/// </summary>
		private static bool IsShortcutTriggerRunning = false;
		/// <summary>
		/// Queue of shortcut name and argument pairs, filled by TriggerShortcut and drained by the
		/// consumer task.
		/// </summary>
		private static BlockingCollection<KeyValuePair<string, ShortcutEventArgs>> _ShortcutTriggers = new BlockingCollection<KeyValuePair<string, ShortcutEventArgs>>();

		/// <summary>
		/// Anchor for shift-range selection and keyboard navigation; moved or cleared by the
		/// selection methods.
		/// </summary>
		private static ImportItem LastSelectedItem;

		/// <summary>
		/// Runs once, on the first use of the class, so the captured dispatcher belongs to
		/// whichever thread touches the class first.
		/// </summary>
		static ImportConfiguration()
		{
			g_Dispatcher = Dispatcher.CurrentDispatcher;
			_SelectedItems = new ObservableCollection<ImportItem>();
			_ImportItemCollection = new ObservableCollection<ImportItem>();
			_AvailableClipBins = new List<ImportBin>();
			_AvailableStillBins = new List<ImportBin>();

			// After this call the binding engine locks ImportSyncContext while it reads the
			// collection, so adds made under that lock from worker threads do not clash with views
			// enumerating it.
			BindingOperations.EnableCollectionSynchronization(_ImportItemCollection, ImportSyncContext);

			// Only columns flagged IsUserDdr become import bins.
			List<Column> ImportableBins = ColumnList.GetColumnList().Where(item => item.IsUserDdr).ToList();

			foreach (Column col in ImportableBins)
			{
				string location = col.Id;

				// A column marked NonEditable whose ID does not start with "gfx" in any letter
				// case can take both clips and stills; every other column takes stills only. For
				// example a NonEditable column "GFX2" is still-only. Each bin starts unselected
				// until LoadContent restores saved choices.
				if (col.SourceUsage.HasFlag(Services.Interfaces.Constants.SourceUsage.NonEditable) && !location.ToLower().StartsWith("gfx"))
				{
					_AvailableClipBins.Add(new ImportBin(location, col.CustomShortName, false));
					_AvailableStillBins.Add(new ImportBin(location, col.CustomShortName, false));
				}
				else
				{
					_AvailableStillBins.Add(new ImportBin(location, col.CustomShortName, false));
				}
			}
		}

		public ImportConfiguration() { }

		/// <summary>
		/// Reads the flag under the lock so a value written by another thread is seen whole and
		/// current.
		/// </summary>
		public bool IsProcessing
		{
			get
			{
				bool isProcessing = false;

				lock (ImportSyncContext)
				{
					isProcessing = _IsImporting;
				}

				return isProcessing;
			}
		}

		/// <summary>
		/// True unless an AddItems probe pass is still running.
		/// </summary>
		public bool IsLoadingComplete
		{
			get
			{
				bool isLoadingCompleted = true;

				lock (ImportSyncContext)
				{
					isLoadingCompleted = _IsLoadingCompleted;
				}

				return isLoadingCompleted;
			}
		}

		public bool IsFastProcessing
		{
			get
			{
				bool isFastProcessing = false;

				lock (ImportSyncContext)
				{
					isFastProcessing = _IsFastProcessing;
				}

				return isFastProcessing;
			}
		}

		/// <summary>
		/// Persisted as an attribute by SaveContent and restored by LoadContent; when true, each
		/// selected clip bin gets an add-clips shortcut after an imported clip is done.
		/// </summary>
		public static bool AllowImportClipToLocations { get; set; }

		public static bool AllowImportStillToLocations { get; set; }

		/// <summary>
		/// Returns the live shared collection itself, the same object for every instance, not a
		/// copy.
		/// </summary>
		public ObservableCollection<ImportItem> ImportItemCollection
		{
			get
			{
				return _ImportItemCollection;
			}
		}

		/// <summary>
		/// The wrapper is read-only, but the ImportBin objects in it are the live ones, so setting
		/// IsSelected on them changes what SaveContent writes and which bins receive shortcuts.
		/// </summary>
		public static IReadOnlyList<ImportBin> AvailableClipBins
		{
			get
			{
				return _AvailableClipBins.AsReadOnly();
			}
		}

		public static IReadOnlyList<ImportBin> AvailableStillBins
		{
			get
			{
				return _AvailableStillBins.AsReadOnly();
			}
		}

		/// <summary>
		/// Raised when processing starts or stops, with the instance as sender, and by AddItems
		/// after adding items and again after probing, with a null sender.
		/// </summary>
		public static event EventHandler ImportStateChanged;

		/// <summary>
		/// Writes the whole queue and bin choices to the session, replacing what was stored.
		/// </summary>
		public void Save()
		{
			SaveContent();
		}

		/// <summary>
		/// Sequential mode: importing on, fast off, one task at a time, and the loop thread at
		/// lowest priority. If a loop is already running, the new thread returns at once and the
		/// running loop picks up the new limit of 1 on its next pass.
		/// </summary>
		public void BeginProcessing()
		{
			lock (ImportSyncContext)
			{
				_IsImporting = true;
				_IsFastProcessing = false;
			}

			TotalParallelProcesses = 1;

			// A background thread does not keep the process alive at exit.
			new Thread(() => FastProcessingThreadFunction())
			{
				IsBackground = true,
				Priority = ThreadPriority.Lowest,
				Name = "Importing: Processing"
			}.Start();

			if (ImportStateChanged != null)
				ImportStateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Same as BeginProcessing, but with up to processor count minus one tasks and an
		/// above-normal loop thread; the fast flag also makes transcodes run at above-normal
		/// process priority.
		/// </summary>
		public void BeginFastProcessing()
		{
			lock (ImportSyncContext)
			{
				_IsImporting = true;
				_IsFastProcessing = true;
			}

			TotalParallelProcesses = Math.Max(1, Environment.ProcessorCount - 1);

			new Thread(() => FastProcessingThreadFunction())
			{
				IsBackground = true,
				Priority = ThreadPriority.AboveNormal,
				Name = "Importing: Processing"
			}.Start();

			if (ImportStateChanged != null)
				ImportStateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clearing _IsImporting is the cancel signal: copy progress handlers set pbCancel, the
		/// transcode progress callback stops the transcoder, failed steps are marked Cancelled
		/// rather than Corrupted, and the loops end after their current wait. Does nothing when
		/// importing is already off.
		/// </summary>
		public void StopProcessing()
		{
			if (!IsProcessing)
				return;

			lock (ImportSyncContext)
			{
				_IsImporting = false;
				_IsFastProcessing = false;
			}

			if (ImportStateChanged != null)
				ImportStateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Order matters: the queue is loaded first, finished items are dropped and the result is
		/// saved, so the session no longer lists files that were already imported.
		/// </summary>
		public static void Initialize()
		{
			if (IsInitializing || IsInitialized)
				return;

			LoadContent();
			RemoveCompletedItems();
			SaveContent();

			IsInitialized = true;
			IsInitializing = false;

			// The notifier receives the service and makes sure the clips and media share
			// directories exist before watching them. An error on one folder is swallowed so the
			// other is still watched.
			ServiceResolver.Register<IFileNotificationService>(new FileNotificationService());
			ServiceResolver.AddServiceNotifier<IFileNotificationService>((service) => {
				try
				{
					List<string> importLocations = new List<string>();
					List<string> deleteLocations = new List<string>();

					importLocations.Add(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.CLIPS));
					importLocations.Add(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.MEDIA));

					foreach (string importLocation in importLocations)
					{
						try
						{
							string location = importLocation;

							if (!Directory.Exists(location))
								Directory.CreateDirectory(location);

							service.AddWatchFolder(location);
						}
						catch { }
					}
				}
				catch { }
			});

			// On exit, probing loops are told to stop before the final save.
			SessionHandler.GetSessionHandler().SaveForExit += (sender, e) =>
			{
				IsExiting = true;
				SaveContent();
			};

			bool isProcessing = false;

			lock (ImportSyncContext)
			{
				isProcessing = _IsImporting;
			}

			// Importing switched on before Initialize runs resumes here with the sequential loop
			// on the thread pool, not waited for.
			if (isProcessing)
				Task.Run(() => ProcessingThreadFunction()).ConfigureAwait(false);
		}

		/// <summary>
		/// Items are added to the queue at once under the lock so views show them immediately, and
		/// the loading flag is cleared. A pool task then probes each file in two passes, first
		/// media info through the reflection-loaded reader and then thumbnails. Each update runs
		/// through Invoke on the dispatcher captured here, the caller's thread, which blocks the
		/// task until the update is applied. Finally the loading flag is set again, the event is
		/// raised on that dispatcher and the queue is saved.
		/// </summary>
		public static void AddItems(IEnumerable<ImportItem> items, bool forceSelection = true)
		{
			Action StateChangeAction = () =>
			{
				if (ImportStateChanged != null)
					ImportStateChanged(null, EventArgs.Empty);
			};

			// Runs on the caller's dispatcher; it copies format, size and duration from the reader
			// and finds sibling files for SHQ items.
			Action<ImportItem, BaseMediaInfoReader> mediaUpdateAction = (importItem, contentReader) =>
			{
				double inpoint = importItem.Inpoint;
				double outpoint = importItem.Outpoint;

				if (contentReader != null)
				{
					importItem.IsClip = contentReader.IsClip;
					importItem.IsProRes = contentReader.IsProRes;
					importItem.HasAlpha = contentReader.HasAlpha;
					importItem.IsAudio = contentReader.IsAudio;
					importItem.IsMov = contentReader.IsMov;
					importItem.IsSHQ = contentReader.IsSHQ;
					importItem.Framerate = contentReader.Framerate;
					importItem.FullDuration = contentReader.Duration;
					importItem.FrameWidth = contentReader.Width;
					importItem.FrameHeight = contentReader.Height;
					importItem.ReaderHasError = contentReader.HasError;

					// A reader error marks the item Corrupted, which both processing loops skip,
					// and posts a critical message naming the file.
					if (importItem.ReaderHasError)
					{
						importItem.State = Services.Interfaces.Entities.ImportProcessingState.Corrupted;

						var text = Strings.ImportMediaUndreadable + ": " + importItem.FileLocation;

						NotificationSystem.Instance.AddMessage(text, PriorityLevel.Critical);
				}

					importItem.IsTitleFieldSelected = importItem.IsTitleFieldInEdit = false;
					importItem.IsCommentFieldSelected = importItem.IsCommentFieldInEdit = false;

					// A clip with a valid trim, outpoint above zero and not below inpoint, gets
					// outpoint minus inpoint; otherwise the full duration. For example in 2.0 and
					// out 10.0 give 8.0, while out 0 gives the full duration.
					importItem.ClipDuration = (contentReader.IsClip && outpoint >= inpoint && outpoint > 0) ? (outpoint - inpoint) : (contentReader.Duration);
				}

				// Sibling files are those named as the whole file name plus one more extension,
				// for example "take.mov" matches "take.mov.xyz". The processing loops copy them
				// after the main file.
				if (importItem.IsSHQ)
				{
					string filename = Path.GetFileName(importItem.FileLocation);
					string directory = Path.GetDirectoryName(importItem.FileLocation);
					List<string> matchingFiles = Directory.GetFiles(directory, filename + ".*")?.ToList() ?? new List<string>();

					if (matchingFiles.Count > 0)
					{
						// The search can return the item's own path; when the first match is that
						// path it is dropped so the file is not copied twice.
						if (string.CompareOrdinal(matchingFiles[0], importItem.FileLocation) == 0)
							matchingFiles.RemoveAt(0);

						importItem.AdditionalFiles.AddRange(matchingFiles);
					}
				}
			};

			// Only a reader that produced a thumbnail updates size and thumbnail; its resources
			// are released in either case.
			Action<ImportItem, MediaContentReader> contentUpdateAction = (importItem, contentReader) =>
			{
				if (contentReader != null)
				{
					if (contentReader.ThumbnailSource != null)
					{
						importItem.FrameHeight = contentReader.Height;
						importItem.FrameWidth = contentReader.Width;
						// CloneCurrentValue gives a copy that stays valid after ReleaseResources
						// frees the reader.
						importItem.Thumbnail = contentReader.ThumbnailSource.CloneCurrentValue();
					}

					contentReader.ReleaseResources();
				}
			};

			lock (ImportSyncContext)
			{
				_IsLoadingCompleted = false;
				items.ForEach(_ImportItemCollection.Add);
			}

			StateChangeAction();

			Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

			Task.Run(() =>
			{
				foreach (ImportItem importItem in items)
				{
					BaseMediaInfoReader contentReader = null;
					Type contentReaderType = null;

					try
					{
						// The assembly is loaded for each item. The type lookup ignores letter
						// case and returns null instead of throwing, and a load error also leaves
						// the type null, so such items keep their default media values.
						contentReaderType = Assembly.LoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + FileReaderDllName).GetType("Processing.FileReader.Main.CLR.MediaInfoReader", false, true);
					}
					catch
					{
						contentReaderType = null;
					}

					if (contentReaderType != null)
					{
						// The reader is built from the file path plus a boolean constructor
						// argument.
						contentReader = (BaseMediaInfoReader)Activator.CreateInstance(contentReaderType, importItem.FileLocation, true);
					}

					// Invoke blocks this task until the UI thread has applied the values, so the
					// thumbnail pass below sees the updated IsProRes and IsAudio flags.
					if (contentReader != null)
						dispatcher.Invoke(mediaUpdateAction, importItem, contentReader);

					if (IsExiting)
					{
						break;
					}
				}

				foreach (ImportItem importItem in items)
				{
					// ProRes and audio items get no thumbnail; the frame is taken at the item's
					// Frameposition.
					if (!importItem.IsProRes && !importItem.IsAudio)
					{
						MediaContentReader contentReader = new MediaContentReader(importItem.FileLocation);

						contentReader.UpdateCurrentFrame((float)importItem.Frameposition);
						contentReader.SetThumbnail(importItem.Frameposition);

						dispatcher.Invoke(contentUpdateAction, importItem, contentReader);
					}

					if (IsExiting)
					{
						break;
					}
				}

				// Set under the lock so IsLoadingComplete readers see it together with the probed
				// values.
				lock (ImportSyncContext)
				{
					_IsLoadingCompleted = true;
				}

				dispatcher.Invoke(StateChangeAction);

				SaveContent();
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Drop highlights go first; the selection list is emptied under the lock, and items are
		/// unmarked from a snapshot outside it.
		/// </summary>
		public static void ClearSelections()
		{
			ResetHighlights();

			List<ImportItem> cleanItems = new List<ImportItem>();

			lock (ImportSyncContext)
			{
				cleanItems.AddRange(_ImportItemCollection);
				_SelectedItems.Clear();
			}

			cleanItems.ForEach(item => item.IsSelected = false);

			LastSelectedItem = null;
		}

		/// <summary>
		/// Leaves exactly this item selected and makes it the anchor.
		/// </summary>
		public static void SelectItem(ImportItem item)
		{
			ClearSelections();

			lock (ImportSyncContext)
			{
				_SelectedItems.Add(item);
				item.IsSelected = true;
				LastSelectedItem = item;
			}
		}

		/// <summary>
		/// With nothing selected this behaves like SelectItem. Ctrl alone toggles the item; adding
		/// it leaves the anchor as it is, while removing the anchor moves it to the last remaining
		/// selected item. Shift alone selects the range between anchor and item. Any other modifier
		/// combination changes nothing.
		/// </summary>
		public static void MultiselectItem(ImportItem item)
		{
			if (item == null)
				return;

			if (_SelectedItems.Count > 0)
			{
				if (Keyboard.Modifiers == ModifierKeys.Control)
				{
					if (item.IsSelected)
						RemoveItemSelection(item);
					else
						ForceItemSelection(item);
				}
				else if (Keyboard.Modifiers == ModifierKeys.Shift)
				{
					// With no anchor the range starts at index 0.
					int sIdx = 0;
					int eIdx = 0;

					lock (ImportSyncContext)
					{
						// Example: anchor at 5, Shift-click at 2: items 0 and 1 and everything
						// above 5 are deselected, and the selection becomes 2, 3, 4, 5 in that
						// order. Clicking the anchor itself changes nothing.
						sIdx = LastSelectedItem != null ? _ImportItemCollection.IndexOf(LastSelectedItem) : 0;
						eIdx = _ImportItemCollection.IndexOf(item);
					}

					ResetHighlights();

					if (sIdx != eIdx)
					{
						int min = Math.Min(sIdx, eIdx);
						int max = Math.Max(sIdx, eIdx);

						// Items outside the range are unselected one by one; the range itself is
						// rebuilt in _SelectedItems below.
						for (int idx = 0; idx < min; idx++)
							RemoveItemSelection(_ImportItemCollection[idx]);

						for (int idx = _ImportItemCollection.Count - 1; idx > max; idx--)
							RemoveItemSelection(_ImportItemCollection[idx]);

						// Both branches store the range starting at the clicked item and ending at
						// the anchor; for anchor 2 and click 5 the order is 5, 4, 3, 2.
						if (sIdx > eIdx)
						{
							lock (ImportSyncContext)
							{
								_SelectedItems.Clear();

								for (int idx = eIdx; idx <= sIdx; idx++)
								{
									ImportItem nextItem = _ImportItemCollection[idx];

									_SelectedItems.Add(nextItem);

									if (!nextItem.IsSelected)
										nextItem.IsSelected = true;
								}
							}
						}

						if (sIdx < eIdx)
						{
							lock (ImportSyncContext)
							{
								_SelectedItems.Clear();

								for (int idx = eIdx; idx >= sIdx; idx--)
								{
									ImportItem nextItem = _ImportItemCollection[idx];

									_SelectedItems.Add(nextItem);

									if (!nextItem.IsSelected)
										nextItem.IsSelected = true;
								}
							}
						}
					}
				}
			}
			else
				SelectItem(item);
		}

		/// <summary>
		/// Replaces the selection with the given items, skipping nulls; the last non-null item
		/// becomes the anchor.
		/// </summary>
		public static void ForceSelectedItems(IEnumerable<ImportItem> items)
		{
			ClearSelections();

			lock (ImportSyncContext)
			{
				foreach (ImportItem item in items)
				{
					if (item != null)
					{
						_SelectedItems.Add(item);
						item.IsSelected = true;
						LastSelectedItem = item;
					}
				}
			}
		}

		/// <summary>
		/// Shift extends the selection to the first item, no modifier selects only it, and other
		/// modifiers do nothing.
		/// </summary>
		public static void SelectFirstItem()
		{
			ImportItem firstItem = _ImportItemCollection.FirstOrDefault();

			if (firstItem != null)
			{
				if (Keyboard.Modifiers == ModifierKeys.Shift)
					MultiselectItem(firstItem);
				else if (Keyboard.Modifiers == ModifierKeys.None)
					SelectItem(firstItem);
			}
		}

		/// <summary>
		/// Moves from the end of the selection opposite the anchor. Example: items 3 to 6 selected
		/// with anchor 3: the pivot is 6, so Down selects 7 alone and Shift+Down extends the range
		/// to 3..7. With anchor 6 the pivot is 3, so Shift+Down shrinks the range to 4..6.
		/// </summary>
		public static void SelectNextItem()
		{
			if (LastSelectedItem == null)
			{
				// Without an anchor, the first item is selected only when nothing, or nothing past
				// index 1, is selected, since the index helper returns 0 for an empty selection.
				if (GetLastSelectionIndex() > 1)
					return;

				SelectFirstItem();
			}
			else
			{
				int firstIndex = GetFirstSelectionIndex();
				int lastIndex = GetLastSelectionIndex();
				int sIdx = _ImportItemCollection.IndexOf(LastSelectedItem);

				if (sIdx == firstIndex)
					sIdx = lastIndex;
				else
					sIdx = firstIndex;

				if (sIdx < _ImportItemCollection.Count - 1)
				{
					if (Keyboard.Modifiers == ModifierKeys.None)
						SelectItem(_ImportItemCollection[sIdx + 1]);
					else if (Keyboard.Modifiers == ModifierKeys.Shift)
					{
						// Stepping onto the anchor itself, for example range 5..6 with anchor 6,
						// leaves only the anchor selected and keeps it as anchor.
						if (sIdx + 1 == _ImportItemCollection.IndexOf(LastSelectedItem))
						{
							ImportItem tempItem = LastSelectedItem;

							ClearSelections();
							MultiselectItem(_ImportItemCollection[sIdx + 1]);

							LastSelectedItem = tempItem;
						}
						else
						{
							MultiselectItem(_ImportItemCollection[sIdx + 1]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of SelectNextItem, stepping to the item before the pivot; nothing happens when
		/// the pivot is index 0.
		/// </summary>
		public static void SelectPreviousItem()
		{
			if (LastSelectedItem == null)
			{
				if (GetLastSelectionIndex() > 1)
					return;

				SelectFirstItem();
			}
			else
			{
				int firstIndex = GetFirstSelectionIndex();
				int lastIndex = GetLastSelectionIndex();
				int sIdx = _ImportItemCollection.IndexOf(LastSelectedItem);

				if (sIdx == firstIndex)
					sIdx = lastIndex;
				else
					sIdx = firstIndex;

				if (sIdx >= 1)
				{
					if (Keyboard.Modifiers == ModifierKeys.None)
						SelectItem(_ImportItemCollection[sIdx - 1]);
					else if (Keyboard.Modifiers == ModifierKeys.Shift)
					{
						// Stepping onto the anchor, for example range 5..6 with anchor 5, leaves
						// only the anchor selected and keeps it as anchor.
						if (sIdx - 1 == _ImportItemCollection.IndexOf(LastSelectedItem))
						{
							ImportItem tempItem = LastSelectedItem;

							ClearSelections();
							MultiselectItem(_ImportItemCollection[sIdx - 1]);

							LastSelectedItem = tempItem;
						}
						else
						{
							MultiselectItem(_ImportItemCollection[sIdx - 1]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Index in queue order of the last item with IsSelected set, read without the lock; 0 both
		/// when nothing is selected and when only the first item is.
		/// </summary>
		private static int GetLastSelectionIndex()
		{
			int lastSelectedIndex = 0;
			ImportItem lastSelectedItem = _ImportItemCollection.Where(item=> item.IsSelected).LastOrDefault();

			if (lastSelectedItem != null)
				lastSelectedIndex = _ImportItemCollection.IndexOf(lastSelectedItem);

			return lastSelectedIndex;
		}

		/// <summary>
		/// Index of the first item with IsSelected set; 0 when nothing is selected.
		/// </summary>
		private static int GetFirstSelectionIndex()
		{
			int lastSelectedIndex = 0;
			ImportItem lastSelectedItem = _ImportItemCollection.Where(item => item.IsSelected).FirstOrDefault();

			if (lastSelectedItem != null)
				lastSelectedIndex = _ImportItemCollection.IndexOf(lastSelectedItem);

			return lastSelectedIndex;
		}

		/// <summary>
		/// Shift extends the selection to the last item, no modifier selects only it, and other
		/// modifiers do nothing.
		/// </summary>
		public static void SelectLastItem()
		{
			ImportItem lastItem = _ImportItemCollection.LastOrDefault();

			if (lastItem != null)
			{
				if (Keyboard.Modifiers == ModifierKeys.Shift)
					MultiselectItem(lastItem);
				else if (Keyboard.Modifiers == ModifierKeys.None)
					SelectItem(lastItem);
			}
		}

		public static ImportItem GetLastSelectedItem()
		{
			return LastSelectedItem;
		}

		/// <summary>
		/// Moves the anchor without changing which items are selected.
		/// </summary>
		public static void SetLastSelectedItem(ImportItem item)
		{
			LastSelectedItem = item;
		}

		/// <summary>
		/// The list is copied and emptied under the lock; each copied item is then unmarked, and
		/// since the list is already empty the anchor ends up null.
		/// </summary>
		public static void RemoveSelections()
		{
			List<ImportItem> cleanItems = new List<ImportItem>();

			lock (ImportSyncContext)
			{
				cleanItems.AddRange(_SelectedItems);
				_SelectedItems.Clear();
			}

			// RemoveItemSelection on an item no longer in the list still clears its flag and
			// resets the anchor.
			cleanItems.ForEach(item => RemoveItemSelection(item));
		}

		/// <summary>
		/// Removes every selected item from the queue and saves while still holding the lock;
		/// SaveContent takes ImportSyncContext again, which the same thread may do.
		/// </summary>
		public static void DeleteSelections()
		{
			lock (ImportSyncContext)
			{
				foreach (ImportItem item in _SelectedItems)
				{
					item.IsSelected = false;

					lock (RemovalSyncContext)
					{
						_ImportItemCollection.Remove(item);
					}
				}

				_SelectedItems.Clear();
				LastSelectedItem = null;

				ImportConfiguration.SaveContent();
			}
		}

		/// <summary>
		/// Clears the drop indicator bars shown above or below items during a drag.
		/// </summary>
		public static void ResetHighlights()
		{
			lock (ImportSyncContext)
			{
				_ImportItemCollection.ForEach(item => {
					if (item.IsTopbarVisible || item.IsBottombarVisible)
						item.IsTopbarVisible = item.IsBottombarVisible = false;
				});
			}
		}
		public static void AddCopiedItems()
		{

		}

		/// <summary>
		/// Items are placed in reverse, each directly above the previous one. indexOfMove starts at
		/// the slot just above the target. Example: [A,B,C,D], move {A,D} above C: indexOfMove is
		/// 1; D moves from 3 to 2, giving [A,B,D,C]; A at 0 moves to 1, giving [B,A,D,C], and
		/// indexOfMove drops to 0. A and D end above C in their original order.
		/// </summary>
		public static void MoveCollectionAboveItem(IEnumerable<ImportItem> collection, ImportItem item)
		{
			lock (ImportSyncContext)
			{
				// An item below the target goes into the target's old slot and pushes the target
				// down. An item above goes to indexOfMove, because its removal shifts the target
				// up by one, and the counter then drops. An item already in the slot only lowers
				// the counter.
				int indexOfMove = _ImportItemCollection.IndexOf(item)-1;

				collection.Reverse().ForEach(cItem => {
					int cIdx = _ImportItemCollection.IndexOf(cItem);

					if (indexOfMove != cIdx)
					{
						if (indexOfMove < cIdx)
							_ImportItemCollection.Move(cIdx, indexOfMove + 1);
						else if (indexOfMove != cIdx)
							_ImportItemCollection.Move(cIdx, indexOfMove--);
					}
					else
						indexOfMove--;
				});
			}

			// Saved after the lock is released.
			ImportConfiguration.SaveContent();
		}

		/// <summary>
		/// Items are placed in order after the target. Example: [A,B,C,D], move {A,D} below B:
		/// indexOfMove is 1; A moves from 0 to 1, giving [B,A,C,D]; D at 3 moves to 2, giving
		/// [B,A,D,C].
		/// </summary>
		public static void MoveCollectionBelowItem(IEnumerable<ImportItem> collection, ImportItem item)
		{
			lock (ImportSyncContext)
			{
				int indexOfMove = _ImportItemCollection.IndexOf(item);

				foreach (ImportItem cItem in collection)
				{
					int cIdx = _ImportItemCollection.IndexOf(cItem);

					// Items below the target move to just after the last item placed after it and
					// items above move to its slot. The loop stops as soon as a moved item sits on
					// the target index itself.
					if (indexOfMove < cIdx)
						_ImportItemCollection.Move(cIdx, ++indexOfMove);
					else if (indexOfMove != cIdx)
						_ImportItemCollection.Move(cIdx, indexOfMove);
					else
						break;
				}
			}

			ImportConfiguration.SaveContent();
		}

		public static void CutSelections()
		{

		}

		public static void CopySelections()
		{

		}

		public static void DuplicateSelections()
		{

		}

		public static void PasteItemsAbove(ImportItem item)
		{

		}

		public static void PasteItemsBelow(ImportItem item)
		{

		}

		public static void ClearClipboard()
		{

		}

		/// <summary>
		/// Applies the same title to every selected item.
		/// </summary>
		public static void SetTitle(string title)
		{
			lock (ImportSyncContext)
			{
				_SelectedItems.ForEach(item => item.Title = title);
			}
		}

		public static void SetComment(string comment)
		{
			lock (ImportSyncContext)
			{
				_SelectedItems.ForEach(item => item.Comment = comment);
			}
		}

		/// <summary>
		/// Nothing happens with an empty selection; the drag data carries a copy of the selection
		/// in selection order under the format name "ImportList".
		/// </summary>
		public static void ConfigureDrag(UIElement itemControl)
		{
			lock (ImportSyncContext)
			{
				if (_SelectedItems.Count > 0)
				{

					// A copy, so later selection changes do not alter the list being dragged.
					List<ImportItem> orderedCollection = new List<ImportItem>(_SelectedItems);
					DataObject data = new DataObject("ImportList", orderedCollection);

					DragDrop.DoDragDrop(itemControl, data, DragDropEffects.All);
				}
			}
		}

		/// <summary>
		/// Handles a drop of "ImportList" data onto an item; other data formats are ignored.
		/// </summary>
		public static void DoDragDrop(ImportItem item, IDataObject data)
		{
			if (item == null)
				return;

			// A visible top bar means the drop goes above the item, otherwise below; it is read
			// before ResetHighlights clears the bars.
			bool performBefore = item.IsTopbarVisible;

			ResetHighlights();

			if (data.GetDataPresent("ImportList"))
			{
				List<ImportItem> items = (List<ImportItem>)data.GetData("ImportList");

				ClearSelections();

				if (items != null && items.Count > 0)
				{
					if (performBefore)
						MoveCollectionAboveItem(items, item);
					else
						MoveCollectionBelowItem(items, item);

					// After the move the dropped items become the selection, the anchor being the
					// last of them, and the view scrolls to that item.
					ClearSelections();
					ForceSelectedItems(items);

					Modules.UI.Importing.Controls.ImportBinWindow.TriggerScrollViewerChange(items.Last());
				}
			}
		}

		/// <summary>
		/// True only for data carrying the "ImportList" format that ConfigureDrag uses.
		/// </summary>
		public static bool IsImportData(IDataObject data)
		{
			return data != null && data.GetDataPresent("ImportList");
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can enumerate it while the selection
		/// changes.
		/// </summary>
		public static IEnumerable<ImportItem> GetSelectedItems()
		{
			List<ImportItem> selectedList = new List<ImportItem>();

			lock (ImportSyncContext)
			{
				selectedList.AddRange(_SelectedItems);
			}

			return selectedList;
		}

		/// <summary>
		/// Reads the "ImportConfigurationItems" element. Attributes and bins are restored only when
		/// it has child elements. Saved bin IDs that match no current bin are ignored. Items are
		/// rebuilt from their elements, and a background thread then probes all queued files again.
		/// </summary>
		private static void LoadContent()
		{
			XElement importElement = SessionHandler.GetSessionHandler().GetXmlElement("ImportConfigurationItems");

			// An element with attributes but no children is treated like no saved state, so both
			// settings keep their defaults.
			if (importElement != null && importElement.HasElements)
			{
				if (importElement.HasAttribute("ImportClipsToLocations"))
					AllowImportClipToLocations = importElement.GetValueFromAttribute<bool>("ImportClipsToLocations");

				if (importElement.HasAttribute("ImportStillsToLocations"))
					AllowImportStillToLocations = importElement.GetValueFromAttribute<bool>("ImportStillsToLocations");

				if (importElement.HasElement("clipbins"))
				{
					XElement clipElement = importElement.Element("clipbins");
					IEnumerable<XElement> binItems = clipElement?.Elements("bin");

					if (binItems != null)
					{
						foreach (XElement bindItem in binItems)
						{
							string location = string.Empty;

							// Saved bins are matched by ID to the bins built in the static
							// constructor, and only those are marked selected.
							if (bindItem.TryGetValueFromAttribute<string>("location", ref location) && !string.IsNullOrEmpty(location))
							{
								lock (ImportSyncContext)
								{
									ImportBin targetBin = AvailableClipBins.FirstOrDefault(item => item.ID == location);

									if (targetBin != null)
										targetBin.IsSelected = true;
								}
							}
						}
					}
				}

				if (importElement.HasElement("stillbins"))
				{
					XElement stillElement = importElement.Element("stillbins");
					IEnumerable<XElement> binItems = stillElement?.Elements("bin");

					if (binItems != null)
					{
						foreach (XElement bindItem in binItems)
						{
							string location = string.Empty;

							if (bindItem.TryGetValueFromAttribute<string>("location", ref location) && !string.IsNullOrEmpty(location))
							{
								lock (ImportSyncContext)
								{
									ImportBin targetBin = AvailableStillBins.FirstOrDefault(item => item.ID == location);

									if (targetBin != null)
										targetBin.IsSelected = true;
								}
							}
						}
					}
				}

				// Items are restored in saved order, which is the queue order SaveContent wrote.
				IEnumerable<XElement> itemElements = importElement.Elements("item");
				List<XElement> itemList = itemElements.ToList();

				if (itemList.Any())
				{
					Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

					// Copies format, size and duration; this pass does not look at reader errors
					// or sibling files.
					Action<ImportItem, BaseMediaInfoReader> mediaUpdateAction = (importItem, contentReader) =>
					{
						double inpoint = importItem.Inpoint;
						double outpoint = importItem.Outpoint;

						importItem.IsClip = contentReader.IsClip;
						importItem.Framerate = contentReader.Framerate;
						importItem.IsProRes = contentReader.IsProRes;
						importItem.HasAlpha = contentReader.HasAlpha;
						importItem.FrameWidth = contentReader.Width;
						importItem.FrameHeight = contentReader.Height;
						importItem.FullDuration = contentReader.Duration;
						importItem.IsTitleFieldSelected = importItem.IsTitleFieldInEdit = false;
						importItem.IsCommentFieldSelected = importItem.IsCommentFieldInEdit = false;
						importItem.ClipDuration = (contentReader.IsClip && outpoint >= inpoint && outpoint > 0) ? (outpoint - inpoint) : (contentReader.Duration);
					};

					Action<ImportItem, MediaContentReader> contentUpdateAction = (importItem, contentReader) =>
					{
						if (contentReader != null && contentReader.ThumbnailSource != null)
						{
							importItem.FrameHeight = contentReader.Height;
							importItem.FrameWidth = contentReader.Width;
							importItem.Thumbnail = contentReader.ThumbnailSource.CloneCurrentValue();

							contentReader.ReleaseResources();
						}
					};

					foreach (XElement element in itemList)
					{
						XElement nextElement = element;

						if (nextElement == null)
							continue;

						// Items that cannot be rebuilt, or whose source file no longer exists, are
						// dropped here, and the next save no longer lists them.
						ImportItem nextItem = ImportItem.Create(nextElement);

						if (nextItem != null && !string.IsNullOrEmpty(nextItem.FileLocation) && File.Exists(nextItem.FileLocation))
						{
							lock (ImportSyncContext)
							{
								_ImportItemCollection.Add(nextItem);
							}
						}
					}

					// The thread works on a snapshot of the queue, so items added meanwhile are
					// not probed here. It runs the same two passes as AddItems and saves at the
					// end; being a background thread, it does not hold the process open.
					new Thread(() =>
					{
						List<ImportItem> items = new List<ImportItem>();

						lock (ImportSyncContext)
						{
							items.AddRange(_ImportItemCollection);
						}

						foreach (ImportItem importItem in items)
						{
							BaseMediaInfoReader contentReader = null;
							Type contentReaderType = null;

							try
							{
								contentReaderType = Assembly.LoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + FileReaderDllName).GetType("Processing.FileReader.Main.CLR.MediaInfoReader", false, true);
							}
							catch
							{
								contentReaderType = null;
							}

							if (contentReaderType != null)
							{
								contentReader = (BaseMediaInfoReader)Activator.CreateInstance(contentReaderType, importItem.FileLocation, true);
							}

							if (contentReader != null)
								dispatcher.Invoke(mediaUpdateAction, importItem, contentReader);

							if (IsExiting)
							{
								break;
							}
						}

						foreach (ImportItem importItem in items)
						{
							// Only ProRes items skip thumbnails in this pass; audio items get one
							// here.
							if (!importItem.IsProRes)
							{
								MediaContentReader contentReader = new MediaContentReader(importItem.FileLocation);

								contentReader.UpdateCurrentFrame((float)importItem.Frameposition);
								contentReader.SetThumbnail(importItem.Frameposition);

								dispatcher.Invoke(contentUpdateAction, importItem, contentReader);
							}

							if (IsExiting)
							{
								break;
							}
						}

						SaveContent();
					})
					{
						IsBackground = true
					}.Start();
				}
			}
		}

		/// <summary>
		/// Rebuilds the whole element each time: the two settings as lowercase "true" or "false", a
		/// clipbins and a stillbins element with one bin per selected bin, then one serialized
		/// element per queued item in queue order. SetXmlElement then stores it in the session.
		/// </summary>
		private static void SaveContent()
		{
			XElement element = new XElement("ImportConfigurationItems", 
				new XAttribute("ImportClipsToLocations", AllowImportClipToLocations.ToString().ToLower()), 
				new XAttribute("ImportStillsToLocations", AllowImportStillToLocations.ToString().ToLower()));

			lock (ImportSyncContext)
			{
				// A bin container is written, possibly empty, whenever bins exist at all.
				if (AvailableClipBins.Count > 0)
				{
					XElement collElement = new XElement("clipbins");

					foreach (ImportBin bin in _AvailableClipBins)
					{
						if (bin.IsSelected)
							collElement.Add(new XElement("bin", new XAttribute("location", bin.ID)));
					}

					element.Add(collElement);
				}

				if (AvailableStillBins.Count > 0)
				{
					XElement collElement = new XElement("stillbins");

					foreach (ImportBin bin in _AvailableStillBins)
					{
						if (bin.IsSelected)
							collElement.Add(new XElement("bin", new XAttribute("location", bin.ID)));
					}

					element.Add(collElement);
				}
			}

			// Items are copied under the lock and serialized outside it, so slow serialization
			// does not block the UI.
			List<ImportItem> items = new List<ImportItem>();

			lock (ImportSyncContext)
			{
				items.AddRange(_ImportItemCollection);
			}

			foreach (ImportItem item in items)
				element.Add(item.Serialize());

			SessionHandler.GetSessionHandler().SetXmlElement(element, true);
		}

		/// <summary>
		/// Unselects the item and, if it was the anchor, moves the anchor to the last item still
		/// selected, or null.
		/// </summary>
		private static void RemoveItemSelection(ImportItem item)
		{
			lock (ImportSyncContext)
			{
				_SelectedItems.Remove(item);
				item.IsSelected = false;

				// For example, with A, B, C selected and C the anchor, removing C makes B the
				// anchor.
				if (LastSelectedItem == item)
					LastSelectedItem = _SelectedItems.LastOrDefault();
			}
		}

		/// <summary>
		/// Adds the item only when it is not already selected; the anchor stays where it is.
		/// </summary>
		private static void ForceItemSelection(ImportItem item)
		{
			lock (ImportSyncContext)
			{
				if (!_SelectedItems.Contains(item))
				{
					_SelectedItems.Add(item);
					item.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Finds every Complete item, removes it from the selection, then removes it from the queue
		/// on g_Dispatcher and saves. Invoke blocks the calling worker until that is done.
		/// </summary>
		private static void RemoveCompletedItems()
		{
			List<ImportItem> items = new List<ImportItem>();

			lock (ImportSyncContext)
			{
				items.AddRange(_ImportItemCollection.Where(item=> item.State == Services.Interfaces.Entities.ImportProcessingState.Complete));
			}

			// This lock covers the whole ForEach statement that follows.
			lock (ImportSyncContext)
			items.ForEach(item => { 
				_SelectedItems.Remove(item);
				item.IsSelected = false;

				if (LastSelectedItem == item)
					LastSelectedItem = _SelectedItems.LastOrDefault(); });

			if (items.Count > 0)
			{
				g_Dispatcher.Invoke(new Action(() =>
				{
					foreach (ImportItem item in items)
					{
						lock (ImportSyncContext)
						{
							_ImportItemCollection.Remove(item);
						}
					}

					SaveContent();
				}));
			}
		}

		/// <summary>
		/// Sequential loop: it repeatedly takes the first item that is not Complete, Corrupted or
		/// Processing, imports it, drops finished items and fires bin shortcuts. It stops when
		/// importing is switched off or no candidate is left. Returns at once when a loop is
		/// already marked running.
		/// </summary>
		private static void ProcessingThreadFunction()
		{
			if (IsThreadProcessRunning) return;
			if (gShortcuts == null)
				gShortcuts = Shortcuts.GetShortcuts();

			Stopwatch timer = new Stopwatch();
			long freq = Stopwatch.Frequency;

			WriteToLog("Starting Sequential Importer", 0);
			timer.Start();
			
			IsThreadProcessRunning = true;

			ImportItem processItem = null;

			do
			{
				lock (ImportSyncContext)
				{
					// The lookup runs under the lock because other threads add and remove items.
					processItem = _ImportItemCollection.Where(item => item.State != Services.Interfaces.Entities.ImportProcessingState.Complete && item.State != Services.Interfaces.Entities.ImportProcessingState.Corrupted && item.State != Services.Interfaces.Entities.ImportProcessingState.Processing).FirstOrDefault();
				}

				if (processItem != null && _IsImporting)
				{
					ImportItem item = processItem;
					WriteToLog(string.Format("Starting item '{0}'", item.Title), (float)timer.ElapsedTicks / freq);

					// Audio files and non-clips are copied as they are, as are SHQ clips with
					// sibling files that are not taken as stills; clips marked ClipAsStill are
					// transcoded.
					bool doFileCopy = (item.IsAudio || !item.IsClip) || (item.IsSHQ && !item.ClipAsStill && item.AdditionalFiles.Count > 0);

					if (doFileCopy)
					{
						try
						{
							// Target directory: AUDIO for audio, MEDIA for non-clips, CLIPS for
							// everything else.
							DirectoryProperties.ShortcutType shortcutType = item.IsAudio ? DirectoryProperties.ShortcutType.AUDIO : !item.IsClip ? DirectoryProperties.ShortcutType.MEDIA : DirectoryProperties.ShortcutType.CLIPS;
							string exportLocation = Path.GetFullPath(string.Format("{0}{1}", DirectoryProperties.GetImportDirectory(shortcutType), Path.GetFileName(item.FileLocation)));
							int AdditionalItemCount = item.AdditionalFiles.Count;

							// Picks a free name and creates an empty placeholder there.
							// PerformFileCopy copies over that placeholder, so the name stays taken.
							exportLocation = CreateAutoIncrementedFile(exportLocation);

							PerformFileCopy(item.FileLocation, exportLocation, item, item.IsSHQ);

							// Sibling files are copied only after the main copy succeeded; for SHQ
							// items the main copy fills the first half of the progress bar.
							if (item.State != Services.Interfaces.Entities.ImportProcessingState.Corrupted)
							{
								foreach (string additionalFile in item.AdditionalFiles)
								{
									double FileProgress = 0;
									int CurrentIndex = item.AdditionalFiles.IndexOf(additionalFile);

									exportLocation = Path.GetFullPath(string.Format("{0}{1}", DirectoryProperties.GetImportDirectory(shortcutType), Path.GetFileName(additionalFile)));

									PerformFileCopy(additionalFile, exportLocation, progress =>
									{
										FileProgress = progress;
										item.Progress = 50 + (CurrentIndex * 100 / (float)AdditionalItemCount) + (progress / (float)AdditionalItemCount);

										// The callback overload reports 0 only on failure or
										// cancel, because zero percentages during the copy are not
										// forwarded, so 0 means this sibling failed and the
										// remaining siblings are skipped.
										if (FileProgress == 0)
											item.State = Services.Interfaces.Entities.ImportProcessingState.Corrupted;
									});

									if (item.State == Services.Interfaces.Entities.ImportProcessingState.Corrupted)
									{
										break;
									}
								}

								item.IsProcessing = false;

								if (item.State != Services.Interfaces.Entities.ImportProcessingState.Corrupted)
									item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
							}
						}
						catch
						{

						}
					}
					else if (item.ClipAsStill)
					{
						// The transcoded file goes to the CLIPS import directory under the
						// source's base name with a ".mov" extension.
						string exportLocation = Path.GetFullPath(string.Format("{0}{1}.mov", DirectoryProperties.GetImportDirectory(DirectoryProperties.ShortcutType.CLIPS), Path.GetFileNameWithoutExtension(item.FileLocation)));

						exportLocation = CreateAutoIncrementedFile(exportLocation);

						// When the chosen target equals the source path, compared
						// case-insensitively, nothing is transcoded and the item is marked
						// complete.
						if (item.FileLocation.ToLower() == exportLocation.ToLower())
						{
							item.Progress = 100;
							item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
						}
						else
							PerformTranscoding(item.FileLocation, exportLocation, item, ProcessPriorityClass.BelowNormal);
					}

					// Removes this and any other Complete items from the queue and saves before
					// the shortcuts fire.
					RemoveCompletedItems();

					WriteToLog(string.Format("Finished item '{0}'", item.Title), (float)timer.ElapsedTicks / freq);

					bool isClip = item.IsClip;
					string importLocation = item.ImportLocation;

					// Clips go to the selected clip bins when clip import is allowed; otherwise,
					// when still import is allowed, the item goes to the selected still bins. Both
					// use the bin ID followed by "_add_clips", so a bin "ddr2" gives
					// "ddr2_add_clips", and pass the item's import location.
					if (isClip && ImportConfiguration.AllowImportClipToLocations)
					{
						foreach (ImportBin bin in _AvailableClipBins)
						{
							if (bin.IsSelected)
							{
								string shortcutName = string.Format("{0}_add_clips", bin.ID);
								ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

								TriggerShortcut(shortcutName, shortcutEvent);
							}
						}
					}
					else if (ImportConfiguration.AllowImportStillToLocations)
					{
						foreach (ImportBin bin in _AvailableStillBins)
						{
							if (bin.IsSelected)
							{
								string shortcutName = string.Format("{0}_add_clips", bin.ID);
								ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

								TriggerShortcut(shortcutName, shortcutEvent);
							}
						}
					}
				}
			} while (_IsImporting && processItem != null);

			IsThreadProcessRunning = false;

			float totalDuration = (float)timer.ElapsedTicks / freq;

			WriteToLog(string.Format("Finished Sequential Processing in {0:0.00} seconds", totalDuration), totalDuration);

			timer.Stop();
		}

		/// <summary>
		/// Parallel loop. Each pass collects, under the lock, every item not Complete, Corrupted or
		/// Processing into processingItems, then starts tasks until runningList reaches
		/// TotalParallelProcesses. It then waits for any task and drops entries whose item has left
		/// Processing. The loop ends when no task was started and none is running, or when
		/// importing is switched off.
		/// </summary>
		private static void FastProcessingThreadFunction()
		{
			// The running flag is tested and set, and cleared at the end, under the lock items are
			// added under, so two loops never run and an ending loop turns no new item away unseen.
			lock (ImportSyncContext)
			{
				if (IsThreadProcessRunning) return;
				IsThreadProcessRunning = true;
			}
			if (gShortcuts == null)
				gShortcuts = Shortcuts.GetShortcuts();

			Stopwatch timer = new Stopwatch();
			long freq = Stopwatch.Frequency;

			WriteToLog("Starting Parallel Importer", 0);
			timer.Start();

			List<Task> taskList = new List<Task>();
			List<ImportItem> processingItems = new List<ImportItem>();
			List<KeyValuePair<ImportItem, Task>> runningList = new List<KeyValuePair<ImportItem, Task>>();

			do
			{
				// processingItems persists across passes and never holds duplicates; itemCount
				// only feeds the log message about how many items were added.
				lock (ImportSyncContext)
				{
					int itemCount = processingItems.Count;

					foreach (ImportItem item in _ImportItemCollection)
					{
						if (item.State == Services.Interfaces.Entities.ImportProcessingState.Complete || item.State == Services.Interfaces.Entities.ImportProcessingState.Corrupted || item.State == Services.Interfaces.Entities.ImportProcessingState.Processing)
							continue;
						else if (!processingItems.Contains(item))
							processingItems.Add(item);
					}

					WriteToLog(string.Format("Build Parallel {0} Tasks", (processingItems.Count - itemCount)), (float)timer.ElapsedTicks / freq);
				}

				foreach (ImportItem processItem in processingItems)
				{
					// Stops starting tasks once the limit is reached; the remaining items wait for
					// a later pass.
					if (runningList.Count >= TotalParallelProcesses)
						break;

					if (processItem.State == Services.Interfaces.Entities.ImportProcessingState.Processing)
						continue;

					// Marked on the loop thread before the task starts, so later scans and the
					// check above skip it while its task runs.
					processItem.State = Services.Interfaces.Entities.ImportProcessingState.Processing;

					if (ImportAction == null)
					{
						ImportAction = (item) =>
						{
							item.IsProcessing = true;

							WriteToLog(string.Format("Starting item '{0}'", item.Title), (float)timer.ElapsedTicks / freq);

							bool doFileCopy = (item.IsAudio || !item.IsClip) || (item.IsSHQ && !item.ClipAsStill && item.AdditionalFiles.Count > 0);

							if (doFileCopy)
							{
								try
								{
									DirectoryProperties.ShortcutType shortcutType = item.IsAudio ? DirectoryProperties.ShortcutType.AUDIO : !item.IsClip ? DirectoryProperties.ShortcutType.MEDIA : DirectoryProperties.ShortcutType.CLIPS;
									string exportLocation = Path.GetFullPath(string.Format("{0}{1}", DirectoryProperties.GetImportDirectory(shortcutType), Path.GetFileName(item.FileLocation)));
									int AdditionalItemCount = item.AdditionalFiles.Count;

									exportLocation = CreateAutoIncrementedFile(exportLocation);

									PerformFileCopy(item.FileLocation, exportLocation, item, item.IsSHQ);

									if (item.State != Services.Interfaces.Entities.ImportProcessingState.Corrupted)
									{
										foreach (string additionalFile in item.AdditionalFiles)
										{
											double FileProgress = 0;
											int CurrentIndex = item.AdditionalFiles.IndexOf(additionalFile);

											exportLocation = Path.GetFullPath(string.Format("{0}{1}", DirectoryProperties.GetImportDirectory(shortcutType), Path.GetFileName(additionalFile)));

											PerformFileCopy(additionalFile, exportLocation, progress =>
											{
												FileProgress = progress;
												item.Progress = 50 + (CurrentIndex * 100 / (float)AdditionalItemCount) + (progress / (float)AdditionalItemCount);

												if (FileProgress == 0)
													item.State = Services.Interfaces.Entities.ImportProcessingState.Corrupted;
											});

											if (item.State == Services.Interfaces.Entities.ImportProcessingState.Corrupted)
											{
												break;
											}
										}

										item.IsProcessing = false;

										// A Cancelled item, stopped by StopProcessing, is not
										// turned into Complete.
										if (item.State != Services.Interfaces.Entities.ImportProcessingState.Corrupted && item.State != Services.Interfaces.Entities.ImportProcessingState.Cancelled)
											item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
									}
								}
								catch
								{
									// Any exception during the copy leaves a still-Processing item
									// Corrupted, which also takes it out of the running set on the
									// next pass.
									item.IsProcessing = false;

									if (item.State == Services.Interfaces.Entities.ImportProcessingState.Processing)
										item.State = Services.Interfaces.Entities.ImportProcessingState.Corrupted;
								}

								// Shortcuts fire only for Complete items: clips to the selected
								// clip bins when clip import is allowed, non-clips to the selected
								// still bins when still import is allowed.
								if (item.State == Services.Interfaces.Entities.ImportProcessingState.Complete)
								{
									bool isClip = item.IsClip;
									string importLocation = item.ImportLocation;

									if (isClip && ImportConfiguration.AllowImportClipToLocations)
									{
										foreach (ImportBin bin in _AvailableClipBins)
										{
											if (bin.IsSelected)
											{
												string shortcutName = string.Format("{0}_add_clips", bin.ID);
												ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

												TriggerShortcut(shortcutName, shortcutEvent);
											}
										}
									}
									else if (!isClip && ImportConfiguration.AllowImportStillToLocations)
									{
										foreach (ImportBin bin in _AvailableStillBins)
										{
											if (bin.IsSelected)
											{
												string shortcutName = string.Format("{0}_add_clips", bin.ID);
												ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

												TriggerShortcut(shortcutName, shortcutEvent);
											}
										}
									}
								}

								RemoveCompletedItems();

								WriteToLog(string.Format("Finished item '{0}'", item.Title), (float)timer.ElapsedTicks / freq);
							}
							else
							{
								// A clip not taken as a still becomes a ".png"; everything else
								// becomes a ".mov". Both clip cases use the CLIPS directory and
								// non-clips use MEDIA; for example the clip "intro.mxf" not taken
								// as a still becomes "intro.png" in the CLIPS import directory.
								string extension = item.IsClip && !item.ClipAsStill ? "png" : "mov";
								string exportLocation = Path.GetFullPath(string.Format("{0}{1}.{2}", DirectoryProperties.GetImportDirectory(item.IsClip ? (!item.ClipAsStill ? DirectoryProperties.ShortcutType.CLIPS : DirectoryProperties.ShortcutType.CLIPS) : DirectoryProperties.ShortcutType.MEDIA), Path.GetFileNameWithoutExtension(item.FileLocation), extension));

								exportLocation = CreateAutoIncrementedFile(exportLocation);

								// When the target equals the source nothing is transcoded.
								// Otherwise the transcode runs below normal priority when one task
								// is allowed and above normal in fast mode.
								if (item.FileLocation.ToLower() == exportLocation.ToLower())
								{
									item.Progress = 100;
									item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
								}
								else
									PerformTranscoding(item.FileLocation, exportLocation, item, TotalParallelProcesses == 1 ? ProcessPriorityClass.BelowNormal : ProcessPriorityClass.AboveNormal);

								if (item.State == Services.Interfaces.Entities.ImportProcessingState.Complete)
								{
									bool isClip = item.IsClip;
									string importLocation = item.ImportLocation;

									if (isClip && ImportConfiguration.AllowImportClipToLocations)
									{
										foreach (ImportBin bin in _AvailableClipBins)
										{
											if (bin.IsSelected)
											{
												string shortcutName = string.Format("{0}_add_clips", bin.ID);
												ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

												TriggerShortcut(shortcutName, shortcutEvent);
											}
										}
									}
									else if (!isClip && ImportConfiguration.AllowImportStillToLocations)
									{
										foreach (ImportBin bin in _AvailableStillBins)
										{
											if (bin.IsSelected)
											{
												string shortcutName = string.Format("{0}_add_clips", bin.ID);
												ShortcutEventArgs shortcutEvent = new ShortcutEventArgs(shortcutName, item.ImportLocation);

												TriggerShortcut(shortcutName, shortcutEvent);
											}
										}
									}
								}

								// Drops finished items from the queue and saves, whatever this
								// item's outcome.
								RemoveCompletedItems();
							
								WriteToLog(string.Format("Finshed item '{0}'", item.Title), (float)timer.ElapsedTicks / freq);
							}
						};
					}

					// LongRunning gives each item its own thread instead of holding a pool thread
					// for a whole copy or transcode. Each loop pass captures its own processItem.
					Task nextTask = Task.Factory.StartNew(() => ImportAction(processItem), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
					taskList.Add(nextTask);
					runningList.Add(new KeyValuePair<ImportItem, Task>(processItem, nextTask));
				}

				// Nothing could be started and nothing is running, so the loop ends even while
				// importing is still on.
				if (taskList.Count == 0)
				{
					break;
				}

				// Blocks until at least one task has finished, then sweeps finished items out
				// below.
				Task.WaitAny(taskList.ToArray());

				// Walks backwards so RemoveAt does not shift entries not yet visited.
				for (int rIdx = runningList.Count - 1; rIdx >= 0; rIdx--)
				{
					ImportItem processItem = runningList[rIdx].Key;
					Task processTask = runningList[rIdx].Value;

					// An item that is no longer Processing has finished, successfully or not, and
					// is removed from all three lists so its slot frees up.
					if (processItem.State != Services.Interfaces.Entities.ImportProcessingState.Processing)
					{
						taskList.Remove(processTask);
						processingItems.Remove(processItem);
						runningList.RemoveAt(rIdx);
					}
				}
			} while (_IsImporting);

			bool restart;
			lock (ImportSyncContext)
			{
				IsThreadProcessRunning = false;
				// An item added after the last look found this loop still running: a new loop takes it.
				restart = _IsImporting && _ImportItemCollection.Any(item => item.State == Services.Interfaces.Entities.ImportProcessingState.Waiting);
			}

			float totalDuration = (float)timer.ElapsedTicks / freq;

			WriteToLog(string.Format("Finished Parallel Processing in {0:0.00} seconds", totalDuration), totalDuration);

			timer.Stop();

			// The restart runs on this same thread with fresh lists.
			if (restart)
				FastProcessingThreadFunction();
		}

		/// <summary>
		/// Copies one file to exportLocation, first deleting any file already there, and blocks
		/// until the copy's completion event fires. Progress is forwarded at most about six times a
		/// second, a 0 percentage is never forwarded, and completion reports 100 on success or 0 on
		/// failure or cancel.
		/// </summary>
		private static void PerformFileCopy(string inputFileLocation, string exportLocation, Action<double> ProgressUpdateCallback)
		{
			if (File.Exists(exportLocation))
				File.Delete(exportLocation);

			ManualResetEvent resetEvent = new ManualResetEvent(false);
			Robocopy fileCopy = new Robocopy();
			Stopwatch timer = new Stopwatch();
			long freq = Stopwatch.Frequency;
			// The stopwatch has not started yet, so this is 0 and the first progress update comes
			// at least 0.167 seconds into the copy.
			float lastUpdate = timer.ElapsedTicks;

			fileCopy.CopyProgress += (object sender, Framework.UI.Admin.FileCopy.CopyProgressEventArgs args)
				=>
				{
					// Switching importing off cancels the copy through pbCancel.
					if (!_IsImporting)
						fileCopy.pbCancel = 1;
					else if ((float)timer.ElapsedTicks / freq >= (lastUpdate + 0.167))
					{
						if (args.percentage != 0)
							ProgressUpdateCallback((float)args.percentage);

						lastUpdate = (float)timer.ElapsedTicks / freq;
					}
				};

			fileCopy.FileCopyCompleted += (object sender, Framework.UI.Admin.FileCopy.FileCopyCompletedEventArgs args)
				=>
				{
					if (!_IsImporting || !args.Successful)
						ProgressUpdateCallback(0);
					else
						ProgressUpdateCallback(100);

					resetEvent.Set();
				};

			timer.Start();
			fileCopy.CopyFile(inputFileLocation, exportLocation);
			// Blocks the calling worker until FileCopyCompleted has set the event.
			resetEvent.WaitOne();
			timer.Stop();
		}

		/// <summary>
		/// Copies the item's FileLocation to exportLocation and writes progress and state straight
		/// onto the item. With multipleSteps the copy fills only 0 to 50 percent and leaves the
		/// item Processing so sibling files can follow; otherwise success marks it Complete at 100.
		/// </summary>
		private static void PerformFileCopy(string inputFileLocation, string exportLocation, ImportItem importItem, bool multipleSteps = false)
		{
			ImportItem item = importItem;

			ManualResetEvent resetEvent = new ManualResetEvent(false);
			Robocopy fileCopy = new Robocopy();
			bool halfProgress = multipleSteps;
			Stopwatch timer = new Stopwatch();
			long freq = Stopwatch.Frequency;
			float lastUpdate = timer.ElapsedTicks;

			fileCopy.CopyProgress += (object sender, Framework.UI.Admin.FileCopy.CopyProgressEventArgs args)
				=>
				{
					if (!_IsImporting)
						fileCopy.pbCancel = 1;
					else if ((float)timer.ElapsedTicks / freq >= (lastUpdate + 0.167))
					{
						// For example 80 percent copied reads as 40 with multipleSteps and as 80
						// without.
						item.Progress = (float)args.percentage * (halfProgress ? 0.5f : 1f);
						lastUpdate = (float)timer.ElapsedTicks / freq;
					}
				};

			fileCopy.FileCopyCompleted += (object sender, Framework.UI.Admin.FileCopy.FileCopyCompletedEventArgs args)
				=>
				{
					// A failure while importing marks the item Corrupted and posts a message. A
					// failure after StopProcessing marks it Cancelled and deletes the partial
					// target, ignoring delete errors.
					if (!_IsImporting || !args.Successful)
					{
						item.Progress = 0;
						item.State = _IsImporting ? Services.Interfaces.Entities.ImportProcessingState.Corrupted : Services.Interfaces.Entities.ImportProcessingState.Cancelled;

						if (item.State == Services.Interfaces.Entities.ImportProcessingState.Cancelled)
						{
							try
							{
								File.Delete(exportLocation);
							}
							catch { }
						}
						else
							NotificationSystem.Instance.AddMessage("Unable to copy file to target location", PriorityLevel.High);
					}
					else
					{
						// The import location is recorded even for the first half of a multi-step
						// copy.
						item.Progress = 100f * (halfProgress ? 0.5f : 1f);
						item.ImportLocation = exportLocation;

						if (!halfProgress)
						{
							item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
							item.IsProcessing = false;
						}
					}

					resetEvent.Set();
				};

			timer.Start();
			fileCopy.CopyFile(item.FileLocation, exportLocation);
			resetEvent.WaitOne();
			timer.Stop();
		}

		/// <summary>
		/// Runs the transcoder with the quoted source and target paths and lets its boolean result
		/// decide the outcome. Success gives 100 percent, the import location and Complete. Failure
		/// gives 0 percent and Corrupted while importing, or Cancelled, with the target deleted,
		/// once importing was stopped.
		/// </summary>
		private static void PerformTranscoding(string inputFileLocation, string exportLocation, ImportItem importItem, ProcessPriorityClass priority = ProcessPriorityClass.BelowNormal)
		{
			ImportItem item = importItem;
			Transcoder transcoder = new Transcoder(item.IsProRes);
			// Paths are wrapped in quotes so paths containing spaces stay single arguments.
			string arguments = string.Format("\"{0}\" \"{1}\"", item.FileLocation, exportLocation);
			item.IsProcessing = true;

			// The pipe_reader option is added only for clips that are not SHQ.
			if (!importItem.IsSHQ && importItem.IsClip)
				arguments += " -pipe_reader";

			Stopwatch timer = new Stopwatch();
			long freq = Stopwatch.Frequency;
			float lastUpdate = timer.ElapsedTicks;

			timer.Start();

			bool success = transcoder.Start(
				arguments,
				progress => {
					if ((float)timer.ElapsedTicks / freq >= (lastUpdate + 0.167f))
					{
						item.Progress = progress;
						lastUpdate = (float)timer.ElapsedTicks / freq;
					}

					// Checked on every progress report, so stopping takes effect at the
					// transcoder's next report.
					if (!_IsImporting)
						transcoder.Stop();
				},
				priority);

			if (!success)
			{
				item.Progress = 0;
				item.State = _IsImporting ? Services.Interfaces.Entities.ImportProcessingState.Corrupted : Services.Interfaces.Entities.ImportProcessingState.Cancelled;

				if (item.State == Services.Interfaces.Entities.ImportProcessingState.Cancelled)
				{
					try
					{
						File.Delete(exportLocation);
					}
					catch { }
				}
			}
			else
			{
				item.Progress = 100;
				item.ImportLocation = exportLocation;
				item.State = Services.Interfaces.Entities.ImportProcessingState.Complete;
			}

			item.IsProcessing = false;

			timer.Stop();
		}

		/// <summary>
		/// Tries the base name, then "name (1).ext", "name (2).ext" and so on until no file
		/// matches, and reserves the result by creating an empty file there. For example with
		/// "clip.mov" and "clip (1).mov" present it returns "clip (2).mov". Any error during the
		/// search falls back to the base name.
		/// </summary>
		private static string CreateAutoIncrementedFile(string baseFilename)
		{
			string exportLocation = baseFilename;

			// The lock makes the search and the reservation one step for all parallel import
			// tasks.
			lock (FileLockSyncContext)
			{
				string directory = Path.GetDirectoryName(baseFilename);

				if (!Directory.Exists(directory))
					Directory.CreateDirectory(directory);

				bool isFileUsed = false;
				int accumulator = 0;

				try
				{
					string[] availableFiles = null;

					string filename = Path.GetFileNameWithoutExtension(baseFilename);
					string extension = Path.GetExtension(baseFilename);
					string pattern = "{0} ({1}){2}";

					do
					{
						// Round 0 checks the unchanged name and later rounds the numbered names.
						if (accumulator == 0)
							availableFiles = Directory.GetFiles(directory, Path.GetFileName(baseFilename));
						else
							availableFiles = Directory.GetFiles(directory, string.Format(pattern, filename, accumulator, extension));

						isFileUsed = availableFiles.Length > 0;

						if (!isFileUsed)
						{
							if (accumulator == 0)
								exportLocation = baseFilename;
							else
								exportLocation = Path.Combine(directory, string.Format(pattern, filename, accumulator, extension));
						}

						accumulator++;
					} while (isFileUsed);
				}
				catch
				{
					exportLocation = baseFilename;
				}

				// Creating the empty file inside the lock makes the next caller see the name as
				// taken.
				if (!File.Exists(exportLocation))
					File.Create(exportLocation).Dispose();
			}

			return exportLocation;
		}

		private static void WriteToLog(string message, float timeCode)
		{
		}

		/// <summary>
		/// Queues the shortcut, then makes sure the single consumer task is running.
		/// </summary>
		private static void TriggerShortcut(string shortcutName, ShortcutEventArgs shortcutEvent)
		{
			_ShortcutTriggers.Add(new KeyValuePair<string, ShortcutEventArgs>(shortcutName, shortcutEvent));

			lock (ShortcutSyncObject)
			{
				ProcessShortcuts();
			}
		}

		/// <summary>
		/// Starts the consumer only once. It never returns: it waits up to 150 ms at a time for a
		/// queued shortcut, fires it on a pool task without waiting, then sleeps 200 ms, so at most
		/// about five shortcuts fire per second.
		/// </summary>
		private static void ProcessShortcuts()
		{
			if (IsShortcutTriggerRunning)
				return;

			IsShortcutTriggerRunning = true;

			Task.Factory.StartNew(() =>
			{
				KeyValuePair<string, ShortcutEventArgs> result = new KeyValuePair<string, ShortcutEventArgs>();

				while (true)
				{
					if (_ShortcutTriggers.TryTake(out result, 150))
					{
						Task.Run(() => gShortcuts.TriggerShortcut(result.Key, result.Value, false)).ConfigureAwait(false);
						Thread.Sleep(200);
					}
				}
			}, TaskCreationOptions.LongRunning).ConfigureAwait(false);
		}

		/// <summary>
		/// Clears the item's selection and anchor role first, then removes it under
		/// RemovalSyncContext; returns false when the item was not in the queue.
		/// </summary>
		private static bool RemoveItem(ImportItem item)
		{
			bool success = false;

			RemoveItemSelection(item);

			lock (RemovalSyncContext)
			{
				success = _ImportItemCollection.Remove(item);
			}

			return success;
		}
	}
}
