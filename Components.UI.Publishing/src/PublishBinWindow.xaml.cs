/*
 * Runs the publish bin window. It shows the shared queue from QueueManager and lets the user add
 * files through a file browser, remove, duplicate, trim, paste and drag-reorder items, and switch
 * PublishingServices processing on and off. Queue items that report being loaded go onto a
 * blocking collection. A background thread takes them one at a time, reads media details through a
 * reader type loaded by reflection, and builds a thumbnail that is assigned on the UI thread.
 * Recording .mov files are polled once a second by a static timer, static events let other code
 * request scrolling or re-initialization of newly added items, and OnPreviewKeyDown drives cell
 * selection, editing and clipboard shortcuts.
 */
using System.IO;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Input;
using Components.UI.Controls;
using Framework.Publishing;
using Components.UI.Publishing.Data;
using System.Windows;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq.Expressions;
using Framework.Publishing.Descriptors;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Threading;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Config;
using Microsoft.Win32;
using Components.UI.Styles;
using Processing.QuickTime.CLR;
using System.Windows.Controls;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Components.UI.FileBrowsers;
using NotificationSystem = Components.UI.Config.NotificationSystem;
using Binding = System.Windows.Data.Binding;
using Processing.FileReader.Main.CLR.Base;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using DataObject = System.Windows.DataObject;
using Rectangle = System.Windows.Shapes.Rectangle;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace Components.UI.Publishing
{
	public partial class PublishBinWindow : Window
	{
		/// <summary>
		/// Assembly loaded from the executing assembly's directory each time a reader is needed;
		/// the type MediaInfoReader is looked up by name inside it, ignoring case.
		/// </summary>
		public const string FileReaderDllName = "Processing.FileReader.Main.CLR.x64.dll";

		/// <summary>
		/// Set by the session's SaveForExit handler. The thumbnail loop reads it only between
		/// passes, so a thread blocked in Take keeps waiting until another item is queued.
		/// </summary>
		private bool _IsExiting;
		private Thread _thumbnailsThread;
		/// <summary>
		/// Producer side of the thumbnail work queue: SetQueueItemLoaded adds to it, and
		/// UpdateThumbnails blocks in Take until an entry is available.
		/// </summary>
		private BlockingCollection<QueueItem> _queueItemsWithUpdatesRequested =
			new BlockingCollection<QueueItem>();
		/// <summary>
		/// Items whose pending request should be skipped; UpdateThumbnails removes one entry when
		/// it takes the matching item, so each cancellation consumes one request.
		/// </summary>
		private List<QueueItem> _queueItemsWithUpdatesCancelled =
			new List<QueueItem>();
        /// <summary>
        /// Guards RecordingItems between the task that adds items and the timer callback that reads
        /// and removes them.
        /// </summary>
        private static object RecordingItemLock = new object();
        private static List<RecordingItem> RecordingItems = new List<RecordingItem>();
        /// <summary>
        /// Due time 0 and period -1 make it fire once at startup on an empty list, then stay idle
        /// until AddRecordingItem switches it to a one-second period.
        /// </summary>
        private static Timer InfoRecordingTimer = new Timer(e => { UpdateRecordingInfo(); }, null, 0, -1);

        /// <summary>
        /// Holds the list box's inner ScrollViewer, cached the first time ApplyButtonStates runs;
        /// OnLoaded calls that before it subscribes to scroll requests.
        /// </summary>
        protected static readonly DependencyProperty ListBoxScrollViewerProperty = DependencyProperty.Register("ListBoxScrollViewer", typeof(ScrollViewer), typeof(PublishBinWindow), new PropertyMetadata());
		protected ScrollViewer ListBoxScrollViewer
		{
			get{return (ScrollViewer)GetValue(ListBoxScrollViewerProperty);}
			private set{SetValue(ListBoxScrollViewerProperty, value);}
		}

		/// <summary>
		/// Exposes the collection owned by QueueManager; the window keeps no copy of its own.
		/// </summary>
		public ObservableCollection<QueueItem> QueueList{get{return QueueManager.QueueItems;}}

		/// <summary>
		/// Subscribes to exit and forced-update notifications, builds the UI, then starts the
		/// background thumbnail thread, which loops until exit is flagged.
		/// </summary>
		public PublishBinWindow()
		{
			SessionHandler.GetSessionHandler().SaveForExit += OnTCHDExit;
			PublishBinWindow.QueueItemListUpdated += OnForcedQueueItemListUpdated;
			
			InitializeComponent();
			_thumbnailsThread = new Thread(UpdateThumbnailsThreadProc);
			_thumbnailsThread.Name = "UI.PublishBinThumbnailsThread";
			_thumbnailsThread.IsBackground = true;
			_thumbnailsThread.Start();
		}
		
		/// <summary>
		/// The same item may be queued more than once, and each entry is processed separately.
		/// </summary>
		public void SetQueueItemLoaded(QueueItem queueItem)
		{
		    _queueItemsWithUpdatesRequested.Add(queueItem);
		}

		/// <summary>
		/// Contains enumerates only the entries not yet taken, so an item already being processed
		/// is not cancelled.
		/// </summary>
		public void SetQueueItemUnloaded(QueueItem queueItem)
		{
		    if (_queueItemsWithUpdatesRequested.Contains(queueItem))
		    {
		        _queueItemsWithUpdatesCancelled.Add(queueItem);
		    }
		}

		private void OnTCHDExit(object sender, EventArgs args)
		{
			_IsExiting = true;
		}

	    /// <summary>
	    /// Static, so ForceThumbnailUpdate reaches every instance that subscribed in its
	    /// constructor; the sender carries the list of items that existed before a change.
	    /// </summary>
	    private static event EventHandler QueueItemListUpdated;

		/// <summary>
		/// Each pass handles one queued item inside ExceptionLogger.PerformActionAndLogExceptions;
		/// the loop ends only when the exit flag is seen between passes.
		/// </summary>
		private void UpdateThumbnailsThreadProc()
		{
		    while (!_IsExiting)
		    {
		        ExceptionLogger.PerformActionAndLogExceptions(UpdateThumbnails);
		    }
		}

		/// <summary>
		/// Runs on the background thread. It blocks for the next request, skips it once if it was
		/// cancelled, refreshes media details, then reads a thumbnail and hands it to the UI
		/// thread.
		/// </summary>
		private void UpdateThumbnails()
		{
		    QueueItem queueItem = _queueItemsWithUpdatesRequested.Take();
		    if (_queueItemsWithUpdatesCancelled.Contains(queueItem))
		    {
		        _queueItemsWithUpdatesCancelled.Remove(queueItem);
		        return;
		    }

		    BaseMediaInfoReader mediaInfoReader = null;
			Type t = null;

            // Any failure to load the assembly or find the type leaves t null, which skips the
            // media detail refresh; the thumbnail step below still runs.
            try { t = Assembly.LoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + FileReaderDllName).GetType("Processing.FileReader.Main.CLR.MediaInfoReader", false, true); }
			catch { t = null; }

            // The reader is constructed with the source path as its only constructor argument.
            if (t != null) { mediaInfoReader = (BaseMediaInfoReader)Activator.CreateInstance(t, queueItem.MediaInfo.SourceLocation); }

            if (mediaInfoReader != null)
		    {
		        // The stored in and out points are read here, before the reader's values are
		        // written into the other fields.
		        double queueInpoint = queueItem.MediaInfo.Inpoint;
		        double queueOutpoint = queueItem.MediaInfo.Outpoint;

		        queueItem.MediaInfo.IsClip = mediaInfoReader.IsClip;
		        queueItem.MediaInfo.Framerate = mediaInfoReader.Framerate;
		        queueItem.MediaInfo.Duration = mediaInfoReader.Duration;
		        queueItem.MediaInfo.HasError = mediaInfoReader.HasError;

		        // The trimmed span is used only for clips whose out point is positive and not
		        // before the in point. For example, in 2 and out 7 give 5, while out 0 falls back
		        // to the reader's full duration.
		        queueItem.MediaInfo.ClipDuration = mediaInfoReader.IsClip && (queueOutpoint >= queueInpoint) && queueOutpoint > 0
		            ? queueOutpoint - queueInpoint
		            : mediaInfoReader.Duration;
		    }

		    // Runs on the UI thread because it sets the thumbnail and the window Cursor. The
		    // thumbnail is cloned with CloneCurrentValue before the reader releases its resources,
		    // and accounts are notified even when no thumbnail was produced.
		    Action<QueueItem, MediaContentReader> invokeAction = delegate(QueueItem item, MediaContentReader contentReader)
		    {
		        if (contentReader != null && contentReader.ThumbnailSource != null)
		        {
		            item.MediaInfo.Thumbnail = contentReader.ThumbnailSource.CloneCurrentValue();
		            item.IsInitialized = true;
		            contentReader.ReleaseResources();
		        }
		        AccountManager.TriggerAccountsPropertyChanged();
		        Cursor = Cursors.Arrow;
		    };

			// The content reader is created and positioned at the item's frame position on the
			// background thread; Invoke then blocks until the UI delegate has finished.
			MediaContentReader mediaContentReader = new MediaContentReader(queueItem.MediaInfo.SourceLocation);
		    mediaContentReader.SetThumbnail(queueItem.MediaInfo.Frameposition);
		    Dispatcher.Invoke(invokeAction, queueItem, mediaContentReader);
		}

		/// <summary>
		/// Enables Add always, and Remove and Duplicate for any selection. Trim is enabled only for
		/// one selected clip that is completed, idle, failed or cancelled. With zero or several
		/// selected accounts Trim is enabled; with exactly one, it is enabled only if
		/// AccountManager finds the account and its encoding group is null or not named "same as
		/// source", ignoring case.
		/// </summary>
		private void ApplyButtonStates()
		{
			// Breadth-first search for the first ScrollViewer inside the list box; later calls
			// reuse the cached value.
			if (ListBoxScrollViewer == null)
			{
				ListBoxScrollViewer = QueueList_lb.GetFirstDescendantBreadthFirst<ScrollViewer>();
			}
			Add_btn.IsEnabled = true;
			Remove_btn.IsEnabled = Duplicate_btn.IsEnabled= Trim_btn.IsEnabled = false;
			int selectedCount = QueueManager.SelectedItems.Count;

			if (selectedCount > 0)
			{
				Remove_btn.IsEnabled =Duplicate_btn.IsEnabled= true;

				if(selectedCount == 1)
				{
					QueueItem item = QueueManager.SelectedItems[0];
					int accountCount = item.Accounts.Count;

					if(item.MediaInfo.IsClip && 
						(item.State == ProcessingState.Completed || item.State == ProcessingState.Idle || 
						item.State == ProcessingState.Error || item.State == ProcessingState.Canceled)
					   )
					{
						var selectedAccounts = item.Accounts.Where(account => account.IsSelected);
						Trim_btn.IsEnabled = selectedAccounts.Count() != 1;
	
						if (selectedAccounts.Count() == 1)
						{
							Account account = AccountManager.Find(selectedAccounts.First().ID);
							if(account != null)
							{
								Trim_btn.IsEnabled = account.SelectedEncodingGroup == null 
									|| string.Compare(account.SelectedEncodingGroup.Name, "same as source", true) != 0;
							}
						}
					}
				}
			}
			else
			{
				// With nothing selected, any title or comment highlight is also cleared.
				QueueManager.ResetHighlightSelections();
			}
		}

		/// <summary>
		/// Refreshes media details synchronously on the calling thread, loading the reader assembly
		/// and resolving the type once per item. Unreadable media puts the item into the Error
		/// state and posts a critical notification with its path.
		/// </summary>
		private void InitializeClips(IEnumerable<QueueItem> items)
		{
			foreach(QueueItem item in items)
			{
				BaseMediaInfoReader mediaInfoReader = null;
				Type t = null;

                try { t = Assembly.LoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + FileReaderDllName).GetType("Processing.FileReader.Main.CLR.MediaInfoReader", false, true); }
				catch { t = null; }

				if (t != null) { mediaInfoReader = (BaseMediaInfoReader)Activator.CreateInstance(t, item.MediaInfo.SourceLocation); }

				if (mediaInfoReader != null)
				{
					double queueInpoint = item.MediaInfo.Inpoint;
					double queueOutpoint = item.MediaInfo.Outpoint;

					item.MediaInfo.IsClip = mediaInfoReader.IsClip;
					item.MediaInfo.Framerate = mediaInfoReader.Framerate;
					item.MediaInfo.Duration = mediaInfoReader.Duration;
					item.MediaInfo.HasError = mediaInfoReader.HasError;

					if(item.MediaInfo.HasError)
					{
						item.State = ProcessingState.Error;
						string mediaInfoError = Strings.ExportMediaUnreadable + ": " + item.MediaInfo.SourceLocation;
						Components.UI.Config.NotificationSystem.Instance.AddMessage(mediaInfoError, PriorityLevel.Critical);
					}
					
					// Same rule as in UpdateThumbnails: in 10 and out 4 fail the order check, so
					// the reader's full duration is used.
					item.MediaInfo.ClipDuration = mediaInfoReader.IsClip && (queueOutpoint >= queueInpoint) && queueOutpoint > 0
						? queueOutpoint - queueInpoint
						: mediaInfoReader.Duration;
				}
			}
		}

		/// <summary>
		/// Divides display coordinates by PrimaryDpi/100, so a value of 150 turns a 1920-wide
		/// display at left 0 into 1280 units. x then becomes 640 minus half the window's
		/// ActualWidth. The width and height arguments only size the rectangle, and nothing changes
		/// without a display mode or an Owner.
		/// </summary>
		private void SetClippingPosition(double width, double height)
		{
			DisplayMode displayMode = DisplayManager.PrimaryDisplay.CurrentDisplayMode;

			if (displayMode != null && Owner != null)
			{
				float dpi = Display.PrimaryDpi / 100f;
				float left = displayMode.Left / dpi;
				float top = displayMode.Top / dpi;
				float screenWidth = displayMode.Width / dpi;
				float screenHeight = displayMode.Height / dpi;

				double x = (left + screenWidth) / 2f - ActualWidth / 2;
				double y = (top + screenHeight) / 2f - ActualHeight / 2;

				ClippingPanel_pu.PlacementRectangle = new Rect(x, y, width, height);
			}
		}

		/// <summary>
		/// Compares the mouse position, taken in the element's own coordinates, with its render
		/// size; points exactly on an edge count as inside.
		/// </summary>
		private bool IsMouseOverControl(UIElement element)
		{
			Point mouse = Mouse.GetPosition(element);

			if (mouse.X < 0 || mouse.X > element.RenderSize.Width)
			{
				return false;
			}

			if (mouse.Y < 0 || mouse.Y > element.RenderSize.Height)
			{
				return false;
			}

			return true;
		}

		#region Recording Methods

		/// <summary>
		/// Works on a thread-pool task. For a .mov source it creates a RecordingItem, polls it
		/// once, and registers it for timed polling only if the file still reports recording. The
		/// task is not awaited, so the caller continues at once.
		/// </summary>
		private void CheckForRecording(QueueItem item)
		{
            Task.Run(() =>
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
		/// Setting a one-second due time and period under the lock starts polling; calling this
		/// again while polling only restarts the interval.
		/// </summary>
		static void AddRecordingItem(RecordingItem item)
		{
			lock (RecordingItemLock)
			{
				RecordingItems.Add(item);
				InfoRecordingTimer.Change(1000, 1000);
			}
		}

		/// <summary>
		/// Once the list is empty the timer changes to due time 0 with an infinite period: it runs
		/// UpdateRecordingInfo once more on the empty list, then stops.
		/// </summary>
		static void RemoveRecordingItem(RecordingItem item)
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

		/// <summary>
		/// Copies the list under the lock and updates outside it. RemoveRecordingItem takes the
		/// lock itself and can be called from the loop without changing the list being enumerated.
		/// </summary>
		static void UpdateRecordingInfo()
		{
			List<RecordingItem> recordingItems = new List<RecordingItem>();

			lock (RecordingItemLock)
			{
				recordingItems.AddRange(RecordingItems);
			}

			foreach (RecordingItem item in recordingItems)
			{
				item.Update();

				if (!item.QueueItem.IsRecording)
				{
					RemoveRecordingItem(item);
				}
			}
		}

		/// <summary>
		/// Wraps one queue item and lazily opens a RecordingFileInfo on its source file, which
		/// Update uses to refresh the item's recording flag and duration.
		/// </summary>
		private sealed class RecordingItem : IDisposable
		{
			public QueueItem QueueItem { get; private set; }

			/// <summary>
			/// Opened on the first Update and reused by later polls.
			/// </summary>
			Processing.QuickTime.CLR.RecordingFileInfo _RecordingFileInfo;

			public RecordingItem(QueueItem item)
			{
				QueueItem = item;
			}

			/// <summary>
			/// Each call writes the file's current recording state and duration into the queue
			/// item; the timer loop drops the item once IsRecording turns false.
			/// </summary>
			public void Update()
			{
				if (QueueItem != null && QueueItem != null)
				{
					if (_RecordingFileInfo == null)
					{
						_RecordingFileInfo = new Processing.QuickTime.CLR.RecordingFileInfo(QueueItem.MediaInfo.SourceLocation);
					}

					if (_RecordingFileInfo != null)
					{
						QueueItem.IsRecording = _RecordingFileInfo.IsRecording();
						QueueItem.MediaInfo.Duration = _RecordingFileInfo.Duration();
					}
				}
			}

			#region IDisposable

			/// <summary>
			/// Releases the file info opened by Update.
			/// </summary>
			public void Dispose()
			{
				_RecordingFileInfo.Dispose();
			}

			#endregion
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Outside the designer, subscribes to load, shortcut, account and selection events before
		/// the base call raises Initialized. The share shortcut selects the last queue item,
		/// highlights its comment and scrolls to it; the toggle shortcut copies
		/// PublishingServices.IsProcessing onto the publish button.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				Loaded += OnLoaded;
				ShortcutManager.OnShareShortcutTriggered += new ShortcutTriggeredEvent(delegate
				{
					QueueManager.ClearSelections();
					var last = QueueManager.QueueItems.Last();
					QueueManager.SelectItem(last);
					last.IsCommentSelected = true;
					PublishBinWindow.TriggerScrollViewerScrollChange(last);
				});
				ShortcutManager.OnTogglePublishingTriggered+= new ShortcutToggledEvent(delegate(bool result)
				{
					Publish_btn.IsChecked = PublishingServices.IsProcessing;
				});
				AccountManager.AccountsPropertyChanged += OnAccountsPropertyChanged;
				QueueManager.SelectedItems.CollectionChanged += OnSelectedBinItemsChanged;
			}

			base.OnInitialized(e);
		}

		/// <summary>
		/// Unsubscribes itself so it runs once, then wires buttons, drag and drop, the context menu
		/// and keys. It initializes clips for the current queue and computes button states before
		/// hooking scroll requests and processing-state changes.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Loaded -= OnLoaded;
			ClippingPanel_pu.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;

			SetClippingPosition(500, 400);

			Add_btn.Click+= OnAddButtonClicked;
			Remove_btn.Click += OnRemoveButtonClicked;
			Close_btn.Click += OnCloseButtonClicked;
			Publish_btn.Click += OnPublishButtonClicked;
			Duplicate_btn.Click += OnDuplicateButtonClicked;
			Trim_btn.Click += OnTrimButtonClicked;

			QueueList_lb.AllowDrop = true;
			QueueList_lb.DragEnter += OnNullDragEnter;
            QueueList_lb.DragLeave += OnNullDragLeave;
            QueueList_lb.PreviewDragOver += OnNullDragOver;
            QueueList_lb.PreviewDrop += OnNullDragDrop;

			ContextMenu queueListContextMenu = new ContextMenu();

			// Only Paste is active. It snapshots the queue before pasting so InitializeList can
			// tell the added items apart by ID.
			MenuItem pasteMenuItem = new MenuItem { Header = LocalizedString.GetStringResource("Paste"), IsEnabled = true };
			pasteMenuItem.Click += delegate(object obj, RoutedEventArgs args)
			{
				if (QueueManager.ClipboardItems.Count > 0)
				{
					QueueManager.ClearSelections();
					List<QueueItem> oldItems = new List<QueueItem>(QueueManager.QueueItems);
					QueueManager.AddCopiedItems();
					InitializeList(oldItems);
				}
			};

			queueListContextMenu.Items.Add(new MenuItem { Header = LocalizedString.GetStringResource("Cut"), IsEnabled = false });
			queueListContextMenu.Items.Add(new MenuItem { Header = LocalizedString.GetStringResource("Copy"), IsEnabled = false });
			queueListContextMenu.Items.Add(pasteMenuItem);
			queueListContextMenu.Items.Add(new Separator());
			queueListContextMenu.Items.Add(new MenuItem { Header = LocalizedString.GetStringResource("Delete"), IsEnabled = false });

			QueueList_lb.ContextMenu = queueListContextMenu;
			QueueList_lb.ContextMenuOpening += OnQueueListContextMenuOpening;

			PreviewKeyDown += OnPreviewKeyDown;

			// A copy of the shared collection is passed, so InitializeClips iterates the copy.
			InitializeClips(new List<QueueItem>(QueueManager.QueueItems));
			ApplyButtonStates();
			UpdateScrollViewer += OnScrollViewerScrollRequest;
			Publish_btn.IsChecked = PublishingServices.IsProcessing;
			PublishingServices.ProcessingStateChanged += OnQueueManagerProcessingStateChanged;
		}

		/// <summary>
		/// Refuses anything that is not queue item data and marks the event handled only when the
		/// drop is refused, so accepted drags keep routing.
		/// </summary>
		private void OnNullDragOver(object sender, DragEventArgs e)
		{
			if (!QueueReorderManager.IsQueueItemData(e.Data))
			{
				e.Effects = DragDropEffects.None;
			}

			e.Handled = e.Effects == DragDropEffects.None;
		}

		/// <summary>
		/// Same check as OnNullDragOver.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			if (!QueueReorderManager.IsQueueItemData(e.Data))
			{
				e.Effects = DragDropEffects.None;
			}

			e.Handled = e.Effects == DragDropEffects.None;
		}

		/// <summary>
		/// For queue item data, clears other indicators and shows the last item's bottom bar as the
		/// drop target; other data is refused and marked handled.
		/// </summary>
		private void OnNullDragEnter(object sender, DragEventArgs e)
		{
			if (QueueReorderManager.IsQueueItemData(e.Data))
			{
			    QueueItem item = QueueManager.QueueItems.LastOrDefault();
				if (item != null && !item.IsBottombarVisible)
				{
					QueueReorderManager.ResetDragIndicators();
					item.IsBottombarVisible = true;
				}
			}
			else
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}

		private void OnNullDragLeave(object sender, DragEventArgs e)
		{
			QueueReorderManager.ResetDragIndicators();
		}

		/// <summary>
		/// Drops at whichever item shows a top or bottom bar, or at the last item when none does;
		/// with an empty queue DoDragDrop receives null.
		/// </summary>
		private void OnNullDragDrop(object sender, DragEventArgs e)
		{
			var dropItem = QueueManager.QueueItems.Where(item => {return item.IsTopbarVisible || item.IsBottombarVisible;}).FirstOrDefault();
			QueueReorderManager.DoDragDrop(dropItem ?? QueueManager.QueueItems.LastOrDefault(), e.Data);
			e.Handled = true;
		}

		private void OnQueueManagerProcessingStateChanged(object sender, EventArgs e)
		{
			// The publish thread turns processing off when the queue is done, so the button is set on the window's thread.
			Dispatcher.BeginInvoke(new Action(() => Publish_btn.IsChecked = PublishingServices.IsProcessing));
		}
		#endregion

		#region Button Actions
		/// <summary>
		/// Opens a multi-select file browser at the media-in directory, and the cursor stays
		/// AppStarting until the finish callback resets it. Each chosen file becomes a queue item
		/// titled with its file name minus extension, .mov files are checked for recording in the
		/// background, and the new items are selected, initialized and scrolled to.
		/// </summary>
		private void OnAddButtonClicked(object sender, RoutedEventArgs e)
		{
			Cursor = Cursors.AppStarting;
		    
		    Window mainWnd = Application.Current.MainWindow;
			XDFileBrowserController XDFileBrowserController = new XDFileBrowserController();
		    
            XDFileBrowserController.RequestClose += delegate(object s, EventArgs o) { Application.Current.MainWindow.Focus(); };
            XDFileBrowserController.FileBrowserFinished+= delegate(object s, XDFileBrowserController.FileBrowserChangedEventArgs ee)
			{
				// A browser error is reported, but the assets that came back are still added.
				if (!string.IsNullOrEmpty(ee.Error))
				{
                    Components.UI.Config.NotificationSystem.Instance.AddMessage("Unhandled Filebrowser Exception: " + ee.Error, PriorityLevel.Error);
				}

				var queueItems = new List<QueueItem>();
				var fileList = ee.ListOfAssets.Select(file => file.Filename).ToList();


				foreach (string fileLocation in fileList)
				{
					QueueItem item = new QueueItem
					{
						MediaInfo = new MediaInfo
						{
							SourceLocation = fileLocation
						}
					};
					item.Title = Path.GetFileNameWithoutExtension(fileLocation);
					
					if (string.Equals(Path.GetExtension(fileLocation), ".mov", StringComparison.OrdinalIgnoreCase))
					{
						CheckForRecording(item);
					}

					QueueManager.QueueItems.Add(item);
					queueItems.Add(item);
				}

				// With no files chosen, the selection is left unchanged and only button states are
				// refreshed.
				if (queueItems.Count > 0)
				{
					var lastItem = queueItems.Last();
					QueueManager.ForceSelectedItems(queueItems);
					InitializeClips(queueItems);
					lastItem.IsCommentSelected = true;
					PublishBinWindow.TriggerScrollViewerScrollChange(lastItem);
				}


				ApplyButtonStates();
			    Cursor = Cursors.Arrow;
			};

		    DirectoryProperties.ShortcutType homeDir = DirectoryProperties.ShortcutType.MediaInDir;

		    XDFileBrowserController.OpenFileBrowser(mainWnd, System.Windows.Controls.SelectionMode.Multiple, homeDir, homeDir);
        }

		/// <summary>
		/// Deletes the selected items and recomputes button states straight away.
		/// </summary>
		private void OnRemoveButtonClicked(object sender, RoutedEventArgs e)
		{
			QueueManager.DeleteSelections();
			ApplyButtonStates();

		}

		/// <summary>
		/// Finishes any title or comment edit in progress and saves the queue on an unawaited
		/// thread-pool task. It then hides the window rather than closing it, so the instance and
		/// its thumbnail thread remain.
		/// </summary>
		private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
		{
			QueueList.ForEach(delegate(QueueItem item)
			{
				if (item.IsTitleEditing)
				{
					item.TriggerFinalizeInputText();
					item.IsTitleEditing = false;
				}
				else if (item.IsCommentEditing)
				{
					item.TriggerFinalizeInputText();
					item.IsCommentEditing = false;
				}
			});

            Task.Run(() =>
            {
                PublishingServices.Save();
            }).ConfigureAwait(false);

			if(IsVisible){Hide();}
		}

		/// <summary>
		/// When switching processing on, AutoShutOff becomes whether the queue has items; switching
		/// it off leaves AutoShutOff unchanged.
		/// </summary>
		public void OnPublishButtonClicked(object sender, RoutedEventArgs e)
		{
			if(!PublishingServices.IsProcessing)
			{
				PublishingServices.AutoShutOff = QueueManager.QueueItems.Count > 0;
			}

			PublishingServices.IsProcessing = !PublishingServices.IsProcessing;
		}

		/// <summary>
		/// Duplicates each selected item by serializing it into a fresh QueueItem, giving it its
		/// own ID through TryAddID, resetting publishing state and progress, and appending it. The
		/// copies are saved, selected with the last one's comment highlighted and scrolled to, and
		/// their media details refreshed.
		/// </summary>
		private void OnDuplicateButtonClicked(object sender,RoutedEventArgs e)
		{
			var selectedItems = new List<QueueItem>(QueueManager.SelectedItems);

			if(selectedItems.Count > 0)
			{
				var newItemList = new List<QueueItem>();

				foreach(QueueItem item in selectedItems)
				{
					QueueItem newItem = new QueueItem();
					// The new item's ID is captured before Reload applies the source's data, then
					// passed through TryAddID by reference and written back.
					Guid tempID = newItem.ID;

					newItem.Reload(item.Serialize());
					QueueManager.TryAddID(ref tempID);
					newItem.ID = tempID;
					newItem.IsPublishing = false;
					newItem.State = ProcessingState.Idle;
					newItem.Progress = 0;
					QueueManager.QueueItems.Add(newItem);

					newItemList.Add(newItem);
				}

                PublishingServices.Save();

				QueueManager.ForceSelectedItems(newItemList);
				QueueManager.ResetHighlightSelections();
				newItemList.Last().IsCommentSelected = true;
				PublishBinWindow.TriggerScrollViewerScrollChange(newItemList.Last());

				InitializeClips(newItemList);
			}
		}

		/// <summary>
		/// Does nothing while the popup is already open. It uses the panel's rendered size, or 500
		/// by 400 before it has been measured, binds the first selected item's media info and opens
		/// the popup. Removing the Closed handler before adding it keeps exactly one subscription
		/// across repeated opens.
		/// </summary>
		private void OnTrimButtonClicked(object sender, RoutedEventArgs e)
		{
			if(ClippingPanel_pu.IsOpen) { return;}

			var item = QueueManager.SelectedItems.FirstOrDefault();

			if(item != null)
			{
				double width = MediaClippingPanel.RenderSize.Width != 0 ? MediaClippingPanel.RenderSize.Width : 500;
				double height = MediaClippingPanel.RenderSize.Height != 0 ? MediaClippingPanel.RenderSize.Height : 400;

				SetClippingPosition(width,height);
				MediaClippingPanel.DataContext = item.MediaInfo;
				ClippingPanel_pu.IsOpen = true;
				ClippingPanel_pu.Closed-= ActivateMainWindowOnPopupClosed;
				ClippingPanel_pu.Closed+= ActivateMainWindowOnPopupClosed;
			}
		}

		/// <summary>
		/// Gives activation back to the main window when the trim popup closes.
		/// </summary>
		private void ActivateMainWindowOnPopupClosed(object sender, EventArgs e)
		{
			Application.Current.MainWindow.Activate();
		}
		#endregion

		#region Handlers

		/// <summary>
		/// Both selection-dependent handlers wait 100 ms on a task, then run ApplyButtonStates on
		/// the UI thread at ApplicationIdle priority; the wait blocks the continuation thread, not
		/// the UI.
		/// </summary>
		private void OnAccountsPropertyChanged(object sender, EventArgs e)
		{
			//give it a slight delay to work with the selectioncollection dependent buttons
			Task.Delay(100).ContinueWith(t => this.Dispatcher.Invoke(new Action(ApplyButtonStates),
				System.Windows.Threading.DispatcherPriority.ApplicationIdle)).ConfigureAwait(false);
		}

		private void OnSelectedBinItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			//give it a slight delay to work with the selectioncollection dependent buttons
			Task.Delay(100).ContinueWith(t => this.Dispatcher.Invoke(new Action(ApplyButtonStates),
			    System.Windows.Threading.DispatcherPriority.ApplicationIdle)).ConfigureAwait(false);
		}

		/// <summary>
		/// If the splitter holds keyboard focus it is made non-focusable; after a 10 ms delay the
		/// focused element's focusability is restored on the UI thread at idle priority.
		/// </summary>
		private void OnGridsplitterMouseUp(object sender, MouseButtonEventArgs e)
		{
			 if(sender is FrameworkElement)
			{
				IInputElement element = Keyboard.FocusedElement;
				if(element == sender)
				{
					element.Focusable = false;
				}
			 
			   Task.Run(() => 
				{
					Task.Delay(10).Wait();
					this.Dispatcher.Invoke(new Action(() => element.Focusable = true),
                        System.Windows.Threading.DispatcherPriority.ApplicationIdle);
				}).ConfigureAwait(false);

			}
		}

		/// <summary>
		/// Scrolls only as far as needed. An item above the viewport becomes the top row; one below
		/// sets the offset to index minus viewport height. For example, with offset 10 and viewport
		/// 8, index 20 scrolls to 12 and index 5 scrolls to 5.
		/// </summary>
		private void OnScrollViewerScrollRequest(object sender, EventArgs e)
		{
			var item = sender as QueueItem;
			if(item != null)
			{
				int index = QueueManager.QueueItems.IndexOf(item);
				// The list scrolls by item, so offsets and viewport are counted in rows.
				double viewportHeight = ListBoxScrollViewer.ViewportHeight;
				double verticalOffset = ListBoxScrollViewer.VerticalOffset;

				// When ActualHeight is not a multiple of 38 the viewport count drops by one, so
				// with offset 10 and viewport 8, index 18 counts as outside and scrolls to offset
				// 11.
				if(ListBoxScrollViewer.ActualHeight % 38 != 0){viewportHeight--;}
				
				if(index >= 0)
				{
					if(index < verticalOffset || index > (verticalOffset+viewportHeight))
					{
						if(index < verticalOffset) 
						{
							ListBoxScrollViewer.ScrollToVerticalOffset(index); 
						}
						else
						{
							ListBoxScrollViewer.ScrollToVerticalOffset(index-viewportHeight); 
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles ForceThumbnailUpdate; only a List&lt;QueueItem&gt; sender is used, as the
		/// snapshot taken before the change.
		/// </summary>
		private void OnForcedQueueItemListUpdated(object sender, EventArgs e)
		{
			if(sender is List<QueueItem>)
			{
				List<QueueItem> oldList = sender as List<QueueItem>;
				InitializeList(oldList);
			}
		}
		#endregion

		#region Utilities

		/// <summary>
		/// Static, so code without a window reference can request scrolling; it does nothing until
		/// a window has subscribed in OnLoaded.
		/// </summary>
		public static void TriggerScrollViewerScrollChange(QueueItem item)
		{
			if(UpdateScrollViewer != null){UpdateScrollViewer(item, EventArgs.Empty);}
		}

		private static event EventHandler UpdateScrollViewer;

		/// <summary>
		/// Passes the old item list as sender, so every subscribed window initializes the items
		/// added since that snapshot.
		/// </summary>
		public static void ForceThumbnailUpdate(List<QueueItem> oldItems)
		{
			if(PublishBinWindow.QueueItemListUpdated != null)
			{
				PublishBinWindow.QueueItemListUpdated(oldItems, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Keeps the items from QueueManager.GetQueueCollection whose ID appears nowhere in
		/// oldItems and refreshes media details for only those; oldItems is scanned once per
		/// current item.
		/// </summary>
		public void InitializeList(List<QueueItem> oldItems)
		{
			List<QueueItem> newList = new List<QueueItem>();

			foreach(QueueItem CurrentItem in QueueManager.GetQueueCollection())
			{
				if(oldItems.Where(oldItem => oldItem.ID == CurrentItem.ID).FirstOrDefault() == null)
				{
					newList.Add(CurrentItem);
				}
			}

			InitializeClips(newList);		
		}
		#endregion

		#region Key Events

		/// <summary>
		/// Handles keys before the focused controls do. Delete and Escape act only when no selected
		/// item is being edited, and modifier keys pressed alone are ignored. Other keys start
		/// editing the highlighted cell, drive navigation, or run the Ctrl shortcuts for copy, cut,
		/// paste and select all.
		/// </summary>
		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var editingItem = QueueManager.SelectedItems.Where(item => {return item.IsTitleEditing || item.IsCommentEditing;}).LastOrDefault();

			// Delete with no modifier removes the selected items.
			if (editingItem == null && e.Key == Key.Delete && Keyboard.Modifiers == ModifierKeys.None)
			{
				QueueManager.DeleteSelections();
			}
			else if(editingItem == null && e.Key == Key.Escape && Keyboard.Modifiers == ModifierKeys.None)
			{
			    // With the trim popup open, Escape goes to the clipping panel's SetThumbnail;
			    // otherwise it hides the window.
			    if (ClippingPanel_pu.IsOpen)
			    {
			        MediaClippingPanel.SetThumbnail();
			    }
			    else
			    {
			        Hide();
			    }
			}
			else if(!new Key[]{Key.LeftAlt, Key.LeftCtrl,Key.LeftShift,Key.LWin,Key.RightAlt,
				Key.RightCtrl,Key.RightShift,Key.RWin,Key.System}.Contains(e.Key))
			{
				Key[] shortcuts = {Key.C,Key.V,Key.A,Key.X};
				Key[] toIgnore = {Key.Return, Key.Tab, Key.Home, Key.End, Key.Next, 
					Key.Prior, Key.Up, Key.Down, Key.Left, Key.Right};

				// The last selected item with a highlighted title or comment is the typing target;
				// the navigation code below reads the first such item again afterwards.
				var item = QueueManager.SelectedItems.Where(sItem => { return sItem.IsCommentSelected || sItem.IsTitleSelected; }).LastOrDefault();

				// A key that is neither navigation nor pressed with Ctrl alone turns a
				// highlighted, non-editing cell into edit mode, clearing other highlights first;
				// the event is left unhandled.
				if (!toIgnore.Contains(e.Key) && Keyboard.Modifiers != ModifierKeys.Control)
				{
					if(e.Key != Key.Capital && e.Key != Key.Capital && e.Key != Key.Insert && item != null)
					{
						if(item.IsCommentSelected && !item.IsCommentEditing)
						{
							QueueManager.ResetHighlightSelections();
							item.IsCommentSelected = item.IsCommentEditing = true;
						}
						else if(item.IsTitleSelected && !item.IsTitleEditing)
						{
							QueueManager.ResetHighlightSelections();
							item.IsTitleSelected = item.IsTitleEditing = true;
						}
					}
				}
				else
				{
					if(toIgnore.Contains(e.Key))
					{
						if (item != null)
						{
							// Paging, Home and End end any edit on the highlighted item before
							// moving.
							if (e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Next || e.Key == Key.Prior)
							{
								item.IsCommentEditing = item.IsTitleEditing = false;
							}
						}

						if (e.Key == Key.Home)
						{
							ListBoxScrollViewer.ScrollToHome();
							QueueManager.SelectFirstItem();
						}
						else if (e.Key == Key.End)
						{
							ListBoxScrollViewer.ScrollToEnd();
							QueueManager.SelectLastItem();
						}
						else if (e.Key == Key.Next)
						{
							QueueItem oldLast = null;
							// Row just past the visible range, lowered by one when ActualHeight is
							// not a multiple of 38; offset 10 and viewport 8 give 18, or 17 after
							// the adjustment.
							int newLast = (int)(ListBoxScrollViewer.VerticalOffset + ListBoxScrollViewer.ViewportHeight);

							if (ListBoxScrollViewer.ActualHeight % 38 != 0)
							{
								newLast--;
							}

							if (QueueManager.QueueItems.Count > newLast)
							{
								// If that row is already selected, the view pages so it becomes
								// the top row and the target moves a further viewport down; past
								// the end, the last item is taken.
								if (QueueManager.QueueItems[newLast].IsSelected == true)
								{
									ListBoxScrollViewer.ScrollToVerticalOffset(newLast);
									newLast += (int)ListBoxScrollViewer.ViewportHeight;

									if (ListBoxScrollViewer.ActualHeight % 38 != 0) { newLast--; }
								}

								oldLast = (QueueManager.QueueItems.Count > newLast) ? QueueManager.QueueItems[newLast] : QueueManager.QueueItems.LastOrDefault();
							}

							if (oldLast != null)
							{
								QueueItem highlightedItem = QueueManager.SelectedItems.Where(sItem => { return sItem.IsCommentSelected || sItem.IsTitleSelected; }).FirstOrDefault();
								// Keeps the user's column: title if the highlight was on a title
								// or nothing was highlighted, otherwise comment.
								bool wasTitleSelected = highlightedItem == null || highlightedItem.IsTitleSelected;

								// No modifier replaces the selection and Shift extends it; with
								// other modifiers the selection is unchanged, and the highlight
								// moves only if the target is already selected.
								if (Keyboard.Modifiers == ModifierKeys.None)
								{
									QueueManager.SelectItem(oldLast);
								}
								else if (Keyboard.Modifiers == ModifierKeys.Shift)
								{
									QueueManager.MultiselectItem(oldLast);
								}

								if (oldLast.IsSelected)
								{
									QueueManager.ResetHighlightSelections();
									oldLast.IsTitleSelected = wasTitleSelected;

									if (!oldLast.IsTitleSelected)
									{
										oldLast.IsCommentSelected = true;
									}
								}
							}
						}
						else if (e.Key == Key.Prior)
						{
							QueueItem firstnext = null;
							// Mirrors Page Down: the target is the top visible row, and if it is
							// already selected the view first scrolls up one viewport; a negative
							// index falls back to the first item.
							int startnext = (int)ListBoxScrollViewer.VerticalOffset;

							if (QueueManager.QueueItems.Count > startnext && QueueManager.QueueItems[startnext].IsSelected)
							{
								startnext -= (int)ListBoxScrollViewer.ViewportHeight;
								ListBoxScrollViewer.ScrollToVerticalOffset(startnext);
							}

							firstnext = (startnext >= 0 && QueueManager.QueueItems.Count > startnext) ? QueueManager.QueueItems[startnext] : QueueManager.QueueItems.FirstOrDefault();

							if (firstnext != null)
							{
								QueueItem highlightedItem = QueueManager.SelectedItems.Where(sItem => { return sItem.IsCommentSelected || sItem.IsTitleSelected; }).FirstOrDefault();
								bool wasTitleSelected = highlightedItem == null || highlightedItem.IsTitleSelected;

								if (Keyboard.Modifiers == ModifierKeys.None)
								{
									QueueManager.SelectItem(firstnext);
								}
								else if (Keyboard.Modifiers == ModifierKeys.Shift)
								{
									QueueManager.MultiselectItem(firstnext);
								}

								if (firstnext.IsSelected)
								{
									QueueManager.ResetHighlightSelections();
									firstnext.IsTitleSelected = wasTitleSelected;

									if (!firstnext.IsTitleSelected)
									{
										firstnext.IsCommentSelected = true;
									}
								}
							}
						}
						else if (e.Key == Key.Return)
						{
							// Return on a highlighted cell starts editing, or when already editing
							// moves to the same column in the next row; with no highlight it moves
							// to the next cell.
							QueueItem firstSelected = QueueManager.SelectedItems.Where(sItem => { return sItem.IsTitleSelected || sItem.IsCommentSelected; }).FirstOrDefault();

						    if (firstSelected != null)
						    {
						        if (firstSelected.IsCommentSelected)
						        {
						            if (firstSelected.IsCommentEditing)
						            {
						                QueueManager.SelectNextComment();
						            }
						            else
						            {
						                firstSelected.IsCommentEditing = true;
						            }
						        }
						        else if (firstSelected.IsTitleEditing)
						        {
						            QueueManager.SelectNextTitle();
						        }
						        else
						        {
						            firstSelected.IsTitleEditing = true;
						        }
						    }
						    else
						    {
						        QueueManager.SelectNextCell();
						    }
						}
						else if (e.Key == Key.Tab)
						{
							QueueManager.SelectNextCell();
						}
						else if (e.Key == Key.Up)
						{
							// Up and Down move within the highlighted column and do nothing when
							// no cell is highlighted.
							QueueItem firstSelected = QueueManager.SelectedItems.Where(sItem => { return sItem.IsTitleSelected || sItem.IsCommentSelected; }).FirstOrDefault();

						    if (firstSelected != null)
						    {
						        if (firstSelected.IsTitleSelected)
						        {
						            QueueManager.SelectPreviousTitle();
						        }
						        else
						        {
						            QueueManager.SelectPreviousComment();
						        }
						    }
						}
						else if (e.Key == Key.Down)
						{
							QueueItem firstSelected = QueueManager.SelectedItems.Where(sItem => { return sItem.IsTitleSelected || sItem.IsCommentSelected; }).FirstOrDefault();

						    if (firstSelected != null)
						    {
						        if (firstSelected.IsTitleSelected)
						        {
						            QueueManager.SelectNextTitle();
						        }
						        else
						        {
						            QueueManager.SelectNextComment();
						        }
						    }
						}
						else if (e.Key == Key.Left)
						{
							// Left moves only from a comment and Right only from a title, and
							// neither while editing; both are left unhandled below so an editor
							// still receives them.
							QueueItem firstSelected = QueueManager.SelectedItems.Where(sItem => { return sItem.IsCommentSelected; }).FirstOrDefault();

						    if (firstSelected != null && !firstSelected.IsTitleEditing && !firstSelected.IsCommentEditing)
						    {
						        QueueManager.SelectPreviousCell();
						    }
						}
						else if (e.Key == Key.Right)
						{
							QueueItem firstSelected = QueueManager.SelectedItems.Where(sItem => { return sItem.IsTitleSelected; }).FirstOrDefault();

						    if (firstSelected != null && !firstSelected.IsTitleEditing && !firstSelected.IsCommentEditing)
						    {
						        QueueManager.SelectNextCell();
						    }
						}

						// After any navigation key the view scrolls to the first highlighted item,
						// and the queue is saved synchronously on the UI thread.
						item = QueueManager.SelectedItems.Where(sItem => { return sItem.IsCommentSelected || sItem.IsTitleSelected; }).FirstOrDefault();

						if (item != null)
						{
							TriggerScrollViewerScrollChange(item);
						}

						PublishingServices.Save();
						e.Handled = e.Key != Key.Left && e.Key != Key.Right;
					}
					else if (shortcuts.Contains(e.Key) && item != null)
					{
						// Ctrl shortcuts on a highlighted item apply only outside edit mode; while
						// editing they are left unhandled.
						if (Keyboard.Modifiers == ModifierKeys.Control && !item.IsTitleEditing && !item.IsCommentEditing)
						{
							if (e.Key == Key.C)
							{
								QueueManager.CopySelections();
								e.Handled = true;
							}
							else if (e.Key == Key.X)
							{
								QueueManager.CutSelections();
								e.Handled = true;
							}
							else if (e.Key == Key.V)
							{
								// Paste goes above the first selected item by index, below the
								// last item when nothing is selected, or appends when the queue is
								// empty; the snapshot lets InitializeList refresh only the pasted
								// items.
								if (QueueManager.ClipboardItems.Count > 0)
								{
									List<QueueItem> oldItems = new List<QueueItem>(QueueManager.QueueItems);
									QueueItem firstItemByIndex = QueueManager.GetFirstSelectedItemByIndex();

									if (firstItemByIndex == null)
									{
										if (QueueManager.QueueItems.Count > 0)
										{
											QueueManager.PasteSelectionsBelow(QueueManager.QueueItems.Last());
										}
										else
										{
											QueueManager.AddCopiedItems();
										}
									}
									else
									{
										QueueManager.PasteSelectionsAbove(firstItemByIndex);
									}

									InitializeList(oldItems);
								}

								e.Handled = true;
							}
							else if (e.Key == Key.A)
							{
								QueueManager.SelectAll();
								e.Handled = true;
							}
						}
					}
					else if (shortcuts.Contains(e.Key) && item == null && Keyboard.Modifiers == ModifierKeys.Control)
					{
						if (e.Key == Key.V)
						{
							if (QueueManager.ClipboardItems.Count > 0)
							{
								List<QueueItem> oldItems = new List<QueueItem>(QueueManager.QueueItems);
								QueueManager.AddCopiedItems();
								InitializeList(oldItems);
							}
							
							e.Handled = true;
						}
						else if (e.Key == Key.A)
						{
							QueueManager.SelectAll();
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Enables Paste, the third entry in the menu built in OnLoaded, only when the clipboard
		/// holds queue items; the index depends on that menu's order.
		/// </summary>
		private void OnQueueListContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			((QueueList_lb.ContextMenu.Items[2] as MenuItem)).IsEnabled = (QueueManager.ClipboardItems.Count == 0) ? false : true;
		}
		#endregion
	}
}
